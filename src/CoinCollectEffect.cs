using MiveVex;
using MoreMountains.Tools;
using TMPro;

/// <summary>
/// Pays a trick's score as bronze coins and shows it with the trick's name. A FlipCoin character
/// earns its ability value in extra coins for each named trick.
/// </summary>
public class CoinCollectEffect : Singleton<CoinCollectEffect>
{
    public TextMeshProUGUI trickText;

    DataManagerBase dataManager;

    protected override void Awake()
    {
        base.Awake();
        if (Singleton<GameDataManager>.IsExist())
        {
            dataManager = GameDataManager.Instance;
        }
        else
        {
            dataManager = SceneTestGameDataManager.Instance;
        }
    }

    public void ShowFlipCoinAnimation(int score, string trickName)
    {
        int coins = score;
        CharacterData character = dataManager.GetEquipedCharacter();
        if (trickName != null && character.MyAbilityType == CharacterData.AbilityType.FlipCoin)
        {
            coins += (int)character.MaxAbilityByCurrentLevel;
        }
        for (int i = 0; i < coins; i++)
        {
            dataManager.ObtainBronzeCoin();
        }
        trickText.text = trickName == null ? string.Format("+{0}", coins) : string.Format("{0} +{1}", trickName, coins);
    }
}
