using System;
using System.Collections.Concurrent;
using System.Threading;

namespace ETModel
{
    /// <summary>
    /// The synchronization context Init installs on the main thread, so that awaits there come
    /// back to it. Post may be called from any thread and only queues; Update, called by
    /// Init.Update on the main thread, runs what was queued before it started, in order.
    /// </summary>
    public class OneThreadSynchronizationContext: SynchronizationContext
    {
        public static OneThreadSynchronizationContext Instance { get; } = new OneThreadSynchronizationContext();

        private readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

        /// <summary>
        /// A callback posted while this runs waits for the next Update. One that throws is logged
        /// and the rest still run.
        /// </summary>
        public void Update()
        {
            int count = this.queue.Count;
            Action action;
            while (count-- > 0 && this.queue.TryDequeue(out action))
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                }
            }
        }

        public override void Post(SendOrPostCallback callback, object state)
        {
            this.queue.Enqueue(() => callback(state));
        }
    }
}
