using UnityEngine;

namespace MiveVex.State
{
    /// <summary>
    /// The rider in the air. A swipe up starts a front flip and a swipe down a back flip of 360
    /// degrees, turned at JumpMotionSpeed radians per second: about the rider's right axis for an
    /// X-axis jump (so the landing angle depends on it), about the body's up axis for a Y-axis
    /// jump. Each full turn is a trick.
    /// </summary>
    public class JumpState : PlayerState
    {
        public enum JumpRotateType
        {
            XAxis, YAxis
        }

        /// <summary>
        /// Rotate type and flip degrees of the latest jump, read by the free run to grade the
        /// landing.
        /// </summary>
        public static JumpRotateType jumpRotateType;
        public static int LastFlipDegree;

        // The ground check cannot land a jump sooner than this after take-off.
        const float MinAirTime = 0.2f;

        readonly Vector3 _jumpVelocity;
        readonly float? _maxVelocity;
        readonly bool _fixXVelocity;
        readonly JumpRotateType _rotateType;

        float _enterTime;
        float _flipDone;
        float _flipTarget;
        float _flipDirection = 1f;
        int _steer;

        public JumpState(SnowBoardPlayer player, Vector3 jumpVelocity, float? maxVelocity, bool fixXVelocity, JumpRotateType rotateType)
        {
            this.player = player;
            _jumpVelocity = jumpVelocity;
            _maxVelocity = maxVelocity;
            _fixXVelocity = fixXVelocity;
            _rotateType = rotateType;
        }

        public override void EnterState()
        {
            jumpRotateType = _rotateType;
            LastFlipDegree = 0;
            _enterTime = Time.time;
            player.rigidbodyInterface.IsKinematic(false);
            player.rigidbodyInterface.InternalRigidBody.useGravity = true;
            if (_jumpVelocity != Vector3.zero)
            {
                player.rigidbodyInterface.Velocity = _jumpVelocity;
            }
            player.jumpTrail.SetActive(true);
            player.OnJumpAnimation();
        }

        public override void ExitState()
        {
            player.rigidbodyInterface.InternalRigidBody.useGravity = true;
        }

        /// <summary>
        /// While the swipe prompts of an acrobatic jump run, the rider holds its height and cannot
        /// land.
        /// </summary>
        bool IsHolding()
        {
            return this is AcrobaticJump && SwipePadHandler.Instance.isRunning;
        }

        public bool CanLand()
        {
            return Time.time - _enterTime >= MinAirTime && !IsHolding();
        }

        public override void FixedUpdate()
        {
            Vector3 velocity = player.rigidbodyInterface.Velocity;
            // Holding starts at the top of the arc.
            bool hold = IsHolding() && velocity.y <= 0f;
            player.rigidbodyInterface.InternalRigidBody.useGravity = !hold;
            if (hold)
            {
                velocity.y = 0f;
            }
            if (!_fixXVelocity)
            {
                velocity.x = Mathf.Lerp(velocity.x, _steer * player.JumpMotionSpeed, Time.fixedDeltaTime * 5f);
            }
            if (_maxVelocity.HasValue && velocity.z > _maxVelocity.Value)
            {
                velocity.z = _maxVelocity.Value;
            }
            player.rigidbodyInterface.Velocity = velocity;
            _steer = 0;

            Flip();
            player.OnJumpAnimationCheckAndNextPlay();
        }

        void Flip()
        {
            if (_flipDone >= _flipTarget)
            {
                return;
            }
            float step = Mathf.Min(player.JumpMotionSpeed * Mathf.Rad2Deg * Time.fixedDeltaTime, _flipTarget - _flipDone);
            int turnsBefore = (int)(_flipDone / 360f);
            _flipDone += step;
            LastFlipDegree = (int)_flipDone;

            if (_rotateType == JumpRotateType.XAxis)
            {
                player.rigidbodyInterface.InternalRigidBody.MoveRotation(player.transform.rotation * Quaternion.Euler(_flipDirection * step, 0f, 0f));
            }
            else
            {
                Transform body = player.CharacterBody.transform.parent;
                body.localRotation = body.localRotation * Quaternion.Euler(0f, _flipDirection * step, 0f);
            }

            if ((int)(_flipDone / 360f) > turnsBefore)
            {
                string trickName = _rotateType == JumpRotateType.YAxis ? "360 SPIN" : (_flipDirection > 0f ? "FRONT FLIP" : "BACK FLIP");
                player.FlipTrick(1, trickName);
            }
        }

        // A swipe during a flip adds another turn in the same direction.
        void StartFlip(float direction)
        {
            if (_flipDone >= _flipTarget)
            {
                _flipDirection = direction;
            }
            _flipTarget += 360f;
        }

        public override void UpStart()
        {
            StartFlip(1f);
        }

        public override void DownStart()
        {
            StartFlip(-1f);
        }

        public override void LeftOngoing()
        {
            _steer = -1;
        }

        public override void RightOngoing()
        {
            _steer = 1;
        }
    }
}
