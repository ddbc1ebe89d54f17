// Ad boxes and ads: the box countdown and tiers, opening a box, its time rule, free play after an ad, the ad networks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test boots the game and mostly drives it by tapping named elements and reading
    /// player.Screen(), then checks GameDataManager or PlayerPrefs; most also require Engine.Errors
    /// to stay empty.
    /// </summary>
    public class AdTests
    {
        /// <summary>
        /// A property, not a stored field, so each use reads GameDataManager.Instance as it stands
        /// after the latest boot.
        /// </summary>
        private static GameDataManager Data => GameDataManager.Instance;

        /// <summary>
        /// The first boot starts from fresh data for setup to change; the second, with keepPrefs:
        /// true, starts again from what was saved, so the returned player sees the seen flags and
        /// setup's changes.
        /// </summary>
        private static Player Boot(Action setup = null)
        {
            Play.Boot();
            MyPlayerPrefs.HaveSeenNewBoard = MyPlayerPrefs.HaveSeenFirstStartTutorial = MyPlayerPrefs.HaveSeenTutorialBox = true;
            setup?.Invoke();
            return Play.Boot(keepPrefs: true);
        }

        [Fact]
        public void TheCurrentBoxCountsDownAndEachTierHasItsTime()
        {
            // Box types 1 to 3 are obtained beside the current 5-minute box, so all four tiers
            // have a time; each pattern also accepts the next lower minute because the countdowns
            // run from boot, e.g. 00:04:xx or 00:03:xx for the 5-minute box.
            Player player = Boot(() => Array.ForEach(new[] { 1, 2, 3 }, t => Data.ObtainAdBox((AdBox.AdBoxType)t)));
            Assert.Matches("BoxBtnTime: 00:0[34]:", player.Screen());
            Assert.True(player.Tap("BoxBtn"));
            string screen = player.Screen();
            // In hours:minutes:seconds the tiers read just under 5 minutes, 30 minutes, 2 hours
            // and 6 hours; the current box is the 5-minute one, titled RARE BOX.
            foreach (string line in new[] { "BoxTitle: RARE BOX", "BoxTime: 00:0[34]:", "TierTime0: 00:0[34]:", "TierTime1: 00:2[89]:", "TierTime2: 01:5[89]:", "TierTime3: 05:5[89]:" })
            {
                Assert.Matches(line, screen);
            }
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AnAdMakesTheBoxReadyAndItOpensPayingWhatThePopupShows()
        {
            Player player = Boot();
            player.Tap("BoxBtn");
            // not ready yet: tapping the box does nothing
            player.Tap("OpenBoxBtn");
            // The wait lets the refused open play out; nothing is paid and the coins stay at 0.
            player.Wait(3f);
            Assert.DoesNotContain("[RewardOK]", player.Screen());
            Assert.Equal(0, Data.totalCoin);

            // One ad takes half an hour off, more than the 5-minute box has left, so its countdown
            // is gone and it can open.
            Assert.True(player.Tap("AdBtn"));
            Assert.DoesNotContain("BoxTime", player.Screen());
            player.Tap("BoxInfoBtn");
            // the odds panel shows what the 5-minute box pays by
            Match odds = Regex.Match(player.Screen(), "Box1CoinCount: (\\d+)~(\\d+)\nBox1CoinPercent: 100%");
            Assert.True(odds.Success);
            player.Tap("BoxInfoExit");
            // an open that fails leaves the box to be opened again
            long end = Data.CurrentAdBox.endDate;
            player.Tap("OpenBoxBtn");
            // endDate is in milliseconds, so this adds one hour; it changes after the tap and
            // before the wait, so the open is judged against the later end.
            Data.CurrentAdBox.endDate = end + 3600000; // refused: not ready yet
            player.Wait(3f);
            Assert.Contains("The box is not ready yet", player.Screen());
            player.Tap("PopupButton1");
            Data.CurrentAdBox.endDate = end;
            player.Tap("OpenBoxBtn");
            player.Wait(3f);
            Assert.InRange(Data.totalCoin, int.Parse(odds.Groups[1].Value), int.Parse(odds.Groups[2].Value));
            Assert.True(Data.totalCoin > 0);
            // Coins started at 0, so the total equals what this box paid, which the popup title
            // shows.
            Assert.Contains("BoxTitle: <sprite=5>" + Data.totalCoin, player.Screen());
            Assert.True(player.Tap("RewardOK"));
            Assert.Contains("BoxTitle: Empty", player.Screen());
            player.Tap("BoxBack");
            Assert.Contains("Coins: " + Data.totalCoin, player.Screen());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void SwitchingTierAndDeletingChangeTheCurrentBoxForGood()
        {
            Player player = Boot(() => Data.ObtainAdBox(AdBox.AdBoxType.Min30));
            player.Tap("BoxBtn");
            Assert.True(player.Tap("BoxTier1"));
            Assert.Contains("BoxTitle: EPIC BOX", player.Screen());

            // Deleting the current 30-minute box and booting on the saved data shows that both the
            // switch and the deletion were stored, with the 5-minute box current again.
            MenuScene.Transition.boxOpenOverlay.Delete();
            Play.Boot(keepPrefs: true);
            Assert.Null(Data.GetAdBoxByType(AdBox.AdBoxType.Min30));
            Assert.Equal((int)AdBox.AdBoxType.Min5, Data.CurrentAdBox.type);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ABoxOpensOnlyOnceItsTimeIsOverAndEachAdTakesHalfAnHourOff()
        {
            // The 2-hour box is made current; each open comes before its ad, so the four refused
            // opens find 120, 90, 60 and 30 minutes left, and the fifth, after four half-hour ads,
            // finds 0.
            Boot(() => { Data.ObtainAdBox(AdBox.AdBoxType.Min120); Data.ChangeCurrentAdBox(AdBox.AdBoxType.Min120); });
            AdBoxReward paid = null;
            string failed = null;
            for (int ad = 0; ad < 4; ad++)
            {
                Data.OpenAdBox(r => paid = r, m => failed = m);
                Assert.Null(paid);
                Assert.NotNull(failed);
                Data.ViewAdToReduceAdboxEndTime(null);
            }
            Data.OpenAdBox(r => paid = r, m => failed = m);
            Assert.NotNull(paid);
            // A board reward must now be bought; a coin-and-gem reward must equal the totals,
            // which start this test at zero.
            Assert.True(paid.boardIndex >= 0 ? Data.boardArray[paid.boardIndex].isBuy : paid.coin == Data.totalCoin && paid.jewel == Data.totalJewel);
            // the 5-minute box is current again
            Assert.Equal((int)AdBox.AdBoxType.Min5, Data.CurrentAdBox.type);
        }

        [Fact]
        public void FreePlayAfterTheAdPlaysALockedChapterWithoutBuyingIt()
        {
            // Chapter 0 reaches its goal distance, saved before the second boot reads it.
            Player player = Boot(() => { Chapter first = Data.chapterData.GetChapterByID(0); first.highDistance = first.goalDistance; Data.SaveChapterData(); });
            MenuScene.Controller.SetIndex(2);
            player.Wait(0.5f);
            // The free-play button plays locked chapter 2 in the Arctic scene without buying it or
            // marking the run as a purchased chapter, and counts one free-play view.
            Assert.True(player.Tap("FreePlayBtn"));
            Assert.Equal("Arctic", Engine.SceneName);
            Assert.Equal(2, LoadingSceneManager.LoadingChapter.chapterID);
            Assert.False(Data.userData.isPlayingPurchasedChapter);
            Assert.False(Data.chapterData.GetChapterByID(2).isPurchased);
            Assert.Equal(1, PlayerPrefs.GetInt(AdManager.AdKeyFreePlay));
        }

        [Fact]
        public void AdsFallBackFromNetworkToNetworkAndEachViewIsCounted()
        {
            List<ShowResult> results = new List<ShowResult>();
            StringWriter log = new StringWriter();
            TextWriter stdout = Console.Out;
            // Console output is captured because each ad view logs ads_ plus the network and ad
            // key, which the checks after the finally look for.
            Console.SetOut(log);
            try
            {
                // Android: Audience Network first, for rewarded and interstitial ads
                Player player = Boot();
                AdManager.Instance.ShowRewardedAds(AdManager.AdKeyFreePlay, results.Add);
                AdManager.Instance.ShowInterstitialAds(AdManager.AdKeySkipMissionWall, results.Add);
                player.Wait(0.1f);

                // iOS: Unity Ads first; while its ad is on screen, AdMob
                Application.platform = RuntimePlatform.IPhonePlayer;
                player = Play.Boot(keepPrefs: true);
                AdManager.Instance.ShowRewardedAds(AdManager.AdKeyFreePlay, results.Add);
                AdManager.Instance.ShowRewardedAds(AdManager.AdKeyFreePlay, results.Add);
                player.Wait(0.1f);
            }
            finally
            {
                // Restored in finally so that a failing assertion leaves neither the iPhone
                // platform nor the captured console behind for later tests.
                Application.platform = RuntimePlatform.Android;
                Console.SetOut(stdout);
            }
            foreach (string network in new[] { "fb_freePlay", "fb_skipMissionWall", "unity_freePlay", "admob_freePlay" })
            {
                Assert.Contains("ads_" + network, log.ToString());
            }
            Assert.Equal(Enumerable.Repeat(ShowResult.Finished, 4), results.Take(4));
            // Free-play views are counted across the reboot: one on Android and two on iOS make 3.
            Assert.Equal(3, PlayerPrefs.GetInt(AdManager.AdKeyFreePlay));
            Assert.Equal(1, PlayerPrefs.GetInt(AdManager.AdKeySkipMissionWall));
        }

        [Fact]
        public void TheBalloonsAdHidesItAndEveryNthViewOffersThePack()
        {
            int every = GlobalProperties.ShowPackageBuyPerViewAdsCount;
            // Lowered to 3 and restored in finally; with this value the pack offer appears on the
            // fourth and seventh views, one view after each third.
            GlobalProperties.ShowPackageBuyPerViewAdsCount = 3;
            List<int> offered = new List<int>();
            Player player = Boot();
            try
            {
                Assert.Contains("AdBalloonText: AD", player.Screen());
                for (int view = 1; view <= 7; view++)
                {
                    AdManager.Instance.ShowRewardedAds(AdManager.AdKeyAdBalloon, result => { });
                    player.Wait(0.1f);
                    Assert.DoesNotContain("AdBalloon", player.Screen());
                    // Tap returns whether the button was there, so this records the views that
                    // brought up the offer.
                    if (player.Tap("MissionPackOfferClose"))
                    {
                        offered.Add(view);
                    }
                }
            }
            finally
            {
                GlobalProperties.ShowPackageBuyPerViewAdsCount = every;
            }
            Assert.Equal(new[] { 4, 7 }, offered);
            Assert.Equal(7, PlayerPrefs.GetInt(AdManager.AdKeyAdBalloon));

            // pack owners get the no-ads balloon instead
            player = Boot(() => { Data.userData.mission_pack = true; Data.SaveUserData(); });
            Assert.Contains("NoAdsBalloonText: NO ADS", player.Screen());
            Assert.DoesNotContain("AdBalloonText", player.Screen());
            Assert.Empty(Engine.Errors);
        }
    }
}
