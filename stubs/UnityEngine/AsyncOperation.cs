// Stand-in for Unity's AsyncOperation: work done off the main thread whose completion the main thread sees at
// the next frame the host steps (isDone turns true and completed handlers run then), as in Unity.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    /// <summary>An operation finishing over later frames; a coroutine may yield it to wait until it is done.</summary>
    public partial class AsyncOperation : YieldInstruction
    {
        private static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
        private int workDone;
        private bool done;
        private Action<AsyncOperation> completedHandlers;

        static AsyncOperation()
        {
            EngineHost.FrameUpdated += FinishReady;
            EngineHost.Resetting += () => { lock (pending) pending.Clear(); };
        }

        internal AsyncOperation()
        {
            lock (pending) pending.Add(this);
        }

        public bool isDone => done;

        /// <summary>Runs when the operation is done; a handler added after that runs at once.</summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (done) value?.Invoke(this);
                else completedHandlers += value;
            }
            remove { completedHandlers -= value; }
        }

        protected internal override bool KeepWaiting => !done;

        /// <summary>Called from any thread when the work has finished; the main thread completes it next frame.</summary>
        internal void WorkFinished() => Interlocked.Exchange(ref workDone, 1);

        private static void FinishReady()
        {
            AsyncOperation[] ops;
            lock (pending) ops = pending.ToArray();
            foreach (AsyncOperation op in ops)
            {
                if (Volatile.Read(ref op.workDone) == 0) continue;
                lock (pending) pending.Remove(op);
                op.done = true;
                op.completedHandlers?.Invoke(op);
            }
        }
    }
}
