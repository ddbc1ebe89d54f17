/*
 * Starts a chapter stage after a rewarded ad. Init must run before ShowAd, since the ad callback
 * reads the chapter and uiOrder that Init stores.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;
using MiveVex;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using TMPro;

public class FreePlayAdButton : MonoBehaviour
{
    /// <summary>
    /// Set by Init and passed on to PlayStage along with the chapter.
    /// </summary>
    [HideInInspector]
    public int uiOrder;

    private Chapter chapter;
    
    public void Init(Chapter chapter, int uiOrder)
    {
        this.chapter = chapter;
        this.uiOrder = uiOrder;
    }

    public void ShowAd()
    {
        // A finished or a skipped ad both start the stage with isPurchasedChapter false; a failed
        // ad only logs an error and starts nothing.
        Singleton<AdManager>.Instance.ShowRewardedAds("freePlay", (result) =>
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("The AdFreePlay ad was successfully shown.");
                    Singleton<MainUIController>.Instance.PlayStage(this.chapter, this.uiOrder, isPurchasedChapter: false);
                    break;
                case ShowResult.Skipped:
                    Debug.Log("The AdFreePlay ad was skipped before reaching the end.");
					Singleton<MainUIController>.Instance.PlayStage(this.chapter, this.uiOrder, isPurchasedChapter: false);
					break;
                case ShowResult.Failed:
                    Debug.LogError("The AdFreePlay ad failed to be shown.");
                    break;
                default:
                    break;
            }
        }, isSkipMission: false);
    }
}
