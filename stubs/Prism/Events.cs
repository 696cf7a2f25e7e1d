// Stands in for Prism's event aggregator (Prism.Events), which the package registry does not serve:
// only the members Aude calls.
namespace Prism.Events
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Hands out one event instance per event type.
    /// </summary>
    public interface IEventAggregator
    {
        /// <summary>
        /// Gets the single instance of the event type held by this aggregator.
        /// </summary>
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>
    /// An <see cref="IEventAggregator"/> that makes each event on first request.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        /// <inheritdoc/>
        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out EventBase existing))
                {
                    existing = new TEventType();
                    events.Add(typeof(TEventType), existing);
                }

                return (TEventType)existing;
            }
        }
    }

    /// <summary>
    /// Identifies one subscription, so it can be removed.
    /// </summary>
    public class SubscriptionToken
    {
    }

    /// <summary>
    /// The thread a subscriber is called on; subscribers are called on the publisher's thread.
    /// </summary>
    public enum ThreadOption
    {
        PublisherThread,
    }

    /// <summary>
    /// Holds the subscribers of an event in the order they subscribed.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        /// <summary>
        /// Adds a subscriber; its target is held weakly unless keepSubscriberReferenceAlive is true.
        /// </summary>
        protected SubscriptionToken AddSubscription(Delegate action, bool keepSubscriberReferenceAlive, Delegate filter)
        {
            var subscription = new Subscription { Token = new SubscriptionToken(), Filter = filter };
            if (keepSubscriberReferenceAlive || action.Target == null)
            {
                subscription.Action = action;
            }
            else
            {
                subscription.Target = new WeakReference(action.Target);
                subscription.Method = action.Method;
                subscription.DelegateType = action.GetType();
            }

            lock (subscriptions)
            {
                subscriptions.Add(subscription);
            }

            return subscription.Token;
        }

        /// <summary>
        /// Returns each live subscriber with its filter, dropping those whose target was collected.
        /// </summary>
        protected IList<KeyValuePair<Delegate, Delegate>> LiveSubscribers()
        {
            var live = new List<KeyValuePair<Delegate, Delegate>>();
            lock (subscriptions)
            {
                foreach (var subscription in subscriptions.ToArray())
                {
                    Delegate action = subscription.Action;
                    if (action == null)
                    {
                        object target = subscription.Target.Target;
                        if (target == null)
                        {
                            subscriptions.Remove(subscription);
                            continue;
                        }

                        action = Delegate.CreateDelegate(subscription.DelegateType, target, subscription.Method);
                    }

                    live.Add(new KeyValuePair<Delegate, Delegate>(action, subscription.Filter));
                }
            }

            return live;
        }

        /// <summary>
        /// Removes the subscription the token was given for.
        /// </summary>
        public void Unsubscribe(SubscriptionToken token)
        {
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => s.Token == token);
            }
        }

        private class Subscription
        {
            public SubscriptionToken Token;
            public Delegate Action;
            public Delegate Filter;
            public WeakReference Target;
            public System.Reflection.MethodInfo Method;
            public Type DelegateType;
        }
    }

    /// <summary>
    /// An event without a payload.
    /// </summary>
    public class PubSubEvent : EventBase
    {
        /// <summary>
        /// Subscribes an action, holding its target weakly.
        /// </summary>
        public SubscriptionToken Subscribe(Action action)
        {
            return AddSubscription(action, false, null);
        }

        /// <summary>
        /// Calls every live subscriber.
        /// </summary>
        public void Publish()
        {
            foreach (var subscriber in LiveSubscribers())
            {
                ((Action)subscriber.Key)();
            }
        }
    }

    /// <summary>
    /// An event that carries a payload.
    /// </summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        /// <summary>
        /// Subscribes an action, holding its target weakly.
        /// </summary>
        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread, false, null);
        }

        /// <summary>
        /// Subscribes an action, holding its target strongly when keepSubscriberReferenceAlive is true.
        /// </summary>
        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);
        }

        /// <summary>
        /// Subscribes an action that is called only for payloads the filter accepts, if one is given.
        /// </summary>
        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            return AddSubscription(action, keepSubscriberReferenceAlive, filter);
        }

        /// <summary>
        /// Calls every live subscriber whose filter accepts the payload.
        /// </summary>
        public void Publish(TPayload payload)
        {
            foreach (var subscriber in LiveSubscribers())
            {
                if (subscriber.Value == null || ((Predicate<TPayload>)subscriber.Value)(payload))
                {
                    ((Action<TPayload>)subscriber.Key)(payload);
                }
            }
        }
    }
}
