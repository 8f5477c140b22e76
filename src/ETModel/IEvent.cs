namespace ETModel
{
    /// <summary>
    /// A handler Game.System.Run calls with the run's arguments, boxed.
    /// </summary>
    public interface IEvent
    {
        void Handle();
        void Handle(object a);
        void Handle(object a, object b);
        void Handle(object a, object b, object c);
    }
}
