// Stand-in for Unity's Renderer family (MeshRenderer, SkinnedMeshRenderer, ParticleSystemRenderer, TrailRenderer,
// LineRenderer): material slots with Unity's instance-on-access rule for .material/.materials, enabled state,
// world bounds, sorting order and property blocks. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of every renderer: its material slots and drawing state.</summary>
    public partial class Renderer : Component
    {
        private Material[] slots = new Material[0];
        private HashSet<Material> ownInstances = new HashSet<Material>();
        private Dictionary<string, object> propertyBlock = new Dictionary<string, object>();

        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        /// <summary>A copy of the slot array; assigning replaces every slot.</summary>
        public Material[] sharedMaterials
        {
            get { return (Material[])slots.Clone(); }
            set { slots = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>
        /// The first slot's material, first replaced by this renderer's own copy (named "... (Instance)") unless
        /// it already is one, so changes to it touch no other renderer.
        /// </summary>
        public Material material => slots.Length > 0 ? OwnInstance(0) : null;

        /// <summary>Every slot, each replaced by this renderer's own copy as for <see cref="material"/>.</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < slots.Length; i++) OwnInstance(i);
                return (Material[])slots.Clone();
            }
        }

        /// <summary>World-space axis-aligned bounds of what the renderer draws.</summary>
        public Bounds bounds => BoundsUtil.ToWorld(transform, LocalBounds());

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.Values = new Dictionary<string, object>(propertyBlock);
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            propertyBlock = properties == null ? new Dictionary<string, object>() : new Dictionary<string, object>(properties.Values);
        }

        /// <summary>Local-space bounds: a zero-size box at the pivot unless a subclass draws a mesh.</summary>
        internal virtual Bounds LocalBounds() => new Bounds(Vector3.zero, Vector3.zero);

        protected internal override void OnCloned(Component original)
        {
            // The copy shares the original's materials, instances included, but owns none of them.
            ownInstances = new HashSet<Material>();
            propertyBlock = new Dictionary<string, object>(((Renderer)original).propertyBlock);
        }

        private Material OwnInstance(int index)
        {
            Material shared = slots[index];
            if (shared == null || ownInstances.Contains(shared)) return shared;
            Material copy = new Material(shared) { name = shared.name + " (Instance)" };
            ownInstances.Add(copy);
            slots[index] = copy;
            return copy;
        }
    }

    /// <summary>Draws the mesh of the MeshFilter beside it.</summary>
    public partial class MeshRenderer : Renderer
    {
        internal override Bounds LocalBounds()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            return filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
        }
    }

    /// <summary>Draws a skinned mesh.</summary>
    public partial class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }

        internal override Bounds LocalBounds() => sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
    }

    /// <summary>How particles are drawn (only the mode a particle renderer starts in).</summary>
    public enum ParticleSystemRenderMode
    {
        Billboard = 0
    }

    /// <summary>Which way particles face (only the alignment a particle renderer starts in).</summary>
    public enum ParticleSystemRenderSpace
    {
        View = 0
    }

    /// <summary>Draws a ParticleSystem's particles; its trails use <see cref="trailMaterial"/>.</summary>
    public partial class ParticleSystemRenderer : Renderer
    {
        public Material trailMaterial { get; set; }

        public ParticleSystemRenderMode renderMode { get; } = ParticleSystemRenderMode.Billboard;

        public ParticleSystemRenderSpace alignment { get; } = ParticleSystemRenderSpace.View;

        public float lengthScale { get; } = 2f;

        public float velocityScale { get; }

        public float minParticleSize { get; }

        public float maxParticleSize { get; } = 0.5f;

        public Mesh mesh { get; }
    }

    /// <summary>Draws a trail behind a moving object.</summary>
    public partial class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;

        public bool emitting { get; set; } = true;

        /// <summary>Removes the trail drawn so far; the stand-in keeps no trail points, so there is nothing to drop.</summary>
        public void Clear()
        {
        }
    }

    /// <summary>Draws a polyline through its positions.</summary>
    public partial class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[2];

        public int positionCount => positions.Length;

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    /// <summary>World-space bounds of a local box (stand-in internal helper).</summary>
    internal static class BoundsUtil
    {
        /// <summary>The axis-aligned box around the 8 corners of <paramref name="local"/> placed by the transform.</summary>
        internal static Bounds ToWorld(Transform t, Bounds local)
        {
            if (t == null) return local;
            Vector3 min = local.min, max = local.max;
            Bounds result = new Bounds(t.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                result.Encapsulate(t.TransformPoint(corner));
            }
            return result;
        }
    }
}
