/*
 * Builds a horizontally scrolling character shop from GameDataManager's character array, with a
 * level panel for the focused character. Awake spawns one scroll item per character, loads its UI
 * model, registers a focus point, sets each item's max-level animators and sizes the content.
 * Update maps the content's x offset to an index and calls RefreshUI only when that index changes;
 * RefreshUI switches which model dances, sets the SelectButton state and rebuilds the level panel
 * through RefreshCurrentSelectedCharacterLevel. Purchase, equip and level-up actions call
 * GameDataManager and refresh the panel in their callbacks, using currFocusedIndex as shared
 * state.
 */
using UnityEngine;
using TMPro;
using SimpleUI;
using SimpleUI.ScrollExtensions;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;
using MiveVex;
using UnityEngine.UI;
using System.Linq;

public class CharacterShop : MonoBehaviour
{
    public ScrollFocusController focusController;
    public GameObject ScrollBoardPrefab;

    public TextMeshProUGUI CharacterName;
    public RectTransform ContentContainer;

    public SelectButton SelectButton;

    public UIPopup PopupObject;

    /// <summary>
    /// Widgets of the level panel that RefreshCurrentSelectedCharacterLevel fills for the focused
    /// character.
    /// </summary>
    [Space, Header("Character Level")]
    public TextMeshProUGUI levelTitle;
    public Transform levelGuageParent;

    public Text healthTitle;
    public TextMeshProUGUI healthValue;

    public Text abilityTitle;
    public TextMeshProUGUI abilityValue;

    public Button lockBtn;

    public Button levelupBtn;
    public Color levelUpColorNormal;
    public Color levelUpColorMax;
    /// <summary>
    /// Caption of levelupBtn, looked up once at the end of Awake.
    /// </summary>
    TextMeshProUGUI levelupBtnText;

    public Button infoBtn;

    /// <summary>
    /// Normal is below maxLevel - 1, prevMax is exactly maxLevel - 1 and Max is maxLevel or higher.
    /// </summary>
    private enum CharacterLevelState
    {
        Normal, prevMax, Max,
    }

    /// <summary>
    /// Parallel arrays indexed by character position, each with characterLength entries.
    /// </summary>
    private UICharacterController[] uiCharacterItems;
    private UIItemEffector[] itemEffectors;
    private int characterLength = 0;

    private float itemRectWidth;
    /// <summary>
    /// Fixed scroll step; unlike BoardShop these are private, so the Inspector cannot change them.
    /// </summary>
    private float itemWidth = 300;    //container item size.x
    private float itemWidthHalf = 150;

    private int currFocusedIndex = 0;
    private CharacterData[] characterDatas;
    /// <summary>
    /// Last index Update refreshed; -1 forces a refresh on the first in-range frame.
    /// </summary>
    private int prevIndex = -1;

