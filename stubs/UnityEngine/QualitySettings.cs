// Stand-in for Unity's QualitySettings: quality levels, vSync and each level's render pipeline kept as state.
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>
    /// Quality levels (stand-in for UnityEngine.QualitySettings): the three levels of a URP project,
    /// "Performant", "Balanced", "High Fidelity"; the current one starts at the highest.
    /// </summary>
    public static class QualitySettings
    {
        private static readonly string[] levelNames = { "Performant", "Balanced", "High Fidelity" };
        private static readonly RenderPipelineAsset[] levelPipelines = new RenderPipelineAsset[3];
        private static int level = 2;

        public static string[] names => (string[])levelNames.Clone();

        public static int vSyncCount { get; set; } = 1;

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;

        /// <summary>The current level's pipeline asset (null: the one in GraphicsSettings applies).</summary>
        public static RenderPipelineAsset renderPipeline
        {
            get { return levelPipelines[level]; }
            set { levelPipelines[level] = value; }
        }
    }
}
