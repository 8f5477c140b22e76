// Stand-in for Unity's Physics queries and trigger messages: rays are tested against the world bounds of every
// collider on an active object (honouring layer masks; triggers are hit too), nearest hit first; trigger
// contacts (a trigger collider's bounds overlapping another collider's) send OnTriggerEnter/Stay/Exit once a frame.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Where a ray hit a collider.</summary>
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }

        public float distance { get; internal set; }

        public Collider collider { get; internal set; }
    }

    /// <summary>Physics queries.</summary>
    public static class Physics
    {
        /// <summary>Every layer but 2, the built-in Ignore Raycast layer.</summary>
        private const int DefaultRaycastLayers = ~(1 << 2);

        private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static Physics()
        {
            EngineHost.FrameUpdated += StepTriggers;
            EngineHost.Resetting += () => contacts = new HashSet<(Collider, Collider)>();
        }

        /// <summary>Whether transform changes reach physics at once; the stand-in always reads live transforms, so it stores nothing.</summary>
        public static bool autoSyncTransforms { set { } }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return Cast(ray.origin, ray.direction, float.PositiveInfinity, DefaultRaycastLayers).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, maxDistance, layerMask).ToArray();
        }

        /// <summary>Writes up to results.Length hits (nearest first) and returns how many were written.</summary>
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance)
        {
            List<RaycastHit> hits = Cast(origin, direction, maxDistance, DefaultRaycastLayers);
            int n = System.Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        /// <summary>Makes sure trigger stepping is hooked to the frame (colliders call it when attached).</summary>
        internal static void Track()
        {
        }

        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude == 0f) return hits;
            Vector3 dir = direction.normalized;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float distance;
                if (HitBox(c.bounds, origin, dir, out distance) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { point = origin + dir * distance, distance = distance, collider = c });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        /// <summary>Slab test where the ray enters the box from outside; a ray starting inside reports no hit, as in Unity.</summary>
        private static bool HitBox(Bounds box, Vector3 origin, Vector3 dir, out float distance)
        {
            distance = 0f;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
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
                if (t1 > tMin) tMin = t1;
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            if (tMin < 0f) return false;
            distance = tMin;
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
                    if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject) continue;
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
