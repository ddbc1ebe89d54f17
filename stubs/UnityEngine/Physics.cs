// Stand-in for Unity's UnityEngine.Physics and RaycastHit: rays and sphere queries against the colliders'
// shapes, and a plain step: bodies fall and move, are pushed out of solid colliders, and trigger overlaps send
// OnTriggerEnter / OnTriggerStay / OnTriggerExit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Ray and sphere queries test the shape of every live collider directly. Each fixed step moves
    /// every non-kinematic body by gravity, drag and velocity and pushes it out of solid colliders.
    /// It then compares this step's trigger pairs with the last step's to send the enter, stay and
    /// exit messages.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }

        public Transform transform
        {
            // This is always the collider's transform, where Unity returns the transform of the
            // hit's rigidbody when there is one.
            get { return collider == null ? null : collider.transform; }
        }

        public Rigidbody rigidbody
        {
            get { return collider == null ? null : collider.attachedRigidbody; }
        }
    }

    public class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        // Trigger pairs overlapping after the last step.
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // Hooks the step into the frame loop; safe to call again (Engine.Reset clears the hook).
        internal static void Hook()
        {
            Engine.FixedStep -= Step;
            Engine.FixedStep += Step;
        }

        private static List<Collider> LiveColliders()
        {
            List<Collider> result = new List<Collider>();
            foreach (GameObject g in Engine.AllObjects)
            {
                if (!g.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in g.components)
                {
                    if (c is Collider col && col.IsLive)
                    {
                        result.Add(col);
                    }
                }
            }
            return result;
        }

        private static bool InMask(Collider c, int layerMask)
        {
            return (layerMask & (1 << c.gameObject.layer)) != 0;
        }

        // Every hit along the ray, nearest first; a ray that starts inside a shape does not hit it.
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
            {
                return hits;
            }
            foreach (Collider c in LiveColliders())
            {
                if (InMask(c, layerMask) && c.Intersect(origin, dir, out float distance, out Vector3 normal) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { point = origin + dir * distance, normal = normal, distance = distance, collider = c });
                }
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, maxDistance, layerMask).Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            // Hits come sorted nearest first and are cut to the array's length from the near end,
            // whereas Unity leaves the order of results undefined.
            List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask);
            int count = Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, count);
            return count;
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers)
        {
            int count = 0;
            foreach (Collider c in LiveColliders())
            {
                if (count < results.Length && InMask(c, layerMask) && c.OverlapsSphere(position, radius))
                {
                    results[count++] = c;
                }
            }
            return count;
        }

        /// <summary>
        /// Solid overlaps only push a body out and remove its speed into the surface, and no
        /// OnCollisionEnter, OnCollisionStay or OnCollisionExit is sent, unlike Unity.
        /// </summary>
        private static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<Collider> colliders = LiveColliders();
            Dictionary<Collider, Rigidbody> bodyOf = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            List<Rigidbody> bodies = Engine.AllObjects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Rigidbody>()).Where(b => !b.destroyed && !b.isKinematic).ToList();

            foreach (Rigidbody body in bodies)
            {
                Vector3 v = body.velocity;
                if (body.useGravity)
                {
                    v += gravity * dt;
                }
                v *= Math.Max(0f, 1f - body.drag * dt);
                body.velocity = v;
                body.position += v * dt;
                foreach (Collider mine in colliders.Where(c => bodyOf[c] == body && !c.isTrigger))
                {
                    foreach (Collider solid in colliders.Where(c => !c.isTrigger && bodyOf[c] != body))
                    {
                        Vector3 push = mine.Penetration(solid);
                        if (push == Vector3.zero)
                        {
                            continue;
                        }
                        body.position += push;
                        // the speed into the surface is lost
                        Vector3 n = push.normalized;
                        float into = Vector3.Dot(body.velocity, n);
                        if (into < 0f)
                        {
                            body.velocity -= n * into;
                        }
                    }
                }
            }

            // trigger pairs: one side a trigger, at least one side on a body, not both on the same body
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = bodyOf[a], rb = bodyOf[b];
                    if ((a.isTrigger || b.isTrigger) && (ra != null || rb != null) && ra != rb && a.Overlaps(b))
                    {
                        now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                    }
                }
            }
            HashSet<Collider> live = new HashSet<Collider>(colliders);
            HashSet<(Collider, Collider)> before = touching;
            touching = now;
            foreach ((Collider, Collider) pair in now)
            {
                Notify(pair, before.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            }
            foreach ((Collider, Collider) pair in before)
            {
                if (!now.Contains(pair) && live.Contains(pair.Item1) && live.Contains(pair.Item2))
                {
                    Notify(pair, "OnTriggerExit");
                }
            }
        }

        // Each side hears of the other, on the collider's object and on its body's object.
        private static void Notify((Collider, Collider) pair, string message)
        {
            Tell(pair.Item1, pair.Item2, message);
            Tell(pair.Item2, pair.Item1, message);
        }

        private static void Tell(Collider self, Collider other, string message)
        {
            if (self == null || other == null)
            {
                return;
            }
            self.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
