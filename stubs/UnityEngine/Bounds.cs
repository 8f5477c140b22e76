// Stand-in for Unity's Bounds: an axis-aligned bounding box.
using System;

namespace UnityEngine
{
    /// <summary>An axis-aligned box given by center and extents (stand-in for UnityEngine.Bounds).</summary>
    [Serializable]
    public struct Bounds
    {
        private Vector3 center;
        private Vector3 extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 size => extents * 2f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        private void SetMinMax(Vector3 min, Vector3 max)
        {
            extents = (max - min) * 0.5f;
            center = min + extents;
        }

        public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));

        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.min);
            Encapsulate(bounds.max);
        }

        /// <summary>Grows the size by <paramref name="amount"/> along each axis (each side by half).</summary>
        public void Expand(float amount) => extents += new Vector3(amount, amount, amount) * 0.5f;

        public bool Intersects(Bounds bounds)
        {
            Vector3 aMin = min, aMax = max, bMin = bounds.min, bMax = bounds.max;
            return aMin.x <= bMax.x && aMax.x >= bMin.x && aMin.y <= bMax.y && aMax.y >= bMin.y && aMin.z <= bMax.z && aMax.z >= bMin.z;
        }

        /// <summary>The box for logs: its center and size.</summary>
        public override string ToString() => "center " + center + ", size " + size;
    }
}
