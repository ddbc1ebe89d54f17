/*
 * Declares three enums: achievement progress scope, whether progress is added or set, and the
 * reward currency, coin or jewel.
 */
using UnityEngine;

namespace MiveVex.Achievement
{
    public enum AchievementIncreaseTypes
    {
        INGAME_ONLY,
        CONTINUOUS,
    }

    public enum AchievementTypes
    {
        AddProgress,
        SetProgress
    }

    public enum RewardTypes
    {
        COIN,
        JEWEL
    }
}
