/*
 * Routes ad requests across three networks: Facebook Audience Network, Unity Ads and AdMob. It
 * picks a network by platform and by which network reports a loaded ad. Awake on the first
 * instance initializes Unity Ads and AdMob and starts loading the Facebook rewarded and
 * interstitial ads. Two flags track whether a Facebook ad is loaded; the show methods read them,
 * clear them after showing and reload after each close or error. For rewarded requests, iOS and
 * the macOS editor try Unity Ads and then AdMob, while other platforms try Facebook, then Unity
 * Ads, then AdMob. After a Unity or Facebook view, OnFinishAds saves a timestamp in PlayerPrefs
 * and counts views to show a pack offer every so often.
 */
using System;
using AudienceNetwork;
using GoogleMobileAds.Api;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Advertisements;

namespace MiveVex
{
    /// <summary>
    /// Survives scene loads, and only the first instance sets up the ad networks; a later duplicate
    /// skips all of Awake's setup.
    /// </summary>
    public class AdManager : Singleton<AdManager>
    {
        /// <summary>
        /// Each key is also the Unity Ads placement id passed to Advertisement.IsReady and Show,
        /// and the PlayerPrefs name of its view counter. With "Time" appended it names its
        /// timestamp, so AdKeyAdBalloon yields "skipMissionTime", which IsAdballoonReady reads.
        /// </summary>
        public const string AdKeyDoubleCompleteReward = "rewardedVideo";
        public const string AdKeyAdBalloon = "skipMission";
        public const string AdKeyTimeReward = "timeReward";
        public const string AdKeyRevive = "revive";
        public const string AdKeyFreePlay = "freePlay";
        public const string AdKeyReviveWall = "reviveWall";
        public const string AdKeySkipMissionWall = "skipMissionWall";

        /// <summary>
        /// AdMob app ids, chosen by platform in AdmobInitialize and passed to MobileAds.Initialize.
        /// </summary>
        private const string iosAdmobAppID = "YOUR_IOS_ADMOB_APP_ID";
        private const string androidAdmobAppID = "YOUR_ANDROID_ADMOB_APP_ID";
        /// <summary>
        /// Android AdMob unit ids, one per ad key, returned by GetAdUnitIdByPlatform.
        /// </summary>
        private const string androidRewardedVideo = "YOUR_ANDROID_REWARDED_VIDEO_AD_UNIT_ID";
        private const string androidSkipMission = "YOUR_ANDROID_SKIP_MISSION_AD_UNIT_ID";
        private const string androidTimeReward = "YOUR_ANDROID_TIME_REWARD_AD_UNIT_ID";
        private const string androidRevivePlay = "YOUR_ANDROID_REVIVE_AD_UNIT_ID";
        private const string androidFreePlay = "YOUR_ANDROID_FREE_PLAY_AD_UNIT_ID";
        private const string androidReviveWall = "YOUR_ANDROID_REVIVE_WALL_AD_UNIT_ID";
        private const string androidSkipMissionWall = "YOUR_ANDROID_SKIP_MISSION_WALL_AD_UNIT_ID";

        /// <summary>
        /// iOS AdMob unit ids, one per ad key; the macOS editor also resolves to these.
        /// </summary>
        private const string iosRewardedVideo = "YOUR_IOS_REWARDED_VIDEO_AD_UNIT_ID";
        private const string iosSkipMission = "YOUR_IOS_SKIP_MISSION_AD_UNIT_ID";
        private const string iosTimeReward = "YOUR_IOS_TIME_REWARD_AD_UNIT_ID";
        private const string iosRevivePlay = "YOUR_IOS_REVIVE_AD_UNIT_ID";
        private const string iosFreePlay = "YOUR_IOS_FREE_PLAY_AD_UNIT_ID";
        private const string iosReviveWall = "YOUR_IOS_REVIVE_WALL_AD_UNIT_ID";
        private const string iosSkipMissionWall = "YOUR_IOS_SKIP_MISSION_WALL_AD_UNIT_ID";

