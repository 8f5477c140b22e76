// Stand-in for Unity's Input: buttons pressed this frame and axis values, set by the host or a test (no devices
// are read), the pointer position and the fingers on the screen.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Input state as the scripts read it; the host sets it (stand-in members say so).</summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<int> buttonsDown = new HashSet<int>();
        private static int buttonsDownFrame = -1;
        private static Vector3 pointer;
        private static readonly List<Touch> touches = new List<Touch>();

        static Input()
        {
            EngineHost.Resetting += () =>
            {
                axes.Clear();
                buttonsDown.Clear();
                pointer = Vector3.zero;
                touches.Clear();
            };
        }

        /// <summary>The pointer's screen position last set with <see cref="SetMousePosition"/> (zero when never set).</summary>
        public static Vector3 mousePosition => pointer;

        /// <summary>How many fingers <see cref="SetTouches"/> last put on the screen.</summary>
        public static int touchCount => touches.Count;

        public static Touch GetTouch(int index) => touches[index];

        /// <summary>The axis value last set with <see cref="SetAxis"/> (0 when never set).</summary>
        public static float GetAxis(string axisName)
        {
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        /// <summary>True during the frame that <see cref="PressMouseButton"/> pressed the button for.</summary>
        public static bool GetMouseButtonDown(int button) => buttonsDownFrame == Time.frameCount && buttonsDown.Contains(button);

        /// <summary>Sets an axis value, e.g. "Horizontal" in -1..1 (stand-in host API).</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        /// <summary>Moves the pointer to a screen position (stand-in host API).</summary>
        public static void SetMousePosition(Vector3 position) => pointer = position;

        /// <summary>Puts these fingers on the screen in place of the last ones (stand-in host API).</summary>
        public static void SetTouches(params Touch[] fingers)
        {
            touches.Clear();
            touches.AddRange(fingers);
        }

        /// <summary>Presses a mouse button for the next frame the host steps (stand-in host API).</summary>
        public static void PressMouseButton(int button)
        {
            if (buttonsDownFrame != Time.frameCount + 1)
            {
                buttonsDown.Clear();
                buttonsDownFrame = Time.frameCount + 1;
            }
            buttonsDown.Add(button);
        }
    }

    /// <summary>One finger on the screen: its id and screen position.</summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
    }
}
