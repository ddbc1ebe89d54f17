// The host's builder of the shop overlay of main_runtime (store items, package panel, offer popups).
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.SceneParts;

namespace Host
{
    public static class MenuStore
    {
        // The shop's items in the order of Shop.OnPurchaseClick's indices: packs 0-3, coin boxes 4-6, gems 7-11.
        private static readonly string[] products =
        {
            "revival_pack", "mission_pack", "double_coin_pack", "total_pack", "fistful_coin", "pouch_coin", "box_coin",
            "fistful_gem", "fistful_gem2", "pouch_gem", "pouch_gem2", "box_gem"
        };

        public static void Build()
        {
            Shop shop = Make("Shop", MenuScene.ShopOverlay).AddComponent<Shop>();
            shop.PopupObject = MenuScene.Popup;
            shop.gameObject.AddComponent<ShopAppear>();
            for (int i = 0; i < products.Length; i++)
            {
                int index = i;
                ShopItem item = Item(shop.transform, products[i], () => shop.OnPurchaseClick(index));
                // The coin boxes' gem prices are printed on the art; the store prices the rest.
                item.PriceText.text = index >= 4 && index <= 6 ? new[] { "10", "20", "50" }[index - 4] + " GEMS" : "";
            }
            Item(shop.transform, "restore", shop.OnRestoreClick).PriceText.text = "RESTORE";

            PackagePanel panel = Make("PackagePanel", MenuScene.MainView).AddComponent<PackagePanel>();
            panel.myPanel = panel.gameObject.AddComponent<CanvasGroup>();
            panel.revivalBtn = Btn("RevivalPackBtn", panel.transform, null, image: true);
            panel.missionBtn = Btn("MissionPackBtn", panel.transform, null, image: true);
            panel.doubleCoinBtn = Btn("DoubleCoinPackBtn", panel.transform, null, image: true);

            // The gallery's builder may have made the container for its own popup already.
            ImagePopupContainer container = MenuScene.Canvas.GetComponentInChildren<ImagePopupContainer>(true);
            if (container == null)
            {
                container = Make("ImagePopupContainer", MenuScene.Canvas).AddComponent<ImagePopupContainer>();
            }
            container.MissionPackOfferPopup = Offer("MissionPackOffer", container.transform);
            container.DoubleCoinPackOfferPopup = Offer("DoubleCoinPackOffer", container.transform);
            container.RevivalPackOfferPopup = Offer("RevivalPackOffer", container.transform);
        }

        /// <summary>A shop entry: the button named after its product, with its price label.</summary>
        private static ShopItem Item(Transform parent, string id, UnityAction click)
        {
            Button button = Btn(id, parent, click, image: true);
            ShopItem item = button.gameObject.AddComponent<ShopItem>();
            item.ProductIdentifier = id;
            item.BuyButton = button;
            item.PriceText = Make(id + "Price", button.transform).AddComponent<TextMeshProUGUI>();
            return item;
        }

        private static ImagePopup Offer(string name, Transform parent)
        {
            ImagePopup popup = Make(name, parent).AddComponent<ImagePopup>();
            popup.CloseButton = Btn(name + "Close", popup.transform, null, image: true);
            popup.ActionButton = Btn(name + "Buy", popup.transform, null, image: true);
            popup.detailText = Make(name + "Detail", popup.transform).AddComponent<Text>();
            popup.priceText = Make(name + "Price", popup.transform).AddComponent<Text>();
            popup.gameObject.SetActive(false);
            return popup;
        }
    }

    /// <summary>
    /// Plays the shop overlay's appear event: each time it opens, the shop shows what is owned now (a pack bought
    /// from the package panel or an offer while the shop was hidden).
    /// </summary>
    public class ShopAppear : MonoBehaviour
    {
        void OnEnable()
        {
            if (GameDataManager.Instance.IsBillingInitialized)
            {
                GetComponent<Shop>().SetBillingProductPrice(GameDataManager.billingProductList.ToArray());
            }
        }
    }
}
