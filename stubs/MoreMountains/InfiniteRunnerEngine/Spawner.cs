// Stand-in for the More Mountains Infinite Runner Engine asset's Spawner (outside code): takes objects from its pooler
// and places them.
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class Spawner : MonoBehaviour
    {
        [Header("Spawn")]
        public bool OnlySpawnWhileGameInProgress = true;

        protected ObjectPooler _objectPooler;

        protected virtual void Awake()
        {
            _objectPooler = GetComponent<ObjectPooler>();
        }

        /// <summary>
        /// Places a free pooled object at the position, brings back its resettable parts and activates it.
        /// With triggerObjectActivation the object is also told "OnSpawnComplete". Null when the pool has none.
        /// </summary>
        public virtual GameObject Spawn(Vector3 spawnPosition, bool triggerObjectActivation = true)
        {
            GameObject nextGameObject = _objectPooler != null ? _objectPooler.GetPooledGameObject() : null;
            if (nextGameObject == null)
            {
                return null;
            }
            nextGameObject.transform.position = spawnPosition;
            foreach (ResetableGameObject part in nextGameObject.GetComponentsInChildren<ResetableGameObject>(true))
            {
                part.OnRespawn();
            }
            nextGameObject.SetActive(true);
            if (triggerObjectActivation)
            {
                nextGameObject.SendMessage("OnSpawnComplete", SendMessageOptions.DontRequireReceiver);
            }
            return nextGameObject;
        }
    }
}
