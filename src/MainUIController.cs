/*
 * Runs the stage-select main screen. One 3D model per chapter is laid out along Z inside a
 * container, and a single scroll point in Z units decides which two neighbouring models are shown
 * mid-transition. Touch input goes through InputUpdate to the current TouchState, which drives
 * UpdateScroll, SetSnapValue and the swipe helpers. FocusLeft and FocusRight animate a whole step
 * with coroutines instead. Every path moves the container, raises and twists two models, blends
 * the background and fog colours, and keeps titles, dots and lock buttons in step. Awake builds
 * the arrays and states that Start and SetIndex then use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiveVex;
using MiveVex.Achievement;
using MiveVex.UI;
using garvirel;
using MovementEffects;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Singleton so other screens reach the stage selector through Instance; the per-stage arrays below
/// are indexed by UI order, the position of a chapter in the server chapter list.
/// </summary>
public class MainUIController : Singleton<MainUIController>
{
    /// <summary>
    /// Assets contains BG Gradient, FogColor
    /// </summary>
    public UIStageAsset                         stageAsset;
    ///<Util>
    /// Assets contains BG Gradient, FogColor
    /// </summary>
    private UIStageAsset.UIStage[]              localStagePrefabs;
    ///<Components>
    /// Stage 모델이 담기는 컨테이너
    /// </summary>
    public     Transform                         spawnContainer;
    /// <summary>
    /// 최초 컨테이너에서 보이는 모델의 초기 포지션, 그 이후 컨테이너가 이동하며 나머지 모델들이 정상 포지션에서 벗어나지 않도록 하기 위한 기준
    /// </summary>
    public     Transform                         spawnOrigin;
    /// <summary>
    /// 각 프리팹 사이 Z 간격
    /// </summary>
    public     float                         spawnSpaceZ;
    /// <summary>
    /// Height in local units that the focused model is raised above baseY; the model it replaces is
    /// lowered by the same amount.
    /// </summary>
    [Range(0f, 10f)]
    public     float                         risingY = 8f;
    /// <summary>
    /// Y rotation in degrees of a model turned away from view; the focused model sits at 0 and its
    /// neighbours at plus or minus this value.
    /// </summary>
    [Range(0f, 90f)]
    public     float                         twistY = 90f;
    /// <summary>
    /// First=Idx, Second=Transform
    /// </summary>
    private               Transform[]                 modelTransforms;
    public Image BackImage;
    /// <summary>
    /// Set in Awake to BackImage's per-instance material; FocusStage tweens it, while the scroll
    /// path writes BackImage.material, which is the same object.
    /// </summary>
    private Material bgMaterial;
    /// <summary>
    /// Fog materials of every stage model, gathered in Awake; they all receive one shared colour,
    /// so the whole scene fogs alike.
    /// </summary>
    private List<Material> fogMaterials;
    /// <summary>
    /// Multiplier from normalised input to scroll distance: UpdateScroll moves by deltaZ *
    /// spawnSpaceZ * this value, so with spawnSpaceZ 10 an input change of 0.1 scrolls 1.7 units.
    /// </summary>
    public float ScrollCorrectVal = 1.7f;
    public float SwipeTime = 0.8f;

    /// <summary>
    /// Model 초기 Y 포지션
    /// </summary>
    private               float                       baseY;
    ///<Titles>
    /// Title Texts Container
    /// </summary>
    public   ScrollRectTransform                      TitleTextContainer;
    public StageLockContainer LockContainer;
    /// <summary>
    /// Snap 자연스럽게 보이기 위해서는 모델링들의 위치에 따라 변경해야함, 임시로 작성
    /// </summary>
    public float                                      TitleSnapOffset      = 0.7f;
    ///<DotIndicator>
    public   UIDotIndicator                       DotIndicator;
    public GameObject GalleryUI;
    public GameObject GalleryImageParent;
    /// <summary>
    /// 현재 화면에 보여지는 StageIndex
    /// </summary>
    [HideInInspector]
    public               int                         currentStageIdx      = -1;
    /// <summary>
    /// Prefabs
    /// </summary>
    private                LevelPlayBtn                 currentStage;
    /// <summary>
    /// StageObject of each spawned model, indexed like serverChapterList; PlayStage reaches a
    /// stage's play button through it.
    /// </summary>
    [HideInInspector]
    public               StageObject[]				StageObjects;

    /// <summary>
    /// Chapter order from the game data; index i here is the UI order shared by every per-stage
    /// array and by localStagePrefabs[i].
    /// </summary>
    private List<Chapter> serverChapterList;
    /// <summary>
    /// Number of chapters; SetIndex and the end clamps in UpdateScroll always touch a neighbour, so
    /// at least two stages are needed.
    /// </summary>
    private int stageLength;
    ///<Routines>
    [Range(0f, 1.5f)]
    public     float                     moveTime             = 1f;
    /// <summary>
    /// Duration in seconds of the colour tweens in FocusStage; container and model motion use
    /// moveTime, so the two can finish at different moments.
    /// </summary>
    [Range(0f, 1.5f)]
    public     float                     colorTime            = 1f;
    /// <summary>
    /// Receives the overlay switches and the infinite badge; fetched from the same GameObject in
    /// Awake.
    /// </summary>
    private MainUITransition uiTransition;
    protected override void Awake()
    {
        base.Awake();
        uiTransition = GetComponent<MainUITransition>();
        var chapterData = GameDataManager.Instance.chapterData;
        // Without chapter data nothing can be laid out, so the component removes itself; Start
        // repeats the same check.
        if (chapterData == null)
        {
            Destroy(this);
            return;
        }
        serverChapterList = chapterData.chapterList;
        // The arrays are sized from the server list, so stageAsset.stages has to hold at least as
        // many entries as there are chapters.
        localStagePrefabs = stageAsset.stages;
        stageLength = serverChapterList.Count;
        StageObjects = new StageObject[stageLength];
        fogMaterials = new List<Material>();
        modelTransforms = new Transform[stageLength];
        // originPos is a copy advanced by spawnSpaceZ per stage, so model i sits at the origin's z
        // + i * spawnSpaceZ; its y is kept as baseY, the resting height used by UpandDown.
        Vector3 originPos = spawnOrigin.localPosition;
        baseY = originPos.y;
        
        // 네비 좌측 공백 버튼 프리팹
        GameObject navBlankBtn = Instantiate(NavigationBtnPrefab.gameObject);
        // Each button is made first sibling, so this blank one ends up last and the chapter
        // buttons run in reverse list order: for three chapters the order is 2, 1, 0, blank.
        navBlankBtn.transform.SetParent(NavContainer);
        navBlankBtn.transform.SetAsFirstSibling();
        // SetParent keeps world values by default, so the local transform is reset to sit cleanly
        // in the container layout.
        navBlankBtn.transform.localPosition = Vector3.zero;
        navBlankBtn.transform.localEulerAngles = Vector3.zero;
        navBlankBtn.transform.localScale = Vector3.one;
        
        for (int i = 0; i < stageLength; i++)
        {
            // 챕터 네비게이션 버튼들
            GameObject chapterNavBtn = Instantiate(NavigationBtnPrefab.gameObject);
            chapterNavBtn.transform.SetParent(NavContainer);
            chapterNavBtn.transform.SetAsFirstSibling();
            chapterNavBtn.transform.localPosition = Vector3.zero;
            chapterNavBtn.transform.localEulerAngles = Vector3.zero;
            chapterNavBtn.transform.localScale = Vector3.one;
            chapterNavBtn.GetComponent<NavBtn>().SetChapterData(serverChapterList[i]);
            
            // 서버 챕터 리스트대로 스테이지 프리팹을 배치
            Chapter chapter = serverChapterList[i];
            // Model i comes from localStagePrefabs[i], so the asset's stage order has to match the
            // server chapter order.
            var stageModel = Instantiate(localStagePrefabs[i].modelPrefab);
            var stageModelTrans = stageModel.transform;
            stageModelTrans.SetParent(spawnContainer);
            // Every model starts at baseY turned by -twistY; SetIndex in Start then brings the
            // selected stage and one neighbour into place.
            if (i == 0)
            {
                stageModelTrans.localPosition   = originPos;
                stageModelTrans.localEulerAngles = new Vector3(0, -twistY, 0);
            }
            else
            {
                stageModelTrans.localPosition   = originPos;
                stageModelTrans.localEulerAngles = new Vector3(0, -twistY, 0);
            }

            originPos.z += spawnSpaceZ;

            var stageObject = stageModel.GetComponent<StageObject>();
            StageObjects[i] = stageObject;
            var fogArray    = stageObject.GetFogMaterials();
            for (int j = 0; j < fogArray.Length; j++)
            {
                fogMaterials.Add(fogArray[j]);
            }

            if (chapter.isPurchased)
            {
                // 현재 Shop에서의 기준이 스테이지가 해금이 되었을 때 isPurchased가 true로 설정함
                stageObject.SetPurchased(StageObject.State.PURCHASED);
            }
            else
            {
                // A chapter that is not purchased is offered for unlock once its previous chapter
                // is cleared; otherwise it stays locked.
                if (GameDataManager.Instance.chapterData.GetChapterByID(chapter.GetPrevChapterID()).IsClear())
                {
                    stageObject.SetPurchased(StageObject.State.UNLOCKED);
                }
                else
                {
                    stageObject.SetPurchased(StageObject.State.LOCKED);
                }
            }

            modelTransforms[i] = stageModelTrans;
            // A stored value of 0, or a missing key, means no new artifact; any other value turns
            // the flag on.
            var newArtifactFlag = PlayerPrefs.GetInt(GameDataManager.Instance.NEW_ARTIFACT(chapter.chapterID), 0);
            // Progress is only shown for chapters that have a gallery image list.
            if(serverChapterList[i].galleryImageList!=null)
                StageObjects[i].SetChapterProgress(serverChapterList[i],serverChapterList[i].highDistance,serverChapterList[i].goalDistance,newArtifactFlag == 0 ? false : true);
        }

        // A per-instance copy of the background material, so the colour changes below do not alter
        // the shared material asset; FocusStage lerps it as bgMaterial.
        bgMaterial = BackImage.material = new Material(BackImage.material);
        
        TitleTextContainer.SetStages(serverChapterList);
        DotIndicator.SetStages(serverChapterList);
        LockContainer.SetChapterInfo(serverChapterList);
        // Scroll range in Z units from the first stage to the last; with five stages 10 apart it
        // is 40.
        scrollLength = spawnSpaceZ * (stageLength - 1);
        
        // The four touch states are built once and reused; ChangeState(IDLE) only begins
        // IdleState, because no state is current yet.
        IDLE = new IdleState(this);
        MANUAL = new ManualScrollState(this);
        SWIPE = new AutoSwipeState(this);
        FORCE_SWIPE = new ForceSwipeState(this);
        
        ChangeState(IDLE);
        
        // Shows the overall completion percent rounded to a whole number with group separators.
        NavBtn.GetComponentInChildren<TextMeshProUGUI>().text = string.Format("{0:n0}%", chapterData.GetTotalCompleteProgressPercent());
        // Both the nav button and the off button toggle the same panel; OnDestroy removes these
        // listeners.
        NavBtn.onClick.AddListener(OnClickNavBtn);
        NavOffBtn.onClick.AddListener(OnClickNavBtn);
        
        // 각 챕터버튼 확인
        RefreshChapterNavigation();
    }

    /// <summary>
    /// Shows at most one first-run panel per call, in a fixed priority of ad box, new board, then
    /// first start. Each flag is set before its panel opens, so the next call moves on to the next
    /// panel whether or not the callback ran.
    /// </summary>
    public void TutorialPanelCheck()
    {
        if (!GameDataManager.IsExist()) return;
        
        if (!MyPlayerPrefs.HaveSeenTutorialBox && GameDataManager.IsExist() && GameDataManager.Instance.CurrentAdBox != null && GameDataManager.Instance.CurrentAdBox.IsOpenable())
        {
            MyPlayerPrefs.HaveSeenTutorialBox = true;

            GetAdsBoxPanel.OpenPanel(() =>
            {
                uiTransition.TriggerBox();
            });
        }
        else if (!MyPlayerPrefs.HaveSeenNewBoard)
        {
            MyPlayerPrefs.HaveSeenNewBoard = true;

            NewBoardPanel.OpenPanel(() =>
            {
                uiTransition.Switch(MainUITransition.BOARD);
            });
        }
        else if (!MyPlayerPrefs.HaveSeenFirstStartTutorial)
        {
            MyPlayerPrefs.HaveSeenFirstStartTutorial = true;

            FirstStartPanel.OpenPanel(() =>
            {
                // Confirming the first-start panel goes straight into chapter 0 and logs its start
                // as a purchased chapter.
                LoadingSceneManager.LoadScene("Arctic", null, Chapter.GetChapterByID(0));
                EventLogManager.SendEventLog(string.Format("ch_start_{0}", Chapter.GetChapterByID(0).chapterName), "is_purchased", "true");
            });
        }
    }
    
    

    /// <summary>
    /// MEC coroutine that waits half a second and then toggles the navigation panel, which opens it
    /// while it is closed.
    /// </summary>
    IEnumerator<float> OpenFirstNavi()
    {
        yield return Timing.WaitForSeconds(0.5f);
        OnClickNavBtn();
    }

    /// <summary>
    /// Puts the slider handle on the chapter the player has reached: the last chapter in list order
    /// that either has ID 0 or is a non-infinity chapter with a positive highDistance. With
    /// chapters 0, 1, 2 where only 0 and 1 have distances, chapter 1 wins.
    /// </summary>
    public void RefreshChapterNavigation()
    {
        Chapter curHighChapter = null;
        
        foreach (var chapter in GameDataManager.Instance.chapterData.chapterList)
        {
            if (chapter.chapterID == 0)
                curHighChapter = chapter;
            if (!chapter.isInfinityMode)
            {
                if (chapter.highDistance > 0)
                {
                    curHighChapter = chapter;
                }
            }
        }
        // The blank spacer button has no chapter, so it never shows the handle.
        foreach (var navBtn in NavContainer.transform.GetComponentsInChildren<NavBtn>())
        {
            navBtn.RefreshUI();
            
            if (navBtn.chapter == null)
            {
                navBtn.SetSliderHandler(false);
            }
            else
            {
                if (navBtn.chapter.chapterID == curHighChapter.chapterID)
                {
                    navBtn.SetSliderHandler(true);
                }
                else
                {
                    navBtn.SetSliderHandler(false);
                }
            }
        }
    }

    /// <summary>
    /// Detaches the two listeners added in Awake.
    /// </summary>
    void OnDestroy()
    {
        NavBtn.onClick.RemoveListener(OnClickNavBtn);
        NavOffBtn.onClick.RemoveListener(OnClickNavBtn);
    }
    [Header("ShowLeaderBoardBtn")]
    public Button ShowLeaderBoardBtn;
    public Button BoardShopBtn;
    public Button CharacterShopBtn;
    public Button SettingBtn;
    public TextMeshProUGUI stageBestScore;
    
    [Header("Show Navigation Btn")]
    public Button NavBtn;
    public Image NavIcon;
    public Button NavOffBtn;
    public RectTransform NavPanel;
    /// <summary>
    /// IsNavOn flips only when a slide finishes; IsOnMoving blocks a new slide while one is
    /// running.
    /// </summary>
    private bool IsNavOn;
    private bool IsOnMoving;
    public float navDuration = 0.7f;
    
    [Header("Navigation Btn Prefab")]
    public GameObject NavigationBtnPrefab;
    public Transform NavContainer;

    [Header("Tutorial Overlays")]
    public TutorialPanelConnector GetAdsBoxPanel;
    public TutorialPanelConnector OpenAdsBoxPanel;
    public TutorialPanelConnector FirstStartPanel;
    public TutorialPanelConnector CharacterLvUp2Panel;
    public TutorialPanelConnector NewBoardPanel;
    
    // Click Event
    public void OnClickNavBtn()
    {

        // The off button follows the requested state at once, even when a slide is already
        // running; in that case the click starts no movement.
        if (IsNavOn)
        {
            NavOffBtn.gameObject.SetActive(false);
            if (!IsOnMoving)
            {
                CoNavMove(false);
            }
        }
        else
        {
            NavOffBtn.gameObject.SetActive(true);
            if (!IsOnMoving)
            {
                CoNavMove(true);
            }
        }
    }
    
    /// <summary>
    /// Slides the panel by 45% of its width from wherever it is now, left to open and right to
    /// close, so repeated calls rely on open and close alternating. With a 400-wide panel at x 0,
    /// opening tweens to -180. The tween ignores time scale, so it also runs while paused; on
    /// completion it records the state and flips the icon 180 degrees.
    /// </summary>
    private void CoNavMove(bool open)
    {
        IsOnMoving = true;
        if (open)
        {
            float endPos = NavPanel.anchoredPosition.x - (NavPanel.rect.width * 0.45f);
            LeanTween.moveX(NavPanel,endPos,navDuration).setEaseOutBack().setIgnoreTimeScale(true).setOnComplete(()=>{IsNavOn = open; IsOnMoving = false; NavIcon.rectTransform.Rotate(Vector3.forward, 180f);});
        }
        else
        {
            float endPos = NavPanel.anchoredPosition.x + (NavPanel.rect.width * 0.45f);
            LeanTween.moveX(NavPanel,endPos,navDuration).setEaseOutBack().setIgnoreTimeScale(true).setOnComplete(()=>{IsNavOn = open; IsOnMoving = false; NavIcon.rectTransform.Rotate(Vector3.forward, -180f);});
        }
    }
    
    /***** Press Btn Event Func *****/
    public void SetInteractiveUIButtons(bool isInteractive)
    {
        BoardShopBtn.interactable = isInteractive;
        CharacterShopBtn.interactable = isInteractive;
        SettingBtn.interactable = isInteractive;
    }
    /// <summary>
    /// Runs after Awake has built the models, so SetIndex can place them on the chapter the user
    /// last selected, mapped from chapter ID to UI order.
    /// </summary>
    private void Start()
    {
        if (GameDataManager.Instance.chapterData == null)
        {
            Destroy(this);
            return;
        }
        
        var chapterID = GameDataManager.Instance.userData.selectChapterID;
        var targetIndex = GameDataManager.Instance.chapterData.GetUIOrderIndexByID(chapterID);
        SetIndex(targetIndex);
        
        // Gradient 대입
        var gradColor = localStagePrefabs[currentStageIdx].backGradient.colorKeys;
        BackImage.material.SetColor(GlobalShaderProps.TopColor, gradColor[0].color);
        BackImage.material.SetColor(GlobalShaderProps.BottomColor, gradColor[1].color);
        
        // FogColor 대입
        for (int i = 0; i < fogMaterials.Count; i++)
        {
            fogMaterials[i].SetColor(GlobalShaderProps.FogColor, localStagePrefabs[currentStageIdx].fogColor);
        }
        
        // 리뷰팝업 관련
        if (GameDataManager.IsExist() && GameDataManager.Instance.HaveToOpenReviewPopup())
        {
            UIPopup.Instance.ShowPopup(new UIPopup.PopupInfo("If you are enjoying 'FLIP' \nPlease rate us!", "NO", null, "YES",
                new UnityAction(() =>
                {
                    if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
                    {
                        //ios
                        Application.OpenURL ("itms://itunes.apple.com/app/id{0}".Replace("{0}", "YOUR_APP_STORE_ID"));
                    } else if (Application.platform == RuntimePlatform.Android)
                    {
                        //Android
                        Application.OpenURL("http://play.google.com/store/apps/details?id={0}".Replace("{0}", "YOUR_ANDROID_PACKAGE_NAME"));
                    }
                })));
            // Records that the review prompt was shown, so HaveToOpenReviewPopup does not open it
            // again.
            GameDataManager.Instance.SetFirstCompleteChapter1(2);
        }
        
    }
    
    public void UnlockIndicatorItem(int index)
    {
        DotIndicator.Unlock(index);
    }

    /// <summary>
    /// Jumps straight to a stage with no animation, using offset 1 so every transition helper lands
    /// fully on it. The neighbour is index + 1 for the first stage and index - 1 otherwise.
    /// </summary>
    public void SetIndex(int index)
    {
        currentStageIdx = index;
        currScrollPoint = currentStageIdx * spawnSpaceZ;

        int     nextIdx;
        bool swipeToRight;
        if (index == 0)
        {
            nextIdx = index + 1;
            swipeToRight = false;
        }
        else
        {
            nextIdx = index - 1;
            swipeToRight = true;
        }
        
        
        // Both directions give the same resting Z: index 0 with spacing 10 gives 1 * 10 - 10 = 0,
        // and index 3 gives 2 * 10 + 10 = 30, stored as -30 to match a scroll point of 30.
        MoveContainer(index, nextIdx, 1, swipeToRight);
        UpandDown(modelTransforms[index], modelTransforms[nextIdx], 1);
        Twist(modelTransforms[index], modelTransforms[nextIdx], 1, swipeToRight);
        UpdateSkybox(index, nextIdx, 1);
        UpdateFogColor(index, nextIdx, 1);
        TitleTextContainer.SetIndex(index);
        DotIndicator.SetIndex(index);
        LockContainer.SetIndex(index);
        // Updates the purchase overlay and the infinite badge for the new index.
        CheckCurrentStage();
    }

    /// <summary>
    /// Hands control to ForceSwipeState, whose StateBegin runs after the current state's StateEnd.
    /// </summary>
    public void ForceToInfiniteStage()
    {
        ChangeState(FORCE_SWIPE);
    }

    // infinite base points
    // 현재 인디케이터 포인트
    // 최대치까지 움직임이 100이라고 했을 때의 인풋을 그대로 넣어주면 됨
    // 무한의 경우 입력된 값을 deltaX라고 함

    /// <summary>
    /// 입력값 Normalized Value, 
    /// </summary>
    public void InputUpdate(bool isTouchDown, float input)
    {
        currState.StateUpdate(isTouchDown, input);
        prevDelta = input;
    }

    /// <summary>
    /// Fraction of a spacing that the scroll point lies past the lower stage, counted toward the
    /// side being moved to. At point 25 with spacing 10 it is 0.5 either way; at 23 it is 0.3 to
    /// the right and 0.7 to the left; exactly on a stage it is 0 to the right and 1 to the left.
    /// </summary>
    public float GetScrollOffset(bool toRight)
    {
        var offset = (currScrollPoint % spawnSpaceZ) / spawnSpaceZ;
        if (!toRight)
        {
            return 1 - offset;
        }
        else
        {
            return offset;
        }
    }
    
    public bool IsScrollSnapped(bool toRight)
    {
        // Being at either end of the scroll range also counts as snapped.
        // Resting on a stage gives offset 0 toward the right and 1 toward the left.
        float offset = GetScrollOffset(toRight);
        return UnityEngine.Mathf.Approximately(offset, 0) || UnityEngine.Mathf.Approximately(offset, 1) || currScrollPoint <= 0 || currScrollPoint >= scrollLength;
    }

    /// <summary>
    /// Negative input means the last step moved toward higher indices, because UpdateScroll
    /// subtracts deltaZ from the scroll point.
    /// </summary>
    public bool IsSwipeToRightFromPrev()
    {
        return prevDelta < 0;
    }
    

    /// <summary>
    /// Stage a swipe leaves from: the lower stage when moving right, the higher one when moving
    /// left. At point 25 with spacing 10 this gives 2 right and 3 left; GetSwipeTargetIdx then
    /// returns 3 and 2, the stage on the other side.
    /// </summary>
    public int GetSwipeStartIdx(bool toRight)
    {
        if (toRight)
        {
            return (int)(currScrollPoint / spawnSpaceZ); 
        }
        else
        {
            return (int)(currScrollPoint / spawnSpaceZ) + 1;
        }
    }
    
    public int GetSwipeTargetIdx(bool toRight, int startIdx)
    {
        if (toRight)
        {
            return startIdx + 1; 
        }
        else
        {
            return startIdx - 1;
        }
    }
    
    public void TouchStart(float time)
    {
        scrollstartTime = time;
        
    }

    /// <summary>
    /// Ends the current state before beginning the new one; passing the state that is already
    /// current ends and restarts it.
    /// </summary>
    public void ChangeState(TouchState newState)
    {
        
        if (currState == null)
        {
            newState.StateBegin();
            currState = newState;
        }
        else
        {
            currState.StateEnd();
            newState.StateBegin();
            currState = newState;
        }
    }

    /// <summary>
    /// spawnSpaceZ * (stageLength - 1), set in Awake; the highest allowed scroll point.
    /// </summary>
    private float scrollLength;
    /// <summary>
    /// Last input passed to InputUpdate, used to turn absolute input into a per-call change.
    /// </summary>
    private float prevDelta;
    private float scrollstartTime;
    /// <summary>
    /// Scroll position in Z units from 0 to scrollLength; stage i rests at i * spawnSpaceZ, and
    /// MoveContainer keeps the container's Z at its negative.
    /// </summary>
    private float currScrollPoint;

    /// <summary>
    /// Change since the previous InputUpdate; called from a state during StateUpdate, prevDelta
    /// still holds the previous input.
    /// </summary>
    public float GetScrollDelta(float axisDelta)
    {
        return axisDelta - prevDelta;
    }

    private TouchState currState;
    public       ManualScrollState   MANUAL;
    public  IdleState           IDLE;
    public       AutoSwipeState    SWIPE;
    public      ForceSwipeState    FORCE_SWIPE;
    /// <summary>
    /// UI index of the stage given to SetStage; GetStageColor reads colours by it, not by
    /// currentStageIdx.
    /// </summary>
    private int selectedStageIdx;
    /// <summary>
    /// Clears earlier leaderboard listeners first, so a click reports only once; the listener reads
    /// currentStage at click time.
    /// </summary>
    public void SetStage(LevelPlayBtn stage, int idx)
    {
        currentStage = stage;
        selectedStageIdx = idx;
        stageBestScore.text = string.Format("{0:n0}",GameDataManager.Instance.GetHighTotalScore(currentStage.chapterID));
        if (this.ShowLeaderBoardBtn != null)
        {
            ShowLeaderBoardBtn.onClick.RemoveAllListeners();
            ShowLeaderBoardBtn.onClick.AddListener(
                () =>
                {
                    AchievementManager.Instance.OnClickLeaderBoard(currentStage.chapterID);
                });
        }
    }

    /// <summary>
    /// Shows the gallery and calls Init on every MainGalleryUI under the image parent each time it
    /// opens.
    /// </summary>
    public void SetGallery()
    {
        GalleryUI.SetActive(true);
        foreach (var image in GalleryImageParent.transform.GetComponentsInChildren<MainGalleryUI>())
        {
            image.Init();
        }
    }

    public Color GetStageColor(int colorIdx)
    {
        return stageAsset.stages[selectedStageIdx].ColorSets[colorIdx].color;
    }

    /// <summary>
    /// Does nothing until SetStage has supplied a stage; Unity's bool conversion also treats a
    /// destroyed button as absent. The chapter marked as played is the user's saved selection.
    /// </summary>
    public void PlayStage()
    {
        if (currentStage)
        {
            // 실제 레벨 display되는 정보는 GameDataManager.userData.selectChapter, selectStage
            GameDataManager.Instance.PlayPurchasedChapter(GameDataManager.Instance.userData.selectChapterID);
            currentStage.GotoLevel();
        }
    }

    /// <summary>
    /// Marks the chapter as played through the purchased or not-purchased path, reloads the
    /// selected achievement list, then starts the level through the play button on the model at
    /// uiOrder.
    /// </summary>
    public void PlayStage(Chapter chapter, int uiOrder, bool isPurchasedChapter = true)
    {
        // 실제 레벨 display되는 정보는 GameDataManager.userData.selectChapter, selectStage
        if (isPurchasedChapter)
        {
            GameDataManager.Instance.PlayPurchasedChapter(chapter.chapterID);
        }
        else
        {
            GameDataManager.Instance.PlayNotPurchasedChapter(chapter.chapterID);
        }
        AchievementManager.Instance.LoadSelectedAchievementList(null);
        StageObjects[uiOrder].PlayObject.GetComponent<LevelPlayBtn>().GotoLevel();
    }

    /// <summary>
    /// Returns early if Awake stopped before reading the chapter list; the infinite badge shows
    /// only at UI index 1.
    /// </summary>
    public void CheckCurrentStage()
    {
        if (serverChapterList == null) return;
        if (!serverChapterList[currentStageIdx].isPurchased)
        {
            // Show Purchase BTN
            uiTransition.Switch(MainUITransition.NEED_PURCHASE);
        }
        else
        {
            uiTransition.Switch(MainUITransition.MAIN);
        }
        if (currentStageIdx == 1)
        {
            uiTransition.ShowInfiniteBadge(true);
        }
        else
        {
            uiTransition.ShowInfiniteBadge(false);
        }
    }

    public void BackToMain()
    {
        uiTransition.Switch(MainUITransition.MAIN);
    }
    #region UI_CONTROL

    
    /// <summary>
    /// Sets the scroll point from a swipe's progress offset between currIdx and targetIdx. An
    /// offset of 1 lands on targetIdx and only updates the scroll point, the index and the overlay.
    /// Otherwise, with spacing 10, currIdx 2 and offset 0.4, the point is 24 moving right or 16
    /// moving left, and the index becomes 2 or 1.
    /// </summary>
    public void SetSnapValue(int currIdx, int targetIdx, float offset, bool moveToRight)
    {
        // 1에 가깝게 스냅된 경우
        if (UnityEngine.Mathf.Approximately(offset, 1f) || offset == 1f)
        {
            currScrollPoint = targetIdx * spawnSpaceZ;
            currentStageIdx = targetIdx;
            CheckCurrentStage();
        }
        else
        {
            if(moveToRight)
            {
                currScrollPoint = ((currIdx) * spawnSpaceZ) + (offset * spawnSpaceZ);
            }
            else
            {
                currScrollPoint = ((currIdx) * spawnSpaceZ) - (offset * spawnSpaceZ);
            }
            // Truncation gives the lower of the two stages the point lies between.
            currentStageIdx = (int)(currScrollPoint / spawnSpaceZ);
            MoveContainer(targetIdx, currIdx, offset, moveToRight);
            UpandDown(modelTransforms[targetIdx], modelTransforms[currIdx], offset);
            Twist(modelTransforms[targetIdx], modelTransforms[currIdx], offset, moveToRight);
            UpdateSkybox(targetIdx, currIdx, offset);
            UpdateFogColor(targetIdx, currIdx, offset);
            // Titles, dots and lock buttons jump to the target once the swipe is TitleSnapOffset
            // of the way there, 0.7 by default, before the models finish.
            if (offset >= TitleSnapOffset)
            {
                SnapTitleAndIndicator(targetIdx, moveToRight);
            }
        }
    }

    /// <summary>
    /// Moves the scroll point by input; negative deltaZ moves toward higher indices. With spacing
    /// 10 and ScrollCorrectVal 1.7, deltaZ -0.1 adds 1.7. Points past either end are clamped to the
    /// end stage, and an update that is already resting there returns without redrawing.
    /// </summary>
    public void UpdateScroll(float deltaZ)
    {
        float nextPoint = currScrollPoint + deltaZ * -1 * spawnSpaceZ * ScrollCorrectVal;
        
        if (UnityEngine.Mathf.Approximately(0, nextPoint) || nextPoint <= 0)
        {
            // Already at the start, so further pushes past the left end redraw nothing.
            if (currScrollPoint == 0) return;
            
            currentStageIdx = 0;
            currScrollPoint = 0;
            MoveContainer(0, 1, 1, false);
            UpandDown(modelTransforms[0], modelTransforms[1], 1);
            Twist(modelTransforms[0], modelTransforms[1], 1, false);
            UpdateSkybox(0, 1, 1);
            UpdateFogColor(0, 1, 1);
            SnapTitleAndIndicator(0, false);
        }
        else if (UnityEngine.Mathf.Approximately(scrollLength, nextPoint) || nextPoint >= scrollLength)
        {
            // The right end is tested by stage index rather than by scroll point.
            if (currentStageIdx == stageLength - 1) return;
            
            currentStageIdx = stageLength - 1;
            currScrollPoint = scrollLength;
            MoveContainer(currentStageIdx, currentStageIdx - 1, 1, true);
            UpandDown(modelTransforms[currentStageIdx], modelTransforms[currentStageIdx - 1], 1);
            Twist(modelTransforms[currentStageIdx], modelTransforms[currentStageIdx - 1], 1, true);
            UpdateSkybox(currentStageIdx, currentStageIdx - 1, 1);
            UpdateFogColor(currentStageIdx, currentStageIdx - 1, 1);
            SnapTitleAndIndicator(currentStageIdx, true);
        }
        else
        {
            currScrollPoint = nextPoint;

            currentStageIdx = (int) (currScrollPoint / spawnSpaceZ);

            float offset;
            var ratio = (currScrollPoint % spawnSpaceZ) / spawnSpaceZ;
            bool moveToRight;
            // Zero input takes the right-moving branch.
            if (deltaZ > 0)
            {
                offset = 1 - ratio;
                moveToRight = false;
            }
            else
            {
                offset = ratio;
                moveToRight = true;
            }
            // Worked case with spacing 10 and point 24: index 2, ratio 0.4. Moving right gives
            // offset 0.4 with stage 3 rising over stage 2; moving left gives offset 0.6 with stage
            // 2 rising over stage 3. Both put the container at Z -24.
            int upIdx, downIdx;
            if (moveToRight)
            {
                upIdx = currentStageIdx + 1;
                downIdx = currentStageIdx;
            }
            else
            {
                upIdx = currentStageIdx;
                downIdx = currentStageIdx + 1;
            }
            MoveContainer(upIdx, downIdx, offset, moveToRight);
            UpandDown(modelTransforms[upIdx], modelTransforms[downIdx], offset);
            Twist(modelTransforms[upIdx], modelTransforms[downIdx], offset, moveToRight);
            UpdateSkybox(upIdx, downIdx, offset);
            UpdateFogColor(upIdx, downIdx, offset);
            if (offset >= TitleSnapOffset)
            {
                SnapTitleAndIndicator(upIdx, moveToRight);
            }
        }
    }
    public float RevertOffset = 0.2f;

    /// <summary>
    /// Moves the three index displays together, in the swipe direction.
    /// </summary>
    public void SnapTitleAndIndicator(int targetIdx, bool isRight)
    {
        LockContainer.SnapTo(targetIdx, isRight);
        this.TitleTextContainer.SnapTo(targetIdx, isRight);
        this.DotIndicator.MoveIndicator(targetIdx, isRight);
    }

    /// <summary>
    /// Puts the container at -(downidx * spacing plus or minus offset * spacing), the negated
    /// scroll point: spacing 10, downidx 2, offset 0.4 moving right gives -24. Only Z changes.
    /// </summary>
    void MoveContainer(int upidx, int downidx, float offset, bool moveToRight)
    {
        Vector3 localPos = spawnContainer.localPosition;
        float deltaZ = 0f;
        if(moveToRight)
        {
            deltaZ = ((downidx) * spawnSpaceZ) + (spawnSpaceZ * offset);
        }
        else
        {
            deltaZ = ((downidx) * spawnSpaceZ) - (spawnSpaceZ * offset);
        }
        
        spawnContainer.localPosition = new Vector3(localPos.x, localPos.y, -deltaZ);
    }

    /// <summary>
    /// Offset 0 gives prevIdx's fog colour and 1 gives nextIdx's; the blend goes to every gathered
    /// fog material.
    /// </summary>
    private void UpdateFogColor(int nextIdx, int prevIdx, float offset)
    {
        var prevColor = localStagePrefabs[prevIdx].fogColor;
        var nextColor = localStagePrefabs[nextIdx].fogColor;

        var lerpColor = Color.Lerp(prevColor, nextColor, offset);
        for (int i = 0; i < fogMaterials.Count; i++)
        {
            fogMaterials[i].SetColor(GlobalShaderProps.FogColor, lerpColor);
        }
    }

    /// <summary>
    /// Blends the top and bottom colours of the two stages' gradients by offset, from prevIdx at 0
    /// to nextIdx at 1.
    /// </summary>
    void UpdateSkybox(int nextIdx, int prevIdx, float offset)
    {
        var nextGradient = localStagePrefabs[nextIdx].backGradient.colorKeys;
        var prevGradient = localStagePrefabs[prevIdx].backGradient.colorKeys;

        var lerpTopColor = Color.Lerp(prevGradient[0].color, nextGradient[0].color, offset);
        var lerpBottomColor = Color.Lerp(prevGradient[1].color, nextGradient[1].color, offset);
        
        BackImage.material.SetColor(GlobalShaderProps.TopColor, lerpTopColor);
        BackImage.material.SetColor(GlobalShaderProps.BottomColor, lerpBottomColor);
    }
    
    /// <summary>
    /// Turns the rising model toward 0 and the sinking one away. Moving right, up goes from -twistY
    /// to 0 and down from 0 to twistY; with twistY 90 and offset 0.5 they sit at -45 and 45. Moving
    /// left the signs flip.
    /// </summary>
    void Twist(Transform up, Transform down, float offset, bool isRightFocus)
    {
        if (isRightFocus)
        {
            up.localEulerAngles = new Vector3(0, Mathf.Lerp(-twistY, 0, offset), 0);
            down.localEulerAngles = new Vector3(0, Mathf.Lerp(0, twistY, offset), 0);
        }
        else
        {
            up.localEulerAngles = new Vector3(0, Mathf.Lerp(twistY, 0, offset), 0);
            down.localEulerAngles = new Vector3(0, Mathf.Lerp(0, -twistY, offset), 0);
        }
    }
    
    /// <summary>
    /// Keeps x and z; at offset 0.25 with risingY 8, up sits at baseY + 2 and down at baseY + 6.
    /// </summary>
    void UpandDown(Transform up, Transform down, float       offset)
    {
        var upPos = up.localPosition;
        var downPos = down.localPosition;
            
        up.localPosition = new Vector3(upPos.x, Mathf.Lerp(baseY, baseY + risingY, offset), upPos.z);
        down.localPosition = new Vector3(downPos.x, Mathf.Lerp(baseY + risingY, baseY, offset), downPos.z);
    }
    
    // Focusing
    private bool isFocusing;

    /// <summary>
    /// Animates one step to targetIndex: the container slide and model motion take moveTime and the
    /// colour tweens take colorTime. ContainerMoving clears isFocusing, which FocusLeft and
    /// FocusRight check, and syncs the scroll state when it ends.
    /// </summary>
    private void FocusStage(int targetIndex, bool isRight)
    {
        isFocusing = true;
        StartCoroutine(ContainerMoving(targetIndex, isRight));
            
        var gradient = localStagePrefabs[targetIndex].backGradient;
        var topColor = gradient.colorKeys[0].color;
        var bottomColor = gradient.colorKeys[1].color;
        GraphicUtils.LerpMultiColor(
            new []{GlobalShaderProps.TopColor, GlobalShaderProps.BottomColor}, 
            new []{topColor, bottomColor}, 
              colorTime, this, new []{bgMaterial});
            
        var fogColor = localStagePrefabs[targetIndex].fogColor;
        GraphicUtils.LerpColor(GlobalShaderProps.FogColor, fogColor, colorTime, this, fogMaterials.ToArray());
        
        // Moving right, the stage being left is at targetIndex - 1. The target rises and the stage
        // being left sinks.
        var leavingModel = modelTransforms[isRight ? targetIndex - 1 : targetIndex + 1];
        var targetModel = modelTransforms[targetIndex];
        StartCoroutine(ModelTwistUpDown(targetModel, leavingModel, isRight));
    }

    /// <summary>
    /// Slides the container one spacing from its current Z, so the container has to be resting on a
    /// stage; moving toward higher indices lowers Z. EaseOutCubic(t, start, change, duration) gives
    /// fast-then-slow motion, and the final assignment covers any shortfall from the last frame.
    /// </summary>
    IEnumerator ContainerMoving(int targetIndex, bool isRight)
    {
        var zDelta = isRight ? -spawnSpaceZ : spawnSpaceZ;
        var originPos = spawnContainer.localPosition;
        for (float t = 0f; t < moveTime; t += Time.deltaTime)
        {
            var lerpVal = Ease.EaseOutCubic(t, 0, zDelta, moveTime);
            spawnContainer.localPosition = new Vector3(originPos.x, originPos.y, originPos.z + lerpVal);
            yield return null;
        }
        isFocusing = false;
        spawnContainer.localPosition = new Vector3(originPos.x, originPos.y, originPos.z + zDelta);
        // Titles, dots, lock buttons, the scroll point and the overlay follow, as after a swipe.
        SnapTitleAndIndicator(targetIndex, isRight);
        SetSnapValue(targetIndex, targetIndex, 1f, isRight);
    }

    /// <summary>
    /// Adds rise and twist relative to each model's starting pose instead of setting absolute
    /// values. From rest, moving right, the target goes from baseY and -twistY to baseY + risingY
    /// and 0, while the leaving model goes to baseY and twistY, the same poses Twist and UpandDown
    /// give at offset 1.
    /// </summary>
    IEnumerator ModelTwistUpDown(Transform up, Transform down, bool isRight)
    {
        var upOriginPos = up.localPosition;
        var upOriginYAngle = up.localEulerAngles.y;
        var downOriginPos = down.localPosition;
        var downOriginYAngle = down.localEulerAngles.y;

        for (float t = 0f; t < moveTime; t += Time.deltaTime)
        {
            var riseValue = Ease.EaseOutCubic(t, 0, risingY, moveTime);
            up.localPosition = new Vector3(upOriginPos.x, upOriginPos.y + riseValue, upOriginPos.z);

            var descendValue = Ease.EaseOutCubic(t, 0, -risingY, moveTime);
            down.localPosition = new Vector3(downOriginPos.x, downOriginPos.y + descendValue, downOriginPos.z);

            var twistValue = Ease.EaseOutCubic(t, 0, twistY, moveTime);
            if (isRight)
            {
                up.localEulerAngles = new Vector3(0, upOriginYAngle + twistValue, 0);
                down.localEulerAngles = new Vector3(0, downOriginYAngle + twistValue, 0);
            }
            else
            {
                up.localEulerAngles = new Vector3(0, upOriginYAngle - twistValue, 0);
                down.localEulerAngles = new Vector3(0, downOriginYAngle - twistValue, 0);
            }
            yield return null;
        }

        // Sets the exact end pose, since the loop stops on the last frame before moveTime.
        up.localPosition = new Vector3(upOriginPos.x, upOriginPos.y + risingY, upOriginPos.z);
        down.localPosition = new Vector3(downOriginPos.x, downOriginPos.y - risingY, downOriginPos.z);
        if (isRight)
        {
            up.localEulerAngles = new Vector3(0, upOriginYAngle + twistY, 0);
            down.localEulerAngles = new Vector3(0, downOriginYAngle + twistY, 0);
        }
        else
        {
            up.localEulerAngles = new Vector3(0, upOriginYAngle - twistY, 0);
            down.localEulerAngles = new Vector3(0, downOriginYAngle - twistY, 0);
        }
    }
    
    /// <summary>
    /// Ignored on the last stage, or while a focus animation is still running.
    /// </summary>
    public void FocusRight()
    {
        if (currentStageIdx == stageLength - 1 || isFocusing) return;
        FocusStage(currentStageIdx + 1, true);
            
    }
        
    /// <summary>
    /// Ignored on the first stage, or while a focus animation is still running.
    /// </summary>
    public void FocusLeft()
    {
        if(currentStageIdx == 0 || isFocusing) return;
        FocusStage(currentStageIdx - 1, false);
    }
    #endregion
}
