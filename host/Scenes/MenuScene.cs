// The host's builder of the 'main_runtime' scene: the chapter carousel, navigation panel, lock buttons, hints, popup,
// coin display and settings, and the overlay roots that the other menu builders fill.
using System;
using System.Reflection;
using JsonFx.Json;
using MiveVex;
using MiveVex.Snippet;
using MiveVex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.SceneParts;

namespace Host
{
    /// <summary>
    /// These static fields are empty until Build assigns them. The other menu builders and
    /// MenuOverlays read them, so Build sets them before it calls MenuGallery, MenuShops, MenuBoxes
    /// and MenuStore at its end.
    /// </summary>
    public static class MenuScene
    {
        public static Transform Canvas, MainView, GalleryOverlay, BoardOverlay, CharacterOverlay, BoxOverlay, SettingOverlay, ShopOverlay, RankOverlay;
        public static MainUIController Controller;
        public static MainUITransition Transition;
        public static UIPopup Popup;
        public static TopStatus Status;
        public static StageLockContainer LockContainer;

        /// <summary>
        /// The order of steps matters here. The canvas, main view, transition and controller must
        /// exist before the overlays are made. The overlays and GalleryImageParent must exist
        /// before the sub-builders run, because those builders parent their objects under these
        /// roots.
        /// </summary>
        public static void Build()
        {
            Persistent.Ensure();
            GameObject ui = Make("MainUI", null);
            Animator animator = ui.AddComponent<Animator>();
            Transition = ui.AddComponent<MainUITransition>();
            // One Animator drives both MainUITransition and MenuOverlays, so the modes and
            // triggers set by the transition are what MenuOverlays reads each frame.
            Transition.mainAnimator = animator;
            MainUIController c = Controller = ui.AddComponent<MainUIController>();
            ui.AddComponent<MainUIInputManager>();
            MenuOverlays overlays = ui.AddComponent<MenuOverlays>();
            overlays.animator = animator;

            // The stage models: one prefab a chapter, spawnSpaceZ apart along z.
            Transform stages = Make("Stages", null).transform;
            c.spawnContainer = Make("StageContainer", stages).transform;
            c.spawnOrigin = Make("SpawnOrigin", stages).transform;
            // Stage models are spawned 10 units apart along z.
            c.spawnSpaceZ = 10f;
            c.stageAsset = StageAsset();
            // The models show in the main view only, as the overlays cover them.
            Clip(c.spawnContainer, t => MainView.gameObject.activeSelf && Mathf.Abs(t.localPosition.z + c.spawnContainer.localPosition.z) < 5f);

            Canvas = Make("Canvas", null).transform;
            c.BackImage = Make("Background", Canvas).AddComponent<Image>();
            // The stage clip predicate above already reads MainView. That works because the lambda
            // reads the static field each time it runs, and by then the field has been set here.
            MainView = Make("Main", Canvas).transform;
            Status = Make("TopStatus", Canvas).AddComponent<TopStatus>();
            Status.CoinText = Label("Coins", Status.transform);

            ScrollRectTransform titles = Make("Titles", MainView).AddComponent<ScrollRectTransform>();
            titles.SpawnOrigin = Rect("TitleOrigin", MainView);
            // This is the snap time in seconds; the lock container below uses the same 0.4.
            titles.SnapTime = 0.4f;
            titles.StageTitlePrefab = NewPrefab("Title");
            StageItemComp item = titles.StageTitlePrefab.AddComponent<StageItemComp>();
            item.CityNameText = Label("CityName", item.transform);
            item.DifficultyText = Label("Difficulty", item.transform);
            item.NewBadge = Make("NewBadge", item.transform);
            item.NewBadge.AddComponent<Image>();
            c.TitleTextContainer = titles;
            // Titles show only while their x offset from the carousel centre is under 270.
            Clip(titles.transform, InView(titles.transform));

            UIDotIndicator dots = c.DotIndicator = Make("Dots", MainView).AddComponent<UIDotIndicator>();
            dots.ownTransform = (RectTransform)dots.transform;
            // The dot strip is given a fixed 200 by 20 size.
            dots.ownTransform.sizeDelta = new Vector2(200, 20);
            dots.DotPrefab = NewPrefab("Dot");
            UIDotComponent dot = dots.DotPrefab.AddComponent<UIDotComponent>();
            dot.SpriteImage = dot.gameObject.AddComponent<Image>();

            Popup = Make("Popup", Canvas).AddComponent<UIPopup>();
            Popup.Panel = Make("PopupPanel", Popup.transform);
            Popup.MessageText = Label("PopupMessage", Popup.Panel.transform);
            Popup.Button1 = Btn("PopupButton1", Popup.Panel.transform, null);
            Label("PopupButton1Text", Popup.Button1.transform);
            Popup.Button2 = Btn("PopupButton2", Popup.Panel.transform, null);
            Label("PopupButton2Text", Popup.Button2.transform);
            // The popup panel starts hidden.
            Popup.Panel.SetActive(false);

            // One component is stored in three places: the static LockContainer, the controller's
            // LockContainer and the local lc.
            StageLockContainer lc = LockContainer = c.LockContainer = Make("LockContainer", MainView).AddComponent<StageLockContainer>();
            lc.MainUIController = c;
            lc.MainUITransition = Transition;
            lc.PopupObject = Popup;
            lc.SnapTime = 0.4f;
            // The unlock, free-play and play buttons all share one anchor point.
            lc.UnlockPoint = lc.FreePlayPoint = lc.PlayBtnPoint = Rect("LockPoint", MainView);
            lc.UnlockPrefab = NewPrefab("Unlock");
            StageUnlockButton unlock = lc.UnlockPrefab.AddComponent<StageUnlockButton>();
            // The cost label lives inside the unlock button, and a click on that button calls
            // UnlockPopup.
            unlock.CostText = Label("Cost", Btn("UnlockBtn", unlock.transform, unlock.UnlockPopup).transform);
            lc.FreePlayPrefab = NewPrefab("FreePlay");
            FreePlayAdButton freePlay = lc.FreePlayPrefab.AddComponent<FreePlayAdButton>();
            Btn("FreePlayBtn", freePlay.transform, freePlay.ShowAd);
            lc.PlayBtnPrefab = NewPrefab("Play");
            Btn("PlayBtn", lc.PlayBtnPrefab.transform, null);
            lc.CompletePrevChapterPrefab = NewPrefab("Locked");
            Label("LockedText", lc.CompletePrevChapterPrefab.transform, "LOCKED");
            Clip(lc.transform, InView(lc.transform));

            Btn("ArrowLeft", MainView, c.FocusLeft);
            Btn("ArrowRight", MainView, c.FocusRight);
            c.BoardShopBtn = Btn("BoardBtn", MainView, () => Transition.Switch(MainUITransition.BOARD));
            c.CharacterShopBtn = Btn("CharacterBtn", MainView, () => Transition.Switch(MainUITransition.CHARACTER));
            c.SettingBtn = Btn("SettingBtn", MainView, Transition.TriggerSettings);
            Btn("ShopBtn", MainView, Transition.TriggerShop);
            // RankOverlay is only assigned further down. This lambda reads it at click time and
            // searches inactive children too, then activates the overlay and fills it.
            Btn("RankBtn", MainView, () =>
            {
                Transition.Switch(MainUITransition.INFINITE_RANK);
                InfiniteRankOverlay rank = RankOverlay.GetComponentInChildren<InfiniteRankOverlay>(true);
                rank.gameObject.SetActive(true);
                rank.SetRankData();
            });
            // MenuOverlays shows or hides this badge each frame from the animator's IsInfiniteShow
            // flag.
            overlays.badge = Btn("InfiniteBadge", MainView, Transition.ClickInfiniteBadge).gameObject;

            c.NavBtn = Btn("NavBtn", MainView, null);
            Label("TotalProgress", c.NavBtn.transform);
            c.NavIcon = Make("NavIcon", c.NavBtn.transform).AddComponent<Image>();
            c.NavOffBtn = Btn("NavOffBtn", MainView, null);
            c.NavOffBtn.gameObject.SetActive(false);
            // The panel is 600 wide and starts at x=810.
            RectTransform panel = c.NavPanel = Rect("NavPanel", MainView);
            panel.sizeDelta = new Vector2(600, 1920);
            panel.anchoredPosition = new Vector2(810, 0);
            c.NavContainer = Make("NavList", panel).transform;
            // The predicate ignores the child, so the whole list is on or off together. At the
            // start x is 810, so every entry is hidden until the panel slides below 700.
            Clip(c.NavContainer, t => panel.anchoredPosition.x < 700f);
            c.NavigationBtnPrefab = NewPrefab("NavItem");
            NavBtn nav = c.NavigationBtnPrefab.AddComponent<NavBtn>();
            nav.ChapterBtn = Btn("ChapterBtn", nav.transform, null);
            nav.ButtonImg = nav.ChapterBtn.gameObject.AddComponent<Image>();
            nav.ChapterNameText = Label("Name", nav.transform);
            nav.ChapterIndexText = Label("Index", nav.transform);
            nav.TotalProgressText = Label("Total", nav.transform);
            nav.ProgressSlider = Make("Progress", nav.transform).AddComponent<Slider>();
            nav.ProgressSlider.handleRect = Rect("Handle", nav.ProgressSlider.transform);
            nav.LockIcon = Make("LockIcon", nav.transform).AddComponent<Image>();
            nav.ChapterIcon = Make("Icon", nav.transform).AddComponent<Image>();
            nav.chapterIcons = new Sprite[1];

            // Each hint is a hidden panel whose label text comes from the given key.
            c.GetAdsBoxPanel = Hint("AdBoxHint", "t045");
            c.OpenAdsBoxPanel = Hint("OpenBoxHint", "t046");
            c.FirstStartPanel = Hint("FirstStartHint", "t047");
            c.CharacterLvUp2Panel = Hint("LevelUpHint", "t049");
            c.NewBoardPanel = Hint("NewBoardHint", "t050");
            // The loading screen is created inactive.
            Make("LoadingScreen", Canvas).AddComponent<LoadingScreen>().gameObject.SetActive(false);

            // The overlays, shown one at a time by MenuOverlays; each has a way back.
            GalleryOverlay = Overlay("GalleryOverlay", Transition.BackToMain);
            BoardOverlay = Overlay("BoardOverlay", Transition.BackToMain);
            CharacterOverlay = Overlay("CharacterOverlay", Transition.BackToMain);
            BoxOverlay = Overlay("BoxOverlay", Transition.BackToMain);
            // Settings and shop use their own trigger as the way back. MenuOverlays flips a flag
            // on every trigger, so triggering again closes them.
            SettingOverlay = Overlay("SettingOverlay", Transition.TriggerSettings);
            ShopOverlay = Overlay("ShopOverlay", Transition.TriggerShop);
            RankOverlay = Overlay("RankOverlay", Transition.BackToMain);
            LevelScreens.Rank(RankOverlay);
            // The array is indexed by the state MenuOverlays computes, so its order must line up
            // with MainUITransition's values. A null slot, or a state past the end, falls back to
            // MainUITransition.MAIN.
            overlays.roots = new[] { MainView, null, GalleryOverlay, BoardOverlay, CharacterOverlay, null, BoxOverlay, SettingOverlay, ShopOverlay, RankOverlay };
            c.GalleryUI = GalleryOverlay.gameObject;
            // MenuGallery parents its picture slots here, which is why this must come before
            // MenuGallery.Build.
            c.GalleryImageParent = Make("GalleryImages", GalleryOverlay);

            MainSetting setting = SettingOverlay.gameObject.AddComponent<MainSetting>();
            Label("SettingTitle", SettingOverlay, key: "t024");
            setting.musicBtn = SoundButton("MusicBtn", "Music Btn Text", "t025");
            setting.sfxBtn = SoundButton("SFXBtn", "SFX Btn Text", "t026");
            SettingCheckbox box = Make("SettingCheckbox", SettingOverlay).AddComponent<SettingCheckbox>();
            box.toggle = box.gameObject.AddComponent<Toggle>();
            box.ToggleTarget = Make("Checkmark", box.transform).AddComponent<Image>();
            box.TextOnOff = Label("CheckboxText", box.transform, "OFF");
            box.OnText = "ON";
            box.OffText = "OFF";
            box.OnColor = Color.white;
            box.OffColor = Color.gray;
            // The listener ignores the new value and calls OnValueChanged, so the checkbox reads
            // the toggle state itself.
            box.toggle.onValueChanged.AddListener(on => box.OnValueChanged());
            // The toggle's own click, for `tap`.
            box.gameObject.AddComponent<Button>().onClick.AddListener(() => box.toggle.isOn = !box.toggle.isOn);

            // Each sub-builder relies on the roots and statics set above, and MenuBoxes looks up
            // components that MenuShops may have created, so this order is kept.
            MenuGallery.Build();
            MenuShops.Build();
            MenuBoxes.Build();
            MenuStore.Build();
        }

