// Stand-in for Unity's UnityEngine.Rendering types the scripts use: blend and cull enums, the render pipeline
// asset and GraphicsSettings; plus URP's pipeline asset (UnityEngine.Rendering.Universal) with its render scale.
namespace UnityEngine.Rendering
{
    /// <summary>The blend factors the scripts name (values as stored in material floats such as _SrcBlend).</summary>
    public enum BlendMode
    {
        Zero = 0,
        One = 1,
        DstColor = 2,
        SrcAlpha = 5,
        OneMinusSrcAlpha = 10
    }

    /// <summary>Face culling: only the mode the scripts set.</summary>
    public enum CullMode
    {
        Off = 0
    }

    /// <summary>Base of render pipeline assets.</summary>
    public abstract partial class RenderPipelineAsset : Object
    {
    }

    /// <summary>Project-wide graphics settings: the default render pipeline.</summary>
    public static class GraphicsSettings
    {
        /// <summary>The project's pipeline; this stand-in's project renders with URP.</summary>
        private static readonly RenderPipelineAsset defaultPipeline =
            new Universal.UniversalRenderPipelineAsset { name = "UniversalRenderPipelineAsset" };

        /// <summary>The pipeline in use: the active quality level's, else the default.</summary>
        public static RenderPipelineAsset currentRenderPipeline => QualitySettings.renderPipeline ?? defaultPipeline;
    }
}

namespace UnityEngine.Rendering.Universal
{
    /// <summary>URP's pipeline asset: the render scale applied to every camera drawing through it.</summary>
    public partial class UniversalRenderPipelineAsset : RenderPipelineAsset
    {
        /// <summary>Keeps what it is given; callers keep it in range themselves.</summary>
        public float renderScale { get; set; } = 1f;
    }
}
