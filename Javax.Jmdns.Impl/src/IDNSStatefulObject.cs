/*
 * Declares the C# side of the Java interface javax/jmdns/impl/DNSStatefulObject. Java objects that
 * implement it can be called from .NET, and .NET classes can implement it for Java. Each property
 * and method has a Register attribute that pairs it with a Java member name and a JNI signature.
 * The attribute also names a connector on IDNSStatefulObjectInvoker in the jmdns assembly, which
 * sets up the Java-to-.NET callback. State queries, task-association calls and state changes all
 * go straight through to the Java object, and no logic runs in this declaration.
 */
using System;
using Android.Runtime;

namespace Javax.Jmdns.Impl {
	/// <summary>
	/// The third argument names the invoker type the runtime uses to wrap a Java object of this
	/// interface when no .NET class stands behind it.
	/// </summary>
	[Register ("javax/jmdns/impl/DNSStatefulObject", "", "Javax.Jmdns.Impl.IDNSStatefulObjectInvoker")]
	public interface IDNSStatefulObject : IJavaObject, IDisposable {

		bool IsAnnounced {
			// The descriptor ()Z marks a Java method with no arguments that returns boolean, and
			// the other Is getters below use the same pattern.
			[Register ("isAnnounced", "()Z", "GetIsAnnouncedHandler:Javax.Jmdns.Impl.IDNSStatefulObjectInvoker, jmdns")] get;
		}

		bool IsAnnouncing {
			[Register ("isAnnouncing", "()Z", "GetIsAnnouncingHandler:Javax.Jmdns.Impl.IDNSStatefulObjectInvoker, jmdns")] get;
		}

		bool IsCanceled {
			[Register ("isCanceled", "()Z", "GetIsCanceledHandler:Javax.Jmdns.Impl.IDNSStatefulObjectInvoker, jmdns")] get;
		}

		bool IsCanceling {
			[Register ("isCanceling", "()Z", "GetIsCancelingHandler:Javax.Jmdns.Impl.IDNSStatefulObjectInvoker, jmdns")] get;
		}

		bool IsClosed {
			[Register ("isClosed", "()Z", "GetIsClosedHandler:Javax.Jmdns.Impl.IDNSStatefulObjectInvoker, jmdns")] get;
		}

		bool IsClosing {
			[Register ("isClosing", "()Z", "GetIsClosingHandler:Javax.Jmdns.Impl.IDNSStatefulObjectInvoker, jmdns")] get;
		}

		bool IsProbing {
			[Register ("isProbing", "()Z", "GetIsProbingHandler:Javax.Jmdns.Impl.IDNSStatefulObjectInvoker, jmdns")] get;
		}

		/// <summary>
		/// The descriptor ties this getter to getDns, which returns javax/jmdns/impl/JmDNSImpl and
		/// surfaces here as JmDNSImpl.
		/// </summary>
		JmDNSImpl Dns {
			[Register ("getDns", "()Ljavax/jmdns/impl/JmDNSImpl;", "GetGetDnsHandler:Javax.Jmdns.Impl.IDNSStatefulObjectInvoker, jmdns")] get;
		}

		[Register ("advanceState", "(Ljavax/jmdns/impl/tasks/DNSTask;)Z", "GetAdvanceState_Ljavax_jmdns_impl_tasks_DNSTask_Handler:Javax.Jmdns.Impl.IDNSStatefulObjectInvoker, jmdns")]
		bool AdvanceState (Javax.Jmdns.Impl.Tasks.DNSTask p0);

		/// <summary>
		/// The JNI signature fixes the argument order as task first, then state, so reordering the
		/// C# parameters would no longer match associateWithTask.
		/// </summary>
		[Register ("associateWithTask", "(Ljavax/jmdns/impl/tasks/DNSTask;Ljavax/jmdns/impl/constants/DNSState;)V", "GetAssociateWithTask_Ljavax_jmdns_impl_tasks_DNSTask_Ljavax_jmdns_impl_constants_DNSState_Handler:Javax.Jmdns.Impl.IDNSStatefulObjectInvoker, jmdns")]
		void AssociateWithTask (Javax.Jmdns.Impl.Tasks.DNSTask p0, Javax.Jmdns.Impl.Constants.DNSState p1);

		[Register ("cancelState", "()Z", "GetCancelStateHandler:Javax.Jmdns.Impl.IDNSStatefulObjectInvoker, jmdns")]
		bool CancelState ();

		[Register ("closeState", "()Z", "GetCloseStateHandler:Javax.Jmdns.Impl.IDNSStatefulObjectInvoker, jmdns")]
		bool CloseState ();

		[Register ("isAssociatedWithTask", "(Ljavax/jmdns/impl/tasks/DNSTask;Ljavax/jmdns/impl/constants/DNSState;)Z", "GetIsAssociatedWithTask_Ljavax_jmdns_impl_tasks_DNSTask_Ljavax_jmdns_impl_constants_DNSState_Handler:Javax.Jmdns.Impl.IDNSStatefulObjectInvoker, jmdns")]
		bool IsAssociatedWithTask (Javax.Jmdns.Impl.Tasks.DNSTask p0, Javax.Jmdns.Impl.Constants.DNSState p1);

		[Register ("recoverState", "()Z", "GetRecoverStateHandler:Javax.Jmdns.Impl.IDNSStatefulObjectInvoker, jmdns")]
		bool RecoverState ();

		[Register ("removeAssociationWithTask", "(Ljavax/jmdns/impl/tasks/DNSTask;)V", "GetRemoveAssociationWithTask_Ljavax_jmdns_impl_tasks_DNSTask_Handler:Javax.Jmdns.Impl.IDNSStatefulObjectInvoker, jmdns")]
		void RemoveAssociationWithTask (Javax.Jmdns.Impl.Tasks.DNSTask p0);

		[Register ("revertState", "()Z", "GetRevertStateHandler:Javax.Jmdns.Impl.IDNSStatefulObjectInvoker, jmdns")]
		bool RevertState ();

		/// <summary>
		/// The descriptor (J)Z takes one Java long and returns a boolean, so the C# long keeps its
		/// full 64-bit width across the call.
		/// </summary>
		[Register ("waitForAnnounced", "(J)Z", "GetWaitForAnnounced_JHandler:Javax.Jmdns.Impl.IDNSStatefulObjectInvoker, jmdns")]
		bool WaitForAnnounced (long p0);

		[Register ("waitForCanceled", "(J)Z", "GetWaitForCanceled_JHandler:Javax.Jmdns.Impl.IDNSStatefulObjectInvoker, jmdns")]
		bool WaitForCanceled (long p0);

	}
}
