/*
 * Lets a Java object of the registered BaseRoundCornerProgressBar class be held by a managed
 * object built from an existing JNI handle. Each of its five method overrides looks up its Java
 * method ID against class_ref on first use and keeps it in a static field. It then packs any
 * arguments into a stack array and makes a plain virtual JNI call. There is no ThresholdType
 * check, so the method that runs is the one on the Java object's own class, including any Java
 * subclass override.
 */
using System;
using Android.Runtime;

namespace Com.Prirovan.Roundcornerprogressbar.Common {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.prirovan.roundcornerprogressbar.common']/class[@name='BaseRoundCornerProgressBar']"
	[global::Android.Runtime.Register ("com/prirovan/roundcornerprogressbar/common/BaseRoundCornerProgressBar", DoNotGenerateAcw=true)]
	internal class BaseRoundCornerProgressBarInvoker : global::Com.Prirovan.Roundcornerprogressbar.Common.BaseRoundCornerProgressBar {
		/// <summary>
		/// A zero value means the ID has not been looked up yet; once set, every later call reuses
		/// it.
		/// </summary>
		static IntPtr id_drawProgress_Landroid_widget_LinearLayout_FFFIIIZ;
		static IntPtr id_initLayout;
		static IntPtr id_initStyleable_Landroid_content_Context_Landroid_util_AttributeSet_;
		static IntPtr id_initView;
		static IntPtr id_onViewDraw;
		/// <summary>
		/// Wraps a Java reference that already exists; transfer tells the runtime whether this
		/// object takes over that JNI reference or leaves it with the caller.
		/// </summary>
		public BaseRoundCornerProgressBarInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// Reports this class as the threshold type for every object created through it.
		/// </summary>
		protected override Type ThresholdType {
			get { return typeof (BaseRoundCornerProgressBarInvoker); }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prirovan.roundcornerprogressbar.common']/class[@name='BaseRoundCornerProgressBar']/method[@name='drawProgress' and count(parameter)=8 and parameter[1][@type='android.widget.LinearLayout'] and parameter[2][@type='float'] and parameter[3][@type='float'] and parameter[4][@type='float'] and parameter[5][@type='int'] and parameter[6][@type='int'] and parameter[7][@type='int'] and parameter[8][@type='boolean']]"
		[Register ("drawProgress", "(Landroid/widget/LinearLayout;FFFIIIZ)V", "GetDrawProgress_Landroid_widget_LinearLayout_FFFIIIZHandler")]
		protected unsafe override void DrawProgress (global::Android.Widget.LinearLayout p0, float p1, float p2, float p3, int p4, int p5, int p6, bool p7)
		{
			if (id_drawProgress_Landroid_widget_LinearLayout_FFFIIIZ == IntPtr.Zero)
				id_drawProgress_Landroid_widget_LinearLayout_FFFIIIZ = JNIEnv.GetMethodID (class_ref, "drawProgress", "(Landroid/widget/LinearLayout;FFFIIIZ)V");
			// The slots must follow the JNI signature: the LinearLayout, then three floats, three
			// ints and a boolean. Reordering them would hand Java values of the wrong type.
			JValue* __args = stackalloc JValue [8];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			__args [3] = new JValue (p3);
			__args [4] = new JValue (p4);
			__args [5] = new JValue (p5);
			__args [6] = new JValue (p6);
			__args [7] = new JValue (p7);
			// A virtual call, so Java picks the implementation from the object's runtime class.
			JNIEnv.CallVoidMethod  (Handle, id_drawProgress_Landroid_widget_LinearLayout_FFFIIIZ, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prirovan.roundcornerprogressbar.common']/class[@name='BaseRoundCornerProgressBar']/method[@name='initLayout' and count(parameter)=0]"
		[Register ("initLayout", "()I", "GetInitLayoutHandler")]
		protected override int InitLayout ()
		{
			// Same lazy lookup as in DrawProgress; the "()I" signature makes this an int-returning
			// call.
			if (id_initLayout == IntPtr.Zero)
				id_initLayout = JNIEnv.GetMethodID (class_ref, "initLayout", "()I");
			// The Java int result is returned unchanged.
			return JNIEnv.CallIntMethod (Handle, id_initLayout);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prirovan.roundcornerprogressbar.common']/class[@name='BaseRoundCornerProgressBar']/method[@name='initStyleable' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet']]"
		[Register ("initStyleable", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "GetInitStyleable_Landroid_content_Context_Landroid_util_AttributeSet_Handler")]
		protected unsafe override void InitStyleable (global::Android.Content.Context p0, global::Android.Util.IAttributeSet p1)
		{
			if (id_initStyleable_Landroid_content_Context_Landroid_util_AttributeSet_ == IntPtr.Zero)
				id_initStyleable_Landroid_content_Context_Landroid_util_AttributeSet_ = JNIEnv.GetMethodID (class_ref, "initStyleable", "(Landroid/content/Context;Landroid/util/AttributeSet;)V");
			// Context first, then attribute set, matching the signature string.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_initStyleable_Landroid_content_Context_Landroid_util_AttributeSet_, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prirovan.roundcornerprogressbar.common']/class[@name='BaseRoundCornerProgressBar']/method[@name='initView' and count(parameter)=0]"
		[Register ("initView", "()V", "GetInitViewHandler")]
		protected override void InitView ()
		{
			// The two no-argument void methods, InitView and OnViewDraw, need no argument array
			// and pass only the handle and method ID.
			if (id_initView == IntPtr.Zero)
				id_initView = JNIEnv.GetMethodID (class_ref, "initView", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_initView);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prirovan.roundcornerprogressbar.common']/class[@name='BaseRoundCornerProgressBar']/method[@name='onViewDraw' and count(parameter)=0]"
		[Register ("onViewDraw", "()V", "GetOnViewDrawHandler")]
		protected override void OnViewDraw ()
		{
			if (id_onViewDraw == IntPtr.Zero)
				id_onViewDraw = JNIEnv.GetMethodID (class_ref, "onViewDraw", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_onViewDraw);
		}

	}
}
