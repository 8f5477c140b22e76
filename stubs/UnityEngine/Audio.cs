// Stand-in for Unity's AudioClip and AudioSource: clips have a name and length; a source keeps its settings,
// plays by the clock (isPlaying until the clip's length has passed, unless looping) and records each play on it
// in PlayLog so a host can see what was played. No sound is made.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A sound asset: its name and length in seconds.</summary>
    public partial class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A clip named <paramref name="name"/> lasting <paramref name="length"/> seconds (a host's sound asset).</summary>
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
    }

    /// <summary>One play an AudioSource made (stand-in record).</summary>
    public struct AudioPlayRecord
    {
        public AudioClip Clip;
        public float VolumeScale;
    }

    /// <summary>Plays clips; keeps its settings and a record of what it played.</summary>
    public partial class AudioSource : Behaviour
    {
        private float startTime;
        private float playLength;
        private bool playing;

        /// <summary>Every play on this source in order (stand-in record).</summary>
        public List<AudioPlayRecord> PlayLog { get; private set; } = new List<AudioPlayRecord>();

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        /// <summary>True from a play until its clip's length (over pitch) has passed; always while looping.</summary>
        public bool isPlaying
        {
            get
            {
                if (!playing) return false;
                if (loop && clip != null) return true;
                return Time.time - startTime < playLength;
            }
        }

        public void Play()
        {
            if (clip == null) return;
            Start(clip);
            PlayLog.Add(new AudioPlayRecord { Clip = clip, VolumeScale = 1f });
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            if (!isPlaying || Time.time + clip.length / Pitch() > startTime + playLength) Start(clip);
            PlayLog.Add(new AudioPlayRecord { Clip = clip, VolumeScale = volumeScale });
        }

        public void Stop()
        {
            playing = false;
        }

        /// <summary>Plays a clip at a world point on a temporary source; nothing is kept of it.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }

        protected internal override void OnCloned(Component original)
        {
            PlayLog = new List<AudioPlayRecord>();
        }

        private void Start(AudioClip c)
        {
            startTime = Time.time;
            playLength = c.length / Pitch();
            playing = true;
        }

        private float Pitch() => pitch > 0f ? pitch : 1f;
    }
}
