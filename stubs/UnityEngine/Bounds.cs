// Stand-in for Unity's UnityEngine.Bounds (axis-aligned box).
using System;

namespace UnityEngine
{
    public struct Bounds
    {
        private Vector3 centerValue;
        private Vector3 extentsValue;

        public Bounds(Vector3 center, Vector3 size)
        {
            centerValue = center;
            extentsValue = size * 0.5f;
        }

        public Vector3 center
        {
            get { return centerValue; }
            set { centerValue = value; }
        }

        public Vector3 size
        {
            get { return extentsValue * 2f; }
            set { extentsValue = value * 0.5f; }
        }

        public Vector3 extents
        {
            get { return extentsValue; }
            set { extentsValue = value; }
        }

        public Vector3 min
        {
            get { return centerValue - extentsValue; }
            set { SetMinMax(value, max); }
        }

        public Vector3 max
        {
            get { return centerValue + extentsValue; }
            set { SetMinMax(min, value); }
        }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            extentsValue = (max - min) * 0.5f;
            centerValue = min + extentsValue;
        }

        public void Encapsulate(Vector3 point)
        {
            SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
        }

        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.min);
            Encapsulate(bounds.max);
        }

        public void Expand(float amount)
        {
            extentsValue += new Vector3(amount, amount, amount) * 0.5f;
        }

        public bool Contains(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
        }

        public bool Intersects(Bounds bounds)
        {
            Vector3 lo = min, hi = max, olo = bounds.min, ohi = bounds.max;
            return lo.x <= ohi.x && hi.x >= olo.x && lo.y <= ohi.y && hi.y >= olo.y && lo.z <= ohi.z && hi.z >= olo.z;
        }

        public Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return new Vector3(Mathf.Clamp(point.x, lo.x, hi.x), Mathf.Clamp(point.y, lo.y, hi.y), Mathf.Clamp(point.z, lo.z, hi.z));
        }

        public float SqrDistance(Vector3 point)
        {
            return (ClosestPoint(point) - point).sqrMagnitude;
        }

        // Distance along the ray to the box surface; false when the ray misses or starts inside.
        internal bool IntersectRay(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            // Unity's public IntersectRay takes a Ray and gives only a distance; this internal
            // form also returns the normal of the face entered last, e.g. origin (0,0,-5),
            // direction (0,0,1), unit-size-2 box at the origin: z gives t 4 to 6, so distance 4,
            // normal (0,0,-1).
            distance = 0f;
            normal = Vector3.zero;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            Vector3 lo = min, hi = max;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = origin[axis], d = direction[axis];
                if (Math.Abs(d) < 1e-12f)
                {
                    if (o < lo[axis] || o > hi[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[axis] - o) / d, t2 = (hi[axis] - o) / d;
                Vector3 n = Vector3.zero;
                n[axis] = -Math.Sign(d);
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    normal = n;
                }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax)
                {
                    return false;
                }
            }
            if (tMin < 0f)
            {
                return false;
            }
            distance = tMin;
            return true;
        }

        public override string ToString()
        {
            return "Center: " + centerValue + ", Extents: " + extentsValue;
        }
    }
}
