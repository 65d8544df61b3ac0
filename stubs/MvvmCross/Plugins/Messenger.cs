// Stand-in for MvvmCross 5's messenger plug-in (MvvmCross.Plugins.Messenger). A subscription holds its
// handler weakly unless asked otherwise; the token the subscriber keeps holds it strongly, so a
// subscription lives as long as its token, and disposing the token ends it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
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

    public enum MvxReference
    {
        Weak,
        Strong
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _disposeMe;
        private readonly object[] _dependentObjects;

        public MvxSubscriptionToken(Guid id, Action disposeMe, params object[] dependentObjects)
        {
            Id = id;
            _disposeMe = disposeMe;
            _dependentObjects = dependentObjects;
        }

        public Guid Id { get; private set; }

        public void Dispose()
        {
            _disposeMe();
        }
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage;
        bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private enum Delivery { Direct, MainThread, ThreadPool }

        private class Subscription
        {
            public Delivery Delivery;
            public Delegate Strong;
            public WeakReference<Delegate> Weak;

            public Delegate Handler
            {
                get
                {
                    Delegate handler = Strong;
                    if (handler == null)
                        Weak.TryGetTarget(out handler);
                    return handler;
                }
            }
        }

        private readonly Dictionary<Type, Dictionary<Guid, Subscription>> _subscriptions = new Dictionary<Type, Dictionary<Guid, Subscription>>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
        {
            return Add(deliveryAction, reference, tag, Delivery.Direct);
        }

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
        {
            return Add(deliveryAction, reference, tag, Delivery.MainThread);
        }

        public MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
        {
            return Add(deliveryAction, reference, tag, Delivery.ThreadPool);
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage
        {
            Remove(typeof(TMessage), token.Id);
        }

        public bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage
        {
            return Live(typeof(TMessage)).Any();
        }

        /// <summary>Hands <paramref name="message"/> to every live subscriber of its type.</summary>
        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            foreach (var subscription in Live(typeof(TMessage)))
            {
                var handler = (Action<TMessage>)subscription.Handler;
                if (handler == null)
                    continue;
                switch (subscription.Delivery)
                {
                    case Delivery.MainThread:
                        IMvxMainThreadDispatcher dispatcher;
                        if (Mvx.TryResolve(out dispatcher))
                            dispatcher.RequestMainThreadAction(() => handler(message));
                        else
                            handler(message);
                        break;
                    case Delivery.ThreadPool:
                        Task.Run(() => handler(message));
                        break;
                    default:
                        handler(message);
                        break;
                }
            }
        }

        private MvxSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, MvxReference reference, string tag, Delivery delivery)
        {
            if (deliveryAction == null)
                throw new ArgumentNullException(nameof(deliveryAction));
            var id = Guid.NewGuid();
            var subscription = new Subscription { Delivery = delivery };
            if (reference == MvxReference.Strong)
                subscription.Strong = deliveryAction;
            else
                subscription.Weak = new WeakReference<Delegate>(deliveryAction);
            lock (_subscriptions)
            {
                Dictionary<Guid, Subscription> ofType;
                if (!_subscriptions.TryGetValue(typeof(TMessage), out ofType))
                    _subscriptions[typeof(TMessage)] = ofType = new Dictionary<Guid, Subscription>();
                ofType[id] = subscription;
            }
            return new MvxSubscriptionToken(id, () => Remove(typeof(TMessage), id), deliveryAction);
        }

        private void Remove(Type messageType, Guid id)
        {
            lock (_subscriptions)
            {
                Dictionary<Guid, Subscription> ofType;
                if (_subscriptions.TryGetValue(messageType, out ofType))
                    ofType.Remove(id);
            }
        }

        /// <summary>The subscriptions of a type whose handler still lives; the dead ones are dropped.</summary>
        private List<Subscription> Live(Type messageType)
        {
            lock (_subscriptions)
            {
                Dictionary<Guid, Subscription> ofType;
                if (!_subscriptions.TryGetValue(messageType, out ofType))
                    return new List<Subscription>();
                foreach (var dead in ofType.Where(s => s.Value.Handler == null).Select(s => s.Key).ToList())
                    ofType.Remove(dead);
                return ofType.Values.ToList();
            }
        }
    }
}
