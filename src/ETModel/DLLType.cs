namespace ETModel
{
    /// <summary>
    /// The assembly slot Game.System.AddTypes fills; adding again to the same slot replaces it.
    /// </summary>
    public enum DLLType
    {
        Model,
    }
}
