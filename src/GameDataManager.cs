using System;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Core;
using JsonFx.Json;
using MiveVex;
using MiveVex.Achievement;
using MiveVex.Event;
using MiveVex.Manager;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The game's data and economy, kept across scenes. What the server decided is decided here and
/// saved in PlayerPrefs under the keys SceneTestGameDataManager uses; the store goes through Unity IAP
/// and the weekly leaderboard through GameSparks.
/// </summary>
public class GameDataManager : MoreMountains.Tools.Singleton<GameDataManager>, DataManagerBase, IFixedUpdateByManager, IStoreListener
{
    private const float _updateAchievementInterval = 5;
    // Coins paid for each cleared mission, times its level.
    private const int _missionCoinRewardPerLevel = 50;
    // Watching an ad takes 30 minutes off the current box.
    private const long _adReduceTime = 1800000;
    // Box durations in milliseconds, in AdBox.AdBoxType order.
    private static readonly long[] _adBoxDurations = { 300000, 1800000, 7200000, 21600000 };
    private static readonly string[] _adBoxMinutes = { "5", "30", "120", "360" };
    // Box odds and amounts, handed to GlobalProperties when it has no server table, a row per box type:
    // jewel %, board % (the rest is coins), coin min, coin max, jewel min, jewel max.
    private static readonly int[,] _adBoxTable =
    {
        { 0, 0, 50, 100, 0, 0 },
        { 25, 5, 150, 300, 2, 5 },
        { 35, 15, 400, 800, 5, 10 },
        { 40, 30, 1000, 2000, 10, 20 }
    };

    private static readonly string[] _packProducts = { "revival_pack", "mission_pack", "double_coin_pack", "total_pack" };
    private static readonly Dictionary<string, int> _gemProducts = new Dictionary<string, int>
    {
        { "fistful_gem", 30 }, { "fistful_gem2", 60 }, { "pouch_gem", 150 }, { "pouch_gem2", 330 }, { "box_gem", 800 }
    };
    // Gems paid and coins given by each coin box.
    private static readonly Dictionary<string, int[]> _coinBoxes = new Dictionary<string, int[]>
    {
        { "fistful_coin", new[] { 10, 1000 } }, { "pouch_coin", new[] { 20, 2200 } }, { "box_coin", new[] { 50, 6000 } }
    };

    #region Save Key
    private const string TOTAL_JEWEL = "totalJewel";
    private const string TOTAL_COIN = "totalCoin";
    private const string TOTAL_KEYS = "totalKEYS";
    private const string TOTAL_COMPLETE_ACHIEVEMENT = "totalCompleteAchievement";
    private const string TOTAL_COLLECTED_STARS = "totalCollectStars";
    private const string SELECTED_MISSION_KEY = "selectedMission";
    private const string USER_DATA = "userData";
    private const string CHAPTER_DATA = "chapterData";
    private const string BOARD_DATA = "boardData";
    private const string CHARACTER_DATA = "characterData";
    private const string AD_BOX_LIST = "adBoxList";
    private const string CURRENT_AD_BOX = "currentAdBox";
    private const string FIRST_COMPLETE_CHAPTER1 = "firstCompleteChapter1";
    private const string OPEN_MAIN_COUNT = "openMainCount";
    #endregion

    private int currentReviveJewel;
    private int highCombo;
    private float _runningTime;
    private float _lastUpdateTime;
    private List<AdBox> adBoxList;
    private Shop pricedShop;
    private IStoreController storeController;
    private IExtensionProvider storeExtensions;

    //save
    public int totalJewel { get; protected set; }
    public int totalCoin { get; protected set; }
    public int totalKeys { get; protected set; }

    //this run
    public int ingameTotalCoin { get; protected set; }
    public int ingameTotalArtifactCount { get; protected set; }
    public int ingameTotalClearKey { get; protected set; }
    public int missionCompleteCoinReward { get; protected set; }
    public int ingameScore { get; protected set; }
    public int coinMultiplier { get; private set; }
    public bool isFirstDie { get; set; }
    public List<GalleryPieceParentPare> collectedImagePieces { get; set; }

    public UserData userData { get; protected set; }
    public ChapterData chapterData { get; protected set; }
    public BoardData[] boardArray { get; protected set; }
    public CharacterData[] characterArray { get; protected set; }

    public AdBox _currentAdBox { get; protected set; }
    public AdBox CurrentAdBox
    {
        get { return _currentAdBox; }
    }

    public static List<Product> billingProductList = new List<Product>();

    public bool IsBillingInitialized { get; private set; }

    /// <summary>
    /// Gems the next revive costs: 2, doubling with each revive of the run.
    /// </summary>
    public int CurrentReviveJewel
    {
        get { return currentReviveJewel; }
    }

