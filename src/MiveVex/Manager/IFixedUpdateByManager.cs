using UnityEngine;

namespace MiveVex.Manager
{
    /// <summary>
    /// Exposes a single fixed-step update method for a manager to call.
    /// </summary>
    public interface IFixedUpdateByManager
    {
        void FixedUpdateByManager();
    }
}
