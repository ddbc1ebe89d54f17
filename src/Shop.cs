/*
 * Routes store button presses by index and fills shop items with store prices. In OnPurchaseClick,
 * indexes 4 to 6 are coin boxes paid in jewels, and each shows either a not-enough popup or a
 * confirm popup that buys the box. Indexes 0 to 3 open a confirm popup for a pack unless that pack
 * or the total pack is already owned. Indexes 7 to 11 buy gem products at once.
 * SetBillingProductPrice shows restore only on Apple players, marks owned packs, hides the total
 * pack once any single pack is owned, and otherwise sets prices; GetProductByIdentifier is the
 * shared lookup.
 */
using MiveVex;
using MoreMountains.Tools;
using UnityEngine;

public class Shop : Singleton<Shop>
{
    public UIPopup PopupObject;
    public GameObject[] SpecialPackage;

    protected override void Awake()
    {
        base.Awake();
    }

    public void OnRestoreClick()
    {
        // Forwards directly to GameDataManager with no popup or ownership check.
        Singleton<GameDataManager>.Instance.RestorePurchases();
    }

    /// <summary>
    /// Index is the button's slot number; any value outside 0 to 11 reaches the default case and
    /// does nothing.
    /// </summary>
    public void OnPurchaseClick(int index)
    {
        Debug.Log("Purchase Item : " + index);

        // Buy In-game Currency by Box
        if (4 <= index && index <= 6)
        {
            switch (index)
            {
                case 4:
                    // The jewel check only decides which popup appears, and the purchase itself is
                    // left to BuyCoinBox; with 8 jewels this box shows the not-enough popup.
                    if (GameDataManager.Instance.totalJewel < 10)
                    {
                        Singleton<UIPopup>.Instance.ShowPopup(new UIPopup.PopupInfo(
                            LanguageManager.GetCurrentLanguageByCountryCode("t030"),
                            LanguageManager.GetCurrentLanguageByCountryCode("t023")));
                    }
                    else
                    {
                        Singleton<UIPopup>.Instance.ShowPopup(new UIPopup.PopupInfo(
                            LanguageManager.GetCurrentLanguageByCountryCode("t031"),
                            LanguageManager.GetCurrentLanguageByCountryCode("t023"),
                            null,
                            LanguageManager.GetCurrentLanguageByCountryCode("t022"),
                                    new UnityEngine.Events.UnityAction(() =>
                                    {
                                        Singleton<GameDataManager>.Instance.BuyCoinBox("fistful_coin");
                                    })));
                    }
                    break;
                case 5:
                    // Threshold is 20 jewels for this box; with 15 jewels the not-enough popup
                    // appears.
                    if (GameDataManager.Instance.totalJewel < 20)
                    {
                        Singleton<UIPopup>.Instance.ShowPopup(new UIPopup.PopupInfo(
                        LanguageManager.GetCurrentLanguageByCountryCode("t030"),
                        LanguageManager.GetCurrentLanguageByCountryCode("t023")));
                    }
                    else
                    {
                        Singleton<UIPopup>.Instance.ShowPopup(new UIPopup.PopupInfo(
                            LanguageManager.GetCurrentLanguageByCountryCode("t032"),
                            LanguageManager.GetCurrentLanguageByCountryCode("t023"),
                            null,
                            LanguageManager.GetCurrentLanguageByCountryCode("t022"),
                                    new UnityEngine.Events.UnityAction(() =>
                                    {
                                        Singleton<GameDataManager>.Instance.BuyCoinBox("pouch_coin");
                                    })));
                    }
                    break;
                case 6:
                    // Threshold is 50 jewels for the largest box.
                    if (GameDataManager.Instance.totalJewel < 50)
                    {
                        Singleton<UIPopup>.Instance.ShowPopup(new UIPopup.PopupInfo(
                        LanguageManager.GetCurrentLanguageByCountryCode("t030"),
                        LanguageManager.GetCurrentLanguageByCountryCode("t023")));
                    }
                    else
                    {
                        Singleton<UIPopup>.Instance.ShowPopup(new UIPopup.PopupInfo(
                            LanguageManager.GetCurrentLanguageByCountryCode("t033"),
                            LanguageManager.GetCurrentLanguageByCountryCode("t023"),
                            null,
                            LanguageManager.GetCurrentLanguageByCountryCode("t022"),
                                    new UnityEngine.Events.UnityAction(() =>
                                    {
                                        Singleton<GameDataManager>.Instance.BuyCoinBox("box_coin");
                                    })));
                    }
                    break;
            }

            return;
        }

        switch (index)
        {
            case 0:
                // Owning total_pack counts as owning every single pack, so no popup opens.
                if (GameDataManager.Instance.userData.total_pack || GameDataManager.Instance.userData.revival_pack)
                    return;

                var revivalPack = GetProductByIdentifier("revival_pack");
                // A fixed suffix is removed from the title, and the description follows on a new
                // line after "- ".
                Singleton<UIPopup>.Instance.ShowPopup(new UIPopup.PopupInfo(string.Format("{0}\n- {1}", revivalPack.metadata.localizedTitle.Replace("(Flip : Surfing Colors)", ""), revivalPack.metadata.localizedDescription),
                    LanguageManager.GetCurrentLanguageByCountryCode("t023"),
                    null,
                    LanguageManager.GetCurrentLanguageByCountryCode("t022"),
                            new UnityEngine.Events.UnityAction(() =>
                            {
                                Singleton<GameDataManager>.Instance.BuyItem("revival_pack");
                            })));
                break;
            case 1:
                if (GameDataManager.Instance.userData.total_pack || GameDataManager.Instance.userData.mission_pack)
                    return;

                var missionPack = GetProductByIdentifier("mission_pack");
                Singleton<UIPopup>.Instance.ShowPopup(new UIPopup.PopupInfo(string.Format("{0}\n- {1}", missionPack.metadata.localizedTitle.Replace("(Flip : Surfing Colors)", ""), missionPack.metadata.localizedDescription),
                    LanguageManager.GetCurrentLanguageByCountryCode("t023"),
                    null,
                    LanguageManager.GetCurrentLanguageByCountryCode("t022"),
                            new UnityEngine.Events.UnityAction(() =>
                            {
                                Singleton<GameDataManager>.Instance.BuyItem("mission_pack");
                            })));
                break;
            case 2:
                if (GameDataManager.Instance.userData.total_pack || GameDataManager.Instance.userData.double_coin_pack)
                    return;

                var doubleCoinPack = GetProductByIdentifier("double_coin_pack");
                Singleton<UIPopup>.Instance.ShowPopup(new UIPopup.PopupInfo(string.Format("{0}\n- {1}", doubleCoinPack.metadata.localizedTitle.Replace("(Flip : Surfing Colors)", ""), doubleCoinPack.metadata.localizedDescription),
                    LanguageManager.GetCurrentLanguageByCountryCode("t023"),
                    null,
                    LanguageManager.GetCurrentLanguageByCountryCode("t022"),
                            new UnityEngine.Events.UnityAction(() =>
                            {
                                Singleton<GameDataManager>.Instance.BuyItem("double_coin_pack");
                            })));
                break;
            case 3:
                // Only total_pack itself blocks this popup; owning single packs does not, even
                // though the price list hides this item in that case.
                if (GameDataManager.Instance.userData.total_pack)
                    return;

                var totalPack = GetProductByIdentifier("total_pack");
                Singleton<UIPopup>.Instance.ShowPopup(new UIPopup.PopupInfo(string.Format("{0}\n- {1}", totalPack.metadata.localizedTitle.Replace("(Flip : Surfing Colors)", ""), totalPack.metadata.localizedDescription),
                    LanguageManager.GetCurrentLanguageByCountryCode("t023"),
                    null,
                    LanguageManager.GetCurrentLanguageByCountryCode("t022"),
                            new UnityEngine.Events.UnityAction(() =>
                            {
                                Singleton<GameDataManager>.Instance.BuyItem("total_pack");
                            })));
                break;
            case 7:
                // Gem products are bought directly, without a confirm popup.
                Singleton<GameDataManager>.Instance.BuyItem("fistful_gem");
                break;
            case 8:
                Singleton<GameDataManager>.Instance.BuyItem("fistful_gem2");
                break;
            case 9:
                Singleton<GameDataManager>.Instance.BuyItem("pouch_gem");
                break;
            case 10:
                Singleton<GameDataManager>.Instance.BuyItem("pouch_gem2");
                break;
            case 11:
                Singleton<GameDataManager>.Instance.BuyItem("box_gem");
                break;
            default:
                break;
        }
    }

