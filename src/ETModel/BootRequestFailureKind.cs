namespace ETModel
{
    /// <summary>
    /// Result of a boot request: Success, or the kind of failure that picks the tip Init shows.
    /// </summary>
    public enum BootRequestFailureKind
    {
        Success,
        Unknown,
        Http,
        Network,
        Timeout,
        Parse,
        Md5,
        Download,
        Hotfix,
    }
}
