// Stand-in for Unity's Ray: an origin and a normalized direction.
using System;

namespace UnityEngine
{
    /// <summary>A ray (stand-in for UnityEngine.Ray).</summary>
    [Serializable]
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

        public Vector3 origin { get; }
        public Vector3 direction { get; }
    }
}
