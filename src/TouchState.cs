/*
 * Base of the touch states: it holds the controller and provides empty begin, per-frame update and
 * end hooks to override.
 */
using UnityEngine;

public class TouchState
{
    protected MainUIController controller;

    public TouchState(MainUIController controller)
    {
        this.controller = controller;
    }

    public virtual void StateBegin()
    {
    }

    public virtual void StateUpdate(bool isTouchDown, float axisDelta)
    {
    }

    public virtual void StateEnd()
    {
    }
}
