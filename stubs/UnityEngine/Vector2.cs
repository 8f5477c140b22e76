// Stand-in for Unity's Vector2: a real 2D vector value type.
using System;

namespace UnityEngine
{
    // Callers compare with == and != only, so Equals and GetHashCode keep their defaults.
#pragma warning disable CS0660, CS0661
    /// <summary>A 2D vector or point (stand-in for UnityEngine.Vector2).</summary>
    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0f, 0f);
        public static Vector2 one => new Vector2(1f, 1f);

        public float magnitude => (float)Math.Sqrt(x * x + y * y);

        /// <summary>This vector scaled to length 1; a (near) zero vector gives zero.</summary>
        public Vector2 normalized
        {
            get
            {
                float length = magnitude;
                return length > 1E-05f ? new Vector2(x / length, y / length) : zero;
            }
        }

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

        /// <summary>Equal when the two points lie within 1e-5 of each other.</summary>
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1E-05f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    }
}
