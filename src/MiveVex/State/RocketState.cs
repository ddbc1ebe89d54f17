using UnityEngine;

namespace MiveVex.State
{
    /// <summary>
    /// Rides the rocket on the middle line at rocketYPosition above the last entered section: it
    /// rises during the prepare time, then speeds up to maxRocketVelocity at the rocketSpeed rate.
    /// It lasts as long as the fly fever.
    /// </summary>
    public class RocketState : PlayerState
    {
        readonly float _prepareDuration;
        float _startTime;
        float _targetY;

        public RocketState(SnowBoardPlayer player, float prepareDuration)
        {
            this.player = player;
            _prepareDuration = prepareDuration;
        }

        public override void EnterState()
        {
            _startTime = Time.time;
            _targetY = SectionHeight() + player.rocketYPosition;
            player.rigidbodyInterface.IsKinematic(false);
            player.rigidbodyInterface.InternalRigidBody.useGravity = false;
            player.RocketBody.SetActive(true);
            player.OnRocketAnimation();
        }

        public override void ExitState()
        {
            player.RocketBody.SetActive(false);
            player.rigidbodyInterface.InternalRigidBody.useGravity = true;
        }

        public override void FixedUpdate()
        {
            Vector3 position = player.transform.position;
            float z = player.rigidbodyInterface.Velocity.z;
            if (Time.time - _startTime >= _prepareDuration)
            {
                z = Mathf.Lerp(z, player.maxRocketVelocity, Time.fixedDeltaTime * player.rocketSpeed);
            }
            player.rigidbodyInterface.Velocity = new Vector3(-position.x * 2f, (_targetY - position.y) * 2f, z);
            player.rigidbodyInterface.InternalRigidBody.MoveRotation(Quaternion.LookRotation(Vector3.forward, Vector3.up));
        }

        public override bool isStateEnd()
        {
            return Time.time - _startTime >= _prepareDuration
                && FeverComponent.CurrentFeverStatus != FeverComponent.FeverType.FLY_FEVER;
        }
    }
}
