// Stand-in for Unity's colliders (BoxCollider, MeshCollider, CharacterController): each is a box in its own
// space whose world bounds follow the transform; Physics tests rays and triggers against those bounds.
namespace UnityEngine
{
    /// <summary>Base of colliders: trigger flag and world bounds.</summary>
    public partial class Collider : Component
    {
        public bool isTrigger { get; set; }

        /// <summary>World-space axis-aligned bounds of the collider's shape.</summary>
        public Bounds bounds => BoundsUtil.ToWorld(transform, LocalBounds());

        /// <summary>The shape's box in the collider's own space.</summary>
        internal virtual Bounds LocalBounds() => new Bounds(Vector3.zero, Vector3.zero);

        protected internal override void OnAttached() => Physics.Track();
    }

    /// <summary>A box collider of <see cref="size"/> around its object's origin.</summary>
    public partial class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBounds() => new Bounds(Vector3.zero, size);
    }

    /// <summary>A collider shaped as a mesh (its bounds are those of the MeshFilter's mesh).</summary>
    public partial class MeshCollider : Collider
    {
        internal override Bounds LocalBounds()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            Mesh mesh = filter != null ? filter.sharedMesh : null;
            return mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
        }
    }

    /// <summary>A capsule that moves a character; SimpleMove moves it along the ground plane (no gravity is simulated).</summary>
    public partial class CharacterController : Collider
    {
        /// <summary>
        /// Moves at <paramref name="speed"/> units per second for this frame; the y part is ignored. Returns whether
        /// the character is grounded: always, as the stand-in keeps it on its plane.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            transform.position += new Vector3(speed.x, 0f, speed.z) * Time.deltaTime;
            return true;
        }

        /// <summary>The box around the capsule: 1 wide and deep, 2 high, centred on the object.</summary>
        internal override Bounds LocalBounds() => new Bounds(Vector3.zero, new Vector3(1f, 2f, 1f));
    }
}
