/*
 * Shows a full-size gallery image with its title and an artist/year caption. Opening it pushes its
 * close onto the shared back-button stack, so either close button or the back key hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MiveVex.UI;

public class GalleryImagePopup : MonoBehaviour {

    public Button CloseButton;
    public Button CloseBtn2;

    public Image backgroundImage;
    public TextMeshProUGUI ImageTitle;
    public TextMeshProUGUI ImageAuthor;
    void Awake() {
        CloseButton.onClick.AddListener(Close);
        CloseBtn2.onClick.AddListener(Close);
    }

    public void ShowImage(GalleryImage imageObj) {
        backgroundImage.sprite = Resources.Load<Sprite>("Gallery/" + imageObj.imagePath);
        ImageTitle.text = imageObj.name;

        string author = imageObj.artist;
        string year;
        //create year string
        if(imageObj.year == 9999) {
            year = "?";
        }
        else if (imageObj.year >= 0) {
            year = imageObj.year.ToString();
        }
        else {
            year = "BC " + (imageObj.year * -1).ToString();
        }

        ImageAuthor.text = string.Format("{0}\n({1})", author, year);

        gameObject.SetActive(true);
        MainUIInputManager.backBtnJobStack.Push(() => {
            CloseAction();
        });
    }

    public void Close() {
        // Pops the top back-button entry so that a close job does not stay behind after the popup
        // is hidden. The Count check skips the pop when the stack is empty.
        if (MainUIInputManager.backBtnJobStack.Count != 0) {
            MainUIInputManager.backBtnJobStack.Pop();
        }
        CloseAction();
    }

    public void CloseAction() {
        gameObject.SetActive(false);
    }
}
