/*
 * Touch state for when the chapter scroll rests, with the UI buttons interactive. The first frame
 * with a touch down records the touch time, applies the raw axis delta and switches to manual
 * scrolling.
 */
using UnityEngine;

public class IdleState : TouchState
{
    public IdleState(MainUIController controller) : base(controller)
    {
    }

    public override void StateBegin()
    {
        controller.SetInteractiveUIButtons(true);
    }

    public override void StateUpdate(bool isTouchDown, float axisDelta)
    {
        if (isTouchDown)
        {           
            //Hold the screen during idle state. >>Drag scene
            controller.TouchStart(Time.time);
            controller.UpdateScroll(axisDelta);
            
            controller.ChangeState(controller.MANUAL);            
        }
    }

    public override void StateEnd()
    {
       
    }
}
