using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD's health bar and its effects: a heal glow, a hit flash and the heart pickup. A refill
/// (start, restart, next level) and the steady drain change the bar without an effect.
/// </summary>
public class HealthBarUI : Singleton<HealthBarUI>
{
    public Slider healthSlider;
    public TextMeshProUGUI healthText;
    public Animator effectAnimator;

    public void UpdateHealth(float maxHealth, float currentHealth, bool playVFX, bool isRefill = false, bool isDrain = false)
    {
        healthSlider.value = maxHealth > 0f ? currentHealth / maxHealth : 0f;
        healthText.text = string.Format("HP {0}/{1}", Mathf.CeilToInt(currentHealth), Mathf.CeilToInt(maxHealth));
        if (isRefill || isDrain)
        {
            return;
        }
        effectAnimator.SetTrigger(playVFX ? "Heal" : "Hit");
    }

    public void GetHeartItem()
    {
        effectAnimator.SetTrigger("Heart");
    }
}