        /// <summary>
        /// Audience Network placement ids. The rewarded pair feeds LoadFBRewardedVideo and the
        /// interstitial pair feeds LoadFBInterstitial, whatever ad key the caller passes.
        /// </summary>
        private const string iosFA_AdKeyDoubleCompleteReward = "YOUR_IOS_FB_REWARDED_PLACEMENT_ID";
        private const string aosFA_AdKeyDoubleCompleteReward = "YOUR_ANDROID_FB_REWARDED_PLACEMENT_ID";
        private const string iosFA_Revive = "YOUR_IOS_FB_INTERSTITIAL_PLACEMENT_ID";
        private const string aosFA_Revive = "YOUR_ANDROID_FB_INTERSTITIAL_PLACEMENT_ID";

        private GoogleMobileAds.Api.InterstitialAd AdmobInterstitial;
        /// <summary>
        /// Replaced with a new object on each LoadFBInterstitial call and disposed on close and in
        /// OnDestroy.
        /// </summary>
        private AudienceNetwork.InterstitialAd FAInterstitial;
        /// <summary>
        /// Holds the shared RewardBasedVideoAd.Instance. AdmobInitialize attaches the loaded and
        /// opening handlers, and ShowRewardedAdByAdmob attaches handlers for each show.
        /// </summary>
        private RewardBasedVideoAd AdmobRewardBasedVideo;

        /// <summary>
        /// Not read; IsAdballoonReady takes its interval from GlobalProperties instead.
        /// </summary>
        private const float AdballoonIntervalMilliseconds = 60000f;

