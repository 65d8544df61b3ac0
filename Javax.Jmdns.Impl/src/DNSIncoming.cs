using System;
using Android.Runtime;

namespace Javax.Jmdns.Impl {

	// Metadata.xml XPath class reference: path="/api/package[@name='javax.jmdns.impl']/class[@name='DNSIncoming']"
	[global::Android.Runtime.Register ("javax/jmdns/impl/DNSIncoming", DoNotGenerateAcw=true)]
	public sealed class DNSIncoming : global::Java.Lang.Object {

		/// <summary>
		/// Instances come only from Java, through the members that return or pass them.
		/// </summary>
		internal DNSIncoming (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

	}
}
