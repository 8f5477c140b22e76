namespace ETModel
{
    /// <summary>
    /// The type of Game.Scene, the root entity that holds the game's global components.
    /// </summary>
    public sealed class SceneEntity: Entity
    {
    }
}
