/*
 * Lets .NET code drive a Java object of type javax/jmdns/impl/DNSTaskStarter through JNI, and lets
 * Java calls reach a managed IDNSTaskStarter. The constructor checks the handle's Java type and
 * keeps a global reference to the object's own class, which Dispose later releases. Each public
 * method looks up its Java method ID on its first call, caches it in a per-instance field and then
 * invokes the void Java method on the wrapped handle. For the other direction, each static
 * Get...Handler method builds and caches one delegate around a static n_ method. That n_ method
 * finds the managed peer for the receiver handle and forwards the call to the matching interface
 * method.
 */
using System;

using Android.Runtime;

using Java.Interop;

namespace Javax.Jmdns.Impl {
	[global::Android.Runtime.RegisterAttribute ("javax/jmdns/impl/DNSTaskStarter", DoNotGenerateAcw=true)]
	internal class IDNSTaskStarterInvoker : Java.Lang.Object, global::Android.Runtime.IJavaObject, IDisposable, global::Javax.Jmdns.Impl.IDNSTaskStarter {
	
		/// <summary>
		/// Global reference to the wrapped object's Java class. Every method ID below is looked up
		/// against it, so it must stay valid until Dispose releases it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Validate runs as the base-constructor argument, so a handle of the wrong Java type
		/// throws InvalidCastException before the base constructor runs. GetObjectClass returns a
		/// local reference, which is promoted to a global one so it outlives the current JNI frame;
		/// the local copy is then deleted.
		/// </summary>
		public IDNSTaskStarterInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Looked up once when the type is initialized, and used only by Validate for its
		/// instance-of check.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("javax/jmdns/impl/DNSTaskStarter");

		/// <summary>
		/// Returns the managed peer for the handle, typed as the interface, and applies the given
		/// ownership transfer to the handle.
		/// </summary>
		public static new global::Javax.Jmdns.Impl.IDNSTaskStarter GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.IDNSTaskStarter> (handle, transfer);
		}

