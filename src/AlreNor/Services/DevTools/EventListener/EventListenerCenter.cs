using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlreNor.Services.DevTools.EventListener
{
    /// <summary>
    /// Named events. Each subscription belongs to a GameObject and ends when it is destroyed.
    /// Trigger hands a value to the current subscribers of a key and keeps nothing.
    /// SetValueAndForceNotify notifies even when the value is unchanged. No value is handed to a later
    /// subscriber: it subscribes in Awake, before its Start has run (RewardedUpgradeButton.RefreshDisplay).
    /// </summary>
    public class EventListenerCenter
    {
        public static EventListenerCenter Default { get; } = new EventListenerCenter();

        private readonly Dictionary<string, List<Subscription>> _subscriptions = new Dictionary<string, List<Subscription>>();

        private class Subscription
        {
            public GameObject Owner;
            public Action<object> Handler;
        }

        public static void TriggerEvent<T>(string key, T value)
        {
            Default.Trigger(key, value);
        }

        /// <summary>
        /// The handler gets the values of type T (and null) sent to key.
        /// </summary>
        public void SubscribeUntilDestroy<T>(string key, GameObject owner, Action<T> handler)
        {
            SubscribeUntilDestroy(key, owner, value =>
            {
                if (value is T typed)
                {
                    handler(typed);
                }
                else if (value == null)
                {
                    handler(default(T));
                }
            });
        }

        public void SubscribeUntilDestroy(string key, GameObject owner, Action<object> handler)
        {
            if (!_subscriptions.TryGetValue(key, out List<Subscription> list))
            {
                _subscriptions[key] = list = new List<Subscription>();
            }
            list.RemoveAll(s => s.Owner == null);
            list.Add(new Subscription { Owner = owner, Handler = handler });
        }

        public void Trigger<T>(string key, T value)
        {
            if (!_subscriptions.TryGetValue(key, out List<Subscription> list))
            {
                return;
            }
            list.RemoveAll(s => s.Owner == null);
            foreach (Subscription subscription in list.ToArray())
            {
                // An earlier handler may have destroyed this one's owner.
                if (subscription.Owner != null)
                {
                    Call(subscription.Handler, value);
                }
            }
        }

        public void SetValueAndForceNotify<T>(string key, T value)
        {
            Trigger(key, value);
        }

        /// <summary>
        /// A failing handler is logged and does not stop the others.
        /// </summary>
        private static void Call(Action<object> handler, object value)
        {
            try
            {
                handler(value);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
