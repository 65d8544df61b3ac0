using System;
using Android.Runtime;

namespace Javax.Jmdns.Impl {

	// Metadata.xml XPath class reference: path="/api/package[@name='javax.jmdns.impl']/class[@name='JmDNSImpl']"
	[global::Android.Runtime.Register ("javax/jmdns/impl/JmDNSImpl", DoNotGenerateAcw=true)]
	public class JmDNSImpl : global::Java.Lang.Object {

		/// <summary>
		/// Instances come only from Java, through the members that return or pass them.
		/// </summary>
		protected JmDNSImpl (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

	}
}
