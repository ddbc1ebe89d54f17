/*
 * Shows three pack buttons once billing is ready. The panel stays invisible from Awake until
 * Update sees billing initialized, and then SetButtons runs a single time. Each button is drawn at
 * full opacity when its own pack or the total pack is owned. Otherwise it is drawn at 0.3 opacity
 * and opens a purchase popup. The popup text comes from the store product's localized title and
 * description, and its confirm action asks GameDataManager to buy that product by identifier.
 */
using MiveVex;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

using MiveVex.Analytics;

public class PackagePanel : Singleton<PackagePanel>
{
    public CanvasGroup myPanel;

    public Button revivalBtn;
    public Button missionBtn;
    public Button doubleCoinBtn;

    /// <summary>
    /// Set after the first SetButtons call from Update so the polling stops; SetButtons can still
    /// be called directly later.
    /// </summary>
    bool firstShow;

    protected override void Awake()
    {
        base.Awake();

        // Only alpha changes here, so whether the hidden buttons still take clicks depends on the
        // CanvasGroup's other settings.
        myPanel.alpha = 0f;
    }

    private void Update()
    {
        if (GameDataManager.Instance.IsBillingInitialized && !firstShow)
        {
            SetButtons();
            firstShow = true;
        }
    }

    public void SetButtons()
    {
        myPanel.alpha = 1f;

        // Cleared so repeated SetButtons calls do not stack purchase handlers; a button whose pack
        // is owned ends up with no listener at all.
        revivalBtn.onClick.RemoveAllListeners();
        missionBtn.onClick.RemoveAllListeners();
        doubleCoinBtn.onClick.RemoveAllListeners();

        //Attention: 구매를 했는지 체크할때만 total_pack으로 확인. 이후 아아템 활성화는 각각 bool로 처림
        if (GameDataManager.Instance.userData.revival_pack || GameDataManager.Instance.userData.total_pack)
        {
            revivalBtn.image.color = MiveVexUtil.GetAlphaColor(revivalBtn.image.color, 1f);
        }
        else
        {
            revivalBtn.image.color = MiveVexUtil.GetAlphaColor(revivalBtn.image.color, 0.3f);
            revivalBtn.onClick.AddListener(() =>
            {
                // The product is looked up at click time from the billing list. A fixed suffix is
                // removed from its title, and the description is appended on a new line.
                Product p = Shop.GetProductByIdentifier("revival_pack");
                MoreMountains.Tools.Singleton<UIPopup>.Instance.ShowPopup(
                    new UIPopup.PopupInfo(string.Format("{0}\n {1}", p.metadata.localizedTitle.Replace("(Flip : Surfing Colors)",""), p.metadata.localizedDescription),
                        LanguageManager.GetCurrentLanguageByCountryCode("t023"),
                        null,
                        LanguageManager.GetCurrentLanguageByCountryCode("t022"),
                        new UnityEngine.Events.UnityAction(() =>
                        {
                            Singleton<GameDataManager>.Instance.BuyItem("revival_pack");
                        })));
            });
        }

        // Same pattern as the revival button; owning total_pack also counts as owning the mission
        // pack.
        if (GameDataManager.Instance.userData.mission_pack || GameDataManager.Instance.userData.total_pack)
        {
            missionBtn.image.color = MiveVexUtil.GetAlphaColor(missionBtn.image.color, 1f);
        }
        else
        {
            missionBtn.image.color = MiveVexUtil.GetAlphaColor(missionBtn.image.color, 0.3f);
            missionBtn.onClick.AddListener(() =>
            {
                Product p = Shop.GetProductByIdentifier("mission_pack");
                MoreMountains.Tools.Singleton<UIPopup>.Instance.ShowPopup(
                    new UIPopup.PopupInfo(string.Format("{0}\n {1}", p.metadata.localizedTitle.Replace("(Flip : Surfing Colors)", ""), p.metadata.localizedDescription),
                        LanguageManager.GetCurrentLanguageByCountryCode("t023"),
                        null,
                        LanguageManager.GetCurrentLanguageByCountryCode("t022"),
                        new UnityEngine.Events.UnityAction(() =>
                        {
                            Singleton<GameDataManager>.Instance.BuyItem("mission_pack");
                        })));
            });
        }

        // Same pattern again for the double coin pack.
        if (GameDataManager.Instance.userData.double_coin_pack || GameDataManager.Instance.userData.total_pack)
        {
            doubleCoinBtn.image.color = MiveVexUtil.GetAlphaColor(doubleCoinBtn.image.color, 1f);
        }
        else
        {
            doubleCoinBtn.image.color = MiveVexUtil.GetAlphaColor(doubleCoinBtn.image.color, 0.3f);
            doubleCoinBtn.onClick.AddListener(() =>
            {
                Product p = Shop.GetProductByIdentifier("double_coin_pack");
                MoreMountains.Tools.Singleton<UIPopup>.Instance.ShowPopup(
                    new UIPopup.PopupInfo(string.Format("{0}\n {1}", p.metadata.localizedTitle.Replace("(Flip : Surfing Colors)", ""), p.metadata.localizedDescription),
                        LanguageManager.GetCurrentLanguageByCountryCode("t023"),
                        null,
                        LanguageManager.GetCurrentLanguageByCountryCode("t022"),
                        new UnityEngine.Events.UnityAction(() =>
                        {
                            Singleton<GameDataManager>.Instance.BuyItem("double_coin_pack");
                        })));
            });
        }
    }
}
