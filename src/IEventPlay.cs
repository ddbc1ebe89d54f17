using UnityEngine;

/// <summary>
/// An area on the course that reacts to what enters it; AreaDetector calls these.
/// </summary>
public interface IEventPlay
{
    void OnAreaDetected(GameObject targetObject, GameObject myObject);

    void OnAreaStay(GameObject targetObject, GameObject myObject);

    void OnAreaExit(GameObject targetObject);
}
