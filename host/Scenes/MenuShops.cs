// The host's builder of the board and character overlays of main_runtime (the shops, the menu's board and
// character buttons, the test coin button) and of the board and character prefabs that the data files name.
using System;
using JsonFx.Json;
using SimpleUI.ScrollExtensions;
using SimpleUI.ThreeD;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.SceneParts;

namespace Host
{
    /// <summary>
    /// Build wires components onto objects that MenuScene already holds (the two overlays, Popup,
    /// Controller's shop buttons and Status), so those must exist before it runs; Boards and
    /// Characters keep the two shops it adds and stay null until then.
    /// </summary>
    public static class MenuShops
    {
        public static BoardShop Boards;
        public static CharacterShop Characters;

        public static void Build()
        {
            Transform overlay = MenuScene.BoardOverlay;
            // The shop is added before its fields are filled, so itemWidth still holds the
            // component's own default when it is read as the scroll step and the item width.
            BoardShop boards = Boards = overlay.gameObject.AddComponent<BoardShop>();
            // The item width doubles as the clip step, so the content shows one item for each item
            // width it has scrolled.
            boards.focusController = Scroll("Board", overlay, boards.itemWidth, out boards.ContentContainer);
            boards.ScrollBoardPrefab = Item("BoardItem", boards.itemWidth);
            // Item already added this UIItemEffector through Effector, so GetComponent finds it
            // rather than returning null.
            UIItemEffector item = boards.ScrollBoardPrefab.GetComponent<UIItemEffector>();
            item.AbilityName = Make("AbilityName", item.transform).AddComponent<Text>();
            item.AbilityValue = Label("AbilityValue", item.transform);
            boards.IndexText = Label("BoardIndex", overlay);
            boards.BoardName = Label("BoardName", overlay);
            boards.SelectButton = Select("Board", overlay, boards.OnPurchase, boards.OnEquip);
            boards.PopupObject = MenuScene.Popup;

            overlay = MenuScene.CharacterOverlay;
            CharacterShop shop = Characters = overlay.gameObject.AddComponent<CharacterShop>();
            // The characters use one fixed width of 300 for both the clip step and the item, and
            // the two must match for the focused item to be the one that shows.
            shop.focusController = Scroll("Character", overlay, 300f, out shop.ContentContainer);
            shop.ScrollBoardPrefab = Item("CharacterItem", 300f);
            GameObject maxLevel = Make("MaxLv", shop.ScrollBoardPrefab.transform);
            maxLevel.AddComponent<Animator>();
            // The max-level marker starts hidden on the prefab.
            maxLevel.SetActive(false);
            shop.CharacterName = Label("CharacterName", overlay);
            shop.SelectButton = Select("Character", overlay, shop.OnPurchase, shop.OnEquip);
            shop.PopupObject = MenuScene.Popup;
            shop.levelTitle = Label("CharacterLevel", overlay);
            shop.levelGuageParent = Make("LevelGauge", overlay).transform;
            // The loop runs while i <= maxLevel, which makes maxLevel + 1 gauge images, Gauge0
            // through Gauge{maxLevel}.
            for (int i = 0; i <= CharacterData.maxLevel; i++)
            {
                Make("Gauge" + i, shop.levelGuageParent).AddComponent<Image>();
            }
            shop.healthTitle = Make("HealthTitle", overlay).AddComponent<Text>();
            shop.healthValue = Label("HealthValue", overlay);
            shop.abilityTitle = Make("AbilityTitle", overlay).AddComponent<Text>();
            shop.abilityValue = Label("AbilityValue", overlay);
            // With a null click, Btn adds no listener, so these buttons do nothing when clicked
            // unless something else adds a listener.
            shop.lockBtn = Btn("CharacterLock", overlay, null);
            shop.levelupBtn = Btn("LevelUpBtn", overlay, null);
            shop.levelupBtn.gameObject.AddComponent<Image>();
            Label("LevelUpText", shop.levelupBtn.transform);
            shop.levelUpColorNormal = Color.green;
            shop.levelUpColorMax = Color.yellow;
            shop.infoBtn = Btn("CharacterInfo", overlay, null);

            // The menu's board button shows a copy of the equipped board from the shop.
            MainBoardBtn board = MenuScene.Controller.BoardShopBtn.gameObject.AddComponent<MainBoardBtn>();
            board.BoardsOverlay = boards;
            board.ItemEffector = Effector(board.gameObject);
            board.ModelViewer = board.gameObject.AddComponent<CanvasMeshElement>();
            board.ModelContainer = Make("BoardModelContainer", board.transform).transform;

            MainCharacterBtn character = MenuScene.Controller.CharacterShopBtn.gameObject.AddComponent<MainCharacterBtn>();
            // There is one sprite for each entry of JSON/Character, in the file's order; each
            // sprite is new and empty and carries only the character's name.
            character.characterBtnSprites = Array.ConvertAll(Load<CharacterData>("JSON/Character"), d => new Sprite { name = d.name });
            character.characterBtnImage = character.gameObject.AddComponent<Image>();
            character.levelText = Label("CharacterBtnLevel", character.transform);
            character.levelupImage = Make("LevelUpBadge", character.transform).AddComponent<Image>();
            Label("LevelUpBadgeText", character.levelupImage.transform, "LEVEL UP!");

            // The test coin button, beside the coin display in every view.
            GetCoinButton coin = Make("TestCoin", MenuScene.Status.transform).AddComponent<GetCoinButton>();
            coin.TopStatusUI = MenuScene.Status;
            coin.WaitButton = Make("CoinWait", coin.transform);
            coin.WaitProgressImage = coin.WaitButton.AddComponent<Image>();
            coin.WaitCoinText = Label("WaitCoin", coin.WaitButton.transform);
            coin.WaitTimeText = Label("WaitTime", coin.WaitButton.transform);
            // Only the reward button calls GetCoin; the wait button is a plain object with an
            // image and texts.
            Button get = Btn("GetCoin", coin.transform, coin.GetCoin);
            coin.RewardButton = get.gameObject;
            coin.RewardCoinText = Label("RewardCoin", get.transform);
        }

