/*
 * Lets managed code call a Java object that implements the NameRegister interface, and gives Java
 * a way back into a managed implementation of it. Building a wrapper first checks the handle
 * against the interface class, which is looked up once when the type is loaded. It then keeps a
 * global reference to the object's concrete class, and each outgoing call uses that class to look
 * up its method ID on first use. Each outgoing call turns the string argument into a Java local
 * reference, makes the call, and then deletes that reference.
 */
using System;
using Android.Runtime;

namespace Javax.Jmdns.Impl {
    // Metadata.xml XPath interface reference: path="/api/package[@name='javax.jmdns.impl']/interface[@name='NameRegister']"
    public partial interface INameRegister : global::Java.IO.ISerializable {
    }

    /// <summary>
    /// DoNotGenerateAcw=true stops a Java callable wrapper being generated, so this type only wraps
    /// Java objects that already exist.
    /// </summary>
    [global::Android.Runtime.RegisterAttribute ("javax/jmdns/impl/NameRegister", DoNotGenerateAcw=true)]
    internal class INameRegisterInvoker : global::Java.Lang.Object, global::Javax.Jmdns.Impl.INameRegister {
        /// <summary>
        /// Global reference to the concrete Java class of the wrapped instance. It is set in the
        /// constructor, used for every GetMethodID lookup and as ThresholdClass, and released in
        /// Dispose.
        /// </summary>
        IntPtr class_ref;

        /// <summary>
        /// Goes through the Java.Lang.Object registry, which can return an existing wrapper for the
        /// handle. The transfer argument decides whether the wrapper takes ownership of the
        /// reference it is given.
        /// </summary>
        public static new global::Javax.Jmdns.Impl.INameRegister GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
        {
            return global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.INameRegister> (handle, transfer);
        }

        /// <summary>
        /// Runs inside the base(...) argument, so a handle that is not a NameRegister instance
        /// throws before any base construction happens. The message names the instance's actual
        /// Java class.
        /// </summary>
        static IntPtr Validate (IntPtr handle)
        {
            if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
                throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
                        global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "javax.jmdns.impl.NameRegister"));
            return handle;
        }

        /// <summary>
        /// The class reference is deleted before base disposal and then zeroed. A second Dispose
        /// call therefore finds IntPtr.Zero and does not delete the global reference twice.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (this.class_ref != IntPtr.Zero)
                global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
            this.class_ref = IntPtr.Zero;
            base.Dispose (disposing);
        }

        /// <summary>
        /// Validate runs first, and then the base takes the handle according to transfer. Only
        /// after that can Handle be read to find the concrete class.
        /// </summary>
        public INameRegisterInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
        {
            // GetObjectClass returns a local reference, which is valid only in the current JNI
            // frame. It is promoted to a global reference so the class outlives the frame, and the
            // local one is deleted right away.
            IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
            this.class_ref = JNIEnv.NewGlobalRef (local_ref);
            JNIEnv.DeleteLocalRef (local_ref);
        }

        /// <summary>
        /// The interface class, used only for the IsInstanceOf check in Validate. This differs from
        /// class_ref, which holds the instance's concrete class.
        /// </summary>
        static IntPtr java_class_ref = JNIEnv.FindClass ("javax/jmdns/impl/NameRegister");

        /// <summary>
        /// Gives the Java.Lang.Object base the concrete Java class and this invoker type as the
        /// threshold for method dispatch.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return this.class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (INameRegisterInvoker); }
        }

        /// <summary>
        /// Cached delegate that Java-to-managed calls of checkName are routed through. It stays
        /// null until the handler getter first runs.
        /// </summary>
        static Delegate cb_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
