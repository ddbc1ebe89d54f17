// Stand-in for the Facebook Audience Network Unity SDK (AudienceNetwork): ads load, show nothing and report they were watched.
using System;
using StandIns;
using UnityEngine;

namespace AudienceNetwork
{
    public delegate void FBInterstitialAdBridgeCallback();
    public delegate void FBInterstitialAdBridgeErrorCallback(string error);
    public delegate void FBRewardedVideoAdBridgeCallback();
    public delegate void FBRewardedVideoAdBridgeErrorCallback(string error);

    /// <summary>
    /// A shown interstitial is closed on the next frame.
    /// </summary>
    public sealed class InterstitialAd : IDisposable
    {
        public FBInterstitialAdBridgeCallback interstitialAdDidClose;

        public FBInterstitialAdBridgeCallback InterstitialAdDidLoad { private get; set; }
        public FBInterstitialAdBridgeErrorCallback InterstitialAdDidFailWithError { private get; set; }
        public FBInterstitialAdBridgeCallback InterstitialAdWillLogImpression { private get; set; }
        public FBInterstitialAdBridgeCallback InterstitialAdDidClick { private get; set; }

        private readonly LoadedAd ad = new LoadedAd();

        public InterstitialAd(string placementId)
        {
        }

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            ad.Load(() => InterstitialAdDidLoad?.Invoke());
        }

        public bool Show()
        {
            return ad.Show(() => interstitialAdDidClose?.Invoke());
        }

        public void Dispose()
        {
            ad.Dispose();
        }
    }

    /// <summary>
    /// A shown video is watched to the end on the next frame.
    /// </summary>
    public sealed class RewardedVideoAd : IDisposable
    {
        public FBRewardedVideoAdBridgeCallback RewardedVideoAdDidLoad { private get; set; }
        public FBRewardedVideoAdBridgeErrorCallback RewardedVideoAdDidFailWithError { private get; set; }
        public FBRewardedVideoAdBridgeCallback RewardedVideoAdDidSucceed { private get; set; }
        public FBRewardedVideoAdBridgeCallback RewardedVideoAdDidClick { private get; set; }
        public FBRewardedVideoAdBridgeCallback RewardedVideoAdComplete { private get; set; }

        private readonly LoadedAd ad = new LoadedAd();

        public RewardedVideoAd(string placementId)
        {
        }

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            ad.Load(() => RewardedVideoAdDidLoad?.Invoke());
        }

        public bool Show()
        {
            return ad.Show(() => RewardedVideoAdComplete?.Invoke());
        }

        public void Dispose()
        {
            ad.Dispose();
        }
    }

    /// <summary>
    /// What both ad kinds share: a load succeeds at once; a show needs a loaded ad, uses it up and
    /// reports the end on the next frame, unless the ad was disposed by then.
    /// </summary>
    internal sealed class LoadedAd
    {
        private bool isLoaded;
        private bool isDisposed;

        public void Load(Action didLoad)
        {
            isLoaded = true;
            didLoad();
        }

        public bool Show(Action finished)
        {
            if (!isLoaded)
            {
                return false;
            }
            isLoaded = false;
            FrameHook.NextFrame(() =>
            {
                if (!isDisposed)
                {
                    finished();
                }
            });
            return true;
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }
}
