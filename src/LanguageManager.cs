/*
 * Loads a text table per language and resolves text keys for the current country code. Awake uses
 * the JSON cached in PlayerPrefs when the version check allows it; otherwise it asks the server
 * with a GameSparks LogEventRequest, and a failed request falls back to the built-in tutorial
 * arrays. InitLanguageStrings splits the table into five dictionaries, KR, JP, CN, TW and EN, kept
 * in the static AllLanguageDict that every lookup reads. The current code is kept in PlayerPrefs
 * and is first taken from the device language through GlobalProperties.COUTRY_CODES. SetLanguage
 * replaces the code and refreshes LocalizedText components and LanguageChanged subscribers;
 * lookups fall back to EN, and "-" marks a key that no table holds.
 */
using System; 
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses; 
using GameSparks.Core;
using GoogleSheetCSVParser;
using MoreMountains.Tools;
using PathologicalGames;
using UnityEngine;
using Object = UnityEngine.Object;

public class LanguageManager : Singleton<LanguageManager>
{
    /// <summary>
    /// Built-in Korean texts, used when the server table can't be fetched. An entry's position
    /// becomes its key (index 0 is t000, index 17 is t017), so every tutorial array must keep the
    /// same order for the languages to line up.
    /// </summary>
    public static string[] tutorial_KR = new string[]{
        "튜토리얼",
        "1 - 환영합니다",
        "2 - 조작 방법",
        "3 - 코인 획득",
        "4 - 블럭 피하기",
        "5 - 페인트 아이템",
        "6 - 블럭 파괴",
        "7 - 피버발동",
        "8 - 끝",
        "여행을 떠나기 전에 연습을 하고 갑시다",
        "화면의 양쪽을 터치하여 캐릭터의 방향을 조종할 수 있습니다.",
        "좌우로 움직이면서 300코인을 획득해 보세요",
        "다른 색상의 블럭에 부딪히지 않으면서 주행하세요",
        "페인트 아이템을 획득하면 자신의 색상을 바꿀 수 있습니다",
        "캐릭터로 같은 색상 블럭을 파괴해보세요",
        "피버 발동!",
        "연습이 끝났습니다. 이제 신나는 모험을 떠날 준비가 되었습니다! 행운을 빌어요!",
        "구매 완료!",
        "선택",
        "선택됨",
        "거리",
        "미션",
        "구매",
        "닫기",
        "설정",
        "음악",
        "효과음",
        "연습",
        "재시작",
        "코인이 부족합니다",
        "보석이 부족합니다",
        "작은 코인 상자",
        "코인 상자",
        "큰 코인 상자",
        "착지성공 범위증가",
        "Flip시 코인 추가",
        "피해 감소",
        "추가 회복",
        "착지 무적시간 증가",
        "최대체력",
        "화면을 누르고 좌우로 밀어서\n장애물을 피하세요.",
        "색상 터널을 지나면\n당신의 색상이 변경되요.",
        "같은 색상을 부딪혀서\n줄어들고 있는 체력을 채우세요.",
        "점프 중에 손을 떼면 천천히 회전합니다.\n완벽한 착지하여 체력을 회복해 보세요.",
        "완벽하게 해냈군요!\n다음 레벨에 도전하세요!",
        "축하합니다. 첫 보급상자를 획득했습니다.\n여기를 눌러서 확인해 보세요.",
        "선물상자를 눌러서 보상을 확인하세요.",
        "자! 이제 첫번째 여행을 떠나볼까요?",
        "케릭터를 레벨업 하여\n더 먼곳까지 도전하세요.",
        "레벨업 버튼을 눌러서 케릭터의\n능력치를 올리세요.",
        "새로운 보드를 획득했어요.\n더 좋은 보드로 새로운 기록에 도전해 보세요.",
    };
    public static string[] tutorial_EN = new string[]
    {
        "Tutorial",
        "1 - Welcome",
        "2 - How to Play",
        "3 - Get Coins", 
        "4 - Dodge Blocks", 
        "5 - Paint Items",
        "6 - Hit Blocks", 
        "7 - Fever Mode", 
        "8 - Complete",  
        "Let's practice before you begin.", 
        "Touch the sides of the screen to move around your character.",
        "Move left and right to get 300 coins",
        "Try going without bumping into other colored blocks",
        "Get paintballs to change your color.",
        "Hit the same color block of your character.",
        "Fever Mode!",
        "You've completed a practice round. Let's get ready to go on a real journey! Good luck!",
		"Purchase complete!", 
		"Equip",
		"Equipped",
		"DISTANCE",
		"MISSION",
		"Buy",
		"Close", 
        "SETTINGS",
        "MUSIC",
        "SFX",
        "TUTORIAL",
        "RETRY",
        "Not enough coin",
        "Not enough gem",
        "fistful of coin",
        "pouch of coin",
        "box of coin",
        "Perfect landing range", 
        "Extra coins during flip", 
        "Damage reduction", 
        "Additional recovery", 
        "Landing fever time", 
        "Maximum health", 
        "Drag your finger to move your character.", 
        "When you go through a tunnel, your color will be changed to the tunnel's color.", 
        "Hit the same color block of your character to recover.", 
        "Try a perfect landing.\nIf you succeed, you'll recover and get some coin.", 
        "You did well!\nGo to the next step.", 
        "Congratulations! You've got the first supply box.\nCheck it out.",
        "Click on the box to get the reward.",
        "Let's start first adventure.",
        "Level up your character to reach the goal.",
        "Click to level up.",
        "You've got a new board.\nCheck it out.",


    };
    /// <summary>
    /// Several entries here and in the CN and TW arrays are in English, so those languages show
    /// English text for the keys at those positions.
    /// </summary>
    public static string[] tutorial_JP = new string[]
    {
        "チュートリアル",
        "1-Wecome",
        "2-操作方法",
        "3-コイン獲得",
        "4-ブロック回避",
        "5-ペイント",
        "6-ブロック破壊",
        "7-フィーバー発動",
        "8-終わり",

        "冒険に出る前に練習をしてみよう！",
        "画面をタップしてキャラクターを動かせるよ。",
        "左右に動いて300コインをゲットしよう。",
        "ブロックをうまく避けて進もう。",
        "ペイントアイテムは色が変わるよ。",
        "キャラクターで同じ色のブロックを破壊しよう。",
        "フィーバー！",
        "分かったかな？さぁ、冒険に出かけよう！",
        "購買完了",
        "選択",
        "装備済",
        "距離",
        "ミッション",
        "購入",
        "キャンセル",
        "設定",
        "BGM",
        "効果音",
        "チュートリアル",
        "リスタート",
        "コインがたりません",
        "ジェムがたりません",
        "コイン 100,000個",
        "コイン 200,000個",
        "コイン 500,000個",
        "Perfect landing range", 
        "Extra coins during flip", 
        "Damage reduction", 
        "Additional recovery", 
        "Landing fever time", 
        "Maximum health", 
        "Drag your finger to move your character.", 
        "When you go through a tunnel, your color will be changed to the tunnel's color.", 
        "Hit the same color block of your character to recover.", 
        "Try a perfect landing.\nIf you succeed, you'll recover and get some coin.", 
        "You did well!\nGo to the next step.", 
        "Congratulations! You've got the first supply box.\nCheck it out.",
        "Click on the box to get the reward.",
        "Let's start first adventure.",
        "Level up your character to reach the goal.",
        "Click to level up.",
        "You've got a new board.\nCheck it out.",
    };
    public static string[] tutorial_CN = new string[]
    {
        "教程",
        "1 - 欢迎",
        "2 - 操作方法",
        "3 - 获得金币",
        "4 - 躲避方块",
        "5 - 彩色魔法球",
        "6 - 破坏方块",
        "7 - 极速模式",
        "结束",
        
        "出发前，我们先来练习一下吧！",
        "点击画面两侧可以操纵方向",
        "试试左右移动，并且获得300个金币",
        "躲避其他颜色的方块，向前滑行",
        "获得彩色魔法球可以变换角色的颜色",
        "破坏与角色相同颜色的方块",
        "发动极速模式",
        "练习结束了。现在准备开始冒险了！祝你好运！",
        "完成购买",
        "选择",
        "装备",
        "DISTANCE",
        "MISSION",
        "Buy",
        "Close",
        "SETTINGS",
        "MUSIC",
        "SFX",
        "TUTORIAL",
        "RETRY",
        "Not enough coin",
        "Not enough gem",
        "COIN碎片",
        "COIN小袋子",
        "COIN箱子",
        "Perfect landing range", 
        "Extra coins during flip", 
        "Damage reduction", 
        "Additional recovery", 
        "Landing fever time", 
        "Maximum health", 
        "Drag your finger to move your character.", 
        "When you go through a tunnel, your color will be changed to the tunnel's color.", 
        "Hit the same color block of your character to recover.", 
        "Try a perfect landing.\nIf you succeed, you'll recover and get some coin.", 
        "You did well!\nGo to the next step.", 
        "Congratulations! You've got the first supply box.\nCheck it out.",
        "Click on the box to get the reward.",
        "Let's start first adventure.",
        "Level up your character to reach the goal.",
        "Click to level up.",
        "You've got a new board.\nCheck it out.",
     };
    public static string[] tutorial_TW = new string[]
    {
        "教程",
        "1 - 歡迎",
        "2 - 操作方法",
        "3 - 獲得金幣",
        "4 - 躲避方塊",
        "5 - 彩色魔法球",
        "6 - 破壞方塊",
        "7 - 極速模式",
        "結束",
        
        "出發前，我們先來練習壹下吧！",
        "點擊畫面兩側可以操縱方向",
        "試試左右移動，並且獲得300個金幣",
        "躲避其他顏色的方塊，向前滑行",
        "獲得彩色魔法球可以變換角色的顏色",
        "破壞與角色相同顏色的方塊",
        "發動極速模式",
        "練習結束了。現在準備開始冒險了！祝妳好運！",
        "完成購買",
        "選擇",
        "裝備",
        "DISTANCE",
        "MISSION",
        "Buy",
        "Close",
        "SETTINGS",
        "MUSIC",
        "SFX",
        "TUTORIAL",
        "RETRY",
        "Not enough coin",
        "Not enough gem",
        "COIN碎片",
        "COIN小袋子",
        "COIN箱子",
        "Perfect landing range", 
        "Extra coins during flip", 
        "Damage reduction", 
        "Additional recovery", 
        "Landing fever time", 
        "Maximum health", 
        "Drag your finger to move your character.", 
        "When you go through a tunnel, your color will be changed to the tunnel's color.", 
        "Hit the same color block of your character to recover.", 
        "Try a perfect landing.\nIf you succeed, you'll recover and get some coin.", 
        "You did well!\nGo to the next step.", 
        "Congratulations! You've got the first supply box.\nCheck it out.",
        "Click on the box to get the reward.",
        "Let's start first adventure.",
        "Level up your character to reach the goal.",
        "Click to level up.",
        "You've got a new board.\nCheck it out.",
    };
    
    
    /// <summary>
    /// One TextMeshPro font asset per language table, set on the component rather than in code.
    /// </summary>
    public TMPro.TMP_FontAsset fontKo;
    public TMPro.TMP_FontAsset fontCN;
    public TMPro.TMP_FontAsset fontTW;
    public TMPro.TMP_FontAsset fontJP;
    public TMPro.TMP_FontAsset fontEn;
    
    
    public delegate void LanguageMgrHandler();
	/// <summary>
	/// Raised after every LocalizedText that was found has refreshed, so subscribers run once
	/// visible texts already show the new language.
	/// </summary>
	public static event LanguageMgrHandler LanguageChanged;
    
    
    /// <summary>
    /// PlayerPrefs key holding the current country code; an empty stored string means none has been
    /// chosen yet.
    /// </summary>
    public const string deviceSavedCountryCodeKey = "CountryKey";
    /// <summary>
    /// Returns the saved code, or on first use derives one from Application.systemLanguage, saves
    /// it and returns it. A French device saves FR, and a language missing from the table saves the
    /// English entry, US. Neither FR nor US has a table, so their lookups fall back to EN.
    /// </summary>
    public static string GetCountryCode()
    {
        string systemCountryCode;
        var countryCode = PlayerPrefs.GetString(deviceSavedCountryCodeKey, "");
        if (countryCode == "")
        {
            if(GlobalProperties.COUTRY_CODES.TryGetValue(Application.systemLanguage, out systemCountryCode))
            {
                PlayerPrefs.SetString(deviceSavedCountryCodeKey, systemCountryCode);
                return systemCountryCode;
            }
            else
            {
                PlayerPrefs.SetString(deviceSavedCountryCodeKey, GlobalProperties.COUTRY_CODES[SystemLanguage.English]);
                return GlobalProperties.COUTRY_CODES[SystemLanguage.English];
            }
        }
        return countryCode;
    }

