/*
 * Exposes the Java RoundCornerProgressBar view to managed code and lets managed subclasses take
 * part in its drawing and setup steps. For calls from managed code to Java, each protected method
 * caches its method ID. It calls Java virtually for an exact instance, and non-virtually on this
 * Java class for a managed subclass. For calls from Java, each n_ method is reached through a
 * delegate that its Get...Handler builds once, as named in the Register attribute. That method
 * finds the managed peer and calls the virtual managed method, so managed overrides run. The two
 * public constructors create the Java instance and bind it to the new managed object.
 */
using System;
using Android.Runtime;
using Android.Util;

namespace Prirovan.ProgressBar {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.prirovan.roundcornerprogressbar']/class[@name='RoundCornerProgressBar']"
	[global::Android.Runtime.Register ("com/prirovan/roundcornerprogressbar/RoundCornerProgressBar", DoNotGenerateAcw=true)]
	public class RoundCornerProgressBar : global::Com.Prirovan.Roundcornerprogressbar.Common.BaseRoundCornerProgressBar {
		/// <summary>
		/// Filled in by JNIEnv.FindClass the first time class_ref is read and passed back as-is
		/// after that.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/prirovan/roundcornerprogressbar/RoundCornerProgressBar", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType mark where this class ends and managed subclasses
		/// begin. The methods below compare GetType() with ThresholdType to choose between a
		/// virtual and a non-virtual call.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (RoundCornerProgressBar); }
		}


		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists; no new Java instance is
		/// created.
		/// </summary>
		protected RoundCornerProgressBar (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Constructor ID for the (Context, AttributeSet) form, cached only when exactly this class
		/// is constructed.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.prirovan.roundcornerprogressbar']/class[@name='RoundCornerProgressBar']/constructor[@name='RoundCornerProgressBar' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet']]"
		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
		public unsafe RoundCornerProgressBar (global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs) : 
				base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base constructor ran with a zero handle, so a nonzero handle here means the
			// object is already bound to a Java instance and must not create a second one.
			if (Handle != IntPtr.Zero)
				return;

			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (context);
			__args [1] = new JValue (attrs);
			// A managed subclass needs a Java instance of the Java type registered for that
			// subclass. So creation goes through GetType() and the signature string rather than
			// this class's cached constructor ID.
			if (GetType () != typeof (RoundCornerProgressBar)) {
				// Creation is split in two: the handle is set, taking over the local reference,
				// before FinishCreateInstance runs the Java constructor. This lets any callback
				// made during that constructor resolve to this managed object.
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;Landroid/util/AttributeSet;)V", __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/Context;Landroid/util/AttributeSet;)V", __args);
				return;
			}

			// Only an exact RoundCornerProgressBar reaches this point, so the constructor ID for
			// class_ref can be cached.
			if (id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_ == IntPtr.Zero)
				id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;Landroid/util/AttributeSet;)V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_, __args), 
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_, __args);
		}

		/// <summary>
		/// Constructor ID for the (Context, AttributeSet, int) form.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.prirovan.roundcornerprogressbar']/class[@name='RoundCornerProgressBar']/constructor[@name='RoundCornerProgressBar' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet'] and parameter[3][@type='int']]"
		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", "")]
		public unsafe RoundCornerProgressBar (global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr) : 
				base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same steps as the two-argument constructor; only the signature and the extra
			// defStyleAttr slot differ.
			if (Handle != IntPtr.Zero)
				return;

			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (context);
			__args [1] = new JValue (attrs);
			__args [2] = new JValue (defStyleAttr);
			if (GetType () != typeof (RoundCornerProgressBar)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", __args);
				return;
			}

			if (id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I == IntPtr.Zero)
				id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I, __args), 
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_I, __args);
		}

		/// <summary>
		/// Delegate for Java's drawProgress callbacks. It is kept in a static field so it is
		/// created once and stays referenced while native code may call it.
		/// </summary>
		static Delegate cb_drawProgress_Landroid_widget_LinearLayout_FFFIIIZ;
#pragma warning disable 0169
		/// <summary>
		/// Named as the connector in the Register attribute on DrawProgress; it wraps
		/// n_DrawProgress with JNINativeWrapper.CreateDelegate on first request.
		/// </summary>
		static Delegate GetDrawProgress_Landroid_widget_LinearLayout_FFFIIIZHandler ()
		{
			if (cb_drawProgress_Landroid_widget_LinearLayout_FFFIIIZ == null)
				cb_drawProgress_Landroid_widget_LinearLayout_FFFIIIZ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, float, float, float, int, int, int, bool>) n_DrawProgress_Landroid_widget_LinearLayout_FFFIIIZ);
			return cb_drawProgress_Landroid_widget_LinearLayout_FFFIIIZ;
		}

		/// <summary>
		/// Entry point for Java calls to drawProgress. It finds the managed peers of the view and
		/// the layout without taking over either JNI reference. It then calls the virtual
		/// DrawProgress, so a managed subclass override is what runs.
		/// </summary>
		static void n_DrawProgress_Landroid_widget_LinearLayout_FFFIIIZ (IntPtr jnienv, IntPtr native__this, IntPtr native_layoutProgress, float max, float progress, float totalWidth, int radius, int padding, int colorProgress, bool isReverse)
		{
			global::Prirovan.ProgressBar.RoundCornerProgressBar __this = global::Java.Lang.Object.GetObject<global::Prirovan.ProgressBar.RoundCornerProgressBar> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Widget.LinearLayout layoutProgress = global::Java.Lang.Object.GetObject<global::Android.Widget.LinearLayout> (native_layoutProgress, JniHandleOwnership.DoNotTransfer);
			__this.DrawProgress (layoutProgress, max, progress, totalWidth, radius, padding, colorProgress, isReverse);
		}
