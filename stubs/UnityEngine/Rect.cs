// Stand-in for Unity's Rect: a 2D rectangle by position and size.
using System;

namespace UnityEngine
{
    /// <summary>A 2D rectangle (stand-in for UnityEngine.Rect).</summary>
    [Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }
}
