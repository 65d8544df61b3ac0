using System;
using Android.Runtime;

namespace Javax.Jmdns.Impl.Constants {

	// Metadata.xml XPath class reference: path="/api/package[@name='javax.jmdns.impl.constants']/class[@name='DNSState']"
	[global::Android.Runtime.Register ("javax/jmdns/impl/constants/DNSState", DoNotGenerateAcw=true)]
	public sealed class DNSState : global::Java.Lang.Enum {

		/// <summary>
		/// Instances come only from Java, through the members that return or pass them.
		/// </summary>
		internal DNSState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

	}
}
