namespace ETModel
{
    /// <summary>
    /// Called by Game.System.FixedUpdate each physics step until the component is disposed.
    /// </summary>
    public interface IFixedUpdate
    {
        void FixedUpdate();
    }
}
