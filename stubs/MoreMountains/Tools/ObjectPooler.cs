// Stand-in for the More Mountains MMTools ObjectPooler (Infinite Runner Engine asset, outside code): the base of the
// poolers; an inactive copy is a free one.
using UnityEngine;

namespace MoreMountains.Tools
{
    public abstract class ObjectPooler : MonoBehaviour
    {
        protected Transform _waitingPool;

        /// <summary>
        /// A free (inactive) pooled object, or null when there is none.
        /// </summary>
        public abstract GameObject GetPooledGameObject();

        /// <summary>
        /// Makes an inactive copy of the prefab, kept under this pooler's waiting pool at the world origin.
        /// </summary>
        protected virtual GameObject AddToPool(GameObject prefab)
        {
            if (_waitingPool == null)
            {
                _waitingPool = new GameObject("[" + GetType().Name + "] " + name).transform;
            }
            GameObject copy = Instantiate(prefab, _waitingPool);
            copy.SetActive(false);
            return copy;
        }
    }
}
