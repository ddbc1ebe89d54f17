// The data and economy rules (GameDataManager over the bundled JSON), through the first scene's data manager.
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test boots on fresh data and checks coins, gems and ownership in GameDataManager after
    /// its calls.
    /// </summary>
    public class DataTests
    {
        [Fact]
        public void BuyingABoardTakesItsPriceOnceAndNeedsTheMoney()
        {
            Play.Boot();
            GameDataManager data = GameDataManager.Instance;
            int price = data.boardArray[1].price;
            bool bought = false, failed = false;

            // A fresh start has no coins, so the first purchase fails and the board stays unowned.
            data.BuyBoard(1, () => bought = true, () => failed = true);
            Assert.True(failed);
            Assert.False(data.boardArray[1].isBuy);

            data.AddCoinByTest(price);
            failed = false;
            // With exactly the price added, the purchase succeeds and leaves 0 coins.
            data.BuyBoard(1, () => bought = true, () => failed = true);
            Assert.True(bought);
            Assert.Equal(0, data.totalCoin);

            data.AddCoinByTest(price);
            failed = false;
            // An owned board cannot be bought again, and the coins added for it stay.
            data.BuyBoard(1, () => { }, () => failed = true);
            Assert.True(failed);
            Assert.Equal(price, data.totalCoin);
        }

        [Fact]
        public void LevelUpFollowsThePriceTableAndTheLastLevelCostsGems()
        {
            Play.Boot();
            GameDataManager data = GameDataManager.Instance;
            CharacterData character = data.GetEquipedCharacter();
            data.AddCoinByTest(1000000);
            while (character.level < CharacterData.maxLevel - 1)
            {
                int coins = data.totalCoin;
                data.CharacterLevelUp(character, () => { }, key => Assert.Fail(key));
                // After each step, level is the new level, so the cost checked is the table entry
                // for the level reached, e.g. going from 1 to 2 costs levelUpPriceTable[2].
                Assert.Equal(character.levelUpPriceTable[character.level], coins - data.totalCoin);
            }
            string refused = null;
            data.CharacterLevelUp(character, () => { }, key => refused = key);
            // Even with coins to spare, the last level is refused with key t030; it takes gems,
            // and 30 gems leave 0, so it costs 30.
            Assert.Equal("t030", refused);
            data.SaveJewelToRepositiory(30, "test");
            data.CharacterLevelUp(character, () => { }, key => Assert.Fail(key));
            Assert.Equal(0, data.totalJewel);
            Assert.True(character.IsMaxLevel());
        }

        [Fact]
        public void ASecondStartFindsWhatTheFirstSaved()
        {
            Play.Boot();
            GameDataManager.Instance.AddCoinByTest(5000);
            GameDataManager.Instance.BuyBoard(1, () => { }, () => Assert.Fail("not bought"));
            Play.Boot(keepPrefs: true);
            Assert.True(GameDataManager.Instance.boardArray[1].isBuy);
            // The second boot keeps the saved prefs, so the board stays owned and the coins are
            // 5000 less its price.
            Assert.Equal(5000 - GameDataManager.Instance.boardArray[1].price, GameDataManager.Instance.totalCoin);
        }
    }
}
