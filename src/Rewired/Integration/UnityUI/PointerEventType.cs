using Rewired;
using Rewired.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI {
    /// <summary>
    /// Pointer event type.
    /// </summary>
    public enum PointerEventType {
        /// <summary>
        /// The pointer event is for the mouse.
        /// </summary>
        Mouse,
        /// <summary>
        /// The pointer event is for a touch.
        /// </summary>
        Touch
    }
}
