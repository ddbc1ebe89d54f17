using System;
using MiveVex.Event;
using MoreMountains.Tools;
using UnityEngine;

namespace MiveVex.Achievement
{
    /// <summary>
    /// The three selected missions. They are kept in the data manager's save, advanced by the
    /// run's AchievementEvents, and replaced by new ones once cleared. Stars, keys and the coin
    /// reward are paid by the data manager's SaveIngameData.
    /// </summary>
    public class AchievementManager : Singleton<AchievementManager>, EventListener<AchievementEvent>
    {
        public const int SlotCount = 3;

        // The missions on offer and their targets at mission level 1.
        private static readonly AchievementGameEventType[] missionEvents =
        {
            AchievementGameEventType.RunForSeconds,
            AchievementGameEventType.RunDistance,
            AchievementGameEventType.GetALotOfCoin,
            AchievementGameEventType.GetBronzeCoin,
            AchievementGameEventType.GetSilverCoin,
            AchievementGameEventType.GetGoldCoin,
            AchievementGameEventType.UseJumpPanel,
            AchievementGameEventType.UseAccelPanel,
            AchievementGameEventType.GetArtifact
        };
        private static readonly float[] missionTargets = { 60, 500, 200, 50, 10, 5, 3, 3, 1 };

        public SnowRunAchievement[] selectedAchievement = new SnowRunAchievement[SlotCount];

        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(this);
            LoadSelectedAchievementList(null);
        }

        void OnEnable()
        {
            EventManager.AddListener<AchievementEvent>(this);
        }

        void OnDisable()
        {
            EventManager.RemoveListener<AchievementEvent>(this);
        }

        public void OnEvent(AchievementEvent achievementEvent)
        {
            foreach (SnowRunAchievement mission in selectedAchievement)
            {
                if (mission != null && mission.eventType == achievementEvent.eventType &&
                    mission.UpdateProgress(achievementEvent.value, achievementEvent.achievementType) &&
                    InGameUICanvasComp.IsExist())
                {
                    InGameUICanvasComp.Instance.MissionComplete(mission);
                }
            }
        }

        /// <summary>
        /// Reads the saved slots and fills the empty ones.
        /// </summary>
        public void LoadSelectedAchievementList(Action onLoaded)
        {
            for (int i = 0; i < SlotCount; i++)
            {
                selectedAchievement[i] = DataManager().GetSelectedMission(i);
            }
            AddMissionToAllSlot();
            onLoaded?.Invoke();
        }

        /// <summary>
        /// Gives every empty slot a new mission whose event no other slot counts. Its level is the
        /// selected chapter's difficulty (1 to 3), and the target grows with it.
        /// </summary>
        public void AddMissionToAllSlot()
        {
            for (int i = 0; i < SlotCount; i++)
            {
                if (selectedAchievement[i] != null)
                {
                    continue;
                }

                int pick = UnityEngine.Random.Range(0, missionEvents.Length);
                while (IsSelected(missionEvents[pick]))
                {
                    pick = (pick + 1) % missionEvents.Length;
                }

                Chapter chapter = DataManager().userData.GetSelectedChapter();
                int level = Mathf.Clamp(chapter != null ? chapter.difficulty : 1, 1, 3);
                selectedAchievement[i] = new SnowRunAchievement
                {
                    eventType = missionEvents[pick],
                    ProgressTarget = missionTargets[pick] * level,
                    MissionLevel = level
                };
                DataManager().SetSelectedMission(i, selectedAchievement[i]);
            }
        }

        /// <summary>
        /// Empties every slot, so the next AddMissionToAllSlot picks missions for the newly
        /// selected chapter.
        /// </summary>
        public void ResetSelectedAchievementByChapter()
        {
            for (int i = 0; i < SlotCount; i++)
            {
                selectedAchievement[i] = null;
                DataManager().SetSelectedMission(i, null);
            }
        }

        /// <summary>
        /// Replaces the cleared missions with new ones.
        /// </summary>
        public void ClearCompletedAchievements()
        {
            for (int i = 0; i < SlotCount; i++)
            {
                if (selectedAchievement[i] != null && selectedAchievement[i].IsClear())
                {
                    selectedAchievement[i] = null;
                }
            }
            AddMissionToAllSlot();
        }

        /// <summary>
        /// There is no platform leaderboard here; the chapter's best distance is written to the log.
        /// </summary>
        public void OnClickLeaderBoard(int chapterID)
        {
            Debug.Log(string.Format("Leaderboard chapter {0}: best {1}m", chapterID, DataManager().GetHighTotalScore(chapterID)));
        }

        private bool IsSelected(AchievementGameEventType eventType)
        {
            foreach (SnowRunAchievement mission in selectedAchievement)
            {
                if (mission != null && mission.eventType == eventType)
                {
                    return true;
                }
            }
            return false;
        }

        private static DataManagerBase DataManager()
        {
            return Singleton<GameDataManager>.IsExist() ? (DataManagerBase)Singleton<GameDataManager>.Instance : Singleton<SceneTestGameDataManager>.Instance;
        }
    }
}
