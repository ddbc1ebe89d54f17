/*
 * Holds one player's profile: ids, chapter, board and character selections, purchased pack flags,
 * virtual goods, achievements and promotions. GetSelectedChapter looks up selectChapterID in
 * GameDataManager's chapter data when that singleton exists and has such data. Otherwise it
 * returns the first chapter of SceneTestGameDataManager's list, whatever selectChapterID is.
 */
using System.Collections.Generic;
using GameSparks.Core;
using MiveVex;
using MoreMountains.Tools;
using UnityEngine;

public class UserData
{
    public string userID;
    public string userName;
    public int selectChapterID = 0;
    public int selectedBoardIndex = 0;
    public int selectedCharacterIndex = 0;
    public bool isPlayingPurchasedChapter;
    public bool revival_pack;
    public bool mission_pack;
    public bool double_coin_pack;
    public bool total_pack;

    public int startChapterID=0;
    public bool characterPack;
    public bool chapterPack;

    public Dictionary<string, int> virtualGoods;


    public GSData achievements;

    public List<GSData> promotionList;

    public Chapter GetSelectedChapter()
    {
        return Singleton<GameDataManager>.IsExist() && Singleton<GameDataManager>.Instance.chapterData != null ? 
            Singleton<GameDataManager>.Instance.chapterData.GetChapterByID(selectChapterID) : 
            Singleton<SceneTestGameDataManager>.Instance.chapterData.chapterList[0];
    }
}
