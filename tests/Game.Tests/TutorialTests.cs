// The tutorial level (job J34): prompts that stop time until their input, death, skip and finish.
using System;
using Host;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class TutorialTests
    {
        /// <summary>
        /// Shared by Until and Answer. Each test assigns it before calling them.
        /// </summary>
        static Player player;

        /// <summary>
        /// Polls in 0.02-second waits, at most 5000 times, which is about 100 seconds of game time.
        /// It then asserts the condition, so a condition that never comes true fails the test.
        /// </summary>
        static void Until(Func<bool> done)
        {
            for (int i = 0; i < 5000 && !done(); i++)
            {
                player.Wait(0.02f);
            }
            Assert.True(done());
        }

        [Fact]
        public void EachStepStopsTimeUntilItsInputAndFinishingSavesAndGoesHome()
        {
            // Boots into the Opening scene with the tutorial not yet complete. Each of the eight
            // steps must freeze time, show its numbered guide title, ignore a wrong input, and
            // resume only on its own input.
            player = Play.Boot("Opening");
            Assert.False(Tutorial.IsAllComplete());
            player.Wait(1f);
            string[] inputs = { "tap Go Button", "tap OK Button", "tap OK Button", "tap OK Button", "tap OK Button", "tap OK Button", "tap Fever Button", "tap Finish Button" };
            for (int step = 0; step < inputs.Length; step++)
            {
                Until(() => Time.timeScale == 0f);
                Assert.Contains("Guide Title: " + (step + 1) + " - ", player.Screen());
                player.Command("swipe left"); // not the step's input: time stays stopped
                Assert.Equal(0f, Time.timeScale);
                Answer(inputs[step]);
                Assert.Equal(1f, Time.timeScale);
                // After the third step, swiping left steers the rider into the coins, so the
                // finish has coins to save.
                if (step == 2)
                {
                    player.Command("swipe left"); // to the coins
                }
            }
            // Finishing returns to the menu, marks the tutorial complete, and saves the coin total
            // to prefs.
            Assert.Equal("main_runtime", Engine.SceneName);
            Assert.True(Tutorial.IsAllComplete());
            Assert.Equal(GameDataManager.Instance.totalCoin, PlayerPrefs.GetInt("totalCoin"));
            Assert.True(GameDataManager.Instance.totalCoin > 0);
            Assert.Empty(Engine.Errors);
        }

        // The step's prompt stops time; its input goes on.
        static void Answer(string input)
        {
            Until(() => Time.timeScale == 0f);
            Assert.Equal("", player.Command(input));
        }

        [Fact]
        public void DeathPutsTheRiderBackAndSkipFromTheBaseCampLeavesCompleteUnsaved()
        {
            // Base camp from the menu's navigation loads the Arctic tutorial.
            player = Play.Boot();
            player.Command("tap NavBtn");
            player.Command("tap NavBASECAMP");
            Assert.Equal("Tutorial-Arctic", Engine.SceneName);
            Answer("tap Go Button");
            SnowBoardPlayer rider = Object.FindObjectOfType<SnowBoardPlayer>();
            // Two deadly hits a second apart leave the rider alive and the game in progress. The
            // rider is put back between heights 1 and 3.
            rider.healthComponent.OnHitDeadObstacle();
            player.Wait(1f);
            rider.healthComponent.OnHitDeadObstacle();
            player.Wait(0.1f);
            Assert.False(rider.isDead);
            Assert.Equal(GameManager.GameStatus.GameInProgress, GameManager.Instance.Status);
            Assert.InRange(rider.transform.position.y, 1f, 3f); // dropped back in from 3 up
            Answer("tap OK Button");
            Answer("tap OK Button");
            // Leaving by pause and Home still marks the tutorial complete. The coins picked up on
            // this run are not saved, so the saved total stays 0.
            player.Command("swipe left");
            Until(() => GameDataManager.Instance.ingameTotalCoin > 0);
            player.Command("tap Pause Button");
            Assert.Equal(0f, Time.timeScale);
            player.Command("tap Home Button");
            Assert.Equal("main_runtime", Engine.SceneName);
            Assert.True(Tutorial.IsAllComplete());
            Assert.Equal(0, PlayerPrefs.GetInt("totalCoin"));
            Assert.Empty(Engine.Errors);
        }
    }
}
