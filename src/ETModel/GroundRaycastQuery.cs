/*
 * Finds the height of the highest surface tagged Ground below a point on the XZ plane.
 * GroundRaycastSelect.Replay drives the search and asks a FillGroundSegment delegate for the hits
 * of each downward ray segment. GroundRaycastQuery supplies a delegate backed by
 * Physics.RaycastNonAlloc. The ray origin, the hit array and the sample array are all static and
 * reused, so calls must not overlap.
 */
using UnityEngine;

namespace ETModel
{
    public static class GroundRaycastQuery
    {
        static Vector3 origin;

        static readonly RaycastHit[] hits = new RaycastHit[GroundRaycastSelect.BufferSize];

        static readonly FillGroundSegment physicsFill = FillFromPhysics;

        public static bool TryGetGroundY(float x, float z, out float y)
        {
            return GroundRaycastSelect.Replay(x, z, physicsFill, out y);
        }

        static int FillFromPhysics(float x, float z, float originY, float remaining, GroundSample[] samples)
        {
            origin.x = x;
            origin.y = originY;
            origin.z = z;
            // The count can reach hits.Length, which is BufferSize, and Replay treats that value
            // as a sign that the buffer overflowed.
            int count = Physics.RaycastNonAlloc(origin, Vector3.down, hits, remaining);
            int n = Mathf.Min(count, samples.Length);

            for (int i = 0; i < n; i++)
            {
                RaycastHit hit = hits[i];
                Collider hitCollider = hit.collider;
                samples[i].PointY = hit.point.y;
                samples[i].HasCollider = hitCollider != null;
                samples[i].IsTrigger = hitCollider != null && hitCollider.isTrigger;
                samples[i].IsGround = hitCollider != null && hitCollider.CompareTag(GroundRaycastSelect.GroundTag);
            }

            // This returns the raw hit count, not the number of samples copied, so the caller can
            // detect a full buffer.
            return count;
        }
    }

    public struct GroundSample
    {
        public float PointY;
        public bool HasCollider;
        public bool IsTrigger;
        public bool IsGround;
    }

    public delegate int FillGroundSegment(float x, float z, float originY, float remaining, GroundSample[] samples);

    public static class GroundRaycastSelect
    {
        public const int BufferSize = 128;
        public const float OriginY = 100f;
        public const float RayDistance = 1000f;
        public const int MaxContinuations = 8;
        public const float RemainingEpsilon = 0.05f;
        public const float ContinuationPadding = 0.05f;
        public const string GroundTag = "Ground";

        /// <summary>
        /// Casts from y = 100 down for up to 1000 units in at most 8 segments and keeps the highest
        /// non-trigger Ground hit. It returns false with bestY 0 when no such hit exists.
        /// </summary>
        public static bool Replay(float x, float z, FillGroundSegment fill, out float bestY)
        {
            bestY = 0f;
            float rayOriginY = OriginY;
            float remaining = RayDistance;
            bool found = false;
            GroundSample[] samples = GroundRaycastSelect.samples;

            for (int seg = MaxContinuations; seg-- > 0 && remaining > RemainingEpsilon;)
            {
                int count = fill(x, z, rayOriginY, remaining, samples);
                float deepestDrop = 0f;
                int n = count > BufferSize ? BufferSize : count;
                for (int i = 0; i < n; i++)
                {
                    GroundSample sample = samples[i];
                    float dist = rayOriginY - sample.PointY;
                    // deepestDrop ends as the largest drop below this segment's origin.
                    if (dist > deepestDrop)
                    {
                        deepestDrop = dist;
                    }
                    if (sample.HasCollider && !sample.IsTrigger && sample.IsGround && (!found || sample.PointY > bestY))
                    {
                        bestY = sample.PointY;
                        found = true;
                    }
                }

                // A segment that returns fewer than BufferSize hits has seen everything along its
                // range, so no further segment is needed.
                if (found || count < BufferSize)
                {
                    break;
                }

                // The next segment starts just past the lowest hit. An origin of 100 with hits at
                // 90 and 40 gives an advance of 60.05, a new origin of 39.95 and 939.95 units
                // remaining.
                float advance = deepestDrop + ContinuationPadding;
                rayOriginY -= advance;
                remaining -= advance;
            }

            return found;
        }

        static readonly GroundSample[] samples = new GroundSample[BufferSize];
    }
}
