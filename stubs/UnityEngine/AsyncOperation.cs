// Stand-in for Unity's AsyncOperation: work done off the main thread whose completion the main thread sees at
// the next frame the host steps (isDone turns true and completed handlers run then), as in Unity.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    /// <summary>An operation finishing over later frames.</summary>
    public partial class AsyncOperation
    {
        private static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
        private int workDone;
        private bool done;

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

        /// <summary>Runs when the operation is done.</summary>
        public event Action<AsyncOperation> completed;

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
                op.completed?.Invoke(op);
            }
        }
    }
}
