using UnityEngine;

/// <summary>
/// Sits on an area's trigger object and passes its trigger contacts to the IEventPlay components
/// there: the rider's entry as detected and each physics step inside as stay; anything leaving
/// (a penguin too, which areas launch on its way out) as exit.
/// </summary>
public class AreaDetector : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponentInParent<SnowBoardPlayer>() == null)
        {
            return;
        }
        foreach (IEventPlay area in GetComponents<IEventPlay>())
        {
            area.OnAreaDetected(other.gameObject, gameObject);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.GetComponentInParent<SnowBoardPlayer>() == null)
        {
            return;
        }
        foreach (IEventPlay area in GetComponents<IEventPlay>())
        {
            area.OnAreaStay(other.gameObject, gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        foreach (IEventPlay area in GetComponents<IEventPlay>())
        {
            area.OnAreaExit(other.gameObject);
        }
    }
}
