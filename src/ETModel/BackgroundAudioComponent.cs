/*
 * Plays background audio through its own AudioSource on a separate GameObject that Awake creates.
 * Nothing plays until StartPlay is called, because Start sets the stop flag. In loop mode the
 * first clip repeats on the source. Otherwise Play picks a clip and records in playTime when the
 * clip should end plus a random pause, and FixedUpdate calls StartPlay again once Time.time passes
 * that moment.
 */
using System;
using UnityEngine;

namespace ETModel
{
    public class BackgroundAudioComponent: MonoBehaviour, IFixedUpdate
    {
        public string objectName = "BackgroundAudioSource";
        public AudioClip sunod;
        public AudioClip sunod2;
        public bool loop;
        public int loopWaitTimeBegin;
        public int loopWaitTimeEnd;

        private GameObject audioGameObject;
        private AudioSource audioSource;
        private float playTime;
        private bool stop;
        /// <summary>
        /// Shared by every instance and reseeded from the clock's millisecond each time any
        /// instance runs Awake.
        /// </summary>
        private static System.Random random;

        public void Awake()
        {
            random = new System.Random(DateTime.Now.Millisecond);
            this.audioGameObject = new GameObject(this.objectName);
            this.audioSource = this.audioGameObject.AddComponent<AudioSource>();
            this.audioSource.clip = null;
            this.audioSource.loop = false;
            this.audioSource.playOnAwake = false;
            this.playTime = 0f;
        }

        public void Start()
        {
            this.stop = true;
        }

        public void StartPlay()
        {
            this.stop = false;
            if (this.sunod == null)
            {
                return;
            }

            // Looping hands repetition to the AudioSource itself, which is why FixedUpdate ignores
            // looping components.
            if (loop)
            {
                LoopPlay();
                return;
            }
            
            Play();
        }

        public void StopPlay()
        {
            this.stop = true;
        }

        public void SetVolume(float val)
        {
            this.audioSource.volume = val;
        }

        public void FixedUpdate()
        {
            if (this.stop || this.loop)
            {
                return;
            }

            // When sunod is null, StartPlay returns without moving playTime, so this check keeps
            // passing and StartPlay runs on every fixed step.
            if (this.playTime < Time.time)
            {
                this.StartPlay();
            }
        }

        private void LoopPlay()
        {
            this.audioSource.clip = this.sunod;
            this.audioSource.loop = true;
            this.audioSource.Play();
        }

        private void Play()
        {
            if (sunod != null && sunod2 != null)
            {
                // Next(0, 2) returns 0 or 1, so each clip is picked about half the time.
                if (random.Next(0, 2) == 1)
                {
                    // The pause is in milliseconds and Next excludes its upper bound: a 3-second
                    // clip at Time.time 10 with a 2000 ms draw gives playTime 15. Next throws if
                    // loopWaitTimeBegin exceeds loopWaitTimeEnd.
                    this.playTime = this.sunod.length + Time.time + random.Next(loopWaitTimeBegin, loopWaitTimeEnd) * 0.001f;
                    this.audioSource.PlayOneShot(this.sunod);
                }
                else
                {
                    this.playTime = this.sunod2.length + Time.time + random.Next(loopWaitTimeBegin, loopWaitTimeEnd) * 0.001f;
                    this.audioSource.PlayOneShot(this.sunod2);
                }
            }
            else if (sunod != null)
            {
                this.playTime = this.sunod.length + Time.time + random.Next(loopWaitTimeBegin, loopWaitTimeEnd) * 0.001f;
                this.audioSource.PlayOneShot(this.sunod);
            }
        }
    }
}
