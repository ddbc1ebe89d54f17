using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using TMPro;

/// <summary>
/// One entry of the shop: shows the store's price for ProductIdentifier, or that it is owned.
/// </summary>
public class ShopItem : MonoBehaviour
{
    public string ProductIdentifier;
    public TextMeshProUGUI PriceText;
    public Button BuyButton;
    public string PurchasedText = "PURCHASED";

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// An owned pack can't be bought again.
    /// </summary>
    public void SetAlreadyPurchased()
    {
        PriceText.text = PurchasedText;
        BuyButton.interactable = false;
    }

    public void SetPrice(ProductMetadata metadata)
    {
        PriceText.text = metadata.localizedPriceString;
    }
}