    void Awake()
    {
        prevIndex = -1;

        characterDatas = GameDataManager.Instance.characterArray;

        // With no character data the component removes itself; the return stops the rest of Awake
        // because Destroy is deferred.
        if (characterDatas == null)
        {
            Destroy(this);
            return;
        }

        characterLength = characterDatas.Length;
        uiCharacterItems = new UICharacterController[characterLength];
        itemEffectors = new UIItemEffector[characterLength];

        for (int i = 0; i < characterLength; i++)
        {
            var item = Instantiate(ScrollBoardPrefab, ContentContainer);

            var spawnObjectParent = item;

            // All items share one prefab, so only the first is measured.
            if (i == 0)
            {
                var rect = item.GetComponent<RectTransform>();
                itemRectWidth = rect.rect.width;
            }

            itemEffectors[i] = item.GetComponent<UIItemEffector>();
            spawnObjectParent = itemEffectors[i].Rotator.gameObject;

            var meshElement = item.GetComponent<SimpleUI.ThreeD.CanvasMeshElement>();
            var focusPoint = item.GetComponent<DynamicScrollPoint>();

            // uiPrefabPath is a Resources path; the model goes under the effector's Rotator.
            var prefab = Resources.Load(characterDatas[i].uiPrefabPath) as GameObject;
            var spawnedObject = Instantiate(prefab, spawnObjectParent.transform);

            var meshRenderers = spawnedObject.GetComponentsInChildren<MeshRenderer>();
            uiCharacterItems[i] = spawnedObject.GetComponent<UICharacterController>();

            meshElement.rendererToScale = meshRenderers;

            focusController.focusPoints.Add(focusPoint);

            // Effectors are turned off here, unlike BoardShop where they highlight and lock items;
            // focus is shown through SetDancing and SetIdle instead.
            itemEffectors[i].enabled = false;
        }

        // A second pass, run once every effector exists, shows or hides each item's MaxLv
        // animators from its stored level.
        for (int i = 0; i < characterLength; i++)
        {
            SetUICharacterByLevel(characterDatas[i], i);
        }

        // Requires at least one character; the first focus point becomes the controller's start.
        focusController.first = focusController.focusPoints[0];

        CalculateScrollWidth();

        // Paired with the RemoveListener call in OnDestroy.
        infoBtn.onClick.AddListener(OnClickCharacterInfo);
        // Cached here because the level panel rewrites this caption on every refresh.
        levelupBtnText = levelupBtn.GetComponentInChildren<TextMeshProUGUI>();
    }

    private void OnDestroy()
    {
        infoBtn.onClick.RemoveListener(OnClickCharacterInfo);
    }

    private void OnClickCharacterInfo()
    {
        // Shows the focused character's name and detail separated by a blank line.
        var info = new UIPopup.PopupInfo(string.Format("{0}\n\n{1}", characterDatas[currFocusedIndex].name, GameDataManager.Instance.characterArray[currFocusedIndex].detail), 
            LanguageManager.GetCurrentLanguageByCountryCode("t023"));

        PopupObject.ShowPopup(info);
    }

    void Update()
    {
        var posX = ContentContainer.anchoredPosition.x;

        if (posX > 0)
            return;
        if (posX < -(itemWidth * (characterLength - 1))) //item_rect.x
            return;

        posX = Mathf.Abs(posX);

        posX += itemWidthHalf;

        int result = (int)((posX) / (itemWidth));

        // RefreshUI runs only when the computed index changes. Example with itemWidth 300: x =
        // -400 gives 400 + 150 = 550, and 550 / 300 = 1.83 truncates to index 1.
        if (prevIndex != result)
        {
            RefreshUI(result);
            prevIndex = result;
        }
    }

    void CalculateScrollWidth()
    {
        HorizontalLayoutGroup layout = ContentContainer.GetComponent<HorizontalLayoutGroup>();

        int paddingLeft = layout.padding.left;
        int paddingRight = layout.padding.right;
        float space = layout.spacing;

        // Items plus both paddings plus one gap per neighbouring pair, as in BoardShop.
        float contentWidth = characterLength * itemRectWidth + (paddingLeft + paddingRight) + (space * (characterLength - 1));

        ContentContainer.sizeDelta = new Vector2(contentWidth, ContentContainer.sizeDelta.y);
    }

    /// <summary>
    /// Only scrolls; Update refreshes the panel once the position settles on the new index.
    /// </summary>
    public void SetCurrentIndex(int index)
    {
        focusController.MoveTo(focusController.focusPoints[index]);
    }

