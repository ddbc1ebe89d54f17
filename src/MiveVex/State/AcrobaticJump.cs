/*
 * Turns directional input during an acrobatic jump into answers for the SwipePadHandler prompt. A
 * direction that matches the open prompt is recorded, tints the player with a colour set and plays
 * that direction's animation. Any other direction ends the whole swipe sequence, unless the prompt
 * was already answered.
 */
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;

namespace MiveVex.State
{
    public class AcrobaticJump : MiveVex.State.JumpState
    {
        ColorPlayerComp cpc;

        /// <summary>
        /// Passes a zero vector, null and Y-axis rotation to JumpState, and caches the colour
        /// component for the handlers.
        /// </summary>
        public AcrobaticJump(SnowBoardPlayer player, bool fixXVelocity = true)
            :base(player, Vector3.zero, null, fixXVelocity, JumpRotateType.YAxis)
        {
            cpc = player.colorComponent;
        }

        public override void LeftStart()
        {
            if (SwipePadHandler.Instance.currentState == SwipePadHandler.SwipeState.LEFT)
            {
                // SwipeLeft sets ALREADY_INSERTED, so any later input for this prompt falls
                // through both branches and does nothing.
                SwipePadHandler.Instance.SwipeLeft();
                // Left, right and up use colour sets 0, 1 and 2, and down uses the last one, so
                // runtimeColorSets needs at least three entries.
                cpc.ChangeColor(ThemeManager.Instance.runtimeColorSets[0], true, false);
                player.OnAcrobaticLeftAnimation();
            }
            else if(SwipePadHandler.Instance.currentState != SwipePadHandler.SwipeState.ALREADY_INSERTED)
            {
                // A wrong direction while a prompt is open stops the sequence at once, returning
                // the camera to follow mode and easing time back.
                SwipePadHandler.Instance.StopSwipeHandling();
            }
        }

        public override void RightStart()
        {
            if (SwipePadHandler.Instance.currentState == SwipePadHandler.SwipeState.RIGHT)
            {
                SwipePadHandler.Instance.SwipeRight();
                cpc.ChangeColor(ThemeManager.Instance.runtimeColorSets[1], true, false);
                player.OnAcrobaticRightAnimation();
            }
            else if (SwipePadHandler.Instance.currentState != SwipePadHandler.SwipeState.ALREADY_INSERTED)
            {
                SwipePadHandler.Instance.StopSwipeHandling();
            }
        }

        public override void UpStart()
        {
            if (SwipePadHandler.Instance.currentState == SwipePadHandler.SwipeState.UP)
            {
                SwipePadHandler.Instance.SwipeUp();
                cpc.ChangeColor(ThemeManager.Instance.runtimeColorSets[2], true, false);
                player.OnAcrobaticUpAnimation();
            }
            else if (SwipePadHandler.Instance.currentState != SwipePadHandler.SwipeState.ALREADY_INSERTED)
            {
                SwipePadHandler.Instance.StopSwipeHandling();
            }
        }

        public override void DownStart()
        {
            if (SwipePadHandler.Instance.currentState == SwipePadHandler.SwipeState.DOWN)
            {
                SwipePadHandler.Instance.SwipeDown();
                cpc.ChangeColor(ThemeManager.Instance.runtimeColorSets[ThemeManager.Instance.runtimeColorSets.Length - 1], true, false);
                player.OnAcrobaticDownAnimation();
            }
            else if (SwipePadHandler.Instance.currentState != SwipePadHandler.SwipeState.ALREADY_INSERTED)
            {
                SwipePadHandler.Instance.StopSwipeHandling();
            }
        }
    }
}