    protected override void Awake()
    {
        // A second manager (a scene that makes its own) is dropped; the first one stays.
        if (_instance != null && _instance != this)
        {
            Destroy(this);
            return;
        }

        DontDestroyOnLoad(this);
        base.Awake();

        totalJewel = PlayerPrefs.GetInt(TOTAL_JEWEL, 0);
        totalCoin = PlayerPrefs.GetInt(TOTAL_COIN, 0);
        totalKeys = PlayerPrefs.GetInt(TOTAL_KEYS, 0);
        collectedImagePieces = new List<GalleryPieceParentPare>();
        ResetIngameData();

        GetUserData();
        GetChapterData();
        GetBoardData();
        GetCharacterData();
        GetAdBoxData();
        SetLocalAdBoxTuning();
        InitializePurchasing();
    }

    void OnEnable()
    {
        FixedUpdateManager.Instance.Add(this);
    }

    void Update()
    {
        // A menu's shop gets the store's prices once, when it appears after the store is ready.
        if (IsBillingInitialized && Shop.IsExist() && Shop.Instance != pricedShop)
        {
            pricedShop = Shop.Instance;
            pricedShop.SetBillingProductPrice(billingProductList.ToArray());
        }
    }

    /// <summary>
    /// Counts run time while a level runs and sets it, every few seconds, as the progress of
    /// the run-for-seconds missions.
    /// </summary>
    public void FixedUpdateByManager()
    {
        if (LevelManager.IsExist() && LevelManager.Instance.isActiveAndEnabled)
        {
            _runningTime += Time.fixedDeltaTime;
            if (_lastUpdateTime + _updateAchievementInterval < _runningTime)
            {
                EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.RunForSeconds, _runningTime, AchievementTypes.SetProgress));
                _lastUpdateTime = _runningTime;
            }
        }
    }

    #region run
    public void ResetIngameData()
    {
        currentReviveJewel = GlobalProperties.reviveJewel;
        coinMultiplier = 1;
        highCombo = 0;
        ingameScore = 0;
        ingameTotalCoin = 0;
        ingameTotalClearKey = 0;
        ingameTotalArtifactCount = 0;
        missionCompleteCoinReward = 0;
        _runningTime = 0;
        _lastUpdateTime = 0;
        isFirstDie = true;
        collectedImagePieces.Clear();
    }

    public void InitIngameDataToNextLevel(LevelManager.MaintainedData data)
    {
        ingameTotalCoin = data.currentCoin;
    }

    /// <summary>
    /// Combos of 5, 10, 15 and 30 multiply the coins by 2, 3, 4 and 5.
    /// </summary>
    public void SetMultiplierByCombo(int comboValue)
    {
        highCombo = Math.Max(highCombo, comboValue);
        coinMultiplier = comboValue >= 30 ? 5 : comboValue >= 15 ? 4 : comboValue >= 10 ? 3 : comboValue >= 5 ? 2 : 1;
    }

    public int ObtainBronzeCoin()
    {
        return ObtainCoin(GlobalProperties._bronzeCoinPrice, AchievementGameEventType.GetBronzeCoin);
    }

    public int ObtainSilverCoin()
    {
        return ObtainCoin(GlobalProperties._silverCoinPrice, AchievementGameEventType.GetSilverCoin);
    }

    public int ObtainGoldCoin()
    {
        return ObtainCoin(GlobalProperties._goldCoinPrice, AchievementGameEventType.GetGoldCoin);
    }

    /// <summary>
    /// A coin is worth its price times the combo multiplier, added to the run and the balance.
    /// </summary>
    private int ObtainCoin(int price, AchievementGameEventType coinEvent)
    {
        int amount = price * coinMultiplier;
        int beforeValue = ingameTotalCoin;
        totalCoin += amount;
        ingameTotalCoin += amount;
        if (InGameUICanvasComp.IsExist())
        {
            InGameUICanvasComp.Instance.UpdateCoin(beforeValue, ingameTotalCoin, coinMultiplier);
        }

        EventManager.TriggerEvent(new AchievementEvent(coinEvent, 1, AchievementTypes.AddProgress));
        EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.GetALotOfCoin, amount, AchievementTypes.AddProgress));
        return totalCoin;
    }

    public void AddMinigameCompleteCoin()
    {
        int beforeValue = ingameTotalCoin;
        totalCoin += GlobalProperties.minigameCoin;
        ingameTotalCoin += GlobalProperties.minigameCoin;
        if (InGameUICanvasComp.IsExist())
        {
            InGameUICanvasComp.Instance.UpdateCoin(beforeValue, ingameTotalCoin, coinMultiplier);
        }
    }

    public void UpdateScore(int currentPositionZ)
    {
        ingameScore = currentPositionZ;
        EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.RunDistance, currentPositionZ, AchievementTypes.SetProgress));
    }

    public int GetDistance()
    {
        return ingameScore;
    }

    /// <summary>
    /// The run's score: distance, coins, best combo and cleared missions, each by its multiplier.
    /// </summary>
    public int GetIngameTotalScore()
    {
        int clearedMissions = 0;
        foreach (SnowRunAchievement mission in AchievementManager.Instance.selectedAchievement)
        {
            if (mission != null && mission.IsClear())
            {
                clearedMissions++;
            }
        }
        return ingameScore * GlobalProperties.DistanceTravelledMultiplier + ingameTotalCoin * GlobalProperties.CoinsCollectedMultiplier +
            highCombo * GlobalProperties.HighComboCountMultiplier + clearedMissions * GlobalProperties.MissionCompleteScoreMultiplier;
    }

    /// <summary>
    /// Pays each cleared mission once: a key, its level in stars, and coins by its level. The
    /// balances are saved.
    /// </summary>
    public void SaveIngameData()
    {
        int totalClearAchievement = TotalCompleteAchievement();
        int totalStar = TotalCollectStars();
        foreach (SnowRunAchievement mission in AchievementManager.Instance.selectedAchievement)
        {
            if (mission != null && mission.IsClear() && !mission.isRewarded)
            {
                mission.isRewarded = true;
                totalClearAchievement++;
                totalStar += mission.MissionLevel;
                totalKeys++;
                ingameTotalClearKey++;
                missionCompleteCoinReward += mission.MissionLevel * _missionCoinRewardPerLevel;
                totalCoin += mission.MissionLevel * _missionCoinRewardPerLevel;
            }
        }

        PlayerPrefs.SetInt(TOTAL_COMPLETE_ACHIEVEMENT, totalClearAchievement);
        PlayerPrefs.SetInt(TOTAL_COLLECTED_STARS, totalStar);
        SaveAllSelectedMission();
        SaveCoinToRepositiory();
        SaveJewelToRepositiory();
        SaveKeysToRepositiory();
    }

    /// <summary>
    /// A finished ad pays the run's coins and mission reward once more.
    /// </summary>
    public void DoubleWithAd(Action successCallback, Action failCallback)
    {
        AdManager.Instance.ShowRewardedAdByAdmob(AdManager.AdKeyDoubleCompleteReward, result =>
        {
            if (result == UnityEngine.Advertisements.ShowResult.Finished)
            {
                DoubleWithNoAd(successCallback);
            }
            else
            {
                failCallback.Invoke();
            }
        });
    }

    /// <summary>
    /// The double-coin pack's bonus, the same as a finished ad's.
    /// </summary>
    public void DoubleWithNoAd(Action successCallback)
    {
        totalCoin += ingameTotalCoin + missionCompleteCoinReward;
        ingameTotalCoin += ingameTotalCoin + missionCompleteCoinReward;
        SaveCoinToRepositiory();
        successCallback.Invoke();
    }

    /// <summary>
    /// The caller passes the cost, normally CurrentReviveJewel; Revive then doubles it.
    /// </summary>
    public void ReviveByJewel(int currentReviveJewel)
    {
        totalJewel -= currentReviveJewel;
        SaveJewelToRepositiory();
    }

    public void Revive()
    {
        isFirstDie = false;
        currentReviveJewel *= GlobalProperties.reviveJewelMultiplierPerDie;
    }

    public void RetryChapterBtnClicked()
    {
        ResetIngameData();
    }

    public void PlayPurchasedChapter(int chapterID)
    {
        PlayChapter(chapterID, true);
    }

    /// <summary>
    /// A locked chapter played once after an ad.
    /// </summary>
    public void PlayNotPurchasedChapter(int chapterID)
    {
        PlayChapter(chapterID, false);
    }

    private void PlayChapter(int chapterID, bool isPurchased)
    {
        userData.selectChapterID = chapterID;
        userData.isPlayingPurchasedChapter = isPurchased;
        SaveUserData();
        ResetIngameData();
    }
    #endregion

    #region tutorial
    public void SaveTutorialIngameData()
    {
        SaveCoinToRepositiory();
        SaveJewelToRepositiory();
        SaveKeysToRepositiory();
    }

    public void LoadMainScene()
    {
        ResetIngameData();
        LoadingSceneManager.LoadScene("main_runtime");
    }

    public void LoadTutorialScene()
    {
        ResetIngameData();
        LoadingSceneManager.LoadScene("Tutorial-Arctic");
    }
    #endregion

    #region balances
    public void AddCoinByTest(int coinMount)
    {
        totalCoin += coinMount;
        SaveCoinToRepositiory();
    }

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

    /// <summary>
    /// Gives gems for a reason (a like button) and logs it.
    /// </summary>
    public void SaveJewelToRepositiory(int amount, string reason)
    {
        totalJewel += amount;
        SaveJewelToRepositiory();
        EventLogManager.SendEventLog("get_jewel", "reason", reason);
    }

    public int SaveKeysToRepositiory()
    {
        PlayerPrefs.SetInt(TOTAL_KEYS, totalKeys);
        return totalKeys;
    }

    /// <summary>
    /// Pays the price in the given currency when the balance covers it.
    /// </summary>
    private bool Pay(bool inJewel, int price)
    {
        if (inJewel ? price > totalJewel : price > totalCoin)
        {
            return false;
        }
        if (inJewel)
        {
            totalJewel -= price;
            SaveJewelToRepositiory();
        }
        else
        {
            totalCoin -= price;
            SaveCoinToRepositiory();
        }
        return true;
    }
    #endregion

    #region missions
    public int TotalCompleteAchievement()
    {
        return PlayerPrefs.GetInt(TOTAL_COMPLETE_ACHIEVEMENT, 0);
    }

    public int TotalCollectStars()
    {
        return PlayerPrefs.GetInt(TOTAL_COLLECTED_STARS, 0);
    }

    public bool IsBuyMissionPackage()
    {
        return userData.mission_pack || userData.total_pack;
    }

    /// <summary>
    /// The saved mission of a slot, or null when the slot is empty.
    /// </summary>
    public SnowRunAchievement GetSelectedMission(int index)
    {
        string saveAchievement = PlayerPrefs.GetString(SELECTED_MISSION_KEY + (index + 1), "");
        return saveAchievement.Equals("") ? null : JsonUtility.FromJson<SnowRunAchievement>(saveAchievement);
    }

    public void SetSelectedMission(int index, SnowRunAchievement snowRunAchievement)
    {
        PlayerPrefs.SetString(SELECTED_MISSION_KEY + (index + 1), snowRunAchievement == null ? "" : JsonUtility.ToJson(snowRunAchievement));
    }

    public void SaveAllSelectedMission()
    {
        SnowRunAchievement[] missions = AchievementManager.Instance.selectedAchievement;
        for (int i = 0; i < missions.Length; i++)
        {
            SetSelectedMission(i, missions[i]);
        }
    }
    #endregion

    #region best distances
    public int GetHighDistance(int selectChapterID)
    {
        Chapter chapter = chapterData.GetChapterByID(selectChapterID);
        return chapter != null ? chapter.highDistance : 0;
    }

    public int GetHighDistance()
    {
        return GetHighDistance(userData.selectChapterID);
    }

    public int GetHighTotalScore(int selectChapterID)
    {
        return GetHighDistance(selectChapterID);
    }

    /// <summary>
    /// Keeps the selected chapter's best distance. Reaching the goal the first time clears it:
    /// its reward board is given, and the first finite chapter's clear asks for a review. The infinite
    /// chapter's best goes to the weekly leaderboard.
    /// </summary>
    public void SetHighDistance(int distance)
    {
        Chapter chapter = userData.GetSelectedChapter();
        if (chapter == null)
        {
            return;
        }

        bool wasClear = chapter.IsClear();
        chapter.highDistance = Math.Max(chapter.highDistance, distance);
        chapter.highScore = Math.Max(chapter.highScore, distance);
        if (!wasClear && chapter.IsClear())
        {
            BoardData rewardBoard = BoardData.GetChapterCompleteRewardBoard(chapter.chapterID);
            if (rewardBoard != null && !rewardBoard.isBuy)
            {
                rewardBoard.isBuy = true;
                SaveBoardData();
            }
            if (Chapter.GetPrevChapter(chapter.chapterID) == null && PlayerPrefs.GetInt(FIRST_COMPLETE_CHAPTER1, 0) == 0)
            {
                SetFirstCompleteChapter1(1);
            }
        }
        if (chapter.isInfinityMode)
        {
            new LogEventRequest().SetEventKey("postInfinityScore").SetEventAttribute("score", (long)distance)
                .SetEventAttribute("userId", userData.userID).SetEventAttribute("userName", userData.userName)
                .Send(response => Debug.Log("Infinity score sent: " + distance));
        }
        SaveChapterData();
    }

    /// <summary>
    /// 1 after the first finite chapter's first clear, 2 once the review popup was shown.
    /// </summary>
    public void SetFirstCompleteChapter1(int value)
    {
        PlayerPrefs.SetInt(FIRST_COMPLETE_CHAPTER1, value);
    }

    public bool HaveToOpenReviewPopup()
    {
        return PlayerPrefs.GetInt(FIRST_COMPLETE_CHAPTER1, 0) == 1;
    }

    /// <summary>
    /// The weekly ranking of the infinite chapter, as the server works it out.
    /// </summary>
    public void GetInfinityLeaderboard(Action<GSData> callback)
    {
        new LogEventRequest().SetEventKey("getInfinityLeaderboard").SetEventAttribute("userId", userData.userID).Send(response =>
        {
            // No answer before any score was sent: the overlay keeps its dashes.
            if (!response.HasErrors)
            {
                callback(response.ScriptData);
            }
        });
    }
    #endregion

    #region user, boards, characters
    public UserData GetUserData()
    {
        string jsonData = PlayerPrefs.GetString(USER_DATA, "");
        if (jsonData.Equals(""))
        {
            // A new player gets a local ID in place of the server's.
            userData = new UserData();
            userData.userID = Guid.NewGuid().ToString("N");
            userData.userName = "";
            SaveUserData();
        }
        else
        {
            userData = JsonReader.Deserialize<UserData>(jsonData);
        }
        userData.isPlayingPurchasedChapter = true;
        return userData;
    }

    public void SaveUserData()
    {
        PlayerPrefs.SetString(USER_DATA, JsonWriter.Serialize(userData));
    }

    public BoardData[] GetBoardData()
    {
        boardArray = LoadArray<BoardData>(BOARD_DATA, "JSON/Board");
        return boardArray;
    }

    public CharacterData[] GetCharacterData()
    {
        characterArray = LoadArray<CharacterData>(CHARACTER_DATA, "JSON/Character");
        return characterArray;
    }

    /// <summary>
    /// The saved array, or the bundled one when nothing (readable) is saved.
    /// </summary>
    private T[] LoadArray<T>(string saveKey, string resourcePath)
    {
        string jsonData = PlayerPrefs.GetString(saveKey, "");
        T[] array = jsonData.Equals("") ? null : JsonReader.Deserialize<T[]>(jsonData);
        if (array == null)
        {
            TextAsset textAsset = Resources.Load<TextAsset>(resourcePath);
            array = JsonReader.Deserialize<T[]>(textAsset.text);
        }
        return array;
    }

    private void SaveBoardData()
    {
        PlayerPrefs.SetString(BOARD_DATA, JsonWriter.Serialize(boardArray));
    }

    private void SaveCharacterData()
    {
        PlayerPrefs.SetString(CHARACTER_DATA, JsonWriter.Serialize(characterArray));
    }

    public BoardData GetEquipedBoard()
    {
        return boardArray[userData.selectedBoardIndex];
    }

    public CharacterData GetEquipedCharacter()
    {
        return characterArray[userData.selectedCharacterIndex];
    }

    public void EquipBoard(int index)
    {
        userData.selectedBoardIndex = index;
        SaveUserData();
    }

    public void EquipCharacter(int index)
    {
        userData.selectedCharacterIndex = index;
        SaveUserData();
    }

    /// <summary>
    /// Buys a board not yet owned for its coin or gem price; a chapter's board is never sold.
    /// </summary>
    public void BuyBoard(int index, Action onSuccess, Action onFail)
    {
        BoardData board = boardArray[index];
        if (board.isBuy || board.buyType == BoardData.BuyType.CHAPTER || !Pay(board.buyType == BoardData.BuyType.JEWEL, board.price))
        {
            onFail();
            return;
        }
        board.isBuy = true;
        SaveBoardData();
        onSuccess();
    }

    public void BuyCharacter(int index, Action onSuccess, Action onFail)
    {
        CharacterData character = characterArray[index];
        if (character.isBuy || !Pay(character.buyType == CharacterData.BuyType.JEWEL, character.price))
        {
            onFail();
            return;
        }
        character.isBuy = true;
        SaveCharacterData();
        onSuccess();
    }

    /// <summary>
    /// Raises an owned character one level for the table's price: coins, and gems for the last
    /// level. The failure gives a language key.
    /// </summary>
    public void CharacterLevelUp(CharacterData characterData, Action onSuccess, Action<string> onFail)
    {
        if (!characterData.isBuy || characterData.IsMaxLevel())
        {
            onFail("MAX");
            return;
        }
        bool inJewel = IsLastLevelUp(characterData);
        if (!Pay(inJewel, characterData.GetNeededMoney()))
        {
            onFail(inJewel ? "t030" : "t029");
            return;
        }
        characterData.level++;
        SaveCharacterData();
        onSuccess();
    }

    /// <summary>
    /// Whether the equipped character's next level can be paid now.
    /// </summary>
    public bool IsLevelUpAvailable()
    {
        CharacterData character = GetEquipedCharacter();
        if (!character.isBuy || character.IsMaxLevel())
        {
            return false;
        }
        return IsLastLevelUp(character) ? totalJewel >= character.GetNeededMoney() : totalCoin >= character.GetNeededMoney();
    }

    private static bool IsLastLevelUp(CharacterData character)
    {
        return character.level == CharacterData.maxLevel - 1;
    }
    #endregion

    #region chapters and gallery
    /// <summary>
    /// The saved chapters, or the bundled ones when nothing is saved or the bundled version
    /// changed; sorted by their order.
    /// </summary>
    public ChapterData GetChapterData()
    {
        TextAsset textAsset = Resources.Load<TextAsset>("JSON/Gallery");
        ChapterData loadChapterData = JsonReader.Deserialize<ChapterData>(textAsset.text);
        string jsonData = PlayerPrefs.GetString(CHAPTER_DATA, "");
        chapterData = jsonData.Equals("") ? null : JsonReader.Deserialize<ChapterData>(jsonData);
        if (chapterData == null || chapterData.chapterList == null || chapterData.version != loadChapterData.version)
        {
            chapterData = loadChapterData;
        }

        chapterData.SortBySortingOrder();
        foreach (Chapter chapter in chapterData.chapterList)
        {
            foreach (GalleryImage image in chapter.galleryImageList)
            {
                image.SetPieceID();
            }
        }
        return chapterData;
    }

    public void SaveChapterData()
    {
        PlayerPrefs.SetString(CHAPTER_DATA, JsonWriter.Serialize(chapterData));
    }

    /// <summary>
    /// Opens a chapter for its coin or gem price. The messages are shown to the player.
    /// </summary>
    public void BuyChapter(Chapter chapter, Action<string> onSuccess, Action<string> onFail)
    {
        bool inJewel = chapter.buyType == BuyType.JEWEL;
        if (chapter.isPurchased)
        {
            onFail("Already unlocked");
            return;
        }
        if (!Pay(inJewel, inJewel ? chapter.price : chapter.coinPrice))
        {
            onFail(LanguageManager.GetCurrentLanguageByCountryCode(inJewel ? "t030" : "t029"));
            return;
        }
        chapter.isPurchased = true;
        SaveChapterData();
        onSuccess(chapter.chapterName);
    }

    /// <summary>
    /// The PlayerPrefs key that is 1 while the chapter has a piece found since its last reward.
    /// </summary>
    public string NEW_ARTIFACT(int chapterID)
    {
        return "newArtifact_" + chapterID;
    }

    /// <summary>
    /// Pays a complete picture's reward once; a second claim is refused.
    /// </summary>
    public void AddImageCollectReward(int chapterID, GalleryImage parentImage)
    {
        if (parentImage.isRewardGot)
        {
            Debug.Log("Already collected Image ERROR!");
            return;
        }

        if (parentImage.rewardType == GalleryImage.RewardType.COIN)
        {
            totalCoin += parentImage.rewardAmount;
            SaveCoinToRepositiory();
        }
        else
        {
            totalJewel += parentImage.rewardAmount;
            SaveJewelToRepositiory();
        }
        parentImage.isRewardGot = true;
        PlayerPrefs.SetInt(NEW_ARTIFACT(chapterID), 0);
        SaveChapterData();
    }

    /// <summary>
    /// A piece of this run's find: an uncollected piece of an unfinished picture of the selected
    /// chapter, marked collected; once all are complete, any piece again. Null when the chapter has
    /// no pictures.
    /// </summary>
    public GalleryImagePiece GetRandomImagePiece()
    {
        Chapter chapter = chapterData.GetChapterByID(userData.selectChapterID);
        if (chapter == null || chapter.galleryImageList.Count == 0)
        {
            return null;
        }

        List<GalleryImage> galleryImages = chapter.galleryImageList.FindAll(image => !image.IsComplete());
        if (galleryImages.Count == 0)
        {
            GalleryImage anyImage = chapter.galleryImageList[UnityEngine.Random.Range(0, chapter.galleryImageList.Count)];
            GalleryImagePiece anyPiece = anyImage.pieceList[UnityEngine.Random.Range(0, anyImage.pieceList.Count)];
            anyPiece.parentImage = anyImage;
            return anyPiece;
        }

        GalleryImage galleryImage = galleryImages[UnityEngine.Random.Range(0, galleryImages.Count)];
        List<GalleryImagePiece> notCollectedList = galleryImage.pieceList.FindAll(piece => !piece.isCollected);
        GalleryImagePiece imagePiece = notCollectedList[UnityEngine.Random.Range(0, notCollectedList.Count)];
        imagePiece.parentImage = galleryImage;
        imagePiece.isCollected = true;
        return imagePiece;
    }

    public int ObtainArtifact()
    {
        EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.GetArtifact, 1, AchievementTypes.AddProgress));

        GalleryImagePiece imagePiece = GetRandomImagePiece();
        if (imagePiece == null)
        {
            return ingameTotalArtifactCount;
        }
        ingameTotalArtifactCount += 1;
        collectedImagePieces.Add(new GalleryPieceParentPare(imagePiece.parentImage, imagePiece));
        // The pair keeps the picture; the piece's own link would loop when the chapters are saved.
        imagePiece.parentImage = null;
        PlayerPrefs.SetInt(NEW_ARTIFACT(userData.selectChapterID), 1);
        SaveChapterData();
        return ingameTotalArtifactCount;
    }

    /// <summary>
    /// Whether the selected chapter has a picture not yet complete.
    /// </summary>
    public bool isPossibleToGetArtifact()
    {
        Chapter chapter = chapterData.GetChapterByID(userData.selectChapterID);
        return chapter != null && chapter.galleryImageList.Exists(image => !image.IsComplete());
    }
    #endregion

    #region ad boxes
    /// <summary>
    /// The saved boxes; a new player starts with a 5-minute box.
    /// </summary>
    private void GetAdBoxData()
    {
        string jsonData = PlayerPrefs.GetString(AD_BOX_LIST, "");
        adBoxList = jsonData.Equals("") ? null : JsonReader.Deserialize<List<AdBox>>(jsonData);
        if (adBoxList == null)
        {
            adBoxList = new List<AdBox>();
            ObtainAdBox(AdBox.AdBoxType.Min5);
        }
        _currentAdBox = GetAdBoxByType((AdBox.AdBoxType)PlayerPrefs.GetInt(CURRENT_AD_BOX, -1));
    }

    /// <summary>
    /// With no server copy of the tuning, the box table is handed to GlobalProperties under the keys that
    /// the box overlay's odds panel and OpenAdBox read; the coin percentage is the rest.
    /// </summary>
    private static void SetLocalAdBoxTuning()
    {
        if (GlobalProperties.data != null)
        {
            return;
        }
        Dictionary<string, object> tuning = new Dictionary<string, object>();
        for (int type = 0; type < _adBoxMinutes.Length; type++)
        {
            string prefix = "box" + (type + 1);
            string percentPrefix = "percentOf" + _adBoxMinutes[type] + "minAdboxTo";
            tuning[percentPrefix + "Jewel"] = _adBoxTable[type, 0];
            tuning[percentPrefix + "Board"] = _adBoxTable[type, 1];
            tuning[percentPrefix + "Coin"] = 100 - _adBoxTable[type, 0] - _adBoxTable[type, 1];
            tuning[prefix + "CoinMin"] = _adBoxTable[type, 2];
            tuning[prefix + "CoinMax"] = _adBoxTable[type, 3];
            tuning[prefix + "JewelMin"] = _adBoxTable[type, 4];
            tuning[prefix + "JewelMax"] = _adBoxTable[type, 5];
        }
        GlobalProperties.data = new GSData(tuning);
    }

    private void SaveAdBoxData()
    {
        PlayerPrefs.SetString(AD_BOX_LIST, JsonWriter.Serialize(adBoxList));
        PlayerPrefs.SetInt(CURRENT_AD_BOX, _currentAdBox != null ? _currentAdBox.type : -1);
    }

    public AdBox GetAdBoxByType(AdBox.AdBoxType type)
    {
        return adBoxList.Find(box => box.type == (int)type);
    }

    public void ChangeCurrentAdBox(AdBox.AdBoxType type)
    {
        _currentAdBox = GetAdBoxByType(type);
        SaveAdBoxData();
    }

    /// <summary>
    /// A box found in a run starts counting down at once. One box a type is kept; the first one
    /// becomes current.
    /// </summary>
    public void ObtainAdBox(AdBox.AdBoxType type)
    {
        EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.GetAdBox, 1, AchievementTypes.AddProgress));
        if (GetAdBoxByType(type) != null)
        {
            return;
        }

        long now = MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow);
        AdBox box = new AdBox { type = (int)type, startDate = now, endDate = now + _adBoxDurations[(int)type] };
        adBoxList.Add(box);
        if (_currentAdBox == null)
        {
            _currentAdBox = box;
        }
        SaveAdBoxData();
    }

    /// <summary>
    /// Opens the current box once its time is over. By the box's odds it pays a board not yet
    /// owned, gems, or else coins; then the next box becomes current.
    /// </summary>
    public void OpenAdBox(Action<AdBoxReward> onSuccess, Action<string> onFail)
    {
        AdBox box = _currentAdBox;
        if (box == null)
        {
            onFail("No box");
            return;
        }
        if (!box.IsOpenable())
        {
            onFail("The box is not ready yet");
            return;
        }

        string prefix = "box" + (box.type + 1);
        string percentPrefix = "percentOf" + _adBoxMinutes[box.type] + "minAdboxTo";
        int jewelPercent = GlobalProperties.GetInt(percentPrefix + "Jewel", _adBoxTable[box.type, 0]);
        int boardPercent = GlobalProperties.GetInt(percentPrefix + "Board", _adBoxTable[box.type, 1]);
        List<BoardData> notOwnedBoards = new List<BoardData>(boardArray).FindAll(board => !board.isBuy && board.buyType != BoardData.BuyType.CHAPTER);

        AdBoxReward reward = new AdBoxReward { boardIndex = -1, characterIndex = -1 };
        int roll = UnityEngine.Random.Range(0, 100);
        if (roll < boardPercent && notOwnedBoards.Count > 0)
        {
            BoardData board = notOwnedBoards[UnityEngine.Random.Range(0, notOwnedBoards.Count)];
            board.isBuy = true;
            reward.boardIndex = board.index;
            SaveBoardData();
        }
        else if (roll < boardPercent + jewelPercent)
        {
            reward.jewel = UnityEngine.Random.Range(GlobalProperties.GetInt(prefix + "JewelMin", _adBoxTable[box.type, 4]), GlobalProperties.GetInt(prefix + "JewelMax", _adBoxTable[box.type, 5]) + 1);
            totalJewel += reward.jewel;
            SaveJewelToRepositiory();
        }
        else
        {
            reward.coin = UnityEngine.Random.Range(GlobalProperties.GetInt(prefix + "CoinMin", _adBoxTable[box.type, 2]), GlobalProperties.GetInt(prefix + "CoinMax", _adBoxTable[box.type, 3]) + 1);
            totalCoin += reward.coin;
            SaveCoinToRepositiory();
        }

        RemoveCurrentAdBox();
        onSuccess(reward);
    }

    public void DeleteAdBox(Action onSuccess, Action onFail)
    {
        if (_currentAdBox == null)
        {
            onFail();
            return;
        }
        RemoveCurrentAdBox();
        onSuccess();
    }

    private void RemoveCurrentAdBox()
    {
        adBoxList.Remove(_currentAdBox);
        _currentAdBox = adBoxList.Count > 0 ? adBoxList[0] : null;
        SaveAdBoxData();
    }

    public void ViewAdToReduceAdboxEndTime(Action onDone)
    {
        if (_currentAdBox != null)
        {
            _currentAdBox.endDate -= _adReduceTime;
            SaveAdBoxData();
        }
        onDone?.Invoke();
    }
    #endregion

    #region store
    /// <summary>
    /// Asks the store for the packs and the gem bundles; the products it answers hold their prices.
    /// </summary>
    private void InitializePurchasing()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (string id in _packProducts)
        {
            builder.AddProduct(id, ProductType.NonConsumable);
        }
        foreach (string id in _gemProducts.Keys)
        {
            builder.AddProduct(id, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        storeExtensions = extensions;
        billingProductList = new List<Product>(controller.products.all);
        IsBillingInitialized = true;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing initialize failed: " + error);
    }

    public void BuyItem(string productID)
    {
        if (!IsBillingInitialized)
        {
            Debug.Log("Billing is not initialized");
            return;
        }
        storeController.InitiatePurchase(productID);
    }

    /// <summary>
    /// A paid or restored product: a pack sets its flag, a gem bundle adds its gems. The shop and the
    /// pack panel then show the new state.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        GrantProduct(e.purchasedProduct);
        return PurchaseProcessingResult.Complete;
    }

    private void GrantProduct(Product product)
    {
        switch (product.definition.id)
        {
            case "revival_pack": userData.revival_pack = true; break;
            case "mission_pack": userData.mission_pack = true; break;
            case "double_coin_pack": userData.double_coin_pack = true; break;
            case "total_pack": userData.total_pack = true; break;
            default:
                if (_gemProducts.TryGetValue(product.definition.id, out int gems))
                {
                    totalJewel += gems;
                    SaveJewelToRepositiory();
                }
                break;
        }
        SaveUserData();
        EventLogManager.SendPurchaseLog("purchase", product, Application.platform.ToString());

        if (Shop.IsExist())
        {
            Shop.Instance.SetBillingProductPrice(billingProductList.ToArray());
        }
        if (PackagePanel.IsExist())
        {
            PackagePanel.Instance.SetButtons();
        }
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchase failed: " + failureReason);
        if (UIPopup.IsExist())
        {
            UIPopup.Instance.ShowPopup(new UIPopup.PopupInfo("Purchase failed\n" + failureReason, "OK"));
        }
    }

    /// <summary>
    /// Asks the App Store for the packs bought before; it hands each back through ProcessPurchase (gem
    /// bundles are consumed and never come back).
    /// </summary>
    public void RestorePurchases()
    {
        storeExtensions.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
        {
            Debug.Log("Restored purchases: " + result);
        });
    }

    /// <summary>
    /// Gems for coins: 10, 20 or 50 gems for a fistful, a pouch or a box of coins.
    /// </summary>
    public void BuyCoinBox(string itemKey)
    {
        if (_coinBoxes.TryGetValue(itemKey, out int[] coinBox) && Pay(true, coinBox[0]))
        {
            totalCoin += coinBox[1];
            SaveCoinToRepositiory();
        }
    }

    /// <summary>
    /// Called as the menu opens: every Nth opening offers the first pack the player lacks.
    /// </summary>
    public void ShowPromotionIfExist()
    {
        int openCount = PlayerPrefs.GetInt(OPEN_MAIN_COUNT, 0) + 1;
        PlayerPrefs.SetInt(OPEN_MAIN_COUNT, openCount);
        if (openCount % GlobalProperties.ShowPromotionPopupPerOpenMain != 0 || userData.total_pack || !IsBillingInitialized)
        {
            return;
        }

        if (!userData.double_coin_pack)
        {
            ImagePopupContainer.Instance.ShowSpecificPackOffer("double_coin_pack");
        }
        else if (!userData.revival_pack)
        {
            ImagePopupContainer.Instance.ShowSpecificPackOffer("revival_pack");
        }
        else if (!userData.mission_pack)
        {
            ImagePopupContainer.Instance.ShowSpecificPackOffer("mission_pack");
        }
    }
    #endregion
}
