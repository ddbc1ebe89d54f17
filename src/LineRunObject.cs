/*
 * Resettable game object that implements IEventPlay with empty area-detected, stay and exit
 * handlers, so those events do nothing.
 */
using MiveVex;
using MoreMountains.Tools;
using RewardSystem;
using UnityEngine;

public class LineRunObject : ResetableGameObject, IEventPlay
{
    public void OnAreaDetected(GameObject targetObject, GameObject myObject)
    {
    }

    public void OnAreaExit(GameObject targetObject)
    {
    }

    public void OnAreaStay(GameObject targetObject, GameObject myObject)
    {
    }
}
