/*
 * HUD for a run. It shows distance or progress toward the finish and the coin total with a
 * multiplier icon. It also shows short fade-in, hold and fade-out popups for combos, artifacts, ad
 * boxes, and trick or color-change messages. Every popup coroutine runs under one shared tag, so
 * starting a popup kills the running one and hides the rest, keeping one visible at a time. Start
 * reads the finish distance and mode from the scene's spawner, which UpdateScore relies on. The
 * coin-add animation uses its own handle, separate from that tag.
 */
using System.Collections.Generic;
using System.Text;
using MovementEffects;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MiveVex;
using MiveVex.Achievement;
using MiveVex.API;
using MiveVex.Notification;

public class InGameUICanvasComp : Singleton<InGameUICanvasComp> {
    public TextMeshProUGUI score;
    public Slider DistanceSlider;

    [Space]
    public GameObject ComboPanel;
    public CanvasGroup ComboCanvasGroup;
    private Animator ComboAnimator;
    /// <summary>
    /// Fade durations in seconds, used by both ComboUpdate and OpenPopup.
    /// </summary>
    private float fadeInTime = 0.5f;
    private float fadeOutTime = 0.5f;
    public TextMeshProUGUI comboText;
    public TextMeshProUGUI comboCountText;
    public TextMeshProUGUI comboMultiplierText;

    public TextMeshProUGUI coin;

    [Space]
    public CanvasGroup ArtifactCanvasGroup;
    public Animator ArtifactAnimator;

    [Space]
    public CanvasGroup AdBoxCanvasGroup;
    public Animator AdBoxAnimator;
    public TextMeshProUGUI AdBoxText;

    [Space]
    public CanvasGroup MissionCompleteCanvasGroup;
    public Animator MissionAnimator;
    public TextMeshProUGUI MissionLevelText;

    [Space]
    public CanvasGroup SkillInfoCanvasGroup;
    public Animator SkillInfoAnimator;
    public TextMeshProUGUI ColorText;
    public TextMeshProUGUI OppsText;
    public TextMeshProUGUI GoodText;
    public TextMeshProUGUI GreatText;
    public TextMeshProUGUI PerfectText;

    StringBuilder strBuilder;
    /// <summary>
    /// Coin multiplier recorded by ComboUpdate when a combo popup starts.
    /// </summary>
    int prevMultiplier;

    protected DataManagerBase dataManager;

    /// <summary>
    /// Tag shared by every popup coroutine, so a single KillCoroutines call stops whichever is
    /// running; OnDisable uses it too.
    /// </summary>
    const string CoroutineTag = "InGamePopup";

    /// <summary>
    /// Distance that counts as 100% in finite mode; isInfinityMode switches UpdateScore to plain
    /// meters instead.
    /// </summary>
    private float finishDistance;
    private bool isInfinityMode;

    // Use this for initialization
    protected override void Awake() {
        if (GameDataManager.IsExist()) {
            dataManager = GameDataManager.Instance;
        }
        else {
            dataManager = SceneTestGameDataManager.Instance;
        }
        base.Awake();

        strBuilder = new StringBuilder();
        ComboAnimator = ComboPanel.GetComponent<Animator>();
    }

    void Start() {
        HideAllPopup();
        // In a tutorial both fields keep their defaults. UpdateScore returns early in a tutorial,
        // so they are not used there.
        if (!LevelManager.Instance.IsTutorial) {
            SRunnerSpawner spawner = (SRunnerSpawner)FindObjectOfType(typeof(SRunnerSpawner));
            if (spawner != null) {
                finishDistance = spawner.DistanceToEnd;
                isInfinityMode = spawner.isInfinityMode;
            }
            else {
                // Without a spawner the HUD falls back to endless mode, and 1500 is kept as the
                // finish distance.
                finishDistance = 1500;
                isInfinityMode = true;
            }
        }

        score.text = "0m";

        if (LevelManager.IsExist()) {
            LevelManager.Instance.ShowMaintainedData();
        }
        else {
            coin.text = "0";
        }
    }

