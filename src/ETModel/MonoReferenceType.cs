namespace ETModel
{
    /// <summary>
    /// What a MonoReferenceData entry holds, one value for each MonoReference getter.
    /// </summary>
    public enum MonoReferenceType
    {
        GameObject = 0,
        Text = 1,
        AudioClip = 2,
    }
}