        public static GameObject Prefab(string path)
        {
            return null;
        }

        /// <summary>One stage a chapter of the bundled list, each with its model prefab and its own colours.</summary>
        private static UIStageAsset StageAsset()
        {
            // Chapters are sorted by their sorting order before stages are made, so stage i
            // follows that order rather than the file order.
            ChapterData data = JsonReader.Deserialize<ChapterData>(Resources.Load<TextAsset>("JSON/Gallery").text);
            data.SortBySortingOrder();
            UIStageAsset asset = ScriptableObject.CreateInstance<UIStageAsset>();
            asset.stages = new UIStageAsset.UIStage[data.chapterList.Count];
            for (int i = 0; i < asset.stages.Length; i++)
            {
                Chapter chapter = data.chapterList[i];
                // f rises from 1/count to 1. With 4 chapters and i=1, f=0.5: both gradient keys
                // become (0.5, 0.5, 0.5) and the fog is mid grey. An empty list makes zero stages,
                // and this line never runs.
                float f = (i + 1f) / asset.stages.Length;
                Gradient back = new Gradient();
                back.colorKeys = new[] { new GradientColorKey(new Color(f, 0.5f, 1f - f), 0f), new GradientColorKey(new Color(1f - f, f, 0.5f), 1f) };
                asset.stages[i] = new UIStageAsset.UIStage { name = chapter.chapterName, modelPrefab = StageModel(chapter), fogColor = new Color(f, f, f), backGradient = back };
            }
            return asset;
        }

