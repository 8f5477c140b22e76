// Stand-in for Unity's ParticleSystem: play state (Play/Stop with children, Clear) and the trails module; no
// particles are simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>How Stop ends a particle system.</summary>
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    /// <summary>A particle system's play state.</summary>
    public partial class ParticleSystem : Component
    {
        private bool trailsEnabled;

        /// <summary>Plays as soon as it is created, as a particle system with Play On Awake does.</summary>
        public bool isPlaying { get; private set; } = true;

        public TrailModule trails => new TrailModule(this);

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) ps.isPlaying = true;
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) ps.isPlaying = false;
        }

        /// <summary>Removes the particles alive now; the stand-in simulates none, so there are none to remove.</summary>
        public void Clear(bool withChildren = true)
        {
        }

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        /// <summary>The trails module: whether particles leave trails.</summary>
        public struct TrailModule
        {
            private readonly ParticleSystem system;

            internal TrailModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.trailsEnabled; }
                set { system.trailsEnabled = value; }
            }
        }
    }
}