#pragma warning restore 0169

		static IntPtr id_drawProgress_Landroid_widget_LinearLayout_FFFIIIZ;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.prirovan.roundcornerprogressbar']/class[@name='RoundCornerProgressBar']/method[@name='drawProgress' and count(parameter)=8 and parameter[1][@type='android.widget.LinearLayout'] and parameter[2][@type='float'] and parameter[3][@type='float'] and parameter[4][@type='float'] and parameter[5][@type='int'] and parameter[6][@type='int'] and parameter[7][@type='int'] and parameter[8][@type='boolean']]"
		[Register ("drawProgress", "(Landroid/widget/LinearLayout;FFFIIIZ)V", "GetDrawProgress_Landroid_widget_LinearLayout_FFFIIIZHandler")]
		protected unsafe override void DrawProgress (global::Android.Widget.LinearLayout layoutProgress, float max, float progress, float totalWidth, int radius, int padding, int colorProgress, bool isReverse)
		{
			// This cached ID belongs to class_ref and serves only the virtual branch; the
			// non-virtual branch looks its ID up against ThresholdClass on every call.
			if (id_drawProgress_Landroid_widget_LinearLayout_FFFIIIZ == IntPtr.Zero)
				id_drawProgress_Landroid_widget_LinearLayout_FFFIIIZ = JNIEnv.GetMethodID (class_ref, "drawProgress", "(Landroid/widget/LinearLayout;FFFIIIZ)V");

			// Slot order must match "(Landroid/widget/LinearLayout;FFFIIIZ)V": layoutProgress,
			// max, progress, totalWidth, radius, padding, colorProgress, isReverse.
			JValue* __args = stackalloc JValue [8];
			__args [0] = new JValue (layoutProgress);
			__args [1] = new JValue (max);
			__args [2] = new JValue (progress);
			__args [3] = new JValue (totalWidth);
			__args [4] = new JValue (radius);
			__args [5] = new JValue (padding);
			__args [6] = new JValue (colorProgress);
			__args [7] = new JValue (isReverse);
			// For an exact instance, a virtual call reaches the Java method directly. For a
			// managed subclass, a virtual call could dispatch back into the managed override, for
			// example from that override's base.DrawProgress, and recurse. Calling non-virtually
			// on ThresholdClass runs this Java class's method instead.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_drawProgress_Landroid_widget_LinearLayout_FFFIIIZ, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "drawProgress", "(Landroid/widget/LinearLayout;FFFIIIZ)V"), __args);
		}

		/// <summary>
		/// Cached delegate for Java's initLayout callbacks, built the same way as the drawProgress
		/// one.
		/// </summary>
		static Delegate cb_initLayout;
#pragma warning disable 0169
		static Delegate GetInitLayoutHandler ()
		{
			if (cb_initLayout == null)
				cb_initLayout = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_InitLayout);
			return cb_initLayout;
		}

		/// <summary>
		/// Returns whatever the managed InitLayout, or a subclass override of it, returns to the
		/// Java caller.
		/// </summary>
		static int n_InitLayout (IntPtr jnienv, IntPtr native__this)
		{
			global::Prirovan.ProgressBar.RoundCornerProgressBar __this = global::Java.Lang.Object.GetObject<global::Prirovan.ProgressBar.RoundCornerProgressBar> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.InitLayout ();
		}
#pragma warning restore 0169

		static IntPtr id_initLayout;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.prirovan.roundcornerprogressbar']/class[@name='RoundCornerProgressBar']/method[@name='initLayout' and count(parameter)=0]"
		[Register ("initLayout", "()I", "GetInitLayoutHandler")]
		protected override int InitLayout ()
		{
			if (id_initLayout == IntPtr.Zero)
				id_initLayout = JNIEnv.GetMethodID (class_ref, "initLayout", "()I");
			// Same virtual or non-virtual choice as in DrawProgress, here returning the Java int.
			if (GetType () == ThresholdType)
				return JNIEnv.CallIntMethod  (Handle, id_initLayout);
			else
				return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "initLayout", "()I"));
		}

		/// <summary>
		/// Cached delegate for initStyleable callbacks; its Action type carries the two object
		/// arguments as raw handles.
		/// </summary>
		static Delegate cb_initStyleable_Landroid_content_Context_Landroid_util_AttributeSet_;
