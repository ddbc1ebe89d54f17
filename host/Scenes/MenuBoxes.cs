// The host's builder of the ad box display and overlay and the ad balloon of main_runtime (the free-play button is on
// MenuScene's lock-container prefab).
using SimpleUI.ThreeD;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneParts;

namespace Host
{
    public static class MenuBoxes
    {
        public static void Build()
        {
            // One model prefab is made for each tier index 0 to 3, and the same array is handed to
            // both displays below, so the button and the overlay show the same four prefabs.
            GameObject[] boxes = new GameObject[4];
            for (int i = 0; i < boxes.Length; i++)
            {
                boxes[i] = BoxModel(i);
            }

            // The main view's box button counts the current box down and opens the box overlay.
            BoxOpenButton button = Btn("BoxBtn", MenuScene.MainView, MenuScene.Transition.TriggerBox).gameObject.AddComponent<BoxOpenButton>();
            // Display gives the button its own viewer, model container and time label, while the
            // box prefabs are shared with the overlay.
            Display(button, boxes, "BoxBtnTime");
            button.ProgressImage = Make("BoxProgress", button.transform).AddComponent<Image>();
            button.BadgeImage = Make("BoxBadge", button.transform).AddComponent<Image>();

            // The chained assignment stores the overlay on the transition as well as in o, so the
            // transition and this builder refer to the same component.
            BoxOpenOverlay o = MenuScene.Transition.boxOpenOverlay = Make("BoxOpen", MenuScene.BoxOverlay).AddComponent<BoxOpenOverlay>();
            Display(o, boxes, "BoxTime");
            o.TitleText = Label("BoxTitle", o.transform);
            o.UITransition = MenuScene.Transition;
            o.PopupObject = MenuScene.Popup;
            // Tapping the box model opens it.
            Btn("OpenBoxBtn", o.ModelViewer.transform, o.OnBoxOpenClick);
            o.AdBtn = Btn("AdBtn", o.transform, o.ShowAd).gameObject;
            o.DeleteBtn = Btn("DeleteBtn", o.transform, o.Delete).gameObject;
            // These two arrays are parallel: tier i's button goes in BoxBtns[i] and its model
            // holder goes in BoxesModelContainer[i].
            o.BoxBtns = new Button[4];
            o.BoxesModelContainer = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                Button tier = o.BoxBtns[i] = Btn("BoxTier" + i, o.transform, null);
                Make("Down Img", tier.transform).AddComponent<Image>();
                Label("TierTime" + i, Make("Time bobble", tier.transform).transform);
                Make("Complete Img", tier.transform).AddComponent<Image>();
                // Each tier's model container gets an "Icon" child, so the container is never
                // empty.
                o.BoxesModelContainer[i] = Make("TierModel", tier.transform).transform;
                Make("Icon", o.BoxesModelContainer[i]);
            }

            // The prize shown after opening, with its OK button.
            o.OKBtnPanel = Make("RewardPanel", o.transform);
            Make("RewardAbility", o.OKBtnPanel.transform).AddComponent<Text>();
            o.OKButton = Btn("RewardOK", o.OKBtnPanel.transform, null).gameObject;
            o.GoldPrefab = Prize("Gold");
            o.GemPrefab = Prize("Gem");
            o.ItemEffector = Make("RewardEffector", o.transform).AddComponent<UIItemEffector>();
            o.ItemEffector.ActivatedColors = new Gradient();
            // MenuScene.Build runs MenuShops.Build before this builder, so these lookups find
            // whatever shop components already exist by then.
            o.BoardsOverlay = Object.FindObjectOfType<BoardShop>();
            o.CharactersOverlay = Object.FindObjectOfType<CharacterShop>();
            o.EffectObj = Make("OpenEffect", o.transform).AddComponent<OpenEffect>();
            o.EffectObj.gameObject.AddComponent<OpenEffectClip>(); // MenuGallery's stand-in for the clip
            // The effect starts inactive. Activating it later runs OpenEffectClip.OnEnable, which
            // calls OnCoveredLight half a second afterwards.
            o.EffectObj.gameObject.SetActive(false);

            // The odds of each tier.
            o.InfoBtn = Btn("BoxInfoBtn", o.transform, null);
            o.InfoPanel = Make("BoxInfo", o.transform);
            o.ExitInfoBtn = Btn("BoxInfoExit", o.InfoPanel.transform, null);
            // Here n runs from 1 to 4, while the tier buttons above use indices 0 to 3. Each tier
            // gets three rows, with Board rows showing only a percent, which makes 4 × (2+2+1) =
            // 20 labels.
            for (int n = 1; n <= 4; n++)
            {
                foreach (string kind in new[] { "Coin", "Jewel", "Board" })
                {
                    Transform row = Make("Box" + n + kind, o.InfoPanel.transform).transform;
                    foreach (string stat in kind == "Board" ? new[] { "Percent" } : new[] { "Count", "Percent" })
                    {
                        // The field is looked up by its built name. For n=2, kind "Coin" and stat
                        // "Count" that is the public field box2CoinCount. If no such field exists,
                        // GetField returns null and SetValue throws.
                        typeof(BoxOpenOverlay).GetField("box" + n + kind + stat).SetValue(o, Label("Box" + n + kind + stat, row));
                    }
                }
            }

            // The balloon manager sits under the main view, so it is shown and hidden along with
            // that view.
            AdBalloonManager balloons = Make("AdBalloons", MenuScene.MainView).AddComponent<AdBalloonManager>();
            balloons.btn = Balloon("AdBalloon", balloons.transform, "AD");
            balloons.noAdsBtn = Balloon("NoAdsBalloon", balloons.transform, "NO ADS");
        }

        /// <summary>
        /// Both the box button and the box overlay go through this method, so each gets a viewer, a
        /// model container nested inside that viewer, and a time label named by timeName.
        /// </summary>
        private static void Display(ADBoxDisplay display, GameObject[] boxes, string timeName)
        {
            display.BoxPrefabs = boxes;
            display.ModelViewer = Make("BoxViewer", display.transform).AddComponent<CanvasMeshElement>();
            display.ModelContainer = Make("BoxModel", display.ModelViewer.transform).transform;
            display.TimeText = Label(timeName, display.transform);
        }

        /// <summary>A tier's box model: its animator, a mesh to scale, the glow of a ready box and the light of opening.</summary>
        private static GameObject BoxModel(int type)
        {
            AdboxContainer box = Engine.NewPrefab("AdBox" + type).AddComponent<AdboxContainer>();
            box.BoxAnimator = box.gameObject.AddComponent<Animator>();
            box.UIRendererForScaling = Make("Mesh", box.transform).AddComponent<MeshRenderer>();
            box.CompletedFX = new[] { Make("Glow", box.transform) };
            box.OpeningFX = new[] { Make("Light", box.transform) };
            return box.gameObject;
        }

        private static GameObject Prize(string name)
        {
            // Gold and gem prizes are bare prefabs with only a MeshRenderer added.
            GameObject prize = Engine.NewPrefab(name);
            prize.AddComponent<MeshRenderer>();
            return prize;
        }

        /// <summary>
        /// Each balloon gets a BoxCollider and a text label before its AdBalloonBtn component is
        /// added and returned.
        /// </summary>
        private static AdBalloonBtn Balloon(string name, Transform parent, string text)
        {
            GameObject balloon = Make(name, parent);
            balloon.AddComponent<BoxCollider>();
            Label(name + "Text", balloon.transform, text);
            return balloon.AddComponent<AdBalloonBtn>();
        }
    }
}
