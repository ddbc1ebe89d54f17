using UnityEngine;

namespace MiveVex.Event
{
    public interface EventListener<T> : EventListenerBase
    {
        /// <summary>
        /// Implementers receive each event of type T through this method.
        /// </summary>
        void OnEvent(T eventType);
    }    
}
