// Stand-in for MvvmCross 5's messenger plug-in (MvvmCross.Plugins.Messenger). A subscription holds its
// handler weakly and hands each message to it on the main thread; the token the subscriber keeps holds
// it strongly, so a subscription lives as long as its token, and disposing the token ends it.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Plugins.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));
            Sender = sender;
        }

        public object Sender { get; private set; }
    }

    /// <summary>
    /// Unlike the MvvmCross token, which also exposes its subscription's Guid as Id, this stub's
    /// token carries no id; it only runs the removal on Dispose.
    /// </summary>
    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _disposeMe;
        private readonly object[] _dependentObjects;

        public MvxSubscriptionToken(Action disposeMe, params object[] dependentObjects)
        {
            _disposeMe = disposeMe;
            _dependentObjects = dependentObjects;
        }

        public void Dispose()
        {
            _disposeMe();
        }
    }

    public interface IMvxMessenger
    {
        /// <summary>
        /// Only main-thread subscribing and publishing are declared here. The MvvmCross interface
        /// also subscribes on the publishing thread or a thread-pool thread, takes a strong or weak
        /// reference and a tag, and unsubscribes by token.
        /// </summary>
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly Dictionary<Type, Dictionary<Guid, WeakReference<Delegate>>> _subscriptions = new Dictionary<Type, Dictionary<Guid, WeakReference<Delegate>>>();

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            if (deliveryAction == null)
                throw new ArgumentNullException(nameof(deliveryAction));
            var id = Guid.NewGuid();
            lock (_subscriptions)
            {
                Dictionary<Guid, WeakReference<Delegate>> ofType;
                if (!_subscriptions.TryGetValue(typeof(TMessage), out ofType))
                    _subscriptions[typeof(TMessage)] = ofType = new Dictionary<Guid, WeakReference<Delegate>>();
                ofType[id] = new WeakReference<Delegate>(deliveryAction);
            }
            return new MvxSubscriptionToken(() => Remove(typeof(TMessage), id), deliveryAction);
        }

        /// <summary>Hands <paramref name="message"/> to every live subscriber of its type, on the main thread
        /// when a dispatcher is registered.</summary>
        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            IMvxMainThreadDispatcher dispatcher;
            var onMainThread = Mvx.TryResolve(out dispatcher);
            foreach (var handler in Live(typeof(TMessage)).Cast<Action<TMessage>>())
            {
                if (onMainThread)
                    dispatcher.RequestMainThreadAction(() => handler(message));
                else
                    handler(message);
            }
        }

        private void Remove(Type messageType, Guid id)
        {
            lock (_subscriptions)
            {
                Dictionary<Guid, WeakReference<Delegate>> ofType;
                if (_subscriptions.TryGetValue(messageType, out ofType))
                    ofType.Remove(id);
            }
        }

        /// <summary>The handlers of a type's subscriptions that still live; the dead ones are dropped.</summary>
        private List<Delegate> Live(Type messageType)
        {
            lock (_subscriptions)
            {
                var live = new List<Delegate>();
                Dictionary<Guid, WeakReference<Delegate>> ofType;
                if (!_subscriptions.TryGetValue(messageType, out ofType))
                    return live;
                foreach (var subscription in ofType.ToList())
                {
                    Delegate handler;
                    if (subscription.Value.TryGetTarget(out handler))
                        live.Add(handler);
                    else
                        ofType.Remove(subscription.Key);
                }
                return live;
            }
        }
    }
}
