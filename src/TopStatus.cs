/*
 * UpdateUI writes only the total coin count into CoinText.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using MiveVex;

public class TopStatus : MonoBehaviour
{
    public TextMeshProUGUI CoinText;
    public TextMeshProUGUI JewelText;
    public TextMeshProUGUI KeyText;
   

    public void UpdateUI()
    {
        CoinText.text = GameDataManager.Instance.totalCoin.ToString();
    }
}
