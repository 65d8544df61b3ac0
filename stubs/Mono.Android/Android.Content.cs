// Stand-in for Android.Content of Mono.Android: contexts mapped onto the stand-in device's folder,
// intents (printed when started), a content resolver for local files, and shared preferences kept
// in an XML file as Android keeps them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.Net.Wifi;
using Android.OS;

namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object
    {
        public const string WifiService = "wifi";

        private Resources resources;

        public virtual Context ApplicationContext { get { return Application.Instance; } }

        public virtual ContentResolver ContentResolver { get { return new ContentResolver(); } }

        /// <summary>The app's package name: its assembly's name in lower case.</summary>
        public virtual string PackageName
        {
            // The name comes from the app assembly's name in lower case, or "app" before any
            // activity has been created, whereas Android reads the package name from the app's
            // manifest.
            get { return (Application.AppAssembly?.GetName().Name ?? "app").ToLowerInvariant(); }
        }

        public virtual PackageManager PackageManager { get { return new PackageManager(); } }

        public virtual Resources Resources { get { return resources ?? (resources = new Resources()); } }

        /// <summary>Internal storage: DEVICE/data/data/PACKAGE/files.</summary>
        public virtual Java.IO.File FilesDir { get { return new Java.IO.File(Application.Folder("data", "data", PackageName, "files")); } }

        /// <summary>The app's folder on shared storage: DEVICE/sdcard/Android/data/PACKAGE/files[/type].</summary>
        public virtual Java.IO.File GetExternalFilesDir(string type) { return ExternalFilesDir("sdcard", type); }

        /// <summary>Shared storage, then the app's folder on a removable card when one is in (a folder DEVICE/extsdcard).</summary>
        public virtual Java.IO.File[] GetExternalFilesDirs(string type)
        {
            if (!Directory.Exists(Path.Combine(Application.DeviceFolder, "extsdcard")))
                return new[] { GetExternalFilesDir(type) };
            return new[] { GetExternalFilesDir(type), ExternalFilesDir("extsdcard", type) };
        }

        /// <summary>The app's folder on a storage of the device: DEVICE/STORAGE/Android/data/PACKAGE/files[/type].</summary>
        private Java.IO.File ExternalFilesDir(string storage, string type)
        {
            return new Java.IO.File(Application.Folder(storage, "Android", "data", PackageName, "files", type ?? ""));
        }

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            // Only the wifi, alarm and notification names give a service in this stub, and the
            // first two give a new object on each call; any other name gives null, even where
            // Android would return one of its other system services.
            return name == WifiService ? new WifiManager() : name == AlarmService ? new AlarmManager()
                : name == NotificationService ? NotificationManager.Instance : null;
        }

        /// <summary>An intent naming one of the app's activities starts it; no other app runs here, so any other
        /// intent is printed and kept in Application.StartedIntents.</summary>
        public virtual void StartActivity(Intent intent)
        {
            // Android throws ActivityNotFoundException when no activity can take an intent; here
            // such an intent is only recorded and printed, so callers never see that exception.
            if (!Activity.Launch(intent))
                Application.Unanswered(intent, "intent");
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        ClearTask = 0x8000,
        NewTask = 0x10000000,
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }

        public int Which { get; }
    }

    public partial class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraText = "android.intent.extra.TEXT";

        private readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent() { }

        public Intent(string action) { Action = action; }

        public string Action { get; set; }
        public string Type { get; private set; }
        public Android.Net.Uri Data { get; set; }
        public string DataString { get { return Data?.ToString(); } }
        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public Intent SetType(string type) { Type = type; Data = null; return this; }

        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }

        public Intent PutExtra(string name, IParcelable value) { extras[name] = value; return this; }

        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }

        public string GetStringExtra(string name)
        {
            object value;
            return extras.TryGetValue(name, out value) ? value as string : null;
        }

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add("act=" + Action);
            if (Component != null) parts.Add("cmp=" + Component);
            if (Type != null) parts.Add("typ=" + Type);
            if (Data != null) parts.Add("dat=" + Data);
            if (Flags != 0) parts.Add("flg=" + Flags);
            if (extras.Count > 0) parts.Add("extras={" + string.Join(", ", extras.Select(e => e.Key + "=" + e.Value)) + "}");
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }

    /// <summary>Opens file and content URIs whose path is a file on this machine, as a provider serving it would;
    /// the media store's images are queried from the shared storage.</summary>
    public partial class ContentResolver : Java.Lang.Object
    {
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            if (Android.Provider.MediaStore.Images.Media.Serves(uri))
                return Android.Provider.MediaStore.Images.Media.Query(uri, projection, selection, selectionArgs, sortOrder);
            var path = uri?.Path;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;
            var info = new FileInfo(path);
            var columns = projection ?? new[] { Android.Provider.MediaStore.MediaColumns.DisplayName };
            var row = columns.Select(c => c == Android.Provider.MediaStore.MediaColumns.DisplayName ? info.Name
                : c == Android.Provider.MediaStore.MediaColumns.Data ? info.FullName : null).ToArray();
            var cursor = new MatrixCursor(columns);
            cursor.AddRow(row);
            return cursor;
        }

        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            var path = uri?.Path;
            // Any URI whose path names an existing local file is opened directly, content URIs
            // included, while Android hands a content URI to the provider that owns it.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                throw new FileNotFoundException("No content provider: " + uri);
            return File.OpenRead(path);
        }
    }

    public interface ISharedPreferences
    {
        IDictionary<string, object> All { get; }
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        string GetString(string key, string defValue);
    }

    public partial interface ISharedPreferencesEditor
    {
        bool Commit();
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutString(string key, string value);
    }

    /// <summary>
    /// Preferences kept in an XML file (map of string, boolean and int elements), read once and
    /// written back on each commit.
    /// </summary>
    internal sealed partial class SharedPreferences : ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferences> opened = new Dictionary<string, SharedPreferences>();
        private readonly string file;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private SharedPreferences(string file)
        {
            this.file = file;
            if (!File.Exists(file))
                return;
            foreach (var element in XDocument.Load(file).Root.Elements())
            {
                var name = (string)element.Attribute("name");
                var value = (string)element.Attribute("value");
                // Elements other than boolean and int, such as long, float or set, are read back
                // as plain strings here, while Android restores them with their own types.
                if (element.Name == "boolean") values[name] = bool.Parse(value);
                else if (element.Name == "int") values[name] = int.Parse(value);
                else values[name] = element.Value;
            }
        }

        internal static SharedPreferences Open(string file)
        {
            lock (opened)
            {
                SharedPreferences preferences;
                if (!opened.TryGetValue(file, out preferences))
                    opened[file] = preferences = new SharedPreferences(file);
                return preferences;
            }
        }

        public IDictionary<string, object> All { get { lock (values) return new Dictionary<string, object>(values); } }

        public ISharedPreferencesEditor Edit() { return new Editor(this); }

        public bool GetBoolean(string key, bool defValue) { return Get(key, defValue); }
        public int GetInt(string key, int defValue) { return Get(key, defValue); }
        public string GetString(string key, string defValue) { return Get(key, defValue); }

        private T Get<T>(string key, T defValue)
        {
            object value;
            lock (values)
                return values.TryGetValue(key, out value) ? (T)value : defValue;
        }

        private bool Write(Dictionary<string, object> changes)
        {
            lock (values)
            {
                foreach (var change in changes)
                {
                    // Putting null removes the key, as on Android.
                    if (change.Value == null)
                        values.Remove(change.Key);
                    else
                        values[change.Key] = change.Value;
                }
                var map = new XElement("map", values.Select(v =>
                    v.Value is bool ? new XElement("boolean", new XAttribute("name", v.Key), new XAttribute("value", v.Value.ToString().ToLowerInvariant()))
                    : v.Value is int ? new XElement("int", new XAttribute("name", v.Key), new XAttribute("value", v.Value))
                    : new XElement("string", new XAttribute("name", v.Key), v.Value)));
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                var temporary = file + ".tmp";
                new XDocument(map).Save(temporary);
                File.Move(temporary, file, true);
            }
            // This always returns true. An I/O failure in the writes above throws instead, whereas
            // Android's commit returns false when it cannot write the file.
            return true;
        }

        private sealed partial class Editor : ISharedPreferencesEditor
        {
            private readonly SharedPreferences preferences;
            private readonly Dictionary<string, object> changes = new Dictionary<string, object>();

            public Editor(SharedPreferences preferences) { this.preferences = preferences; }

            public bool Commit() { return preferences.Write(changes); }

            public ISharedPreferencesEditor PutBoolean(string key, bool value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutInt(string key, int value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutString(string key, string value) { changes[key] = value; return this; }
        }
    }
}
