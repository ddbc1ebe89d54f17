/*
 * Fills in one chapter navigation button from a Chapter and the game data, or the fixed basecamp
 * button when no chapter is set. SetChapterData stores the chapter and RefreshUI then redraws it,
 * so RefreshUI must follow each change. A chapter is drawn purchased, unlocked when the previous
 * chapter is clear, or locked. Infinity-mode chapters are repainted afterwards by the same
 * previous-chapter test. Clicking sends the chapter's sorting order to MainUIController, or loads
 * the tutorial scene for basecamp.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using TMPro;

namespace MiveVex
{
    public class NavBtn : MonoBehaviour
    {
        public Button ChapterBtn;
        public Slider ProgressSlider;
        public Image ButtonImg;
        public TextMeshProUGUI ChapterNameText;
        public TextMeshProUGUI ChapterIndexText;
        public Image LockIcon;
        public Image ChapterIcon;
        public Sprite purchasedSprite;
        public Sprite unpurchasedSprite;
        public Sprite[] chapterIcons;
        public TextMeshProUGUI TotalProgressText;

        /// <summary>
        /// Null marks the basecamp button, and RefreshUI branches on it.
        /// </summary>
        public Chapter chapter;

        #region Public methods

        public void SetChapterData(Chapter ch)
        {
            chapter = ch;
        }

        /// <summary>
        /// Only toggles the slider's drag handle; RefreshUI sets it again from the chapter's
        /// distances.
        /// </summary>
        public void SetSliderHandler(bool visible)
        {
            ProgressSlider.handleRect.gameObject.SetActive(visible);
        }

        /// <summary>
        /// Each call replaces the click listener, so a click runs the handler once however often the
        /// button is refreshed.
        /// </summary>
        public void RefreshUI()
        {
            // Basecamp에 대한 UI처리
            if (chapter == null)
            {
                RefreshBasecampBtn();
                return;
            }

            // 각 버튼 Progress 처리
            if (GameDataManager.Instance.chapterData.chapterList.Count == chapter.MySortingOrder + 1)
                ProgressSlider.gameObject.SetActive(false);
            else
                ProgressSlider.gameObject.SetActive(true);
            ChapterNameText.text = chapter.chapterName;
            // The displayed index is one-based: sorting order 0 shows "1", leaving "0" for
            // basecamp.
            ChapterIndexText.text = (chapter.MySortingOrder + 1).ToString();
            // The handle is hidden when no distance is recorded or the goal is reached, e.g.
            // highDistance 0, or 500 of a goal of 500.
            if (chapter.highDistance == 0 || chapter.highDistance >= chapter.goalDistance)
                ProgressSlider.handleRect.gameObject.SetActive(false);
            else
                ProgressSlider.handleRect.gameObject.SetActive(true);
            // Total completion across all chapters, formatted with "n0" as a whole number, e.g.
            // 42.6 becomes "43%".
            TotalProgressText.text = $"{GameDataManager.Instance.chapterData.GetTotalCompleteProgressPercent():n0}%";
            // Purchased chapters get the purchased sprite in white with a gray index. Otherwise
            // the previous chapter's clear state decides between the unlocked look and the locked,
            // black-tinted look.
            if (chapter.isPurchased)
            {
                ButtonImg.sprite = purchasedSprite;
                ButtonImg.color = Color.white;
                ChapterIndexText.color = Color.gray;
                ChapterIndexText.gameObject.SetActive(true);
                LockIcon.gameObject.SetActive(false);
            }
            else if (GameDataManager.Instance.chapterData.GetChapterByID(chapter.GetPrevChapterID()).IsClear())
            {
                ButtonImg.sprite = unpurchasedSprite;
                ButtonImg.color = Color.white;
                ChapterIndexText.color = Color.white;
                ChapterIndexText.gameObject.SetActive(true);
                LockIcon.gameObject.SetActive(false);
            }
            else
            {
                ButtonImg.sprite = purchasedSprite;
                ButtonImg.color = Color.black;
                // This deactivates the index text rather than recoloring it; the branches above
                // reactivate it.
                ChapterIndexText.gameObject.SetActive(false);
                LockIcon.gameObject.SetActive(true);
            }

            // Both fields are integers, so this is integer division, e.g. 300/500 gives 0, and the
            // slider reads 0 until the goal is reached.
            ProgressSlider.value = chapter.highDistance / chapter.goalDistance;
            ChapterBtn.onClick.RemoveAllListeners();
            // The handler reads the chapter field when clicked, so it uses whatever chapter is set
            // at that moment.
            ChapterBtn.onClick.AddListener(() =>
            {
                MainUIController.Instance.SetIndex(chapter.MySortingOrder);
                MainUIController.Instance.OnClickNavBtn();
            });
            // Icons are indexed by sorting order. One is shown only when the previous chapter is
            // clear and the array has an entry at that index; otherwise the icon is hidden.
            if (GameDataManager.Instance.chapterData.GetChapterByID(chapter.GetPrevChapterID()).IsClear())
            {
                if (chapter.MySortingOrder < chapterIcons.Length)
                {
                    ChapterIcon.sprite = chapterIcons[chapter.MySortingOrder];
                    ChapterIcon.gameObject.SetActive(true);
                }
                else
                {
                    ChapterIcon.gameObject.SetActive(false);
                }
            }
            else
            {
                ChapterIcon.gameObject.SetActive(false);
            }

            // 무한모드에 대한 예외처리
            if (chapter.isInfinityMode)
            {
                // Repaints the lock state of infinity-mode chapters after the steps above, so the
                // purchased look is replaced by the unlocked or locked look even when isPurchased
                // is true.
                if (GameDataManager.Instance.chapterData.GetChapterByID(chapter.GetPrevChapterID()).IsClear())
                {
                    ButtonImg.sprite = unpurchasedSprite;
                    ButtonImg.color = Color.white;
                    ChapterIndexText.color = Color.white;
                    LockIcon.gameObject.SetActive(false);
                }
                else
                {
                    ButtonImg.sprite = purchasedSprite;
                    ButtonImg.color = Color.black;
                    ChapterIndexText.gameObject.SetActive(false);
                    LockIcon.gameObject.SetActive(true);
                }

            }

        }


        #endregion

        #region Private methods

        /// <summary>
        /// Basecamp is drawn unlocked with a full slider and index "0", and its click loads the
        /// tutorial scene.
        /// </summary>
        void RefreshBasecampBtn()
        {
            ProgressSlider.gameObject.SetActive(true);
            ChapterNameText.text = "BASECAMP";
            ChapterIndexText.text = "0";
            ProgressSlider.handleRect.gameObject.SetActive(false);
            ButtonImg.sprite = purchasedSprite;
            ButtonImg.color = Color.white;
            ChapterIndexText.color = Color.gray;
            LockIcon.gameObject.SetActive(false);
            ProgressSlider.value = 1.0f;
            ChapterBtn.onClick.RemoveAllListeners();
            ChapterBtn.onClick.AddListener(() => { GameDataManager.Instance.LoadTutorialScene(); });
            // Uses the first icon, so chapterIcons needs at least one entry here.
            ChapterIcon.sprite = chapterIcons[0];
            ChapterIcon.gameObject.SetActive(true);

        }

        void OnDestroy()
        {
            chapterIcons = null;
        }
        #endregion
    }
}
