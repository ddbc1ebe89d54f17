// Stand-in for Unity's UnityEngine.Collider, BoxCollider, SphereCollider, Collider2D and BoxCollider2D:
// plain shapes placed by the transform's position and scale (rotation is ignored for their extent).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get { return go == null ? null : GetComponentInParent<Rigidbody>(); }
        }

        // World-space axis-aligned box around the shape.
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        // The point of the shape nearest to position (position itself when inside).
        public virtual Vector3 ClosestPoint(Vector3 position)
        {
            return bounds.ClosestPoint(position);
        }

        internal bool IsLive
        {
            get { return !destroyed && enabled && go != null && go.activeInHierarchy; }
        }

        // Distance and surface normal where the ray (unit direction) enters the shape; false when it starts inside.
        internal virtual bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            return bounds.IntersectRay(origin, direction, out distance, out normal);
        }

        internal virtual bool OverlapsSphere(Vector3 center, float radius)
        {
            return bounds.SqrDistance(center) <= radius * radius;
        }

        internal bool Overlaps(Collider other)
        {
            if (other is SphereCollider s)
            {
                return OverlapsSphere(s.WorldCenter, s.WorldRadius);
            }
            return this is SphereCollider mine ? other.OverlapsSphere(mine.WorldCenter, mine.WorldRadius) : bounds.Intersects(other.bounds);
        }

        // How far this shape must move to leave other; zero when they do not overlap.
        internal Vector3 Penetration(Collider other)
        {
            if (this is SphereCollider s)
            {
                return SpherePenetration(s.WorldCenter, s.WorldRadius, other);
            }
            if (other is SphereCollider o)
            {
                return -SpherePenetration(o.WorldCenter, o.WorldRadius, this);
            }
            Bounds a = bounds, b = other.bounds;
            if (!a.Intersects(b))
            {
                return Vector3.zero;
            }
            Vector3 best = Vector3.zero;
            float bestDepth = float.MaxValue;
            for (int axis = 0; axis < 3; axis++)
            {
                float up = b.max[axis] - a.min[axis], down = a.max[axis] - b.min[axis];
                float depth = Math.Min(up, down);
                if (depth < bestDepth)
                {
                    bestDepth = depth;
                    best = Vector3.zero;
                    best[axis] = up < down ? up : -down;
                }
            }
            return best;
        }

        private static Vector3 SpherePenetration(Vector3 center, float radius, Collider other)
        {
            if (other is SphereCollider s)
            {
                Vector3 d = center - s.WorldCenter;
                float dist = d.magnitude, depth = radius + s.WorldRadius - dist;
                return depth <= 0f ? Vector3.zero : (dist > 1e-6f ? d / dist : Vector3.up) * depth;
            }
            Bounds b = other.bounds;
            Vector3 closest = b.ClosestPoint(center);
            Vector3 away = center - closest;
            float distance = away.magnitude;
            if (distance > 1e-6f)
            {
                return distance >= radius ? Vector3.zero : away / distance * (radius - distance);
            }
            // the centre is inside the box: out through the nearest face
            Vector3 best = Vector3.zero;
            float bestDepth = float.MaxValue;
            for (int axis = 0; axis < 3; axis++)
            {
                float up = b.max[axis] - center[axis], down = center[axis] - b.min[axis];
                if (Math.Min(up, down) < bestDepth)
                {
                    bestDepth = Math.Min(up, down);
                    best = Vector3.zero;
                    best[axis] = up < down ? up + radius : -(down + radius);
                }
            }
            return best;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // Unlike Unity, whose bounds enclose the rotated box, this box is only scaled and
                // moved. A box turned 45 degrees about y keeps its unrotated width here, and
                // ClosestPoint and the ray tests inherit that.
                return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))));
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        internal Vector3 WorldCenter
        {
            get { return transform.TransformPoint(center); }
        }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        public override Bounds bounds
        {
            get { return new Bounds(WorldCenter, Vector3.one * (WorldRadius * 2f)); }
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 c = WorldCenter, d = position - c;
            float r = WorldRadius;
            return d.sqrMagnitude <= r * r ? position : c + d.normalized * r;
        }

        internal override bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 c = WorldCenter, oc = origin - c;
            float r = WorldRadius;
            float b = Vector3.Dot(oc, direction), cc = oc.sqrMagnitude - r * r;
            float disc = b * b - cc;
            if (cc < 0f || disc < 0f)
            {
                return false;
            }
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f)
            {
                return false;
            }
            distance = t;
            normal = (origin + direction * t - c) / r;
            return true;
        }

        internal override bool OverlapsSphere(Vector3 center, float radius)
        {
            float reach = radius + WorldRadius;
            return (center - WorldCenter).sqrMagnitude <= reach * reach;
        }
    }

    /// <summary>
    /// Unity's Collider2D has a shape, bounds, offset and isTrigger, but this one is an empty
    /// behaviour with none of them.
    /// </summary>
    public class Collider2D : Behaviour
    {
    }

    /// <summary>
    /// Unity's size and offset properties are not present here.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
    }
}
