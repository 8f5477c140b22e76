namespace ETModel
{
    /// <summary>
    /// What MonoAnimatorProxy calls for a sound event of an animation clip.
    /// </summary>
    public delegate void AnimationEvent_Sound();
}