        private static GameObject StageModel(Chapter chapter)
        {
            // Each model prefab is named after its chapter ID, for example Stage3.
            GameObject model = NewPrefab("Stage" + chapter.chapterID);
            Transform t = model.transform;
            StageObject stage = model.AddComponent<StageObject>();
            stage.id = chapter.chapterID;
            MeshRenderer fog = Make("Fog", t).AddComponent<MeshRenderer>();
            fog.sharedMaterial = new Material((Shader)null);
            stage.fogObjectRenderer = new[] { fog };
            stage.LockObject = Make("LockObject", t);
            stage.GalleryObject = Make("GalleryObject", t);
            stage.PlayObject = Make("PlayObject", t);
            LevelPlayBtn play = stage.PlayObject.AddComponent<LevelPlayBtn>();
            play.chapterID = chapter.chapterID;
            play.sceneName = new SceneField();
            // The non-public m_SceneName field is set through reflection, so every chapter's play
            // button gets the scene name "Arctic".
            typeof(SceneField).GetField("m_SceneName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(play.sceneName, "Arctic");
            stage.ProgressCompleteParticle = Make("CompleteParticle", t);
            stage.ProgressText = Make("ProgressText", t).AddComponent<TextMeshPro>();
            // The flag is nested under a FlagPole object rather than directly under the model.
            stage.ProgressFlag = Make("ProgressFlag", Make("FlagPole", t).transform);
            stage.ProgressFlagText = Make("Progress", t).AddComponent<TextMeshPro>();
            stage.Picture1 = Make("Picture1", t);
            stage.Picture2 = Make("Picture2", t);
            stage.Picture3 = Make("Picture3", t);
            stage.PictureProgressText = Make("Pictures", t).AddComponent<TextMeshPro>();
            stage.NewPictureIndicator = Make("NewPicture", t);
            return model;
        }

        private static TutorialPanelConnector Hint(string name, string key)
        {
            TutorialPanelConnector panel = Make(name, Canvas).AddComponent<TutorialPanelConnector>();
            // A Button is added on the panel's own object, so a tap anywhere on the hint reaches
            // InvisibleBtn.
            panel.InvisibleBtn = panel.gameObject.AddComponent<Button>();
            Label(name + "Text", panel.transform, key: key);
            panel.gameObject.SetActive(false);
            return panel;
        }

        /// <summary>
        /// The back button's name comes from replacing "Overlay", so "GalleryOverlay" gets a
        /// "GalleryBack" button inside its root.
        /// </summary>
        private static Transform Overlay(string name, UnityAction back)
        {
            Transform root = Make(name, Canvas).transform;
            Btn(name.Replace("Overlay", "Back"), root, back);
            return root;
        }

        /// <summary>
        /// Each sound button holds an image, a text label and a keyed caption whose name replaces
        /// "Btn", so "MusicBtn" gets "MusicLabel".
        /// </summary>
        private static GameObject SoundButton(string name, string textName, string key)
        {
            Button button = Btn(name, SettingOverlay, null);
            Make("Image", button.transform).AddComponent<Image>();
            Label(textName, button.transform);
            Label(name.Replace("Btn", "Label"), button.transform, key: key);
            return button.gameObject;
        }

        /// <summary>
        /// The container's x is added to the child's x. With the container at -1080, a child at
        /// 1080 gives 0 and is in view, while a child at 540 gives 540 and is not.
        /// </summary>
        private static Func<Transform, bool> InView(Transform container)
        {
            // A carousel item is in view when it sits within half a unit (540) of the centre.
            return t => Mathf.Abs(t.localPosition.x + container.localPosition.x) < 270f;
        }

        /// <summary>
        /// Each call adds a new MenuClip to the content's object.
        /// </summary>
        private static void Clip(Transform content, Func<Transform, bool> inView)
        {
            content.gameObject.AddComponent<MenuClip>().inView = inView;
        }
    }

