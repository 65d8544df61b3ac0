// Stand-in for the Android Support v4 library (Android.Support.V4.App, .Content, .View): notifications
// built and handed to the status bar stand-in, permissions asked of a device that grants them,
// fragments and dialog fragments run through their life cycle by their activity's fragment manager at
// once (their views inflated, their dialogs shown and dismissed), and a view pager holding an adapter.
// Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public class NotificationCompat : Java.Lang.Object
    {
        public class Action : Notification.Action
        {
            public Action(int icon, string title, PendingIntent intent) : base(icon, title, intent) { }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Notification notification = new Notification();

            public Builder(Context context, string channelId) { notification.ChannelId = channelId; }

            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetOngoing(bool ongoing) { notification.Ongoing = ongoing; return this; }
            public Builder SetSmallIcon(int icon) { notification.SmallIcon = icon; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            public Builder SetGroup(string groupKey) { notification.Group = groupKey; return this; }

            public Builder AddAction(Action action)
            {
                notification.Actions.Add(action);
                return this;
            }

            /// <summary>
            /// The indeterminate flag is dropped here, while the support library shows an
            /// indeterminate bar when it is true and then ignores max and progress.
            /// </summary>
            public Builder SetProgress(int max, int progress, bool indeterminate)
            {
                notification.ProgressMax = max;
                notification.Progress = progress;
                return this;
            }

            public Notification Build() { return notification; }
        }
    }

    public sealed class NotificationManagerCompat : Java.Lang.Object
    {
        private readonly NotificationManager manager;

        private NotificationManagerCompat(NotificationManager manager) { this.manager = manager; }

        public static NotificationManagerCompat From(Context context) { return new NotificationManagerCompat(NotificationManager.FromContext(context)); }

        public void Notify(int id, Notification notification) { manager.Notify(id, notification); }
    }

    public class ActivityCompat : Java.Lang.Object
    {
        /// <summary>The device grants what is asked: the activity hears that each permission is granted.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            // The support library shows the user a request dialog and can report a denial; here no
            // dialog appears and every permission comes back granted.
            activity.RunOnUiThread(() => activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Permission.Granted).ToArray()));
        }
    }

    public class FragmentActivity : Activity
    {
        private FragmentManager supportFragmentManager;

        public FragmentActivity() { }

        protected FragmentActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentManager SupportFragmentManager { get { return supportFragmentManager ?? (supportFragmentManager = new FragmentManager(this)); } }
    }

    /// <summary>Runs the fragments added to it through their life cycle at once.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        private readonly List<Fragment> fragments = new List<Fragment>();

        internal FragmentManager(FragmentActivity activity) { Activity = activity; }

        internal FragmentActivity Activity { get; }

        /// <summary>Adds the fragment: it is created and its view made.</summary>
        internal void Add(Fragment fragment)
        {
            lock (fragments)
                fragments.Add(fragment);
            fragment.Attach(this);
        }

        internal void Remove(Fragment fragment)
        {
            bool removed;
            lock (fragments)
                removed = fragments.Remove(fragment);
            if (removed)
                fragment.Detach();
        }
    }

    public class Fragment : Java.Lang.Object
    {
        private FragmentManager childFragmentManager;

        public Fragment() { }

        protected Fragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentActivity Activity { get { return FragmentManager?.Activity; } }
        public FragmentManager FragmentManager { get; private set; }
        public FragmentManager ChildFragmentManager { get { return childFragmentManager ?? (childFragmentManager = new FragmentManager(Activity)); } }
        public bool RetainInstance { get; set; }

        public virtual void OnCreate(Bundle savedInstanceState) { }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }

        public virtual void OnDestroyView() { }

        public virtual void OnDestroy() { }

        internal virtual void Attach(FragmentManager manager)
        {
            FragmentManager = manager;
            OnCreate(null);
            // Only OnCreate and OnCreateView run, with no container or saved state, and the
            // returned view is not kept; the support library also takes a fragment through its
            // attach, start and resume steps.
            OnCreateView(LayoutInflater.From(Activity), null, null);
        }

        internal virtual void Detach()
        {
            OnDestroyView();
            OnDestroy();
            FragmentManager = null;
        }
    }

    /// <summary>A fragment shown as a dialog: showing it adds it to the manager, which makes the dialog and
    /// the view; dismissing it closes the dialog and removes it.</summary>
    public class DialogFragment : Fragment, IDialogInterfaceOnDismissListener
    {
        public DialogFragment() { }

        protected DialogFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Dialog Dialog { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) { return new FragmentDialog(this); }

        /// <summary>
        /// The tag is not kept, and the fragment is added at once rather than through a committed
        /// transaction as in the support library.
        /// </summary>
        public virtual void Show(FragmentManager manager, string tag) { manager.Add(this); }

        public virtual void Dismiss()
        {
            var dialog = Dialog;
            if (dialog == null)
                return;
            Dialog = null;
            dialog.Dismiss();
            FragmentManager?.Remove(this);
            OnDismiss(dialog);
        }

        public virtual void OnDismiss(IDialogInterface dialog) { }

        internal override void Attach(FragmentManager manager)
        {
            Dialog = OnCreateDialog(null);
            base.Attach(manager);
            Dialog?.Show();
        }
    }

    /// <summary>The dialog a dialog fragment shows by default, named after the fragment.</summary>
    internal sealed class FragmentDialog : Dialog
    {
        private readonly Fragment fragment;

        public FragmentDialog(Fragment fragment) { this.fragment = fragment; }

        public override string ToString() { return fragment.GetType().Name; }
    }

    public interface IDialogInterfaceOnDismissListener : Android.Runtime.IJavaObject
    {
        void OnDismiss(IDialogInterface dialog);
    }
}

namespace Android.Support.V4.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        /// <summary>
        /// Always calls StartForegroundService, unlike the support library, which falls back to
        /// StartService on Android versions before 8.0.
        /// </summary>
        public static void StartForegroundService(Context context, Intent intent) { context.StartForegroundService(intent); }
    }
}

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        protected PagerAdapter() { }

        protected PagerAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract int Count { get; }

        public virtual string GetPageTitle(int position) { return null; }
    }

    public class ViewPager : ViewGroup
    {
        public ViewPager(Context context) : base(context) { }

        public PagerAdapter Adapter { get; set; }
        public int PageMargin { get; set; }
    }
}
