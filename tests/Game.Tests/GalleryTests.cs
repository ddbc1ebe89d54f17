// The gallery of main_runtime: pictures with their pieces, the info popup, the badge and the rewards.
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test sets up chapter 0's pictures on saved data, reboots, and works the gallery through
    /// taps and the screen text.
    /// </summary>
    public class GalleryTests
    {
        private static GameDataManager Data => GameDataManager.Instance;

        /// <summary>Boots with the first chapter's first two pictures complete (500 coins, 5 gems), then opens the gallery.</summary>
        private static Player Boot(System.Action<GalleryImage[]> setup = null)
        {
            Play.Boot();
            GalleryImage[] images = Data.chapterData.GetChapterByID(0).galleryImageList.ToArray();
            foreach (GalleryImagePiece piece in images.Take(2).SelectMany(image => image.pieceList))
            {
                piece.isCollected = true;
            }
            setup?.Invoke(images);
            // Saved before the second boot, which reads the pieces and setup's changes back.
            Data.SaveChapterData();
            return Play.Boot(keepPrefs: true);
        }

        [Fact]
        public void TheGalleryShowsThePiecesTheInfoAndTheBadge()
        {
            // Pictures 0 and 1 are complete and unclaimed, so the badge shows 2; picture 2 has
            // only piece 3, drawn as ...#.... and counted 1/8, while year -500 shows as BC 500 and
            // 9999 as ?.
            Player player = Boot(images => { images[1].year = -500; images[2].year = 9999; images[2].pieceList[3].isCollected = true; });
            Assert.Contains("GalleryBadgeText: 2", player.Screen());
            Assert.True(player.Tap("GalleryBtn"));
            string screen = player.Screen();
            Assert.Contains("Image0 pieces ######## 8/8\nRewardReady0: REWARD READY\n[RewardBtn0]\nReward0: <sprite=5>500", screen);
            Assert.Contains("Reward1: <sprite=6>5", screen);
            Assert.Contains("Image2 pieces ...#.... 1/8\n[RewardBtn2]", screen);
            Assert.True(player.Tap("InfoBtn0"));
            // A year left unchanged shows here as 1900.
            Assert.Contains("ImageTitle: Picture 0-1\nImageAuthor: Unknown (1900)", player.Screen());
            player.Tap("GalleryPopupClose");
            player.Tap("InfoBtn1");
            Assert.Contains("ImageAuthor: Unknown (BC 500)", player.Screen());
            player.Tap("GalleryPopupClose");
            player.Tap("InfoBtn2");
            Assert.Contains("ImageAuthor: Unknown (?)", player.Screen());
            // Tap reports false for the reward button of the incomplete picture.
            Assert.False(player.Tap("RewardBtn2"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ACompletePictureRewardPaysItsCoins()
        {
            Player player = Boot();
            player.Tap("GalleryBtn");
            // Claiming picture 0 pays its 500 coins, marks it COMPLETE and drops the badge to 1.
            Assert.True(player.Tap("RewardBtn0"));
            player.Wait(2f);
            string screen = player.Screen();
            Assert.Contains("ImageTitle: Picture 0-1", screen);
            Assert.Contains("Complete0: COMPLETE", screen);
            player.Tap("GalleryPopupClose");
            player.Tap("GalleryBack");
            Assert.Contains("Coins: 500", player.Screen());
            Assert.Contains("GalleryBadgeText: 1", player.Screen());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ARewardIsNeverPaidTwice()
        {
            Player player = Boot();
            player.Tap("GalleryBtn");
            player.Tap("RewardBtn1");
            // A second tap on the same reward pays nothing more, so the gems stay at 5.
            player.Tap("RewardBtn1");
            player.Wait(2f);
            Assert.False(player.Tap("RewardBtn1"));
            Assert.Equal(5, Data.totalJewel);

            player = Play.Boot(keepPrefs: true);
            GalleryImage image = Data.chapterData.GetChapterByID(0).galleryImageList[1];
            // Calling the reward directly for an already claimed picture after a reboot pays
            // neither gems nor coins.
            Data.AddImageCollectReward(0, image);
            player.Tap("GalleryBtn");
            Assert.False(player.Tap("RewardBtn1"));
            Assert.Contains("Complete1: COMPLETE", player.Screen());
            Assert.Equal(5, Data.totalJewel);
            Assert.Equal(0, Data.totalCoin);
            Assert.Empty(Engine.Errors);
        }
    }
}
