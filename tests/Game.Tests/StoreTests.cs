// The real-money store, the coin boxes and the analytics (main_runtime's shop, package panel and offers).
using System;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class StoreTests
    {
        /// <summary>
        /// Shared GameDataManager instance that holds the user's pack flags, gems and coins.
        /// </summary>
        private static GameDataManager Data => GameDataManager.Instance;

        /// <summary>
        /// The first boot starts from empty prefs so the setup can save values. The second boot
        /// keeps those prefs, so the menu opens with them, and then the shop is opened.
        /// </summary>
        private static Player Shop(Action setup = null)
        {
            Play.Boot();
            setup?.Invoke();
            Player player = Play.Boot(keepPrefs: true);
            player.Tap("ShopBtn");
            return player;
        }

        [Fact]
        public void TheShopShowsPricesAndAnUnpaidPurchaseFailsAndGrantsNothing()
        {
            // every tenth opening of the menu offers the first pack the player lacks
            Player player = Shop(() => PlayerPrefs.SetInt("openMainCount", 9));
            string screen = player.Screen();
            Assert.Contains("revival_packPrice: $0.99", screen);
            Assert.Contains("box_gemPrice: $0.99", screen);
            Assert.Contains("DoubleCoinPackOfferPrice: $0.99", screen);

            // No purchase is set to succeed, so the offer, the revival pack after its confirm, and
            // the gem bundle each end in "Purchase failed". None of them grants a pack flag or
            // gems.
            Assert.True(player.Tap("DoubleCoinPackOfferBuy"));
            Assert.Contains("PopupMessage: Purchase failed", player.Screen());
            player.Tap("revival_pack");
            player.Tap("PopupButton2");
            player.Tap("fistful_gem");
            Assert.Contains("PopupMessage: Purchase failed", player.Screen());
            Assert.False(Data.userData.revival_pack || Data.userData.double_coin_pack);
            Assert.Equal(0, Data.totalJewel);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void APaidPackIsGrantedShowsAsOwnedAndIsRestoredOnIPhone()
        {
            Player player = Play.Boot();
            // The next purchase succeeds, which grants the revival pack and turns its panel button
            // fully opaque.
            StandInStore.NextPurchaseSucceeds = true;
            player.Tap("RevivalPackBtn");
            player.Tap("PopupButton2");
            Assert.True(Data.userData.revival_pack);
            Assert.Equal(1f, PackagePanel.Instance.revivalBtn.image.color.a);
            // an owned pack's button offers nothing
            player.Tap("RevivalPackBtn");
            Assert.False(MenuScene.Popup.IsShowing);
            player.Tap("ShopBtn");
            string screen = player.Screen();
            Assert.Contains("revival_packPrice: PURCHASED", screen);
            Assert.Contains("mission_packPrice: $0.99", screen);
            // owning one pack hides the total pack; restore is an iPhone and Mac button
            Assert.DoesNotContain("[total_pack]", screen);
            Assert.DoesNotContain("[restore]", screen);
            // An owned item gives nothing to tap in the shop.
            Assert.False(player.Tap("revival_pack"));

            // On IPhonePlayer the restore button appears. Shop() starts from empty prefs, so the
            // pack is unowned until restore grants it again.
            Application.platform = RuntimePlatform.IPhonePlayer;
            try
            {
                player = Shop();
                Assert.False(Data.userData.revival_pack);
                Assert.True(player.Tap("restore"));
                Assert.True(Data.userData.revival_pack);
                Assert.Contains("revival_packPrice: PURCHASED", player.Screen());
            }
            finally
            {
                // The platform goes back to Android even if an assertion throws, so later tests
                // see Android.
                Application.platform = RuntimePlatform.Android;
            }
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void CoinBoxesTakeTheirGemsAndTooFewGemsOnlyShowTheMessage()
        {
            // 60 gems. box_coin costs 50 and gives 6000 coins, which leaves 10 gems.
            Player player = Shop(() => Data.SaveJewelToRepositiory(60, "test"));
            player.Tap("box_coin");
            player.Tap("PopupButton2");
            Assert.Equal(10, Data.totalJewel);
            Assert.Equal(6000, Data.totalCoin);

            // pouch_coin needs more than the 10 gems left, so it shows only the message with no
            // confirm button and takes nothing.
            player.Tap("pouch_coin");
            string screen = player.Screen();
            Assert.Contains("PopupMessage: Not enough gem", screen);
            Assert.DoesNotContain("[PopupButton2]", screen);
            Assert.Equal(10, Data.totalJewel);

            // After the message is closed, fistful_coin takes the last 10 gems and adds 1000
            // coins, bringing the total to 7000. The menu shows that total on return.
            player.Tap("PopupButton1");
            player.Tap("fistful_coin");
            player.Tap("PopupButton2");
            Assert.Equal(0, Data.totalJewel);
            Assert.Equal(7000, Data.totalCoin);
            player.Tap("ShopBack");
            Assert.Contains("Coins: 7000", player.Screen());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void APaidGemBundleAddsItsGemsAndEachAnalyticsServicePrintsThePurchase()
        {
            Player player = Shop();
            // Console output is captured so the analytics lines printed during the purchase can be
            // checked.
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                StandInStore.NextPurchaseSucceeds = true;
                player.Tap("fistful_gem");
            }
            finally
            {
                // The real console is put back even if the tap throws, so later output is not
                // swallowed.
                Console.SetOut(console);
            }
            // A successful fistful_gem purchase adds 30 gems. Each of the three services prints
            // the $0.99 sale in its own format.
            Assert.Equal(30, Data.totalJewel);
            Assert.Contains("[AppsFlyer] purchase {af_currency=USD, af_revenue=0.99, af_quantity=1, af_store=Android}", log.ToString());
            Assert.Contains("[Firebase] purchase {Fistful Gem=0.99}", log.ToString());
            Assert.Contains("[Facebook] purchase 0 USD {package_name=fistful_gem}", log.ToString());
            Assert.Empty(Engine.Errors);
        }
    }
}
