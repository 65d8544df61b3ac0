/*
 * Exposes the Java class javax.jmdns.impl.NameRegister$UniqueNameAcrossInterface to managed code
 * as a proxy object that holds a JNI handle to a Java peer. Each of the three name operations
 * follows one path: look up and cache the Java method ID on first use, copy the string argument
 * into a Java local reference, call the Java method on the peer, then release that reference. The
 * static n_ methods carry calls the other way. Java calls them through delegates that the matching
 * Get...Handler methods build and cache, and they wrap the raw handles as managed objects before
 * calling the virtual managed method, so managed overrides are reached from Java. The class
 * handle, method IDs and delegates are static and shared by every instance.
 */
using System;
using Android.Runtime;

namespace Javax.Jmdns.Impl
{

	// Metadata.xml XPath class reference: path="/api/package[@name='javax.jmdns.impl']/class[@name='NameRegister.UniqueNameAcrossInterface']"
	[global::Android.Runtime.Register ("javax/jmdns/impl/NameRegister$UniqueNameAcrossInterface", DoNotGenerateAcw=true)]
	public class NameRegisterUniqueNameAcrossInterface : global::Java.Lang.Object, global::Javax.Jmdns.Impl.INameRegister
	{

		/// <summary>
		/// Cache for the Java class handle; it stays IntPtr.Zero until class_ref first resolves the
		/// class.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Resolves the Java class by its JNI name. Passing java_class_handle by ref lets FindClass
		/// fill the cache on the first call, so later reads reuse it.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("javax/jmdns/impl/NameRegister$UniqueNameAcrossInterface", ref java_class_handle);
			}
		}

		/// <summary>
		/// The Java class that owns this proxy's methods. It is passed to the nonvirtual calls so
		/// they bind to this class's implementation rather than to an override.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Compared with GetType() in each method. Equality means the object is exactly this class,
		/// and a plain virtual Java call is enough.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (NameRegisterUniqueNameAcrossInterface); }
		}

		/// <summary>
		/// Wraps an existing Java object. transfer tells the runtime whether the managed proxy
		/// takes over the given reference or leaves it with the caller.
		/// </summary>
		protected NameRegisterUniqueNameAcrossInterface (IntPtr javaReference, JniHandleOwnership transfer) : base (
				javaReference, transfer)
		{
		}

		/// <summary>
		/// Cached JNI ID of the Java no-argument constructor, filled on the first direct
		/// construction.
		/// </summary>
		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='javax.jmdns.impl']/class[@name='NameRegister.UniqueNameAcrossInterface']/constructor[@name='NameRegister.UniqueNameAcrossInterface' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe NameRegisterUniqueNameAcrossInterface () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle can already be set when this object was created for an existing Java
			// instance, so no second Java object is made.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// For a managed subclass, the Java peer must be an instance of the subclass's
				// generated Java type. CreateInstance therefore builds it from GetType() with the
				// no-argument signature instead of instantiating the base Java class.
				if (GetType () != typeof (NameRegisterUniqueNameAcrossInterface)) {					
					SetHandle (
							JNIEnv.CreateInstance (
								GetType (), 
								"()V", 
			                	new JValue[]{}),
					JniHandleOwnership.TransferLocalRef);
					return;
				}
	
				// Direct construction: the constructor ID is looked up once and reused. NewObject
				// returns a local reference that SetHandle takes over via TransferLocalRef.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (JNIEnv.NewObject (class_ref, id_ctor), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// JNI method ID of checkName, resolved lazily on the first call and shared by all
		/// instances.
		/// </summary>
		static IntPtr id_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
		// Metadata.xml XPath method reference: path="/api/package[@name='javax.jmdns.impl']/class[@name='NameRegister.UniqueNameAcrossInterface']/method[@name='checkName' and count(parameter)=3 and parameter[1][@type='java.net.InetAddress'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='NameRegister.NameType']]"
		[Register ("checkName", "(Ljava/net/InetAddress;Ljava/lang/String;Ljavax/jmdns/impl/NameRegister$NameType;)Z", "GetCheckName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_Handler")]
		public virtual unsafe bool CheckName (global::Java.Net.InetAddress p0, string p1, global::Javax.Jmdns.Impl.NameRegisterNameType p2)
		{
			if (id_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ == IntPtr.Zero)
				id_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ = JNIEnv.GetMethodID (class_ref, "checkName", "(Ljava/net/InetAddress;Ljava/lang/String;Ljavax/jmdns/impl/NameRegister$NameType;)Z");
			// The Java method needs a java.lang.String, so the managed string is copied into a new
			// local reference that is deleted after the call.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			bool __ret;
			// When GetType() is exactly this class, the call dispatches virtually. For a managed
			// subclass it is made nonvirtual against ThresholdClass, so a subclass override that
			// calls base.CheckName reaches the Java implementation instead of looping back into
			// the managed override through Java dispatch.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallBooleanMethod  (Handle, id_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_, new JValue (p0), new JValue (native_p1), new JValue (p2));
			else
				__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, id_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_, new JValue (p0), new JValue (native_p1), new JValue (p2));
			// Releases the argument string's local reference. The InetAddress and NameType
			// arguments are passed as their existing handles and are not freed here.
			JNIEnv.DeleteLocalRef (native_p1);
			return __ret;
		}
		/// <summary>
		/// Cached so the marshalling wrapper is created only once and stays referenced while Java
		/// may call it.
		/// </summary>
		static Delegate cb_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
		/// <summary>
		/// Named in the Register attribute of CheckName; the runtime calls it when binding the Java
		/// method to a managed subclass override.
		/// </summary>
		static Delegate GetCheckName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_Handler ()
		{
			if (cb_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ == null)
				cb_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_CheckName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_);
			return cb_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
		}

		/// <summary>
		/// Entry point when Java calls checkName on the peer of a managed subclass. Each handle is
		/// wrapped with DoNotTransfer because the references belong to the Java caller, and the
		/// call then dispatches virtually to the managed override.
		/// </summary>
		static bool n_CheckName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Javax.Jmdns.Impl.NameRegisterUniqueNameAcrossInterface __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.NameRegisterUniqueNameAcrossInterface> (native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Net.InetAddress p0 = global::Java.Lang.Object.GetObject<global::Java.Net.InetAddress> (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Javax.Jmdns.Impl.NameRegisterNameType p2 = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.NameRegisterNameType> (native_p2, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.CheckName (p0, p1, p2);
			return __ret;
		}

		/// <summary>
		/// JNI method ID of incrementHostName, cached after the first lookup.
		/// </summary>
		static IntPtr id_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
		// Metadata.xml XPath method reference: path="/api/package[@name='javax.jmdns.impl']/class[@name='NameRegister.UniqueNameAcrossInterface']/method[@name='incrementHostName' and count(parameter)=3 and parameter[1][@type='java.net.InetAddress'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='NameRegister.NameType']]"
		[Register ("incrementHostName", "(Ljava/net/InetAddress;Ljava/lang/String;Ljavax/jmdns/impl/NameRegister$NameType;)Ljava/lang/String;", "GetIncrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_Handler")]
		public virtual unsafe string IncrementHostName (global::Java.Net.InetAddress p0, string p1, global::Javax.Jmdns.Impl.NameRegisterNameType p2)
		{
			if (id_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ == IntPtr.Zero)
				id_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ = JNIEnv.GetMethodID (class_ref, "incrementHostName", "(Ljava/net/InetAddress;Ljava/lang/String;Ljavax/jmdns/impl/NameRegister$NameType;)Ljava/lang/String;");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			string __ret;
			// Same virtual versus nonvirtual choice as in CheckName. The returned Java string is
			// converted with TransferLocalRef, so GetString also releases the returned local
			// reference after copying it into a managed string.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_, new JValue (p0), new JValue (native_p1), new JValue (p2)), JniHandleOwnership.TransferLocalRef);
			else
				__ret = JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, id_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_, new JValue (p0), new JValue (native_p1), new JValue (p2)), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p1);
			return __ret;
		}
		/// <summary>
		/// Cached wrapper for the incrementHostName callback. Its Func type returns IntPtr because
		/// the result goes back to Java as a string handle.
		/// </summary>
		static Delegate cb_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
		static Delegate GetIncrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_Handler ()
		{
			if (cb_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ == null)
				cb_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_IncrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_);
			return cb_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
		}

		/// <summary>
		/// Called from Java. The managed result is turned into a new Java string, and its local
		/// reference is handed back as the return value.
		/// </summary>
		static IntPtr n_IncrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Javax.Jmdns.Impl.NameRegisterUniqueNameAcrossInterface __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.NameRegisterUniqueNameAcrossInterface> (native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Net.InetAddress p0 = global::Java.Lang.Object.GetObject<global::Java.Net.InetAddress> (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Javax.Jmdns.Impl.NameRegisterNameType p2 = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.NameRegisterNameType> (native_p2, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.NewString (__this.IncrementHostName (p0, p1, p2));
			return __ret;
		}

		/// <summary>
		/// JNI method ID of register, looked up on first use.
		/// </summary>
		static IntPtr id_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
		// Metadata.xml XPath method reference: path="/api/package[@name='javax.jmdns.impl']/class[@name='NameRegister.UniqueNameAcrossInterface']/method[@name='register' and count(parameter)=3 and parameter[1][@type='java.net.InetAddress'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='NameRegister.NameType']]"
		[Register ("register", "(Ljava/net/InetAddress;Ljava/lang/String;Ljavax/jmdns/impl/NameRegister$NameType;)V", "GetRegister_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_Handler")]
		public virtual unsafe void Register (global::Java.Net.InetAddress p0, string p1, global::Javax.Jmdns.Impl.NameRegisterNameType p2)
		{
			if (id_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ == IntPtr.Zero)
				id_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ = JNIEnv.GetMethodID (class_ref, "register", "(Ljava/net/InetAddress;Ljava/lang/String;Ljavax/jmdns/impl/NameRegister$NameType;)V");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// The call is void, so there is no result to convert; only the argument string's local
			// reference needs releasing afterwards.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_, new JValue (p0), new JValue (native_p1), new JValue (p2));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, id_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_, new JValue (p0), new JValue (native_p1), new JValue (p2));
			JNIEnv.DeleteLocalRef (native_p1);
		}
		/// <summary>
		/// Cached delegate for the register callback. It is typed as Action because the Java method
		/// returns void.
		/// </summary>
		static Delegate cb_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
		static Delegate GetRegister_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_Handler ()
		{
			if (cb_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ == null)
				cb_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_Register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_);
			return cb_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
		}

		/// <summary>
		/// Java-to-managed path for register: it wraps the borrowed handles without taking
		/// ownership and forwards them to the possibly overridden Register.
		/// </summary>
		static void n_Register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Javax.Jmdns.Impl.NameRegisterUniqueNameAcrossInterface __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.NameRegisterUniqueNameAcrossInterface> (native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Net.InetAddress p0 = global::Java.Lang.Object.GetObject<global::Java.Net.InetAddress> (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Javax.Jmdns.Impl.NameRegisterNameType p2 = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.NameRegisterNameType> (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.Register (p0, p1, p2);
		}

	}
}
