// Stand-in for Unity's Physics queries and trigger messages: rays are tested against the world bounds of every
// enabled collider on an active object (honouring layer masks and triggers), nearest hit first; trigger
// contacts (a trigger collider's bounds overlapping another collider's) send OnTriggerEnter/Stay/Exit once a frame.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Whether a query reports trigger colliders.</summary>
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    /// <summary>Where a ray hit a collider.</summary>
    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        public Collider collider { get; internal set; }

        public Transform transform => collider != null ? collider.transform : null;
    }

    /// <summary>Physics queries.</summary>
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static Physics()
        {
            EngineHost.FrameUpdated += StepTriggers;
            EngineHost.Resetting += () => contacts = new HashSet<(Collider, Collider)>();
        }

        /// <summary>Whether transform changes reach physics at once; the stand-in always reads live transforms.</summary>
        public static bool autoSyncTransforms { get; set; }

        public static bool queriesHitTriggers { get; set; } = true;

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        /// <summary>Writes up to results.Length hits (nearest first) and returns how many were written.</summary>
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            int n = System.Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        /// <summary>Makes sure trigger stepping is hooked to the frame (colliders call it when attached).</summary>
        internal static void Track()
        {
        }

        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude == 0f) return hits;
            Vector3 dir = direction.normalized;
            bool hitTriggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (c.isTrigger && !hitTriggers) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float distance;
                Vector3 normal;
                if (HitBox(c.bounds, origin, dir, out distance, out normal) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { point = origin + dir * distance, normal = normal, distance = distance, collider = c });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        /// <summary>Slab test where the ray enters the box from outside; a ray starting inside reports no hit, as in Unity.</summary>
        private static bool HitBox(Bounds box, Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axisIn = -1;
            Vector3 min = box.min, max = box.max;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = origin[axis], d = dir[axis];
                if (d == 0f)
                {
                    if (o < min[axis] || o > max[axis]) return false;
                    continue;
                }
                float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tMin)
                {
                    tMin = t1;
                    axisIn = axis;
                }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            if (axisIn < 0 || tMin < 0f) return false;
            distance = tMin;
            normal[axisIn] = dir[axisIn] > 0f ? -1f : 1f;
            return true;
        }

        /// <summary>Sends trigger messages for this frame's contacts between a trigger and any other collider.</summary>
        private static void StepTriggers()
        {
            Collider[] all = Object.FindObjectsOfType<Collider>();
            HashSet<(Collider, Collider)> current = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!a.enabled || !b.enabled || (!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject) continue;
                    if (!a.bounds.Intersects(b.bounds)) continue;
                    current.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            }
            foreach ((Collider a, Collider b) in current)
            {
                Send(a, b, contacts.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter");
            }
            foreach ((Collider a, Collider b) in contacts)
            {
                if (!current.Contains((a, b)) && a != null && b != null) Send(a, b, "OnTriggerExit");
            }
            contacts = current;
        }

        private static void Send(Collider a, Collider b, string message)
        {
            if (a != null && b != null) a.gameObject.SendMessageToBehaviours(message, b);
            if (a != null && b != null) b.gameObject.SendMessageToBehaviours(message, a);
        }
    }
}
