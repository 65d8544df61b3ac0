using System;
using Android.Runtime;

namespace Javax.Jmdns.Impl {

	// Metadata.xml XPath class reference: path="/api/package[@name='javax.jmdns.impl']/class[@name='ServiceInfoImpl']"
	[global::Android.Runtime.Register ("javax/jmdns/impl/ServiceInfoImpl", DoNotGenerateAcw=true)]
	public class ServiceInfoImpl : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("javax/jmdns/impl/ServiceInfoImpl", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ServiceInfoImpl); }
		}

		/// <summary>
		/// Instances come only from Java, through the members that return or pass them.
		/// </summary>
		protected ServiceInfoImpl (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

	}
}
