/*
 * Adds a request and response shape on top of Prism's PubSubEvent. Provide registers one answering
 * function, and Publish calls it synchronously under a per-instance lock and returns its result.
 * ValueChangedPayload pairs the old and new values of a change in readonly fields.
 */
using Prism.Events;
using System;

namespace Aude.CoreApplication.Interface.Events.Extensions
{
    public struct ValueChangedPayload<T>
    {
        public readonly T OldValue;
        public readonly T NewValue;

        public ValueChangedPayload(T old, T @new)
        {
            OldValue = old;
            NewValue = @new;
        }
    }

    public class RequestEvent<TPayload, TResult> : PubSubEvent<TPayload>
    {
        private object mutext = new object();
        private TResult reqResult;
        private Func<TPayload, TResult> subscribedAction;

        /// <summary>
        /// Each call replaces the earlier function, so only the last provider answers.
        /// </summary>
        public void Provide(Func<TPayload, TResult> func, Predicate<TPayload> filter = null)
        {
            subscribedAction = payload =>
            {
                return reqResult = func(payload);
            };
        }

        [Obsolete]
        public override SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            // Subscribing an action through this overload throws, because requests are answered
            // only through Provide.
            throw new InvalidOperationException("Do not subscribe actions to ReqeustEvents");
        }

        /// <summary>
        /// Calling Publish before any Provide throws NullReferenceException, because no function is
        /// set yet.
        /// </summary>
        public TResult Publish(TPayload payload)
        {
            lock (mutext)
            {
                // The lock makes concurrent requests on the same event instance run the provider
                // one at a time.
                return subscribedAction(payload);
            }
        }
    }

    public class RequestEvent<TResult> : PubSubEvent
    {
        private object mutext = new object();
        private TResult reqResult;
        private Func<TResult> subscribedAction;

        public void Provide(Func<TResult> func)
        {
            subscribedAction = func;
        }

        public TResult Publish()
        {
            lock (mutext)
            {
                return subscribedAction();
            }
        }
    }
}
