/*
 * Lets .NET code use two nested Java types of javax.jmdns.impl.NameRegister. The factory type
 * exposes its static getRegistry and setRegistry methods as one static Registry property. The
 * NameType enum exposes its HOST and SERVICE constants plus the static valueOf and values methods.
 * Each type finds its Java class lazily through a cached handle, and every method and field ID is
 * stored in a static field on first use and reused afterwards.
 */
using System;

using Android.Runtime;

using Java.Interop;

namespace Javax.Jmdns.Impl {
	[global::Android.Runtime.RegisterAttribute ("javax/jmdns/impl/NameRegister$Factory", DoNotGenerateAcw=true)]
	public class NameRegisterFactory : global::Java.Lang.Object {

		/// <summary>
		/// Cached jclass handle. FindClass with the ref argument fills it on the first read of
		/// class_ref and reuses it on later reads.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("javax/jmdns/impl/NameRegister$Factory", ref java_class_handle);
			}
		}

		/// <summary>
		/// Wraps an existing Java object; the handle and its ownership pass straight to the base.
		/// </summary>
		protected NameRegisterFactory (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor;
		[Register (".ctor", "()V", "")]
		public NameRegisterFactory () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means the Java object already exists, so no new one is created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// For a managed subclass, the Java instance is created from that subclass's type
				// through CreateInstance. Only the exact NameRegisterFactory type uses the cached
				// ()V constructor ID.
				if (GetType () != typeof (NameRegisterFactory)) {
					SetHandle (
							JNIEnv.CreateInstance (GetType (), "()V"), 
							JniHandleOwnership.TransferLocalRef);
					return;
				}

				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.NewObject (class_ref, id_ctor), 
						JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (NameRegisterFactory); }
		}

		static IntPtr id_getRegistry;
		static IntPtr id_setRegistry_Ljavax_jmdns_impl_NameRegister_;
		/// <summary>
		/// Both accessors call static Java methods, so no instance is needed; each one caches its
		/// own static method ID on first use.
		/// </summary>
		public static unsafe global::Javax.Jmdns.Impl.INameRegister Registry {
			// Metadata.xml XPath method reference: path="/api/package[@name='javax.jmdns.impl']/class[@name='NameRegister.Factory']/method[@name='getRegistry' and count(parameter)=0]"
			[Register ("getRegistry", "()Ljavax/jmdns/impl/NameRegister;", "GetGetRegistryHandler")]
			get {
				if (id_getRegistry == IntPtr.Zero)
					id_getRegistry = JNIEnv.GetStaticMethodID (class_ref, "getRegistry", "()Ljavax/jmdns/impl/NameRegister;");
				// TransferLocalRef hands the returned local reference to the managed wrapper,
				// which then owns its release.
				return global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.INameRegister> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getRegistry), JniHandleOwnership.TransferLocalRef);
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='javax.jmdns.impl']/class[@name='NameRegister.Factory']/method[@name='setRegistry' and count(parameter)=1 and parameter[1][@type='javax.jmdns.impl.NameRegister']]"
			[Register ("setRegistry", "(Ljavax/jmdns/impl/NameRegister;)V", "GetSetRegistry_Ljavax_jmdns_impl_NameRegister_Handler")]
			set {
				if (id_setRegistry_Ljavax_jmdns_impl_NameRegister_ == IntPtr.Zero)
					id_setRegistry_Ljavax_jmdns_impl_NameRegister_ = JNIEnv.GetStaticMethodID (class_ref, "setRegistry", "(Ljavax/jmdns/impl/NameRegister;)V");
				// The value is passed as a single JValue straight to the static setter.
				JNIEnv.CallStaticVoidMethod (class_ref, id_setRegistry_Ljavax_jmdns_impl_NameRegister_, new JValue (value));
			}
		}

	}

	[global::Android.Runtime.RegisterAttribute ("javax/jmdns/impl/NameRegister$NameType", DoNotGenerateAcw=true)]
	public sealed class NameRegisterNameType : global::Java.Lang.Enum {

		/// <summary>
		/// Static field ID for the HOST constant, cached by whichever accessor runs first.
		/// </summary>
		static IntPtr HOST_jfieldId;

		[Register ("HOST")]
		public static global::Javax.Jmdns.Impl.NameRegisterNameType Host {
			get {
				if (HOST_jfieldId == IntPtr.Zero)
					HOST_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "HOST", "Ljavax/jmdns/impl/NameRegister$NameType;");
				// The field read yields a local reference, which TransferLocalRef gives to the
				// returned wrapper.
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, HOST_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.NameRegisterNameType> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (HOST_jfieldId == IntPtr.Zero)
					HOST_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "HOST", "Ljavax/jmdns/impl/NameRegister$NameType;");
				// The value becomes a temporary local reference that is deleted right after
				// SetStaticField; the Java field keeps its own reference to the object.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				JNIEnv.SetStaticField (class_ref, HOST_jfieldId, native_value);
				JNIEnv.DeleteLocalRef (native_value);
			}
		}

		static IntPtr SERVICE_jfieldId;

		[Register ("SERVICE")]
		public static global::Javax.Jmdns.Impl.NameRegisterNameType Service {
			get {
				if (SERVICE_jfieldId == IntPtr.Zero)
					SERVICE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "SERVICE", "Ljavax/jmdns/impl/NameRegister$NameType;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, SERVICE_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.NameRegisterNameType> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (SERVICE_jfieldId == IntPtr.Zero)
					SERVICE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "SERVICE", "Ljavax/jmdns/impl/NameRegister$NameType;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				JNIEnv.SetStaticField (class_ref, SERVICE_jfieldId, native_value);
				JNIEnv.DeleteLocalRef (native_value);
			}
		}

		/// <summary>
		/// Same lazy class lookup as the factory, but with its own cache field for the NameType
		/// class.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("javax/jmdns/impl/NameRegister$NameType", ref java_class_handle);
			}
		}

		/// <summary>
		/// Internal, so instances come only from wrapping Java handles of the enum's constants.
		/// </summary>
		internal NameRegisterNameType (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (NameRegisterNameType); }
		}

		static IntPtr id_valueOf_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='javax.jmdns.impl']/class[@name='NameRegister.NameType']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Ljavax/jmdns/impl/NameRegister$NameType;", "")]
		public static unsafe global::Javax.Jmdns.Impl.NameRegisterNameType ValueOf (string p0)
		{
			if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
				id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Ljavax/jmdns/impl/NameRegister$NameType;");
			// The name is copied into a Java string local reference, and the result is wrapped
			// before that reference is deleted. Java's enum valueOf throws
			// IllegalArgumentException when the name matches no constant.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			global::Javax.Jmdns.Impl.NameRegisterNameType __ret = global::Java.Lang.Object.GetObject<global::Javax.Jmdns.Impl.NameRegisterNameType> (JNIEnv.CallStaticObjectMethod  (class_ref, id_valueOf_Ljava_lang_String_, new JValue (native_p0)), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		static IntPtr id_values;
		// Metadata.xml XPath method reference: path="/api/package[@name='javax.jmdns.impl']/class[@name='NameRegister.NameType']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Ljavax/jmdns/impl/NameRegister$NameType;", "")]
		public static unsafe global::Javax.Jmdns.Impl.NameRegisterNameType[] Values ()
		{
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Ljavax/jmdns/impl/NameRegister$NameType;");
			// GetArray converts the returned Java array into a managed array of
			// NameRegisterNameType and takes ownership of the array's local reference. The cast is
			// needed because GetArray returns a general Array.
			return (global::Javax.Jmdns.Impl.NameRegisterNameType[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Javax.Jmdns.Impl.NameRegisterNameType));
		}

	}
}
