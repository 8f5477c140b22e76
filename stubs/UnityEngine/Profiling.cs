// Stand-in for Unity's UnityEngine.Profiling CustomSampler: a sampler that keeps nothing (there is no profiler to report to).
namespace UnityEngine.Profiling
{
    /// <summary>A profiler sample.</summary>
    public partial class CustomSampler
    {
        private CustomSampler() { }

        /// <summary>A sampler for that name.</summary>
        public static CustomSampler Create(string name, bool collectGpuData) => new CustomSampler();
    }
}
