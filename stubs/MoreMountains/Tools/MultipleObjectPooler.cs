// Stand-in for the More Mountains MMTools MultipleObjectPooler (Infinite Runner Engine asset, outside code) with the
// studio's difficulty pools: course sections by difficulty, a coin section for each difficulty, the finish section and
// the fly fever sections.
using System;
using System.Collections.Generic;
using MiveVex.Pool;
using UnityEngine;

namespace MoreMountains.Tools
{
    [Serializable]
    public class MultipleObjectPoolerObject
    {
        public GameObject GameObjectToPool;
        public int PoolSize = 1;
        public SRunMapDifficulty Difficulty;

        [NonSerialized]
        public List<GameObject> Instances = new List<GameObject>();
    }

    public class MultipleObjectPooler : ObjectPooler
    {
        [Header("Course sections")]
        public List<MultipleObjectPoolerObject> Pool = new List<MultipleObjectPoolerObject>();
        public PoolingMethods PoolingMethod = PoolingMethods.RandomPoolSizeBased;

        /// <summary>
        /// One coin section for each difficulty; PoolSize is not used.
        /// </summary>
        [Header("Special sections (prefabs; Awake swaps each for a pooled copy)")]
        public List<MultipleObjectPoolerObject> CoinMaps = new List<MultipleObjectPoolerObject>();
        public GameObject FinishhMap;
        public GameObject FlyFeverMap;

        public Dictionary<SRunMapDifficulty, GameObject> CoinMapPool = new Dictionary<SRunMapDifficulty, GameObject>();

        public SRunMapDifficulty CurrentDifficulty { get; set; }

        protected List<GameObject> _flyFeverMaps = new List<GameObject>();
        protected int _nextIndex;

        protected virtual void Awake()
        {
            foreach (MultipleObjectPoolerObject entry in Pool)
            {
                for (int i = 0; i < entry.PoolSize; i++)
                {
                    entry.Instances.Add(AddToPool(entry.GameObjectToPool));
                }
            }
            foreach (MultipleObjectPoolerObject entry in CoinMaps)
            {
                CoinMapPool[entry.Difficulty] = AddToPool(entry.GameObjectToPool);
            }
            if (FinishhMap != null)
            {
                FinishhMap = AddToPool(FinishhMap);
            }
        }

        public void ChangeDifficulty(SRunMapDifficulty difficulty)
        {
            CurrentDifficulty = difficulty;
        }

        /// <summary>
        /// A free section of the current difficulty, or of the nearest easier one that has sections. When every
        /// copy is out, the chosen entry's pool grows by one.
        /// </summary>
        public override GameObject GetPooledGameObject()
        {
            List<MultipleObjectPoolerObject> entries = new List<MultipleObjectPoolerObject>();
            for (int level = (int)CurrentDifficulty; level >= 0 && entries.Count == 0; level--)
            {
                entries = Pool.FindAll(entry => entry.Difficulty == (SRunMapDifficulty)level && entry.GameObjectToPool != null);
            }
            if (entries.Count == 0)
            {
                return null;
            }

            if (PoolingMethod == PoolingMethods.RandomPoolSizeBased)
            {
                // Every free copy has the same chance, so a bigger pool is picked more often.
                List<GameObject> free = new List<GameObject>();
                entries.ForEach(entry => free.AddRange(entry.Instances.FindAll(copy => copy != null && !copy.activeSelf)));
                if (free.Count > 0)
                {
                    return free[UnityEngine.Random.Range(0, free.Count)];
                }
            }

            int start = 0;
            if (PoolingMethod == PoolingMethods.OriginalOrderSequential)
            {
                start = _nextIndex % entries.Count;
            }
            else if (PoolingMethod == PoolingMethods.RandomBetweenObjects)
            {
                start = UnityEngine.Random.Range(0, entries.Count);
            }
            for (int i = 0; i < entries.Count; i++)
            {
                MultipleObjectPoolerObject entry = entries[(start + i) % entries.Count];
                GameObject free = entry.Instances.Find(copy => copy != null && !copy.activeSelf);
                if (free != null)
                {
                    _nextIndex = start + i + 1;
                    return free;
                }
            }
            MultipleObjectPoolerObject grown = entries[start];
            GameObject added = AddToPool(grown.GameObjectToPool);
            grown.Instances.Add(added);
            _nextIndex = start + 1;
            return added;
        }

        /// <summary>
        /// A free fly fever section (inactive; the caller places and activates it), or null without a prefab.
        /// </summary>
        public GameObject GetFlyFeverMap()
        {
            if (FlyFeverMap == null)
            {
                return null;
            }
            GameObject free = _flyFeverMaps.Find(copy => copy != null && !copy.activeSelf);
            if (free == null)
            {
                free = AddToPool(FlyFeverMap);
                _flyFeverMaps.Add(free);
            }
            return free;
        }
    }
}
