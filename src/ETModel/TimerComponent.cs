using System;
using System.Collections.Generic;
using UnityEngine;

namespace ETModel
{
    /// <summary>
    /// One-shot callbacks after a delay in milliseconds, measured on Time.unscaledTime and checked
    /// by Update each frame (Game.System), so a timer fires on the first frame at or after its due
    /// time. Init adds it to Game.Scene; Instance is the latest one awake and null once it is
    /// disposed.
    /// </summary>
    public class TimerComponent: Component, IAwake, IUpdate
    {
        private static long lastTimerId;

        public static TimerComponent Instance { get; private set; }

        private readonly Dictionary<long, Timer> timers = new Dictionary<long, Timer>();

        public void Awake()
        {
            Instance = this;
        }

        public Timer RegisterTimeCallback(int ms, Action callback)
        {
            Timer timer = new Timer { Id = ++lastTimerId, DueTime = Now() + ms, Callback = callback };
            this.timers.Add(timer.Id, timer);
            return timer;
        }

        /// <summary>
        /// An id that already fired, was removed, or is 0 does nothing, so a callback may remove
        /// its own id.
        /// </summary>
        public void RemoveTimer(long id)
        {
            this.timers.Remove(id);
        }

        /// <summary>
        /// Due timers fire in due-time order. Each leaves the table just before its callback runs,
        /// so an earlier callback can still remove a later one, and a timer registered by a
        /// callback waits for the next frame.
        /// </summary>
        public void Update()
        {
            if (this.timers.Count == 0)
            {
                return;
            }
            long now = Now();
            List<Timer> due = new List<Timer>();
            foreach (Timer timer in this.timers.Values)
            {
                if (timer.DueTime <= now)
                {
                    due.Add(timer);
                }
            }
            due.Sort((a, b) => a.DueTime != b.DueTime ? a.DueTime.CompareTo(b.DueTime) : a.Id.CompareTo(b.Id));
            foreach (Timer timer in due)
            {
                if (!this.timers.Remove(timer.Id))
                {
                    continue;
                }
                timer.Callback?.Invoke();
            }
        }

        public override void Dispose()
        {
            if (this.IsDisposed)
            {
                return;
            }

            base.Dispose();

            this.timers.Clear();
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private static long Now()
        {
            return (long)(Time.unscaledTime * 1000d);
        }
    }
}
