/*
 * Runs the inherited auto-swipe update loop from a fixed setup instead of drag results: a leftward
 * swipe from page 1 to page 0, starting at offset 0.
 */
using UnityEngine;
using MoreMountains.InfiniteRunnerEngine;

public class ForceSwipeState : AutoSwipeState
{
    public ForceSwipeState(MainUIController controller) : base(controller)
    {

    }

    public override void StateBegin()
    {
        moveToRight = false;
        scrollOffset = 0f;

        startIdx = 1;
        targetIdx = 0;

        swipeTime = controller.SwipeTime;
        elapsedTime = 0;
        titleSnapped = false;

        SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.ChapterScroll, controller.transform.position);        
    }
}
