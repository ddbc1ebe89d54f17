/*
 * Spawns the runner's track maps one after another along +Z and moves the pooler through
 * difficulty bands as the track grows. Each frame, until the game ends, Update runs CheckSpawn and
 * then CheckDifficulty. CheckSpawn places a new map behind the last one once the camera passes it.
 * CheckDifficulty compares that map's z with the distance thresholds, inserts a coin map at each
 * band change and switches the pooler's difficulty. The last spawned map is the state that both
 * checks read and extend. In chapter mode, reaching the goal places the finish map and stops both
 * checks.
 */
using System;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;
using MoreMountains.InfiniteRunnerEngine;
namespace MiveVex
{
    public class SRunnerSpawner : Spawner
    {
        public float MinimumZGap;

        public float MaximumZGap = 5f;

        public float DistanceToChangeEasyLevel = 300f;
        public float DistanceToChangeNormalLevel = 500f;
        public float DistanceToChangeHardLevel = 1000f;
        public float DistanceToChangeHardcoreLevel = 1500f;
        public float DistanceToEnd = 3000f;

        public bool hasGapYPosition;
        public float MinGapY;
        public float MaxGapY;

        [Header("Player Max Velocity by level")]
        [Space(10)]

        float EasyMaxVelocity = 9;
        float NormalMaxVelocity = 10;
        float HardMaxVelocity = 10.5f;
        float HardcoreMaxVelocity = 11f;
        float InfinityMaxVelocity = 12f;
        public bool isInfinityMode = false;

        protected Transform _lastSpawnedTransform;
        /// <summary>
        /// Writing through the property also publishes the map to LevelManager.lastSpawnedMap.
        /// CheckSpawn and Spawn's null path assign the field directly, so those resets leave
        /// LevelManager's copy unchanged.
        /// </summary>
        public Transform LastSpawnedTransform
        {
            get => _lastSpawnedTransform;
            set
            {
                _lastSpawnedTransform = value;
                LevelManager.Instance.lastSpawnedMap = value;
            }
        }

        public bool hideDeco;

        public List<MoreMountains.InfiniteRunnerEngine.ResetableGameObject> _cashedFeverMapList;
        protected MoreMountains.Tools.MultipleObjectPooler _SRunPooler;

        private DataManagerBase dataManager;

        /// <summary>
        /// Chapter data from GameDataManager, when present, decides the mode. A chapter that isn't
        /// infinity mode replaces DistanceToEnd with its goal distance. Infinity mode keeps the
        /// inspector value as the point where INFINITY_AFTER_HARDCORE begins. Without
        /// GameDataManager the scene-test manager is used and the inspector values stay.
        /// </summary>
        protected override void Awake()
        {
            if (Singleton<GameDataManager>.IsExist())
            {
                dataManager = Singleton<GameDataManager>.Instance;
                if(dataManager.userData != null && dataManager.userData.GetSelectedChapter() != null)
                {
                    if (!dataManager.userData.GetSelectedChapter().isInfinityMode)
                    {
                        DistanceToEnd = dataManager.userData.GetSelectedChapter().goalDistance;
                    }
                    
                    isInfinityMode = dataManager.userData.GetSelectedChapter().isInfinityMode;
                }
            }
            else
            {
                dataManager = Singleton<SceneTestGameDataManager>.Instance;
            }

            base.Awake();
            // The cast gives null when the pooler isn't a MultipleObjectPooler, and
            // CurrentDifficulty then reports SUPER_EASY.
            _SRunPooler = _objectPooler as MoreMountains.Tools.MultipleObjectPooler;
            _cashedFeverMapList = new List<MoreMountains.InfiniteRunnerEngine.ResetableGameObject>();
        }

        /// <summary>
        /// Set once the finish map is placed; Update then skips spawning and difficulty checks for
        /// good.
        /// </summary>
        bool isGameEnd = false;
        protected virtual void Start()
        {
            _objectPooler = this.GetComponent<ObjectPooler>();
            LevelManager.Instance.LastSpawner = this;
        }

