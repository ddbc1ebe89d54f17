/*
 * Defines the contract for a game data service. It offers read-only totals for the current run and
 * the saved profile, and operations to save, reset and carry run data into the next level, collect
 * coins and pickups, track distance and scores, and handle selected missions, ads and revives. As
 * an interface it holds no state, so all behavior comes from whichever implementation callers
 * receive. Only isFirstDie and collectedImagePieces have setters, so they are the only properties
 * callers can assign directly.
 */
using GameSparks.Core;
using MoreMountains.InfiniteRunnerEngine;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using System;
using UnityEngine.Networking;
using System.Security.Cryptography;
using System.Security;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using MiveVex.Achievement;
using MiveVex.Pool;

namespace MiveVex
{
    public interface DataManagerBase 
    {
        UserData userData { get; }
        int ingameTotalClearKey { get; }
        int missionCompleteCoinReward { get; }
        int ingameTotalCoin { get; }
        int ingameTotalArtifactCount { get; }

        int coinMultiplier { get; }
        int totalCoin { get; }
        int totalJewel { get; }
        int totalKeys { get; }

        void SaveIngameData();
        void ResetIngameData();
        void InitIngameDataToNextLevel(LevelManager.MaintainedData data);
        CharacterData GetEquipedCharacter();
        BoardData GetEquipedBoard();
        int TotalCompleteAchievement();
        int TotalCollectStars();
        /// <summary>
        /// Takes the current combo count; how that count becomes coinMultiplier is left to the
        /// implementation.
        /// </summary>
        void SetMultiplierByCombo(int comboValue);
        /// <summary>
        /// Each Obtain method returns an int instead of void, but what that value means is set by
        /// the implementation.
        /// </summary>
        int ObtainBronzeCoin();
        int ObtainSilverCoin();
        int ObtainGoldCoin();
        int ObtainArtifact();
        
        int GetDistance();
        /// <summary>
        /// The parameterless overload below takes no chapter, so which record it reads is left to
        /// the implementation.
        /// </summary>
        int GetHighDistance(int selectChapterID);
        int GetHighDistance();
        void SetHighDistance(int distance);
        /// <summary>
        /// Unlike DoubleWithNoAd, this also takes a failure callback, so callers must handle the
        /// ad not completing.
        /// </summary>
        void DoubleWithAd(Action successCallback, Action failCallback);
        void DoubleWithNoAd(Action successCallback);
        void SaveAllSelectedMission();
        void AddImageCollectReward(int chapterID, GalleryImage parentImage);
        void AddCoinByTest(int coinMount);
        void ReviveByJewel(int currentReviveJewel);
        SnowRunAchievement GetSelectedMission(int index);
        bool IsBuyMissionPackage();
        void SetSelectedMission(int index, SnowRunAchievement snowRunAchievement);
        /// <summary>
        /// The position arrives as an int, so callers must convert any fractional Z position before
        /// passing it.
        /// </summary>
        void UpdateScore(int currentPositionZ);

        void ObtainAdBox(AdBox.AdBoxType type);
        int GetHighTotalScore(int selectChapterID);
        int GetIngameTotalScore();

        AdBox _currentAdBox { get; }
        AdBox CurrentAdBox { get; }
        void AddMinigameCompleteCoin();
        bool isFirstDie { get; set; }
        List<GalleryPieceParentPare> collectedImagePieces { get; set; }
        bool isPossibleToGetArtifact();
        void Revive();
        BoardData[] boardArray { get;}
    }
}
