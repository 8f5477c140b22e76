// Stand-in for Unity's Mesh and MeshFilter: a named mesh with its local bounds; no vertex data is kept.
namespace UnityEngine
{
    /// <summary>A mesh asset: its name and local-space bounds (a unit cube unless set).</summary>
    public partial class Mesh : Object
    {
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
    }

    /// <summary>Holds the mesh a MeshRenderer draws.</summary>
    public partial class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
}
