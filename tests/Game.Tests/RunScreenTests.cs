// The run's screens (jobs J30-J33): finds, pause, result, ranking; and the revive by gems.
using GameSparks;
using GameSparks.Api.Requests;
using Host;
using MiveVex;
using MiveVex.Achievement;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The tests kill the rider through LevelManager and read the result screen, seeding saved data
    /// or a server score first where needed.
    /// </summary>
    public class RunScreenTests
    {
        static Player player;
        static SnowBoardPlayer rider;
        static GameDataManager Data => GameDataManager.Instance;
        static string Screen => player.Screen();

        /// <summary>
        /// keepPrefs is passed through so a test can write saved data before the run starts.
        /// </summary>
        static void Ride(bool keepPrefs = false)
        {
            player = Play.Boot("Arctic", keepPrefs);
            rider = Object.FindObjectOfType<SnowBoardPlayer>();
        }

        // A death: a second later, after the pieces found are revealed, the result shows.
        static string Die()
        {
            // The second argument marks the death as not out of bounds. After 1.1 seconds Back
            // leaves the revealed pieces for the result.
            LevelManager.Instance.KillCharacter(rider, false);
            player.Wait(1.1f);
            return Back();
        }

        /// <summary>
        /// Taps the gallery back button until it can no longer be tapped, then returns the screen
        /// as it stands.
        /// </summary>
        static string Back()
        {
            while (player.Tap("GalleryBackBtn"))
            {
            }
            return Screen;
        }

        // A pickup a little ahead of the rider.
        static void Put(ItemType type, float ahead)
        {
            // A trigger box named after the item type, centered on x 0 at height 0.5, placed ahead
            // of the rider on z.
            GameObject item = new GameObject(type.ToString(), typeof(BoxCollider), typeof(ItemComponent));
            item.GetComponent<BoxCollider>().isTrigger = true;
            item.transform.position = new Vector3(0f, 0.5f, rider.transform.position.z + ahead);
            item.GetComponent<ItemComponent>().Type = type;
        }

        [Fact]
        public void FindsPopUpAndThePiecesAndTheClearBoardShowAtTheEnd()
        {
            Ride();
            Put(ItemType.Artifact, 2f);
            player.Wait(0.8f);
            Assert.True(InGameUICanvasComp.Instance.ArtifactCanvasGroup.alpha > 0f);
            Put(ItemType.AdBox, 3f);
            player.Wait(1f);
            Assert.Matches("Ad Box Text: (RARE|EPIC|UNIQUE|LEGEND) BOX!", Screen);

            LevelManager.Instance.KillCharacter(rider, false);
            // A distance of 1000 reaches the goal of the first finite chapter, so its clear board
            // shows.
            Data.UpdateScore(1000); // as far as the chapter's goal
            // The index of the first found piece within its image gives its character in the
            // GalleryPieces line. It reads '.' after 1.1 seconds and '#' after 2.2 seconds.
            GalleryPieceParentPare f = Data.collectedImagePieces[0];
            int piece = f.imageParent.pieceList.FindIndex(p => p.pieceID == f.selectedPiece.pieceID);
            player.Wait(1.1f);
            Assert.Equal('.', Screen.Split("GalleryPieces: ")[1][piece]);
            player.Wait(1.1f);
            Assert.Equal('#', Screen.Split("GalleryPieces: ")[1][piece]);
            Back();
            player.Wait(1f);
            Assert.Contains("RewardBoard: SALZBURG", Screen);
            Assert.True(player.Tap("RewardOKBtn"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void PauseTotalsSoundsCountdownRestartAndHome()
        {
            Ride();
            player.Wait(2f);
            player.Tap("Pause Button");
            // Pausing shows the saved coin total, and the sound switches there work as they do in
            // the menu.
            Assert.Contains("PauseCoins: " + Data.totalCoin, Screen);
            player.Tap("MusicBtn");
            player.Tap("SFXBtn");
            Assert.Contains("Music Btn Text: OFF", Screen);
            player.Tap("ResumeBtn");
            // Resuming counts down from 3, and the countdown is gone after 3 seconds.
            Assert.Contains("Countdown: 3", Screen);
            player.Wait(3f);
            Assert.DoesNotContain("Countdown", Screen);

            player.Tap("Pause Button");
            player.Tap("RestartBtn");
            player.Wait(0.5f);
            // Restart starts the run over: half a second later the distance is back between 0 and
            // 10.
            Assert.InRange(Data.GetDistance(), 0, 10);
            player.Tap("Pause Button");
            player.Tap("HomeBtn");
            Assert.Equal("main_runtime", Engine.SceneName);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ResultShowsBestAndCoinsWithMissionRewardAndLikesPayGems()
        {
            Ride();
            player.Wait(3f);
            SnowRunAchievement mission = AchievementManager.Instance.selectedAchievement[0];
            // Setting progress to the target clears mission 0, so the result adds MissionLevel ×
            // 50 coins, for example 100 at level 2.
            mission.ProgressCurrent = mission.ProgressTarget;
            int coins = Data.ingameTotalCoin;
            Assert.Contains("Coins: " + (coins + mission.MissionLevel * 50), Die());
            player.Tap("DoubleCoinPackBtn"); // 100 coins or fewer: the pack is offered
            Assert.Contains("[DoubleCoinPackOfferBuy]", Screen);
            player.Tap("FacebookLikeBtn");
            // On fresh data the gem total starts at 0, so a like leaves exactly LikeUsRewards gems
            // and removes the button.
            Assert.Equal(GlobalProperties.LikeUsRewards, Data.totalJewel);
            Assert.DoesNotContain("[FacebookLikeBtn]", Screen);
        }

        [Fact]
        public void BestDistanceIsSavedWhenBeatenOrTiedOnly()
        {
            Ride();
            player.Wait(2f);
            Die();
            int d = Data.GetDistance();
            // With a best of d + 5 that best is kept and no NEW BEST shows. A best of d or d − 5
            // both show NEW BEST with d saved. Turning the game-over screen off and on applies
            // each changed best.
            foreach ((int best, int kept) in new[] { (d + 5, d + 5), (d, d), (d - 5, d) })
            {
                GUIManager.Instance.SetGameOverScreen(false);
                Data.userData.GetSelectedChapter().highDistance = best;
                GUIManager.Instance.SetGameOverScreen(true);
                Assert.Equal(kept == d, Screen.Contains("NEW BEST"));
                Assert.Contains("BestDistance: " + kept + "m", Screen);
                Assert.Equal(kept, Data.GetHighDistance());
            }
        }

        [Fact]
        public void DoubleCoinsByTheAdOrByTheBoughtPack()
        {
            foreach (bool pack in new[] { false, true })
            {
                Ride();
                // NextPurchaseSucceeds follows pack, so the double coin pack is owned only in the
                // second pass.
                StandInStore.NextPurchaseSucceeds = pack;
                Data.BuyItem("double_coin_pack");
                for (int i = 0; i < 11; i++) Data.ObtainGoldCoin();
                int coins = Data.ingameTotalCoin, total = Data.totalCoin;
                // An owned pack shows its icon on the result, and otherwise the double reward
                // button can be tapped.
                Assert.Equal(pack, Die().Contains("DoubleCoinPackIconText"));
                Assert.Equal(!pack, player.Tap("DoubleRewardBtn"));
                player.Wait(1.1f);
                int mission = Data.missionCompleteCoinReward;
                // Either way the coins double once and the mission reward is added. With 20 coins
                // and a reward of 50, the result shows 90 and the saved total rises by 120.
                Assert.Equal(2 * coins + mission, Data.ingameTotalCoin);
                Assert.Equal(total + coins + 2 * mission, Data.totalCoin);
                // The n0 format groups thousands, matching the result label.
                Assert.Contains("Coins: " + Data.ingameTotalCoin.ToString("n0"), Screen);
            }
        }

        [Fact]
        public void TheResultButtonsGoWhereTheySay()
        {
            // An overlay of −1 stands for retry, which stays in Arctic with the distance reset.
            // The other buttons must load the menu on their overlay.
            foreach ((string button, int overlay) in new[] { ("ResultHomeBtn", MainUITransition.MAIN), ("GalleryBtn", MainUITransition.GALLERY), ("CharacterBtn", MainUITransition.CHARACTER), ("RetryBtn", -1) })
            {
                Ride();
                Die();
                Assert.True(player.Tap(button));
                player.Wait(0.5f);
                Assert.Equal(overlay < 0 ? "Arctic" : "main_runtime", Engine.SceneName);
                Assert.True(overlay < 0 ? Data.GetDistance() < 10 : MainUITransition.CURRENT_OVERLAY == overlay);
            }
        }

        [Fact]
        public void TheInfiniteChapterRanksTheDistancesSent()
        {
            StandInServer.Reset();
            Play.Boot();
            // Chapter 1 is made the played chapter, and the run boots with keepPrefs so that it is
            // kept.
            Data.PlayPurchasedChapter(1);
            // A rival score of 5000 is sent before the run. The ranking lists it first as "Guest"
            // plus the first four letters of its id, followed by this player's distance.
            new LogEventRequest().SetEventKey("postInfinityScore").SetEventAttribute("score", 5000L).SetEventAttribute("userId", "rival").Send(r => { });
            Ride(true);
            player.Wait(2f);
            Die();
            player.Tap("RankBtn");
            Assert.Contains("Rank: 1\nName: Guestriva\nScore: 5,000\nRank: 2\nName: Guest" + Data.userData.userID.Substring(0, 4) + "\nScore: " + Data.GetDistance(), Screen);
            // The week line shows a number and then a count of days.
            Assert.Matches("Week: WEEK \\d+ \\( \\dD ", Screen);
        }

        [Fact]
        public void ReviveCostsTwoGemsThenFourAndRidesOnWithFullHealth()
        {
            Ride();
            Data.SaveJewelToRepositiory(6, "test");
            // The first revive takes 2 of 6 gems and the second takes the remaining 4, the second
            // one after an out-of-bounds death. Each revive restores full health and moves the
            // rider on by more than 3 in 1.5 seconds.
            foreach ((int gems, bool outOfBounds) in new[] { (4, false), (0, true) })
            {
                LevelManager.Instance.KillCharacter(rider, outOfBounds);
                Assert.Equal(gems, Data.totalJewel);
                Assert.False(rider.isDead);
                Assert.Equal(rider.healthComponent.maxHealth, rider.healthComponent.GetCurrentHealth());
                float z = rider.transform.position.z;
                player.Wait(1.5f);
                Assert.True(rider.transform.position.z > z + 3f);
            }
            Assert.Contains("Distance:", Die()); // 8 gems for the next: the run ends
            Assert.True(rider.isDead);
            Assert.Empty(Engine.Errors);
        }
    }
}
