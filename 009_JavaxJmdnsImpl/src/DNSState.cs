using System;
using Android.Runtime;

namespace Javax.Jmdns.Impl.Constants {

	// Metadata.xml XPath class reference: path="/api/package[@name='javax.jmdns.impl.constants']/class[@name='DNSState']"
	[global::Android.Runtime.Register ("javax/jmdns/impl/constants/DNSState", DoNotGenerateAcw=true)]
	public sealed class DNSState : global::Java.Lang.Enum {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("javax/jmdns/impl/constants/DNSState", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (DNSState); }
		}

		/// <summary>
		/// Instances come only from Java, through the members that return or pass them.
		/// </summary>
		internal DNSState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

	}
}
