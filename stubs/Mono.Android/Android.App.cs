// Stand-in for Android.App of Mono.Android: the activity base, its attributes, alert dialogs, and the
// application, which here also holds the stand-in device's folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.App
{
    /// <summary>The installed app, and the stand-in device it runs on.</summary>
    public partial class Application : Context
    {
        private static string deviceFolder;
        private static Application instance;

        /// <summary>
        /// The folder that holds the whole stand-in device: the app's internal storage
        /// (data/data/PACKAGE), the shared storage (sdcard) and the app's assets (assets).
        /// Defaults to the environment variable ANDROID_DEVICE_DIR, else ~/.android-device.
        /// </summary>
        public static string DeviceFolder
        {
            get
            {
                if (deviceFolder == null)
                {
                    var fromEnvironment = System.Environment.GetEnvironmentVariable("ANDROID_DEVICE_DIR");
                    deviceFolder = !string.IsNullOrEmpty(fromEnvironment) ? fromEnvironment
                        : System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ".android-device");
                }
                return deviceFolder;
            }
            set { deviceFolder = value; }
        }

        /// <summary>The intents handed to StartActivity, oldest first.</summary>
        public static List<Intent> StartedIntents { get; } = new List<Intent>();

        /// <summary>No other app runs here to take the intent: it is kept in StartedIntents and printed.</summary>
        internal static void Unanswered(Intent intent, string label)
        {
            lock (StartedIntents)
                StartedIntents.Add(intent);
            Console.WriteLine("[" + label + "] " + intent);
        }

        /// <summary>The app's own assembly: that of the first activity created.</summary>
        internal static Assembly AppAssembly { get; private set; }

        internal static Application Instance { get { return instance ?? (instance = new Application()); } }

        internal static void Register(Activity activity)
        {
            if (AppAssembly == null)
                AppAssembly = activity.GetType().Assembly;
        }

        /// <summary>A folder of the device (made when missing), e.g. Folder("sdcard").</summary>
        internal static string Folder(params string[] parts)
        {
            var path = System.IO.Path.Combine(DeviceFolder, System.IO.Path.Combine(parts));
            Directory.CreateDirectory(path);
            return path;
        }
    }

    public partial class Activity : Context
    {
        private readonly Window window = new Window();

        public Activity()
        {
            Application.Register(this);
        }

        public virtual Intent Intent { get; set; }

        public virtual Window Window { get { return window; } }

        public virtual View FindViewById(int id) { return content?.FindViewById(id); }

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnNewIntent(Intent intent) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public virtual void OnConfigurationChanged(Configuration newConfig) { }

        internal void PerformCreate(Bundle bundle) { OnCreate(bundle); }
    }

    /// <summary>What the system uses to drive an activity's life cycle; a host calls it to start one.</summary>
    public partial class Instrumentation
    {
        public virtual void CallActivityOnCreate(Activity activity, Bundle icicle) { activity.PerformCreate(icicle); }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public ConfigChanges ConfigurationChanges { get; set; }
        public string Icon { get; set; }
        public string Label { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public string Theme { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataHost { get; set; }
        public string DataMimeType { get; set; }
        public string DataPathPattern { get; set; }
        public string[] DataPathPatterns { get; set; }
        public string DataScheme { get; set; }
        public string[] DataSchemes { get; set; }
    }

    /// <summary>A dialog: nothing is drawn; showing one prints it.</summary>
    public partial class Dialog : Java.Lang.Object
    {
        public bool IsShowing { get; private set; }

        public virtual void Show()
        {
            IsShowing = true;
            Console.WriteLine("[dialog] " + this);
        }

        public virtual void Dismiss() { IsShowing = false; }

        /// <summary>Raised when the user backs out of a dialog; no one can here, so it never is.</summary>
        public event EventHandler CancelEvent { add { } remove { } }
    }

    public class AlertDialog : Dialog
    {
        private string title, message;
        private readonly List<string> buttons = new List<string>();

        public override string ToString()
        {
            return (title != null ? title + ": " : "") + message + (buttons.Count > 0 ? " [" + string.Join("] [", buttons) + "]" : "");
        }

        public class Builder
        {
            private readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context) { }

            public Builder SetCancelable(bool cancelable) { return this; }
            public Builder SetTitle(string title) { dialog.title = title; return this; }
            public Builder SetMessage(string message) { dialog.message = message; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.buttons.Add(text); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.buttons.Add(text); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.buttons.Add(text); return this; }
            public AlertDialog Create() { return dialog; }
        }
    }
}
