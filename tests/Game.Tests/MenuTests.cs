// The menu (main_runtime): start, opening, chapter carousel, lock rule and unlock, play, hints and overlays.
using Host;
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Most tests boot twice: once to write saved data, and again with keepPrefs so the menu is
    /// built from that data. The carousel index puts the infinite chapter at 0 and the finite
    /// chapters after it.
    /// </summary>
    public class MenuTests
    {
        private static GameDataManager Data => GameDataManager.Instance;
        private static MainUIController Menu => MenuScene.Controller;

        /// <summary>
        /// The first boot creates a fresh PlayerPrefs file. Marking the three first-start hints as
        /// seen keeps them off the menu, and setup then writes any further saved data. The second
        /// boot with keepPrefs builds the menu from all of it, so changes made in setup are
        /// visible.
        /// </summary>
        private static Player Boot(System.Action setup = null)
        {
            Play.Boot();
            MyPlayerPrefs.HaveSeenNewBoard = MyPlayerPrefs.HaveSeenFirstStartTutorial = MyPlayerPrefs.HaveSeenTutorialBox = true;
            setup?.Invoke();
            return Play.Boot(keepPrefs: true);
        }

        /// <summary>
        /// Raising the best distance to the goal distance counts as clearing the chapter, as the
        /// lock checks below show. SaveChapterData writes it so that a later keepPrefs boot reads
        /// it.
        /// </summary>
        private static void ClearChapter(int id)
        {
            Chapter chapter = Data.chapterData.GetChapterByID(id);
            chapter.highDistance = chapter.goalDistance;
            Data.SaveChapterData();
        }

        /// <summary>
        /// Looks up an overlay by its object name among the children of the menu canvas.
        /// </summary>
        private static GameObject Canvas(string name) => MenuScene.Canvas.Find(name).gameObject;

        /// <summary>
        /// Sets the carousel straight to index, then lets half a second of game time pass before
        /// the screen is read.
        /// </summary>
        private static Player At(Player player, int index)
        {
            Menu.SetIndex(index);
            player.Wait(0.5f);
            return player;
        }

        [Fact]
        public void StartShowsTheLastSelectedChapterTheProgressAndTheCoins()
        {
            // Chapter 2 is recorded as the last one played and 1234 coins are added. The menu
            // reopens on KYOTO, still locked, and with nothing cleared the total progress reads
            // 0%.
            string screen = Boot(() => { Data.AddCoinByTest(1234); Data.PlayPurchasedChapter(2); }).Screen();
            foreach (string line in new[] { "CityName: KYOTO", "TotalProgress: 0%", "Coins: 1234", "LockedText: LOCKED" })
            {
                Assert.Contains(line, screen);
            }
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheOpeningLoadsTheTutorialFromItsFirstStep()
        {
            // A nonzero step is set first, so the later check that it reads 0 shows that the
            // opening resets it.
            TutorialManager.tutorialIndex = 3;
            Play.Boot("Opening").Wait(1f);
            Assert.Equal("Tutorial-Arctic", Engine.SceneName);
            Assert.Equal(0, TutorialManager.tutorialIndex);
        }

        // The title, the dots and the background show the chapter at index.
        private static string Shows(Player player, int index)
        {
            // Three views of the same index are compared: the controller's index, the dot
            // indicator, and the red channel of the background's top color. The color is checked
            // to two decimal places against the first key of that stage's gradient.
            Assert.Equal(index, Menu.currentStageIdx);
            Assert.Equal(index, Menu.DotIndicator.currIdx);
            Assert.Equal(Menu.stageAsset.stages[index].backGradient.colorKeys[0].color.r, Menu.BackImage.material.GetColor(GlobalShaderProps.TopColor).r, 2);
            string screen = player.Screen();
            Assert.Contains("CityName: " + Data.chapterData.chapterList[index].chapterName, screen);
            return screen;
        }

        [Fact]
        public void SwipesArrowsTheBadgeAndTheNavigationMoveTitleLocksDotsAndBackground()
        {
            // the infinite chapter comes first; its badge shows on the first finite chapter
            Player player = Boot(() => ClearChapter(0));
            // With chapter 0 cleared the menu starts at index 1, and the badge for the infinite
            // chapter at index 0 shows there.
            Assert.Contains("[InfiniteBadge]", Shows(player, 1));
            // The badge moves the carousel back to index 0, which shows a play button because
            // chapter 0 is cleared.
            Assert.True(player.Tap("InfiniteBadge"));
            player.Wait(1.5f);
            Assert.Contains("[PlayBtn]", Shows(player, 0));
            Assert.Equal("INFINITE", Data.chapterData.chapterList[0].chapterName);

            // A swipe left and the right arrow each move one chapter forward, from 0 to 2. Index 2
            // offers an unlock because the chapter before it is cleared.
            player.Swipe("left");
            player.Tap("ArrowRight");
            player.Wait(1.5f);
            Assert.Contains("[UnlockBtn]", Shows(player, 2));

            // after a jump, a swipe reaches the chapter of the last snap again, and goes on from there
            player.Tap("NavBtn");
            player.Wait(1f);
            Assert.True(player.Tap("NavSALZBURG"));
            player.Wait(1f);
            Shows(player, 1);
            player.Swipe("left");
            Assert.Contains("[UnlockBtn]", Shows(player, 2));
            player.Swipe("left");
            Assert.Contains("LockedText: LOCKED", Shows(player, 3));

            // a flick past the first chapter stops the models on it
            Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f), end = start + new Vector2(Screen.width * 0.7f, 0f);
            Menu.SetIndex(1);
            Input.QueueTouches(new Touch { position = start, phase = TouchPhase.Began });
            Input.QueueTouches(new Touch { position = end, phase = TouchPhase.Moved });
            Input.QueueTouches(new Touch { position = end, phase = TouchPhase.Ended });
            player.Wait(1f);
            Shows(player, 0);
            Assert.Equal(0f, Menu.spawnContainer.localPosition.z, 3);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AChapterOpensWhenPurchasedOrWhenThePreviousOneIsCleared()
        {
            Player player = Boot();
            // a new player: the first finite chapter opens; KYOTO and INFINITE wait for it to be cleared
            Assert.False(Menu.StageObjects[1].LockObject.activeSelf);
            Assert.True(Menu.StageObjects[2].LockObject.activeSelf);
            Assert.Contains("LockedText: LOCKED", At(player, 2).Screen());
            Assert.DoesNotContain("[PlayBtn]", At(player, 0).Screen());

            // Clearing chapter 0 gives index 0 a play button and turns index 2 into an unlock.
            // Index 3 stays locked because index 2 is not cleared.
            player = Boot(() => ClearChapter(0));
            Assert.Contains("[PlayBtn]", At(player, 0).Screen());
            Assert.False(Menu.StageObjects[2].LockObject.activeSelf);
            Assert.Contains("[UnlockBtn]", At(player, 2).Screen());
            Assert.True(Menu.StageObjects[3].LockObject.activeSelf);
            Assert.Contains("LockedText: LOCKED", At(player, 3).Screen());
        }

        [Fact]
        public void UnlockingTakesThePriceAndTheChapterStaysOpenAfterARestart()
        {
            // With 5000 coins, unlocking index 2 and confirming with the second popup button takes
            // the price and leaves 2000, so the price is 3000.
            Player player = At(Boot(() => { ClearChapter(0); Data.AddCoinByTest(5000); }), 2);
            Assert.True(player.Tap("UnlockBtn"));
            Assert.True(player.Tap("PopupButton2"));
            player.Wait(3f);
            Assert.Contains("Coins: 2000", player.Screen());
            Assert.Contains("[PlayBtn]", player.Screen());
            Assert.Empty(Engine.Errors);

            // A plain keepPrefs boot shows that both the purchase and the lower coin balance were
            // saved.
            At(Play.Boot(keepPrefs: true), 2);
            Assert.False(Menu.StageObjects[2].LockObject.activeSelf);
            Assert.Equal(2000, Data.totalCoin);
        }

        /// <summary>
        /// Chapter 2 costs 3000 coins, so 2999 falls one short and 3000 is enough. For chapter 3,
        /// 49 gems fall short. In every case the first popup button closes the popup without
        /// buying.
        /// </summary>
        [Theory]
        [InlineData(2, 2999, 0, "Not enough coin")]
        [InlineData(3, 0, 49, "Not enough gem")]
        [InlineData(2, 3000, 0, "Buy KYOTO")]
        public void TheUnlockAsksOnlyWhenTheBalanceCoversThePrice(int chapter, int coins, int gems, string message)
        {
            // Clearing chapters 0 and 2 makes both index 2 and index 3 unlockable, so each case
            // reaches a price check rather than a plain lock.
            Player player = At(Boot(() => { ClearChapter(0); ClearChapter(2); Data.AddCoinByTest(coins); Data.SaveJewelToRepositiory(gems, ""); }), chapter);
            player.Tap("UnlockBtn");
            Assert.Contains("PopupMessage: " + message, player.Screen());
            // The confirm button appears only when the balance covers the price, which among these
            // cases is only the 3000-coin one.
            Assert.Equal(coins == 3000, player.Screen().Contains("[PopupButton2]"));
            player.Tap("PopupButton1");
            // After the popup is dismissed, nothing is bought and both balances are unchanged.
            Assert.False(Data.chapterData.GetChapterByID(chapter).isPurchased);
            Assert.Equal(coins, Data.totalCoin);
            Assert.Equal(gems, Data.totalJewel);
        }

        [Fact]
        public void PlayLoadsTheLevelWithTheChapterAndTheMenuComesBackToIt()
        {
            // Marking chapter 2 as purchased directly gives it a play button without paying.
            Player player = At(Boot(() => { Data.chapterData.GetChapterByID(2).isPurchased = true; Data.SaveChapterData(); }), 2);
            Assert.True(player.Tap("PlayBtn"));
            Assert.Equal("Arctic", Engine.SceneName);
            // The loading manager holds the chosen chapter through the scene load. A later
            // keepPrefs boot reopens the menu on KYOTO, the chapter played last.
            Assert.Equal(2, LoadingSceneManager.LoadingChapter.chapterID);
            Assert.Contains("CityName: KYOTO", Play.Boot(keepPrefs: true).Screen());
        }

        [Fact]
        public void TheFirstStartHintsShowOnceEach()
        {
            // The hint prefs are not set here, so every first-start hint shows.
            Player player = Play.Boot();
            Assert.Contains("NewBoardHintText", player.Screen());
            // a new player starts on the first finite chapter, after the infinite one
            player.Swipe("left");
            Assert.Equal(1, Menu.currentStageIdx);
            // The board hint opens the board overlay, and escape closes both the overlay and that
            // hint. The next hint then starts the level directly.
            player.Tap("NewBoardHint");
            Assert.Equal(MainUITransition.BOARD, MainUITransition.CURRENT_OVERLAY);
            player.Command("key escape");
            player.Wait(1f);
            Assert.DoesNotContain("NewBoardHintText", player.Screen());
            Assert.True(player.Tap("FirstStartHint"));
            Assert.Equal("Arctic", Engine.SceneName);

            // After a restart no hint remains, so each hint was saved as seen once it had been
            // used.
            player = Play.Boot(keepPrefs: true);
            Assert.DoesNotContain("Hint", player.Screen());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void OverlaysOpenOneAtATimeAndGoBack()
        {
            Player player = Boot();
            // Each of the five overlays hides the main view while it is open, and its back button
            // brings the main view back.
            foreach (string name in new[] { "Setting", "Shop", "Board", "Character", "Rank" })
            {
                Assert.True(player.Tap(name + "Btn"));
                Assert.True(Canvas(name + "Overlay").activeSelf);
                Assert.False(MenuScene.MainView.gameObject.activeSelf);
                Assert.True(player.Tap(name + "Back"));
                Assert.True(MenuScene.MainView.gameObject.activeSelf);
            }

            // A switch only closes an open settings (or shop) panel.
            player.Tap("SettingBtn");
            MenuScene.Transition.Switch(MainUITransition.GALLERY);
            player.Wait(0.1f);
            Assert.True(MenuScene.MainView.gameObject.activeSelf);
            MenuScene.Transition.Switch(MainUITransition.GALLERY);
            player.Wait(0.1f);
            Assert.True(Canvas("GalleryOverlay").activeSelf);
            player.Command("key escape");
            Assert.True(MenuScene.MainView.gameObject.activeSelf);
            Assert.Empty(Engine.Errors);
        }
    }
}
