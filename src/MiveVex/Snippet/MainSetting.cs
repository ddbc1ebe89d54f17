using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MiveVex.Snippet
{
    /// <summary>
    /// The menu's settings panel: the music and effect sound buttons, laid out as on the pause
    /// screen (an "Image" child and a "Music Btn Text" / "SFX Btn Text" child).
    /// </summary>
    public class MainSetting : Singleton<MainSetting>
    {
        [Header("Sound Buttons")]
        public GameObject musicBtn;
        public GameObject sfxBtn;

        private Image musicBtnImage;
        private TextMeshProUGUI musicText;
        private Image sfxBtnImage;
        private TextMeshProUGUI sfxText;

        protected override void Awake()
        {
            base.Awake();
            musicBtnImage = musicBtn.transform.Find("Image").GetComponent<Image>();
            musicText = musicBtn.transform.Find("Music Btn Text").GetComponent<TextMeshProUGUI>();
            sfxBtnImage = sfxBtn.transform.Find("Image").GetComponent<Image>();
            sfxText = sfxBtn.transform.Find("SFX Btn Text").GetComponent<TextMeshProUGUI>();

            musicBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                SoundManager.Instance.SetMusicOn(!SoundManager.Instance.MusicOn);
                UpdateBtns();
            });
            sfxBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                SoundManager.Instance.SetSFXOn(!SoundManager.Instance.SfxOn);
                UpdateBtns();
            });
        }

        /// <summary>
        /// Redraws both buttons from SoundManager's saved state.
        /// </summary>
        public void UpdateBtns()
        {
            SoundManager.Instance.SetMusicBtn(musicBtnImage, musicText, SoundManager.Instance.MusicOn);
            SoundManager.Instance.SetSFXBtn(sfxBtnImage, sfxText, SoundManager.Instance.SfxOn);
        }
    }
}
