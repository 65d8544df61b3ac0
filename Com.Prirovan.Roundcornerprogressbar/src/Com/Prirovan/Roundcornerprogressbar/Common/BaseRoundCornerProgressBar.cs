using System;
using Android.Runtime;

namespace Com.Prirovan.Roundcornerprogressbar.Common {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.prirovan.roundcornerprogressbar.common']/class[@name='BaseRoundCornerProgressBar']"
	[global::Android.Runtime.Register ("com/prirovan/roundcornerprogressbar/common/BaseRoundCornerProgressBar", DoNotGenerateAcw=true)]
	public abstract class BaseRoundCornerProgressBar : global::Android.Widget.LinearLayout {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/prirovan/roundcornerprogressbar/common/BaseRoundCornerProgressBar", ref java_class_handle);
			}
		}

		protected BaseRoundCornerProgressBar (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// The five steps every progress bar of the library implements; BaseRoundCornerProgressBarInvoker
		/// calls them in Java for an instance with no managed subclass.
		/// </summary>
		protected abstract void DrawProgress (global::Android.Widget.LinearLayout p0, float p1, float p2, float p3, int p4, int p5, int p6, bool p7);

		protected abstract int InitLayout ();

		protected abstract void InitStyleable (global::Android.Content.Context p0, global::Android.Util.IAttributeSet p1);

		protected abstract void InitView ();

		protected abstract void OnViewDraw ();

	}
}
