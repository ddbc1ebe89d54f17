// Stand-in for MobileBlur, a camera blur image effect; there is no rendering here, so it blurs nothing.
using UnityEngine;

/// <summary>
/// Camera blur behind overlays; callers only switch it on and off through enabled.
/// </summary>
public class MobileBlur : MonoBehaviour
{
}
