/*
 * Tracks the player's health and applies damage and healing from game events. It mirrors the value
 * to the HealthBarUI singleton and, when hasOwnHealthBar is set, to an on-sprite bar. Init must
 * run before Update reads HP: it sets maxHealth from the equipped character and board, fills
 * health, and finds the sprites. Event-driven changes go through AddHealth, which enforces a short
 * invulnerability window after damage and clamps health to 0..maxHealth. Update also drains health
 * on a timer unless the player is dead, fever is on, or the state is a minigame, fly, rocket or
 * fly-center state.
 */
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;
using MiveVex;
using MiveVex.State;

public class HealthBarComponent : MonoBehaviour {

	public bool isAutoDecrease;
	public bool hasOwnHealthBar;
	public SpriteRenderer HPComp;

	/// <summary>
	/// Time of the last applied damage; any damage within immortalTime of it is ignored.
	/// </summary>
	private float lastHittedTime;
	private float currentHealth;
	private SpriteRenderer HP;
	private SnowBoardPlayer player;

	private void Awake()
	{
		player = GetComponent<SnowBoardPlayer> ();
	}

	private float nextDecreaseTime;
	private float decreaseInterval = 1f;
	/// <summary>
	/// The drain removes 3 health every second, so 100 health empties in about 34 ticks.
	/// </summary>
	private float decreaseAmount = 3f;

	public float maxHealth = 100f;

	public float immortalTime = 0.2f;

	public void Init () {

		if (Singleton<GameDataManager>.IsExist())
		{
			maxHealth = Singleton<GameDataManager>.Instance.GetEquipedCharacter().MaxHealthByCurrentLevel;
			// A MaxHealth board adds its ability on top of the character's level-scaled maximum.
			if ( Singleton<GameDataManager>.Instance.GetEquipedBoard().GetAbilityType() == BoardData.BoardAbilityType.MaxHealth)
			{
				maxHealth += Singleton<GameDataManager>.Instance.GetEquipedBoard().GetAbility();
			}
		}

		currentHealth = maxHealth;

		// HPComp may be assigned in the inspector; HP is always its "HP" child.
		if (HPComp == null)
		{
			HPComp = transform.Find("HP Comp").GetComponent<SpriteRenderer>();
		}
		HP = HPComp.transform.Find("HP").GetComponent<SpriteRenderer>();
		Singleton<HealthBarUI>.Instance.UpdateHealth(maxHealth, currentHealth, true, true);

		nextDecreaseTime = Time.timeSinceLevelLoad + decreaseInterval;
	}

	public void Restart () {

		currentHealth = maxHealth;
		Singleton<HealthBarUI>.Instance.UpdateHealth (maxHealth, currentHealth, true, true);

		nextDecreaseTime = Time.timeSinceLevelLoad + decreaseInterval;
	}

	public void ResetWithMaintainedData(LevelManager.MaintainedData data)
	{
		currentHealth = data.currentHealth;
		maxHealth = data.maxHealth;
		Singleton<HealthBarUI>.Instance.UpdateHealth (maxHealth, currentHealth, true, true);
		nextDecreaseTime = Time.timeSinceLevelLoad + decreaseInterval;
	}

	public void OnPerfectLanding () {
		AddHealth (player.onPerfectLandingAddHealth);
	}

	public void OnHitDeadObstacle () {
		// Damage equal to the full maximum zeroes health, but it is also ignored inside the
		// invulnerability window.
		AddHealth (-maxHealth);
	}

	public void OnHitNotSameColorObstacle () {
		float healthValue = player.onHitNotSameColorObstacleDamage;
		if (player.characterData.MyAbilityType == CharacterData.AbilityType.DamageReduction)
		{
            // The character's ability replaces the base damage and is negated to count as damage.
            // For example, level 3 gives -44.
            healthValue = -player.characterData.MaxAbilityByCurrentLevel;
			foreach (Animator anim in player.colorComponent.MaxLvAnims) {
				anim.SetTrigger ("On");
			}
		}
		if (player.boardData.GetAbilityType () == BoardData.BoardAbilityType.DamageReduction)
		{
			// The board table holds the reduction as a negative value, so subtracting it makes the
			// hit smaller.
			healthValue -= player.boardData.GetAbility ();	// 체력감소감소 보드는 명시적으로 감소시킴
		}
		
		AddHealth (healthValue);
	}

