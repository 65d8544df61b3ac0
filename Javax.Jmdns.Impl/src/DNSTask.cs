using System;
using Android.Runtime;

namespace Javax.Jmdns.Impl.Tasks {

	// Metadata.xml XPath class reference: path="/api/package[@name='javax.jmdns.impl.tasks']/class[@name='DNSTask']"
	[global::Android.Runtime.Register ("javax/jmdns/impl/tasks/DNSTask", DoNotGenerateAcw=true)]
	public class DNSTask : global::Java.Lang.Object {

		/// <summary>
		/// Instances come only from Java, through the members that return or pass them.
		/// </summary>
		protected DNSTask (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

	}
}
