// Stand-in for Unity's Time: frame time advanced by EngineHost.Step; realtimeSinceStartup is the real clock.
using System.Diagnostics;

namespace UnityEngine
{
    /// <summary>Frame timing (stand-in for UnityEngine.Time); advanced by <see cref="EngineHost.Step"/>.</summary>
    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static float frameTime;
        private static float frameDelta;
        private static float fixedTimeValue;
        private static bool inFixedStep;

        /// <summary>Time at the start of this frame (fixedTime inside FixedUpdate).</summary>
        public static float time => inFixedStep ? fixedTimeValue : frameTime;

        /// <summary>Seconds since the last frame (fixedDeltaTime inside FixedUpdate).</summary>
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;

        public static float unscaledTime { get; private set; }

        public static float fixedDeltaTime => 0.02f;

        public static int frameCount { get; private set; }

        /// <summary>Real seconds since the stand-in started (a wall clock, as in Unity).</summary>
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;

        internal static void BeginFrame(float delta)
        {
            frameCount++;
            unscaledTime += delta;
            frameDelta = delta;
            frameTime += frameDelta;
        }

        /// <summary>Enters the next FixedUpdate step if the frame's time reaches it.</summary>
        internal static bool NextFixedStep()
        {
            if (fixedTimeValue + fixedDeltaTime > frameTime + 1E-5f) return false;
            fixedTimeValue += fixedDeltaTime;
            inFixedStep = true;
            return true;
        }

        internal static void EndFixedSteps() => inFixedStep = false;

        internal static void ResetTime()
        {
            frameTime = 0f;
            frameDelta = 0f;
            fixedTimeValue = 0f;
            inFixedStep = false;
            unscaledTime = 0f;
            frameCount = 0;
        }
    }
}
