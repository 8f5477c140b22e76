namespace ETModel
{
    /// <summary>
    /// GPU budget decision for a pooled effect. The two low-spec remote states are dropped back to
    /// Unknown when the effect is cleared or played again.
    /// </summary>
    public enum VfxGpuBudgetState
    {
        Unknown = 0,
        LowSpecRemote = 1,
        LowSpecRemoteHot = 2,
    }
}
