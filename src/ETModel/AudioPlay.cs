/*
 * Restarts a clip on its GameObject's AudioSource at fixed intervals, reusing the existing source
 * or adding one. While the source is playing, frame time accumulates. When it passes waitTime, the
 * clip restarts from the start. With waitTime 10, a 12-second clip restarts at about 10 seconds.
 */
using UnityEngine;

namespace ETModel
{
    public class AudioPlay : MonoBehaviour
    {
        AudioSource audioSource;
        public AudioClip clip;
        float curTime;
        public float waitTime = 10f;
        void Awake()
        {
            audioSource = GetComponent<AudioSource>();
            if (audioSource == null)
                audioSource = this.gameObject.AddComponent<AudioSource>();
            audioSource.clip = clip;
            audioSource.loop = false;
        }
        void Update()
        {
            // The timer only advances during playback, so playback must first be started
            // elsewhere.
            if (!audioSource.isPlaying) return;
            curTime += Time.deltaTime;
            if (curTime > waitTime)
            {
                curTime = 0;
                audioSource.Play();
            }
        }
    }
}
