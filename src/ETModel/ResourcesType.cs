namespace ETModel
{
    /// <summary>
    /// Kind of resource asked of ResourcesComponent; None is the plain prefab load.
    /// </summary>
    public enum ResourcesType
    {
        None = 0,
    }
}
