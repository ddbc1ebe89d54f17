// Stand-in for the More Mountains Infinite Runner Engine asset's RigidbodyInterface (outside code): one front for the
// object's Rigidbody.
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class RigidbodyInterface : MonoBehaviour
    {
        protected Rigidbody _rigidbody;

        /// <summary>
        /// Looked up on first use, so the order the components were added in does not matter.
        /// </summary>
        public Rigidbody InternalRigidBody
        {
            get
            {
                if (_rigidbody == null)
                {
                    _rigidbody = GetComponent<Rigidbody>();
                }
                return _rigidbody;
            }
        }

        public Vector3 Velocity
        {
            get { return InternalRigidBody.velocity; }
            set { InternalRigidBody.velocity = value; }
        }

        public Vector3 position
        {
            get { return InternalRigidBody.position; }
            set { InternalRigidBody.position = value; }
        }

        public virtual void IsKinematic(bool status)
        {
            InternalRigidBody.isKinematic = status;
        }

        public virtual void MovePosition(Vector3 newPosition)
        {
            InternalRigidBody.MovePosition(newPosition);
        }

        public virtual void AddForce(Vector3 force, ForceMode mode)
        {
            InternalRigidBody.AddForce(force, mode);
        }
    }
}