    private void RefreshUI(int index)
    {
        // The previously focused character returns to idle before the index moves.
        if (currFocusedIndex != index)
        {
            uiCharacterItems[currFocusedIndex].SetIdle();
            currFocusedIndex = index;
        }

        CharacterName.text = GameDataManager.Instance.characterArray[index].name;

        // The focused character plays its dancing state.
        uiCharacterItems[index].SetDancing();

        // equip 
        if (GameDataManager.Instance.userData.selectedCharacterIndex == index)
        {
            SelectButton.SetState(SelectButton.State.Equiped);
        }
        else if (GameDataManager.Instance.characterArray[index].isBuy)
        {
            SelectButton.SetState(SelectButton.State.Equip);
        }
        else
        {
            // Character data goes in the third parameter so SelectButton formats a character price
            // rather than a board price.
            SelectButton.SetState(SelectButton.State.Purchase, null, GameDataManager.Instance.characterArray[index]);
        }

        // Rebuilds the level panel for the newly focused character.
        RefreshCurrentSelectedCharacterLevel();
    }

    void SetUICharacterByLevel(CharacterData characterData, int index)
    {
        // Searches inactive children too, since the MaxLv objects may be hidden; matching is by
        // exact GameObject name.
        var maxAnims = itemEffectors[index].GetComponentsInChildren<Animator>(true).Where(obj => obj.name == "MaxLv");

        // Only a character at exactly maxLevel shows its MaxLv animators; every other level hides
        // them.
        if (characterData.level == CharacterData.maxLevel)
        {
            if (maxAnims != null)
                foreach (var maxAnim in maxAnims)
                    maxAnim.gameObject.SetActive(true);
        }
        else if (characterData.level == CharacterData.maxLevel - 1)
        {
            if (maxAnims != null)
                foreach (var maxAnim in maxAnims)
                    maxAnim.gameObject.SetActive(false);
        }
        else
        {
            if (maxAnims != null)
                foreach (var maxAnim in maxAnims)
                    maxAnim.gameObject.SetActive(false);
        }
    }

