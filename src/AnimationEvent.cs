/*
 * Forwards each PlaySound call to PlaySoundEventCall, doing nothing while no delegate is set.
 */
using System;
using UnityEngine;

public class AnimationEvent : MonoBehaviour
{
    public Action PlaySoundEventCall;
    void PlaySound()
    {
        PlaySoundEventCall?.Invoke();
    }
}
