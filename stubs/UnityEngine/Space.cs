// Stand-in for Unity's Space enum: the coordinate space of Transform.Rotate.
namespace UnityEngine
{
    /// <summary>Coordinate space for Transform.Rotate (stand-in for UnityEngine.Space); callers rotate in their own space.</summary>
    public enum Space
    {
        Self = 1
    }
}
