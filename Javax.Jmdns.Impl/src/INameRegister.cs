/*
 * Exposes the Java interface javax/jmdns/impl/NameRegister to C#. Each of its three methods takes
 * an InetAddress, a string and a NameRegisterNameType, which is how the binding names the nested
 * Java type NameRegister$NameType.
 */
using System;
using Android.Runtime;

namespace Javax.Jmdns.Impl {
	[Register ("javax/jmdns/impl/NameRegister", "", "Javax.Jmdns.Impl.INameRegisterInvoker")]
	public partial interface INameRegister : IJavaObject, IDisposable {

		/// <summary>
		/// All three methods share the argument order address, name, type, taken from their JNI
		/// signatures.
		/// </summary>
		[Register ("checkName", "(Ljava/net/InetAddress;Ljava/lang/String;Ljavax/jmdns/impl/NameRegister$NameType;)Z", "GetCheckName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_Handler:Javax.Jmdns.Impl.INameRegisterInvoker, jmdns")]
		bool CheckName (Java.Net.InetAddress p0, string p1, Javax.Jmdns.Impl.NameRegisterNameType p2);

		/// <summary>
		/// The Java method returns a java.lang.String, which is marshalled back as a C# string.
		/// </summary>
		[Register ("incrementHostName", "(Ljava/net/InetAddress;Ljava/lang/String;Ljavax/jmdns/impl/NameRegister$NameType;)Ljava/lang/String;", "GetIncrementHostName_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_Handler:Javax.Jmdns.Impl.INameRegisterInvoker, jmdns")]
		string IncrementHostName (Java.Net.InetAddress p0, string p1, Javax.Jmdns.Impl.NameRegisterNameType p2);

		[Register ("register", "(Ljava/net/InetAddress;Ljava/lang/String;Ljavax/jmdns/impl/NameRegister$NameType;)V", "GetRegister_Ljava_net_InetAddress_Ljava_lang_String_Ljavax_jmdns_impl_NameRegister_NameType_Handler:Javax.Jmdns.Impl.INameRegisterInvoker, jmdns")]
		void Register (Java.Net.InetAddress p0, string p1, Javax.Jmdns.Impl.NameRegisterNameType p2);

	}
}
