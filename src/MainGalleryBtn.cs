/*
 * Opens the gallery on click and shows a badge with the total complete image count. The badge is
 * redrawn only when the count, polled every frame, changes.
 */
using UnityEngine;
using UnityEngine.UI;
using MiveVex;
using MoreMountains.Tools;
using TMPro;

public class MainGalleryBtn : MonoBehaviour
{
    public MainUITransition mainUITransition;
    public Button btn;
    public GameObject noti;
    public TextMeshProUGUI notiText;

    /// <summary>
    /// Starts at -1 so the first poll always updates the badge, even for a count of 0.
    /// </summary>
    private int lastTotalCount = -1;

    private void Awake()
    {
        this.btn.onClick.AddListener(() =>
        {
            this.mainUITransition.Switch(MainUITransition.GALLERY);
        });
    }

    private void OnDestroy()
    {
        this.btn.onClick.RemoveAllListeners();
    }

    private void Update()
    {
        if (Singleton<GameDataManager>.IsExist() && Singleton<GameDataManager>.Instance.chapterData != null)
        {
            int totalCount = Singleton<GameDataManager>.Instance.chapterData.GetTotalCompleteImageCount();
            if (lastTotalCount != totalCount)
            {
                this.ShowNoti(totalCount);
            }
            lastTotalCount = totalCount;
        }
    }

    private void ShowNoti(int totalCount)
    {
        // A count of 0 hides the badge; any other count shows it as a number, e.g. 7 as "7".
        if (totalCount == 0)
        {
            this.noti.SetActive(false);
        }
        else
        {
            this.noti.SetActive(true);
            this.notiText.text = string.Format("{0}", totalCount);
        }
    }
}