        protected virtual void Update()
        {
            if (!isGameEnd)
            {
                CheckSpawn();
                CheckDifficulty();
            }
        }

        /// <summary>
        /// Falls back to SUPER_EASY while either pooler reference is missing, so callers get a
        /// value even before Awake has run.
        /// </summary>
        public Pool.SRunMapDifficulty CurrentDifficulty()
        {
            if(_objectPooler == null || _SRunPooler == null)
            {
                return Pool.SRunMapDifficulty.SUPER_EASY;
            }

            return _SRunPooler.CurrentDifficulty;
        }

        /// <summary>
        /// Bands are tested from highest to lowest, so only the highest band reached applies, and
        /// the state check in each branch makes every switch happen once. On a switch, a coin map
        /// of the band being left is placed before the pooler changes. Example with defaults: a
        /// last map at z = 1200 is not ≥ 1500 but is &gt; 1000, so if the pooler isn't HARD, a
        /// NORMAL coin map is spawned and the difficulty becomes HARD.
        /// </summary>
        protected virtual void CheckDifficulty()
        {
            if (LastSpawnedTransform == null ||
                MoreMountains.Tools.Singleton<LevelManager>.Instance.CurrentPlayableCharacters == null)
            {
                return;
            }

            // In chapter mode the finish map goes in once the last map is within 100 units of the
            // goal (2900 with the default 3000). This check runs before any band check, and
            // isGameEnd then freezes Update.
            if (!isInfinityMode && LastSpawnedTransform.position.z >= (DistanceToEnd - 100))
            {
                SpawnCoinMap(Pool.SRunMapDifficulty.HARDCORE);
                isGameEnd = true;
                return;
            }

            // Infinity mode moves to INFINITY_AFTER_HARDCORE at DistanceToEnd without placing a
            // coin map.
            if (isInfinityMode && LastSpawnedTransform.position.z >= DistanceToEnd)
            {
                if (CurrentDifficulty() != Pool.SRunMapDifficulty.INFINITY_AFTER_HARDCORE)
                {
                    _SRunPooler.ChangeDifficulty(Pool.SRunMapDifficulty.INFINITY_AFTER_HARDCORE);
                }
            }
            else if (LastSpawnedTransform.position.z >= DistanceToChangeHardcoreLevel)
            {
                // The hardcore branch tests ≥ while the lower ones test >, so a map exactly at
                // 1500 counts as hardcore, but one exactly at 1000 stays in the band below.
                if (CurrentDifficulty() != Pool.SRunMapDifficulty.HARDCORE)
                {
                    SpawnCoinMap(Pool.SRunMapDifficulty.HARD);
                    _SRunPooler.ChangeDifficulty(Pool.SRunMapDifficulty.HARDCORE);
                }
            }
            else if (LastSpawnedTransform.position.z > DistanceToChangeHardLevel)
            {
                if (CurrentDifficulty() != Pool.SRunMapDifficulty.HARD)
                {
                    SpawnCoinMap(Pool.SRunMapDifficulty.NORMAL);
                    _SRunPooler.ChangeDifficulty(Pool.SRunMapDifficulty.HARD);
                }
            }
            else if (LastSpawnedTransform.position.z > DistanceToChangeNormalLevel)
            {
                if (CurrentDifficulty() != Pool.SRunMapDifficulty.NORMAL)
                {
                    SpawnCoinMap(Pool.SRunMapDifficulty.EASY);
                    _SRunPooler.ChangeDifficulty(Pool.SRunMapDifficulty.NORMAL);
                }
            }
            else if (LastSpawnedTransform.position.z > DistanceToChangeEasyLevel)
            {
                if (CurrentDifficulty() != Pool.SRunMapDifficulty.EASY)
                {
                    SpawnCoinMap(Pool.SRunMapDifficulty.SUPER_EASY);

                    _SRunPooler.ChangeDifficulty(Pool.SRunMapDifficulty.EASY);
                }
            }
        }


