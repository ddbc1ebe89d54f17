using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// The run camera. FOLLOW keeps it at offset from the rider, which also moves the point where
/// the spawner adds sections; ACROBATIC_JUMP swings it round to the rider's side (right or left
/// by isRightTurn) and looks at the rider; IDLE leaves it where it is.
/// </summary>
public class CameraBehavior : Singleton<CameraBehavior>
{
    public enum CameraState
    {
        IDLE, FOLLOW, ACROBATIC_JUMP
    }

    public bool isRightTurn;
    public Transform target;
    public Vector3 offset = new Vector3(0f, 4f, -7f);
    public float followSpeed = 10f;
    public float acrobaticTurnAngle = 60f;

    CameraState _state = CameraState.FOLLOW;
    Vector3 _shake;
    Vector3 _shakeOffset;
    float _shakeEndTime;

    public void ChangeState(CameraState state)
    {
        _state = state;
    }

    /// <summary>
    /// Shakes by up to x sideways and y up and down, fading out over z seconds.
    /// </summary>
    public void Shake(Vector3 shakeParameters)
    {
        _shake = shakeParameters;
        _shakeEndTime = Time.time + shakeParameters.z;
    }

    void LateUpdate()
    {
        if (target == null)
        {
            SnowBoardPlayer player = FindObjectOfType<SnowBoardPlayer>();
            if (player == null)
            {
                return;
            }
            target = player.transform;
        }
        Vector3 position = transform.position - _shakeOffset;
        if (_state != CameraState.IDLE)
        {
            Vector3 wanted = offset;
            if (_state == CameraState.ACROBATIC_JUMP)
            {
                wanted = Quaternion.Euler(0f, isRightTurn ? -acrobaticTurnAngle : acrobaticTurnAngle, 0f) * offset;
            }
            position = Vector3.Lerp(position, target.position + wanted, Time.deltaTime * followSpeed);
        }

        _shakeOffset = Vector3.zero;
        if (Time.time < _shakeEndTime)
        {
            float fade = (_shakeEndTime - Time.time) / _shake.z;
            _shakeOffset = new Vector3(Random.Range(-_shake.x, _shake.x), Random.Range(-_shake.y, _shake.y), 0f) * fade;
        }
        transform.position = position + _shakeOffset;
        if (_state == CameraState.ACROBATIC_JUMP)
        {
            transform.LookAt(target);
        }
    }
}
