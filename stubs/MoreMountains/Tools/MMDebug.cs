// Stand-in for the More Mountains MMTools MMDebug (Infinite Runner Engine asset, outside code): a raycast that can also
// draw itself.
using UnityEngine;

namespace MoreMountains.Tools
{
    public static class MMDebug
    {
        /// <summary>
        /// Casts a ray against the mask; on a miss the hit is empty, so its normal is zero.
        /// </summary>
        public static RaycastHit Raycast3D(Vector3 rayOriginPoint, Vector3 rayDirection, float rayDistance, LayerMask mask, Color color, bool drawGizmo = false)
        {
            if (drawGizmo)
            {
                Debug.DrawRay(rayOriginPoint, rayDirection * rayDistance, color);
            }
            RaycastHit hit;
            Physics.Raycast(rayOriginPoint, rayDirection, out hit, rayDistance, mask);
            return hit;
        }
    }
}
