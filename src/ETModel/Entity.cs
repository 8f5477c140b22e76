using System;
using System.Collections.Generic;

namespace ETModel
{
    /// <summary>
    /// A Component that holds at most one child component per type. Disposing the entity disposes
    /// its children.
    /// </summary>
    public class Entity: Component
    {
        private readonly Dictionary<Type, Component> components = new Dictionary<Type, Component>();

        /// <summary>
        /// A component already held under K is disposed and replaced, so the newest one is the one
        /// GetComponent returns.
        /// </summary>
        public K AddComponent<K>() where K : Component, new()
        {
            K component = this.Attach<K>();
            (component as IAwake)?.Awake();
            return component;
        }

        public K AddComponent<K, P1>(P1 p1) where K : Component, new()
        {
            K component = this.Attach<K>();
            (component as IAwake<P1>)?.Awake(p1);
            return component;
        }

        /// <summary>
        /// Null when no component of exactly type K is held.
        /// </summary>
        public K GetComponent<K>() where K : Component
        {
            Component component;
            this.components.TryGetValue(typeof(K), out component);
            return component as K;
        }

        /// <summary>
        /// Does nothing when no K is held. The entry is dropped before Dispose, so a component
        /// whose own Dispose calls back here, or one already disposed, is removed once.
        /// </summary>
        public void RemoveComponent<K>() where K : Component
        {
            Component component;
            if (!this.components.TryGetValue(typeof(K), out component))
            {
                return;
            }
            this.components.Remove(typeof(K));
            component.Dispose();
        }

        public override void Dispose()
        {
            if (this.IsDisposed)
            {
                return;
            }

            base.Dispose();

            // A copy is walked because a child's Dispose may remove itself from the table.
            foreach (Component component in new List<Component>(this.components.Values))
            {
                component.Dispose();
            }
            this.components.Clear();
        }

        private K Attach<K>() where K : Component, new()
        {
            Component old;
            if (this.components.TryGetValue(typeof(K), out old))
            {
                this.components.Remove(typeof(K));
                old.Dispose();
            }
            K component = ObjectFactory.New<K>(this);
            this.components[typeof(K)] = component;
            return component;
        }
    }
}
