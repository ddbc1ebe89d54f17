/*
 * Drives the automatic finish of a chapter swipe as one of the controller's touch states.
 * StateBegin takes the direction and progress left by the drag, and reverses both when little
 * progress was made. StateUpdate then eases the progress to 1, snaps the title and indicator once
 * the progress passes the controller's threshold, and returns to the idle state when done.
 */
using UnityEngine;
using MoreMountains.InfiniteRunnerEngine;

public class AutoSwipeState : TouchState
{  
    protected bool moveToRight;
    protected float scrollOffset;

    protected int startIdx;
    protected int targetIdx;

    protected float swipeTime;
    protected float elapsedTime;

    protected bool titleSnapped;

    /// <summary>
    /// Offsets at or below this value count as too short to finish, and the swipe reverses instead.
    /// </summary>
    protected float revertOffsetLimit = 0.05f;

    public AutoSwipeState(MainUIController controller) : base(controller)
    {

    }

    public override void StateBegin()
    {
        moveToRight = controller.IsSwipeToRightFromPrev();
        scrollOffset = controller.GetScrollOffset(moveToRight);

        if(IsRevert(scrollOffset))
        {
            //드래그로 인해 스냅 이동해야 하는 거리가 짧은경우 되돌리기.
            moveToRight = !moveToRight;
            // Reversing mirrors the progress, e.g. 0.03 toward the right becomes 0.97 toward the
            // left, so the page returns from almost where it was.
            scrollOffset = 1-scrollOffset;
        }

        startIdx = controller.GetSwipeStartIdx(moveToRight);
        targetIdx = controller.GetSwipeTargetIdx(moveToRight, startIdx);

        swipeTime = controller.SwipeTime;
        elapsedTime = 0;
        titleSnapped = false;

        SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.ChapterScroll, controller.transform.position);
    }

    public bool IsRevert(float offset)
    {
        if (offset <= revertOffsetLimit)
            return true;
        return false;
    }

    public override void StateUpdate(bool isTouchDown, float axisDelta)
    {
        if (elapsedTime >= swipeTime || scrollOffset >= 0.99f)
        {
            controller.SetSnapValue(startIdx, targetIdx, 1f, moveToRight);
            controller.ChangeState(controller.IDLE);
        }
        else
        {
            // Lerps from the current offset by a growing time fraction, e.g. 0.5 at fraction 0.2
            // becomes 0.6, so the slide eases out and may end early at 0.99.
            scrollOffset = Mathf.Lerp(scrollOffset, 1, elapsedTime / swipeTime);

            controller.SetSnapValue(startIdx, targetIdx, scrollOffset, moveToRight);

            if (!titleSnapped && scrollOffset >= controller.TitleSnapOffset)
            {
                controller.SnapTitleAndIndicator(targetIdx, moveToRight);
                titleSnapped = true;
            }
        }

        elapsedTime += Time.deltaTime;
    }

    public override void StateEnd()
    {
        
    }
}
