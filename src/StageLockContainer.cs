/*
 * Builds and drives the per-chapter unlock, free-play, play and previous-chapter controls, laid
 * along a horizontally scrolling strip. Awake spawns one set of these controls per chapter, spaced
 * by unitX, and InitChapterPlayBtns shows the set that fits each chapter's mode, purchase state
 * and predecessor. An unlock button calls ShowUnlockPopup, whose confirm button runs
 * TryPurchaseChapter. On success, UnlockAction reruns the setup, plays the stage's purchase
 * animation and selects the chapter. SetIndex jumps the strip to a page, and SnapTo slides it by
 * one page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MiveVex;
using MiveVex.Achievement;
using MoreMountains.InfiniteRunnerEngine;

public class StageLockContainer : MonoBehaviour
{
    public MainUIController MainUIController;
    public MainUITransition MainUITransition;

    public GameObject UnlockPrefab;
    public GameObject FreePlayPrefab;
    public GameObject PlayBtnPrefab;
    public GameObject CompletePrevChapterPrefab;
    public RectTransform UnlockPoint;
    public RectTransform FreePlayPoint;
    public RectTransform PlayBtnPoint;

    private RectTransform container;

    private List<Chapter> chapterList;
    private int currIdx;
    private float currPosX;

    public float SnapTime = 2f; //전체 스냅에 걸리는 시간.


    /// <summary>
    /// True while SnapAnimation runs; SnapTo ignores every request in the meantime.
    /// </summary>
    public bool isMoving { get; private set; }
    /// <summary>
    /// Target of the last started snap. SetIndex resets it to -1, so any index can be snapped to
    /// again.
    /// </summary>
    private int currTargetIdx = -1;

    public UIPopup PopupObject;

    /// <summary>
    /// Width of one chapter page in anchored units: the controls for chapter i sit i * 540 to the
    /// right of the template points, and the strip moves 540 per index.
    /// </summary>
    private float unitX = 540f;

    private GameObject[] UnlockObjs;
    private GameObject[] FreePlayObjs;
    private GameObject[] PlayBtns;
    private GameObject[] CompletePrevChapterImages;

    /// <summary>
    /// Must be called before Awake runs, because Awake destroys this component when the list is
    /// still null.
    /// </summary>
    public void SetChapterInfo(List<Chapter> chapterList)
    {
        this.chapterList = chapterList;
    }

    void Awake()
    {
        container = GetComponent<RectTransform>();

        // Template positions are read once; each chapter's copies are offset from them.
        Vector3 unlockPos = UnlockPoint.anchoredPosition3D;
        Vector3 freePlayPos = FreePlayPoint.anchoredPosition3D;
        Vector3 playBtnPos = PlayBtnPoint.anchoredPosition3D;

        if (chapterList == null)
        {
            // Only this component is destroyed, not its GameObject, and no controls are spawned.
            Destroy(this);
            return;
        }

        UnlockObjs = new GameObject[chapterList.Count];
        FreePlayObjs = new GameObject[chapterList.Count];
        PlayBtns = new GameObject[chapterList.Count];
        CompletePrevChapterImages = new GameObject[chapterList.Count];

        for (int i = 0; i < chapterList.Count; i++)
        {
            UnlockObjs[i] = Instantiate(UnlockPrefab, container);
            FreePlayObjs[i] = Instantiate(FreePlayPrefab, container);
            PlayBtns[i] = Instantiate(PlayBtnPrefab, container);
            CompletePrevChapterImages[i] = Instantiate(CompletePrevChapterPrefab, container);

            RectTransform unlockRect = UnlockObjs[i].GetComponent<RectTransform>();
            RectTransform freePlayRect = FreePlayObjs[i].GetComponent<RectTransform>();
            RectTransform playBtnRect = PlayBtns[i].GetComponent<RectTransform>();
            RectTransform completePrevChapterRect = CompletePrevChapterImages[i].GetComponent<RectTransform>();

            unlockRect.anchoredPosition3D = new Vector3(unlockPos.x + unitX * i, unlockPos.y, unlockPos.z);
            freePlayRect.anchoredPosition3D = new Vector3(freePlayPos.x + unitX * i, freePlayPos.y, freePlayPos.z);
            playBtnRect.anchoredPosition3D = new Vector3(playBtnPos.x + unitX * i, playBtnPos.y, playBtnPos.z);
            // The previous-chapter image uses the play button's template point, so both sit at the
            // same spot; InitChapterPlayBtns never leaves both of them active.
            completePrevChapterRect.anchoredPosition3D = new Vector3(playBtnPos.x + unitX * i, playBtnPos.y, playBtnPos.z);         
        }

        // The arrays are indexed by MySortingOrder, not by list position, so each chapter's
        // sorting order must fall in 0..Count-1.
        for(int i=0;i< chapterList.Count;i++)
        {
            InitChapterPlayBtns(chapterList[i]);
        }
        
    }

    private void InitChapterPlayBtns(Chapter chapter)
    {       
        int uiOrder = chapter.MySortingOrder;
        // Infinity chapters skip purchase entirely: they show the play button once the previous
        // chapter is cleared, and no control at all before that.
        if(chapter.isInfinityMode)
        {
            Chapter prevChapter = GameDataManager.Instance.chapterData.GetChapterByID(chapter.GetPrevChapterID());
            if (prevChapter.IsClear())
            {
                UnlockObjs[uiOrder].gameObject.SetActive(false);
                FreePlayObjs[uiOrder].gameObject.SetActive(false);
                PlayBtns[uiOrder].gameObject.SetActive(true);
                CompletePrevChapterImages[uiOrder].gameObject.SetActive(false);

                Button btn = PlayBtns[uiOrder].GetComponentInChildren<Button>();
                if (btn != null)
                {
                    // Clearing the listeners first keeps a single PlayStage call per click when
                    // the setup reruns after a purchase.
                    btn.onClick.RemoveAllListeners();
                    btn.onClick.AddListener(() => {
                        MainUIController.Instance.PlayStage(chapter, uiOrder, true);
                    });
                }
                // Infinity mode needs no purchase: the purchase branch below is skipped.
                return;
            }
            else
            {
                UnlockObjs[uiOrder].gameObject.SetActive(false);
                FreePlayObjs[uiOrder].gameObject.SetActive(false);
                PlayBtns[uiOrder].gameObject.SetActive(false);
                CompletePrevChapterImages[uiOrder].gameObject.SetActive(false);
                return;
            }
        }
        

        // An unpurchased chapter with a cleared predecessor gets the unlock and free-play buttons;
        // with an uncleared predecessor, only the previous-chapter image is shown.
        if (chapter.isPurchased == false)
        {
            Chapter prevChapter = GameDataManager.Instance.chapterData.GetChapterByID(chapter.GetPrevChapterID());
            if(prevChapter.IsClear())
            {
                StageUnlockButton unlockButton = UnlockObjs[uiOrder].GetComponent<StageUnlockButton>();
                if (chapter.buyType == BuyType.COIN)
                {
                    unlockButton.Init(this, chapter, uiOrder);
                }
                else if (chapter.buyType == BuyType.JEWEL)
                {
                    unlockButton.Init(this, chapter, uiOrder);
                }
                FreePlayObjs[uiOrder].GetComponent<FreePlayAdButton>().Init(chapter, uiOrder);

                // The unlock and free-play objects are not activated here; they keep whatever
                // active state they already had.
                PlayBtns[uiOrder].gameObject.SetActive(false);
                CompletePrevChapterImages[uiOrder].gameObject.SetActive(false);
            }
            else
            {
                UnlockObjs[uiOrder].gameObject.SetActive(false);
                FreePlayObjs[uiOrder].gameObject.SetActive(false);
                PlayBtns[uiOrder].gameObject.SetActive(false);
                CompletePrevChapterImages[uiOrder].gameObject.SetActive(true);
            }
        }
        else
        {
            UnlockObjs[uiOrder].gameObject.SetActive(false);
            FreePlayObjs[uiOrder].gameObject.SetActive(false);
            PlayBtns[uiOrder].gameObject.SetActive(true);
            CompletePrevChapterImages[uiOrder].gameObject.SetActive(false);

            Button btn = PlayBtns[uiOrder].GetComponentInChildren<Button>();
            if (btn != null)
            {
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() => {
                    MainUIController.Instance.PlayStage(chapter, uiOrder, true);
                });
            }
        }
        
    }

    /// <summary>
    /// Compares the balance for the chapter's buy type with its price: enough funds shows a confirm
    /// popup whose button runs TryPurchaseChapter, while too little shows a message with OK only.
    /// Other buy types show nothing.
    /// </summary>
    public void ShowUnlockPopup(Chapter chapter, int uiOrder)
    {
        if (chapter.buyType == BuyType.COIN)
        {
            if (chapter.coinPrice <= GameDataManager.Instance.totalCoin)
            {
                var popupInfo = new UIPopup.PopupInfo(
                    LanguageManager.GetCurrentLanguageByCountryCode("t022") + "\n" + chapter.chapterName,
                    LanguageManager.GetCurrentLanguageByCountryCode("t023"),
                    null, LanguageManager.GetCurrentLanguageByCountryCode("t022"), () => { TryPurchaseChapter(chapter, uiOrder); });
                PopupObject.ShowPopup(popupInfo);
                
                
            }
            else
            {
                var popupInfo = new UIPopup.PopupInfo(
                    LanguageManager.GetCurrentLanguageByCountryCode("t029"),
                    "OK");
                PopupObject.ShowPopup(popupInfo);
            }
        }
        else if(chapter.buyType == BuyType.JEWEL)
        {
            if (chapter.price <= GameDataManager.Instance.totalJewel)
            {
                var popupInfo = new UIPopup.PopupInfo(
                    "UNLOCK "+ chapter.chapterName + "?",
                    LanguageManager.GetCurrentLanguageByCountryCode("t023"),
                    null, "UNLOCK", () => { TryPurchaseChapter(chapter, uiOrder); });
                PopupObject.ShowPopup(popupInfo);


            }
            else
            {
                var popupInfo = new UIPopup.PopupInfo(
                    LanguageManager.GetCurrentLanguageByCountryCode("t030"),
                    "OK");
                PopupObject.ShowPopup(popupInfo);
            }
        }
        
    }

    public void ShowFailedPopup(Chapter chapter, string text)
    {
        // Only the failure text passed in from the purchase is shown; the chapter argument is not
        // used in the message.
        var popupInfo = new UIPopup.PopupInfo(
            string.Format("Failed\n{0}", text),
            "OK");
        
        PopupObject.ShowPopup(popupInfo);
    }


    /// <summary>
    /// The loading screen stays up until BuyChapter calls one of its two callbacks; both callbacks
    /// hide it and close the open popup.
    /// </summary>
    public void TryPurchaseChapter(Chapter chapter, int uiOrder)
    {

        Debug.Log("TryPurchase Chapter " + chapter.chapterName);
        LoadingScreen.Instance.Show();

        GameDataManager.Instance.BuyChapter(chapter, (result) =>
        {
            LoadingScreen.Instance.Hide();
           
            // The chapter is marked purchased before UnlockAction runs, so InitChapterPlayBtns
            // takes the purchased branch and shows the play button.
            chapter.isPurchased = true;
            PopupObject.Close();
            UnlockAction(chapter, uiOrder);
            MainUIController.RefreshChapterNavigation();
            

        }, (result) => {
            LoadingScreen.Instance.Hide();    
            PopupObject.Close();
            ShowFailedPopup(chapter, result);
        });
    }

    /// <summary>
    /// Refreshes the chapter's controls and plays the stage's purchase animation, which calls
    /// BackToMain and the indicator unlock when it finishes. It then selects the chapter for the
    /// achievement slots.
    /// </summary>
    public void UnlockAction(Chapter chapter, int uiOrder)
    {
        InitChapterPlayBtns(chapter);
        AnimFinishAction finishAction = new AnimFinishAction(MainUITransition.BackToMain);
        AnimFinishIndicator finishIndicator = new AnimFinishIndicator(MainUIController.UnlockIndicatorItem);
        // StageObjects is indexed by the same uiOrder as this strip's arrays.
        MainUIController.StageObjects[uiOrder].PlayPurchaseAnim(finishAction, finishIndicator);

        SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.ChapterUnlock, transform.position);
        
        // Failures in the selection and achievement setup are logged and swallowed, so the unlock
        // visuals started above still run.
        try
        {
            GameDataManager.Instance.userData.selectChapterID = chapter.chapterID;
            AchievementManager.Instance.ResetSelectedAchievementByChapter();
            AchievementManager.Instance.AddMissionToAllSlot();
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
        
    }

    /// <summary>
    /// Jumps without animation: the strip moves by unitX per index of difference, e.g. going from
    /// index 1 to 3 shifts x by -1080.
    /// </summary>
    public void SetIndex(int index)
    {
        Vector2 pos = container.anchoredPosition;
        container.anchoredPosition = new Vector2(pos.x - unitX * (index - currIdx), pos.y);
        currIdx = index;
        // Resets the pending snap target, so a following SnapTo to any other index is accepted.
        currTargetIdx = -1;
    }

    public void SnapTo(int targetIdx, bool isRight)
    {        
        // Drops requests while a slide runs, for the index already targeted, or for the current
        // page.
        if (isMoving || targetIdx == currTargetIdx || targetIdx == currIdx) return;
        currTargetIdx = targetIdx;
        StartCoroutine(SnapAnimation(targetIdx, container, SnapTime, isRight));
    }


    /// <summary>
    /// Slides by exactly one page, whatever the distance to targetIdx. When isRight is true the
    /// content moves left, so x decreases.
    /// </summary>
    private IEnumerator SnapAnimation(int targetIdx, RectTransform target, float snapTime, bool isRight)
    {
        isMoving = true;

        Vector2 originPos = target.anchoredPosition;
        float originX = originPos.x;
        float originY = originPos.y;
        for (float elapsedTime = 0; elapsedTime < snapTime; elapsedTime += Time.deltaTime)
        {
            // EaseInCubic runs from 0 to unitX over snapTime, so the slide starts slowly and
            // speeds up.
            float offsetX = garvirel.Ease.EaseInCubic(elapsedTime, 0, unitX, snapTime);

            if (isRight)
            {
                target.anchoredPosition = new Vector2(originX - offsetX, originY);
            }
            else
            {
                target.anchoredPosition = new Vector2(originX + offsetX, originY);
            }

            yield return null;
        }


        target.anchoredPosition = new Vector2(currPosX, originPos.y);
        // Sets the exact final position, because the loop ends just short of snapTime and its last
        // eased offset is still below unitX.
        if (isRight)
        {
            target.anchoredPosition = new Vector2(originX - unitX, originY);
        }
        else
        {
            target.anchoredPosition = new Vector2(originX + unitX, originY);
        }

        currIdx = targetIdx;
        isMoving = false;
    }
}
