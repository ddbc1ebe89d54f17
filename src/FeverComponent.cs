using MiveVex.Event;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using AchievementGameEventType = MiveVex.Achievement.AchievementGameEventType;
using AchievementTypes = MiveVex.Achievement.AchievementTypes;

/// <summary>
/// The rider's fevers, which raise its top speed and pause the health drain while they last:
/// the normal fever, started from a full gauge; the fly fever, which times a fly or rocket ride;
/// and the right-on fever after a revival or a perfect landing. One fever runs at a time.
/// </summary>
public class FeverComponent : Singleton<FeverComponent>
{
    public enum FeverType
    {
        NONE, NORMAL_FEVER, FLY_FEVER, RIGHT_ON_FEVER
    }

    public static FeverType CurrentFeverStatus { get; private set; }

    public static bool IsFeverOn()
    {
        return CurrentFeverStatus != FeverType.NONE;
    }

    [Header("Fever")]
    public float feverDuration = 5f;
    // Coins needed to fill the gauge.
    public float maxGaugeAmount = 50f;

    public float GaugeAmount { get; private set; }

    float _feverEndTime;
    SnowBoardPlayer _player;

    protected override void Awake()
    {
        base.Awake();
        _player = GetComponent<SnowBoardPlayer>();
        CurrentFeverStatus = FeverType.NONE;
    }

    void Update()
    {
        if (CurrentFeverStatus != FeverType.NONE && Time.time >= _feverEndTime)
        {
            CurrentFeverStatus = FeverType.NONE;
        }
    }

    /// <summary>
    /// The fever button: only a full gauge starts the fever, and not during a fly.
    /// </summary>
    public void StartFever()
    {
        if (GaugeAmount < maxGaugeAmount || CurrentFeverStatus == FeverType.FLY_FEVER)
        {
            return;
        }
        GaugeAmount = 0f;
        Begin(FeverType.NORMAL_FEVER, feverDuration);
        EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.Fever, 1, AchievementTypes.AddProgress));
        if (LevelManager.Instance.IsTutorial)
        {
            Singleton<TutorialManager>.Instance.OnFeverStarted();
        }
    }

    public void StartFlyFever(float duration)
    {
        Begin(FeverType.FLY_FEVER, duration);
    }

    /// <summary>
    /// A LandingFeverTime character adds its ability value to the duration, so a perfect landing
    /// (duration 0) gives a right-on fever only to such a character. It never cuts short another
    /// fever.
    /// </summary>
    public void StartRightOnFever(float duration)
    {
        if (_player.characterData.MyAbilityType == CharacterData.AbilityType.LandingFeverTime)
        {
            duration += _player.characterData.MaxAbilityByCurrentLevel;
        }
        if (duration <= 0f || (CurrentFeverStatus != FeverType.NONE && CurrentFeverStatus != FeverType.RIGHT_ON_FEVER))
        {
            return;
        }
        Begin(FeverType.RIGHT_ON_FEVER, duration);
    }

    public void AddGauge(float amount)
    {
        if (CurrentFeverStatus == FeverType.NONE)
        {
            GaugeAmount = Mathf.Min(maxGaugeAmount, GaugeAmount + amount);
        }
    }

    public void InitFeverGuageAmount()
    {
        GaugeAmount = 0f;
    }

    public void ForceToGaugeFull()
    {
        GaugeAmount = maxGaugeAmount;
    }

    void Begin(FeverType type, float duration)
    {
        CurrentFeverStatus = type;
        _feverEndTime = Time.time + duration;
    }
}
