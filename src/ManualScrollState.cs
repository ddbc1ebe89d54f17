/*
 * Touch state while a finger drags the chapter scroll; the UI buttons are disabled on entry.
 */
using UnityEngine;

public class ManualScrollState : TouchState
{
    public ManualScrollState(MainUIController controller) : base(controller)
    {
    }

    public override void StateBegin()
    {
        controller.SetInteractiveUIButtons(false);
    }

    public override void StateUpdate(bool isTouchDown, float axisDelta)
    {
        if (isTouchDown)
        {
            controller.UpdateScroll(controller.GetScrollDelta(axisDelta));
        }
        else
        {
            // On release, goes idle if the pages already sit snapped in the drag direction;
            // otherwise the auto-swipe state finishes the move.
            if(controller.IsScrollSnapped(controller.IsSwipeToRightFromPrev()))
            {                
                controller.ChangeState(controller.IDLE);
            }
            else
            {                
                controller.ChangeState(controller.SWIPE);
            }
        }
    }

    public override void StateEnd()
    {
    }
}
