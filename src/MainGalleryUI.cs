/*
 * Shows one gallery picture from one chapter. Init finds the chapter whose chapterID matches
 * chapterIndex, loads the picture at imageIndex, covers each uncollected piece, then picks one of
 * three states by comparing the collected count with the piece count. When every piece is
 * collected but the reward is unclaimed, the reward button plays EffectObj and then grants the
 * reward, updates the chapter's new-picture indicator and opens the picture popup. Meanwhile
 * GalleryCover plays and calls Init again when it finishes. Listeners are cleared at the start of
 * Init so these repeated calls do not stack handlers.
 */
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MainGalleryUI : MonoBehaviour
{
    [Header("Chapter Image params")]
    public int chapterIndex;
    public int imageIndex;

    public Image backgroundImage;
    /// <summary>
    /// Indexed in the same order as pieceList, so it needs at least as many entries as the picture
    /// has pieces.
    /// </summary>
    public Image[] pieceImageCover;

    public GameObject NotRewardGotPanel;
    public Button RewardBtn;
    public TextMeshProUGUI RewardText;

    public GameObject CompletePanel;
    public Button InfoBtn;

    public OpenEffect EffectObj;
    public OpenEffect GalleryCover;

    public void Init()
    {
        // Clearing first matters because Init runs again from the GalleryCover callback; without
        // this each run would add one more handler to both buttons.
        RewardBtn.onClick.RemoveAllListeners();
        InfoBtn.onClick.RemoveAllListeners();

        Chapter chapter = null;
        // Linear scan with no break, so if two chapters share an ID the last one in the list is
        // used.
        for (int i = 0; i < Singleton<GameDataManager>.Instance.chapterData.chapterList.Count; i++)
        {
            if (Singleton<GameDataManager>.Instance.chapterData.chapterList[i].chapterID == chapterIndex)
            {
                chapter = Singleton<GameDataManager>.Instance.chapterData.chapterList[i];
            }
        }

        // An unknown chapter or an empty gallery returns before any indexing, leaving the UI as it
        // was; imageIndex itself is not bounds-checked.
        if (chapter == null || chapter.galleryImageList.Count == 0)
            return;

        GalleryImage parentImage = chapter.galleryImageList[imageIndex];

        backgroundImage.sprite = Resources.Load<Sprite>("Gallery/" + parentImage.imagePath);

        int index = 0;
        int collectedCount = 0;
        foreach (GalleryImagePiece piece in parentImage.pieceList)
        {
            if (piece.isCollected)
            {
                // A fully transparent black cover reveals the collected piece, while an opaque one
                // hides it.
                pieceImageCover[index].color = new Color(0f, 0f, 0f, 0f);
                ++collectedCount;
            }
            else
            {
                pieceImageCover[index].color = new Color(0f, 0f, 0f, 1f);
            }
            // Child 0 of every cover is hidden whether or not its piece is collected.
            pieceImageCover[index].transform.GetChild(0).gameObject.SetActive(false);
            ++index;
        }


        // For example, a COIN reward of 100 yields "<sprite=5>100"; any other reward type uses
        // sprite 6 instead.
        string rewardText = "";
        if (parentImage.rewardType == GalleryImage.RewardType.COIN)
        {
            rewardText += "<sprite=5>";
        }
        else
        {
            rewardText += "<sprite=6>";
        }
        RewardText.text = rewardText + parentImage.rewardAmount.ToString();

        // Incomplete picture, for example 3 of 4 pieces: both panels are hidden and the reward
        // button shows but cannot be pressed.
        if (collectedCount != parentImage.pieceList.Count)
        {
            NotRewardGotPanel.SetActive(false);
            CompletePanel.SetActive(false);

            RewardBtn.gameObject.SetActive(true);
            RewardBtn.interactable = false;
        }
        else if (parentImage.isRewardGot == false) // completed but not get reward
        {
            NotRewardGotPanel.SetActive(true);
            CompletePanel.SetActive(false);

            RewardBtn.gameObject.SetActive(true);
            RewardBtn.interactable = true;
            // The handler captures parentImage, chapter and collectedCount from this Init run.
            RewardBtn.onClick.AddListener(() =>
            {
                // Order matters: the reward work runs only after EffectObj finishes, and the
                // cover's own completion reruns Init to rebuild the panel from the current data.
                EffectObj.Play(() => {
                    GalleryCover.Play(() => {
                        this.Init();
                    });
                    GalleryCover.gameObject.SetActive(true);
                    GalleryCover.gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);

                    NotRewardGotPanel.SetActive(false);
                    CompletePanel.SetActive(true);

                    RewardBtn.gameObject.SetActive(false);

                    Singleton<SoundManager>.Instance.PlaySoundOneTime(Singleton<SoundManager>.Instance.GalleryOpen, backgroundImage.transform.position);

                    // add reward & set that this reward is got
                    if (parentImage.pieceList.Count == collectedCount)
                    {
                        GameDataManager.Instance.AddImageCollectReward(chapterIndex, parentImage);

                        // The indicator stays on while any picture in the same chapter is complete
                        // yet unclaimed; this uses IsComplete rather than a piece count, and
                        // StageObjects is indexed by chapterID.
                        bool hasNewPicture = false;
                        foreach (GalleryImage image in chapter.galleryImageList)
                        {
                            if (image.IsComplete() == true && image.isRewardGot == false)
                            {
                                hasNewPicture = true;
                            }
                        }

                        if (hasNewPicture)
                        {
                            Singleton<MainUIController>.Instance.StageObjects[chapter.chapterID].NewPictureIndicator.SetActive(true);
                        }
                        else
                        {
                            Singleton<MainUIController>.Instance.StageObjects[chapter.chapterID].NewPictureIndicator.SetActive(false);
                        }
                    }

                    Singleton<ImagePopupContainer>.Instance.MainGalleryImagePopup.ShowImage(parentImage);
                });
            });
        }
        else // completed & get reward
        {
            NotRewardGotPanel.SetActive(false);
            CompletePanel.SetActive(true);

            RewardBtn.gameObject.SetActive(false);
        }

        // Added in all three states; only the early return above skips it.
        InfoBtn.onClick.AddListener(() =>
        {
            Singleton<ImagePopupContainer>.Instance.MainGalleryImagePopup.ShowImage(parentImage);
        });
    }
}