        /// <summary>
        /// Maps an ad key to the AdMob unit id for the running platform, with the macOS editor
        /// treated as iOS. An unknown key, or a platform other than iOS, the macOS editor or
        /// Android, returns null, and ShowRewardedAdByAdmob then stops without calling its handler.
        /// </summary>
        private string GetAdUnitIdByPlatform(string key)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXEditor)
            {
                if (key == AdKeyDoubleCompleteReward) return iosRewardedVideo;
                if (key == AdKeyAdBalloon) return iosSkipMission;
                if (key == AdKeyTimeReward) return iosTimeReward;
                if (key == AdKeyRevive) return iosRevivePlay;
                if (key == AdKeyFreePlay) return iosFreePlay;
                if (key == AdKeyReviveWall) return iosReviveWall;
                if (key == AdKeySkipMissionWall) return iosSkipMissionWall;
                return null;
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (key == AdKeyDoubleCompleteReward) return androidRewardedVideo;
                if (key == AdKeyAdBalloon) return androidSkipMission;
                if (key == AdKeyTimeReward) return androidTimeReward;
                if (key == AdKeyRevive) return androidRevivePlay;
                if (key == AdKeyFreePlay) return androidFreePlay;
                if (key == AdKeyReviveWall) return androidReviveWall;
                if (key == AdKeySkipMissionWall) return androidSkipMissionWall;
                return null;
            }
            return null;
        }

        protected override void Awake()
        {
            if (!IsExist())
            {
                // Add this component to persistant DDOL.
                DontDestroyOnLoad(this);
                base.Awake();

                name = "Ad Manager";

                // Unity Ads is initialized first, then AdMob, which also requests its first
                // rewarded ad, and then the Facebook rewarded and interstitial loads start.
                UnityAdsInitialize();
                AdmobInitialize();
                LoadFBRewardedVideo();
                LoadFBInterstitial();
            }
        }

        /// <summary>
        /// Releases only the two Facebook ad objects; the AdMob rewarded object is the library's
        /// shared instance and is left alone.
        /// </summary>
        private void OnDestroy()
        {
            // Dispose of interstitial ad when the scene is destroyed
            if (FAInterstitial != null)
                FAInterstitial.Dispose();

            // Dispose of rewarded video ad when the scene is destoryed
            if (FARewardedVideoAd != null)
                FARewardedVideoAd.Dispose();
        }

        /// <summary>
        /// Initializes Unity Ads with a game id for the platform; on any other platform no
        /// initialization call is made.
        /// </summary>
        private void UnityAdsInitialize()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXEditor)
            {
                Advertisement.Initialize("YOUR_IOS_UNITY_ADS_GAME_ID");
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                Advertisement.Initialize("YOUR_ANDROID_UNITY_ADS_GAME_ID");
            }
        }

        private void AdmobInitialize()
        {
            string appId;
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXEditor)
            {
                appId = iosAdmobAppID;
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                appId = androidAdmobAppID;
            }
            else
            {
                // Other platforms still get an id and go through MobileAds.Initialize, so
                // AdmobRewardBasedVideo is set and its handlers are attached everywhere.
                appId = "unexpected_platform";
            }

            MobileAds.Initialize(appId);
            AdmobRewardBasedVideo = RewardBasedVideoAd.Instance;

            // Called when an ad request has successfully loaded.
            AdmobRewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            AdmobRewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpening;

            // Preloads one rewarded ad right away so a later show can run without waiting for a
            // load.
            LoadAdmobRewardedAds();
        }

        public bool IsAdsReady(string adkey)
        {
            // True when the Facebook rewarded ad is loaded, whatever adkey is, or when Unity Ads
            // has that placement ready. AdMob is not checked, even though the show methods fall
            // back to it.
            return FARewardedIsLoaded || IsUnityAdReady(adkey);
        }

        public bool IsUnityAdReady(string adkey)
        {
            return Advertisement.IsReady(adkey);
        }

        public void LoadAdmobRewardedAds()
        {
            // Every AdMob request uses the revive unit id, whatever key is later shown. Returns
            // without a request if AdmobRewardBasedVideo has not been set yet.
            string adIdRewardedVideo = GetAdUnitIdByPlatform(AdKeyRevive);

            if (AdmobRewardBasedVideo == null) return;
            AdRequest request = new AdRequest.Builder().Build();
            AdmobRewardBasedVideo.LoadAd(request, adIdRewardedVideo);
        }

        public bool IsAdballoonReady()
        {
            // Adds the interval to the last skipMission finish time, both in milliseconds as from
            // ToJavascriptTicks, and compares the sum with now. Example: saved 1,000,000 and the
            // default 60,000 make it ready once now reaches 1,060,000. With nothing saved, "0"
            // parses to 0, so it is ready at once; a non-numeric stored string makes long.Parse
            // throw.
            if (long.Parse(PlayerPrefs.GetString("skipMissionTime", "0")) +
                GlobalProperties.GetInt("AdballoonInterval", 60 * 1000)
                <= DateTime.UtcNow.ToJavascriptTicks())
            {
                return true;
            }

            return false;
        }

        private void OnFinishAds(string adkey, bool isSkipMission = false)
        {
            // Saves the finish time under adkey plus "Time". For AdKeyAdBalloon this is the value
            // IsAdballoonReady reads, which restarts the balloon interval.
            PlayerPrefs.SetString($"{adkey}Time", DateTime.UtcNow.ToJavascriptTicks().ToString());

            // Revive views are neither counted nor offered a pack here; every other key goes
            // through the view counter.
            if (adkey != AdKeyRevive && adkey != AdKeyReviveWall)
            {
                ShowPackageOfferByAdCount(adkey);
            }
        }

        public void ShowPackageOfferByAdCount(string adkey)
        {
            // The count is read before it is incremented, so the offer appears when the earlier
            // count is a nonzero multiple of ShowPackageBuyPerViewAdsCount. Example with 5: views
            // one to five see counts 0 to 4 and show nothing; the sixth sees 5, shows the offer
            // and stores 6. A setting of 0 throws DivideByZeroException once the count is nonzero.
            int adCount = PlayerPrefs.GetInt(adkey, 0);

            if (adCount != 0 && adCount % GlobalProperties.ShowPackageBuyPerViewAdsCount == 0)
                ShowPackageOfferPopup(adkey);

            PlayerPrefs.SetInt(adkey, adCount + 1);
        }


        /// <summary>
        /// Shows the Facebook interstitial if one is loaded, else the Unity Ads placement adkey if
        /// ready, else reports Failed at once. Both ad paths wrap the handler with OnFinishAds and
        /// an event log.
        /// </summary>
        public void ShowInterstitialAds(string adkey, Action<ShowResult> resultHandler)
        {
            // Only starts a request. The flag is set just in the load callback, so the next check
            // sees the state from before the load finished.
            if (FAInterstitialIsLoaded == false)
                LoadFBInterstitial();

            if (FAInterstitialIsLoaded)
            {
                ShowFAInterstitial((result) =>
                {
                    // The caller's handler runs before the view is recorded and logged, so an
                    // exception thrown in it skips both.
                    resultHandler.Invoke(result);
                    OnFinishAds(adkey);
                    EventLogManager.SendEventLog($"ads_{"fb"}_{adkey}");
                });

            }
            else
            {
                if (IsUnityAdReady(adkey))
                {
                    ShowOptions options = new ShowOptions();
                    options.resultCallback = (result) =>
                    {
                        resultHandler.Invoke(result);
                        OnFinishAds(adkey);
                        EventLogManager.SendEventLog($"ads_{"unity"}_{adkey}");
                    };

                    Advertisement.Show(adkey, options);
                }
                else
                {
                    resultHandler.Invoke(ShowResult.Failed);
                }
            }
        }


        /// <summary>
        /// iOS and the macOS editor skip Facebook and try Unity Ads, then AdMob. Other platforms
        /// try Facebook, then Unity Ads, then AdMob. Unity and Facebook results are wrapped with
        /// OnFinishAds and logging. AdMob gets the bare handler and counts the view itself, without
        /// saving a timestamp.
        /// </summary>
        public void ShowRewardedAds(string adkey, Action<ShowResult> resultHandler, bool isSkipMission = false)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXEditor) //FB 광고 의존성 제외
            {
                if (IsUnityAdReady(adkey))
                {
                    ShowOptions options = new ShowOptions();

                    options.resultCallback = (result) =>
                    {
                        resultHandler.Invoke(result);
                        OnFinishAds(adkey, isSkipMission);
                        EventLogManager.SendEventLog($"ads_{"unity"}_{adkey}");
                    };

                    Advertisement.Show(adkey, options);
                }
                else
                {
                    ShowRewardedAdByAdmob(adkey, resultHandler);
                }
            }
            else
            {

                // Check if ad is loaded
                if (FARewardedIsLoaded == false)
                {
                    Debug.Log("FBA is not loaded");
                    // Reloading here cannot make the next check pass within this call, because
                    // FARewardedIsLoaded is set only by the load callback.
                    LoadFBRewardedVideo();
                }

                if (FARewardedIsLoaded)
                {
                    // The Facebook callbacks report Finished on completion and Failed on error.
                    // This wrapper records and logs the view either way.
                    ShowRewardedAdByFacebook(adkey, (result) =>
                    {
                        resultHandler.Invoke(result);
                        OnFinishAds(adkey, isSkipMission);
                        EventLogManager.SendEventLog($"ads_{"fb"}_{adkey}");
                    });
                }
                else
                {
                    if (IsUnityAdReady(adkey))
                    {
                        ShowOptions options = new ShowOptions();

                        options.resultCallback = (result) =>
                        {
                            resultHandler.Invoke(result);
                            OnFinishAds(adkey, isSkipMission);
                            EventLogManager.SendEventLog($"ads_{"unity"}_{adkey}");
                        };

                        Advertisement.Show(adkey, options);
                    }
                    else
                    {
                        // Last resort for both platform branches. AdMob may still need to load an
                        // ad before it can show.
                        ShowRewardedAdByAdmob(adkey, resultHandler);
                    }
                }
            }
        }


        // 특정 상품 광고 노출
        public void ShowPackageOfferPopup(string adkey)
        {
            // Returns quietly when GameDataManager is absent. Each key maps to one pack, offered
            // only if the user owns neither that pack nor total_pack; any other key shows nothing.
            if (!Singleton<GameDataManager>.IsExist()) return;

            //광고 카운드에 따라 상품 프로모션 팝업 노출
            if (adkey.Equals(AdKeyDoubleCompleteReward) && !Singleton<GameDataManager>.Instance.userData.double_coin_pack &&
                !Singleton<GameDataManager>.Instance.userData.total_pack)
            {
                Debug.Log("Offer Coin Twice Pack");
                Singleton<ImagePopupContainer>.Instance.ShowSpecificPackOffer("double_coin_pack");
            }
            else if (adkey.Equals(AdKeyRevive) && !Singleton<GameDataManager>.Instance.userData.revival_pack && !Singleton<GameDataManager>.Instance.userData.total_pack)
            {
                Debug.Log("Offer Revive Pack");
                Singleton<ImagePopupContainer>.Instance.ShowSpecificPackOffer("revival_pack");
            }
            else if (adkey.Equals(AdKeyAdBalloon) && !Singleton<GameDataManager>.Instance.userData.mission_pack && !Singleton<GameDataManager>.Instance.userData.total_pack)
            {
                Debug.Log("Offer Mission Pack");
                Singleton<ImagePopupContainer>.Instance.ShowSpecificPackOffer("mission_pack");
            }
        }

        #region FBAds

        #region FBAds-Interstitial

        /// <summary>
        /// Creates a new FAInterstitial for the platform's placement id, attaches the load, error,
        /// impression and click callbacks, and starts loading. On platforms other than iOS, the
        /// macOS editor and Android, the existing object is kept.
        /// </summary>
        public void LoadFBInterstitial()
        {
            Debug.Log("[FB_Audience] Loading Interstitial ad...");

            // Create the interstitial unit with a placement ID (generate your own on the Facebook app settings).
            // Use different ID for each ad placement in your game.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXEditor)
                FAInterstitial = new AudienceNetwork.InterstitialAd(iosFA_Revive);
            else if (Application.platform == RuntimePlatform.Android)
                FAInterstitial = new AudienceNetwork.InterstitialAd(aosFA_Revive);

            if (FARewardedVideoAd == null) return;

            // Register OnLoad delegate

            FAInterstitial.Register(gameObject);

            // Set delegates to get notified on changes or when the user interacts with the ad.
            FAInterstitial.InterstitialAdDidLoad = () =>
            {
                Debug.Log("FB Interstitial ad loaded.");
                // The only place this flag is set; ShowFAInterstitial clears it after Show.
                FAInterstitialIsLoaded = true;
            };
            FAInterstitial.InterstitialAdDidFailWithError = (error) =>
            {
                // A failed load only logs. The flag stays false and no retry starts here; the next
                // ShowInterstitialAds call starts a fresh load.
                Debug.Log("FB Interstitial ad failed to load with error: " + error);
            };
            FAInterstitial.InterstitialAdWillLogImpression = () =>
            {
                Debug.Log("FB Interstitial ad logged impression.");
            };
            FAInterstitial.InterstitialAdDidClick = () =>
            {
                Debug.Log("FB Interstitial ad clicked.");
            };

            // Initiate the request to load the ad.
            FAInterstitial.LoadAd();
        }

        /// <summary>
        /// Set only by the Facebook load callbacks and cleared right after Show. The show methods
        /// take them as the sign that an ad can be shown.
        /// </summary>
        private bool FARewardedIsLoaded;
        private bool FAInterstitialIsLoaded;

        // Show the ad when it's done loading.
        public void ShowFAInterstitial(Action<ShowResult> resultHandler)
        {
            // The close callback is attached at show time so it reaches this call's resultHandler.
            // On close it reports Finished, disposes the ad and starts loading a replacement;
            // closing is reported as Finished whether or not the ad was watched fully.
            if (FAInterstitialIsLoaded)
            {
                // Register OnComplete delegate
                FAInterstitial.interstitialAdDidClose = () =>
                {
                    Debug.Log("[FB_Audience] interstitialAdDidClose");

                    resultHandler.Invoke(ShowResult.Finished);
                    if (FAInterstitial != null)
                        FAInterstitial.Dispose();

                    LoadFBInterstitial();
                };

                FAInterstitial.Show();
                // Clearing the flag at once means a second request before the replacement loads
                // goes to Unity Ads or fails, instead of showing the same ad again.
                FAInterstitialIsLoaded = false;
            }

            else
            {
                resultHandler.Invoke(ShowResult.Failed);
            }
        }

        #endregion // FB-Interstitial

        #region FBAds - Rewared

        // Load a rewarded video ad
        public void LoadFBRewardedVideo()
        {
            // Each call replaces FARewardedVideoAd with a new object. The completion and error
            // callbacks in ShowRewardedAdByFacebook dispose the old object before calling this.
            Debug.Log("[FB_Audience] Loading rewardedVideo ad...");

            // Generate Your Own FBA Video ID 
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXEditor)
                FARewardedVideoAd = new RewardedVideoAd(iosFA_AdKeyDoubleCompleteReward);
            else if (Application.platform == RuntimePlatform.Android)
                FARewardedVideoAd = new RewardedVideoAd(aosFA_AdKeyDoubleCompleteReward);

            // Null here only on platforms other than iOS, the macOS editor and Android, and only
            // when no earlier object exists.
            if (FARewardedVideoAd == null) return;

            // Register OnLoad delegate
            FARewardedVideoAd.Register(gameObject);

            FARewardedVideoAd.RewardedVideoAdDidLoad = () =>
            {
                // The only place the rewarded flag becomes true; it is cleared as soon as the ad
                // is shown.
                FARewardedIsLoaded = true;

                Debug.Log("[FB_Audience] Ad loaded");
            };

            FARewardedVideoAd.LoadAd();
        }

        private RewardedVideoAd FARewardedVideoAd;

        // Show the ad when it's done loading.
        public void ShowRewardedAdByFacebook(string adkey, Action<ShowResult> resultHandler)
        {
            // Callbacks are attached at show time so they reach this call's resultHandler.
            // Assigning with = replaces any earlier callback, so only the latest caller is
            // notified.
            if (FARewardedVideoAd != null)
            {
                //fail
                FARewardedVideoAd.RewardedVideoAdDidFailWithError = (string error) =>
                {
                    // On an error, reports Failed, disposes the object and starts a fresh load, so
                    // the next show has a new object.
                    Debug.Log("[FB_Audience] RewardedVideo ad failed to load with error: " + error);
                    resultHandler.Invoke(ShowResult.Failed);
                    if (FARewardedVideoAd != null)
                        FARewardedVideoAd.Dispose();

                    LoadFBRewardedVideo();
                };

                FARewardedVideoAd.RewardedVideoAdDidSucceed = () =>
                {
                    Debug.Log("[FB_Audience] RewardedVideo RewardedVideoAdDidSucceed");
                };

                FARewardedVideoAd.RewardedVideoAdDidClick = () =>
                {
                    Debug.Log("[FB_Audience] RewardedVideo ad clicked.");
                };

                FARewardedVideoAd.RewardedVideoAdComplete = () =>
                {
                    Debug.Log("[FB_Audience] RewardedVideo ad Complete");
                    // The caller's handler counts the view and offers the pack (OnFinishAds).
                    resultHandler.Invoke(ShowResult.Finished);

                    // Disposes the object that was just shown and loads a new one for the next
                    // show.
                    if (FARewardedVideoAd != null)
                        FARewardedVideoAd.Dispose();

                    LoadFBRewardedVideo();
                };
            }

            // When nothing is loaded, this only starts a reload. resultHandler is not called by
            // this path, so the caller gets no result from this call.
            if (FARewardedIsLoaded)
            {
                FARewardedVideoAd.Show();
                FARewardedIsLoaded = false;
            }

            else
            {
                LoadFBRewardedVideo();
            }
        }

        #endregion // FBAds-Rewared

        #endregion // FBAds

        #region Admob

        /// <summary>
        /// Attaches reward, close and load-failure handlers, then shows at once if an ad is loaded,
        /// or else requests one and shows it from a one-time OnAdLoaded handler. Each handler
        /// removes itself when it fires; the others stay attached until they fire too.
        /// </summary>
        public void ShowRewardedAdByAdmob(string adkey, Action<ShowResult> resultHandler)
        {
            if (Application.isEditor)
            {
                resultHandler.Invoke(ShowResult.Finished);
            }

            if (AdmobRewardBasedVideo == null) AdmobRewardBasedVideo = RewardBasedVideoAd.Instance;

            // Uses the revive unit id whatever adkey is. A null id on an unsupported platform ends
            // the call without calling resultHandler.
            string rewardedAdId = GetAdUnitIdByPlatform(AdKeyRevive);
            if (rewardedAdId == null)
            {
                Debug.Log($"Ads Key Not Exist!");
                return;
            }

            // Each variable starts as null and is assigned after, so each lambda can refer to its
            // own delegate when it unsubscribes.
            EventHandler<Reward> onRewardHandler = null;
            EventHandler<EventArgs> onCloseHandler = null;
            EventHandler<AdFailedToLoadEventArgs> OnLoadFail = null;

            onRewardHandler = (object sender, Reward reward) =>
            {
                Debug.Log("Admob : onRewards!");

                // Every handler sets timeScale back to 1, so play resumes however the ad ends.
                Time.timeScale = 1;
                resultHandler.Invoke(ShowResult.Finished);
                AdmobRewardBasedVideo.OnAdRewarded -= onRewardHandler;

                // Same count and offer rule as ShowPackageOfferByAdCount, applied to every key
                // including revive. No timestamp is saved, so AdMob views leave IsAdballoonReady's
                // interval unchanged.
                int adCount = PlayerPrefs.GetInt(adkey, 0);
                if (adCount != 0 && adCount % GlobalProperties.ShowPackageBuyPerViewAdsCount == 0)
                    ShowPackageOfferPopup(adkey);

                PlayerPrefs.SetInt(adkey, adCount + 1);

                EventLogManager.SendEventLog($"ads_{"admob"}_{adkey}");
            };
            onCloseHandler = (object sender, EventArgs e) =>
            {
                Debug.Log("Admob : onClose!");
                Time.timeScale = 1;
                // A close after a rewarded view also lands here, so one show can report Finished
                // and then Skipped to the same handler. The close also requests the next ad.
                resultHandler.Invoke(ShowResult.Skipped);
                AdmobRewardBasedVideo.OnAdClosed -= onCloseHandler;
                LoadAdmobRewardedAds();
            };

            OnLoadFail = (object sender, AdFailedToLoadEventArgs e) =>
            {
                Time.timeScale = 1;
                Debug.Log($"Ads Loading Fail! {e}");
                resultHandler.Invoke(ShowResult.Failed);
                AdmobRewardBasedVideo.OnAdFailedToLoad -= OnLoadFail;
            };

            AdmobRewardBasedVideo.OnAdRewarded -= onRewardHandler;
            AdmobRewardBasedVideo.OnAdRewarded += onRewardHandler;
            AdmobRewardBasedVideo.OnAdClosed -= onCloseHandler;
            AdmobRewardBasedVideo.OnAdClosed += onCloseHandler;
            AdmobRewardBasedVideo.OnAdFailedToLoad -= OnLoadFail;
            AdmobRewardBasedVideo.OnAdFailedToLoad += OnLoadFail;

            // OnLoadAndShow shows the requested ad as soon as it loads and then removes itself, so
            // it fires once.
            if (!AdmobRewardBasedVideo.IsLoaded())
            {
                Debug.Log("Admob : Ads Not Loaded!");

                EventHandler<EventArgs> OnLoadAndShow = null;
                OnLoadAndShow = (object sender, EventArgs e) =>
                {
                    Debug.Log($"Admob : onLoad and show!");
                    AdmobRewardBasedVideo.Show();
                    AdmobRewardBasedVideo.OnAdLoaded -= OnLoadAndShow;
                };

                AdmobRewardBasedVideo.OnAdLoaded += OnLoadAndShow;

                AdRequest request = new AdRequest.Builder().Build();
                AdmobRewardBasedVideo.LoadAd(request, rewardedAdId);
            }
            else
            {
                Debug.Log("Admob : Ads Already loaded and run Show function");
                AdmobRewardBasedVideo.Show();
            }
        }

        /// <summary>
        /// Logs each AdMob rewarded load, including the preload and the reloads that follow a
        /// close.
        /// </summary>
        private void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
        {
            Debug.Log($"Admob: video ads is loaded {sender.ToString()}");
        }

        private void HandleRewardBasedVideoOpening(object sender, EventArgs e)
        {
        }

        #endregion //Admob
    }
}