		/// <summary>
		/// Must be static because it runs before the base constructor. It returns the handle
		/// unchanged when the object is a DNSTaskStarter. Otherwise the exception message names the
		/// object's actual Java class next to the expected one.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "javax.jmdns.impl.DNSTaskStarter"));
			return handle;
		}

		/// <summary>
		/// Releases the global class reference before the base disposes the handle. Resetting the
		/// field to zero makes a repeated Dispose skip the delete, so the same reference is not
		/// freed twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Reports this instance's class reference to the Java.Lang.Object base as its threshold
		/// class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Reports this wrapper type to the base as its threshold type.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (IDNSTaskStarterInvoker); }
		}

		/// <summary>
		/// The callback delegates are static and built on first request, so all invokers share one
		/// delegate per Java method. JNINativeWrapper.CreateDelegate wraps the static n_ method so
		/// it can serve as a native callback.
		/// </summary>
		static Delegate cb_cancelStateTimer;
		static Delegate GetCancelStateTimerHandler ()
		{
			if (cb_cancelStateTimer == null)
				cb_cancelStateTimer = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_CancelStateTimer);
			return cb_cancelStateTimer;
		}

		/// <summary>
		/// Entry point for calls coming from Java. The jnienv pointer is not used. The receiver
		/// handle is resolved with DoNotTransfer because the caller still owns that reference.
		/// Every n_ method below follows this pattern.
		/// </summary>
		static void n_CancelStateTimer (IntPtr jnienv, IntPtr native__this)
		{
			global::Javax.Jmdns.Impl.IDNSTaskStarter __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.IDNSTaskStarter> (native__this, JniHandleOwnership.DoNotTransfer);
			__this.CancelStateTimer ();
		}

		/// <summary>
		/// Method ID cache for this instance: it is zero until the first call, which looks up
		/// cancelStateTimer with signature ()V against class_ref. Later calls reuse the cached ID.
		/// Every parameterless method below works the same way.
		/// </summary>
		IntPtr id_cancelStateTimer;
		public unsafe void CancelStateTimer ()
		{
			if (id_cancelStateTimer == IntPtr.Zero)
				id_cancelStateTimer = JNIEnv.GetMethodID (class_ref, "cancelStateTimer", "()V");
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_cancelStateTimer);
		}

		static Delegate cb_cancelTimer;
		static Delegate GetCancelTimerHandler ()
		{
			if (cb_cancelTimer == null)
				cb_cancelTimer = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_CancelTimer);
			return cb_cancelTimer;
		}

		static void n_CancelTimer (IntPtr jnienv, IntPtr native__this)
		{
			global::Javax.Jmdns.Impl.IDNSTaskStarter __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.IDNSTaskStarter> (native__this, JniHandleOwnership.DoNotTransfer);
			__this.CancelTimer ();
		}

		IntPtr id_cancelTimer;
		/// <summary>
		/// Looks up cancelTimer on its first call and then calls it on the wrapped Java object with
		/// no arguments.
		/// </summary>
		public unsafe void CancelTimer ()
		{
			if (id_cancelTimer == IntPtr.Zero)
				id_cancelTimer = JNIEnv.GetMethodID (class_ref, "cancelTimer", "()V");
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_cancelTimer);
		}

		static Delegate cb_purgeStateTimer;
		static Delegate GetPurgeStateTimerHandler ()
		{
			if (cb_purgeStateTimer == null)
				cb_purgeStateTimer = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_PurgeStateTimer);
			return cb_purgeStateTimer;
		}

		static void n_PurgeStateTimer (IntPtr jnienv, IntPtr native__this)
		{
			global::Javax.Jmdns.Impl.IDNSTaskStarter __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.IDNSTaskStarter> (native__this, JniHandleOwnership.DoNotTransfer);
			__this.PurgeStateTimer ();
		}

		IntPtr id_purgeStateTimer;
		public unsafe void PurgeStateTimer ()
		{
			if (id_purgeStateTimer == IntPtr.Zero)
				id_purgeStateTimer = JNIEnv.GetMethodID (class_ref, "purgeStateTimer", "()V");
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_purgeStateTimer);
		}

		static Delegate cb_purgeTimer;
		static Delegate GetPurgeTimerHandler ()
		{
			if (cb_purgeTimer == null)
				cb_purgeTimer = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_PurgeTimer);
			return cb_purgeTimer;
		}

		static void n_PurgeTimer (IntPtr jnienv, IntPtr native__this)
		{
			global::Javax.Jmdns.Impl.IDNSTaskStarter __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.IDNSTaskStarter> (native__this, JniHandleOwnership.DoNotTransfer);
			__this.PurgeTimer ();
		}

		IntPtr id_purgeTimer;
		/// <summary>
		/// Same lazy lookup as the other parameterless methods, here for purgeTimer.
		/// </summary>
		public unsafe void PurgeTimer ()
		{
			if (id_purgeTimer == IntPtr.Zero)
				id_purgeTimer = JNIEnv.GetMethodID (class_ref, "purgeTimer", "()V");
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_purgeTimer);
		}

		static Delegate cb_startAnnouncer;
		static Delegate GetStartAnnouncerHandler ()
		{
			if (cb_startAnnouncer == null)
				cb_startAnnouncer = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_StartAnnouncer);
			return cb_startAnnouncer;
		}

		static void n_StartAnnouncer (IntPtr jnienv, IntPtr native__this)
		{
			global::Javax.Jmdns.Impl.IDNSTaskStarter __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.IDNSTaskStarter> (native__this, JniHandleOwnership.DoNotTransfer);
			__this.StartAnnouncer ();
		}

		IntPtr id_startAnnouncer;
		public unsafe void StartAnnouncer ()
		{
			if (id_startAnnouncer == IntPtr.Zero)
				id_startAnnouncer = JNIEnv.GetMethodID (class_ref, "startAnnouncer", "()V");
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_startAnnouncer);
		}

		static Delegate cb_startCanceler;
		static Delegate GetStartCancelerHandler ()
		{
			if (cb_startCanceler == null)
				cb_startCanceler = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_StartCanceler);
			return cb_startCanceler;
		}

		static void n_StartCanceler (IntPtr jnienv, IntPtr native__this)
		{
			global::Javax.Jmdns.Impl.IDNSTaskStarter __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.IDNSTaskStarter> (native__this, JniHandleOwnership.DoNotTransfer);
			__this.StartCanceler ();
		}

		IntPtr id_startCanceler;
		public unsafe void StartCanceler ()
		{
			if (id_startCanceler == IntPtr.Zero)
				id_startCanceler = JNIEnv.GetMethodID (class_ref, "startCanceler", "()V");
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_startCanceler);
		}

		static Delegate cb_startProber;
		static Delegate GetStartProberHandler ()
		{
			if (cb_startProber == null)
				cb_startProber = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_StartProber);
			return cb_startProber;
		}

		static void n_StartProber (IntPtr jnienv, IntPtr native__this)
		{
			global::Javax.Jmdns.Impl.IDNSTaskStarter __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.IDNSTaskStarter> (native__this, JniHandleOwnership.DoNotTransfer);
			__this.StartProber ();
		}

		IntPtr id_startProber;
		public unsafe void StartProber ()
		{
			if (id_startProber == IntPtr.Zero)
				id_startProber = JNIEnv.GetMethodID (class_ref, "startProber", "()V");
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_startProber);
		}

		static Delegate cb_startReaper;
		static Delegate GetStartReaperHandler ()
		{
			if (cb_startReaper == null)
				cb_startReaper = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_StartReaper);
			return cb_startReaper;
		}

		static void n_StartReaper (IntPtr jnienv, IntPtr native__this)
		{
			global::Javax.Jmdns.Impl.IDNSTaskStarter __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.IDNSTaskStarter> (native__this, JniHandleOwnership.DoNotTransfer);
			__this.StartReaper ();
		}

		IntPtr id_startReaper;
		public unsafe void StartReaper ()
		{
			if (id_startReaper == IntPtr.Zero)
				id_startReaper = JNIEnv.GetMethodID (class_ref, "startReaper", "()V");
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_startReaper);
		}

		static Delegate cb_startRenewer;
		static Delegate GetStartRenewerHandler ()
		{
			if (cb_startRenewer == null)
				cb_startRenewer = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_StartRenewer);
			return cb_startRenewer;
		}

		static void n_StartRenewer (IntPtr jnienv, IntPtr native__this)
		{
			global::Javax.Jmdns.Impl.IDNSTaskStarter __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.IDNSTaskStarter> (native__this, JniHandleOwnership.DoNotTransfer);
			__this.StartRenewer ();
		}

		IntPtr id_startRenewer;
		public unsafe void StartRenewer ()
		{
			if (id_startRenewer == IntPtr.Zero)
				id_startRenewer = JNIEnv.GetMethodID (class_ref, "startRenewer", "()V");
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_startRenewer);
		}

		/// <summary>
		/// The delegate type takes an IntPtr for the DNSIncoming object and an int, matching the
		/// two-argument Java signature after the environment and receiver pointers.
		/// </summary>
		static Delegate cb_startResponder_Ljavax_jmdns_impl_DNSIncoming_I;
		static Delegate GetStartResponder_Ljavax_jmdns_impl_DNSIncoming_IHandler ()
		{
			if (cb_startResponder_Ljavax_jmdns_impl_DNSIncoming_I == null)
				cb_startResponder_Ljavax_jmdns_impl_DNSIncoming_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_StartResponder_Ljavax_jmdns_impl_DNSIncoming_I);
			return cb_startResponder_Ljavax_jmdns_impl_DNSIncoming_I;
		}

		/// <summary>
		/// Both arguments are resolved without taking ownership. The DNSIncoming handle maps to its
		/// managed peer, and the int is passed through unchanged.
		/// </summary>
		static void n_StartResponder_Ljavax_jmdns_impl_DNSIncoming_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			global::Javax.Jmdns.Impl.IDNSTaskStarter __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.IDNSTaskStarter> (native__this, JniHandleOwnership.DoNotTransfer);
			global::Javax.Jmdns.Impl.DNSIncoming p0 = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.DNSIncoming> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.StartResponder (p0, p1);
		}

		IntPtr id_startResponder_Ljavax_jmdns_impl_DNSIncoming_I;
		/// <summary>
		/// Arguments go into a stack-allocated JValue array in the order of the Java signature:
		/// DNSIncoming first, then the int. If the array order and the signature string disagreed,
		/// values would land in the wrong parameters.
		/// </summary>
		public unsafe void StartResponder (global::Javax.Jmdns.Impl.DNSIncoming p0, int p1)
		{
			if (id_startResponder_Ljavax_jmdns_impl_DNSIncoming_I == IntPtr.Zero)
				id_startResponder_Ljavax_jmdns_impl_DNSIncoming_I = JNIEnv.GetMethodID (class_ref, "startResponder", "(Ljavax/jmdns/impl/DNSIncoming;I)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_startResponder_Ljavax_jmdns_impl_DNSIncoming_I, __args);
		}

		static Delegate cb_startServiceInfoResolver_Ljavax_jmdns_impl_ServiceInfoImpl_;
		static Delegate GetStartServiceInfoResolver_Ljavax_jmdns_impl_ServiceInfoImpl_Handler ()
		{
			if (cb_startServiceInfoResolver_Ljavax_jmdns_impl_ServiceInfoImpl_ == null)
				cb_startServiceInfoResolver_Ljavax_jmdns_impl_ServiceInfoImpl_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_StartServiceInfoResolver_Ljavax_jmdns_impl_ServiceInfoImpl_);
			return cb_startServiceInfoResolver_Ljavax_jmdns_impl_ServiceInfoImpl_;
		}

		static void n_StartServiceInfoResolver_Ljavax_jmdns_impl_ServiceInfoImpl_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Javax.Jmdns.Impl.IDNSTaskStarter __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.IDNSTaskStarter> (native__this, JniHandleOwnership.DoNotTransfer);
			global::Javax.Jmdns.Impl.ServiceInfoImpl p0 = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.ServiceInfoImpl> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.StartServiceInfoResolver (p0);
		}

		IntPtr id_startServiceInfoResolver_Ljavax_jmdns_impl_ServiceInfoImpl_;
		/// <summary>
		/// A single-slot JValue array carries the ServiceInfoImpl to the Java method whose
		/// signature takes one ServiceInfoImpl and returns void.
		/// </summary>
		public unsafe void StartServiceInfoResolver (global::Javax.Jmdns.Impl.ServiceInfoImpl p0)
		{
			if (id_startServiceInfoResolver_Ljavax_jmdns_impl_ServiceInfoImpl_ == IntPtr.Zero)
				id_startServiceInfoResolver_Ljavax_jmdns_impl_ServiceInfoImpl_ = JNIEnv.GetMethodID (class_ref, "startServiceInfoResolver", "(Ljavax/jmdns/impl/ServiceInfoImpl;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_startServiceInfoResolver_Ljavax_jmdns_impl_ServiceInfoImpl_, __args);
		}

		static Delegate cb_startServiceResolver_Ljava_lang_String_;
		static Delegate GetStartServiceResolver_Ljava_lang_String_Handler ()
		{
			if (cb_startServiceResolver_Ljava_lang_String_ == null)
				cb_startServiceResolver_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_StartServiceResolver_Ljava_lang_String_);
			return cb_startServiceResolver_Ljava_lang_String_;
		}

		/// <summary>
		/// GetString copies the Java string into a .NET string; the caller keeps ownership of the
		/// Java reference.
		/// </summary>
		static void n_StartServiceResolver_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Javax.Jmdns.Impl.IDNSTaskStarter __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.IDNSTaskStarter> (native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.StartServiceResolver (p0);
		}

		IntPtr id_startServiceResolver_Ljava_lang_String_;
		/// <summary>
		/// The .NET string is copied into a new Java string local reference and passed as the only
		/// argument. That reference is deleted once the call returns, so repeated calls do not pile
		/// up local references in the current JNI frame.
		/// </summary>
		public unsafe void StartServiceResolver (string p0)
		{
			if (id_startServiceResolver_Ljava_lang_String_ == IntPtr.Zero)
				id_startServiceResolver_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "startServiceResolver", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_startServiceResolver_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate cb_startTypeResolver;
		static Delegate GetStartTypeResolverHandler ()
		{
			if (cb_startTypeResolver == null)
				cb_startTypeResolver = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_StartTypeResolver);
			return cb_startTypeResolver;
		}

		static void n_StartTypeResolver (IntPtr jnienv, IntPtr native__this)
		{
			global::Javax.Jmdns.Impl.IDNSTaskStarter __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.IDNSTaskStarter> (native__this, JniHandleOwnership.DoNotTransfer);
			__this.StartTypeResolver ();
		}

		IntPtr id_startTypeResolver;
		/// <summary>
		/// The last of the parameterless calls; it uses the same cached-ID pattern as
		/// CancelStateTimer.
		/// </summary>
		public unsafe void StartTypeResolver ()
		{
			if (id_startTypeResolver == IntPtr.Zero)
				id_startTypeResolver = JNIEnv.GetMethodID (class_ref, "startTypeResolver", "()V");
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_startTypeResolver);
		}

	}
}
