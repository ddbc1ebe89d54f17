/*
 * Singleton that holds the scene's product-offer popups and the gallery popup. On Awake it moves
 * its rect to the anchor origin. In the main UI, when the game data manager exists, it also asks
 * that manager to show any pending promotion.
 */
using MiveVex;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class ImagePopupContainer : Singleton<ImagePopupContainer> {

    public ImagePopup CharacterPopup;
    public ImagePopup StagePopup;
    public ImagePopup MissionPackOfferPopup;
    public ImagePopup DoubleCoinPackOfferPopup;
    public ImagePopup RevivalPackOfferPopup;

    public GalleryImagePopup MainGalleryImagePopup;

	public RectTransform OwnRect;
    public bool IsMainUI = true;

	protected override void Awake() {
		base.Awake();
		if (OwnRect) {
			OwnRect.anchoredPosition = Vector2.zero;
		}

        if(GameDataManager.IsExist() && IsMainUI) {
            GameDataManager.Instance.ShowPromotionIfExist();
        }
	}

    /// <summary>
    /// Maps a product ID to its matching offer popup, fills that popup with the product, and opens
    /// it without a countdown. Any other ID does nothing.
    /// </summary>
    public void ShowSpecificPackOffer(string productID) {
        switch(productID) {
            case "mission_pack":
                MissionPackOfferPopup.SetProduct(productID);
                MissionPackOfferPopup.ShowSimple();
                break;
            case "double_coin_pack":
                DoubleCoinPackOfferPopup.SetProduct(productID);
                DoubleCoinPackOfferPopup.ShowSimple();
                break;
            case "revival_pack":
                RevivalPackOfferPopup.SetProduct(productID);
                RevivalPackOfferPopup.ShowSimple();
                break;
            default:
                break;
        }
    }
}
