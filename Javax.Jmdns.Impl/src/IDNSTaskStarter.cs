/*
 * Binds the Java interface javax/jmdns/impl/DNSTaskStarter to C#, which exposes its timer-control
 * and task-starting methods as plain calls. Each Register attribute gives the Java name, the JNI
 * signature and a connector on IDNSTaskStarterInvoker in the jmdns assembly. Any effect comes from
 * the Java implementation behind the call.
 */
using System;
using Android.Runtime;

namespace Javax.Jmdns.Impl {
	[Register ("javax/jmdns/impl/DNSTaskStarter", "", "Javax.Jmdns.Impl.IDNSTaskStarterInvoker")]
	public interface IDNSTaskStarter : IJavaObject, IDisposable {

		/// <summary>
		/// Every member here returns void, and most of them also take no arguments (the descriptor
		/// ()V).
		/// </summary>
		[Register ("cancelStateTimer", "()V", "GetCancelStateTimerHandler:Javax.Jmdns.Impl.IDNSTaskStarterInvoker, jmdns")]
		void CancelStateTimer ();

		[Register ("cancelTimer", "()V", "GetCancelTimerHandler:Javax.Jmdns.Impl.IDNSTaskStarterInvoker, jmdns")]
		void CancelTimer ();

		[Register ("purgeStateTimer", "()V", "GetPurgeStateTimerHandler:Javax.Jmdns.Impl.IDNSTaskStarterInvoker, jmdns")]
		void PurgeStateTimer ();

		[Register ("purgeTimer", "()V", "GetPurgeTimerHandler:Javax.Jmdns.Impl.IDNSTaskStarterInvoker, jmdns")]
		void PurgeTimer ();

		[Register ("startAnnouncer", "()V", "GetStartAnnouncerHandler:Javax.Jmdns.Impl.IDNSTaskStarterInvoker, jmdns")]
		void StartAnnouncer ();

		[Register ("startCanceler", "()V", "GetStartCancelerHandler:Javax.Jmdns.Impl.IDNSTaskStarterInvoker, jmdns")]
		void StartCanceler ();

		[Register ("startProber", "()V", "GetStartProberHandler:Javax.Jmdns.Impl.IDNSTaskStarterInvoker, jmdns")]
		void StartProber ();

		[Register ("startReaper", "()V", "GetStartReaperHandler:Javax.Jmdns.Impl.IDNSTaskStarterInvoker, jmdns")]
		void StartReaper ();

		[Register ("startRenewer", "()V", "GetStartRenewerHandler:Javax.Jmdns.Impl.IDNSTaskStarterInvoker, jmdns")]
		void StartRenewer ();

		/// <summary>
		/// The signature (Ljavax/jmdns/impl/DNSIncoming;I)V takes a DNSIncoming followed by a Java
		/// int, which lines up with the C# int.
		/// </summary>
		[Register ("startResponder", "(Ljavax/jmdns/impl/DNSIncoming;I)V", "GetStartResponder_Ljavax_jmdns_impl_DNSIncoming_IHandler:Javax.Jmdns.Impl.IDNSTaskStarterInvoker, jmdns")]
		void StartResponder (Javax.Jmdns.Impl.DNSIncoming p0, int p1);

		[Register ("startServiceInfoResolver", "(Ljavax/jmdns/impl/ServiceInfoImpl;)V", "GetStartServiceInfoResolver_Ljavax_jmdns_impl_ServiceInfoImpl_Handler:Javax.Jmdns.Impl.IDNSTaskStarterInvoker, jmdns")]
		void StartServiceInfoResolver (Javax.Jmdns.Impl.ServiceInfoImpl p0);

		/// <summary>
		/// The C# string crosses as a java.lang.String, as the Ljava/lang/String; descriptor
		/// requires.
		/// </summary>
		[Register ("startServiceResolver", "(Ljava/lang/String;)V", "GetStartServiceResolver_Ljava_lang_String_Handler:Javax.Jmdns.Impl.IDNSTaskStarterInvoker, jmdns")]
		void StartServiceResolver (string p0);

		[Register ("startTypeResolver", "()V", "GetStartTypeResolverHandler:Javax.Jmdns.Impl.IDNSTaskStarterInvoker, jmdns")]
		void StartTypeResolver ();

	}
}
