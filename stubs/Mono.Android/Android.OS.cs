// Stand-in for Android.OS of Mono.Android: a stand-in device's build facts, its shared storage,
// and the main thread's looper, whose queue the host runs.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;

namespace Android.OS
{
    public interface IParcelable
    {
    }

    public class Bundle : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        Gingerbread = 9,
        Kitkat = 19,
        M = 23,
        O = 26,
        P = 28,
    }

    /// <summary>The stand-in device: a generic phone on Android 9.</summary>
    public static class Build
    {
        public static string Brand { get; } = "generic";
        public static string Manufacturer { get; } = "Stand-in";
        public static string Model { get; } = "Stand-in phone";
        public static string Product { get; } = "standin";

        public static class VERSION
        {
            public static string Release { get; } = "9";
            public static BuildVersionCodes SdkInt { get; } = BuildVersionCodes.P;
        }
    }

    public static partial class Environment
    {
        /// <summary>The shared storage: DEVICE/sdcard.</summary>
        public static Java.IO.File ExternalStorageDirectory { get { return new Java.IO.File(Application.Folder("sdcard")); } }
    }

    [Flags]
    public enum FileObserverEvents
    {
        CloseWrite = 0x8,
        MovedFrom = 0x40,
        MovedTo = 0x80,
        Create = 0x100,
        Delete = 0x200,
        DeleteSelf = 0x400,
        MoveSelf = 0x800,
    }

    /// <summary>Nothing watches the folder here: no event is reported.</summary>
    public abstract class FileObserver : Java.Lang.Object
    {
        protected FileObserver(string path, FileObserverEvents mask) { }

        public abstract void OnEvent(FileObserverEvents e, string path);
    }

    public static class StrictMode
    {
        public static void SetThreadPolicy(ThreadPolicy policy) { }

        public sealed class ThreadPolicy : Java.Lang.Object
        {
            public sealed class Builder
            {
                public Builder PermitAll() { return this; }
                public ThreadPolicy Build() { return new ThreadPolicy(); }
            }
        }
    }

    /// <summary>
    /// The main thread's message queue. On the device the system runs it; here the host makes a
    /// thread the main one (PrepareMainLooper) and runs the queue (RunPending, WaitForWork).
    /// The main thread gets a synchronization context that posts to this queue, as on Android.
    /// </summary>
    public sealed class Looper
    {
        private readonly Queue<Action> queue = new Queue<Action>();

        private Looper(Thread thread) { Thread = thread; }

        public static Looper MainLooper { get; private set; }

        public Thread Thread { get; }

        public bool IsCurrentThread { get { return Thread.CurrentThread == Thread; } }

        public static void PrepareMainLooper()
        {
            MainLooper = new Looper(Thread.CurrentThread);
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(MainLooper));
        }

        internal void Post(Action action)
        {
            lock (queue)
            {
                queue.Enqueue(action);
                Monitor.PulseAll(queue);
            }
        }

        /// <summary>Runs the queued work, and the work it queues, until none is left.</summary>
        public void RunPending()
        {
            while (true)
            {
                Action action;
                lock (queue)
                {
                    if (queue.Count == 0)
                        return;
                    action = queue.Dequeue();
                }
                action();
            }
        }

        /// <summary>Waits until work is queued or the time is up; true when work is waiting.</summary>
        public bool WaitForWork(int millisecondsTimeout)
        {
            lock (queue)
                return queue.Count > 0 || Monitor.Wait(queue, millisecondsTimeout) && queue.Count > 0;
        }

        private sealed class LooperSynchronizationContext : SynchronizationContext
        {
            private readonly Looper looper;

            public LooperSynchronizationContext(Looper looper) { this.looper = looper; }

            public override void Post(SendOrPostCallback d, object state) { looper.Post(() => d(state)); }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    looper.Post(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() { return this; }
        }
    }

    public class Handler : Java.Lang.Object
    {
        // Timers waiting to fire, kept so they are not collected first.
        private static readonly HashSet<Timer> timers = new HashSet<Timer>();
        private readonly Looper looper;

        public Handler(Looper looper) { this.looper = looper; }

        public bool Post(Action action)
        {
            looper.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            var timer = new Timer(state =>
            {
                var fired = (Timer)state;
                lock (timers)
                    timers.Remove(fired);
                fired.Dispose();
                looper.Post(action);
            });
            lock (timers)
                timers.Add(timer);
            timer.Change(delayMillis, Timeout.Infinite);
            return true;
        }
    }
}
