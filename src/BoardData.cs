using MiveVex;
using MoreMountains.Tools;

/// <summary>
/// One board of Resources/JSON/Board, shaped like CharacterData. A CHAPTER board is not sold:
/// its price holds the chapter ID whose clear gives it.
/// </summary>
public class BoardData
{
    public enum BuyType { COIN, JEWEL, CHAPTER }
    public enum BoardAbilityType { MaxHealth, DamageReduction, AdditionalRecovery, Landing }

    public int index;
    public bool isBuy;
    public BuyType buyType;
    public string prefabPath;
    public int price;
    public string name;

    public BoardAbilityType abilityType;
    // DamageReduction is subtracted from a negative hit, so it reduces damage when negative.
    public float ability;

    // Language keys of the titles, in BoardAbilityType order.
    private static readonly string[] abilityTitleKeyTable = { "t039", "t036", "t037", "t034" };

    /// <summary>
    /// The loaded boards of whichever data manager runs.
    /// </summary>
    public static BoardData[] boardArray
    {
        get { return Singleton<GameDataManager>.IsExist() ? Singleton<GameDataManager>.Instance.boardArray : Singleton<SceneTestGameDataManager>.Instance.boardArray; }
    }

    public float GetAbility()
    {
        return ability;
    }

    public BoardAbilityType GetAbilityType()
    {
        return abilityType;
    }

    public string AbilityTitle()
    {
        return LanguageManager.GetCurrentLanguageByCountryCode(abilityTitleKeyTable[(int)abilityType]);
    }

    /// <summary>
    /// The board given for clearing the chapter, or null when that chapter gives none.
    /// </summary>
    public static BoardData GetChapterCompleteRewardBoard(int chapterID)
    {
        foreach (BoardData board in boardArray)
        {
            if (board.buyType == BuyType.CHAPTER && board.price == chapterID)
            {
                return board;
            }
        }
        return null;
    }
}
