// Stand-in for the More Mountains MMTools ObjectBounds (Infinite Runner Engine asset, outside code): the box an object
// takes up in the world.
using UnityEngine;

namespace MoreMountains.Tools
{
    public class ObjectBounds : MonoBehaviour
    {
        /// <summary>
        /// Size of the box, centred on the object, used when the object has no collider of its own.
        /// </summary>
        public Vector3 Size = Vector3.one;

        public virtual Bounds GetBounds()
        {
            Collider ownCollider = GetComponent<Collider>();
            return ownCollider != null ? ownCollider.bounds : new Bounds(transform.position, Size);
        }
    }
}
