namespace ETModel
{
    /// <summary>
    /// The SDK a build targets, chosen on Init in the boot scene.
    /// </summary>
    public enum E_SDK
    {
    }
}