    /// <summary>
    /// Stores the code without checking it against the tables and returns it unchanged; it
    /// refreshes nothing, which SetLanguage adds.
    /// </summary>
    public static string SetCountryCode(string newCountryCode)
    {
        PlayerPrefs.SetString(deviceSavedCountryCodeKey, newCountryCode);
        return newCountryCode;
    }

    /// <summary>
    /// This one name is read from PlayerPrefs and from GlobalProperties.data, so the cached and
    /// server versions are compared under the same key.
    /// </summary>
    public const string versionKey = "LanguageVersion";
    public const string savedStringKey = "LanguageDictionaly";
    /// <summary>
    /// Uses the cached texts only while the saved version matches the server version, or when
    /// server data is not loaded yet; otherwise it downloads again, and the download stores the
    /// new version.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        var jsonString = PlayerPrefs.GetString(savedStringKey, "");
        if(string.IsNullOrEmpty(jsonString) == false)
        {
            // GlobalProperties.data is checked only here, once, so server properties assigned
            // after Awake do not trigger a re-download in this run.
            var storedVersion = PlayerPrefs.GetString(versionKey, "0");
            if(null == GlobalProperties.data || storedVersion.Equals(GlobalProperties.data.GetString(versionKey)))
            {
                InitLanguageStrings(jsonString);
            }else
            {
                // The new version is saved with the texts once the download has arrived.
    			GetLanguageDicFromServer();
            }
        }
        else
        {
    		// No cache yet: AllLanguageDict stays null until the response arrives, so lookups made
    		// in between return an empty string.
    		GetLanguageDicFromServer();
        }
    }

    /// <summary>
    /// Asks the server for the text table, caches its JSON and version, then builds the lookup
    /// dictionaries in the response callback.
    /// </summary>
    private void GetLanguageDicFromServer()
    {
        // Sent under the event key getLanguageDic; the callback runs later, when the response
        // arrives.
        var request = new LogEventRequest().SetEventKey("getLanguageDic");
        request.Send((response) =>
        {
            // On error, or when the response has no data object, the built-in arrays replace the
            // table. Nothing is cached on this path, so the next launch again finds no saved JSON
            // and requests again.
            if (response.HasErrors || response.ScriptData?.GetGSData("data") == null)
            {
                // No table from the server: the built-in texts, keyed as the server's are (t000 onward).
                AllLanguageDict = new Dictionary<string, Dictionary<string, string>>
                {
                    { "KR", MakeLocalizedTutorialDict(tutorial_KR) }, { "JP", MakeLocalizedTutorialDict(tutorial_JP) },
                    { "CN", MakeLocalizedTutorialDict(tutorial_CN) }, { "TW", MakeLocalizedTutorialDict(tutorial_TW) },
                    { "EN", MakeLocalizedTutorialDict(tutorial_EN) },
                };
                return;
            }
            GSData scriptData = response.ScriptData.GetGSData("data");
            // The JSON is saved before the version, and the version is saved only when server
            // properties exist. Without them no version is stored, so a later launch that has
            // server properties compares against whatever version was saved before, or "0" if none
            // was.
            PlayerPrefs.SetString(savedStringKey, scriptData.JSON);
            if (GlobalProperties.data != null)
            {
                PlayerPrefs.SetString(versionKey, GlobalProperties.data.GetString(versionKey));
            }
            InitLanguageStrings(scriptData.JSON);
        });
    }

    /// <summary>
    /// Shared by all lookups and rebuilt whole by InitLanguageStrings or by the failure fallback;
    /// null until one of them runs.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> AllLanguageDict;

    /// <summary>
    /// Parses the table JSON. Its root must be an object mapping each text key to an object with
    /// KR, JP, CN, TW and EN string fields. A missing field throws KeyNotFoundException, and a
    /// non-string value throws InvalidCastException.
    /// </summary>
    private void InitLanguageStrings(string json)
    {
        var jsonData = GSJson.From(json);
        Dictionary<string, object> textTable = (Dictionary<string, object>)jsonData;
        // A fresh dictionary is assigned before filling, so a second call replaces every table
        // instead of adding keys that already exist.
        AllLanguageDict = new Dictionary<string, Dictionary<string, string>>();
        var dicKR = new Dictionary<string, string>();
        var dicJP = new Dictionary<string, string>();
        var dicCN = new Dictionary<string, string>();
        var dicTW = new Dictionary<string, string>();
        var dicEN = new Dictionary<string, string>();

        foreach (var textEntry in textTable)
        {
            // The record's _id field is skipped so that it does not become a text key.
            if (textEntry.Key.Equals("_id"))
                continue;
            dicKR.Add(textEntry.Key, (string)((Dictionary<string, object>)textEntry.Value)["KR"]);
            dicJP.Add(textEntry.Key, (string)((Dictionary<string, object>)textEntry.Value)["JP"]);
            dicCN.Add(textEntry.Key, (string)((Dictionary<string, object>)textEntry.Value)["CN"]);
            dicTW.Add(textEntry.Key, (string)((Dictionary<string, object>)textEntry.Value)["TW"]);
            dicEN.Add(textEntry.Key, (string)((Dictionary<string, object>)textEntry.Value)["EN"]);
        }
        AllLanguageDict.Add("KR", dicKR);
        AllLanguageDict.Add("JP", dicJP);
        AllLanguageDict.Add("CN", dicCN);
        AllLanguageDict.Add("TW", dicTW);
        AllLanguageDict.Add("EN", dicEN);
    }

    /// <summary>
    /// FindObjectsOfType returns only active objects, so a LocalizedText that is inactive at this
    /// moment is not refreshed by this call. The event is raised only when it has subscribers.
    /// </summary>
    private static void LanguageChangeHasOccurred()
    {
        foreach (LocalizedText localizedText in Object.FindObjectsOfType<LocalizedText>())
        {
            localizedText.RefreshByCurrentCountryCode();
        }
        if (LanguageChanged != null)
        {
            LanguageChanged();
        }
    }

    /// <summary>
    /// The code is saved before the refresh, so anything that reads GetCountryCode during the
    /// refresh sees the new value. An unknown code still refreshes and then shows EN texts.
    /// </summary>
    public static void SetLanguage(string lang)
    {
        SetCountryCode(lang);
        LanguageChangeHasOccurred();
    }

    /// <summary>
    /// Keys use a three-digit zero pad: index 5 gives t005 and index 42 gives t042, while an index
    /// of 1000 or more would give four digits.
    /// </summary>
    private static Dictionary<string, string> MakeLocalizedTutorialDict(string[] values)
    {
        var dict = new Dictionary<string, string>();
        for(int i = 0; i < values.Length; i++)
        {
            var key = string.Format("t{0:000}", i);
            dict.Add(key, values[i]);
        }
        return dict;
    }
    /// <summary>
    /// Returns defaultString, which is null if omitted, when the lookup yields "-", either for a
    /// missing key or for a stored "-" text. Before any table is loaded the lookup gives an empty
    /// string, which is returned as it is rather than replaced.
    /// </summary>
    public static string GetCurrentLanguageByCountryCode(string key, string defaultString = null)
    {
        var value = GetStringByCountryCode(GetCountryCode(), key);
        return value.Equals("-")?defaultString:value;
    }
    /// <summary>
    /// Falls back twice: an unknown code uses the EN table, and a key missing from the chosen table
    /// is looked up in EN. For code FR and key t017 it returns EN's t017, and a key that EN also
    /// lacks is logged and returns "-".
    /// </summary>
    public static string GetStringByCountryCode(string countryCode, string key)
    {
        if (AllLanguageDict == null)
            return "";
        Dictionary<string, string> languageDict;
        AllLanguageDict.TryGetValue(countryCode, out languageDict);
        if (languageDict == null)
        {
            AllLanguageDict.TryGetValue("EN", out languageDict);
        }
        string text;
        languageDict.TryGetValue(key, out text);
        if (text == null)
        {
            if (AllLanguageDict.TryGetValue("EN", out languageDict))
            {
                if (!languageDict.TryGetValue(key, out text))
                {
                    Debug.Log("Language Error : Not Exist key");
                    return "-";
                }
            }
            else
            {
                Debug.Log("Language Error : Not EN dict");
                return "-";
            }
        }
        return text;
    }
    /// <summary>
    /// Returns null before any table is loaded. An unknown code gets a new dictionary built from
    /// tutorial_EN on every call, not the server's EN table.
    /// </summary>
    public static Dictionary<string, string> GetLocalizedDic(string countryCode)
    {
        if (AllLanguageDict == null)
            return null;
        Dictionary<string, string> dictonary;
        AllLanguageDict.TryGetValue(countryCode, out dictonary);
        if (dictonary == null)
        {
            return MakeLocalizedTutorialDict(tutorial_EN);
        }
        return dictonary;
    }
}
