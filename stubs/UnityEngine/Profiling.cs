// Stand-in for Unity's UnityEngine.Profiling CustomSampler: a named sampler (there is no profiler to report to).
namespace UnityEngine.Profiling
{
    /// <summary>A named profiler sample.</summary>
    public partial class CustomSampler
    {
        private CustomSampler(string name)
        {
            this.name = name;
        }

        public string name { get; }

        /// <summary>A sampler of that name.</summary>
        public static CustomSampler Create(string name, bool collectGpuData = false) => new CustomSampler(name);
    }
}