        /// <summary>
        /// Places a coin map, or for HARDCORE the finish map, flush behind the last map. The z
        /// offset is the last map's bounds depth with no MinimumZGap added, and the Y offset is
        /// optional. The last map must carry ObjectBounds. When the pool has no entry for the
        /// difficulty, nothing is placed and the last map stays tracked.
        /// </summary>
        protected virtual void SpawnCoinMap(Pool.SRunMapDifficulty diff)
        {
            float spawnZGap = this._lastSpawnedTransform.GetComponent<ObjectBounds>().GetBounds().size.z;

            int gapYPos = 0;
            if (hasGapYPosition)
            {
                // Random.Range with floats can return the maximum, so with MinGapY 0 and MaxGapY 3
                // the floored offset is 0, 1 or 2, and 3 only on an exact hit.
                gapYPos = Mathf.FloorToInt(UnityEngine.Random.Range(MinGapY, MaxGapY));
            }
            var spawnPosition = new Vector3(this._lastSpawnedTransform.position.x, this._lastSpawnedTransform.position.y + gapYPos, this._lastSpawnedTransform.position.z + spawnZGap);

            GameObject mapObject = null;
            switch (diff)
            {
                case Pool.SRunMapDifficulty.SUPER_EASY:
                    _SRunPooler.CoinMapPool.TryGetValue(Pool.SRunMapDifficulty.SUPER_EASY, out mapObject);
                    break;

                case Pool.SRunMapDifficulty.EASY:
                    _SRunPooler.CoinMapPool.TryGetValue(Pool.SRunMapDifficulty.EASY, out mapObject);
                    break;

                case Pool.SRunMapDifficulty.NORMAL:
                    _SRunPooler.CoinMapPool.TryGetValue(Pool.SRunMapDifficulty.NORMAL, out mapObject);
                    break;

                case Pool.SRunMapDifficulty.HARD:
                    _SRunPooler.CoinMapPool.TryGetValue(Pool.SRunMapDifficulty.HARD, out mapObject);
                    break;

                case Pool.SRunMapDifficulty.HARDCORE:
                    mapObject = _SRunPooler.FinishhMap;
                    break;

                default:
                    mapObject = null;
                    break;
            }

            if (mapObject != null)
            {
                mapObject.transform.SetPositionAndRotation(spawnPosition, Quaternion.identity);
                mapObject.SetActive(true);

                // Fly items on the map being left are hidden before tracking moves to the new map.
                RemoveLastMapFlyItem(LastSpawnedTransform);
                LastSpawnedTransform = mapObject.transform;
            }
        }

