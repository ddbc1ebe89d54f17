/*
 * Delivers struct events to listeners by event type. AddListener files each listener under
 * typeof(T) and makes the list on first use; TriggerEvent casts each back to EventListener<T> and
 * calls OnEvent. The static dictionary keeps registrations until they are removed.
 */
using System;
using System.Collections.Generic;

namespace MiveVex.Event
{
    /// <summary>
    /// Event bus: TriggerEvent hands the event to every listener registered for its type.
    /// </summary>
    public static class EventManager
    {
        /// <summary>
        /// Each list holds only listeners added under that key's type, which keeps TriggerEvent's
        /// cast valid.
        /// </summary>
        private static readonly Dictionary<Type, List<EventListenerBase>> _subscribersList = new Dictionary<Type, List<EventListenerBase>>();

        public static void AddListener<T>(EventListener<T> listener) where T : struct
        {
            if (!_subscribersList.TryGetValue(typeof(T), out List<EventListenerBase> listeners))
            {
                listeners = new List<EventListenerBase>();
                _subscribersList[typeof(T)] = listeners;
            }
            // Skipping duplicates means a listener gets each event only once.
            if (!listeners.Contains(listener))
            {
                listeners.Add(listener);
            }
        }

        public static void RemoveListener<T>(EventListener<T> listener) where T : struct
        {
            if (_subscribersList.TryGetValue(typeof(T), out List<EventListenerBase> listeners))
            {
                listeners.Remove(listener);
            }
        }

        public static void TriggerEvent<T>(T newEvent) where T : struct
        {
            if (!_subscribersList.TryGetValue(typeof(T), out List<EventListenerBase> listeners))
            {
                // Events of a type nobody ever subscribed to are dropped.
                return;
            }
            // A copy, so a listener may unsubscribe while the event is handed out.
            foreach (EventListenerBase listener in listeners.ToArray())
            {
                ((EventListener<T>)listener).OnEvent(newEvent);
            }
        }
    }
}