	public void OnHitSameColorObstacle () {
		float healthValue = player.onHitSameColorObstacle;
		if (player.characterData.MyAbilityType == CharacterData.AbilityType.AdditionalRecovery)
		{
			// Recovery characters replace the base heal with their level-scaled ability, for
			// example 3.5 + 0.5*2 = 4.5 at level 2.
			healthValue = player.characterData.MaxAbilityByCurrentLevel;
			foreach (Animator anim in player.colorComponent.MaxLvAnims) {
				anim.SetTrigger ("On");
			}
		}
		if (player.boardData.GetAbilityType () == BoardData.BoardAbilityType.AdditionalRecovery) {
			healthValue += player.boardData.GetAbility();
		}
		AddHealth (healthValue);
	}

	float AddHealth (float amount) {

		float currentBeforeHealth = currentHealth;
		bool playVFX = true;

		// 데미지
		if (amount < 0) {
			// With immortalTime at 0.2, a hit at 10.0s blocks further damage until after 10.2s.
			// Blocked hits still reach the UI update below.
			if (lastHittedTime + immortalTime < Time.timeSinceLevelLoad) {
				lastHittedTime = Time.timeSinceLevelLoad;

				currentHealth += amount;
			
			}
			// Damage updates the UI without the effect flag, while healing sets it.
			playVFX = false;
		} 
		// 힐
		else {
			currentHealth += amount;
			playVFX = true;

			// Healing while already at full health returns early and skips the UI update.
			if(currentBeforeHealth >= maxHealth && currentHealth >= maxHealth) {
				currentHealth = maxHealth;
				return maxHealth;
			}
		}
		
		// health 보정
		if (currentHealth < 0) {
			currentHealth = 0;
		}
		else if(currentHealth > maxHealth) { 
			currentHealth = maxHealth;
		}

		// UI 업데이트 호출
		Singleton<HealthBarUI>.Instance.UpdateHealth(maxHealth, currentHealth, playVFX);

		return currentHealth;
	}

	public void GetHeartItem () {
		AddHealth (50);
		Singleton<HealthBarUI>.Instance.GetHeartItem ();
	}

	public float GetCurrentHealth () {
		return currentHealth;
	}

	private void Update()
	{


		if (hasOwnHealthBar) {
			// At full health both sprites become fully transparent. Below that, the 70% and 30%
			// thresholds choose among three fill colors.
			if (currentHealth == maxHealth) {
				HP.color = MiveVexUtil.ConvertColor (0, 0, 0, 0);
				HPComp.color = MiveVexUtil.ConvertColor (0, 0, 0, 0);
			} else if (currentHealth / maxHealth >= 0.7f) {
				HP.color = MiveVexUtil.ConvertColor (50, 191, 80, 255);
				HPComp.color = MiveVexUtil.ConvertColor (0, 0, 0, 80);
			} else if (currentHealth / maxHealth >= 0.3f) {
				HP.color = MiveVexUtil.ConvertColor (255, 158, 62, 255);
				HPComp.color = MiveVexUtil.ConvertColor (0, 0, 0, 80);
			} else if (currentHealth / maxHealth >= 0) {
				HP.color = MiveVexUtil.ConvertColor (255, 39, 75, 255);
				HPComp.color = MiveVexUtil.ConvertColor (0, 0, 0, 80);
			}
			// The horizontal scale is the health fraction, so 45 of 100 gives 0.45.
			HP.transform.localScale = new Vector3 (currentHealth / maxHealth, 1, 1);
		}
		// The drain ticks once per interval and stops at 0. It bypasses AddHealth, so the
		// invulnerability window does not apply.
		if (isAutoDecrease && !player.isDead &&!FeverComponent.IsFeverOn() && !(player.CurrentState() is MinigameState) && !(player.CurrentState() is FlyState) &&!(player.CurrentState() is RocketState) && !(player.CurrentState() is FlyCenterState) && Time.timeSinceLevelLoad > nextDecreaseTime ) {
			currentHealth = Mathf.Max (0, currentHealth - decreaseAmount);
			nextDecreaseTime = Time.timeSinceLevelLoad + decreaseInterval;
			Singleton<HealthBarUI>.Instance.UpdateHealth(maxHealth, currentHealth, false, false, true);
		}
	}
}