    public void UpdateScore(int scoreValue) {
        if (LevelManager.Instance.IsTutorial) {
            DistanceSlider.gameObject.SetActive(false);
            return;
        }
        if (isInfinityMode) {
            score.text = string.Format("{0}m", scoreValue);
            DistanceSlider.gameObject.SetActive(false);
        }
        else {
            // With finishDistance 1500, a score of 600 shows "600/1500m " and a slider value of
            // 0.4. A score of 1500 or more shows "100%" with a full slider.
            if (scoreValue >= finishDistance) {
                score.text = string.Format("{0}%", 100);
                DistanceSlider.gameObject.SetActive(true);
                DistanceSlider.value = 1;
            }
            else {
                float progress = scoreValue / finishDistance;
                score.text = string.Format("{0}/{1}m ", scoreValue, finishDistance);
                DistanceSlider.gameObject.SetActive(true);
                DistanceSlider.value = progress;
            }
        }
    }

    public void UpdateCombo(int comboValue) {
        // Coins are redrawn on every combo change, including a reset. A combo of 0 or 1 then hides
        // the combo panel at once, while larger values restart the combo popup.
        UpdateCoin(dataManager.ingameTotalCoin, dataManager.coinMultiplier);

        if (comboValue <= 1) {
            ComboCanvasGroup.alpha = 0;
        }
        else {
            Timing.KillCoroutines(InGameUICanvasComp.CoroutineTag);
            Timing.RunCoroutine(ComboUpdate(comboValue), InGameUICanvasComp.CoroutineTag);
        }
    }

    public void ObtainArtifact() {
        Timing.KillCoroutines(InGameUICanvasComp.CoroutineTag);
        HideAllPopup();
        ArtifactAnimator.SetTrigger("On");
        Timing.RunCoroutine(OpenPopup(ArtifactCanvasGroup), InGameUICanvasComp.CoroutineTag);
    }

    public void ObtainAdBox(AdBox.AdBoxType adbox) {
        Timing.KillCoroutines(InGameUICanvasComp.CoroutineTag);
        HideAllPopup();
        AdBoxAnimator.SetTrigger("On");
        // Each of the four box types sets its own label; any other type leaves the previous text
        // in place.
        if (adbox == AdBox.AdBoxType.Min5) {
            AdBoxText.text = "RARE BOX!";
        }
        else if (adbox == AdBox.AdBoxType.Min30) {
            AdBoxText.text = "EPIC BOX!";
        }
        else if (adbox == AdBox.AdBoxType.Min120) {
            AdBoxText.text = "UNIQUE BOX!";
        }
        else if (adbox == AdBox.AdBoxType.Min360) {
            AdBoxText.text = "LEGEND BOX!";
        }

        Timing.RunCoroutine(OpenPopup(AdBoxCanvasGroup), InGameUICanvasComp.CoroutineTag);
    }

    public void MissionComplete(SnowRunAchievement sra) {
    }

    public void ShowSkillInfo(SnowBoardPlayer.TrickType type) {
        Timing.KillCoroutines(InGameUICanvasComp.CoroutineTag);
        HideAllPopup();

        SkillInfoAnimator.SetTrigger("On");
        OppsText.gameObject.SetActive(false);
        GoodText.gameObject.SetActive(false);
        GreatText.gameObject.SetActive(false);
        PerfectText.gameObject.SetActive(false);
        ColorText.gameObject.SetActive(false);

        switch (type) {
            case SnowBoardPlayer.TrickType.OPPS:
                OppsText.gameObject.SetActive(true);
                break;
            case SnowBoardPlayer.TrickType.GOOD:
                GoodText.gameObject.SetActive(true);
                break;
            case SnowBoardPlayer.TrickType.GREAT:
                GreatText.gameObject.SetActive(true);
                break;
            case SnowBoardPlayer.TrickType.PERFECT:
                PerfectText.gameObject.SetActive(true);
                break;
        }

        Timing.RunCoroutine(OpenPopup(SkillInfoCanvasGroup), InGameUICanvasComp.CoroutineTag);
    }

