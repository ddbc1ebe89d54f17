/*
 * Lists the gameplay occurrences that achievement progress can be tracked against: color breaks,
 * coin and item pickups, panel use, distance, run time, gliding and fever, plus jump variants of
 * coin pickup and color breaks.
 */
using UnityEngine;

namespace MiveVex.Achievement
{
    public enum AchievementGameEventType
    {
        BreakColor1,
        BreakColor2,
        BreakColor3,
        BreakColor4,
        GetBronzeCoin,
        GetSilverCoin,
        GetGoldCoin,
        CompleteCombo,
        GetALotOfCoin,
        RunDistance,
        UseAccelPanel,
        UseJumpPanel,
        RunForSeconds,
        Gliding,
        Fever,

        JumpGetCoin,

        JumpBreakColor1,
        JumpBreakColor2,
        JumpBreakColor3,
        JumpBreakColor4,

        GetArtifact,
        GetMagnet,
        GetAdBox,
        GetColorPaint,
        GetHeart,
    }    
}
