/*
 * Unity component that looks up its own Transform once in Awake and keeps it in _transform.
 */
using UnityEngine;

public class LookAtCemeraObject : MonoBehaviour
{
    Transform _transform;
    Transform cameraTransform;
    Vector3 onEnablePosition;
    Vector3 forward;
    Vector3 up;
    Quaternion cameraRotation;
    private Transform _cameraTransform;

    private void Awake()
    {
        _transform = GetComponent<Transform>();
    }
}
