/*
 * Keeps the player's persistent currencies, settings and collection progress in PlayerPrefs, and
 * the counters of the current run in memory, inside a singleton that survives scene loads. Awake
 * reads the coin, jewel and key totals and the user, chapter, board and character JSON. When no
 * saved JSON exists, it falls back to JSON bundled under Resources, and it also copies item spawn
 * percentages from the active theme. During a run, pickups raise both the persistent and the
 * in-run totals, refresh the in-game UI and raise achievement events. FixedUpdateByManager
 * periodically reports elapsed running time to RunForSeconds achievements. ResetIngameData
 * restores revive cost, counters and timers between runs, and coin pickups stay in memory until a
 * Save...ToRepositiory call writes them.
 */
using DataSystem;
using Firebase.Analytics;
using JsonFx.Json;
using MiveVex.Effect;
using MiveVex.Event;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MiveVex
{
    public class SceneTestGameDataManager : MoreMountains.Tools.Singleton<SceneTestGameDataManager>, DataManagerBase, Manager.IFixedUpdateByManager
    {
        private float _updateAchievementInterval = 5;//달성도 업데이트 주기. 주기마다 달성도 업데이트

        private const int reviveJewel = 2;//부활에 기본으로 필요한 보석 개수 2개
        private const int reviveJewelMultiplierPerDie = 2;//부활할 때 마다 필요한 보석 개수 2배성
        /// <summary>
        /// Starts at reviveJewel and is multiplied by reviveJewelMultiplierPerDie on each Revive,
        /// giving 2, 4, 8 and so on; ResetIngameData and Awake set it back to 2.
        /// </summary>
        private int currentReviveJewel;//현재 부활에 필요한 보석 개수

        private const int _bronzeCoinPrice = 1;
        private const int _silverCoinPrice = 5;
        private const int _goldCoinPrice = 10;
        private const int _breakBlockScore = 100; 
        private const int _breakBlockInFeverScore = 200;

        /// <summary>
        /// _startTime marks where elapsed run time is measured from, _runningTime advances by fixed
        /// steps only while a level is active, and _lastUpdateTime is the _runningTime of the last
        /// achievement report.
        /// </summary>
        private float _startTime; 
        private float _runningTime;
        private float _lastUpdateTime;
        Achievement.AchievementGameEventType _runForSecondsAchievementID;

        #region Save Key
        /// <summary>
        /// PlayerPrefs keys; renaming any of them makes previously saved values unreadable, since
        /// every reader falls back to its default when the key is absent.
        /// </summary>
        private const string TOTAL_JEWEL = "totalJewel";
        private const string TOTAL_COIN = "totalCoin";
        private const string TOTAL_KEYS = "totalKEYS";
        private const string TOTAL_COMPLETE_ACHIEVEMENT = "totalCompleteAchievement";
        private const string TOTAL_COLLECTED_STARS = "totalCollectStars";
        private const string MUSIC_VOLUMN = "musicVolumn";
        private const string SFX_VOLUMN = "sfxVolumn";
        private const string BUY_MISSION_PACKAGE = "buyMissionPackage";
        private const string SELECTED_MISSION_KEY1 = "selectedMission1";
        private const string SELECTED_MISSION_KEY2 = "selectedMission2";
        private const string SELECTED_MISSION_KEY3 = "selectedMission3";
        private const string USER_DATA = "userData";
        private const string CHAPTER_DATA = "chapterData";
        private const string BOARD_DATA = "boardData";
        private const string CHARACTER_DATA = "characterData";
        private const string HIGH_DISTANCE = "highDistance";
        #endregion

        //save
        public int totalJewel { get; protected set; }
        public int totalCoin { get; protected set; }
        public int totalKeys { get; protected set; }

        //to propagate data to next scene
        public int ingameTotalCoin { get; protected set; }
        public int ingameTotalArtifactCount { get; protected set; }
        public int ingameTotalClearKey { get; protected set; }


        /// <summary>
        /// Extra mission rewards that DoubleWithAd and DoubleWithNoAd add together with
        /// ingameTotalCoin; only ResetIngameData assigns them in this class, setting them to zero.
        /// </summary>
        public int missionCompleteCoinReward { get; protected set; }
        public int missionCompleteJewelReward { get; protected set; }

        public int ingameScore { get; protected set; }

        public UserData userData { get; protected set; }
        public ChapterData chapterData { get; protected set; }
        public BoardData[] boardArray { get; protected set; }
        public CharacterData[] characterArray { get; protected set; }

        #region get value
        /// <summary>
        /// 현재 부활 시, 부활에 필요한 보석 개수를 반환하는 함수
        /// </summary>
        public int CurrentReviveJewel
        {
            get
            {
                return currentReviveJewel;
            }
        }
        /// <summary>
        /// Subtracts the amount the caller passes, not the currentReviveJewel field, and then
        /// persists the jewel total. No balance check is made here, so callers must confirm
        /// totalJewel is at least the amount first. It does not raise the revive cost; Revive does
        /// that.
        /// </summary>
        public void ReviveByJewel(int currentReviveJewel)
        {
            totalJewel -= currentReviveJewel;
            SaveJewelToRepositiory();
        }

        //only runtime
        public int coinMultiplier { get; private set; }
        public int percentOf5minAdbox { get; private set; }
        public int percentOf30minAdbox { get; private set; }
        public int percentOf120minAdbox { get; private set; }
        public int percentOf360minAdbox { get; private set; }
        public AdBox _currentAdBox { get; protected set; }
        public AdBox CurrentAdBox { get; set; }
        /// <summary>
        /// Always reads as 50; the setter discards its value. This is the amount
        /// AddMinigameCompleteCoin adds to both coin totals.
        /// </summary>
        public int minigameCoin { get { return 50; } protected set { } }
        public float artifactPercent { get; protected set; }
        public float magnetPercent { get; protected set; }
        public float heartPercent { get; protected set; }
        public float flyPercent { get; protected set; }
        public float adBoxPercent { get; protected set; }

        /// <summary>
        /// True until the first Revive in a run; ResetIngameData sets it back to true.
        /// </summary>
        public bool isFirstDie { get; set; }
        /// <summary>
        /// Pieces found by ObtainArtifact during the current run, each paired with its parent
        /// image; cleared by ResetIngameData.
        /// </summary>
        public List<GalleryPieceParentPare> collectedImagePieces { get; set; }
        #endregion

        /// <summary>
        /// Runs once per instance. The duplicate check tests GameDataManager, and if that singleton
        /// already exists this component is destroyed before any data is loaded. Otherwise it is
        /// kept across scene loads and then initialised. ThemeManager.Instance must already hold a
        /// theme here, because the item percentages are read from it.
        /// </summary>
        protected override void Awake()
        {
            //Destory existing instance if it already exists
            if (GameDataManager.IsExist())
            {
                Destroy(this);
                return;
            }

            //Keep the instance when loading new scene
            DontDestroyOnLoad(this);
            base.Awake();

            // Persistent totals come from PlayerPrefs with 0 as the default on first launch, while
            // in-run counters always start at zero.
            currentReviveJewel = reviveJewel;

            coinMultiplier = 1;
            totalJewel = PlayerPrefs.GetInt(TOTAL_JEWEL, 0);
            totalCoin = PlayerPrefs.GetInt(TOTAL_COIN, 0);
            totalKeys = PlayerPrefs.GetInt(TOTAL_KEYS, 0);
            ingameScore = 0;
            ingameTotalCoin = 0;
            ingameTotalArtifactCount = 0;
            ingameTotalClearKey = 0;

            //달성도 갱신
            _startTime = Time.timeSinceLevelLoad;
            _runningTime = Time.timeSinceLevelLoad;
            _lastUpdateTime = Time.timeSinceLevelLoad;
            _runForSecondsAchievementID = Achievement.AchievementGameEventType.RunForSeconds;

            //get item percent in progress
            artifactPercent = ThemeManager.Instance.theme.itemAsset.ArtifactPercent;
            magnetPercent = ThemeManager.Instance.theme.itemAsset.MagnetPercent;
            heartPercent = ThemeManager.Instance.theme.itemAsset.HeartPercent;
            flyPercent = ThemeManager.Instance.theme.itemAsset.FlyPercent;
            adBoxPercent = ThemeManager.Instance.theme.itemAsset.AdBoxPercent;

            // Each loader stores its result in the matching property as well as returning it, so
            // later calls such as GetEquipedBoard or GetRandomImagePiece rely on these having run.
            GetUserData();
            GetChapterData();
            GetBoardData();
            GetCharacterData();

            // The list is created here, and ResetIngameData clears it, so it must not be called on
            // an instance whose Awake returned early.
            isFirstDie = true;
            collectedImagePieces = new List<GalleryPieceParentPare>();
        }

        /// <summary>
        /// Use delta time instead of time since level load to avoid the delay from loading the scene
        /// running time use delta time while singleon object is to be loaded
        /// Because it can be different according to devices, so add more delta time to start point
        /// </summary>
        public void FixedUpdateByManager()
        {
            if (MoreMountains.Tools.Singleton<MoreMountains.InfiniteRunnerEngine.LevelManager>.IsExist() && MoreMountains.Tools.Singleton<MoreMountains.InfiniteRunnerEngine.LevelManager>.Instance.isActiveAndEnabled)
            {
                _runningTime += Time.fixedDeltaTime;

                //1초당 갱신하지 않고, 주기마다 갱신
                if (_lastUpdateTime + _updateAchievementInterval < _runningTime)
                {
                    // One SetProgress event is raised for each selected RunForSeconds achievement,
                    // so two such selections mean two events per interval, each carrying the same
                    // absolute elapsed time.
                    for (int i = 0; i < MoreMountains.Tools.Singleton<Achievement.AchievementManager>.Instance.selectedAchievement.Length; i++)
                    {
                        if (MoreMountains.Tools.Singleton<Achievement.AchievementManager>.Instance.selectedAchievement[i] != null && MoreMountains.Tools.Singleton<Achievement.AchievementManager>.Instance.selectedAchievement[i].eventType == Achievement.AchievementGameEventType.RunForSeconds)
                        {
                            Event.EventManager.TriggerEvent<AchievementEvent>(new AchievementEvent(Achievement.AchievementGameEventType.RunForSeconds, _runningTime - _startTime, Achievement.AchievementTypes.SetProgress));
                        }
                    }

                    _lastUpdateTime = _runningTime;
                }
            }
        }

        /// <summary>
        /// Restores per-run state before a new run, including restarting the RunForSeconds clock
        /// from the current level time. Persistent totals, coinMultiplier and chapter data are left
        /// untouched.
        /// </summary>
        public void ResetIngameData()
        {
            //resset ingame data
            currentReviveJewel = reviveJewel;
            ingameScore = 0;
            ingameTotalCoin = 0;
            ingameTotalClearKey = 0;
            ingameTotalArtifactCount = 0;

            missionCompleteCoinReward = 0;
            missionCompleteJewelReward = 0;

            _startTime = Time.timeSinceLevelLoad;
            _runningTime = Time.timeSinceLevelLoad;
            _lastUpdateTime = Time.timeSinceLevelLoad;

            isFirstDie = true;
            collectedImagePieces.Clear();
        }
        /// <summary>
        /// Carries only the coin count over from the previous level's maintained data; the score
        /// and other counters keep their current values.
        /// </summary>
        public void InitIngameDataToNextLevel(MoreMountains.InfiniteRunnerEngine.LevelManager.MaintainedData data)
        {
            ingameTotalCoin = data.currentCoin;
        }

        public void SetMultiplierByCombo (int combo)
        {
            coinMultiplier = 1;
        }

        /// <summary>
        /// Adds coinMultiplier to both totals rather than _bronzeCoinPrice; with the multiplier at
        /// 1 each bronze coin is worth 1. The UI gets the before and after in-run values for its
        /// animation. The return value is the persistent total, which is not saved here.
        /// </summary>
        public int ObtainBronzeCoin()
        {
            int multiplier = coinMultiplier;
            int beforeValue = ingameTotalCoin;

            totalCoin += multiplier;
            ingameTotalCoin += multiplier;
            MoreMountains.Tools.Singleton<InGameUICanvasComp>.Instance.UpdateCoin(beforeValue, ingameTotalCoin, coinMultiplier);

            // The per-colour achievement counts one pickup, while GetALotOfCoin receives the coin
            // value, so the two progress differently once the multiplier is above 1.
            Event.EventManager.TriggerEvent<AchievementEvent>(new AchievementEvent(Achievement.AchievementGameEventType.GetBronzeCoin, 1, Achievement.AchievementTypes.AddProgress));
            Event.EventManager.TriggerEvent<AchievementEvent>(new AchievementEvent(Achievement.AchievementGameEventType.GetALotOfCoin, multiplier, Achievement.AchievementTypes.AddProgress));//코인의 동그란 업적

            return totalCoin;
        }

        public int ObtainSilverCoin()
        {
            // A silver coin is worth 5 times the multiplier, for example 5 at multiplier 1; like
            // the other pickups, the new total is not written to PlayerPrefs here.
            int totalAmount = _silverCoinPrice * coinMultiplier;
            int beforeValue = ingameTotalCoin;
            totalCoin += totalAmount;
            ingameTotalCoin += totalAmount;
            MoreMountains.Tools.Singleton<InGameUICanvasComp>.Instance.UpdateCoin(beforeValue, ingameTotalCoin, coinMultiplier);

            Event.EventManager.TriggerEvent<AchievementEvent>(new AchievementEvent(Achievement.AchievementGameEventType.GetSilverCoin, 1, Achievement.AchievementTypes.AddProgress));
            Event.EventManager.TriggerEvent<AchievementEvent>(new AchievementEvent(Achievement.AchievementGameEventType.GetALotOfCoin, totalAmount, Achievement.AchievementTypes.AddProgress));//코인의 동그란 업적

            return totalCoin;
        }

        public int ObtainGoldCoin()
        {
            // A gold coin is worth 10 times the multiplier; the flow matches ObtainSilverCoin
            // apart from the amount and the per-colour achievement type.
            int totalAmount = _goldCoinPrice * coinMultiplier;
            int beforeValue = ingameTotalCoin;
            totalCoin += totalAmount;
            ingameTotalCoin += totalAmount;
            MoreMountains.Tools.Singleton<InGameUICanvasComp>.Instance.UpdateCoin(beforeValue, ingameTotalCoin, coinMultiplier);

            Event.EventManager.TriggerEvent<AchievementEvent>(new AchievementEvent(Achievement.AchievementGameEventType.GetGoldCoin, 1, Achievement.AchievementTypes.AddProgress));
            Event.EventManager.TriggerEvent<AchievementEvent>(new AchievementEvent(Achievement.AchievementGameEventType.GetALotOfCoin, totalAmount, Achievement.AchievementTypes.AddProgress));//코인의 동그란 업적

            return totalCoin;
        }

        /// <summary>
        /// Double reward with ad
        /// </summary>
        /// <param name="successCallback"></param>
        /// <param name="failCallback"></param>
        public void DoubleWithAd(Action successCallback, Action failCallback)
        {
            AdManager.Instance.ShowRewardedAdByAdmob("rewardedVideo", result =>
            {
                switch (result)
                {
                    case UnityEngine.Advertisements.ShowResult.Finished:
                        Debug.Log("The Double complete ad was successfully shown.");

                        totalCoin += ingameTotalCoin + missionCompleteCoinReward;
                        ingameTotalCoin += ingameTotalCoin + missionCompleteCoinReward;
                        SaveCoinToRepositiory();

                        successCallback.Invoke();
                        break;
                    case UnityEngine.Advertisements.ShowResult.Skipped:
                        Debug.Log("The Double complete ad was skipped before reaching the end.");
                        failCallback.Invoke();
                        break;
                    case UnityEngine.Advertisements.ShowResult.Failed:
                        Debug.LogError("The Double complete ad failed to be shown.");
                        failCallback.Invoke();
                        break;
                }
            });
        }

        /// <summary>
        /// Applies the same coin change as the Finished branch of DoubleWithAd without showing an
        /// ad, saves the coin total, then calls successCallback.
        /// </summary>
        public void DoubleWithNoAd(Action successCallback)
        {
            totalCoin += ingameTotalCoin + missionCompleteCoinReward;
            ingameTotalCoin += ingameTotalCoin + missionCompleteCoinReward;
            SaveCoinToRepositiory();

            successCallback.Invoke();
        }

        /// <summary>
        /// Picks a gallery piece for the selected chapter and records it in the run's list with its
        /// parent image. The piece's parentImage is then cleared before the chapter data is
        /// serialized, so the saved data holds no link from the piece back to its image. The return
        /// value is the run's artifact count after the increment.
        /// </summary>
        public int ObtainArtifact()
        {
            //Achievement
            Event.EventManager.TriggerEvent<AchievementEvent>(new AchievementEvent(Achievement.AchievementGameEventType.GetArtifact, 1, Achievement.AchievementTypes.AddProgress));

            GalleryImagePiece imagePiece = GetRandomImagePiece();
            ingameTotalArtifactCount += 1;
            GalleryPieceParentPare p = new GalleryPieceParentPare(imagePiece.parentImage, imagePiece);
            collectedImagePieces.Add(p);
            imagePiece.parentImage = null;
            SaveChapterData();

            return ingameTotalArtifactCount;
        }

        public void ObtainAdBox(AdBox.AdBoxType type)
        {
        }

        /// <summary>
        /// Stores the value as the run score; GetDistance returns this same value.
        /// </summary>
        public void UpdateScore(int score)
        {
            ingameScore = score;
        }

        public int GetDistance()
        {
            return ingameScore;
        }


        /// <summary>
        /// Adds the given amount to the persistent coin total and saves it at once; a negative
        /// argument subtracts.
        /// </summary>
        public void AddCoinByTest(int coin)
        {
            totalCoin += coin;
            SaveCoinToRepositiory();
        }

        /// <summary>
        /// Each Save...ToRepositiory call writes one in-memory total to its PlayerPrefs key and
        /// returns that total, so callers can save and read the value in one step.
        /// </summary>
        public int SaveCoinToRepositiory()
        {
            PlayerPrefs.SetInt(TOTAL_COIN, totalCoin);
            return totalCoin;
        }
        public int SaveJewelToRepositiory()
        {
            PlayerPrefs.SetInt(TOTAL_JEWEL, totalJewel);
            return totalJewel;
        }
        public int SaveKeysToRepositiory()
        {
            PlayerPrefs.SetInt(TOTAL_KEYS, totalKeys);
            return totalKeys;
        }

        /// <summary>
        /// Meant for the end of a run. It starts from the stored achievement and star counts and
        /// adds results from the currently selected achievements. For each non-null selection, a
        /// clear adds one to the clear count, totalKeys and ingameTotalClearKey. Any selection
        /// whose progress has reached its target adds its MissionLevel in stars. For example,
        /// stored counts of 10 clears and 4 stars, with two level-2 selections cleared, give 12
        /// clears, 8 stars and two more keys.
        /// </summary>
        public void SaveIngameData()
        {
            //clear한 업적 개수
            int totalClearAchievement = TotalCompleteAchievement();
            int totalStar = TotalCollectStars();

            //백업
            int beforeCoin = totalCoin;
            int beforeJewel = totalJewel;

            for(int i = 0;i < MoreMountains.Tools.Singleton<Achievement.AchievementManager>.Instance.selectedAchievement.Length; i++)
            {
                if (MoreMountains.Tools.Singleton<Achievement.AchievementManager>.Instance.selectedAchievement[i] != null)
                {
                    if (MoreMountains.Tools.Singleton<Achievement.AchievementManager>.Instance.selectedAchievement[i].IsClear())
                    {
                        totalClearAchievement++;

                        totalKeys++;
                        ingameTotalClearKey++;
                    }
                    int getStar = 0;
                    if(MoreMountains.Tools.Singleton<Achievement.AchievementManager>.Instance.selectedAchievement[i].ProgressCurrent >= MoreMountains.Tools.Singleton<Achievement.AchievementManager>.Instance.selectedAchievement[i].ProgressTarget)
                    {
                        getStar = MoreMountains.Tools.Singleton<Achievement.AchievementManager>.Instance.selectedAchievement[i].MissionLevel;
                    }
                    else
                    {
                        getStar = 0;
                    }
                    totalStar += getStar;
                }
            }

            // These PlayerPrefs writes are what later TotalCompleteAchievement and
            // TotalCollectStars calls return, so calling this method twice for one run counts the
            // same selections twice.
            PlayerPrefs.SetInt(TOTAL_COMPLETE_ACHIEVEMENT, totalClearAchievement);
            PlayerPrefs.SetInt(TOTAL_COLLECTED_STARS, totalStar);

            //복구, 클리어 보상은 UI가 모두 뜨고 받는다. 그때 한 번에 갱신. 여기서 갱신하면 UI에 오류가 생김
            totalCoin = beforeCoin;
            totalJewel = beforeJewel;
            SaveCoinToRepositiory();
            SaveJewelToRepositiory();
            SaveKeysToRepositiory();
        }

        /// <summary>
        /// Adds the fixed minigame reward of 50 to both totals and refreshes the UI, but does not
        /// save, so the persistent coin total reaches PlayerPrefs only on a later save call.
        /// </summary>
        public void AddMinigameCompleteCoin()
        {
            int beforeValue = ingameTotalCoin;
            totalCoin += minigameCoin;
            ingameTotalCoin += minigameCoin;
            MoreMountains.Tools.Singleton<InGameUICanvasComp>.Instance.UpdateCoin(beforeValue, ingameTotalCoin, coinMultiplier);
        }

        public void ClearSelectedAchievements()
        {
        }

        public int TotalCompleteAchievement()
        {
            return PlayerPrefs.GetInt(TOTAL_COMPLETE_ACHIEVEMENT, 0);
        }

        public int TotalCollectStars()
        {
            return PlayerPrefs.GetInt(TOTAL_COLLECTED_STARS, 0);
        }

        #region getter&setter
        /// <summary>
        /// Volumes default to 1.0 when nothing has been saved yet; the setters store whatever float
        /// they are given, without clamping.
        /// </summary>
        public float GetMusicVolumn()
        {
            return PlayerPrefs.GetFloat(MUSIC_VOLUMN, 1.0f);
        }

        public void SetMusicVolumn(float volumn)
        {
            PlayerPrefs.SetFloat(MUSIC_VOLUMN, volumn);
        }

        public float GetSFXVolumn()
        {
            return PlayerPrefs.GetFloat(SFX_VOLUMN, 1.0f);
        }

        public void SetSFXVolumn(float volumn)
        {
            PlayerPrefs.SetFloat(SFX_VOLUMN, volumn);
        }

        /// <summary>
        /// Returns true whatever is stored under BUY_MISSION_PACKAGE; BuyMissionPackage writes that
        /// key, but this getter does not read it.
        /// </summary>
        public bool IsBuyMissionPackage()
        {
            return true;
        }

        public void BuyMissionPackage()
        {
            PlayerPrefs.SetInt(BUY_MISSION_PACKAGE, 1);
        }

        /// <summary>
        /// If not selected then return null
        /// </summary>
        /// <returns></returns>
        public Achievement.SnowRunAchievement GetSelectedMission(int index)
        {
            string saveAchievement = "";
            if (index == 0)
            {
                saveAchievement = PlayerPrefs.GetString(SELECTED_MISSION_KEY1, "");
            }
            else if (index == 1)
            {
                saveAchievement = PlayerPrefs.GetString(SELECTED_MISSION_KEY2, "");
            }
            else if (index == 2)
            {
                saveAchievement = PlayerPrefs.GetString(SELECTED_MISSION_KEY3, "");
            }
            else
            {
                Debug.Log("Achievement out of index !!");
            }

            if (saveAchievement.Equals(""))
                return null;
            else
                return JsonUtility.FromJson<Achievement.SnowRunAchievement>(saveAchievement);
        }

        /// <summary>
        /// A null achievement stores an empty string, which GetSelectedMission reads back as null.
        /// Slot indexes outside 0 to 2 are ignored without any message.
        /// </summary>
        public void SetSelectedMission(int slotIndex, Achievement.SnowRunAchievement achievement)
        {
            if (achievement == null)
            {
                if (slotIndex == 0)
                {
                    PlayerPrefs.SetString(SELECTED_MISSION_KEY1, "");
                }
                else if (slotIndex == 1)
                {
                    PlayerPrefs.SetString(SELECTED_MISSION_KEY2, "");
                }
                else if (slotIndex == 2)
                {
                    PlayerPrefs.SetString(SELECTED_MISSION_KEY3, "");
                }
            }
            else
            {
                if (slotIndex == 0)
                {
                    PlayerPrefs.SetString(SELECTED_MISSION_KEY1, JsonUtility.ToJson(achievement));
                }
                else if (slotIndex == 1)
                {
                    PlayerPrefs.SetString(SELECTED_MISSION_KEY2, JsonUtility.ToJson(achievement));
                }
                else if (slotIndex == 2)
                {
                    PlayerPrefs.SetString(SELECTED_MISSION_KEY3, JsonUtility.ToJson(achievement));
                }
            }
        }
        /// <summary>
        /// Writes the first three entries of AchievementManager.selectedAchievement to the three
        /// slots in order, so that array must have at least three elements.
        /// </summary>
        public void SaveAllSelectedMission()
        {
            PlayerPrefs.SetString(SELECTED_MISSION_KEY1, JsonUtility.ToJson(MoreMountains.Tools.Singleton<Achievement.AchievementManager>.Instance.selectedAchievement[0]));
            PlayerPrefs.SetString(SELECTED_MISSION_KEY2, JsonUtility.ToJson(MoreMountains.Tools.Singleton<Achievement.AchievementManager>.Instance.selectedAchievement[1]));
            PlayerPrefs.SetString(SELECTED_MISSION_KEY3, JsonUtility.ToJson(MoreMountains.Tools.Singleton<Achievement.AchievementManager>.Instance.selectedAchievement[2]));
        }

        /// <summary>
        /// Per-chapter records use keys such as "highDistance_3" for chapter 3. SetHighDistance
        /// writes only the plain "highDistance" key, so GetHighDistance(int) reads values written
        /// somewhere else, and returns 0 until then.
        /// </summary>
        public int GetHighDistance(int chapterIndex)
        {
            return PlayerPrefs.GetInt(HIGH_DISTANCE + "_" + chapterIndex, 0);
        }

        public int GetHighDistance()
        {
            return PlayerPrefs.GetInt(HIGH_DISTANCE, 0);
        }
        public void SetHighDistance(int distance)
        {
            PlayerPrefs.SetInt(HIGH_DISTANCE, distance);
        }
        #endregion

        #region Unity event handler
        /// <summary>
        /// Registers with the FixedUpdateManager so FixedUpdateByManager is driven by that manager
        /// rather than by Unity's FixedUpdate.
        /// </summary>
        void OnEnable()
        {
            MoreMountains.Tools.Singleton<Manager.FixedUpdateManager>.Instance.Add(this);
        }

        void OnDisable()
        {
        }
        #endregion

        #region axis JSON
        /// <summary>
        /// Creates and saves a default UserData on first launch; otherwise it deserializes the
        /// stored JSON with JsonFx. isPlayingPurchasedChapter is set to true in memory on every
        /// load, and is saved only when a later SaveUserData runs.
        /// </summary>
        public UserData GetUserData()
        {
            string jsonData = PlayerPrefs.GetString(USER_DATA, "");
            if (jsonData.Equals(""))
            {
                userData = new UserData();
                SaveUserData();
            }
            else
                userData = JsonReader.Deserialize<UserData>(jsonData);

            userData.isPlayingPurchasedChapter = true;

            return userData;
        }

        public void SaveUserData()
        {
            PlayerPrefs.SetString(USER_DATA, JsonWriter.Serialize(userData));
        }

        /// <summary>
        /// Only the selected index is stored. It is not checked against boardArray, so an
        /// out-of-range index fails later in GetEquipedBoard.
        /// </summary>
        public void EquipBoard(int index)
        {
            userData.selectedBoardIndex = index;
            SaveUserData();
        }

        /// <summary>
        /// Uses the saved board list when present, and the bundled "JSON/Board" resource when
        /// nothing is saved or the saved JSON deserializes to null. Purchase state lives only in
        /// the saved copy, so falling back to the resource resets it.
        /// </summary>
        public BoardData[] GetBoardData()
        {
            string jsonData = PlayerPrefs.GetString(BOARD_DATA, "");

            if (jsonData.Equals(""))
            {
                TextAsset textAsset = Resources.Load("JSON/Board") as TextAsset;
                boardArray = JsonReader.Deserialize<BoardData[]>(textAsset.ToString());
            }
            else
            {
                boardArray = JsonReader.Deserialize<BoardData[]>(jsonData);

                if(boardArray == null)
                {
                    TextAsset textAsset = Resources.Load("JSON/Board") as TextAsset;
                    boardArray = JsonReader.Deserialize<BoardData[]>(textAsset.ToString());
                }
            }
            return boardArray;
        }

        /// <summary>
        /// Indexes boardArray with the saved selection, so GetBoardData and GetUserData must have
        /// run first.
        /// </summary>
        public BoardData GetEquipedBoard()
        {
            return boardArray[userData.selectedBoardIndex];
        }

        /// <summary>
        /// Checks whether the board is already owned, then charges coins or jewels depending on
        /// buyType, but only when the price is at most the balance. For example, a 300-coin board
        /// with 500 coins leaves 200 and marks it bought. The board list is written to PlayerPrefs
        /// at the end even when nothing was bought.
        /// </summary>
        public void BuyBoard(int index)
        {
            if (boardArray[index].isBuy)
            {
                Debug.Log("Already purchased board!");
                return;
            }

            if (boardArray[index].buyType == BoardData.BuyType.COIN)
            {
                if (boardArray[index].price <= totalCoin)
                {
                    boardArray[index].isBuy = true;
                    totalCoin -= boardArray[index].price;
                    SaveCoinToRepositiory();
                }
                else
                {
                    Debug.Log("Not Enough Coin");
                }
            }

            if (boardArray[index].buyType == BoardData.BuyType.JEWEL)
            {
                if (boardArray[index].price <= totalJewel)
                {
                    boardArray[index].isBuy = true;
                    totalJewel -= boardArray[index].price;
                    SaveJewelToRepositiory();
                }
                else
                {
                    Debug.Log("Not Enough gem");
                }
            }

            PlayerPrefs.SetString(BOARD_DATA, JsonWriter.Serialize(boardArray));
        }


        /// <summary>
        /// Loads character data the same way GetBoardData loads boards, using the bundled
        /// "JSON/Character" resource when nothing is saved or the saved JSON fails to parse.
        /// </summary>
        public CharacterData[] GetCharacterData()
        {
            string jsonData = PlayerPrefs.GetString(CHARACTER_DATA, "");

            if (jsonData.Equals(""))
            {
                TextAsset textAsset = Resources.Load("JSON/Character") as TextAsset;
                characterArray = JsonReader.Deserialize<CharacterData[]>(textAsset.ToString());
            }
            else
            {
                characterArray = JsonReader.Deserialize<CharacterData[]>(jsonData);

                if(characterArray == null)
                {
                    TextAsset textAsset = Resources.Load("JSON/Character") as TextAsset;
                    characterArray = JsonReader.Deserialize<CharacterData[]>(textAsset.ToString());
                }
            }
            return characterArray;
        }

        public void EquipCharacter(int index)
        {
            userData.selectedCharacterIndex = index;
            SaveUserData();
        }

        public CharacterData GetEquipedCharacter()
        {
            return characterArray[userData.selectedCharacterIndex];
        }

        /// <summary>
        /// Same purchase rules as BuyBoard: an owned item returns early, the balance must be at
        /// least the price, and the character list is saved whether or not the purchase succeeded.
        /// </summary>
        public void BuyCharacter(int index)
        {
            if (characterArray[index].isBuy)
            {
                Debug.Log("Already Purchased character!");
                return;
            }

            if (characterArray[index].buyType == CharacterData.BuyType.COIN)
            {
                if (characterArray[index].price <= totalCoin)
                {
                    characterArray[index].isBuy = true;
                    totalCoin -= characterArray[index].price;
                    SaveCoinToRepositiory();
                }
                else
                {
                    Debug.Log("Not Enough Coin");
                }
            }

            if (characterArray[index].buyType == CharacterData.BuyType.JEWEL)
            {
                if (characterArray[index].price <= totalJewel)
                {
                    characterArray[index].isBuy = true;
                    totalJewel -= characterArray[index].price;
                    SaveJewelToRepositiory();
                }
                else
                {
                    Debug.Log("Not Enough gem");
                }
            }
            PlayerPrefs.SetString(CHARACTER_DATA, JsonWriter.Serialize(characterArray));
        }

        /// <summary>
        /// When saved data exists, it is kept only if it parses, has a chapter list, and has the
        /// same version as the bundled "JSON/Gallery" resource. Otherwise the bundled data replaces
        /// it, and every collected piece and reward flag is lost. After either path, SetPieceID
        /// runs on every gallery image in every chapter.
        /// </summary>
        public ChapterData GetChapterData()
        {
            string jsonData = PlayerPrefs.GetString(CHAPTER_DATA, "");

            if (jsonData.Equals(""))
            {
                TextAsset textAsset = Resources.Load("JSON/Gallery") as TextAsset;
                chapterData = JsonReader.Deserialize<ChapterData>(textAsset.ToString());
            }
            else
            {
                chapterData = JsonReader.Deserialize<ChapterData>(jsonData);
                TextAsset textAsset = Resources.Load("JSON/Gallery") as TextAsset;
                ChapterData loadChapterData = JsonReader.Deserialize<ChapterData>(textAsset.ToString());

                if (chapterData == null || chapterData.chapterList == null || chapterData.version != loadChapterData.version)
                {
                    chapterData = loadChapterData;
                }
            }
            foreach(Chapter c in chapterData.chapterList)
            {
                foreach(GalleryImage g in c.galleryImageList)
                {
                    g.SetPieceID();
                }
            }


            return chapterData;
        }

        public void SaveChapterData()
        {
            PlayerPrefs.SetString(CHAPTER_DATA, JsonWriter.Serialize(chapterData));
        }

        /// <summary>
        /// Pays the image's reward once, as coins for the COIN type and as jewels for any other
        /// type, then marks the reward taken and saves both the currency and the chapter data. A
        /// second call only logs a message and pays nothing.
        /// </summary>
        public void AddImageCollectReward(int chapterID, GalleryImage gi)
        {
            if (!gi.isRewardGot)
            {
                if (gi.rewardType == GalleryImage.RewardType.COIN)
                {
                    totalCoin += gi.rewardAmount;

                    SaveCoinToRepositiory();//필요할 때만 데이터 교환
                }
                else
                {
                    totalJewel += gi.rewardAmount;
                    SaveJewelToRepositiory();
                }
                gi.isRewardGot = true;
                SaveChapterData();//필요할 때 데이터 교환
            }
            else
            {
                Debug.Log("Already collected Image ERROR!");
            }
        }

        /// <summary>
        /// Returns a piece from an image in the selected chapter that is not yet complete. The
        /// image is chosen at random, then the piece is chosen from its uncollected pieces. The
        /// chosen piece is marked collected and given its parent image; nothing is saved here,
        /// because ObtainArtifact saves afterwards.
        /// </summary>
        public GalleryImagePiece GetRandomImagePiece()
        {
            List<GalleryImage> galleryImages = new List<GalleryImage>();

            foreach (GalleryImage gi in chapterData.GetChapterByID(userData.selectChapterID).galleryImageList)
            {
                if (!gi.IsComplete())
                {
                    galleryImages.Add(gi);
                }
            }

            if (galleryImages.Count == 0)
            {
                //전부 다 획득했을 시 아무 조각이나 하나 내보낸다


                int randomImageIndex = UnityEngine.Random.Range(0, chapterData.GetChapterByID(userData.selectChapterID).galleryImageList.Count);
                // Random.Range with int bounds excludes the upper bound, so this picks a piece
                // index from 0 to 7, and every image needs at least eight pieces. A piece returned
                // on this path is not marked collected again.
                int randomPieceIndex = UnityEngine.Random.Range(0, 8);

                chapterData.GetChapterByID(userData.selectChapterID).galleryImageList[randomImageIndex].pieceList[randomPieceIndex].parentImage = chapterData.GetChapterByID(userData.selectChapterID).galleryImageList[randomImageIndex];
                return chapterData.GetChapterByID(userData.selectChapterID).galleryImageList[randomImageIndex].pieceList[randomPieceIndex];
            }

            int imageIndex = UnityEngine.Random.Range(0, galleryImages.Count);

            GalleryImage gallImage = galleryImages[imageIndex];
            List<GalleryImagePiece> pieceList = gallImage.pieceList;

            List<GalleryImagePiece> notCollectedList = new List<GalleryImagePiece>();
            foreach (GalleryImagePiece gp in pieceList)
            {
                if (!gp.isCollected)
                {
                    notCollectedList.Add(gp);
                }
            }

            // Assumes an incomplete image still has at least one uncollected piece; if
            // notCollectedList were empty, the index 0 it picks would be out of range.
            int pieceIndex = UnityEngine.Random.Range(0, notCollectedList.Count);

            notCollectedList[pieceIndex].parentImage = gallImage;
            notCollectedList[pieceIndex].isCollected = true;
            return notCollectedList[pieceIndex];
        }

        /// <summary>
        /// 모든 조각을 다 회득하지 않았는지 확인
        /// </summary>
        /// <returns></returns>
        public bool isPossibleToGetArtifact()
        {
            List<GalleryImage> galleryImages = new List<GalleryImage>();

            foreach (GalleryImage gi in chapterData.GetChapterByID(userData.selectChapterID).galleryImageList)
            {
                if (!gi.IsComplete())
                {
                    galleryImages.Add(gi);
                }
            }

            if (galleryImages.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Marks that the player has already revived in this run and doubles the revive cost.
        /// Jewels are not taken here; ReviveByJewel does that.
        /// </summary>
        public void Revive()
        {
            isFirstDie = false;
            currentReviveJewel *= reviveJewelMultiplierPerDie;
        }
        /// <summary>
        /// Both score getters read the per-chapter high-distance keys; GetIngameTotalScore always
        /// uses chapter 0.
        /// </summary>
        public int GetHighTotalScore(int selectChapterID)
        {
            return GetHighDistance(selectChapterID);
        }
        public int GetIngameTotalScore()
        {
            return GetHighDistance(0);
        }
        #endregion
    }
}
