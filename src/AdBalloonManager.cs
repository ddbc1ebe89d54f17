/*
 * Polls every frame and shows at most one of two ad-balloon buttons: the regular btn when an ad
 * balloon is ready and the mission package is not bought, noAdsBtn when one is ready and the
 * package is bought, and neither otherwise.
 */
using UnityEngine;
using MiveVex;
using MoreMountains.Tools;

public class AdBalloonManager : MonoBehaviour
{
    public AdBalloonBtn btn;
    public AdBalloonBtn noAdsBtn;

    private void Update()
    {
        // Without GameDataManager or its userData the purchase cannot be read, and the check falls
        // through to the regular-button branch.
        if (Singleton<GameDataManager>.IsExist() && Singleton<GameDataManager>.Instance.userData != null && Singleton<GameDataManager>.Instance.IsBuyMissionPackage()) //패키지 구매했으면 광고 중단
        {
            if (Singleton<AdManager>.IsExist() && Singleton<AdManager>.Instance.IsAdballoonReady())
            {
                btn.gameObject.SetActive(false);
                noAdsBtn.gameObject.SetActive(true);
            }
            else
            {
                btn.gameObject.SetActive(false);
                noAdsBtn.gameObject.SetActive(false);
            }
        }
        else if (Singleton<AdManager>.IsExist())
        {
            if (Singleton<AdManager>.Instance.IsAdballoonReady())
            {
                btn.gameObject.SetActive(true);
                noAdsBtn.gameObject.SetActive(false);
            }
            else
            {
                btn.gameObject.SetActive(false);
                noAdsBtn.gameObject.SetActive(false);
            }
        }
        else
        {
            Debug.Log("AdManager is not exist!");
            btn.gameObject.SetActive(false);
            noAdsBtn.gameObject.SetActive(false);
        }
    }
}
