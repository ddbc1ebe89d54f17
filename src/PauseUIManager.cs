/*
 * Drives the pause screen. Awake caches the image and label under the music and SFX buttons by
 * child name and wires the restart, home, resume, music and SFX buttons; OnDestroy removes those
 * listeners. Each time the panel is enabled it shows the current coin, jewel and key totals and
 * redraws the sound buttons, and while enabled it redraws them again on every language change.
 * Restart and home both save in-game data first, then change level, then clear completed
 * achievements and maintained level data.
 */
using MiveVex;
using MiveVex.Achievement;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using MiveVex.Analytics;

public class PauseUIManager : DataManagerAccessClassParent
{
    public TextMeshProUGUI coinText;
    public TextMeshProUGUI jewelText;
    public TextMeshProUGUI keyText;

    public GameObject musicBtn;
    Image MusicBtnImage;
    TextMeshProUGUI musicText;
    Button musicButton;

    public GameObject sfxBtn;
    Image SFXBtnImage;
    TextMeshProUGUI sfxText;
    Button sfxButton;

    public Button RestartBtn;
    public Button HomeBtn;
    public Button ResumeBtn;

    protected override void Awake()
    {
        base.Awake();

        // Music, SFX Btn 초기화
        MusicBtnImage = musicBtn.transform.Find("Image").GetComponent<Image>();
        // Child names must match exactly, because Find returns null for a missing child and the
        // GetComponent call on it would then fail.
        musicText = musicBtn.transform.Find("Music Btn Text").GetComponent<TextMeshProUGUI>();

        SFXBtnImage = sfxBtn.transform.Find("Image").GetComponent<Image>();
        sfxText = sfxBtn.transform.Find("SFX Btn Text").GetComponent<TextMeshProUGUI>();

        // Restart Btn
        RestartBtn.gameObject.SetActive(true);
        // Only the GameDataManager call is guarded by IsExist; the other singletons are used
        // without a check.
        RestartBtn.onClick.AddListener(()=>
        {
            if (Singleton<GameDataManager>.IsExist())
            {
                Singleton<GameDataManager>.Instance.RetryChapterBtnClicked();
            }

            // Saving comes before the restart so the current totals are written before the level
            // resets.
            dataManager.SaveIngameData();
            Singleton<LevelManager>.Instance.RestartGame();

            Singleton<AchievementManager>.Instance.ClearCompletedAchievements();
            Singleton<LevelManager>.Instance.ClearMaintainedData();
        });

        // Home Btn
        HomeBtn.onClick.AddListener(() =>
        {
            dataManager.SaveIngameData();
            Singleton<LevelManager>.Instance.GotoLevel("main_runtime");

            Singleton<AchievementManager>.Instance.ClearCompletedAchievements();
            Singleton<LevelManager>.Instance.ClearMaintainedData();
        });

        // Resume Btn
        ResumeBtn.onClick.AddListener(()=>
        {
            // Resuming goes through a countdown rather than unpausing at once.
            Singleton<GameManager>.Instance.UnPauseByCountdown();
        });

        // Music Btn
        musicButton = musicBtn.GetComponent<Button>();
        musicButton.onClick.AddListener(() =>
        {
            // Flips the current MusicOn value, then redraws the button from the value read back
            // afterwards.
            Singleton<SoundManager>.Instance.SetMusicOn(!Singleton<SoundManager>.Instance.MusicOn, false, false);
            Singleton<SoundManager>.Instance.SetMusicBtn(MusicBtnImage, musicText, Singleton<SoundManager>.Instance.MusicOn);
        });

        // SFX Btn
        sfxButton = sfxBtn.GetComponent<Button>();
        sfxButton.onClick.AddListener(() =>
        {
                Singleton<SoundManager>.Instance.SetSFXOn(!Singleton<SoundManager>.Instance.SfxOn);
                Singleton<SoundManager>.Instance.SetSFXBtn(SFXBtnImage, sfxText, Singleton<SoundManager>.Instance.SfxOn);
        });
    }

    private void OnDestroy()
    {
        RestartBtn.onClick.RemoveAllListeners();
        HomeBtn.onClick.RemoveAllListeners();
        ResumeBtn.onClick.RemoveAllListeners();
        musicButton.onClick.RemoveAllListeners();
        sfxButton.onClick.RemoveAllListeners();
    }

    void OnEnable()
    {
        // The "n0" format adds group separators and no decimals, so 12345 shows as "12,345" under
        // an English culture.
        coinText.text = string.Format("{0:n0}", dataManager.totalCoin);
        jewelText.text = string.Format("{0:n0}", dataManager.totalJewel);
        keyText.text = string.Format("{0:n0}", dataManager.totalKeys);

        // Subscribing here and unsubscribing in OnDisable keeps a hidden panel from handling the
        // event; the immediate call covers changes made while it was disabled.
        LanguageManager.LanguageChanged += SetMusicBtnBySMOption;
        SetMusicBtnBySMOption();
    }

    private void OnDisable()
    {
        LanguageManager.LanguageChanged -= SetMusicBtnBySMOption;
    }

    /// <summary>
    /// Redraws both sound buttons from SoundManager's current flags.
    /// </summary>
    private void SetMusicBtnBySMOption()
    {
        Singleton<SoundManager>.Instance.SetMusicBtn(MusicBtnImage, musicText, Singleton<SoundManager>.Instance.MusicOn);
        Singleton<SoundManager>.Instance.SetSFXBtn(SFXBtnImage, sfxText, Singleton<SoundManager>.Instance.SfxOn);
    }
}
