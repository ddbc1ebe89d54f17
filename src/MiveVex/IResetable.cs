using UnityEngine;

namespace MiveVex
{
    /// <summary>
    /// Gives an object two hooks to react when it is respawned or unspawned.
    /// </summary>
    public interface IResetable
    {
        void OnRespawn();

        void OnUnspawn();
    }
}
