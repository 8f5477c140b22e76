using System.Threading;

namespace ETModel
{
    /// <summary>
    /// A framework object with a process-unique Id (never 0) and the Component it belongs to.
    /// ObjectFactory and Entity.AddComponent set Parent, call Awake and register the per-frame
    /// interfaces with Game.System, which stops calling them once the component is disposed.
    /// </summary>
    public abstract class Component: Object
    {
        private static long lastId;

        public long Id { get; private set; }

        public Component Parent { get; set; }

        protected Component()
        {
            this.Id = Interlocked.Increment(ref lastId);
        }

        /// <summary>
        /// Null when there is no parent or it is not a T.
        /// </summary>
        public T GetParent<T>() where T : Component
        {
            return this.Parent as T;
        }
    }
}
