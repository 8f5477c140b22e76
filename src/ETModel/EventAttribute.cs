using System;

namespace ETModel
{
    /// <summary>
    /// Marks an IEvent class as a handler of the event id Type; Game.System.AddTypes creates one
    /// instance of it for each id.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class EventAttribute: Attribute
    {
        public string Type { get; private set; }

        public EventAttribute(string type)
        {
            this.Type = type;
        }
    }
}
