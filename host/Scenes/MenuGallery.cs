// The host's builder of the gallery overlay of main_runtime: the picture slots with their piece covers, reward and
// info buttons and opening effects, the info popup in the popup container, and the gallery button with its badge.
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneParts;

namespace Host
{
    public static class MenuGallery
    {
        private const int Slots = 3, Pieces = 8;

        public static void Build()
        {
            GalleryPage page = MenuScene.GalleryOverlay.gameObject.AddComponent<GalleryPage>();
            page.slots = new MainGalleryUI[Slots];
            page.labels = new TextMeshProUGUI[Slots];
            for (int i = 0; i < Slots; i++)
            {
                MainGalleryUI ui = page.slots[i] = Make("Picture" + i, MenuScene.Controller.GalleryImageParent.transform).AddComponent<MainGalleryUI>();
                ui.imageIndex = i;
                ui.backgroundImage = Make("Image" + i, ui.transform).AddComponent<Image>();
                ui.pieceImageCover = new Image[Pieces];
                for (int p = 0; p < Pieces; p++)
                {
                    ui.pieceImageCover[p] = Make("Piece" + p, ui.transform).AddComponent<Image>();
                    Make("PieceGlow", ui.pieceImageCover[p].transform);
                }
                page.labels[i] = Label("Pieces" + i, ui.transform, "");
                ui.NotRewardGotPanel = Label("RewardReady" + i, ui.transform, "REWARD READY").gameObject;
                ui.CompletePanel = Label("Complete" + i, ui.transform, "COMPLETE").gameObject;
                ui.RewardBtn = Btn("RewardBtn" + i, ui.transform);
                ui.RewardText = Label("Reward" + i, ui.RewardBtn.transform, "");
                ui.InfoBtn = Btn("InfoBtn" + i, ui.transform);
                ui.EffectObj = Effect("OpenEffect" + i, ui.transform);
                ui.GalleryCover = Effect("GalleryCover" + i, ui.transform);
                ui.GalleryCover.gameObject.AddComponent<Image>();
            }

            // The menu's popup container; the store builder adds its offer popups to it.
            ImagePopupContainer popups = Make("ImagePopupContainer", MenuScene.Canvas).AddComponent<ImagePopupContainer>();
            GalleryImagePopup popup = popups.MainGalleryImagePopup = Make("GalleryImagePopup", popups.transform).AddComponent<GalleryImagePopup>();
            popup.CloseButton = Btn("GalleryPopupClose", popup.transform);
            popup.CloseBtn2 = Btn("GalleryPopupImage", popup.transform);
            popup.backgroundImage = popup.CloseBtn2.gameObject.AddComponent<Image>();
            popup.ImageTitle = Label("ImageTitle", popup.transform, "");
            popup.ImageAuthor = Label("ImageAuthor", popup.transform, "");
            popup.gameObject.SetActive(false);

            MainGalleryBtn btn = Make("GalleryBtn", MenuScene.MainView).AddComponent<MainGalleryBtn>();
            btn.btn = btn.gameObject.AddComponent<Button>();
            btn.mainUITransition = MenuScene.Transition;
            btn.noti = Make("GalleryBadge", btn.transform);
            btn.notiText = Label("GalleryBadgeText", btn.noti.transform, "");
        }

        private static OpenEffect Effect(string name, Transform parent)
        {
            GameObject go = Make(name, parent);
            go.AddComponent<OpenEffectClip>();
            go.SetActive(false);
            return go.AddComponent<OpenEffect>();
        }
    }

    /// <summary>
    /// Stands in for the gallery page of the chapter in view: as the overlay opens (before SetGallery runs Init on the
    /// active slots) it points the slots at that chapter and hides those it has no picture for; and it draws each
    /// picture as text, its sprite and the pieces its covers leave open (# open, . covered).
    /// </summary>
    public class GalleryPage : MonoBehaviour
    {
        public MainGalleryUI[] slots;
        public TextMeshProUGUI[] labels;

        void OnEnable()
        {
            int index = MenuScene.Controller.currentStageIdx;
            if (index < 0)
            {
                return;
            }
            Chapter chapter = GameDataManager.Instance.chapterData.chapterList[index];
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i].chapterIndex = chapter.chapterID;
                slots[i].gameObject.SetActive(i < chapter.galleryImageList.Count);
            }
        }

        void LateUpdate()
        {
            for (int i = 0; i < slots.Length; i++)
            {
                Image[] covers = slots[i].pieceImageCover;
                if (slots[i].backgroundImage.sprite != null)
                {
                    string pieces = new string(covers.Select(c => c.color.a == 0f ? '#' : '.').ToArray());
                    labels[i].text = string.Format("{0} pieces {1} {2}/{3}", slots[i].backgroundImage.sprite.name, pieces, pieces.Count(c => c == '#'), covers.Length);
                }
            }
        }
    }

    /// <summary>
    /// Plays an opening effect's clip: shortly after the effect shows, the clip's event calls OnCoveredLight.
    /// </summary>
    public class OpenEffectClip : MonoBehaviour
    {
        void OnEnable()
        {
            StartCoroutine(Clip());
        }

        IEnumerator Clip()
        {
            yield return new WaitForSeconds(0.5f);
            GetComponent<OpenEffect>().OnCoveredLight();
        }
    }
}