        /// <summary>The board and character prefabs that the data files name, or null.</summary>
        public static GameObject Prefab(string path)
        {
            // Both data files are loaded and parsed on each call.
            BoardData board = Array.Find(Load<BoardData>("JSON/Board"), b => b.prefabPath == path);
            // A character matches on either of its two paths.
            CharacterData character = Array.Find(Load<CharacterData>("JSON/Character"), d => d.prefabPath == path || d.uiPrefabPath == path);
            if (board == null && character == null)
            {
                return null;
            }
            // The prefab's name is the part after the last '/', so "a/b/Red" gives "Red"; a path
            // with no '/' gives LastIndexOf -1, and Substring(0) keeps the whole path.
            GameObject model = Engine.NewPrefab(path.Substring(path.LastIndexOf('/') + 1));
            MeshRenderer body = Mesh("Body", model.transform);
            // When a path names both a board and a character, the character branch runs and no
            // Board is added.
            if (character != null)
            {
                // The rider's body animator (SnowBoardPlayer.CharacterBody), or the shop's dancing character.
                Animator animator = model.AddComponent<Animator>();
                // Only the UI path gets a UICharacterController that drives the animator; the
                // plain prefabPath gets just the animator.
                if (path == character.uiPrefabPath)
                {
                    model.AddComponent<UICharacterController>().uiCharacterAnimator = animator;
                }
                return model;
            }
            // Reaching here means character is null, so board cannot be null.
            Board b = model.AddComponent<Board>();
            b.index = board.index;
            b.Name = board.name;
            b.BoardRenderer = body;
            b.BoardColorRenderer = new Renderer[] { Mesh("Color", model.transform) };
            b.ParticleObject = Make("Particle", model.transform);
            // Stands in for the board's look, so that `screen` tells which board is shown.
            Make("BoardModel", model.transform).AddComponent<TextMeshPro>().text = board.name;
            return model;
        }

