// Stand-in for MvvmCross 5's Messenger plugin (MvvmCross.Plugins.Messenger): publish/subscribe of messages by type.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.Messenger
{
    public abstract class MvxMessage
    {
        /// <summary>
        /// This stub accepts a null sender, unlike MvvmCross, whose MvxMessage constructor throws
        /// ArgumentNullException for one.
        /// </summary>
        protected MvxMessage(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; private set; }
    }

    /// <summary>
    /// Weak: the messenger holds the action weakly, so it lives only as long as its token (or
    /// its owner) is kept. Strong: the messenger keeps it until unsubscribed.
    /// </summary>
    public enum MvxReference
    {
        Weak,
        Strong
    }

    /// <summary>
    /// Keep it to keep a weak subscription alive; Dispose ends the subscription.
    /// </summary>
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

        public Guid Id { get; }

        public void Dispose()
        {
            _disposeMe();
        }
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage;

        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage;

        void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage;

        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    /// <summary>
    /// Publish delivers, on the publishing thread, to every live subscription for the message
    /// type; subscriptions made with SubscribeOnMainThread get it on the main thread.
    /// </summary>
    public class MvxMessengerHub : IMvxMessenger
    {
        private class Subscription
        {
            public Guid Id;
            public Delegate Strong;
            public WeakReference<Delegate> Weak;
            public bool OnMainThread;

            public Delegate Action
            {
                get
                {
                    Delegate action;
                    return Strong ?? (Weak.TryGetTarget(out action) ? action : null);
                }
            }
        }

        private readonly Dictionary<Type, List<Subscription>> _subscriptions = new Dictionary<Type, List<Subscription>>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage
        {
            return Add(deliveryAction, reference, false);
        }

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage
        {
            return Add(deliveryAction, reference, true);
        }

        /// <summary>
        /// The tag never reaches this method, so neither subscribe method keeps it. MvvmCross's
        /// hub, unlike this stub, stores the tag with the subscription for its tag queries.
        /// </summary>
        private MvxSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, MvxReference reference, bool onMainThread)
            where TMessage : MvxMessage
        {
            var subscription = new Subscription { Id = Guid.NewGuid(), OnMainThread = onMainThread };
            if (reference == MvxReference.Strong)
            {
                subscription.Strong = deliveryAction;
            }
            else
            {
                subscription.Weak = new WeakReference<Delegate>(deliveryAction);
            }

            lock (_subscriptions)
            {
                List<Subscription> list;
                if (!_subscriptions.TryGetValue(typeof(TMessage), out list))
                {
                    _subscriptions[typeof(TMessage)] = list = new List<Subscription>();
                }

                list.Add(subscription);
            }

            return new MvxSubscriptionToken(subscription.Id, () => Unsubscribe(typeof(TMessage), subscription.Id), deliveryAction);
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage
        {
            Unsubscribe(typeof(TMessage), subscriptionToken.Id);
        }

        private void Unsubscribe(Type messageType, Guid id)
        {
            lock (_subscriptions)
            {
                List<Subscription> list;
                if (_subscriptions.TryGetValue(messageType, out list))
                {
                    list.RemoveAll(s => s.Id == id);
                }
            }
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<Subscription> live;
            lock (_subscriptions)
            {
                List<Subscription> list;
                if (!_subscriptions.TryGetValue(typeof(TMessage), out list))
                {
                    return;
                }

                list.RemoveAll(s => s.Action == null);
                live = list.ToList();
            }

            foreach (var subscription in live)
            {
                var action = (Action<TMessage>)subscription.Action;
                if (action == null)
                {
                    continue;
                }

                if (subscription.OnMainThread)
                {
                    MvxMainThreadDispatcher.Instance.RequestMainThreadAction(() => action(message));
                }
                else
                {
                    action(message);
                }
            }
        }
    }

    /// <summary>
    /// Registers the messenger, one for the whole program.
    /// </summary>
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            if (!Mvx.CanResolve<IMvxMessenger>())
            {
                Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            }
        }
    }
}
