// Stand-in for the More Mountains Infinite Runner Engine asset's LevelManager (outside code) with the studio's
// additions: the run's characters, death, revival by gems and the tutorial reset, the finish, the run's finds, level
// changes, and the run data kept into the next level.
using System;
using System.Collections;
using System.Collections.Generic;
using MiveVex;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class LevelManager : Singleton<LevelManager>
    {
        /// <summary>
        /// Run data carried into the next level.
        /// </summary>
        public class MaintainedData
        {
            public float currentHealth;
            public float maxHealth;
            public int currentCoin;
            /// <summary>
            /// Distance run in the levels before, added to the next level's own.
            /// </summary>
            public int distance;
        }

        /// <summary>
        /// Kept when a level is left during a run; the next level starts from it unless the caller clears it.
        /// </summary>
        public static MaintainedData maintainedData;

        [Header("Run")]
        public float DelayBeforeGameOver = 1f;
        /// <summary>
        /// Seconds from crossing the finish to the result screen (the last fly lasts 10).
        /// </summary>
        public float GameFinishDelay = 10f;

        public bool IsTutorial { get; set; }
        public List<PlayableCharacter> CurrentPlayableCharacters;
        public PlayableCharacter CurrentPlayingCharacter { get; set; }
        public Transform lastSpawnedMap;
        public Spawner LastSpawner;

        protected GameObject _lastEnterMap;

        /// <summary>
        /// The section under the playing character, or the last one known; the last spawned one before that.
        /// </summary>
        public GameObject LastEnterMap
        {
            get
            {
                if (CurrentPlayingCharacter != null)
                {
                    float z = CurrentPlayingCharacter.transform.position.z;
                    foreach (ObjectBounds section in FindObjectsOfType<ObjectBounds>())
                    {
                        Bounds bounds = section.GetBounds();
                        if (z >= bounds.min.z && z <= bounds.max.z)
                        {
                            _lastEnterMap = section.gameObject;
                            break;
                        }
                    }
                }
                if (_lastEnterMap == null && lastSpawnedMap != null)
                {
                    return lastSpawnedMap.gameObject;
                }
                return _lastEnterMap;
            }
            set { _lastEnterMap = value; }
        }

        protected DataManagerBase DataManager
        {
            get { return GameDataManager.IsExist() ? (DataManagerBase)GameDataManager.Instance : SceneTestGameDataManager.Instance; }
        }

        /// <summary>
        /// The run starts from clean run data, plus any kept from the level before, with the characters in the scene.
        /// </summary>
        protected virtual void Start()
        {
            DataManager.ResetIngameData();
            if (maintainedData != null)
            {
                DataManager.InitIngameDataToNextLevel(maintainedData);
            }
            CurrentPlayableCharacters = new List<PlayableCharacter>(FindObjectsOfType<PlayableCharacter>());
            CurrentPlayingCharacter = CurrentPlayableCharacters.Count > 0 ? CurrentPlayableCharacters[0] : null;
            foreach (PlayableCharacter character in CurrentPlayableCharacters)
            {
                character.StartChapter();
                HealthBarComponent health = character.GetComponent<HealthBarComponent>();
                if (maintainedData != null && health != null)
                {
                    health.ResetWithMaintainedData(maintainedData);
                }
            }
            GameManager.Instance.SetStatus(GameManager.GameStatus.GameInProgress);
        }

        /// <summary>
        /// Shows the coins carried in (none without kept data) on the in-game UI.
        /// </summary>
        public void ShowMaintainedData()
        {
            if (InGameUICanvasComp.IsExist())
            {
                InGameUICanvasComp.Instance.UpdateCoin(maintainedData == null ? 0 : maintainedData.currentCoin, 1);
            }
        }

        public void ClearMaintainedData()
        {
            maintainedData = null;
        }

        /// <summary>
        /// Only a death during the run counts. In the tutorial the tutorial puts the character back; otherwise the run
        /// is over and the game over screen follows.
        /// </summary>
        public virtual void KillCharacter(PlayableCharacter player, bool outOfBounds)
        {
            if (GameManager.Instance.Status != GameManager.GameStatus.GameInProgress)
            {
                return;
            }
            if (outOfBounds)
            {
                player.OutOfBoundDie();
            }
            else
            {
                player.Die();
            }
            if (IsTutorial)
            {
                if (TutorialManager.IsExist())
                {
                    TutorialManager.Instance.OnPlayerCharacterDead(player.transform.position);
                }
                return;
            }
            if (ReviveByJewel(player))
            {
                return;
            }
            GameManager.Instance.SetStatus(GameManager.GameStatus.GameOver);
            StartCoroutine(ShowGameOverScreen(DelayBeforeGameOver));
        }

        /// <summary>
        /// While the player has the gems that the next revive costs (2, then 4, ... in a run), a death is paid for
        /// and the ride goes on from the lane's middle above where it ended, with full health.
        /// </summary>
        protected virtual bool ReviveByJewel(PlayableCharacter player)
        {
            GameDataManager data = GameDataManager.IsExist() ? GameDataManager.Instance : null;
            if (data == null || data.totalJewel < data.CurrentReviveJewel)
            {
                return false;
            }
            data.ReviveByJewel(data.CurrentReviveJewel);
            data.Revive();
            ReviveCharacter(new Vector3(0f, 3f, player.transform.position.z));
            return true;
        }

        /// <summary>
        /// Crossing the finish ends the run; the result screen follows once the last fly is over.
        /// </summary>
        public void GameFinish()
        {
            if (GameManager.Instance.Status != GameManager.GameStatus.GameInProgress)
            {
                return;
            }
            GameManager.Instance.SetStatus(GameManager.GameStatus.GameOver);
            StartCoroutine(ShowGameOverScreen(GameFinishDelay));
        }

        /// <summary>
        /// A run that ends outside the tutorial saves its data (the missions' rewards too) before the result screen.
        /// </summary>
        protected virtual IEnumerator ShowGameOverScreen(float delay)
        {
            yield return new WaitForSeconds(delay);
            BoardData board = null;
            if (!IsTutorial)
            {
                DataManager.SaveIngameData();
                // The pieces found in the run are revealed on their pictures one after another, each until its back.
                foreach (GalleryPieceParentPare find in InGameGalleryUI.IsExist() ? DataManager.collectedImagePieces.ToArray() : new GalleryPieceParentPare[0])
                {
                    bool back = false;
                    InGameGalleryUI.Instance.Open(find.imageParent, find.selectedPiece, () => back = true);
                    yield return new WaitUntil(() => back);
                }
                board = BoardData.GetChapterCompleteRewardBoard(DataManager.userData.GetSelectedChapter().chapterID);
            }
            if (GUIManager.IsExist())
            {
                bool owned = board == null || board.isBuy;
                GUIManager.Instance.SetGameOverScreen(true);
                // The result screen keeps the best distance: a first clear gives the chapter's board, shown over it.
                InGameUIRewardCanvas reward = GUIManager.Instance.GetComponentInChildren<InGameUIRewardCanvas>(true);
                if (!owned && board.isBuy && reward != null)
                {
                    reward.Open(board, () => { });
                }
            }
        }

        public void TutorialResetCharacter(Vector3 position)
        {
            ReviveCharacter(position);
        }

        /// <summary>
        /// Puts the playing character back in the run, standing still at the position; a pending game over is called off.
        /// </summary>
        public virtual void ReviveCharacter(Vector3 position)
        {
            if (CurrentPlayingCharacter == null)
            {
                return;
            }
            StopAllCoroutines();
            if (GUIManager.IsExist())
            {
                GUIManager.Instance.SetGameOverScreen(false);
            }
            CurrentPlayingCharacter.transform.position = position;
            RigidbodyInterface body = CurrentPlayingCharacter.GetComponent<RigidbodyInterface>();
            if (body != null)
            {
                body.Velocity = Vector3.zero;
            }
            CurrentPlayingCharacter.Revive();
            if (CameraBehavior.IsExist())
            {
                // an out-of-bounds death left the camera still
                CameraBehavior.Instance.ChangeState(CameraBehavior.CameraState.FOLLOW);
            }
            GameManager.Instance.SetStatus(GameManager.GameStatus.GameInProgress);
        }

        public void RestartGame()
        {
            GotoLevel(Engine.SceneName);
        }

        public void GotoLevel(string levelName)
        {
            GotoLevel(levelName, null);
        }

        /// <summary>
        /// Leaving during a run keeps the run data for the next level. onLoaded runs once the new scene is up.
        /// </summary>
        public void GotoLevel(string levelName, Action onLoaded)
        {
            KeepMaintainedData();
            LoadingSceneManager.LoadScene(levelName, onLoaded, null);
        }

        protected virtual void KeepMaintainedData()
        {
            if (GameManager.Instance.Status != GameManager.GameStatus.GameInProgress || CurrentPlayingCharacter == null)
            {
                return;
            }
            HealthBarComponent health = CurrentPlayingCharacter.GetComponent<HealthBarComponent>();
            maintainedData = new MaintainedData
            {
                currentHealth = health != null ? health.GetCurrentHealth() : 0f,
                maxHealth = health != null ? health.maxHealth : 0f,
                currentCoin = DataManager.ingameTotalCoin,
                distance = DataManager.GetDistance() + (maintainedData == null ? 0 : maintainedData.distance),
            };
        }
    }
}
