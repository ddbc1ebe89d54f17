using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;

namespace MiveVex.State
{
    /// <summary>
    /// One state of the rider's push-down state stack. Every input callback does nothing unless a
    /// state overrides it.
    /// </summary>
    public class PlayerState
    {
        protected SnowBoardPlayer player;

        public virtual void EnterState()
        {
        }

        public virtual void ExitState()
        {
        }

        /// <summary>
        /// A state with no motion of its own holds the body still (the finish moves the rider
        /// along its path by tween, not by velocity).
        /// </summary>
        public virtual void FixedUpdate()
        {
            player.rigidbodyInterface.Velocity = Vector3.zero;
        }

        /// <summary>
        /// True when the state has run its course and the player should pop it.
        /// </summary>
        public virtual bool isStateEnd()
        {
            return false;
        }

        /// <summary>
        /// An accel or slope area pushes the rider toward the area's velocity: the speed along
        /// the area's direction eases toward its length at fixedFrameMultiplier per second, and
        /// never drops.
        /// </summary>
        public virtual void OnAreaStay(Vector3 targetVelocity, float fixedFrameMultiplier)
        {
            Vector3 velocity = player.rigidbodyInterface.Velocity;
            Vector3 direction = targetVelocity.normalized;
            float along = Vector3.Dot(velocity, direction);
            float eased = Mathf.Lerp(along, targetVelocity.magnitude, Time.fixedDeltaTime * fixedFrameMultiplier);
            if (eased > along)
            {
                player.rigidbodyInterface.Velocity = velocity + direction * (eased - along);
            }
        }

        public virtual void OnTouchStart()
        {
        }

        public virtual void OnTouchEnd()
        {
        }

        public virtual void LeftStart()
        {
        }

        public virtual void LeftOngoing()
        {
        }

        public virtual void LeftEnd()
        {
        }

        public virtual void RightStart()
        {
        }

        public virtual void RightOngoing()
        {
        }

        public virtual void RightEnd()
        {
        }

        public virtual void UpStart()
        {
        }

        public virtual void UpOngoing()
        {
        }

        public virtual void UpEnd()
        {
        }

        public virtual void DownStart()
        {
        }

        public virtual void DownOngoing()
        {
        }

        public virtual void DownEnd()
        {
        }

        /// <summary>
        /// Height of the course section the rider last entered (the rider's own height before any
        /// is entered); fly and rocket heights are measured from it, as the fly fever section is.
        /// </summary>
        protected float SectionHeight()
        {
            var map = LevelManager.Instance.LastEnterMap;
            return map != null ? map.transform.position.y : player.transform.position.y;
        }
    }
}
