// Stand-in for the More Mountains Infinite Runner Engine asset's ResetableGameObject (outside code): a part of a pooled
// object that comes back when it respawns.
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class ResetableGameObject : MonoBehaviour
    {
        /// <summary>
        /// Brings the object back, e.g. a collected item on a reused section.
        /// </summary>
        public virtual void OnRespawn()
        {
            gameObject.SetActive(true);
        }
    }
}