    void RefreshCurrentSelectedCharacterLevel()
    {
        var characterData = GameDataManager.Instance.characterArray[currFocusedIndex];

        // Bought characters show level, gauge and the level-up button; unbought ones show default
        // values and the lock button.
        if (characterData.isBuy)
        {
            // Displays ClampedLevel plus one, so a ClampedLevel of 0 reads LV.1.
            levelTitle.text = string.Format("LV.{0}", characterData.ClampedLevel + 1);
            SetUICharacterByLevel(characterData, currFocusedIndex);

            // Example, if maxLevel were 4: level 4 or more is Max, level 3 is prevMax, levels 0 to
            // 2 are Normal.
            var levelState = characterData.level >= CharacterData.maxLevel ?
                CharacterLevelState.Max :
                (characterData.level == CharacterData.maxLevel - 1 ? CharacterLevelState.prevMax : CharacterLevelState.Normal);

            // Colour for the next gauge segment: the normal colour at Normal, the max colour at
            // prevMax.
            Color levelUpColor = levelState == CharacterLevelState.Normal ? levelUpColorNormal : levelUpColorMax;

            int i = 0;
            // One gauge segment per child, in sibling order. Example at level 2 in Normal:
            // segments 0 to 2 opaque white, segment 3 in levelUpColor, the rest transparent; at
            // Max every segment takes the max colour.
            foreach (Transform segment in levelGuageParent)
            {
                var guageImg = segment.GetComponent<Image>();
                if (levelState == CharacterLevelState.Max)
                {
                    guageImg.color = levelUpColorMax.GetAlphaColor(1.0f);
                }
                else if (i <= characterData.level)
                {
                    guageImg.color = Color.white.GetAlphaColor(1.0f);
                }
                else if (i == characterData.level + 1)
                {
                    guageImg.color = levelUpColor.GetAlphaColor(1.0f);
                }
                else
                {
                    guageImg.color = Color.white.GetAlphaColor(0.0f);
                }

                i++;
            }

            healthTitle.text = LanguageManager.GetCurrentLanguageByCountryCode("t039");
            abilityTitle.text = characterData.AbilityTitle();

            if (levelState == CharacterLevelState.prevMax)
            {
                // Current and next-level values are joined by an inline sprite, with the next
                // value tinted by a rich-text colour tag.
                healthValue.text = $"{characterData.MaxHealthByCurrentLevel}<sprite=9><color={levelUpColorMax.ConvertColorToAlpha(1)}>{characterData.MaxHealthByNextLevel}";
                healthValue.color = Color.white;
                abilityValue.text = $"{characterData.MaxAbilityByCurrentLevel}<sprite=9><color={levelUpColorMax.ConvertColorToAlpha(1)}>{characterData.MaxAbilityByNextLevel}";
                abilityValue.color = Color.white;

                // Clearing before adding keeps exactly one OnLevelupClick handler however often
                // the panel is refreshed.
                levelupBtn.onClick.RemoveAllListeners();
                levelupBtn.onClick.AddListener(OnLevelupClick);
                levelupBtn.gameObject.SetActive(true);
                levelupBtn.image.color = levelUpColorMax;

                levelupBtnText.text = $"LEVEL UP!\n<sprite=6>{characterData.GetNeededMoney()}";
            }
            else if (levelState == CharacterLevelState.Max)
            {
                healthValue.text = $"{characterData.MaxHealthByCurrentLevel}";
                healthValue.color = levelUpColorMax;
                abilityValue.text = $"{characterData.MaxAbilityByCurrentLevel}";
                abilityValue.color = levelUpColorMax;
                // At Max the button stays visible, shows MAX! and has no click handler.
                levelupBtn.onClick.RemoveAllListeners();
                levelupBtn.gameObject.SetActive(true);
                levelupBtn.image.color = levelUpColorMax;

                levelupBtnText.text = "MAX!";
            }
            else
            {
                healthValue.text = $"{characterData.MaxHealthByCurrentLevel}<sprite=8><color={levelUpColorNormal.ConvertColorToAlpha(1)}>{characterData.MaxHealthByNextLevel}";
                healthValue.color = Color.white;
                abilityValue.text = $"{characterData.MaxAbilityByCurrentLevel}<sprite=8><color={levelUpColorNormal.ConvertColorToAlpha(1)}>{characterData.MaxAbilityByNextLevel}";
                abilityValue.color = Color.white;

                levelupBtn.onClick.RemoveAllListeners();
                levelupBtn.onClick.AddListener(OnLevelupClick);
                levelupBtn.image.color = levelUpColorNormal;
                levelupBtn.gameObject.SetActive(true);

                levelupBtnText.text = $"LEVEL UP!\n<sprite=5>{characterData.GetNeededMoney()}";
            }

            // The lock button shows only for unbought characters.
            lockBtn.gameObject.SetActive(false);
        }
        else
        {
            levelTitle.text = "LOCKED";
            healthTitle.text = LanguageManager.GetCurrentLanguageByCountryCode("t039");
            healthValue.text = characterData.HealthDefaultValue.ToString();
            healthValue.color = levelUpColorNormal;

            abilityTitle.text = characterData.AbilityTitle();
            abilityValue.text = characterData.AbilityDefaultValue.ToString();
            abilityValue.color = levelUpColorNormal;

            lockBtn.gameObject.SetActive(true);
            levelupBtn.gameObject.SetActive(false);

            // Locked characters light only the first gauge segment, in the normal colour.
            int i = 0;
            foreach (Transform segment in levelGuageParent)
            {
                var guageImg = segment.GetComponent<Image>();
                if (i == 0)
                {
                    guageImg.color = levelUpColorNormal.GetAlphaColor(1.0f);
                }
                else
                {
                    guageImg.color = Color.white.GetAlphaColor(0.0f);
                }

                i++;
            }
        }
    }