    public void ShowColorChange(Color? color = null) {
        Timing.KillCoroutines(InGameUICanvasComp.CoroutineTag);
        HideAllPopup();

        SkillInfoAnimator.SetTrigger("On");
        OppsText.gameObject.SetActive(false);
        GoodText.gameObject.SetActive(false);
        GreatText.gameObject.SetActive(false);
        PerfectText.gameObject.SetActive(false);
        ColorText.gameObject.SetActive(true);

        // A null color leaves ColorText at whatever color it last had.
        if (color != null) {
            ColorText.color = color.Value;
        }

        Timing.RunCoroutine(OpenPopup(SkillInfoCanvasGroup), InGameUICanvasComp.CoroutineTag);
    }

    void OnEnable() {
        HideAllPopup();
    }

    /// <summary>
    /// Only sets alpha to zero; animator states and which text objects are active stay as they
    /// were.
    /// </summary>
    private void HideAllPopup() {
        ComboCanvasGroup.alpha = 0;
        ArtifactCanvasGroup.alpha = 0;
        AdBoxCanvasGroup.alpha = 0;
        MissionCompleteCanvasGroup.alpha = 0;
        SkillInfoCanvasGroup.alpha = 0;
    }

    public void OnDisable() {
        // Stops any tagged popup when the object is disabled; alpha is reset in OnEnable when it
        // comes back.
        Timing.KillCoroutines(InGameUICanvasComp.CoroutineTag);
    }

    private IEnumerator<float> ComboUpdate(int comboValue) {

        HideAllPopup();

        ComboCanvasGroup.alpha = 1;
        ComboAnimator.SetTrigger("On");

        comboMultiplierText.text = "";

        // Thresholds are checked in rising order and the last match wins. For example, 12 passes
        // 3, 5 and 10 and ends as "GREAT!" with that color.
        if (comboValue < 3) {
            comboText.text = "COMBO!";
            comboCountText.color = MiveVexUtil.ConvertColor("FFFC8BFF");
        }

        if (comboValue >= 3) {
            comboText.text = "NICE!";
            comboCountText.color = MiveVexUtil.ConvertColor("FF9C00FF");
        }

        if (comboValue >= 5) {
            comboText.text = "GOOD!";
            comboCountText.color = MiveVexUtil.ConvertColor("01EBB7FF");
        }

        if (comboValue >= 10) {
            comboText.text = "GREAT!";
            comboCountText.color = MiveVexUtil.ConvertColor("FF007EFF");
        }

        if (comboValue >= 15) {
            comboText.text = "EXCELLENT!";
            comboCountText.color = MiveVexUtil.ConvertColor("A800FFFF");
        }

        if (comboValue >= 30) {
            comboText.text = "INCREDIBLE!";
            comboCountText.color = MiveVexUtil.ConvertColor("282828FF");
        }

        prevMultiplier = dataManager.coinMultiplier;
        comboCountText.text = string.Format("{0}", comboValue);

        float fadeInStartTime = Time.time;
        while (true) {
            // Uses scaled Time.time, so the fade stalls while timeScale is zero. Lerp from the
            // current alpha with t equal to elapsed time over duration moves faster than linear,
            // and the loop exits before t reaches 1.
            if (fadeInStartTime + fadeInTime > Time.time) {
                ComboCanvasGroup.alpha = Mathf.Lerp(ComboCanvasGroup.alpha, 1, (Time.time - fadeInStartTime) / fadeInTime);
                yield return Timing.WaitForOneFrame;
            }
            else {
                break;
            }
        }

        // Keeps the popup shown for one second between the fade-in and the fade-out.
        yield return Timing.WaitForSeconds(1f);

        float fadeOutStartTime = Time.time;
        while (true) {
            if (fadeOutStartTime + fadeOutTime > Time.time) {
                ComboCanvasGroup.alpha = Mathf.Lerp(ComboCanvasGroup.alpha, 0, (Time.time - fadeOutStartTime) / fadeOutTime);
                yield return Timing.WaitForOneFrame;
            }
            else {
                break;
            }
        }

        // Forces alpha to zero, because the fade-out loop stops with t below 1 and can leave a
        // small alpha.
        ComboCanvasGroup.alpha = 0;
    }

