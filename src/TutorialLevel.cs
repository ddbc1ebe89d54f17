using UnityEngine;

/// <summary>
/// Sits on a "Tutorial Section" trigger; index is the tutorial step that the rider starts there.
/// </summary>
public class TutorialLevel : MonoBehaviour
{
    public int index;
}
