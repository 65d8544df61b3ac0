using System;
using Android.Runtime;

namespace Javax.Jmdns.Impl {

	// Metadata.xml XPath class reference: path="/api/package[@name='javax.jmdns.impl']/class[@name='ServiceInfoImpl']"
	[global::Android.Runtime.Register ("javax/jmdns/impl/ServiceInfoImpl", DoNotGenerateAcw=true)]
	public class ServiceInfoImpl : global::Java.Lang.Object {

		/// <summary>
		/// Instances come only from Java, through the members that return or pass them.
		/// </summary>
		protected ServiceInfoImpl (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

	}
}