    /// <summary>
    /// Runs the same fade-in, one-second hold and fade-out as ComboUpdate for any group, but
    /// without forcing alpha to zero at the end.
    /// </summary>
    private IEnumerator<float> OpenPopup(CanvasGroup group) {
        float fadeInStartTime = Time.time;
        while (true) {
            if (fadeInStartTime + fadeInTime > Time.time) {
                group.alpha = Mathf.Lerp(group.alpha, 1, (Time.time - fadeInStartTime) / fadeInTime);
                yield return Timing.WaitForOneFrame;
            }
            else {
                break;
            }
        }

        yield return Timing.WaitForSeconds(1f);

        float fadeOutStartTime = Time.time;
        while (true) {
            if (fadeOutStartTime + fadeOutTime > Time.time) {
                group.alpha = Mathf.Lerp(group.alpha, 0, (Time.time - fadeOutStartTime) / fadeOutTime);
                yield return Timing.WaitForOneFrame;
            }
            else {
                break;
            }
        }
    }

    /// <summary>
    /// Multipliers 2, 3, 4, 5 and 10 map to icon sprites 0 to 4, placed before the total. Any other
    /// multiplier, including 1, shows only the comma-formatted total. For example, multiplier 3 and
    /// 12345 coins gives "&lt;sprite=1&gt;" followed by the total with group separators.
    /// </summary>
    public void UpdateCoin(int totalCoin, int multiplier) {
        int iconIndex = 0;
        switch (multiplier) {
            case 2:
                iconIndex = 0; break;
            case 3:
                iconIndex = 1; break;
            case 4:
                iconIndex = 2; break;
            case 5:
                iconIndex = 3; break;
            case 10:
                iconIndex = 4; break;
            default:
                iconIndex = -1; break;
        }
        string coinStr;
        if(iconIndex == -1) {
            coinStr = MiveVexUtil.NumericFormatCommaString(totalCoin);
        } else {
            coinStr = string.Format("<sprite={0}> {1:n0}", iconIndex, totalCoin);
        }
        coin.text = coinStr;
    }

    CoroutineHandle _coCoinAddHandler;
    /// <summary>
    /// Animates the coin text from the previous total to the new one over one second. A previous
    /// total of 0 jumps straight to the plain total instead. The text flashes yellow, or #43c4db
    /// when the previous total exceeds dataManager.totalCoin. The completion callback redraws the
    /// text with the multiplier icon through the two-argument UpdateCoin.
    /// </summary>
    public void UpdateCoin(int prevTotalCoin, int totalCoin, int multiplier) {
        if (prevTotalCoin == 0) {
            coin.text = MiveVexUtil.NumericFormatCommaString(totalCoin);
            return;
        }

        Color addColor = Color.yellow;
        if (prevTotalCoin > dataManager.totalCoin) {
            ColorUtility.TryParseHtmlString("#43c4db", out addColor);
        }

        
        // Kills an unfinished animation so that two animations never write the coin text at once;
        // the new one starts from the prevTotalCoin passed in.
        if (_coCoinAddHandler != null && _coCoinAddHandler.IsRunning) {
            Timing.KillCoroutines(_coCoinAddHandler);
        }

        _coCoinAddHandler = Timing.RunCoroutine(MiveVexUtil.TextAddAnimationWithMultiplier(coin, prevTotalCoin, totalCoin, 1f, addColor, multiplier, () => {
            UpdateCoin(totalCoin, multiplier); 
        }));
    }
}
