// Stand-in for Unity's Mathf: float math helpers.
using System;

namespace UnityEngine
{
    /// <summary>Float math helpers (stand-in for UnityEngine.Mathf).</summary>
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float NegativeInfinity = float.NegativeInfinity;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 1f / Deg2Rad;

        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Tan(float f) => (float)Math.Tan(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static int Abs(int value) => Math.Abs(value);

        public static int Min(int a, int b) => a < b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;

        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);

        public static float Clamp(float value, float min, float max) => value < min ? min : (value > max ? max : value);
        public static float Clamp01(float value) => value < 0f ? 0f : (value > 1f ? 1f : value);

        /// <summary>Whether a and b differ by at most a millionth of the larger of them (or of 1).</summary>
        public static bool Approximately(float a, float b) =>
            Math.Abs(a - b) <= 1E-06f * Math.Max(1f, Math.Max(Math.Abs(a), Math.Abs(b)));
    }
}