    public void OnLevelupClick()
    {
        // Removing the handler first makes further taps do nothing until either callback refreshes
        // the panel, which adds it back unless the character is at Max.
        levelupBtn.onClick.RemoveAllListeners();

        var characterData = GameDataManager.Instance.characterArray[currFocusedIndex];

        GameDataManager.Instance.CharacterLevelUp(characterData, () =>
        {
            SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.LevelUP);

            var info = new UIPopup.PopupInfo($"Level Up success!", LanguageManager.GetCurrentLanguageByCountryCode("t023"));
            PopupObject.ShowPopup(info);
            RefreshCurrentSelectedCharacterLevel();

            // Sends characterData.level as read at this point, after the level-up call reported
            // success.
            EventLogManager.SendEventLog("levelup_" + characterData.name, "to", characterData.level.ToString());
        }, 
        (failReason) =>
        {
            // failReason goes to the language lookup as both of its arguments.
            var info = new UIPopup.PopupInfo($"Level Up fail!\n\n{LanguageManager.GetCurrentLanguageByCountryCode(failReason, failReason)}", LanguageManager.GetCurrentLanguageByCountryCode("t023"));
            PopupObject.ShowPopup(info);
            RefreshCurrentSelectedCharacterLevel();
        });
    }

    public void OnPurchase()
    {
        // Any buy type other than COIN is checked against totalJewel.
        if (characterDatas[currFocusedIndex].buyType == CharacterData.BuyType.COIN)
        {
            if (GameDataManager.Instance.totalCoin >= characterDatas[currFocusedIndex].price)
            {
                var info = new UIPopup.PopupInfo(characterDatas[currFocusedIndex].name,
                    LanguageManager.GetCurrentLanguageByCountryCode("t023"), 
                    null, LanguageManager.GetCurrentLanguageByCountryCode("t022"),
                    () =>
                    {
                        // The callback reads currFocusedIndex when the confirm button runs, not
                        // when the popup opened.
                        TryPurchaseCharacter(currFocusedIndex);
                    });

                PopupObject.ShowPopup(info);
            }
            else
            {
                var info = new UIPopup.PopupInfo(LanguageManager.GetCurrentLanguageByCountryCode("t029"), "OK");
                PopupObject.ShowPopup(info);
            }
        }
        else
        {
            if (GameDataManager.Instance.totalJewel >= characterDatas[currFocusedIndex].price)
            {
                var info = new UIPopup.PopupInfo(characterDatas[currFocusedIndex].name,
                    LanguageManager.GetCurrentLanguageByCountryCode("t023"), 
                    null, LanguageManager.GetCurrentLanguageByCountryCode("t022"),
                    () =>
                    {
                        TryPurchaseCharacter(currFocusedIndex);
                    });

                PopupObject.ShowPopup(info);
            }
            else
            {
                var info = new UIPopup.PopupInfo(LanguageManager.GetCurrentLanguageByCountryCode("t030"), "OK");
                PopupObject.ShowPopup(info);
            }
        }
    }

    void TryPurchaseCharacter(int index)
    {
        // The loading screen covers the request and is hidden in both callbacks.
        Singleton<LoadingScreen>.Instance.Show();

        GameDataManager.Instance.BuyCharacter(currFocusedIndex, () =>
        {
            Debug.Log("buy character success");

            // RefreshUI updates the button and rebuilds the level panel, which now takes the
            // bought branch.
            RefreshUI(currFocusedIndex);
            Singleton<LoadingScreen>.Instance.Hide();
        }, () =>
        {
            var info = new UIPopup.PopupInfo($"Failed", "OK");
            PopupObject.ShowPopup(info);
            Singleton<LoadingScreen>.Instance.Hide();
        });
    }

    public GameObject GetCharacterObject(int index)
    {
        return uiCharacterItems[index].gameObject;
    }

    public string GetCharacterName(int index)
    {
        return characterDatas[index].name;
    }

    public void OnEquip()
    {
        GameDataManager.Instance.EquipCharacter(currFocusedIndex);

        // Refreshing switches the button to Equiped, since RefreshUI compares against the user's
        // selected character index.
        RefreshUI(currFocusedIndex);
    }
}
