// Stand-in for Unity's Space enum: the coordinate space of Transform.Rotate.
namespace UnityEngine
{
    /// <summary>Coordinate space for Transform.Rotate (stand-in for UnityEngine.Space); world axes or the transform's own.</summary>
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
