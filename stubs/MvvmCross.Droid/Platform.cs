// Stand-in for MvvmCross 5's Android platform services (MvvmCross.Platform.Droid, .Platform, .Views): the
// app's context, the activity on top (followed through the Mvx activities' life cycle), activity results
// handed to whoever waits for them, and the task base that starts an activity for a result.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using MvvmCross.Platform.Droid.Views;

namespace MvvmCross.Platform.Droid
{
    public interface IMvxAndroidGlobals
    {
        Context ApplicationContext { get; }
    }
}

namespace MvvmCross.Platform.Droid.Platform
{
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    /// <summary>The Mvx activities that are alive, the last created or resumed on top.</summary>
    public class MvxAndroidLifetimeMonitor : IMvxAndroidCurrentTopActivity
    {
        private readonly List<Activity> _activities = new List<Activity>();

        public static MvxAndroidLifetimeMonitor Instance { get; } = new MvxAndroidLifetimeMonitor();

        public Activity Activity { get { lock (_activities) return _activities.LastOrDefault(a => !a.IsFinishing); } }

        public void OnCreateOrResume(Activity activity)
        {
            lock (_activities)
            {
                _activities.Remove(activity);
                _activities.Add(activity);
            }
        }

        public void OnDestroy(Activity activity)
        {
            lock (_activities) _activities.Remove(activity);
        }
    }

    /// <summary>Starts an activity for a result from the activity on top, and hears the result.</summary>
    public class MvxAndroidTask
    {
        protected void StartActivityForResult(int requestCode, Intent intent)
        {
            var results = Mvx.Resolve<IMvxIntentResultSource>();
            EventHandler<MvxIntentResultEventArgs> handler = null;
            handler = (sender, args) =>
            {
                if (args.RequestCode != requestCode)
                    return;
                results.Result -= handler;
                ProcessMvxIntentResult(args);
            };
            results.Result += handler;
            Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity.StartActivityForResult(intent, requestCode);
        }

        protected virtual void ProcessMvxIntentResult(MvxIntentResultEventArgs result) { }
    }
}

namespace MvvmCross.Platform.Droid.Views
{
    public class MvxIntentResultEventArgs : EventArgs
    {
        public MvxIntentResultEventArgs(int requestCode, Result resultCode, Intent data)
        {
            RequestCode = requestCode;
            ResultCode = resultCode;
            Data = data;
        }

        public int RequestCode { get; }
        public Result ResultCode { get; }
        public Intent Data { get; }
    }

    public interface IMvxIntentResultSink
    {
        void OnResult(MvxIntentResultEventArgs result);
    }

    public interface IMvxIntentResultSource
    {
        event EventHandler<MvxIntentResultEventArgs> Result;
    }

    /// <summary>What the activities hear back is told to those that wait for it.</summary>
    public class MvxIntentResultSink : IMvxIntentResultSink, IMvxIntentResultSource
    {
        public event EventHandler<MvxIntentResultEventArgs> Result;

        public void OnResult(MvxIntentResultEventArgs result) { Result?.Invoke(this, result); }
    }
}
