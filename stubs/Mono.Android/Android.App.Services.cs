// Stand-in for the services, notifications, pending intents and alarms of Mono.Android (Android.App,
// Android.Content, Android.OS): the app's own services run in this process as Android runs them (one
// instance per class, created on first start or bind; an IntentService handles its intents one by one
// on a worker thread; binding connects at once); notifications are printed and kept by id in
// NotificationManager.Instance.Posted; no alarm is ever set. Preferences by name sit beside the default
// ones, in DEVICE/data/data/PACKAGE/shared_prefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
    }

    public enum StartCommandResult
    {
        NotSticky = 2,
    }

    [Flags]
    public enum StartCommandFlags
    {
        None = 0,
    }

    public abstract class Service : Context
    {
        private static readonly Dictionary<Type, Service> running = new Dictionary<Type, Service>();
        private int? foregroundId;

        protected Service() { }

        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual void OnCreate() { }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) { return StartCommandResult.NotSticky; }

        public abstract IBinder OnBind(Intent intent);

        public virtual void OnDestroy() { }

        /// <summary>Posts the notification that shows the service runs in the foreground.</summary>
        public void StartForeground(int id, Notification notification)
        {
            foregroundId = id;
            NotificationManager.Instance.Notify(id, notification);
        }

        public void StopForeground(bool removeNotification)
        {
            if (removeNotification && foregroundId.HasValue)
                NotificationManager.Instance.Cancel(foregroundId.Value);
            foregroundId = null;
        }

        /// <summary>The running instance of the app's service that the intent names, created on first use; null
        /// when it names none (a service of another app, or a class that is no service).</summary>
        internal static Service Get(Intent intent, bool create)
        {
            var type = intent?.ComponentType;
            if (type == null || !typeof(Service).IsAssignableFrom(type))
                return null;
            Service service;
            lock (running)
            {
                if (running.TryGetValue(type, out service) || !create)
                    return service;
                service = (Service)Activator.CreateInstance(type, true);
                running[type] = service;
            }
            service.OnCreate();
            return service;
        }

        internal static bool Stop(Intent intent)
        {
            var service = Get(intent, false);
            if (service == null)
                return false;
            lock (running)
                running.Remove(service.GetType());
            service.OnDestroy();
            return true;
        }
    }

    /// <summary>Handles the intents it is started with one after the other on its own worker thread.</summary>
    public abstract class IntentService : Service
    {
        private readonly Queue<Intent> intents = new Queue<Intent>();
        private Thread worker;

        protected IntentService() { }

        protected IntentService(string name) { }

        protected IntentService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected abstract void OnHandleIntent(Intent intent);

        public override IBinder OnBind(Intent intent) { return null; }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            lock (intents)
            {
                intents.Enqueue(intent);
                if (worker == null)
                {
                    worker = new Thread(HandleIntents) { IsBackground = true, Name = GetType().Name };
                    worker.Start();
                }
            }
            return StartCommandResult.NotSticky;
        }

        private void HandleIntents()
        {
            while (true)
            {
                Intent intent;
                lock (intents)
                {
                    if (intents.Count == 0)
                    {
                        worker = null;
                        return;
                    }
                    intent = intents.Dequeue();
                }
                try
                {
                    OnHandleIntent(intent);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("[service] " + GetType().Name + ": " + e);
                }
            }
        }
    }

    public enum NotificationImportance
    {
        Low = 2,
        Default = 3,
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
    }

    /// <summary>A built notification: what the status bar would show, and the intents behind it.</summary>
    public class Notification : Java.Lang.Object
    {
        public string ChannelId { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public int SmallIcon { get; set; }
        public bool Ongoing { get; set; }
        public bool AutoCancel { get; set; }
        public string Group { get; set; }
        public int ProgressMax { get; set; }
        public int Progress { get; set; }
        public PendingIntent ContentIntent { get; set; }
        public List<Action> Actions { get; } = new List<Action>();

        public override string ToString()
        {
            var text = Title + ": " + Text;
            if (ProgressMax > 0)
                text += " (" + Progress + "/" + ProgressMax + ")";
            foreach (var action in Actions)
                text += " [" + action.Title + "]";
            return text;
        }

        public class Action : Java.Lang.Object
        {
            public Action(int icon, string title, PendingIntent intent)
            {
                Icon = icon;
                Title = title;
                ActionIntent = intent;
            }

            public int Icon { get; }
            public string Title { get; }
            public PendingIntent ActionIntent { get; }
        }
    }

    /// <summary>The status bar: each notification posted is printed and kept under its id until cancelled.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();
        private readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        private readonly Dictionary<int, Notification> posted = new Dictionary<int, Notification>();

        public static NotificationManager FromContext(Context context) { return Instance; }

        /// <summary>The notifications shown, by id.</summary>
        public IDictionary<int, Notification> Posted { get { lock (posted) return new Dictionary<int, Notification>(posted); } }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (channels)
                channels[channel.Id] = channel;
        }

        public void Notify(int id, Notification notification)
        {
            lock (posted)
                posted[id] = notification;
            Console.WriteLine("[notification " + id + "] " + notification);
        }

        public void Cancel(int id)
        {
            lock (posted)
                posted.Remove(id);
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        UpdateCurrent = 0x8000000,
    }

    /// <summary>An intent to start later on the app's behalf, as a tap on a notification does.</summary>
    public sealed class PendingIntent : Java.Lang.Object
    {
        private readonly Context context;
        private readonly bool service;

        private PendingIntent(Context context, int requestCode, Intent intent, bool service)
        {
            this.context = context;
            RequestCode = requestCode;
            Intent = intent;
            this.service = service;
        }

        public int RequestCode { get; }
        public Intent Intent { get; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(context, requestCode, intent, false);
        }

        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(context, requestCode, intent, true);
        }

        public void Send()
        {
            if (service)
                context.StartService(Intent);
            else
                context.StartActivity(Intent);
        }
    }

    /// <summary>The alarm service: the app sets no alarm, so there is never one to cancel.</summary>
    public class AlarmManager : Java.Lang.Object
    {
        public void Cancel(PendingIntent operation) { }
    }
}