#pragma warning disable 0169
		static Delegate GetInitStyleable_Landroid_content_Context_Landroid_util_AttributeSet_Handler ()
		{
			if (cb_initStyleable_Landroid_content_Context_Landroid_util_AttributeSet_ == null)
				cb_initStyleable_Landroid_content_Context_Landroid_util_AttributeSet_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_InitStyleable_Landroid_content_Context_Landroid_util_AttributeSet_);
			return cb_initStyleable_Landroid_content_Context_Landroid_util_AttributeSet_;
		}

		/// <summary>
		/// The context and the attribute set are resolved like the view itself, without taking over
		/// their references, before the managed InitStyleable is called.
		/// </summary>
		static void n_InitStyleable_Landroid_content_Context_Landroid_util_AttributeSet_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, IntPtr native_attrs)
		{
			global::Prirovan.ProgressBar.RoundCornerProgressBar __this = global::Java.Lang.Object.GetObject<global::Prirovan.ProgressBar.RoundCornerProgressBar> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			global::Android.Util.IAttributeSet attrs = global::Java.Lang.Object.GetObject<global::Android.Util.IAttributeSet> (native_attrs, JniHandleOwnership.DoNotTransfer);
			__this.InitStyleable (context, attrs);
		}
#pragma warning restore 0169

		static IntPtr id_initStyleable_Landroid_content_Context_Landroid_util_AttributeSet_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.prirovan.roundcornerprogressbar']/class[@name='RoundCornerProgressBar']/method[@name='initStyleable' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet']]"
		[Register ("initStyleable", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "GetInitStyleable_Landroid_content_Context_Landroid_util_AttributeSet_Handler")]
		protected unsafe override void InitStyleable (global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs)
		{
			if (id_initStyleable_Landroid_content_Context_Landroid_util_AttributeSet_ == IntPtr.Zero)
				id_initStyleable_Landroid_content_Context_Landroid_util_AttributeSet_ = JNIEnv.GetMethodID (class_ref, "initStyleable", "(Landroid/content/Context;Landroid/util/AttributeSet;)V");

			// Context first, then attrs, as the signature requires.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (context);
			__args [1] = new JValue (attrs);
			// The non-virtual branch keeps a subclass's base.InitStyleable from re-entering its
			// own override.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_initStyleable_Landroid_content_Context_Landroid_util_AttributeSet_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "initStyleable", "(Landroid/content/Context;Landroid/util/AttributeSet;)V"), __args);
		}

		/// <summary>
		/// Cached delegate for initView callbacks.
		/// </summary>
		static Delegate cb_initView;
#pragma warning disable 0169
		static Delegate GetInitViewHandler ()
		{
			if (cb_initView == null)
				cb_initView = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_InitView);
			return cb_initView;
		}

		/// <summary>
		/// Forwards a Java initView call to the virtual managed InitView.
		/// </summary>
		static void n_InitView (IntPtr jnienv, IntPtr native__this)
		{
			global::Prirovan.ProgressBar.RoundCornerProgressBar __this = global::Java.Lang.Object.GetObject<global::Prirovan.ProgressBar.RoundCornerProgressBar> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.InitView ();
		}
#pragma warning restore 0169

		static IntPtr id_initView;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.prirovan.roundcornerprogressbar']/class[@name='RoundCornerProgressBar']/method[@name='initView' and count(parameter)=0]"
		[Register ("initView", "()V", "GetInitViewHandler")]
		protected override void InitView ()
		{
			if (id_initView == IntPtr.Zero)
				id_initView = JNIEnv.GetMethodID (class_ref, "initView", "()V");
			// Virtual for an exact instance, non-virtual on ThresholdClass for a managed subclass,
			// as in the methods above.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_initView);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "initView", "()V"));
		}

		/// <summary>
		/// Cached delegate for onViewDraw callbacks.
		/// </summary>
		static Delegate cb_onViewDraw;
#pragma warning disable 0169
		static Delegate GetOnViewDrawHandler ()
		{
			if (cb_onViewDraw == null)
				cb_onViewDraw = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnViewDraw);
			return cb_onViewDraw;
		}

		/// <summary>
		/// Forwards a Java onViewDraw call to the virtual managed OnViewDraw.
		/// </summary>
		static void n_OnViewDraw (IntPtr jnienv, IntPtr native__this)
		{
			global::Prirovan.ProgressBar.RoundCornerProgressBar __this = global::Java.Lang.Object.GetObject<global::Prirovan.ProgressBar.RoundCornerProgressBar> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnViewDraw ();
		}
#pragma warning restore 0169

		static IntPtr id_onViewDraw;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.prirovan.roundcornerprogressbar']/class[@name='RoundCornerProgressBar']/method[@name='onViewDraw' and count(parameter)=0]"
		[Register ("onViewDraw", "()V", "GetOnViewDrawHandler")]
		protected override void OnViewDraw ()
		{
			if (id_onViewDraw == IntPtr.Zero)
				id_onViewDraw = JNIEnv.GetMethodID (class_ref, "onViewDraw", "()V");
			// Same dispatch rule as InitView: a subclass calling base.OnViewDraw gets this Java
			// class's method.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_onViewDraw);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onViewDraw", "()V"));
		}

	}
}
