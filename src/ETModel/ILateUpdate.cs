namespace ETModel
{
    /// <summary>
    /// Called by Game.System.LateUpdate once a frame, after every Update, until the component is
    /// disposed.
    /// </summary>
    public interface ILateUpdate
    {
        void LateUpdate();
    }
}
