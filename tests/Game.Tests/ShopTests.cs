// The board and character shops, the menu's board and character buttons and the test coin button, and the
// price rules they rest on.
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// Every test reads and changes coins, gems, ownership and levels through this one
        /// GameDataManager instance.
        /// </summary>
        private static GameDataManager Data => GameDataManager.Instance;

        /// <summary>
        /// Waits a tenth of a second so the menu can redraw, then reports whether the level-up
        /// badge line is on screen.
        /// </summary>
        private static bool Badge(Player player)
        {
            player.Wait(0.1f);
            return player.Screen().Contains("LevelUpBadgeText: LEVEL UP!");
        }

        [Fact]
        public void ABoardIsBoughtWithEnoughCoinsEquippedAndShownOnTheMenu()
        {
            // One swipe left reaches board 1 at 1500 coins. With no coins, buying only raises the
            // "Not enough coin" popup, and PopupButton1 closes it without buying.
            Player player = Play.Boot();
            player.Tap("BoardBtn");
            player.Swipe("left");
            Assert.Contains("BoardCost: <sprite=5> 1500", player.Screen());
            player.Tap("BoardBuy");
            Assert.Contains("PopupMessage: Not enough coin", player.Screen());
            player.Tap("PopupButton1");
            Assert.False(Data.boardArray[1].isBuy);

            // 1501 coins pay for board 1 once PopupButton2 confirms, which leaves 1501 - 1500 = 1
            // coin. A true result from Tap shows the equip button could be pressed.
            Data.AddCoinByTest(1501);
            player.Tap("BoardBuy");
            player.Tap("PopupButton2");
            Assert.Equal(1, Data.totalCoin);
            Assert.True(player.Tap("BoardEquip"));

            // the chapter's board names its chapter and has no sale
            player.Swipe("left");
            player.Swipe("left");
            player.Tap("BoardBuy");
            string screen = player.Screen();
            Assert.Contains("BoardCost: SALZBURG 100%", screen);
            Assert.DoesNotContain("PopupMessage", screen);

            // The menu shows the board that was equipped, which shows the equip was kept on the
            // way back.
            player.Tap("BoardBack");
            Assert.Contains("BoardModel: SPEEDSTER", player.Screen());
            // Any error logged during the run would fail the test.
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ACharacterIsBoughtEquippedAndLevelledUpAndTheMenuKeepsIt()
        {
            Player player = Play.Boot();
            // 2000 coins buy character 1 and 3500 pay the first level-up shown on LevelUpText, so
            // the total ends at exactly 0.
            Data.AddCoinByTest(2000 + 3500);
            player.Tap("CharacterBtn");
            player.Swipe("left");
            player.Tap("CharacterBuy");
            player.Tap("PopupButton2");
            player.Tap("CharacterEquip");
            Assert.Contains("LevelUpText: LEVEL UP! <sprite=5>3500", player.Screen());
            player.Tap("LevelUpBtn");
            Assert.Contains("PopupMessage: Level Up success!", player.Screen());
            Assert.Equal(0, Data.totalCoin);

            // Rebooting with the saved prefs kept shows that the purchase, the equip and level 2
            // were all saved.
            player = Play.Boot(keepPrefs: true);
            Assert.Contains("CharacterBtnLevel: LV.2", player.Screen());
            Assert.Equal(1, Data.GetEquipedCharacter().index);
            // the next level-up shows on the button as the menu comes back
            Data.AddCoinByTest(7500);
            player.Tap("CharacterBtn");
            player.Tap("LevelUpBtn");
            player.Tap("PopupButton1");
            player.Tap("CharacterBack");
            Assert.Contains("CharacterBtnLevel: LV.3", player.Screen());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheTestCoinButtonPaysAfterItsWaitAndWaitsAgain()
        {
            Player player = Play.Boot();
            // The button appears only after its half-second wait. Each press adds 10000 coins and
            // hides the button until a further wait, so two presses total 20000.
            player.Wait(0.5f);
            Assert.True(player.Tap("GetCoin"));
            string screen = player.Screen();
            Assert.Contains("Coins: 10000", screen);
            Assert.DoesNotContain("[GetCoin]", screen);
            player.Wait(1f);
            Assert.True(player.Tap("GetCoin"));
            Assert.Equal(20000, Data.totalCoin);
        }

        [Fact]
        public void GemPricesTakeGemsOnlyAndAChapterBoardIsNotForSale()
        {
            Play.Boot();
            // 100000 coins buy nothing here, because boards 2 and characters 2 are priced in gems.
            // The counter counts calls of the first callback passed to each buy.
            Data.AddCoinByTest(100000);
            int bought = 0;
            Data.BuyBoard(2, () => bought++, () => { });
            Data.BuyCharacter(2, () => bought++, () => { });
            Assert.Equal(0, bought);

            // 70 gems buy board 2 and character 2, which spends every gem and leaves the coins
            // untouched. Board 3 stays unbought even with funds, because it is a chapter board.
            Data.SaveJewelToRepositiory(70, "test");
            Data.BuyBoard(2, () => bought++, () => { });
            Data.BuyCharacter(2, () => bought++, () => { });
            Data.BuyBoard(3, () => bought++, () => { });
            Assert.Equal(2, bought);
            Assert.Equal(0, Data.totalJewel);
            Assert.Equal(100000, Data.totalCoin);
            Assert.False(Data.boardArray[3].isBuy);
        }

        [Fact]
        public void TheLevelUpBadgeShowsOnlyWhileTheNextLevelCanBePaidInItsCurrency()
        {
            Player player = Play.Boot();
            CharacterData character = Data.GetEquipedCharacter();
            // One coin short of the next level hides the badge, and the last coin shows it.
            Data.AddCoinByTest(character.GetNeededMoney() - 1);
            Assert.False(Badge(player));
            Data.AddCoinByTest(1);
            Assert.True(Badge(player));

            // the last level costs gems, whatever the coins
            character.level = CharacterData.maxLevel - 1;
            Data.AddCoinByTest(1000000);
            Assert.False(Badge(player));
            Data.SaveJewelToRepositiory(30, "test");
            Assert.True(Badge(player));
            character.level = CharacterData.maxLevel;
            Assert.False(Badge(player));
        }
    }
}
