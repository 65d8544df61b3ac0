using System;
using Android.Runtime;

namespace Javax.Jmdns.Impl {

	// Metadata.xml XPath class reference: path="/api/package[@name='javax.jmdns.impl']/class[@name='JmDNSImpl']"
	[global::Android.Runtime.Register ("javax/jmdns/impl/JmDNSImpl", DoNotGenerateAcw=true)]
	public class JmDNSImpl : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("javax/jmdns/impl/JmDNSImpl", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (JmDNSImpl); }
		}

		/// <summary>
		/// Instances come only from Java, through the members that return or pass them.
		/// </summary>
		protected JmDNSImpl (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

	}
}
