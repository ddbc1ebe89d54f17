/*
 * Drives the ad-box screen: four box slots, a selected box whose model is shown, its countdown,
 * and the reward reveal. OnEnable and each slot click rebuild the slots from GameDataManager,
 * while Update refreshes every slot's timer or completion badge each frame. Opening runs a chain
 * of callbacks: the box's opening animation, then EffectObj, then GameDataManager.OpenAdBox, whose
 * reward ShowReward instantiates and spins until OK reselects a box. Switch sets the model
 * position and which buttons show for each Progress state. A rewarded ad can shorten the current
 * box's wait, after which CheckBoxIsFinished may complete it.
 */
using Facebook.Unity;
using MiveVex;
using MoreMountains.Tools;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class BoxOpenOverlay : ADBoxDisplay
{
    public TextMeshProUGUI TitleText;
    public GameObject DeleteBtn;
    public GameObject AdBtn;
    public UIPopup PopupObject;
    public OpenEffect EffectObj;
    public MainUITransition UITransition;
    public UIItemEffector ItemEffector;
    public GameObject GoldPrefab;
    public GameObject GemPrefab;
    public BoardShop BoardsOverlay;
    public CharacterShop CharactersOverlay;
    public GameObject OKBtnPanel;
    public GameObject OKButton;


    /// <summary>
    /// Both arrays are indexed by AdBox type value 0 to 3, so each needs at least four entries;
    /// each button needs "Down Img", "Time bobble" and "Complete Img" children, and each container
    /// needs a first child holding the box model.
    /// </summary>
    public Button[] BoxBtns;
    public Transform[] BoxesModelContainer;

    [Space(10)]
    [Header("Info Panel")]
    public Button InfoBtn;
    public GameObject InfoPanel;
    public Button ExitInfoBtn;
    public TextMeshProUGUI box1CoinCount;
    public TextMeshProUGUI box1CoinPercent;
    public TextMeshProUGUI box1JewelCount;
    public TextMeshProUGUI box1JewelPercent;
    public TextMeshProUGUI box1BoardPercent;

    [Space(10)]
    public TextMeshProUGUI box2CoinCount;
    public TextMeshProUGUI box2CoinPercent;
    public TextMeshProUGUI box2JewelCount;
    public TextMeshProUGUI box2JewelPercent;
    public TextMeshProUGUI box2BoardPercent;

    [Space(10)]
    public TextMeshProUGUI box3CoinCount;
    public TextMeshProUGUI box3CoinPercent;
    public TextMeshProUGUI box3JewelCount;
    public TextMeshProUGUI box3JewelPercent;
    public TextMeshProUGUI box3BoardPercent;

    [Space(10)]
    public TextMeshProUGUI box4CoinCount;
    public TextMeshProUGUI box4CoinPercent;
    public TextMeshProUGUI box4JewelCount;
    public TextMeshProUGUI box4JewelPercent;
    public TextMeshProUGUI box4BoardPercent;

    protected override void Awake()
    {
        base.Awake();

        // The OK controls stay hidden until ShowReward reveals a prize.
        OKBtnPanel.SetActive(false);
        OKButton.SetActive(false);

        ItemEffector.enabled = false;

        //UI Information Panel
        InfoPanel.SetActive(false);
        InfoBtn.gameObject.SetActive(true);
        // These listeners only toggle InfoPanel; OnDestroy removes them again.
        InfoBtn.onClick.AddListener(delegate () {
            InfoPanel.SetActive(true);
        });
        ExitInfoBtn.onClick.AddListener(delegate ()
        {
            InfoPanel.SetActive(false);
        });
    }

    /// <summary>
    /// Set by ShowReward and cleared by the OK button; while true, Update turns the model container
    /// one degree per frame.
    /// </summary>
    bool isModelRotating = false;

    private void OnDestroy()
    {
        InfoBtn.onClick.RemoveAllListeners();
        ExitInfoBtn.onClick.RemoveAllListeners();
    }

    protected override void OnEnable()
    {
        
        base.OnEnable();

        // Slots and info text are rebuilt on every enable, so data changed while the overlay was
        // hidden shows up.
        CreateBoxes();

        InitInfo();
    }

    void InitInfo()
    {
        // Each range is shown as "min~max" from GlobalProperties, e.g. min 10 and max 50 give
        // "10~50"; missing keys give 0, except coin percentages, which default to 100.
        this.box1CoinCount.text = string.Format("{0}~{1}", GlobalProperties.GetInt("box1CoinMin", 0), GlobalProperties.GetInt("box1CoinMax", 0));
        this.box1CoinPercent.text = string.Format("{0}%", GlobalProperties.GetInt("percentOf5minAdboxToCoin", 100));

        // Box 1 has no jewel range, so its whole jewel row (the count text's parent) is hidden,
        // though its percent text is still filled.
        this.box1JewelCount.transform.parent.gameObject.SetActive(false);
        this.box1JewelPercent.text = string.Format("{0}%", GlobalProperties.GetInt("percentOf5minAdboxToJewel", 0));
        this.box1BoardPercent.text = string.Format("{0}%", GlobalProperties.GetInt("percentOf5minAdboxToBoard", 0));

        this.box2CoinCount.text = string.Format("{0}~{1}", GlobalProperties.GetInt("box2CoinMin", 0), GlobalProperties.GetInt("box2CoinMax", 0));
        this.box2CoinPercent.text = string.Format("{0}%", GlobalProperties.GetInt("percentOf30minAdboxToCoin", 100));

        this.box2JewelCount.text = string.Format("{0}~{1}", GlobalProperties.GetInt("box2JewelMin", 0), GlobalProperties.GetInt("box2JewelMax", 0));
        this.box2JewelPercent.text = string.Format("{0}%", GlobalProperties.GetInt("percentOf30minAdboxToJewel", 0));
        this.box2BoardPercent.text = string.Format("{0}%", GlobalProperties.GetInt("percentOf30minAdboxToBoard", 0));

        this.box3CoinCount.text = string.Format("{0}~{1}", GlobalProperties.GetInt("box3CoinMin", 0), GlobalProperties.GetInt("box3CoinMax", 0));
        this.box3CoinPercent.text = string.Format("{0}%", GlobalProperties.GetInt("percentOf120minAdboxToCoin", 100));

        this.box3JewelCount.text = string.Format("{0}~{1}", GlobalProperties.GetInt("box3JewelMin", 0), GlobalProperties.GetInt("box3JewelMax", 0));
        this.box3JewelPercent.text = string.Format("{0}%", GlobalProperties.GetInt("percentOf120minAdboxToJewel", 0));
        this.box3BoardPercent.text = string.Format("{0}%", GlobalProperties.GetInt("percentOf120minAdboxToBoard", 0));

        this.box4CoinCount.text = string.Format("{0}~{1}", GlobalProperties.GetInt("box4CoinMin", 0), GlobalProperties.GetInt("box4CoinMax", 0));
        this.box4CoinPercent.text = string.Format("{0}%", GlobalProperties.GetInt("percentOf360minAdboxToCoin", 100));

        this.box4JewelCount.text = string.Format("{0}~{1}", GlobalProperties.GetInt("box4JewelMin", 0), GlobalProperties.GetInt("box4JewelMax", 0));
        this.box4JewelPercent.text = string.Format("{0}%", GlobalProperties.GetInt("percentOf360minAdboxToJewel", 0));
        this.box4BoardPercent.text = string.Format("{0}%", GlobalProperties.GetInt("percentOf360minAdboxToBoard", 0));
    }

    void CreateBoxes()
    {
        // Type values 0 to 3 are cast to AdBoxType; a type with no box gets its slot hidden and
        // its click handlers removed.
        for (int i = 0; i < 4; i++)
        {
            AdBox adBox = GameDataManager.Instance.GetAdBoxByType((AdBox.AdBoxType)i);
            if (adBox != null)
            {
                ShowBoxByType(adBox.type);
            }
            else
            {
                HideBoxByType(i);
            }
        }
    }

    protected virtual void ShowBoxByType(int type)
    {
        // Without a selected box the slot is left as it was: not highlighted, not timed and not
        // rewired.
        if(GameDataManager.Instance.CurrentAdBox == null)
        {
            return;
        }

        // "Down Img" marks only the slot of the currently selected box.
        if (GameDataManager.Instance.CurrentAdBox.type == type)
        {
            BoxBtns[type].transform.Find("Down Img").gameObject.SetActive(true);
        }
        else
        {
            BoxBtns[type].transform.Find("Down Img").gameObject.SetActive(false);
        }

        BoxBtns[type].transform.Find("Time bobble").gameObject.SetActive(true);

        // Listeners are cleared first because CreateBoxes runs again on every enable and every
        // click and would otherwise stack handlers.
        BoxBtns[type].onClick.RemoveAllListeners();
        BoxBtns[type].onClick.AddListener(delegate ()
        {
            // Selecting a slot makes its type current, rebuilds the shown box, then re-runs
            // CreateBoxes so the "Down Img" highlight moves to this slot.
            GameDataManager.Instance.ChangeCurrentAdBox((AdBox.AdBoxType)type);
            CreateCurrentAdBox();
            CreateBoxes();
        });

        BoxesModelContainer[type].transform.GetChild(0).gameObject.SetActive(true);
    }

    protected void HideBoxByType(int type)
    {
        BoxBtns[type].transform.Find("Down Img").gameObject.SetActive(false);
        BoxBtns[type].transform.Find("Time bobble").gameObject.SetActive(false);

        BoxBtns[type].onClick.RemoveAllListeners();

        BoxesModelContainer[type].transform.GetChild(0).gameObject.SetActive(false);
    }

    protected override void Update()
    {
        base.Update();

        //Update State
        UpdateBoxesState();

        if (isModelRotating)
        {
            // One degree per frame, so speed follows frame rate, e.g. 60 degrees a second at 60
            // fps.
            ModelContainer.Rotate(Vector3.up, 1);
        }
    }

    void UpdateBoxesState()
    {
        // Every frame: an expired box shows "Complete Img" instead of its timer, a running box
        // shows its remaining time, and an empty slot shows neither.
        for(int i = 0; i <4; i++)
        {
            AdBox currentBox = GameDataManager.Instance.GetAdBoxByType((AdBox.AdBoxType)i);
            if(currentBox != null)
            {
                var timestamp = MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow);

                // End date and now are on the same ToJavascriptTicks scale; an end date equal to
                // now already counts as complete.
                if (currentBox.endDate <= timestamp)
                {
                    BoxBtns[i].transform.Find("Time bobble").gameObject.SetActive(false);
                    BoxBtns[i].transform.Find("Complete Img").gameObject.SetActive(true);
                }
                else
                {
                    BoxBtns[i].transform.Find("Time bobble").gameObject.SetActive(true);
                    BoxBtns[i].transform.Find("Time bobble").GetComponentInChildren<TextMeshProUGUI>().text = GetRemainTimeString(currentBox);
                    BoxBtns[i].transform.Find("Complete Img").gameObject.SetActive(false);
                }
            }
            else
            {
                BoxBtns[i].transform.Find("Time bobble").gameObject.SetActive(false);
                BoxBtns[i].transform.Find("Complete Img").gameObject.SetActive(false);
            }
        }
    }

    string GetRemainTimeString(AdBox box)
    {
        long endTime = box.endDate;
        long currentTime = MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow);
        long remainTime = endTime - currentTime;

        // Full duration per type, in the milliseconds that FromMilliseconds below reads; any type
        // other than the first three gets the 360-minute value.
        long totalTime = 0;
        if (box.type == (int)AdBox.AdBoxType.Min5)
        {
            totalTime = 300000; //5min
        }
        else if (box.type == (int)AdBox.AdBoxType.Min30)
        {
            totalTime = 1800000;//30min
        }
        else if (box.type == (int)AdBox.AdBoxType.Min120)
        {
            totalTime = 7200000; //120
        }
        else
        {
            totalTime = 21600000; //360
        }

        // Fraction elapsed, e.g. a 30-minute box with 600000 left gives 1 - 600000/1800000 ≈ 0.67.
        percent = 1 - ((float)remainTime / (float)totalTime);



        // Only the hour, minute and second parts are printed, e.g. 600000 gives "00:10:00"; days
        // would drop off, but the longest duration here is six hours.
        TimeSpan time = TimeSpan.FromMilliseconds(remainTime);
        return string.Format("{0:D2}:{1:D2}:{2:D2}",
                              time.Hours,
                              time.Minutes,
                              time.Seconds);
    }

    public void OnBoxOpenClick()
    {
        // Only a completed box opens; switching to Opening at once makes further taps do nothing
        // while the animation, effect and open request run.
        if (currProgress == Progress.Completed)
        {
            currProgress = Progress.Opening;
            currAdboxModel.PlayOpeningAnim(delegate ()
            {
                EffectObj.Play(delegate ()
                {
                    // On success the reward replaces the box in the view; on failure the state
                    // returns to Completed and the message is shown in a popup.
                    GameDataManager.Instance.OpenAdBox(delegate (AdBoxReward adboxReward) {
                        DestroyCurrentSelectedBox();
                        ShowReward(adboxReward);
                    }, delegate (string failedmsg) {
                        // The box is kept, so it can be opened again.
                        Switch(Progress.Completed);
                        UIPopup.PopupInfo popup = new UIPopup.PopupInfo(failedmsg, "OK", null);
                        PopupObject.ShowPopup(popup);
                    });
                });

            });
        }
    }

    public void Delete()
    {
        // Success empties the display; failure leaves the state as it is and shows a fixed "Delete
        // Failed" popup.
        GameDataManager.Instance.DeleteAdBox(delegate () {
            Switch(Progress.Empty);
        }, delegate() {
            UIPopup.PopupInfo popup = new UIPopup.PopupInfo("Delete Failed", "OK", null);
            PopupObject.ShowPopup(popup);
        });
    }

    private void CheckBoxIsFinished()
    {
        // Used after an ad shortens the wait: if the new end date is already reached, the box
        // moves to Completed.
        AdBox box = GameDataManager.Instance.CurrentAdBox;

        var timestamp = MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow);

        if (box != null && timestamp >= box.endDate)
        {
            Switch(Progress.Completed);
        }
    }

    bool isLoading = false;

    public void ShowAd()
    {
        // isLoading blocks a second request while one is pending; it is cleared in the result
        // callback, or at once when no ad is ready.
        if (isLoading == true)
        {
            return;
        }
        isLoading = true;

        if (AdManager.Instance.IsUnityAdReady("timeReward"))
        {
            AdManager.Instance.ShowRewardedAds("timeReward", (result) =>
            {
                isLoading = false;
                switch (result)
                {
                    case ShowResult.Finished:
                        Debug.Log("The AdKeySkipMission ad was successfully shown.");
                        // Only a finished view shortens the end time; skipped and failed views
                        // only log.
                        GameDataManager.Instance.ViewAdToReduceAdboxEndTime(delegate() {
                            CheckBoxIsFinished();
                        });
                        break;

                    case ShowResult.Skipped:
                        Debug.Log("The AdKeySkipMission ad was skipped before reaching the end.");
                        break;

                    case ShowResult.Failed:
                        Debug.LogError("The AdKeySkipMission ad failed to be shown.");
                        break;
                }

            }, false);
        }
        else
        {
            isLoading = false;
        }
    }

    public void ShowReward(AdBoxReward rInfo)
    {
        // The OK panel's Text doubles as the board ability line; it starts hidden and is shown
        // only for a board prize that exists in BoardData.boardArray.
        Text okButtonTxt = OKBtnPanel.GetComponentInChildren<Text>(true);

        if(okButtonTxt != null)
        {
            okButtonTxt.gameObject.SetActive(false);
        }
        TitleText.color = Color.white;

        GameObject go = null;
        // One prize is shown, in this order: board, character, coin, jewel; -1 marks no board or
        // character, and coin or jewel need a positive amount.
        if (rInfo.boardIndex != -1)
        {
            go = Instantiate(BoardsOverlay.GetBoardObject(rInfo.boardIndex).gameObject, ModelContainer);
            go.transform.localEulerAngles = new Vector3(330f, 270f, 80f);
            go.transform.localPosition = new Vector3(0f, 0.5f, 0f);

            var rendererArray = go.GetComponentsInChildren<MeshRenderer>();

            ItemEffector.Rotator = go.transform;
            ItemEffector.SetBoardRenderer(rendererArray[0]);
            ItemEffector.SetLock(false);

            TitleText.text = GameDataManager.Instance.boardArray[rInfo.boardIndex].name;



            if(BoardData.boardArray.Length > rInfo.boardIndex)
            {
                BoardData data = BoardData.boardArray[rInfo.boardIndex];

                if(data.GetAbility() >= 0)
                {
                    // Non-negative abilities get an explicit plus, e.g. 3 shows "<title> +3";
                    // negatives already carry their minus, e.g. -2 shows "<title> -2".
                    okButtonTxt.text = string.Format("{0} +{1}", data.AbilityTitle(), data.GetAbility().ToString());
                }
                else
                {
                    okButtonTxt.text = string.Format("{0} {1}", data.AbilityTitle(), data.GetAbility().ToString());
                }

                okButtonTxt.gameObject.SetActive(true);
            }
        }
        else if (rInfo.characterIndex != -1)
        {
            go = Instantiate(CharactersOverlay.GetCharacterObject(rInfo.characterIndex), ModelContainer);
            TitleText.text = CharactersOverlay.GetCharacterName(rInfo.characterIndex);
        }
        else if (rInfo.coin > 0)
        {
            go = Instantiate(GoldPrefab, ModelContainer);
            TitleText.text = "<sprite=5>" + rInfo.coin.ToString();
        }
        else if (rInfo.jewel > 0)
        {
            go = Instantiate(GemPrefab, ModelContainer);
            TitleText.text = "<sprite=6>" + rInfo.jewel.ToString();
        }

        currentSelectedBoxObject = go;

        // Every mesh under ModelContainer is collected after instantiation, so the new prize model
        // is part of the scaling.
        ModelViewer.rendererToScale = ModelContainer.GetComponentsInChildren<MeshRenderer>();
        ModelViewer.ScaleRenderer(1f);

        OKBtnPanel.SetActive(true);
        OKButton.SetActive(true);
        var OKBtn = OKButton.GetComponent<Button>();
        // The OK handler is replaced on each reveal. It hides the OK controls, reselects the
        // current box type (or Min5 when none is current), rebuilds the display, hides EffectObj
        // and stops the spin.
        OKBtn.onClick.RemoveAllListeners();
        OKBtn.onClick.AddListener(delegate () {
            OKBtnPanel.SetActive(false);
            OKButton.SetActive(false);
            if (GameDataManager.Instance.CurrentAdBox != null)
            {
                GameDataManager.Instance.ChangeCurrentAdBox((AdBox.AdBoxType)GameDataManager.Instance.CurrentAdBox.type);
            }
            else
            {
                GameDataManager.Instance.ChangeCurrentAdBox(AdBox.AdBoxType.Min5);
            }
            CreateCurrentAdBox();
            CreateBoxes();

            EffectObj.gameObject.SetActive(false);
            isModelRotating = false;
        });

        isModelRotating = true;
    }

    void SetBoxName(int tier)
    {
        int type = GameDataManager.Instance.CurrentAdBox.type;
        string name = "";
        // The name follows the current box's type; an unmatched type leaves the title empty.
        switch (type)
        {
            case (int)AdBox.AdBoxType.Min5:
                name = "RARE BOX";
                break;
            case (int)AdBox.AdBoxType.Min30:
                name = "EPIC BOX";
                break;
            case (int)AdBox.AdBoxType.Min120:
                name = "UNIQUE BOX";
                break;
            case (int)AdBox.AdBoxType.Min360:
                name = "LEGENDARY BOX";
                break;        }

        TitleText.text = name;
    }

    protected override void Switch(Progress newProgress)
    {
        base.Switch(newProgress);

        // Each state sets the model height and which controls show; New adds nothing beyond
        // base.Switch.
        switch (newProgress)
        {
            case Progress.New:
                break;
            case Progress.Progressing:
                SetBoxName(GameDataManager.Instance.CurrentAdBox.type);

                this.ModelViewer.transform.localPosition = new Vector3(0, -115.0f, -450f);
                ModelContainer.gameObject.SetActive(true);
                TimeText.gameObject.SetActive(true);

                DeleteBtn.SetActive(false);
                // Ad readiness is checked once, when the box enters Progressing.
                if (AdManager.Instance.IsUnityAdReady("timeReward"))
                {
                    AdBtn.SetActive(true);
                }
                else
                {
                    AdBtn.SetActive(false);
                }
                break;
            case Progress.Completed:
                SetBoxName(GameDataManager.Instance.CurrentAdBox.type);

                this.ModelViewer.transform.localPosition = new Vector3(0, -150.0f, -450f);
                ModelContainer.gameObject.SetActive(true);
                TimeText.gameObject.SetActive(false);
                DeleteBtn.SetActive(false);
                AdBtn.SetActive(false);
                break;
            case Progress.Empty:
                // Empty hides the model and timer and sets the title to "Empty".
                this.ModelViewer.transform.localPosition = new Vector3(0, 0f, -450f);
                ModelContainer.gameObject.SetActive(false);
                TimeText.gameObject.SetActive(false);
                DeleteBtn.SetActive(false);
                AdBtn.SetActive(false);
                TitleText.text = "Empty";
                break;
        }
    }
}