    public void SetBillingProductPrice(UnityEngine.Purchasing.Product[] bpList)
    {
        // Only active children are found because includeInactive is not passed, so an item that is
        // inactive at call time is left untouched.
        ShopItem[] items = GetComponentsInChildren<ShopItem>();

        foreach (var item in items)
        {
            if (item.ProductIdentifier == "restore")
            {
                // The restore item is shown on iPhone and macOS players and hidden everywhere
                // else.
                if(Application.platform == RuntimePlatform.IPhonePlayer ||
                       Application.platform == RuntimePlatform.OSXPlayer)
                {
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item.Hide();
                }
                continue;
            }

            // Each owned single pack is marked and skips the price step; an unowned one falls
            // through to the final else and gets its price.
            if (item.ProductIdentifier == "revival_pack")
            {

                if (GameDataManager.Instance.userData.revival_pack || GameDataManager.Instance.userData.total_pack)
                {
                    item.SetAlreadyPurchased();
                    continue;
                }
            }
            if (item.ProductIdentifier == "mission_pack")
            {
                if (GameDataManager.Instance.userData.mission_pack || GameDataManager.Instance.userData.total_pack)
                {
                    item.SetAlreadyPurchased();
                    continue;
                }
            }
            if (item.ProductIdentifier == "double_coin_pack")
            {
                if (GameDataManager.Instance.userData.double_coin_pack || GameDataManager.Instance.userData.total_pack)
                {
                    item.SetAlreadyPurchased();
                    continue;
                }
            }
            if (item.ProductIdentifier == "total_pack")
            {
                if (GameDataManager.Instance.userData.total_pack)
                {
                    item.SetAlreadyPurchased();
                }
                else if (GameDataManager.Instance.userData.revival_pack || GameDataManager.Instance.userData.mission_pack ||GameDataManager.Instance.userData.double_coin_pack)
                {
                    item.Hide();
                }
                else
                {
                    var product = GetProductByIdentifier(item.ProductIdentifier);
                    // An identifier missing from the billing list keeps whatever price display the
                    // item already had.
                    if (product != null)
                    {
                        item.SetPrice(product.metadata);
                    }
                }
            }
            else
            {
                var product = GetProductByIdentifier(item.ProductIdentifier);
                if (product != null)
                {
                    item.SetPrice(product.metadata);
                }
            }
        }
    }

    /// <summary>
    /// Linear search on definition.id that returns the first match, or null when nothing matches or
    /// the list is empty.
    /// </summary>
    public static UnityEngine.Purchasing.Product GetProductByIdentifier(string productIdentifier)
    {
        foreach (UnityEngine.Purchasing.Product product in GameDataManager.billingProductList)
        {
            if (product.definition.id == productIdentifier)
            {
                return product;
            }
        }
        return null;
    }
}