        /// <summary>
        /// The path is a Resources path with no extension, and the asset's text must hold a JSON
        /// array of T.
        /// </summary>
        private static T[] Load<T>(string path)
        {
            return JsonReader.Deserialize<T[]>(Resources.Load<TextAsset>(path).text);
        }

        /// <summary>A scroll view whose content shows only the item in focus (one step wide).</summary>
        private static ScrollFocusController Scroll(string name, Transform overlay, float step, out RectTransform content)
        {
            // Named parts follow the prefix: "Board" gives BoardScroll with its child
            // BoardContent.
            ScrollFocusController focus = Make(name + "Scroll", overlay).AddComponent<ScrollFocusController>();
            GameObject go = Make(name + "Content", focus.transform);
            go.AddComponent<HorizontalLayoutGroup>();
            content = (RectTransform)go.transform;
            // The clip reads the content's own anchored position, so it must sit on the content
            // itself and not on the scroll object.
            go.AddComponent<MenuShopClip>().step = step;
            return focus;
        }

        private static GameObject Item(string name, float width)
        {
            // The prefab has a RectTransform, which lets the next line cast its transform and set
            // the size.
            GameObject item = NewPrefab(name);
            ((RectTransform)item.transform).sizeDelta = new Vector2(width, 400f);
            // The effector's Rotator is a child of the item, not the item itself.
            Effector(item).Rotator = Make("Rotator", item.transform).transform;
            item.AddComponent<CanvasMeshElement>();
            item.AddComponent<DynamicScrollPoint>();
            return item;
        }

        private static UIItemEffector Effector(GameObject go)
        {
            UIItemEffector effector = go.AddComponent<UIItemEffector>();
            effector.ActivatedColors = new Gradient();
            effector.LockedColor = Color.gray;
            return effector;
        }

        /// <summary>The purchase, equip and equipped buttons in the SelectButton's order; the purchase one shows the cost.</summary>
        private static SelectButton Select(string name, Transform overlay, UnityAction purchase, UnityAction equip)
        {
            SelectButton select = Make(name + "Select", overlay).AddComponent<SelectButton>();
            Button buy = Btn(name + "Buy", select.transform, purchase);
            select.CostText = Label(name + "Cost", buy.transform);
            // The order of Buttons is buy, equip, then equipped, and the equipped button gets no
            // click.
            select.Buttons = new[] { buy.gameObject, Btn(name + "Equip", select.transform, equip).gameObject, Btn(name + "Equiped", select.transform, null).gameObject };
            return select;
        }

        private static MeshRenderer Mesh(string name, Transform parent)
        {
            MeshRenderer renderer = Make(name, parent).AddComponent<MeshRenderer>();
            // Each renderer gets its own new material, made with a null shader.
            renderer.sharedMaterial = new Material((Shader)null);
            return renderer;
        }
    }

    /// <summary>
    /// Stands in for a shop's viewport mask: only the item in focus shows (each item is one step along).
    /// </summary>
    public class MenuShopClip : MonoBehaviour
    {
        /// <summary>
        /// The width of one item, in the same units as the content's anchored x.
        /// </summary>
        public float step;

        /// <summary>
        /// Visibility is recomputed from the content's current position in every frame.
        /// </summary>
        void LateUpdate()
        {
            float x = ((RectTransform)transform).anchoredPosition.x;
            foreach (Transform item in transform)
            {
                // An item shows when its offset lies within half a step of the focus. With step
                // 300 and x -310, item 1 gives |300 - 310| = 10 < 150 and shows, while item 0
                // gives 310 and hides.
                item.gameObject.SetActive(Mathf.Abs(item.GetSiblingIndex() * step + x) < step / 2f);
            }
        }
    }
}
