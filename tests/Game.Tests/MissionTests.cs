// The missions (job J35): three selected missions, progress from the run's events, stars, keys and coins paid once.
using System.Linq;
using Host;
using MiveVex;
using MiveVex.Achievement;
using MiveVex.Event;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The first test plays a real run with three saved missions. The second drives progress by
    /// raising events directly on the shared mission array.
    /// </summary>
    public class MissionTests
    {
        static GameDataManager Data => GameDataManager.Instance;
        static SnowRunAchievement[] Missions => AchievementManager.Instance.selectedAchievement;

        /// <summary>
        /// Only the event type, target and level are set. The level drives the rewards checked
        /// later: two cleared missions at levels 2 and 1 give 3 stars and (2+1)×50 = 150 coins.
        /// </summary>
        static SnowRunAchievement Mission(AchievementGameEventType type, float target, int level = 1)
        {
            return new SnowRunAchievement { eventType = type, ProgressTarget = target, MissionLevel = level };
        }

        [Fact]
        public void TheRunAdvancesTheThreeMissionsAndTheClearedOnesPayOnce()
        {
            Play.Boot();
            MyPlayerPrefs.HaveSeenNewBoard = MyPlayerPrefs.HaveSeenFirstStartTutorial = MyPlayerPrefs.HaveSeenTutorialBox = true;
            // Missions are written into saved data between two boots, so the keepPrefs boot and
            // the play button load them in slot order.
            Data.SetSelectedMission(0, Mission(AchievementGameEventType.RunForSeconds, 5f, 2));
            Data.SetSelectedMission(1, Mission(AchievementGameEventType.GetBronzeCoin, 1f));
            Data.SetSelectedMission(2, Mission(AchievementGameEventType.RunDistance, 100000f, 3));
            Player player = Play.Boot(keepPrefs: true);
            player.Command("tap PlayBtn");
            Assert.Equal("Arctic", Engine.SceneName);
            Assert.NotNull(Object.FindObjectOfType<AchievementManager>()); // made by the play button, kept into the level
            // The slot order is kept into the level: levels 2, 1, 3.
            Assert.Equal(new[] { 2, 1, 3 }, Missions.Select(m => m.MissionLevel));
            // Six seconds of riding cover the 5-second mission and a bronze coin on the course.
            // The 100000 distance target stays far off, so that mission only tracks the run's
            // distance.
            player.Wait(6f);
            Assert.True(Missions[0].IsClear() && Missions[1].IsClear());
            Assert.Equal(Data.GetDistance(), Missions[2].ProgressCurrent);

            SnowBoardPlayer rider = Object.FindObjectOfType<SnowBoardPlayer>();
            // A second hit within the grace time is not counted, so the wait of one second lets
            // the second hit end the run.
            rider.healthComponent.OnHitDeadObstacle();
            player.Wait(1f);
            rider.healthComponent.OnHitDeadObstacle();
            player.Wait(1.2f); // the run's end saves
            // Two cleared missions give two keys, and their levels 2 + 1 give 3 stars. The saved
            // coin total is the run's coins plus the 150 mission reward.
            Assert.Equal(2, PlayerPrefs.GetInt("totalKEYS"));
            Assert.Equal(3, Data.TotalCollectStars());
            Assert.Equal(150, Data.missionCompleteCoinReward);
            Assert.Equal(Data.ingameTotalCoin + 150, PlayerPrefs.GetInt("totalCoin"));
            // Saving the run again leaves the keys and stars unchanged, so the rewards are paid
            // only once.
            Data.SaveIngameData();
            Assert.Equal(2, PlayerPrefs.GetInt("totalKEYS"));
            Assert.Equal(3, Data.TotalCollectStars());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ProgressIsAddedOrSetForItsOwnEventAndClearingRefillsOnlyClearedSlots()
        {
            Play.Boot();
            // Each slot of the shared array is replaced directly, and a reference is kept for the
            // identity checks after clearing.
            SnowRunAchievement coins = Missions[0] = Mission(AchievementGameEventType.GetALotOfCoin, 10f);
            SnowRunAchievement distance = Missions[1] = Mission(AchievementGameEventType.RunDistance, 100f);
            SnowRunAchievement jumps = Missions[2] = Mission(AchievementGameEventType.UseJumpPanel, 3f);
            foreach (float value in new[] { 4f, 5f, 5f, 5f })
            {
                // AddProgress adds each value: 4 + 5 + 5 = 14 passes the target of 10, and the
                // last 5 would have made 19.
                EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.GetALotOfCoin, value, AchievementTypes.AddProgress));
            }
            Assert.Equal(14f, coins.ProgressCurrent); // cleared at 14, then kept
            foreach (float value in new[] { 60f, 40f })
            {
                // SetProgress overwrites, so 60 then 40 leaves 40, which is still short of 100. No
                // jump event is raised, so that mission stays at 0.
                EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.RunDistance, value, AchievementTypes.SetProgress));
            }
            Assert.Equal(40f, distance.ProgressCurrent);
            Assert.Equal(0f, jumps.ProgressCurrent);

            // Only slot 0 is cleared, and it is refilled with a new mission at 0 progress. The new
            // type differs from the two kept slots and is also written to saved data.
            AchievementManager.Instance.ClearCompletedAchievements();
            Assert.Same(distance, Missions[1]);
            Assert.Same(jumps, Missions[2]);
            Assert.Equal(0f, Missions[0].ProgressCurrent);
            Assert.DoesNotContain(Missions[0].eventType, new[] { AchievementGameEventType.RunDistance, AchievementGameEventType.UseJumpPanel });
            Assert.Equal(Missions[0].eventType, Data.GetSelectedMission(0).eventType);
        }
    }
}
