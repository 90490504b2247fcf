// Stand-in for Prism's event aggregator (the Prism library is not served here), written from its callers.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>
    /// Holds one instance of each event type.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out EventBase existing))
                {
                    existing = new TEventType();
                    events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }

    /// <summary>
    /// An event's subscribers, called in the order they subscribed, on the publisher's thread.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<Delegate> subscriptions = new List<Delegate>();

        protected void InternalSubscribe(Delegate action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            lock (subscriptions)
            {
                subscriptions.Add(action);
            }
        }

        protected void InternalUnsubscribe(Delegate action)
        {
            lock (subscriptions)
            {
                subscriptions.Remove(action);
            }
        }

        protected void InternalPublish(Action<Delegate> invoke)
        {
            Delegate[] current;
            lock (subscriptions)
            {
                current = subscriptions.ToArray();
            }
            foreach (Delegate action in current)
            {
                invoke(action);
            }
        }
    }

    public class PubSubEvent : EventBase
    {
        public void Subscribe(Action action)
        {
            InternalSubscribe(action);
        }

        public void Unsubscribe(Action action)
        {
            InternalUnsubscribe(action);
        }

        public void Publish()
        {
            InternalPublish(action => ((Action)action)());
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public void Subscribe(Action<TPayload> action)
        {
            InternalSubscribe(action);
        }

        public void Unsubscribe(Action<TPayload> action)
        {
            InternalUnsubscribe(action);
        }

        public void Publish(TPayload payload)
        {
            InternalPublish(action => ((Action<TPayload>)action)(payload));
        }
    }
}
