// Stand-in for the More Mountains MMTools PoolableObject (Infinite Runner Engine asset, outside code): a pooled object
// that goes back to its pool.
using UnityEngine;

namespace MoreMountains.Tools
{
    public class PoolableObject : MonoBehaviour
    {
        /// <summary>
        /// Seconds an object stays out of the pool; 0 means no time limit.
        /// </summary>
        [Header("Back to the pool")]
        public float LifeTime = 0f;
        /// <summary>
        /// An object whose far end is this far behind the main camera goes back to the pool.
        /// </summary>
        public float DistanceBehindCamera = 30f;

        protected float _spawnTime;

        protected virtual void OnEnable()
        {
            _spawnTime = Time.time;
        }

        protected virtual void Update()
        {
            ObjectBounds bounds = GetComponent<ObjectBounds>();
            float farEnd = bounds != null ? bounds.GetBounds().max.z : transform.position.z;
            Camera main = Camera.main;
            if ((LifeTime > 0f && Time.time - _spawnTime >= LifeTime)
                || (main != null && farEnd < main.transform.position.z - DistanceBehindCamera))
            {
                Destroy();
            }
        }

        /// <summary>
        /// An inactive object is a free one in its pool.
        /// </summary>
        public virtual void Destroy()
        {
            gameObject.SetActive(false);
        }
    }
}
