/*
 * Fills in the end-of-run screen each time it is enabled. It shows the run distance against the
 * stored best, the coins and artifacts gained, and wires the double-coin, social-reward, home,
 * artifact, character and retry buttons. Numbers count up through the TextAddAnimation coroutine,
 * which is timed with Time.realtimeSinceStartup and so keeps running regardless of the game time
 * scale. The navigation buttons load the main scene, then poll until its managers exist before
 * opening the gallery or character shop. OnEnable adds listeners and OnDisable removes them, so
 * the two must stay paired or handlers stack up across repeated game overs.
 */
using AlmostEngine;
using AlmostEngine.Screenshot;
using MiveVex.Achievement;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using MovementEffects;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MiveVex.UI
{
    /// <summary>
    /// 게임 오버 UI 및 게임 점수 관리 클래스
    /// </summary>
    public class GameOverUIManager : DataManagerAccessClassParent
    {
        [Header ("score")]
        public TextMeshProUGUI CurrentScoreText;

        /// <summary>
        /// Shows the stored best distance, or the current run's distance when that run ties or
        /// beats it.
        /// </summary>
        public TextMeshProUGUI BestScoreText;
        /// <summary>
        /// Exactly one of these two images is active after OnEnable: BestImage when the run ties or
        /// beats the stored best, NormalImage otherwise.
        /// </summary>
        public Image NormalImage;
        public Image BestImage;

        [Header ("obtain objects")]
        public TextMeshProUGUI ObtainKeys;
        public TextMeshProUGUI ObtainCoins;
        public TextMeshProUGUI ObtainArtifacts;

        [Header ("Double Coin Objects")]
        public Button DoubleRewardBtn;
        /// <summary>
        /// Shown in place of the ad button when no video is ready or the total is 100 or less; it
        /// opens the double coin pack offer.
        /// </summary>
        public Button GotoDoubleCoinPackBtn;
        /// <summary>
        /// Marks a pack owner whose coins were doubled at once without an ad.
        /// </summary>
        public GameObject DoubleCoinPackIcon;
        public TextMeshProUGUI ObtainCoinsText;
        /// <summary>
        /// Shows twice ingameTotalCoin, without the mission reward, e.g. 150 coins shows 300.
        /// </summary>
        public TextMeshProUGUI DoubleCoinsText;

        [Header ("Like Btns")]
        public GameObject LikePanel;
        public Button FacebookLikeBtn;
        public TextMeshProUGUI FacebookLikeRewards;
        public Button InstagramLikeBtn;
        public TextMeshProUGUI InstagramLikeRewards;
        public Button TwitLikeBtn;
        public TextMeshProUGUI TwitLikeRewards;

        [Header ("Bottom Btns")]
        public Button HomeBtn;
        public Button ArtifactBtn;
        /// <summary>
        /// Badge on the artifact button whose child text holds a count.
        /// </summary>
        public Image _newArtifactImage;
        public Button CharacterBtn;
        public Button RetryBtn;


        [Header ("Mission and score - Slide")]
        public RectTransform PanelParent;
        public GameObject AchievementPanel;
        public GameObject ScoresPanel;
        public Button GotoScoreBtn;
        public Button GotoAchievementBtn;
        /// <summary>
        /// Both values are in seconds.
        /// </summary>
        public float movePanelWaitingTime = 0.5f;
        public float movePanelTime = 0.5f;

        [Header ("Mission and score - properties")]
        public TextMeshProUGUI distanceText;
        public TextMeshProUGUI coinsText;
        public TextMeshProUGUI comboText;
        public TextMeshProUGUI flipText;
        public GameObject missionBlock;
        public TextMeshProUGUI missionText;

        [Header ("Screen Shots")]
        public GameObject screenShotCircle;
        public RawImage screenShotRawImage;
        public Button screenShotShareBtn;
        public GameObject screenShotShareCanvas;

        [Header ("Character Levelup Tutorial Panel")]
        public TutorialPanelConnector LevelupTutorialPanel;

        /// <summary>
        /// Set on each enable so the first slide to the score panel recounts the score once.
        /// </summary>
        private bool isFirstScoreLoading;
        /// <summary>
        /// Stays null when the scene has no ScreenshotManager; ShowScreenShot and OnDisable check
        /// for that.
        /// </summary>
        AlmostEngine.Screenshot.ScreenshotManager sm;

        /// <summary>
        /// Calls the base Awake first, then searches the scene once for the ScreenshotManager.
        /// </summary>
        protected override void Awake ()
        {
            base.Awake ();
            sm = FindObjectOfType<AlmostEngine.Screenshot.ScreenshotManager> ();
        }

        /// <summary>
        /// Runs on every enable, so all text and listeners are rebuilt here. The distance adds any
        /// distance carried in LevelManager.maintainedData, which is read before
        /// ClearMaintainedData below wipes it. For example, 1200 now plus 800 carried shows 2,000m.
        /// </summary>
        private void OnEnable ()
        {
            isFirstScoreLoading = true;

            // 현재 판 점수 가져오기
            int currentPoint = dataManager.GetDistance () + (LevelManager.maintainedData == null? 0 : LevelManager.maintainedData.distance);

            // UI에 기록
            CurrentScoreText.text = string.Format ("{0:n0}m", currentPoint);
            BestScoreText.color = MiveVexUtil.ConvertColor ("FFA200FF");

            // 점수 가산 애니메이션
            Timing.RunCoroutine (TextAddAnimation (CurrentScoreText, 0, currentPoint));

            // 하이 점수 관리
            int highPoint = dataManager.GetHighDistance ();
            // Ties count as a new best: a run of 500 against a stored 500 shows the best image and
            // writes 500 again.
            if (currentPoint >= highPoint) {
                NormalImage.gameObject.SetActive (false);
                BestImage.gameObject.SetActive (true);
                BestScoreText.text = string.Format ("{0:n0}m", currentPoint);
                dataManager.SetHighDistance (currentPoint);
            }
            else {
                NormalImage.gameObject.SetActive (true);
                BestImage.gameObject.SetActive (false);
                BestScoreText.text = string.Format ("{0:n0}m", highPoint);
            }

            // 미션 보상 포함 획득된 돈 계산 
            if (dataManager.missionCompleteCoinReward != 0)
                ObtainCoins.text = string.Format("{0:n0}", dataManager.ingameTotalCoin + dataManager.missionCompleteCoinReward);
            else
                ObtainCoins.text = string.Format("{0:n0}", dataManager.ingameTotalCoin);

            // 유물 표시 
            ObtainArtifacts.text = string.Format ("{0:n0}", dataManager.ingameTotalArtifactCount);

            // 더블 배너 정보 계산 
            ObtainCoinsText.text = string.Format ("{0:n0}", dataManager.ingameTotalCoin);
            DoubleCoinsText.text = string.Format ("{0:n0}", dataManager.ingameTotalCoin * 2);

            // DoubleCoins
            // 총 코인 100개 초과일 때, DoubleCoin 광고 시행 
            if (dataManager.ingameTotalCoin + dataManager.missionCompleteCoinReward > 100) {
                // DoubleCoin 팩을 가지고 있으면 즉시 지급하고, 버튼을 사라지게 한다 
                if (dataManager.userData.double_coin_pack || dataManager.userData.total_pack) {
                    // Pack owners get the doubling immediately, so both offer buttons are hidden.
                    DoubleCoinPackIcon.SetActive (true);
                    DoubleRewardBtn.gameObject.SetActive (false);
                    GotoDoubleCoinPackBtn.gameObject.SetActive (false);

                    // Captured before DoubleWithNoAd runs, so it holds the pre-doubling total
                    // (coins plus mission reward) used as the animation start.
                    int currentIngameTotalCoin = dataManager.ingameTotalCoin + dataManager.missionCompleteCoinReward;
                    dataManager.DoubleWithNoAd (() => {
                        // Animates from the pre-doubling total to the new ingameTotalCoin; this
                        // assumes DoubleWithNoAd has already raised ingameTotalCoin before the
                        // callback runs.
                        Timing.RunCoroutine (TextAddAnimation (ObtainCoins, currentIngameTotalCoin, dataManager.ingameTotalCoin), Segment.RealtimeUpdate);

                        Timing.RunCoroutine (TextAddAnimation (ObtainCoinsText, currentIngameTotalCoin, dataManager.ingameTotalCoin, () => {
                            ObtainCoinsText.color = MiveVexUtil.ConvertColor ("FFA200FF");
                        }), Segment.RealtimeUpdate);
                        }
                    );
                }
                else {
                    DoubleCoinPackIcon.SetActive (false);

                    // The ad button is wired only if a rewarded video is ready at this moment;
                    // otherwise the pack offer button takes its place.
                    if (AdManager.Instance.IsUnityAdReady ("rewardedVideo")) {
                        DoubleRewardBtn.gameObject.SetActive (true);
                        GotoDoubleCoinPackBtn.gameObject.SetActive (false);

                        // Reads the starting total at click time and hides the button during the
                        // video so it can't be pressed twice; the failure callback shows it again.
                        DoubleRewardBtn.onClick.AddListener (() => {
                            int currentIngameTotalCoin = dataManager.ingameTotalCoin + dataManager.missionCompleteCoinReward;
                            DoubleRewardBtn.gameObject.SetActive (false);
                            dataManager.DoubleWithAd (() => {
                                // Removing the listener after a successful doubling stops a second
                                // claim while this screen stays enabled.
                                DoubleRewardBtn.onClick.RemoveAllListeners ();
                                Timing.RunCoroutine (TextAddAnimation (ObtainCoins, currentIngameTotalCoin, dataManager.ingameTotalCoin), Segment.RealtimeUpdate);

                                Timing.RunCoroutine (TextAddAnimation (ObtainCoinsText, currentIngameTotalCoin, dataManager.ingameTotalCoin, () => {
                                    // This color marks an ad-doubled total, distinct from the one
                                    // used for pack owners.
                                    ObtainCoinsText.color = MiveVexUtil.ConvertColor ("1AC6C0FF");
                                }), Segment.RealtimeUpdate);
                                }, () => {
                                    // 비디오가 실패 혹은 스킵되었을 때 돌아온다
                                    DoubleRewardBtn.gameObject.SetActive (true);
                                }
                            );
                        });
                    }
                    else {
                        DoubleRewardBtn.gameObject.SetActive (false);
                        GotoDoubleCoinPackBtn.gameObject.SetActive (true);
                        GotoDoubleCoinPackBtn.onClick.AddListener (() => GotoBuyDoubleCoin ());

                    }
                }
            }
            else {
                // Totals of 100 or less, e.g. 60 coins plus a 30 reward, get no doubling, only the
                // pack offer.
                DoubleCoinPackIcon.SetActive (false);
                DoubleRewardBtn.gameObject.SetActive (false);
                GotoDoubleCoinPackBtn.gameObject.SetActive (true);
                GotoDoubleCoinPackBtn.onClick.AddListener (() => GotoBuyDoubleCoin ());
            }

            // LikeBtn 관리
            InitLikeBtnsByClickCount ();
            // Each click opens the page and grants LikeUsRewards jewels when GameDataManager
            // exists. It also raises this network's PlayerPrefs counter and hides the button until
            // the next enable. InitLikeBtnsByClickCount then hides the whole panel if no like
            // button is left.
            FacebookLikeBtn.onClick.AddListener (() => {
                Application.OpenURL ("https://www.facebook.com/examplestudio/");
                if (GameDataManager.IsExist ())
                    GameDataManager.Instance.SaveJewelToRepositiory (GlobalProperties.LikeUsRewards, "Facebook Like");
                int clickCount = PlayerPrefs.GetInt ("PLAYER_FB_LIKE", 0);
                PlayerPrefs.SetInt ("PLAYER_FB_LIKE", clickCount + 1);
                FacebookLikeBtn.gameObject.SetActive (false);
                InitLikeBtnsByClickCount ();
            });

            // Same flow as the Facebook button, with its own PlayerPrefs counter.
            InstagramLikeBtn.onClick.AddListener (() => {
                Application.OpenURL ("https://www.instagram.com/examplestudio/");
                if (GameDataManager.IsExist ())
                    GameDataManager.Instance.SaveJewelToRepositiory (GlobalProperties.LikeUsRewards, "Instagram Like");
                int clickCount = PlayerPrefs.GetInt ("PLAYER_INSTAGRAM_LIKE", 0);
                PlayerPrefs.SetInt ("PLAYER_INSTAGRAM_LIKE", clickCount + 1);
                InstagramLikeBtn.gameObject.SetActive (false);
                InitLikeBtnsByClickCount ();
            });

            // Same flow as the Facebook button, with its own PlayerPrefs counter.
            TwitLikeBtn.onClick.AddListener (() => {
                Application.OpenURL ("https://twitter.com/examplestudio");
                if (GameDataManager.IsExist ())
                    GameDataManager.Instance.SaveJewelToRepositiory (GlobalProperties.LikeUsRewards, "Twitter Like");
                int clickCount = PlayerPrefs.GetInt ("PLAYER_TWITTER_LIKE", 0);
                PlayerPrefs.SetInt ("PLAYER_TWITTER_LIKE", clickCount + 1);
                TwitLikeBtn.gameObject.SetActive (false);
                InitLikeBtnsByClickCount ();
            });

            // 메인으로 가는 버튼
            HomeBtn.onClick.AddListener (() => {
                // Clears completed achievements and saves selected missions on the way out, as the
                // artifact and character paths also do.
                LevelManager.Instance.GotoLevel ("main_runtime");
                Debug.Log ("Game Over UI To Home");
                AchievementManager.Instance.ClearCompletedAchievements ();
                dataManager.SaveAllSelectedMission ();
            });

            // 아틱 버튼과 점수
            if (dataManager.ingameTotalArtifactCount > 0) {
                if (GameDataManager.IsExist ()) {
                    // 갤러리쪽에서 체크해둔 true 이미지가 몇개인지 센다
                    int newArtifactCount = GameDataManager.Instance.chapterData.GetTotalCompleteImageCount ();
                    if (newArtifactCount > 0) {
                        // true 이미지가 하나라도 있을 때만, 표시해준다
                        _newArtifactImage.gameObject.SetActive (true);
                        _newArtifactImage.GetComponentInChildren<TextMeshProUGUI> ().text = newArtifactCount.ToString ();
                    } else {
                        _newArtifactImage.gameObject.SetActive (false);
                    }
                } else {
                    // 게임 데이터가 없는 것은 씬 에디터인 것이므로 그냥 표기            
                    _newArtifactImage.gameObject.SetActive (true);
                    _newArtifactImage.GetComponentInChildren<TextMeshProUGUI> ().text = dataManager.ingameTotalArtifactCount.ToString ();
                }
            } else {
                _newArtifactImage.gameObject.SetActive (false);
            }

            // After the main scene loads, a coroutine waits for the main UI managers and then
            // opens the gallery for the current chapter.
            ArtifactBtn.onClick.AddListener (() => {
                LevelManager.Instance.GotoLevel ("main_runtime", () =>
                {
                    Timing.RunCoroutine (WaitForMainUIInputManager ());
                });
                Debug.Log ("Game Over UI To Artifact");
                AchievementManager.Instance.ClearCompletedAchievements ();
                dataManager.SaveAllSelectedMission ();
            });

            // 캐릭터 관리 버튼
            CharacterBtn.onClick.AddListener (() =>
            {
                GotoCharacterPanel ();
            });

            // 캐릭터 버튼에 레벨업 이미지 활성화
            if (GameDataManager.IsExist ())
            {
                if (GameDataManager.Instance.IsLevelUpAvailable ())
                {
                    // Uses the first Image that GetComponentInChildren finds on the button as the
                    // level-up marker.
                    CharacterBtn.GetComponentInChildren<Image>().gameObject.SetActive(true);
                }
                else
                {
                    CharacterBtn.GetComponentInChildren<Image>().gameObject.SetActive(false);
                }
            }
            else
            {
                CharacterBtn.GetComponentInChildren<Image>().gameObject.SetActive(false);
            }

            // Both buttons are forced active on every enable.
            RetryBtn.gameObject.SetActive (true);
            ArtifactBtn.gameObject.SetActive (true);

            // 다시 도전하기 버튼
            RetryBtn.onClick.AddListener (() => {
                // GameDataManager is notified before the level restarts.
                if (GameDataManager.IsExist ()) {
                    GameDataManager.Instance.RetryChapterBtnClicked ();
                }
                LevelManager.Instance.RestartGame ();
                Debug.Log ("Game Over UI Retry");

                // In infinity mode a retry keeps the completed achievements and skips saving
                // missions.
                if (!dataManager.userData.GetSelectedChapter ().isInfinityMode) {
                    AchievementManager.Instance.ClearCompletedAchievements ();
                    dataManager.SaveAllSelectedMission ();
                }
            });

            // Screen shot
            screenShotCircle.gameObject.SetActive (false);


            // 이전 유저 정보를 비워버림
            LevelManager.Instance.ClearMaintainedData ();

            // 레벨업 가능한 상태라면, 처음 한번 레벨업 튜토리얼을 제공한다 
            if (!MyPlayerPrefs.HaveSeenLevelUpTutorialInGameUI)
            {
                // The flag is set before the panel opens, so this tutorial shows only once; its
                // callback goes on to the character panel.
                if (GameDataManager.IsExist() && GameDataManager.Instance.IsLevelUpAvailable ())
                {
                    MyPlayerPrefs.HaveSeenLevelUpTutorialInGameUI = true;
                    LevelupTutorialPanel.OpenPanel(() => {
                        GotoCharacterPanel();
                    });
                }
            }
    }

        /// <summary>
        /// Loads the main scene, then opens the character shop once the main UI exists, clearing
        /// achievements and saving missions like the other exits.
        /// </summary>
        private void GotoCharacterPanel ()
        {
            LevelManager.Instance.GotoLevel ("main_runtime", () =>
            {
                Timing.RunCoroutine (WaitForMainUIAndGotoCharacter ());
            });
            Debug.Log ("Game Over UI To Character");
            AchievementManager.Instance.ClearCompletedAchievements ();
            dataManager.SaveAllSelectedMission ();
        }

        void GotoBuyDoubleCoin ()
        {
            // Opens the pack offer popup for the double_coin_pack key.
            ImagePopupContainer.Instance.ShowSpecificPackOffer ("double_coin_pack");
        }

        /// <summary>
        /// Called on enable and after each like click. Any counter above 5, so six or more clicks,
        /// hides that button on every later enable.
        /// </summary>
        void InitLikeBtnsByClickCount ()
        {
            FacebookLikeRewards.text = string.Format ("<sprite=6>{0}", GlobalProperties.LikeUsRewards);
            InstagramLikeRewards.text = string.Format ("<sprite=6>{0}", GlobalProperties.LikeUsRewards);
            TwitLikeRewards.text = string.Format ("<sprite=6>{0}", GlobalProperties.LikeUsRewards);

            if (PlayerPrefs.GetInt ("PLAYER_FB_LIKE", 0) > 5) {
                FacebookLikeBtn.gameObject.SetActive (false);
            }

            if (PlayerPrefs.GetInt ("PLAYER_INSTAGRAM_LIKE", 0) > 5) {
                InstagramLikeBtn.gameObject.SetActive (false);
            }

            if (PlayerPrefs.GetInt ("PLAYER_TWITTER_LIKE", 0) > 5) {
                TwitLikeBtn.gameObject.SetActive (false);
            }

            if (FacebookLikeBtn.gameObject.activeSelf == false && InstagramLikeBtn.gameObject.activeSelf == false && TwitLikeBtn.gameObject.activeSelf == false)
                LikePanel.gameObject.SetActive (false);
            else
                LikePanel.gameObject.SetActive (true);
        }

        /// <summary>
        /// Puts a square crop of the first active resolution's captured texture into the share
        /// preview, or hides the circle when there is no manager or no texture.
        /// </summary>
        void ShowScreenShot ()
        {
            if (sm != null) {

                // Null means no capture has been stored for that resolution.
                Texture2D resultTexture = sm.m_Config.GetFirstActiveResolution ().m_Texture;
                if (resultTexture == null) {
                    screenShotCircle.gameObject.SetActive (false);
                    return;
                }

                // 정사각형으로 스크린을 다시 그린다
                Color[] pPixels = resultTexture.GetPixels (0, 0, resultTexture.width, resultTexture.width);
                // Each call builds a new texture and adds another share listener.
                Texture2D t = new Texture2D (resultTexture.width, resultTexture.width);
                t.SetPixels (pPixels);
                t.Apply ();
                screenShotRawImage.texture = t;

                screenShotShareBtn.onClick.AddListener (() => {
                    screenShotShareCanvas.gameObject.SetActive(true);
                });
            }
            else {
                screenShotCircle.gameObject.SetActive (false);

            }
        }

        /// <summary>
        /// Waits movePanelWaitingTime seconds, then slides to the score panel.
        /// </summary>
        IEnumerator<float> WaitAndMoveToScorePanel ()
        {
            yield return Timing.WaitForSeconds (movePanelWaitingTime);
            MoveToScorePanel ();
        }

        void MoveToScorePanel ()
        {
            GotoScoreBtn.gameObject.SetActive (false);
            // Moves left by this object's own width, so the score panel lands where the
            // achievement panel was.
            float distance = -GetComponent<RectTransform> ().sizeDelta.x;
            LeanTween.moveX (PanelParent, distance, movePanelTime).setEaseOutBack ().setOnComplete (() => {
                // Outside infinity mode, the achievement button is offered for sliding back.
                if (!dataManager.userData.GetSelectedChapter ().isInfinityMode) {
                    GotoAchievementBtn.gameObject.SetActive (true);
                }

                // On the first arrival after an enable, the score recounts from the distance to
                // the total score, e.g. from 1,200 up to 3,450.
                if (isFirstScoreLoading) {
                    isFirstScoreLoading = false;
                    Timing.RunCoroutine (TextAddAnimation (CurrentScoreText, dataManager.GetDistance (), dataManager.GetIngameTotalScore ()));
                }
            });
        }

        void MoveToAchievementPanel ()
        {
            GotoAchievementBtn.gameObject.SetActive (false);
            // Returns to x = 0, then offers the score button again.
            LeanTween.moveX (PanelParent, 0, movePanelTime).setEaseOutBack ().setOnComplete (() => {
                GotoScoreBtn.gameObject.SetActive (true);
            });
        }

        int GetTotalScore ()
        {
            return dataManager.GetIngameTotalScore ();
        }

        /// <summary>
        /// Polls once a frame until all three managers exist in the newly loaded scene. It then
        /// stops coroutines tagged mainNavigation and opens the gallery.
        /// </summary>
        IEnumerator<float> WaitForMainUIInputManager ()
        {
            while (!MainUIInputManager.IsExist () ||
              !MainUIController.IsExist () ||
              !GameDataManager.IsExist ()) {
                yield return Timing.WaitForOneFrame;
            }

            Timing.KillCoroutines ("mainNavigation");
            MainUIInputManager.Instance.OpenGalleryByCurrentChapter ();
        }

        /// <summary>
        /// Same wait as WaitForMainUIInputManager, but it ends by opening the character shop.
        /// </summary>
        IEnumerator<float> WaitForMainUIAndGotoCharacter()
        {
            while (!MainUIInputManager.IsExist () ||
              !MainUIController.IsExist () ||
              !GameDataManager.IsExist ()) {
                yield return Timing.WaitForOneFrame;
            }

            Timing.KillCoroutines("mainNavigation");
            MainUIInputManager.Instance.OpenCharacterShop ();
        }

        /// <summary>
        /// Counts targetText linearly from prevValue to endValue over about one second of real
        /// time. The text is yellow while counting, and the exact end value is shown in white at
        /// the end.
        /// </summary>
        IEnumerator<float> TextAddAnimation (TextMeshProUGUI targetText, int prevValue, int endValue, System.Action completeCallback = null)
        {
            targetText.color = Color.yellow; // 계산 중임을 시각화 

            float startTime = Time.realtimeSinceStartup;
            float timeFlow = 0;
            float prevTime = Time.realtimeSinceStartup;

            while (startTime + 1 > Time.realtimeSinceStartup) // 총 1초 동안 계산을 진행한다
            {
                timeFlow += Time.realtimeSinceStartup - prevTime;
                // Truncates toward zero: from 100 to 600 at 0.3 seconds shows 100 + (int)(500 *
                // 0.3) = 250.
                int value = prevValue + (int) ((endValue - prevValue) * (timeFlow / 1f));
                targetText.text = string.Format ("{0:n0}", value);

                prevTime = Time.realtimeSinceStartup;
                yield return Timing.WaitForOneFrame;
            }

            // The loop can stop short of a full second, so the exact endValue is written here.
            targetText.text = string.Format ("{0:n0}", endValue);
            targetText.color = Color.white;

            // Runs after the final value and white color are set, so the double-coin callbacks can
            // recolor the text.
            completeCallback?.Invoke ();
        }

        /// <summary>
        /// Runs on every disable and undoes what OnEnable set up.
        /// </summary>
        private void OnDisable ()
        {
            Debug.Log ("Game Over UI Disable");
            AchievementManager.Instance.ClearCompletedAchievements ();
            dataManager.SaveAllSelectedMission ();

            // 코루틴 검사
            StopAllCoroutines ();

            // Paired with the AddListener calls in OnEnable, which would otherwise stack one more
            // handler on each button per enable.
            DoubleRewardBtn.onClick.RemoveAllListeners ();
            GotoDoubleCoinPackBtn.onClick.RemoveAllListeners ();
            FacebookLikeBtn.onClick.RemoveAllListeners ();
            InstagramLikeBtn.onClick.RemoveAllListeners ();
            TwitLikeBtn.onClick.RemoveAllListeners ();
            HomeBtn.onClick.RemoveAllListeners ();
            ArtifactBtn.onClick.RemoveAllListeners ();
            CharacterBtn.onClick.RemoveAllListeners ();
            RetryBtn.onClick.RemoveAllListeners ();
            GotoAchievementBtn.onClick.RemoveAllListeners ();
            GotoScoreBtn.onClick.RemoveAllListeners ();
            if (sm != null) {
                // Clears the stored capture, so ShowScreenShot sees null until a new texture is
                // set.
                sm.m_Config.GetFirstActiveResolution ().m_Texture = null;
            }
        }
    }
}
