/*
 * In-game panel that reveals a gallery image from behind per-piece cover images, marks the piece
 * just collected, and shows the image's reward. Open hides the in-game HUD, turns on the camera
 * blur, wires the back button and shows the panel. Close reverses the HUD, blur and panel steps.
 * Awake uses the live game data manager, or the scene-test one when the live manager does not
 * exist.
 */
using System.Collections;
using System.Collections.Generic;
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InGameGalleryUI : Singleton<InGameGalleryUI> {

    public GameObject panel;

    public Image backgroundImage;
    /// <summary>
    /// One cover per piece, indexed in the same order as the image's pieceList; the array needs at
    /// least as many entries as that list has.
    /// </summary>
    public Image[] pieceImageCover;
    public Button BackBtn;
    public TextMeshProUGUI PieceCountText;

    public GameObject NotRewardGotPanel;
    public TextMeshProUGUI ImageReward;
    public GameObject RewardGotPanel;
    public TextMeshProUGUI ImageTitle;
    public TextMeshProUGUI Author;
    public TextMeshProUGUI Year;
    public Button RewardBtn;

    public DataManagerBase dataManager;
    public GameObject Completed;
    public GameObject NotCompleted;

    protected override void Awake() {
        if (GameDataManager.IsExist()) {
            dataManager = GameDataManager.Instance;
        }
        else {
            dataManager = SceneTestGameDataManager.Instance;
        }
        base.Awake();
        
    }

    void Close() {
        GUIManager.Instance.InGameUIScreen.SetActive(true);
        CameraBehavior.Instance.GetComponent<MobileBlur>().enabled = false;

        panel.gameObject.SetActive(false);
    }

    void OnDestroy() {
        BackBtn.onClick.RemoveAllListeners();
    }

    public void Open(GalleryImage parentImage, GalleryImagePiece piece, System.Action backBtnCallback = null) {
        backgroundImage.sprite = Resources.Load<Sprite>("Gallery/" + parentImage.imagePath);

        int index = 0;
        int collectCount = 0;
        // Collected pieces get a transparent cover and uncollected ones an opaque black cover. The
        // newly collected piece starts opaque and is moved last among its siblings so it draws on
        // top. RemoveColor then clears it after a delay.
        foreach(GalleryImagePiece p in parentImage.pieceList) {
            if(p.isCollected) {
                pieceImageCover[index].color = new Color(0,0,0,0);
                if (piece.pieceID == p.pieceID) {
                    pieceImageCover[index].transform.SetAsLastSibling();
                    pieceImageCover[index].color = new Color(0, 0, 0, 1);
                    StartCoroutine(RemoveColor(pieceImageCover[index]));
                }
                collectCount++;
            }
            else {
                pieceImageCover[index].color = new Color(0, 0, 0, 1);
            }

            // Shows the current piece's first child and triggers its Animator with "Play". Every
            // other piece's first child is hidden, which resets markers left over from an earlier
            // Open.
            if (piece.pieceID == p.pieceID) {
                pieceImageCover[index].transform.GetChild(0).gameObject.SetActive(true);
                pieceImageCover[index].transform.GetComponentInChildren<Animator>().SetTrigger("Play");
            }
            else {
                pieceImageCover[index].transform.GetChild(0).gameObject.SetActive(false);
            }
            
            index++;
        }

        CameraBehavior.Instance.GetComponent<MobileBlur>().enabled = true;

        string iconString = "";
        // Coin rewards use sprite 5 and any other reward type uses sprite 6; for example, a coin
        // reward of 100 shows "<sprite=5>100".
        if(parentImage.rewardType == GalleryImage.RewardType.COIN) {
            iconString += "<sprite=5>";
        }
        else {
            iconString += "<sprite=6>";
        }
        ImageReward.text = string.Format("{0}{1}", iconString, parentImage.rewardAmount.ToString());

        NotCompleted.SetActive(true);
        Completed.SetActive(false);

        NotRewardGotPanel.SetActive(true);
        RewardGotPanel.SetActive(false);
        // Listeners are cleared first, so repeated opens do not stack several close callbacks on
        // one click.
        BackBtn.onClick.RemoveAllListeners();
        BackBtn.onClick.AddListener(()=> {
            Close();
            if(backBtnCallback != null) {
                backBtnCallback();
            }
        });

        GUIManager.Instance.InGameUIScreen.SetActive(false);
        panel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Waits 1.1 seconds of real time, so the wait still ends while timeScale is zero. It then
    /// makes the cover transparent and plays the piece sound once at the cover's position.
    /// </summary>
    IEnumerator RemoveColor(Image pieceImage) {
        float startTime = Time.realtimeSinceStartup;
        while (true) {
            if( startTime + 1.1f < Time.realtimeSinceStartup) {
                pieceImage.color = new Color(0,0,0,0);
                SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.GalleryPiece, pieceImage.transform.position);
                break;
            }
            yield return null;
        }
    }
}
