/*
 * Drives a tutorial scene in which an Animator shows each guide step and level triggers advance
 * it. Game time is paused by setting Time.timeScale to zero while a guide or the pause menu is
 * open. Awake wires the canvas buttons, caches the sound toggle images and texts, starts tutorial
 * music and activates only the level chosen by tutorialIndex. Freezes from guides, fever events
 * and pause all share one flag in FreezePlayerMoving. Skipping or finishing marks the tutorial
 * complete, stops Timing coroutines and loads the main scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;

using MovementEffects;


public class TutorialManager : Singleton<TutorialManager>
{
    /// <summary>
    /// Starts at -1 so the first area, index 0, counts as new.
    /// </summary>
    private int currentTutorialIdx = -1;
    /// <summary>
    /// Static, so it keeps its value across scene loads; it picks both the level to activate and
    /// the tutorial to mark complete.
    /// </summary>
    public static int tutorialIndex;

    private int paramNextTrigger;

    public Animator animator;
    
    //CanvasButton만 따로 빼준다.
    public Button PauseButton;
    public Button ResumeButton;

    public Button GuideOKButton;
    public Button TrainingGoButton;
    public Button TutorialFinishButton;
    public Button SkipButton;

    public Button PauseHomeButton;
    public Button PauseMusicButton;
    public Button PauseSFXButton;

    RigidbodyInterface playerRigidbody;
    public Transform[] CheckPoints = null;
    public GameObject[] tutorialLevels;
    Vector3 freezedVelocity;
    bool isPlayerFreezed = false;

    private Image MusicBtnImage;
    private TextMeshProUGUI musicText;
    private Image SFXBtnImage;
    private TextMeshProUGUI sfxText;



    protected override void Awake()
    {
        base.Awake();

        paramNextTrigger = Animator.StringToHash("NextTrigger");

        PauseButton.onClick.AddListener(OnClickPauseButton);//Canvas button
        ResumeButton.onClick.AddListener(OnClickResumeButton);//Canvas button
        GuideOKButton.onClick.AddListener(OnGuideOKButton);//Canvas button

        TrainingGoButton.onClick.AddListener(OnGuideOKButton);

        TutorialFinishButton.onClick.AddListener(FinishTutorial);//Canvas button
        SkipButton.onClick.AddListener(SkipTutorial);//Canvas button

        // Leaving through the pause menu takes the skip path, so the tutorial is still marked
        // complete.
        PauseHomeButton.onClick.AddListener(SkipTutorial);//Canvas button

        // These need children named exactly as given; a missing one makes Find return null and
        // GetComponent throw.
        MusicBtnImage = PauseMusicButton.transform.Find("Image").GetComponent<Image>();
        musicText = PauseMusicButton.transform.Find("Music Btn Text").GetComponent<TextMeshProUGUI>();
        SFXBtnImage = PauseSFXButton.transform.Find("Image").GetComponent<Image>();
        sfxText = PauseSFXButton.transform.Find("SFX Btn Text").GetComponent<TextMeshProUGUI>();

        PauseMusicButton.onClick.AddListener(() =>
        {
            SoundManager.Instance.SetMusicOn(!SoundManager.Instance.MusicOn);
            SoundManager.Instance.SetMusicBtn(MusicBtnImage, musicText, SoundManager.Instance.MusicOn);
        });
        PauseSFXButton.onClick.AddListener(() =>
        {
            SoundManager.Instance.SetSFXOn(!SoundManager.Instance.SfxOn);
            SoundManager.Instance.SetSFXBtn(SFXBtnImage, sfxText, SoundManager.Instance.SfxOn);
        });

        SoundManager.Instance.PlayBackgroundMusicTutorial();
        EventLogManager.SendEventLog(EventLogKeys.NEW_ONE_TUTORIAL_START);

        // An index at or past the array end leaves every level as it is; otherwise only the
        // matching level stays active.
        if (tutorialLevels != null && tutorialIndex < tutorialLevels.Length)
        {
            for (int i = 0; i < tutorialLevels.Length; i++)
            {
                if (tutorialIndex == i)
                {
                    tutorialLevels[i].SetActive(true);
                }
                else
                {
                    tutorialLevels[i].SetActive(false);
                }
            }
        }
    }

    void OnDestroy()
    {
        // Restores normal time in case the scene is left while frozen, for example from the pause
        // menu's home button.
        Time.timeScale = 1f;
        if (SoundManager.IsExist())
        {
            SoundManager.Instance.StopBackgroundMusicTutorial();
        }
    }

    void OnEnable()
    {
        // Awake has already run, so the cached button parts exist; the refresh repeats on each
        // language change.
        LanguageManager.LanguageChanged += SetMusicBtnBySMOption;
        SetMusicBtnBySMOption();
    }

    void OnDisable()
    {
        LanguageManager.LanguageChanged -= SetMusicBtnBySMOption;
    }

    void SetMusicBtnBySMOption()
    {
        SoundManager.Instance.SetMusicBtn(MusicBtnImage, musicText, SoundManager.Instance.MusicOn);
        SoundManager.Instance.SetSFXBtn(SFXBtnImage, sfxText, SoundManager.Instance.SfxOn);
    }

    public void SkipTutorial()
    {
        Tutorial.GetTutorial(tutorialIndex).IsComplete = true;
        Timing.KillCoroutines();
        EventLogManager.SendEventLog(EventLogKeys.NEW_ONE_TUTORIAL_SKIP);
        GotoMain();
    }

    public void FinishTutorial()
    {
        Tutorial.GetTutorial(tutorialIndex).IsComplete = true;
        EventLogManager.SendEventLog(EventLogKeys.NEW_ONE_TUTORIAL_COMPLETE);

        // Only finishing saves the in-game tutorial data; skipping does not.
        GameDataManager.Instance.SaveTutorialIngameData();

        Timing.KillCoroutines();
        GotoMain();
    }

    private void GotoMain()
    {
        GameDataManager.Instance.LoadMainScene();
    }


    public void OnFeverHighlighted()
    {
        FeverComponent.Instance.ForceToGaugeFull();
        StopPlayerFromAnim();
    }

    public void OnFeverStarted()
    {
        Debug.Log("OnFeverStart");
        OnGuideOKButton();
    }

    public void OnPlayerCharacterDead(Vector3 deadPosition)
    {
        // Respawns at x 0, height 3, keeping the z reached, so progress along the track is kept.
        LevelManager.Instance.TutorialResetCharacter(new Vector3(0f, 3f, deadPosition.z));
    }

    public void OnTriggerLevel(int newAreaIndex, RigidbodyInterface playerRigidbody)
    {
        this.playerRigidbody = playerRigidbody;
        // Areas only move forward: with index 2 current, a trigger for 1 or 2 does nothing and one
        // for 3 fires NextTrigger and sets Tutorial to 3.
        if (currentTutorialIdx < newAreaIndex)
        {
            currentTutorialIdx = newAreaIndex;
            animator.SetTrigger(paramNextTrigger);
            animator.SetInteger("Tutorial", currentTutorialIdx);
        }
    }

    public void StopPlayerFromAnim()
    {
        FreezePlayerMoving(true);
    }

    public void ResumePlayerFromAnim()
    {
        FreezePlayerMoving(false);
    }

    public void ResumePlayerAndInitFever()
    {
        FreezePlayerMoving(false);
        FeverComponent.Instance.InitFeverGuageAmount();
    }

    public void IsControlGuideON()
    {
        animator.SetBool("IsGuide", true);
    }

    public void BeginTutorial4WithGuideOff()
    {
        animator.SetBool("IsGuide", false);
        StopPlayerFromAnim();
    }

    public void FreezePlayerMoving(bool isRequestFreeze)
    {
        // Repeated requests are ignored, and one flag serves guides and pause alike, so any
        // unfreeze ends whichever freeze is active.
        if(isPlayerFreezed == isRequestFreeze)
        {
            return;
        }

        isPlayerFreezed = isRequestFreeze;
        if (isPlayerFreezed)
        {
            CameraBehavior.Instance.GetComponent<MobileBlur>().enabled = true;

            // A time scale of zero halts time-based movement and physics until it is set back to
            // 1.
            Time.timeScale = 0f;
        }
        else
        {
            //Keep going
            CameraBehavior.Instance.GetComponent<MobileBlur>().enabled = false;

            Time.timeScale = 1f;
        }
    }

    public void OnGuideOKButton()
    {
        FreezePlayerMoving(false);
        // Shared by the guide and training buttons and by OnFeverStarted.
        animator.SetTrigger("Close");
        animator.SetInteger("Tutorial", -1);
    }

    public void OnClickPauseButton()
    {
        animator.SetBool("IsPause", true);
        FreezePlayerMoving(true);
    }

    public void OnClickResumeButton()
    {
        FreezePlayerMoving(false);
        animator.SetBool("IsPause", false);
    }
}
