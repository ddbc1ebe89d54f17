/*
 * Describes one character: its purchase info, base stats, level, and an ability picked from
 * parallel tables. index selects the ability type, base value, per-level increment and title key,
 * so it must stay within the five table entries. Derived values clamp level to 0..maxLevel and add
 * level times the per-level increment to the base.
 */
using MoreMountains.Tools;
using UnityEngine;

public class CharacterData {

	public enum PlayerType{NORMAL,MAGIC,RARE};
	public enum BuyType{COIN, JEWEL};
	// 캐릭터 능력 타입
	public enum AbilityType { Landing, FlipCoin, DamageReduction, AdditionalRecovery, LandingFeverTime }

	public int index;
	public bool isBuy;

	public PlayerType playerType;
	public BuyType buyType;
 	
	public string prefabPath;
	public string uiPrefabPath;

	public int price;
	public string name;

	public string detail;

	public int health;
	public int cornering;

	public int level;
	public static int maxLevel = 7;
	/// <summary>
	/// Entry n is the cost to reach level n, and GetNeededMoney reads entry level+1.
	/// </summary>
	public int[] levelUpPriceTable = new int[] {0, 3500, 7500, 14000, 29000, 48000, 80000, 30};
    public string[] abilityTitleKeyTable =
    {
        "t034", "t035", "t036", "t037", "t038"
    };

	public int ClampedLevel
	{
		get{return Mathf.Clamp(level, 0, maxLevel);}
	}

	public bool IsMaxLevel()
	{
		if (level >= maxLevel)
		{
			return true;
		}
		return false;
	}

	public int HealthDefaultValue
	{
		// Base health is the stat times 50, so a health of 2 gives 100.
		get {return health * 50;}
	}

	public int healthValuePerLevel = 10;
	public float HealthAddedValueByLevel
	{
		get { return healthValuePerLevel * ClampedLevel; }
	}

	public float MaxHealthByCurrentLevel
	{
		get {return HealthDefaultValue + HealthAddedValueByLevel;}
	}

	public float MaxHealthByNextLevel
	{
		get { return HealthDefaultValue + healthValuePerLevel * (ClampedLevel + 1);}
	}

	// 캐릭터 능력 타입
	public AbilityType[] abilityType =
	{
		AbilityType.Landing, 
		AbilityType.FlipCoin, 
		AbilityType.DamageReduction, 
		AbilityType.AdditionalRecovery,
        AbilityType.LandingFeverTime
	};

    public AbilityType MyAbilityType
	{
		get { return abilityType[index]; }
	}

	public float[] abilityTable = 
	{
		40,
		3,
		50,
		3.5f,
        1.5f
	};
	
	// 캐릭터 능력제
	public float AbilityDefaultValue
	{
		get {return abilityTable[index];}
	}

	public float[] abilityValuePerLevel =
	{
		3,
		1,
		-2,
		0.5f,
        0.15f
	};

	public float AbilityAddedValueByLevel
	{
		// For index 2, the base is 50 and the step is -2, so at level 3 the ability is 44.
		get { return abilityValuePerLevel[index] * ClampedLevel; }
	}

	public float MaxAbilityByCurrentLevel
	{
		get { return AbilityDefaultValue + AbilityAddedValueByLevel; }
	}

	public float MaxAbilityByNextLevel
	{
		get { return AbilityDefaultValue + abilityValuePerLevel[index] * (ClampedLevel + 1);}
	}

	// 캐릭터 능력 텍스트 
    public string AbilityTitle()
    {
        return LanguageManager.GetCurrentLanguageByCountryCode(abilityTitleKeyTable[index]);
    }

	public int GetNeededMoney()
	{
		// Going from level 6 to 7 reads entry 7. At level 7 or above the index becomes 8, past the
		// end of the table, so 0 is returned.
		if (ClampedLevel + 1 < levelUpPriceTable.Length)
		{
			return levelUpPriceTable[ClampedLevel + 1];
		}
		else
			return 0;
	}

	public object Clone()
	{
		// This is a shallow copy, so the clone shares the table arrays with the original.
		return this.MemberwiseClone ();
	}
}