    /// <summary>
    /// Plays the main animator's part: shows the overlay root that "Mode" and the shop and setting triggers select
    /// (the main view for the rest) and the infinite badge, and refreshes the coin display as a view appears (the
    /// clips' event).
    /// </summary>
    public class MenuOverlays : MonoBehaviour
    {
        public Animator animator;
        public Transform[] roots;
        public GameObject badge;
        private bool shop, setting;
        /// <summary>
        /// shown starts at -1, so the first frame with any other state shows a root and refreshes
        /// the coins.
        /// </summary>
        private int shown = -1;

        void Start()
        {
            // Each navigation entry is named after its chapter, so `tap` can tell them apart.
            foreach (NavBtn nav in MenuScene.Controller.NavContainer.GetComponentsInChildren<NavBtn>(true))
            {
                // An entry with no chapter is named NavBASECAMP.
                nav.ChapterBtn.gameObject.name = "Nav" + (nav.chapter == null ? "BASECAMP" : nav.chapter.chapterName);
            }
        }

        void LateUpdate()
        {
            // Each consumed trigger flips its flag, so the first ShopTrigger opens the shop and
            // the next closes it.
            shop ^= Consume("ShopTrigger");
            setting ^= Consume("SettingTrigger");
            // Shop wins over settings, and settings win over Mode. If settings are flagged while
            // the shop is open, they show once the shop closes.
            int state = shop ? MainUITransition.SHOP : setting ? MainUITransition.SETTING : animator.GetInteger("Mode");
            badge.SetActive(animator.GetBool("IsInfiniteShow"));
            if (state != shown)
            {
                // Exactly one root is activated; the others, except null slots, are deactivated.
                int mode = state < roots.Length && roots[state] != null ? state : MainUITransition.MAIN;
                for (int i = 0; i < roots.Length; i++)
                {
                    roots[i]?.gameObject.SetActive(i == mode);
                }
                shown = state;
                // The coin display is refreshed only when the shown state changes, not every
                // frame.
                MenuScene.Status.UpdateUI();
            }
        }

        /// <summary>
        /// The trigger is reset once it is read, so each firing counts once. If it were not reset,
        /// the XOR above would flip the flag on every frame.
        /// </summary>
        private bool Consume(string trigger)
        {
            bool set = animator.GetBool(trigger);
            if (set)
            {
                animator.ResetTrigger(trigger);
            }
            return set;
        }
    }

    /// <summary>
    /// Stands in for a viewport mask: only the children in view show and take taps.
    /// </summary>
    public class MenuClip : MonoBehaviour
    {
        public Func<Transform, bool> inView;

        /// <summary>
        /// Only direct children are tested. Every Graphic or Selectable below a child is switched
        /// with it, including inactive ones, and other behaviours are left alone.
        /// </summary>
        void LateUpdate()
        {
            foreach (Transform child in transform)
            {
                bool on = inView(child);
                foreach (Behaviour b in child.GetComponentsInChildren<Behaviour>(true))
                {
                    if (b is Graphic || b is Selectable)
                    {
                        b.enabled = on;
                    }
                }
            }
        }
    }
}
