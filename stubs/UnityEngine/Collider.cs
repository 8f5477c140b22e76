// Stand-in for Unity's colliders (BoxCollider, SphereCollider, CapsuleCollider, MeshCollider, CharacterController):
// each is a box in its own space whose world bounds follow the transform; Physics tests rays and triggers
// against those bounds.
namespace UnityEngine
{
    /// <summary>Base of colliders: enabled, trigger flag and world bounds.</summary>
    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        /// <summary>World-space axis-aligned bounds of the collider's shape.</summary>
        public Bounds bounds => BoundsUtil.ToWorld(transform, LocalBounds());

        /// <summary>The shape's box in the collider's own space.</summary>
        internal virtual Bounds LocalBounds() => new Bounds(Vector3.zero, Vector3.zero);

        protected internal override void OnAttached() => Physics.Track();
    }

    /// <summary>A box collider of <see cref="size"/> around <see cref="center"/>.</summary>
    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBounds() => new Bounds(center, size);
    }

    /// <summary>A sphere collider (its bounds are the box around the sphere).</summary>
    public partial class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public float radius { get; set; } = 0.5f;

        internal override Bounds LocalBounds() => new Bounds(center, Vector3.one * (radius * 2f));
    }

    /// <summary>A capsule collider along axis <see cref="direction"/> (0 x, 1 y, 2 z).</summary>
    public partial class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        public int direction { get; set; } = 1;

        internal override Bounds LocalBounds() => CapsuleBox(center, radius, height, direction);

        internal static Bounds CapsuleBox(Vector3 center, float radius, float height, int direction)
        {
            Vector3 size = Vector3.one * (radius * 2f);
            size[direction] = Mathf.Max(height, radius * 2f);
            return new Bounds(center, size);
        }
    }

    /// <summary>A collider shaped as a mesh (its bounds are the mesh's; the MeshFilter's mesh when none is set).</summary>
    public partial class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        internal override Bounds LocalBounds()
        {
            Mesh mesh = sharedMesh;
            if (mesh == null)
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                mesh = filter != null ? filter.sharedMesh : null;
            }
            return mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
        }
    }

    /// <summary>A capsule that moves a character; SimpleMove moves it along the ground plane (no gravity is simulated).</summary>
    public partial class CharacterController : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        /// <summary>
        /// Moves at <paramref name="speed"/> units per second for this frame; the y part is ignored. Returns whether
        /// the character is grounded: always, as the stand-in keeps it on its plane.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            transform.position += new Vector3(speed.x, 0f, speed.z) * Time.deltaTime;
            return true;
        }

        internal override Bounds LocalBounds() => CapsuleCollider.CapsuleBox(center, radius, height, 1);
    }
}
