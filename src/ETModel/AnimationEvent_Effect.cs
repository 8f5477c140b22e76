namespace ETModel
{
    /// <summary>
    /// What MonoAnimatorProxy calls for an effect event of an animation clip.
    /// </summary>
    public delegate void AnimationEvent_Effect();
}
