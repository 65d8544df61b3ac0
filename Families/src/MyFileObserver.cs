/*
 * Watches a path for deletes and for files closed after writing, passing each event's name and
 * path to the progress callback and ignoring events with no path.
 */
using Android.OS;

namespace Families {
	public class MyFileObserver : FileObserver {
		public string absolutePath;
		ProgressCallback progress;

		public MyFileObserver (string path, ProgressCallback progress) : base (path, FileObserverEvents.Delete | FileObserverEvents.CloseWrite) {
			this.progress = progress;
		}

		public override void OnEvent (FileObserverEvents e, string path) {
			if (path == null) return;
			progress (e.ToString (), path);
		}
	}
}
