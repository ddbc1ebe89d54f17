using MiveVex;
using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// The rider's colour and colour combo. A trick's colour change adds to the combo, which raises
/// the top speed and the coin multiplier; hitting a neon obstacle, dying or a new life clears it.
/// </summary>
public class ColorPlayerComp : DataManagerAccessClassParent
{
    [Header("Played when the character's ability is used at its max level")]
    public Animator[] MaxLvAnims = new Animator[0];

    public int ComboValue { get; private set; }
    public ColorSet CurrentColorSet { get; private set; }

    SnowBoardPlayer player;

    protected override void Awake()
    {
        base.Awake();
        player = GetComponent<SnowBoardPlayer>();
    }

    public void ChangeColor(ColorSet colorSet, bool addCombo, bool resetCombo)
    {
        CurrentColorSet = colorSet;
        Singleton<InGameUICanvasComp>.Instance.ShowColorChange(colorSet.color);
        SetCombo(resetCombo ? 0 : ComboValue + (addCombo ? 1 : 0));
    }

    public void OnLive()
    {
        CurrentColorSet = null;
        SetCombo(0);
    }

    public void OnDead()
    {
        SetCombo(0);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("NeonObstacles") && !player.isDead)
        {
            player.OnHittedByColorObstacle(false);
            SetCombo(0);
        }
    }

    void SetCombo(int combo)
    {
        ComboValue = combo;
        dataManager.SetMultiplierByCombo(combo);
        Singleton<InGameUICanvasComp>.Instance.UpdateCombo(combo);
    }
}