namespace Android.OS
{
    public interface IBinder : IJavaObject
    {
    }

    /// <summary>What a bound service hands its clients; in one process, the object itself.</summary>
    public class Binder : Java.Lang.Object, IBinder
    {
    }
}

namespace Android.Content
{
    [Flags]
    public enum Bind
    {
        AutoCreate = 0x1,
    }

    public enum FileCreationMode
    {
        Private = 0,
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        public string PackageName { get; }
        public string ClassName { get; }

        public override string ToString() { return PackageName + "/" + ClassName; }
    }

    public interface IServiceConnection : IJavaObject
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    public partial class Intent
    {
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";

        /// <summary>An explicit intent for one of the app's classes (an activity or a service).</summary>
        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
            Component = new ComponentName(packageContext.PackageName, type.FullName);
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public ComponentName Component { get; private set; }
        public ClipData ClipData { get; set; }

        /// <summary>The class an explicit intent names.</summary>
        internal Type ComponentType { get; private set; }

        public Intent SetAction(string action) { Action = action; return this; }

        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

        public Intent PutExtra(string name, string[] value) { extras[name] = value; return this; }

        public Intent PutExtra(string name, bool value) { extras[name] = value; return this; }

        public string[] GetStringArrayExtra(string name)
        {
            object value;
            return extras.TryGetValue(name, out value) ? value as string[] : null;
        }
    }

    public class ClipData : Java.Lang.Object
    {
        private readonly List<Item> items = new List<Item>();

        public ClipData(Item item) { items.Add(item); }

        public int ItemCount { get { return items.Count; } }

        public Item GetItemAt(int index) { return items[index]; }

        public class Item : Java.Lang.Object
        {
            public Item(Android.Net.Uri uri) { Uri = uri; }

            public Android.Net.Uri Uri { get; }
        }
    }

    public abstract partial class Context
    {
        public const string AlarmService = "alarm";
        public const string NotificationService = "notification";

        protected Context() { }

        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>The device grants the app every permission it declares.</summary>
        public virtual Permission CheckSelfPermission(string permission) { return Permission.Granted; }

        /// <summary>Preferences by name: DEVICE/data/data/PACKAGE/shared_prefs/NAME.xml.</summary>
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            var folder = Application.Folder("data", "data", PackageName, "shared_prefs");
            return SharedPreferences.Open(Path.Combine(folder, name + ".xml"));
        }

        /// <summary>Starts the app's service the intent names; null when there is no such service.</summary>
        public virtual ComponentName StartService(Intent service)
        {
            var running = Service.Get(service, true);
            if (running == null)
            {
                Console.WriteLine("[service] no service to start: " + service);
                return null;
            }
            running.OnStartCommand(service, StartCommandFlags.None, 1);
            return service.Component;
        }

        public virtual ComponentName StartForegroundService(Intent service) { return StartService(service); }

        public virtual bool StopService(Intent service) { return Service.Stop(service); }

        /// <summary>Binds to the app's service the intent names (created when Bind.AutoCreate asks); the
        /// connection hears of it before this returns.</summary>
        public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags)
        {
            var running = Service.Get(service, (flags & Bind.AutoCreate) != 0);
            if (running == null)
                return false;
            conn.OnServiceConnected(service.Component, running.OnBind(service));
            return true;
        }
    }

    public partial interface ISharedPreferencesEditor
    {
        void Apply();
        ISharedPreferencesEditor Remove(string key);
    }

    internal sealed partial class SharedPreferences
    {
        private sealed partial class Editor
        {
            /// <summary>Written at once rather than later: the values are the same either way.</summary>
            public void Apply() { Commit(); }

            /// <summary>A key put to null is removed on commit.</summary>
            public ISharedPreferencesEditor Remove(string key) { changes[key] = null; return this; }
        }
    }
}