#pragma warning disable 0169
        /// <summary>
        /// Creates the marshaling delegate on the first request and returns the same one
        /// afterwards. JNINativeWrapper.CreateDelegate wraps the static callback so that managed
        /// exceptions are passed to the JNI side.
        /// </summary>
        static Delegate GetCheckName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_Handler ()
        {
            if (cb_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ == null)
                cb_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_CheckName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_);
            return cb_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
        }

        /// <summary>
        /// Java calls this for a managed implementation. Every argument is wrapped with
        /// DoNotTransfer because its reference belongs to the calling Java frame. The wrapped
        /// values are then passed to the managed CheckName, and its bool goes straight back as the
        /// JNI boolean.
        /// </summary>
        static bool n_CheckName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
        {
            global::Javax.Jmdns.Impl.INameRegister __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.INameRegister> (native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            global::Java.Net.InetAddress p0 = global::Java.Lang.Object.GetObject<global::Java.Net.InetAddress> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            global::Javax.Jmdns.Impl.NameRegisterNameType p2 = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.NameRegisterNameType> (native_p2, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            bool __ret = __this.CheckName (p0, p1, p2);
            return __ret;
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID cached on this instance. It stays IntPtr.Zero until the first CheckName call
        /// resolves it against class_ref.
        /// </summary>
        IntPtr id_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
        /// <summary>
        /// Managed-to-Java call: p0 and p2 go through JValue as their existing handles, and only
        /// the string needs converting.
        /// </summary>
        public unsafe bool CheckName (global::Java.Net.InetAddress p0, string p1, global::Javax.Jmdns.Impl.NameRegisterNameType p2)
        {
            if (id_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ == IntPtr.Zero)
                id_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ = JNIEnv.GetMethodID (class_ref, "checkName", "(Ljava/net/InetAddress;Ljava/lang/String;Ljavax/jmdns/impl/NameRegister$NameType;)Z");
            // JNI needs a java.lang.String handle, so p1 is copied into a new local reference that
            // lasts only for this call.
            IntPtr native_p1 = JNIEnv.NewString (p1);
            bool __ret = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_checkName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_, new JValue[]{new JValue (p0), new JValue (native_p1), new JValue (p2)});
            // Freed after the call, because the callee does not take ownership of the argument's
            // local reference.
            JNIEnv.DeleteLocalRef (native_p1);
            return __ret;
        }

        static Delegate cb_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
#pragma warning disable 0169
        static Delegate GetIncrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_Handler ()
        {
            if (cb_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ == null)
                cb_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_IncrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_);
            return cb_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
        }

        /// <summary>
        /// Arguments are wrapped without transfer, as in the checkName callback. The managed result
        /// becomes a new Java string local reference, which Java receives as the return value.
        /// </summary>
        static IntPtr n_IncrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
        {
            global::Javax.Jmdns.Impl.INameRegister __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.INameRegister> (native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            global::Java.Net.InetAddress p0 = global::Java.Lang.Object.GetObject<global::Java.Net.InetAddress> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            global::Javax.Jmdns.Impl.NameRegisterNameType p2 = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.NameRegisterNameType> (native_p2, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            IntPtr __ret = JNIEnv.NewString (__this.IncrementHostName (p0, p1, p2));
            return __ret;
        }
#pragma warning restore 0169

        /// <summary>
        /// Lazily resolved method ID for incrementHostName, cached per instance.
        /// </summary>
        IntPtr id_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
        /// <summary>
        /// The returned Java string is read with TransferLocalRef, so GetString takes over that
        /// local reference and frees it after copying it into a managed string.
        /// </summary>
        public unsafe string IncrementHostName (global::Java.Net.InetAddress p0, string p1, global::Javax.Jmdns.Impl.NameRegisterNameType p2)
        {
            if (id_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ == IntPtr.Zero)
                id_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ = JNIEnv.GetMethodID (class_ref, "incrementHostName", "(Ljava/net/InetAddress;Ljava/lang/String;Ljavax/jmdns/impl/NameRegister$NameType;)Ljava/lang/String;");
            IntPtr native_p1 = JNIEnv.NewString (p1);
            string __ret = JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_incrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_, new JValue[]{new JValue (p0), new JValue (native_p1), new JValue (p2)}), JniHandleOwnership.TransferLocalRef);
            JNIEnv.DeleteLocalRef (native_p1);
            return __ret;
        }

        /// <summary>
        /// Cached delegate that Java-to-managed calls of register are routed through.
        /// </summary>
        static Delegate cb_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
#pragma warning disable 0169
        /// <summary>
        /// Creates the delegate on the first request only. It is an Action because register returns
        /// void.
        /// </summary>
        static Delegate GetRegister_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_Handler ()
        {
            if (cb_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ == null)
                cb_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_Register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_);
            return cb_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
        }

        /// <summary>
        /// Wraps the three arguments without taking ownership, then calls the managed Register.
        /// Nothing is returned to Java.
        /// </summary>
        static void n_Register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
        {
            global::Javax.Jmdns.Impl.INameRegister __this = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.INameRegister> (native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            global::Java.Net.InetAddress p0 = global::Java.Lang.Object.GetObject<global::Java.Net.InetAddress> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            global::Javax.Jmdns.Impl.NameRegisterNameType p2 = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.NameRegisterNameType> (native_p2, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            __this.Register (p0, p1, p2);
        }
#pragma warning restore 0169

        /// <summary>
        /// Lazily resolved method ID for register, cached per instance.
        /// </summary>
        IntPtr id_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_;
        /// <summary>
        /// Same pattern as CheckName, but it calls through CallVoidMethod to match the void
        /// signature.
        /// </summary>
        public unsafe void Register (global::Java.Net.InetAddress p0, string p1, global::Javax.Jmdns.Impl.NameRegisterNameType p2)
        {
            if (id_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ == IntPtr.Zero)
                id_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_ = JNIEnv.GetMethodID (class_ref, "register", "(Ljava/net/InetAddress;Ljava/lang/String;Ljavax/jmdns/impl/NameRegister$NameType;)V");
            IntPtr native_p1 = JNIEnv.NewString (p1);
            JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_register_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_, new JValue[]{new JValue (p0), new JValue (native_p1), new JValue (p2)});
            JNIEnv.DeleteLocalRef (native_p1);
        }

    }

}
