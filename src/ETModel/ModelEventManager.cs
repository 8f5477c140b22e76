using System;
using System.Collections.Generic;

namespace ETModel
{
    /// <summary>
    /// The type of Game.EventManager: named UI events (ModelEventTypeId) broadcast to listeners,
    /// with no argument or one. A broadcast reaches the listeners only when its delegate type
    /// matches theirs, e.g. Action&lt;Vector2&gt; for UI_JOYSTICK_VALUE. All listeners of one event
    /// share one type: adding one of another type throws ArgumentException in Delegate.Combine.
    /// </summary>
    public class ModelEventManager
    {
        private readonly Dictionary<string, Delegate> listeners = new Dictionary<string, Delegate>();

        public void AddListener(string eventName, Action listener)
        {
            this.Combine(eventName, listener);
        }

        public void AddListener<T>(string eventName, Action<T> listener)
        {
            this.Combine(eventName, listener);
        }

        public void RemoveListener(string eventName, Action listener)
        {
            this.Remove(eventName, listener);
        }

        public void RemoveListener<T>(string eventName, Action<T> listener)
        {
            this.Remove(eventName, listener);
        }

        public void BroadcastEvent(string eventName)
        {
            Delegate listener;
            if (this.listeners.TryGetValue(eventName, out listener))
            {
                (listener as Action)?.Invoke();
            }
        }

        public void BroadcastEvent<T>(string eventName, T arg)
        {
            Delegate listener;
            if (this.listeners.TryGetValue(eventName, out listener))
            {
                (listener as Action<T>)?.Invoke(arg);
            }
        }

        private void Combine(string eventName, Delegate listener)
        {
            Delegate current;
            this.listeners.TryGetValue(eventName, out current);
            this.listeners[eventName] = Delegate.Combine(current, listener);
        }

        private void Remove(string eventName, Delegate listener)
        {
            Delegate current;
            if (!this.listeners.TryGetValue(eventName, out current))
            {
                return;
            }
            current = Delegate.Remove(current, listener);
            if (current == null)
            {
                this.listeners.Remove(eventName);
            }
            else
            {
                this.listeners[eventName] = current;
            }
        }
    }
}
