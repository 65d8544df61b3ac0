/*
 * Gives managed code a proxy for javax.jmdns.impl.NameRegister$UniqueNamePerInterface that holds a
 * JNI handle to its Java peer and offers checkName, incrementHostName and register, each taking an
 * address, a name and a name type. A managed call resolves the Java method ID once, copies the
 * string parameter into a Java local reference, invokes the Java method and frees that reference.
 * Calls from Java arrive through the static n_ callbacks. The Get...Handler methods create and
 * keep their delegates, and the callbacks wrap the incoming handles before invoking the virtual
 * managed method. The Java class handle, method IDs and delegates live in static fields shared by
 * every instance.
 */
using System;
using Android.Runtime;

namespace Javax.Jmdns.Impl
{

	// Metadata.xml XPath class reference: path="/api/package[@name='javax.jmdns.impl']/class[@name='NameRegister.UniqueNamePerInterface']"
	[global::Android.Runtime.Register ("javax/jmdns/impl/NameRegister$UniqueNamePerInterface", DoNotGenerateAcw=true)]
	public class NameRegisterUniqueNamePerInterface : global::Java.Lang.Object, global::Javax.Jmdns.Impl.INameRegister
	{

		/// <summary>
		/// Holds the resolved Java class handle; IntPtr.Zero means the class has not been looked up
		/// yet.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// The first read asks FindClass for the class and stores the handle through the ref
		/// parameter, so later reads skip the lookup.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("javax/jmdns/impl/NameRegister$UniqueNamePerInterface", ref java_class_handle);
			}
		}

		/// <summary>
		/// Used as the target class of nonvirtual calls, pinning them to this Java class's method
		/// bodies.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// The managed type that counts as "not subclassed" when each method picks between a
		/// virtual and a nonvirtual Java call.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (NameRegisterUniqueNamePerInterface); }
		}

		/// <summary>
		/// Used when the runtime wraps a Java object that already exists. transfer decides who owns
		/// the reference in javaReference afterwards.
		/// </summary>
		protected NameRegisterUniqueNamePerInterface (IntPtr javaReference, JniHandleOwnership transfer) : base (
				javaReference, transfer)
		{
		}

		/// <summary>
		/// JNI ID of the Java no-argument constructor, looked up on the first direct construction
		/// and kept.
		/// </summary>
		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='javax.jmdns.impl']/class[@name='NameRegister.UniqueNamePerInterface']/constructor[@name='NameRegister.UniqueNamePerInterface' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe NameRegisterUniqueNamePerInterface () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creating a Java object when a handle was already attached to this instance.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A managed subclass needs a Java peer of its own generated Java type, so the
				// instance is built from GetType() rather than from this class, and construction
				// stops there.
				if (GetType () != typeof (NameRegisterUniqueNamePerInterface)) {					
					SetHandle (
							JNIEnv.CreateInstance (
								GetType (), 
								"()V", 
			                	new JValue[]{}),
					JniHandleOwnership.TransferLocalRef);
					return;
				}
	
				// Only the exact class reaches here. The constructor ID is fetched once, and the
				// local reference from NewObject becomes the instance's handle through
				// TransferLocalRef.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (JNIEnv.NewObject (class_ref, id_ctor), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Cached JNI ID of checkName, shared across instances after the first lookup.
		/// </summary>
		static IntPtr id_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
		// Metadata.xml XPath method reference: path="/api/package[@name='javax.jmdns.impl']/class[@name='NameRegister.UniqueNamePerInterface']/method[@name='checkName' and count(parameter)=3 and parameter[1][@type='java.net.InetAddress'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='NameRegister.NameType']]"
		[Register ("checkName", "(Ljava/net/InetAddress;Ljava/lang/String;Ljavax/jmdns/impl/NameRegister$NameType;)Z", "GetCheckName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_Handler")]
		public virtual unsafe bool CheckName (global::Java.Net.InetAddress p0, string p1, global::Javax.Jmdns.Impl.NameRegisterNameType p2)
		{
			if (id_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ == IntPtr.Zero)
				id_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ = JNIEnv.GetMethodID (class_ref, "checkName", "(Ljava/net/InetAddress;Ljava/lang/String;Ljavax/jmdns/impl/NameRegister$NameType;)Z");
			// Copies the managed name into a Java string; that local reference is freed once the
			// call returns.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			bool __ret;
			// Virtual dispatch is used only when the object is exactly this class. A managed
			// subclass gets a nonvirtual call on ThresholdClass, so its base.CheckName runs the
			// Java code instead of re-entering its own override.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallBooleanMethod  (Handle, id_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_, new JValue (p0), new JValue (native_p1), new JValue (p2));
			else
				__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, id_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_, new JValue (p0), new JValue (native_p1), new JValue (p2));
			// Frees only the string created above; the other two arguments were passed as handles
			// the caller still owns.
			JNIEnv.DeleteLocalRef (native_p1);
			return __ret;
		}
		/// <summary>
		/// Kept after creation so the wrapper delegate is built once and is not collected while
		/// Java holds it.
		/// </summary>
		static Delegate cb_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
		/// <summary>
		/// The runtime finds this method through the Register attribute on CheckName and uses its
		/// delegate as the native callback.
		/// </summary>
		static Delegate GetCheckName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_Handler ()
		{
			if (cb_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ == null)
				cb_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_CheckName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_);
			return cb_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
		}

		/// <summary>
		/// Runs when Java invokes checkName on a managed subclass's peer. Handles are wrapped with
		/// DoNotTransfer because Java keeps ownership, and the call reaches the managed override.
		/// </summary>
		static bool n_CheckName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Javax.Jmdns.Impl.NameRegisterUniqueNamePerInterface __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.NameRegisterUniqueNamePerInterface> (native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Net.InetAddress p0 = global::Java.Lang.Object.GetObject<global::Java.Net.InetAddress> (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Javax.Jmdns.Impl.NameRegisterNameType p2 = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.NameRegisterNameType> (native_p2, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.CheckName (p0, p1, p2);
			return __ret;
		}

		/// <summary>
		/// Cached JNI ID of incrementHostName.
		/// </summary>
		static IntPtr id_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
		// Metadata.xml XPath method reference: path="/api/package[@name='javax.jmdns.impl']/class[@name='NameRegister.UniqueNamePerInterface']/method[@name='incrementHostName' and count(parameter)=3 and parameter[1][@type='java.net.InetAddress'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='NameRegister.NameType']]"
		[Register ("incrementHostName", "(Ljava/net/InetAddress;Ljava/lang/String;Ljavax/jmdns/impl/NameRegister$NameType;)Ljava/lang/String;", "GetIncrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_Handler")]
		public virtual unsafe string IncrementHostName (global::Java.Net.InetAddress p0, string p1, global::Javax.Jmdns.Impl.NameRegisterNameType p2)
		{
			if (id_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ == IntPtr.Zero)
				id_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ = JNIEnv.GetMethodID (class_ref, "incrementHostName", "(Ljava/net/InetAddress;Ljava/lang/String;Ljavax/jmdns/impl/NameRegister$NameType;)Ljava/lang/String;");
			// Java local reference for the name argument; it must be deleted after the call.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			string __ret;
			// Chooses the virtual or nonvirtual call as in CheckName. TransferLocalRef lets
			// GetString free the returned Java string's reference once it has been copied.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_, new JValue (p0), new JValue (native_p1), new JValue (p2)), JniHandleOwnership.TransferLocalRef);
			else
				__ret = JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, id_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_, new JValue (p0), new JValue (native_p1), new JValue (p2)), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p1);
			return __ret;
		}
		/// <summary>
		/// Single cached delegate for the incrementHostName callback; it returns IntPtr so the
		/// result can go back as a Java string handle.
		/// </summary>
		static Delegate cb_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
		static Delegate GetIncrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_Handler ()
		{
			if (cb_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ == null)
				cb_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_IncrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_);
			return cb_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
		}

		/// <summary>
		/// Java-to-managed path: the managed override's result is copied into a new Java string,
		/// whose local reference is what Java receives.
		/// </summary>
		static IntPtr n_IncrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Javax.Jmdns.Impl.NameRegisterUniqueNamePerInterface __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.NameRegisterUniqueNamePerInterface> (native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Net.InetAddress p0 = global::Java.Lang.Object.GetObject<global::Java.Net.InetAddress> (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Javax.Jmdns.Impl.NameRegisterNameType p2 = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.NameRegisterNameType> (native_p2, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.NewString (__this.IncrementHostName (p0, p1, p2));
			return __ret;
		}

		/// <summary>
		/// Cached JNI ID of register.
		/// </summary>
		static IntPtr id_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
		// Metadata.xml XPath method reference: path="/api/package[@name='javax.jmdns.impl']/class[@name='NameRegister.UniqueNamePerInterface']/method[@name='register' and count(parameter)=3 and parameter[1][@type='java.net.InetAddress'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='NameRegister.NameType']]"
		[Register ("register", "(Ljava/net/InetAddress;Ljava/lang/String;Ljavax/jmdns/impl/NameRegister$NameType;)V", "GetRegister_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_Handler")]
		public virtual unsafe void Register (global::Java.Net.InetAddress p0, string p1, global::Javax.Jmdns.Impl.NameRegisterNameType p2)
		{
			if (id_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ == IntPtr.Zero)
				id_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ = JNIEnv.GetMethodID (class_ref, "register", "(Ljava/net/InetAddress;Ljava/lang/String;Ljavax/jmdns/impl/NameRegister$NameType;)V");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// Void call with the same dispatch choice as the other methods. Only the argument
			// string's local reference is released afterwards.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_, new JValue (p0), new JValue (native_p1), new JValue (p2));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, id_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_, new JValue (p0), new JValue (native_p1), new JValue (p2));
			JNIEnv.DeleteLocalRef (native_p1);
		}
		/// <summary>
		/// Cached callback delegate for register, typed as Action because nothing is returned to
		/// Java.
		/// </summary>
		static Delegate cb_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
		static Delegate GetRegister_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_Handler ()
		{
			if (cb_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ == null)
				cb_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_Register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_);
			return cb_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
		}

		/// <summary>
		/// Wraps the handles Java passes without taking ownership and forwards them to the virtual
		/// Register, so a managed override handles the call.
		/// </summary>
		static void n_Register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Javax.Jmdns.Impl.NameRegisterUniqueNamePerInterface __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.NameRegisterUniqueNamePerInterface> (native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Net.InetAddress p0 = global::Java.Lang.Object.GetObject<global::Java.Net.InetAddress> (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Javax.Jmdns.Impl.NameRegisterNameType p2 = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.NameRegisterNameType> (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.Register (p0, p1, p2);
		}

	}
}
