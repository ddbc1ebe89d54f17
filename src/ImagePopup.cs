/*
 * Product offer popup. SetProduct stores a store product ID and fills the description and price
 * from the store catalog. ShowSimple or ShowWithTime then opens the popup and pushes its close
 * onto the back-button stack, and the action button buys the stored product. ShowWithTime also
 * runs a countdown toward the promotion end time, refreshed once per second, which CloseAction
 * kills. SetProduct must run before the action button is pressed, because Action reads _productID.
 */
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MiveVex;
using MiveVex.UI;
using UnityEngine.Purchasing;
using System;


public class ImagePopup : MonoBehaviour {

    public Button CloseButton;
    public Button ActionButton;

    public TextMeshProUGUI TimeText;
    public Text detailText;
    public Text priceText;


    private string _productID;
    /// <summary>
    /// Handle of the countdown coroutine started by ShowWithTime; CloseAction kills it so the
    /// endless loop stops once the popup is hidden.
    /// </summary>
    private CoroutineHandle handler;

    /// <summary>
    /// Promotion end time in seconds, set only by the two-argument SetProduct and read by
    /// printRemainTime each tick.
    /// </summary>
    private long _promotionEndDate;

    void Awake() {
        CloseButton.onClick.AddListener(Close);
        ActionButton.onClick.AddListener(Action);
    }

    public void ShowSimple() {
        gameObject.SetActive(true);
        MainUIInputManager.backBtnJobStack.Push(() => {
            CloseAction();
        });
    }

    public void ShowWithTime() {
        gameObject.SetActive(true);
        handler = Timing.RunCoroutine(printRemainTime());
        MainUIInputManager.backBtnJobStack.Push(() => {
            CloseAction();
        });
    }

    public void Close() {
        if (MainUIInputManager.backBtnJobStack.Count != 0) {
            MainUIInputManager.backBtnJobStack.Pop();
        }
        CloseAction();
    }

    public void CloseAction() {
        gameObject.SetActive(false);
        if (handler != null) {
            Timing.KillCoroutines(handler);
        }
    }

    void Action() {
        GameDataManager.Instance.BuyItem(_productID);
    }

    public void SetProduct(string productID) {
        _productID = productID;

        // If the catalog lookup or a metadata read throws, the exception is only logged. The text
        // fields keep whatever they showed before, while _productID has already been replaced.
        try {
            Product p = Shop.GetProductByIdentifier(productID);
            detailText.text = string.Format("{0}", p.metadata.localizedDescription);
            priceText.text = p.metadata.localizedPriceString;
        }
        catch(Exception e) {
            Debug.Log(e.ToString());
        }
    }

    public void SetProduct(string productID, long promotionEndDate) {
        _productID = productID;

        _promotionEndDate = promotionEndDate; //in seconds
        try {
            Product p = Shop.GetProductByIdentifier(productID);
            // Shows the localized title with the "(Flip : Surfing Colors)" suffix removed, then
            // the description on the next line.
            detailText.text = string.Format("{0}\n{1}", p.metadata.localizedTitle.Replace("(Flip : Surfing Colors)",""), p.metadata.localizedDescription);
            priceText.text = p.metadata.localizedPriceString;
        }
        catch (Exception e) {
            Debug.Log(e.ToString());
        }
    }

    /// <summary>
    /// Loops forever, rewriting the remaining-time text and then waiting one second; it stops only
    /// when CloseAction kills its handle.
    /// </summary>
    IEnumerator<float> printRemainTime() {
        while(true) {
            TimeText.text = MiveVexUtil.GetRemainTimeString(_promotionEndDate);
            yield return MovementEffects.Timing.WaitForSeconds(1);
        }
    }
}
