// Stand-in for Unity's Color: an RGBA colour with float components.
using System;

namespace UnityEngine
{
    /// <summary>An RGBA colour, components 0..1 (stand-in for UnityEngine.Color).</summary>
    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color clear => new Color(0f, 0f, 0f, 0f);
    }
}
