// Stand-in for Unity's Plane: a plane given by normal and distance (points p with Dot(normal, p) + distance == 0).
using System;

namespace UnityEngine
{
    /// <summary>A plane in 3D space (stand-in for UnityEngine.Plane).</summary>
    [Serializable]
    public struct Plane
    {
        private Vector3 normal;
        private float distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        /// <summary>Signed distance: positive on the side the normal points to.</summary>
        public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(normal, point) + distance;
    }
}
