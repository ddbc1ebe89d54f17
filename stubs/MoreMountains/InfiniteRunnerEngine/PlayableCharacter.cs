// Stand-in for the More Mountains Infinite Runner Engine asset's PlayableCharacter (outside code) with the studio's
// hooks: the base of the player, with its ground check, its death check and the input callbacks the InputManager calls.
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class PlayableCharacter : MonoBehaviour
    {
        /// <summary>
        /// Falling this far below where the character last stood on ground puts it out of bounds.
        /// </summary>
        [Header("Death")]
        public float FallDeathHeight = 30f;

        protected Animator _animator;
        protected RigidbodyInterface _rigidbodyInterface;
        protected bool _grounded;
        protected float _distanceToTheGroundRaycastLength = 1f;
        protected float _lastGroundedHeight;

        protected virtual void Awake()
        {
            Initialize();
        }

        protected virtual void Initialize()
        {
            _rigidbodyInterface = GetComponent<RigidbodyInterface>();
            if (_rigidbodyInterface == null)
            {
                _rigidbodyInterface = gameObject.AddComponent<RigidbodyInterface>();
            }
            _animator = GetComponent<Animator>();
            _lastGroundedHeight = transform.position.y;
        }

        protected virtual void Update()
        {
            ComputeDistanceToTheGround();
            CheckDeathConditions();
        }

        protected virtual void FixedUpdate()
        {
            UpdateAllMecanimAnimators();
        }

        protected virtual void UpdateAllMecanimAnimators()
        {
            MMAnimator.UpdateAnimatorBool(_animator, "Grounded", _grounded);
        }

        /// <summary>
        /// Grounded when a ray down from the character meets the "Ground" layer within the raycast length.
        /// </summary>
        protected virtual void ComputeDistanceToTheGround()
        {
            RaycastHit hit = MMDebug.Raycast3D(transform.position, Vector3.down, _distanceToTheGroundRaycastLength,
                1 << LayerMask.NameToLayer("Ground"), Color.green);
            _grounded = hit.collider != null;
        }

        /// <summary>
        /// A character that has fallen FallDeathHeight below its last ground is killed as out of bounds.
        /// </summary>
        protected virtual void CheckDeathConditions()
        {
            if (_grounded)
            {
                _lastGroundedHeight = transform.position.y;
            }
            if (transform.position.y < _lastGroundedHeight - FallDeathHeight && LevelManager.IsExist())
            {
                _lastGroundedHeight = transform.position.y;
                LevelManager.Instance.KillCharacter(this, true);
            }
        }

        protected virtual void OnTriggerEnter(Collider other)
        {
            TriggerEnter(other.gameObject);
        }

        protected virtual void TriggerEnter(GameObject collidingObject)
        {
        }

        /// <summary>
        /// The run (re)starts: the character stands where it is now.
        /// </summary>
        public virtual void StartChapter()
        {
            _lastGroundedHeight = transform.position.y;
        }

        /// <summary>
        /// Back in play after a death, from where the character now is.
        /// </summary>
        public virtual void Revive()
        {
            _lastGroundedHeight = transform.position.y;
        }

        /// <summary>
        /// Death stops the body.
        /// </summary>
        public virtual void Die()
        {
            _rigidbodyInterface.Velocity = Vector3.zero;
        }

        /// <summary>
        /// Out of bounds the body stops and holds still where it is.
        /// </summary>
        public virtual void OutOfBoundDie()
        {
            _rigidbodyInterface.Velocity = Vector3.zero;
            _rigidbodyInterface.IsKinematic(true);
        }

        public virtual void FeverButtonDown()
        {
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
    }
}
