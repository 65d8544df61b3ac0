using System;
using Android.Runtime;

namespace Javax.Jmdns.Impl.Tasks {

	// Metadata.xml XPath class reference: path="/api/package[@name='javax.jmdns.impl.tasks']/class[@name='DNSTask']"
	[global::Android.Runtime.Register ("javax/jmdns/impl/tasks/DNSTask", DoNotGenerateAcw=true)]
	public class DNSTask : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("javax/jmdns/impl/tasks/DNSTask", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (DNSTask); }
		}

		/// <summary>
		/// Instances come only from Java, through the members that return or pass them.
		/// </summary>
		protected DNSTask (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

	}
}
