// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api, legacy v3 RewardBasedVideoAd API).
using System;
using StandIns;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
    }

    public class InterstitialAd
    {
    }

    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }

    /// <summary>
    /// One shared rewarded video: a load succeeds at once; a show plays nothing and on the next frame
    /// reports opening, the reward (watched to the end) and the close, in the SDK's order.
    /// </summary>
    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;

        private bool isLoaded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            isLoaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return isLoaded;
        }

        public void Show()
        {
            if (!isLoaded)
            {
                return;
            }
            isLoaded = false;
            FrameHook.NextFrame(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                OnAdRewarded?.Invoke(this, new Reward());
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