        /// <summary>
        /// Without includeInactive, only active ItemComponents are found; inactive ones keep their
        /// state.
        /// </summary>
        protected virtual void RemoveLastMapFlyItem(Transform lastMap)
        {
            var items = lastMap.GetComponentsInChildren<ItemComponent>();

            for (int i = 0; i < items.Length; i++)
            {
                if(items[i].Type == ItemType.Fly)
                    items[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Checks whether a new object needs to be spawned, and triggers spawn if it's time
        /// </summary>
        protected virtual void CheckSpawn()
        {
            // if the game isn't in progress, we don't spawn anything, we exit
            if (OnlySpawnWhileGameInProgress && GameManager.Instance.Status != GameManager.GameStatus.GameInProgress)
            {
                // Clearing tracking makes the first in-progress frame start a fresh chain at the
                // spawner's own position.
                _lastSpawnedTransform = null;
                return;
            }

            // if we're here, the game is in progress, if we don't have an object currently tracked, we spawn one
            if ((_lastSpawnedTransform == null) || (!_lastSpawnedTransform.gameObject.activeInHierarchy))
            {
                // A tracked map that has gone inactive, for example back in the pool, counts as
                // gone, so the chain restarts here too.
                Spawn(this.transform.position);
                return;
            }

            // if the last spawned object's z position is behind the camera's z position
            // we spawn a new one
            if (_lastSpawnedTransform.position.z < Camera.main.transform.position.z)
            {
                // Same placement as SpawnCoinMap: the next map begins where the last one's bounds
                // end, and Spawn then adds the random Z gap on top.
                float spawnZGap = this._lastSpawnedTransform.GetComponent<ObjectBounds>().GetBounds().size.z;

                int gapYPos = 0;

                if (hasGapYPosition)
                {
                    gapYPos = Mathf.FloorToInt(UnityEngine.Random.Range(MinGapY, MaxGapY));
                }
                var spawnPosition = new Vector3(this._lastSpawnedTransform.position.x, this._lastSpawnedTransform.position.y + gapYPos, this._lastSpawnedTransform.position.z + spawnZGap);

                GameObject go = Spawn(spawnPosition);

                // On hardcore maps, Fly and Rocket items are hidden, including those under
                // inactive children.
                if (go != null && CurrentDifficulty() == Pool.SRunMapDifficulty.HARDCORE)
                {
                    List<MoreMountains.InfiniteRunnerEngine.ResetableGameObject> itemList = new List<MoreMountains.InfiniteRunnerEngine.ResetableGameObject>();
                    go.GetComponentsInChildren(true, itemList);
                    for (int i = 0; i < itemList.Count; i++ )
                    {
                        if(itemList[i] is ItemComponent)
                        {
                            ItemComponent item = itemList[i] as ItemComponent;

                            if (item.Type == ItemType.Fly || item.Type == ItemType.Rocket)
                                item.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the base Spawn. A null result clears tracking, so CheckSpawn restarts at the
        /// spawner's position next frame, and a pooled object without PoolableObject throws. The
        /// random Z gap is added only when a previous map was tracked, so the first map of a chain
        /// sits exactly at the given position. Example: MinimumZGap 0 and MaximumZGap 5 add 0 to 4
        /// units, or 5 on an exact hit.
        /// </summary>
        protected virtual GameObject Spawn(Vector3 spawnPosition)
        {
            GameObject nextGameObject = Spawn(spawnPosition, false);

            if (nextGameObject == null)
            {
                _lastSpawnedTransform = null;
                return null;
            }

            if (nextGameObject.GetComponent<PoolableObject>() == null)
            {
                throw new Exception(gameObject.name + " is trying to spawn objects that don't have a PoolableObject component.");
            }

            // on Z axis
            if (_lastSpawnedTransform != null)
            {
                nextGameObject.transform.localPosition += new Vector3(0, 0, GetRandomFloor(MinimumZGap, MaximumZGap));
            }
            LastSpawnedTransform = nextGameObject.transform;

            return nextGameObject;
        }

        /// <summary>
        /// Places the fly fever map at the last entered map's x, at that map's y plus
        /// FlyState._flyYPosition minus 2.5, and at the player's current z. It then calls OnRespawn
        /// on every ResetableGameObject in the map, inactive ones included. The cached list is
        /// cleared first so only this map's objects are reset. LastSpawnedTransform is left alone,
        /// so the normal chain continues independently.
        /// </summary>
        public void SpawnFlyFeverMap()
        {
            Vector3 spawnPosition = new Vector3(LevelManager.Instance.LastEnterMap.transform.position.x,
                LevelManager.Instance.LastEnterMap.transform.position.y + State.FlyState._flyYPosition - 2.5f,
                LevelManager.Instance.CurrentPlayingCharacter.transform.position.z);

            GameObject nextGameObject = _SRunPooler.GetFlyFeverMap();

            if(nextGameObject != null)
            {
                nextGameObject.transform.position = spawnPosition;
                nextGameObject.SetActive(true);

                _cashedFeverMapList.Clear();
                nextGameObject.GetComponentsInChildren(true, this._cashedFeverMapList);
                for(int i=0;i< _cashedFeverMapList.Count;i++)
                {
                    _cashedFeverMapList[i].OnRespawn();
                }
            }

        }

        /// <summary>
        /// Floors a float draw from [min, max], so the result is always a whole number.
        /// </summary>
        private static float GetRandomFloor(float min, float max)
        {
            return Mathf.Floor(UnityEngine.Random.Range(min, max));
        }


    }
}
