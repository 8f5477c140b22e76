// Stand-in for Unity's ParticleSystem: Play, Stop and Clear and the trails module; no particles are simulated.
namespace UnityEngine
{
    /// <summary>How Stop ends a particle system.</summary>
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0
    }

    /// <summary>A particle system; it keeps no play state, since nothing reads one.</summary>
    public partial class ParticleSystem : Component
    {
        private bool trailsEnabled;

        public TrailModule trails => new TrailModule(this);

        public void Play(bool withChildren)
        {
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
        }

        /// <summary>Removes the particles alive now; the stand-in simulates none, so there are none to remove.</summary>
        public void Clear(bool withChildren)
        {
        }

        /// <summary>The trails module: whether particles leave trails, kept on its particle system as a prefab sets it.</summary>
        public struct TrailModule
        {
            private readonly ParticleSystem system;

            internal TrailModule(ParticleSystem system) => this.system = system;

            public bool enabled
            {
                get { return system.trailsEnabled; }
                set { system.trailsEnabled = value; }
            }
        }
    }
}
