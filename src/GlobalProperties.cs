/*
 * Static, process-wide game settings: tuning numbers with built-in defaults, a table that turns
 * the device language into a country code, and an integer lookup into server-sent properties.
 * GetInt and LanguageManager both read data, which must be assigned from outside before they see
 * server values. Until then GetInt always returns the caller's default.
 */
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;

public class GlobalProperties
{
    /// <summary>
    /// Server property set, null until assigned; LanguageManager also reads its language version
    /// string from here.
    /// </summary>
    public static GSData data;
    
    public static int reviveJewel=2;
    public static int reviveJewelMultiplierPerDie = 2;
    public static int currentReviveJewel = 1;
    public static int _bronzeCoinPrice =1;
    public static int _silverCoinPrice = 5;
    public static int _goldCoinPrice = 10;
    /// <summary>
    /// The four ad box percentages default to 25 each, which sums to 100.
    /// </summary>
    public static int percentOf5minAdbox = 25;
    public static int percentOf30minAdbox = 25;
    public static int percentOf120minAdbox = 25;
    public static int percentOf360minAdbox = 25;

    public static int minigameCoin = 60;

    public static int coinMultiplier { get;private set; }

    public static float artifactPercent = 15f;
    public static float magnetPercent = 15f;
    public static float heartPercent = 15f;
    public static float flyPercent = 15f;
    public static float rocketPercent = 15f;
    public static float adBoxPercent = 15f;

    public static int DistanceTravelledMultiplier = 1;
    public static int CoinsCollectedMultiplier = 1;
    public static int HighComboCountMultiplier = 30;
    public static int FlipScoreMultiplier = 10;
    public static int MissionCompleteScoreMultiplier = 1000;
    
    public static int ShowPackageBuyPerViewAdsCount = 10;
    public static int ShowPromotionPopupPerOpenMain = 10;

    public static int LikeUsRewards = 1;

    /// <summary>
    /// Maps a SystemLanguage to the two-letter code that LanguageManager saves as the current
    /// country. Codes may repeat: English, Basque and Unknown all give US, and Catalan and Spanish
    /// both give ES. Only KR, JP, CN and TW match a LanguageManager text table, so a code such as
    /// FR or US falls back to its EN table.
    /// </summary>
    public static readonly Dictionary<SystemLanguage, string> COUTRY_CODES = new Dictionary<SystemLanguage, string>{
        {SystemLanguage.Afrikaans, "ZA"},
        {SystemLanguage.Arabic, "SA"},
        {SystemLanguage.Basque, "US"},
        {SystemLanguage.Belarusian, "BY"},
        {SystemLanguage.Bulgarian, "BG"},
        {SystemLanguage.Catalan, "ES"},
        {SystemLanguage.Chinese, "CN"},
        {SystemLanguage.Czech, "CZ"},
        {SystemLanguage.Danish, "DK"},
        {SystemLanguage.Dutch, "BE"},
        {SystemLanguage.English, "US"},
        {SystemLanguage.Estonian, "EE"},
        {SystemLanguage.Faroese, "FU"},
        {SystemLanguage.Finnish, "FI"},
        {SystemLanguage.French, "FR"},
        {SystemLanguage.German, "DE"},
        {SystemLanguage.Greek, "GR"},
        {SystemLanguage.Hebrew, "IL"},
        {SystemLanguage.Icelandic, "IS"},
        {SystemLanguage.Indonesian, "ID"},
        {SystemLanguage.Italian, "IT"},
        {SystemLanguage.Japanese, "JP"},
        {SystemLanguage.Korean, "KR"},
        {SystemLanguage.Latvian, "LV"},
        {SystemLanguage.Lithuanian, "LT"},
        {SystemLanguage.Norwegian, "NO"},
        {SystemLanguage.Polish, "PL"},
        {SystemLanguage.Portuguese, "PT"},
        {SystemLanguage.Romanian, "RO"},
        {SystemLanguage.Russian, "RU"},
        {SystemLanguage.SerboCroatian, "SP"},
        {SystemLanguage.Slovak, "SK"},
        {SystemLanguage.Slovenian, "SI"},
        {SystemLanguage.Spanish, "ES"},
        {SystemLanguage.Swedish, "SE"},
        {SystemLanguage.Thai, "TH"},
        {SystemLanguage.Turkish, "TR"},
        {SystemLanguage.Ukrainian, "UA"},
        {SystemLanguage.Vietnamese, "VN"},
        {SystemLanguage.ChineseSimplified, "CN"},
        {SystemLanguage.ChineseTraditional, "TW"},
        {SystemLanguage.Unknown, "US"},
        {SystemLanguage.Hungarian, "HU"}
    };
    
    /// <summary>
    /// Returns defalutValue in two cases: when data is null, after logging, and when the key is
    /// absent, because GSData.GetInt yields a nullable int that GetValueOrDefault replaces.
    /// </summary>
    public static int GetInt(string propertyKey, int defalutValue = 0)
    {
        if (null == data)
        {
            Debug.Log("***  GlobalProperties is not set!");
            return defalutValue;
        }
        return data.GetInt(propertyKey).GetValueOrDefault(defalutValue);
    }


}
