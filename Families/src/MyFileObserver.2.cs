/*
 * Watches one directory for files being created, deleted or moved, and for the directory itself
 * being deleted or moved. Each such event is passed to a progress callback as the event's name,
 * with an empty second argument.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Families
{
    public class MyFileObserver : FileObserver
    {
        public string absolutePath;
        private ProgressCallback progress;

        public MyFileObserver(String path, ProgressCallback progress) : base(path, FileObserverEvents.MovedFrom | FileObserverEvents.MovedTo | FileObserverEvents.Create | FileObserverEvents.Delete | FileObserverEvents.DeleteSelf | FileObserverEvents.MoveSelf)
        {
            this.progress = progress;
        }
        // Be sure to do as little work in this callback as possible..
        // It runs in the same thread as all of the other callbacks.
        public override void OnEvent(FileObserverEvents e, String path)
        {
            if (path == null)
            {
                return;
            }
            // Any event carrying at least one of the six subscribed bits is reported, even when
            // other bits are set too.
            if ((e & FileObserverEvents.Create) != 0
                || (e & FileObserverEvents.MovedFrom) != 0
                || (e & FileObserverEvents.MovedTo) != 0
                || (e & FileObserverEvents.Delete) != 0
                || (e & FileObserverEvents.DeleteSelf) != 0
                || (e & FileObserverEvents.MoveSelf) != 0)
            {
                // The callback runs on the observer's thread, so it is called with as little work
                // before it as possible.
                progress(e.ToString(), "");
            }
        }
    }
}
