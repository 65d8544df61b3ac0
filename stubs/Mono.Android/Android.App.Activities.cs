// Stand-in for the rest of Android.App that the photo app's layer calls: the application object
// (Application.Context, OnCreate), the activity's content, menus, results and life cycle, dialogs'
// windows, the date picker dialog; with Android.Manifest's permission names, Android.Resource.Id.Home,
// Android.Util.Log, Java.Lang.Thread and Android.Runtime's JavaCast. An intent naming one of the app's
// activities creates it and runs its life cycle (on the main looper when the host runs one); an intent
// started for a result that no app here answers comes back cancelled.
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public partial class Application
    {
        public Application() { Adopt(); }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Adopt(); }

        /// <summary>The application's context.</summary>
        public static Context Context { get { return Instance; } }

        public virtual void OnCreate() { }

        /// <summary>The app's own application class, made by the host as the process starts, is the application.</summary>
        private void Adopt()
        {
            if (GetType() == typeof(Application))
                return;
            instance = this;
            if (AppAssembly == null)
                AppAssembly = GetType().Assembly;
        }

        /// <summary>Runs <paramref name="action"/> on the main thread: queued on the main looper when the
        /// host runs one and this is another thread, else at once.</summary>
        internal static void RunOnMainThread(Action action, bool later)
        {
            var looper = Looper.MainLooper;
            if (looper != null && (later || !looper.IsCurrentThread))
                looper.Post(action);
            else if (later)
                Task.Run(action);
            else
                action();
        }
    }

    public partial class Activity
    {
        private View content;

        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Application.Register(this);
        }

        public bool IsFinishing { get; private set; }

        public T FindViewById<T>(int id) where T : View { return FindViewById(id) as T; }

        public virtual void SetContentView(int layoutResID) { SetContentView(LayoutInflater.From(this).Inflate(layoutResID, null)); }

        public virtual void SetContentView(View view) { content = view; }

        public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }

        public void RunOnUiThread(Action action) { Application.RunOnMainThread(action, false); }

        protected virtual void OnStart() { }

        protected virtual void OnResume() { }

        protected virtual void OnPause() { }

        protected virtual void OnDestroy() { }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public virtual void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            OnPause();
            OnDestroy();
        }

        /// <summary>No other app runs here to answer: the intent is printed and kept, and the result comes
        /// back cancelled, as when the user backs out.</summary>
        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            if (Launch(intent))
                return;
            Application.Unanswered(intent, "intent for result " + requestCode);
            Application.RunOnMainThread(() => OnActivityResult(requestCode, Result.Canceled, null), true);
        }

        internal void PerformResume()
        {
            OnStart();
            OnResume();
        }

        /// <summary>Starts the app's activity the intent names: made, created, started and resumed.</summary>
        internal static bool Launch(Intent intent)
        {
            var type = intent?.ComponentType;
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
                return false;
            Application.RunOnMainThread(() =>
            {
                var activity = (Activity)Activator.CreateInstance(type, true);
                activity.Intent = intent;
                activity.PerformCreate(null);
                if (!activity.IsFinishing)
                    activity.PerformResume();
            }, false);
            return true;
        }
    }

    public partial class Instrumentation
    {
        public virtual void CallActivityOnResume(Activity activity) { activity.PerformResume(); }
    }

    public partial class Dialog : IDialogInterface
    {
        private readonly Window window = new Window();

        public Window Window { get { return window; } }
    }

    /// <summary>A date picker dialog; nothing is drawn, so showing it prints it.</summary>
    public class DatePickerDialog : AlertDialog
    {
        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth)
        {
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, month, dayOfMonth);
        }

        public DatePicker DatePicker { get; }

        public override string ToString()
        {
            return "date picker: " + DatePicker.Year + "-" + (DatePicker.Month + 1) + "-" + DatePicker.DayOfMonth;
        }

        public interface IOnDateSetListener : IJavaObject
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }
    }
}

namespace Android.Content
{
    public interface IDialogInterface : IJavaObject
    {
        void Dismiss();
    }
}

namespace Android
{
    public sealed partial class Manifest
    {
        public sealed partial class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    public sealed partial class Resource
    {
        public sealed partial class Id
        {
            public const int Home = 16908332;
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Error(string tag, string msg)
        {
            Console.Error.WriteLine("E/" + tag + ": " + msg);
            return 0;
        }
    }
}

namespace Android.Runtime
{
    public static class Extensions
    {
        /// <summary>In one process a Java object is its .NET peer: the cast is a plain one.</summary>
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
        {
            if (instance == null)
                return null;
            return instance as TResult ?? throw new InvalidCastException(instance.GetType().FullName + " is no " + typeof(TResult).FullName);
        }
    }
}

namespace Java.Lang
{
    public sealed class Thread : Object
    {
        private Thread() { }

        public static Thread CurrentThread() { return new Thread(); }

        /// <summary>.NET waits do not look at Java's interrupt mark, so there is nothing to mark.</summary>
        public void Interrupt() { }
    }
}
