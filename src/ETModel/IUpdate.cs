namespace ETModel
{
    /// <summary>
    /// Called by Game.System.Update once a frame until the component is disposed.
    /// </summary>
    public interface IUpdate
    {
        void Update();
    }
}
