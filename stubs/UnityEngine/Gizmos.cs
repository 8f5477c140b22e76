// Stand-in for Unity's Gizmos: editor scene-view drawing; the colour is kept and nothing is drawn.
namespace UnityEngine
{
    /// <summary>Scene-view debug drawing (draws nothing here).</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
