// The host's builder of the level scenes' pause, game-over, in-run gallery and reward canvases and the rank overlay.
using System.Linq;
using MiveVex;
using MiveVex.UI;
using MoreMountains.InfiniteRunnerEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneParts;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Each screen is a tree of named GameObjects with its script's fields set by hand, then
    /// hidden. The names are what Player's screen dump shows and what tap takes.
    /// </summary>
    public static class LevelScreens
    {
        /// <summary>
        /// Eight piece covers in the gallery and six rows in the rank overlay.
        /// </summary>
        private const int Pieces = 8, RankRows = 6;

        /// <summary>The run's screens, under the GUIManager that shows them (the level manager finds the canvases there).</summary>
        public static void Build()
        {
            // FindObjectOfType needs the GUIManager that LevelScene's HUD makes, so this runs
            // after BuildLevel. All screens are parented under that manager's object.
            GUIManager gui = Object.FindObjectOfType<GUIManager>();
            Transform root = gui.transform;
            gui.PauseScreen = Pause(root);
            gui.GameOverScreen = GameOver(root);
            // The countdown label is made hidden.
            gui.CountdownText = Label("Countdown", root);
            gui.CountdownText.gameObject.SetActive(false);
            Gallery(root);
            Reward(root);
            Offers(root);
            // the blur the in-run gallery and the reward canvas switch on the run camera
            Object.FindObjectOfType<CameraBehavior>().gameObject.AddComponent<MobileBlur>().enabled = false;
        }

        private static GameObject Pause(Transform root)
        {
            // The pause screen holds three currency labels, two sound switches and restart, home
            // and resume buttons, and stays hidden until shown.
            GameObject screen = Make("PauseScreen", root);
            PauseUIManager pause = screen.AddComponent<PauseUIManager>();
            pause.coinText = Label("PauseCoins", screen.transform);
            pause.jewelText = Label("PauseGems", screen.transform);
            pause.keyText = Label("PauseKeys", screen.transform);
            pause.musicBtn = Switch("MusicBtn", "Music Btn Text", screen.transform);
            pause.sfxBtn = Switch("SFXBtn", "SFX Btn Text", screen.transform);
            pause.RestartBtn = Btn("RestartBtn", screen.transform);
            pause.HomeBtn = Btn("HomeBtn", screen.transform);
            pause.ResumeBtn = Btn("ResumeBtn", screen.transform);
            screen.SetActive(false);
            return screen;
        }

        /// <summary>A sound switch: its icon ("Image") and its label, which PauseUIManager finds by name.</summary>
        private static GameObject Switch(string name, string label, Transform parent)
        {
            // A switch is a button with a child named "Image" and a label named after the label
            // argument, such as "Music Btn Text".
            Button button = Btn(name, parent);
            Make("Image", button.transform).AddComponent<Image>();
            Label(label, button.transform);
            return button.gameObject;
        }

        private static GameObject GameOver(Transform root)
        {
            GameObject screen = Make("GameOverScreen", root);
            Transform s = screen.transform;
            GameOverUIManager over = screen.AddComponent<GameOverUIManager>();
            over.CurrentScoreText = Label("Distance", s);
            over.BestScoreText = Label("BestDistance", s);
            over.NormalImage = Badge("BestBadge", s, "BEST");
            over.BestImage = Badge("NewBestBadge", s, "NEW BEST");
            over.ObtainCoins = Label("Coins", s);
            over.ObtainArtifacts = Label("Pieces", s);

            over.ObtainCoinsText = Label("RunCoins", s);
            over.DoubleCoinsText = Label("DoubledCoins", s);
            over.DoubleRewardBtn = Btn("DoubleRewardBtn", s);
            over.GotoDoubleCoinPackBtn = Btn("DoubleCoinPackBtn", s);
            over.DoubleCoinPackIcon = Badge("DoubleCoinPackIcon", s, "DOUBLE COIN PACK").gameObject;

            over.LikePanel = Make("LikePanel", s);
            // The assignment sits inside the call: each like button is made under LikePanel and
            // stored, then its reward label is made under that button. Instagram and Twitter
            // follow the same shape.
            over.FacebookLikeRewards = Label("FacebookLikeReward", (over.FacebookLikeBtn = Btn("FacebookLikeBtn", over.LikePanel.transform)).transform);
            over.InstagramLikeRewards = Label("InstagramLikeReward", (over.InstagramLikeBtn = Btn("InstagramLikeBtn", over.LikePanel.transform)).transform);
            over.TwitLikeRewards = Label("TwitLikeReward", (over.TwitLikeBtn = Btn("TwitLikeBtn", over.LikePanel.transform)).transform);

            over.HomeBtn = Btn("ResultHomeBtn", s);
            over.ArtifactBtn = Btn("GalleryBtn", s);
            // An image badge inside the gallery button, with a count label under it.
            over._newArtifactImage = Make("NewPictureBadge", over.ArtifactBtn.transform).AddComponent<Image>();
            Label("NewPictureCount", over._newArtifactImage.transform);
            // the button has no image of its own: GetComponentInChildren<Image> finds its level-up badge
            over.CharacterBtn = Btn("CharacterBtn", s);
            Badge("LevelUpBadge", over.CharacterBtn.transform, "LEVEL UP");
            over.RetryBtn = Btn("RetryBtn", s);
            over.GotoScoreBtn = Btn("ScoreBtn", s);
            over.GotoAchievementBtn = Btn("MissionBtn", s);
            // The score and mission buttons fill the manager's fields but start hidden.
            over.GotoScoreBtn.gameObject.SetActive(false);
            over.GotoAchievementBtn.gameObject.SetActive(false);
            over.screenShotCircle = Make("ScreenShot", s);

            // The level-up hint's InvisibleBtn is a Button on the hint's own object; the hint has
            // a caption and starts hidden.
            TutorialPanelConnector hint = over.LevelupTutorialPanel = Make("LevelUpHint", s).AddComponent<TutorialPanelConnector>();
            hint.InvisibleBtn = hint.gameObject.AddComponent<Button>();
            Label("LevelUpHintText", hint.transform, "YOUR CHARACTER CAN LEVEL UP");
            hint.gameObject.SetActive(false);

            // The rank overlay hangs under the game-over screen. RankBtn shows it and then calls
            // SetRankData, on every click.
            InfiniteRankOverlay rank = Rank(s);
            Btn("RankBtn", s, () =>
            {
                rank.gameObject.SetActive(true);
                rank.SetRankData();
            });
            screen.SetActive(false);
            return screen;
        }

        /// <summary>The weekly ranking of the infinite chapter, opened from the result screen and the menu.</summary>
        public static InfiniteRankOverlay Rank(Transform parent)
        {
            // The overlay holds my score, the week, six rows and a close button, and stays hidden
            // until opened.
            InfiniteRankOverlay rank = Make("RankOverlay", parent).AddComponent<InfiniteRankOverlay>();
            rank.MyScoreText = Label("MyScore", rank.transform);
            rank.TimeText = Label("Week", rank.transform);
            rank.RankListItems = new RankListItem[RankRows];
            for (int i = 0; i < RankRows; i++)
            {
                // Rows are named Row1 to Row6. Each has its highlight image switched off and
                // yellow as its highlight text colour. Rank and score use Label, while the name is
                // a plain UI Text made with Make.
                RankListItem row = rank.RankListItems[i] = Make("Row" + (i + 1), rank.transform).AddComponent<RankListItem>();
                row.HighlightImage = row.gameObject.AddComponent<Image>();
                row.HighlightImage.enabled = false;
                row.HighlightTextColor = Color.yellow;
                row.RankText = Label("Rank", row.transform);
                row.IDText = Make("Name", row.transform).AddComponent<Text>();
                row.ScoreText = Label("Score", row.transform);
            }
            Btn("RankCloseBtn", rank.transform, () => rank.gameObject.SetActive(false));
            rank.gameObject.SetActive(false);
            return rank;
        }

        /// <summary>
        /// The in-run gallery: a picture with its piece covers, each with a glow (child 0) and an animator, kept active
        /// (Open plays the animators before it shows the panel); the panel holds the texts and the back button.
        /// </summary>
        private static void Gallery(Transform root)
        {
            // The panel is a child of the gallery, and the picture is the panel's sibling.
            InGameGalleryUI gallery = Make("InGameGallery", root).AddComponent<InGameGalleryUI>();
            Transform panel = (gallery.panel = Make("GalleryPanel", gallery.transform)).transform;
            gallery.backgroundImage = Make("GalleryPicture", gallery.transform).AddComponent<Image>();
            gallery.pieceImageCover = new Image[Pieces];
            for (int i = 0; i < Pieces; i++)
            {
                // The covers are named Cover0 to Cover7 under the picture. Each Glow is made right
                // after its cover and is that cover's only child.
                Image cover = gallery.pieceImageCover[i] = Make("Cover" + i, gallery.backgroundImage.transform).AddComponent<Image>();
                cover.gameObject.AddComponent<Animator>();
                Make("Glow", cover.transform);
            }
            // GalleryPieces gets the same covers array, so its text follows the covers.
            Label("GalleryPieces", panel).gameObject.AddComponent<GalleryPieces>().covers = gallery.pieceImageCover;
            gallery.ImageReward = Label("GalleryReward", panel);
            gallery.NotCompleted = Make("NotCompleted", panel);
            gallery.Completed = Make("Completed", panel);
            gallery.NotRewardGotPanel = Make("NotRewardGot", panel);
            gallery.RewardGotPanel = Make("RewardGot", panel);
            gallery.BackBtn = Btn("GalleryBackBtn", panel);
            // Only the panel is hidden; the gallery root, picture and covers stay active.
            panel.gameObject.SetActive(false);
        }

        /// <summary>The board reward: an opening effect, then the board's name and its model turning until OK.</summary>
        private static void Reward(Transform root)
        {
            InGameUIRewardCanvas reward = Make("RewardCanvas", root).AddComponent<InGameUIRewardCanvas>();
            GameObject effect = Make("RewardEffect", reward.transform);
            // The effect object is switched off before OpenEffect is added. The reward screen and
            // the whole canvas also start hidden.
            effect.AddComponent<OpenEffectClip>();
            effect.SetActive(false);
            reward.Effect = effect.AddComponent<OpenEffect>();
            reward.RewardScreen = Make("RewardScreen", reward.transform);
            reward.BoardNameTextMesh = Label("RewardBoard", reward.RewardScreen.transform);
            reward.OKButton = Btn("RewardOKBtn", reward.RewardScreen.transform);
            reward.BoardSpawnTransform = Make("BoardSpawn", reward.RewardScreen.transform).transform;
            reward.RewardScreen.SetActive(false);
            reward.gameObject.SetActive(false);
        }

        /// <summary>The pack offers that the result screen and the ads open; no promotion is shown from here.</summary>
        private static void Offers(Transform root)
        {
            // Three offer popups under one container, which is marked with IsMainUI false.
            ImagePopupContainer container = Make("ImagePopupContainer", root).AddComponent<ImagePopupContainer>();
            container.IsMainUI = false;
            container.MissionPackOfferPopup = Offer("MissionPackOffer", container.transform);
            container.DoubleCoinPackOfferPopup = Offer("DoubleCoinPackOffer", container.transform);
            container.RevivalPackOfferPopup = Offer("RevivalPackOffer", container.transform);
        }

        private static ImagePopup Offer(string name, Transform parent)
        {
            // Each offer gets close and buy buttons named after it, such as
            // "MissionPackOfferClose" and "MissionPackOfferBuy". It also gets plain Text for the
            // detail and price, and starts hidden.
            ImagePopup popup = Make(name, parent).AddComponent<ImagePopup>();
            popup.CloseButton = Btn(name + "Close", popup.transform);
            popup.ActionButton = Btn(name + "Buy", popup.transform);
            popup.detailText = Make(name + "Detail", popup.transform).AddComponent<Text>();
            popup.priceText = Make(name + "Price", popup.transform).AddComponent<Text>();
            popup.gameObject.SetActive(false);
            return popup;
        }

        /// <summary>An image with a caption, so the screen dump shows when it is up.</summary>
        private static Image Badge(string name, Transform parent, string caption)
        {
            // The caption is a child label named after the badge, such as "BestBadgeText".
            Image image = Make(name, parent).AddComponent<Image>();
            Label(name + "Text", image.transform, caption);
            return image;
        }
    }

    /// <summary>Draws the in-run gallery's picture as text: the pieces its covers leave open (# open, . covered).</summary>
    public class GalleryPieces : MonoBehaviour
    {
        /// <summary>
        /// The array is the same one that InGameGalleryUI holds, assigned in Gallery.
        /// </summary>
        public Image[] covers;

        void LateUpdate()
        {
            // Rebuilt each frame in LateUpdate, after that frame's Updates, from each cover's
            // alpha; only exactly 0 counts as open. With covers 0 and 3 cleared it reads
            // "#..#....". It needs a TextMeshProUGUI on the same object.
            GetComponent<TextMeshProUGUI>().text = new string(covers.Select(c => c.color.a == 0f ? '#' : '.').ToArray());
        }
    }
}
