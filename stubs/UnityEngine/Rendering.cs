// Stand-in for Unity's UnityEngine.Rendering types the scripts use: blend and cull enums, the render pipeline
// asset and GraphicsSettings; plus URP's pipeline asset (UnityEngine.Rendering.Universal) with its render scale.
namespace UnityEngine.Rendering
{
    /// <summary>Blend factors (values as Unity's, stored in material floats such as _SrcBlend).</summary>
    public enum BlendMode
    {
        Zero = 0,
        One = 1,
        DstColor = 2,
        SrcColor = 3,
        OneMinusDstColor = 4,
        SrcAlpha = 5,
        OneMinusSrcColor = 6,
        DstAlpha = 7,
        OneMinusDstAlpha = 8,
        SrcAlphaSaturate = 9,
        OneMinusSrcAlpha = 10
    }

    /// <summary>Face culling modes (values as Unity's).</summary>
    public enum CullMode
    {
        Off = 0,
        Front = 1,
        Back = 2
    }

    /// <summary>Base of render pipeline assets.</summary>
    public abstract partial class RenderPipelineAsset : Object
    {
    }

    /// <summary>Project-wide graphics settings: the default render pipeline.</summary>
    public static class GraphicsSettings
    {
        /// <summary>The project's pipeline; this stand-in's project renders with URP.</summary>
        public static RenderPipelineAsset defaultRenderPipeline { get; set; } =
            new Universal.UniversalRenderPipelineAsset { name = "UniversalRenderPipelineAsset" };

        /// <summary>The pipeline in use: the active quality level's, else the default.</summary>
        public static RenderPipelineAsset currentRenderPipeline => QualitySettings.renderPipeline ?? defaultRenderPipeline;
    }
}

namespace UnityEngine.Rendering.Universal
{
    /// <summary>URP's pipeline asset: the render scale applied to every camera drawing through it.</summary>
    public partial class UniversalRenderPipelineAsset : RenderPipelineAsset
    {
        private float scale = 1f;

        public float renderScale
        {
            get { return scale; }
            set { scale = Mathf.Clamp(value, 0.1f, 2f); }
        }
    }
}
