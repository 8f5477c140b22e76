using System;
using System.Collections.Generic;
using System.Reflection;

namespace ETModel
{
    /// <summary>
    /// The type of Game.System. It keeps the components created through ObjectFactory and
    /// Entity.AddComponent and calls their IUpdate, IFixedUpdate and ILateUpdate members each
    /// frame, as Init forwards the host's messages, skipping and dropping disposed ones. It also
    /// holds the event handlers found by AddTypes for Run.
    /// </summary>
    public class GameSystem
    {
        private readonly Dictionary<DLLType, Assembly> assemblies = new Dictionary<DLLType, Assembly>();

        private readonly Dictionary<string, List<IEvent>> allEvents = new Dictionary<string, List<IEvent>>();

        private readonly List<Object> updates = new List<Object>();

        private readonly List<Object> fixedUpdates = new List<Object>();

        private readonly List<Object> lateUpdates = new List<Object>();

        /// <summary>
        /// Rebuilds the handler table from every added assembly: one instance of each concrete
        /// IEvent class per [Event] id it carries.
        /// </summary>
        public void AddTypes(DLLType dllType, Assembly assembly)
        {
            this.assemblies[dllType] = assembly;
            this.allEvents.Clear();
            foreach (Assembly item in this.assemblies.Values)
            {
                foreach (Type type in item.GetTypes())
                {
                    if (type.IsAbstract)
                    {
                        continue;
                    }
                    object[] attrs = type.GetCustomAttributes(typeof(EventAttribute), false);
                    if (attrs.Length == 0)
                    {
                        continue;
                    }
                    IEvent handler = Activator.CreateInstance(type) as IEvent;
                    if (handler == null)
                    {
                        Log.Error($"{type.Name} has [Event] but is not an IEvent");
                        continue;
                    }
                    foreach (EventAttribute attr in attrs)
                    {
                        List<IEvent> list;
                        if (!this.allEvents.TryGetValue(attr.Type, out list))
                        {
                            list = new List<IEvent>();
                            this.allEvents.Add(attr.Type, list);
                        }
                        list.Add(handler);
                    }
                }
            }
        }

        /// <summary>
        /// An id with no handler does nothing. A handler that throws is logged and the rest still
        /// run.
        /// </summary>
        public void Run(string type)
        {
            foreach (IEvent handler in this.Handlers(type))
            {
                try
                {
                    handler.Handle();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                }
            }
        }

        public void Run<A>(string type, A a)
        {
            foreach (IEvent handler in this.Handlers(type))
            {
                try
                {
                    handler.Handle(a);
                }
                catch (Exception e)
                {
                    Log.Error(e);
                }
            }
        }

        public void Run<A, B>(string type, A a, B b)
        {
            foreach (IEvent handler in this.Handlers(type))
            {
                try
                {
                    handler.Handle(a, b);
                }
                catch (Exception e)
                {
                    Log.Error(e);
                }
            }
        }

        public void Run<A, B, C>(string type, A a, B b, C c)
        {
            foreach (IEvent handler in this.Handlers(type))
            {
                try
                {
                    handler.Handle(a, b, c);
                }
                catch (Exception e)
                {
                    Log.Error(e);
                }
            }
        }

        /// <summary>
        /// Registers the per-frame interfaces the component implements. It stays registered until
        /// it is disposed.
        /// </summary>
        internal void Add(Object component)
        {
            if (component is IUpdate)
            {
                this.updates.Add(component);
            }
            if (component is IFixedUpdate)
            {
                this.fixedUpdates.Add(component);
            }
            if (component is ILateUpdate)
            {
                this.lateUpdates.Add(component);
            }
        }

        public void Update()
        {
            Tick(this.updates, component => ((IUpdate)component).Update());
        }

        public void FixedUpdate()
        {
            Tick(this.fixedUpdates, component => ((IFixedUpdate)component).FixedUpdate());
        }

        public void LateUpdate()
        {
            Tick(this.lateUpdates, component => ((ILateUpdate)component).LateUpdate());
        }

        /// <summary>
        /// No model component listens for the application going to the background; the hot-fix
        /// gets it through Game.Hotfix.OnApplicationBackground.
        /// </summary>
        public void OnApplicationBackground()
        {
        }

        /// <summary>
        /// No model component listens for this either; see OnApplicationBackground.
        /// </summary>
        public void OnApplicationForeground()
        {
        }

        /// <summary>
        /// No model component listens for this either; see OnApplicationBackground.
        /// </summary>
        public void OnApplicationQuit()
        {
        }

        private List<IEvent> Handlers(string type)
        {
            List<IEvent> list;
            if (!this.allEvents.TryGetValue(type, out list))
            {
                return new List<IEvent>();
            }
            // A copy, so a handler that adds types does not change the list being walked.
            return new List<IEvent>(list);
        }

        /// <summary>
        /// Walks a copy, so a component created during the walk is first called next frame and
        /// one disposed during it is not called. A component that throws is logged and the others
        /// still run.
        /// </summary>
        private static void Tick(List<Object> list, Action<Object> call)
        {
            foreach (Object component in list.ToArray())
            {
                if (component.IsDisposed)
                {
                    continue;
                }
                try
                {
                    call(component);
                }
                catch (Exception e)
                {
                    Log.Error(e);
                }
            }
            list.RemoveAll(component => component.IsDisposed);
        }
    }
}
