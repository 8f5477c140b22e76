namespace ETModel
{
    /// <summary>
    /// Where the boot is: Init moves it from Idle through the version check, compare, download and
    /// hot-fix load to Ready, or to Failed from any step.
    /// </summary>
    public enum BootStage
    {
        Idle,
        CheckingVersion,
        Comparing,
        Downloading,
        LoadingHotfix,
        Ready,
        Failed,
    }
}
