using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace ETModel
{
    /// <summary>
    /// The awaitable result of an `async ETTask` method or of an ETTaskCompletionSource. It
    /// completes once, with success or an exception that the await rethrows as thrown. Awaits
    /// registered before completion run on the completing thread when it completes; an await of a
    /// completed task continues at once.
    /// </summary>
    [AsyncMethodBuilder(typeof(AsyncETTaskMethodBuilder))]
    public class ETTask
    {
        private readonly object sync = new object();

        private volatile bool isCompleted;

        private ExceptionDispatchInfo exception;

        private Action continuation;

        public bool IsCompleted
        {
            get
            {
                return this.isCompleted;
            }
        }

        public Awaiter GetAwaiter()
        {
            return new Awaiter(this);
        }

        /// <summary>
        /// Runs the task without awaiting it; an exception it ends with is logged.
        /// </summary>
        public void Coroutine()
        {
            this.InnerCoroutine().Coroutine();
        }

        private async ETVoid InnerCoroutine()
        {
            await this;
        }

        /// <summary>
        /// False when the task had already completed; the first result stands.
        /// </summary>
        internal bool TrySetResult()
        {
            return this.TryComplete(null);
        }

        internal bool TrySetException(Exception e)
        {
            return this.TryComplete(ExceptionDispatchInfo.Capture(e));
        }

        private bool TryComplete(ExceptionDispatchInfo error)
        {
            Action next;
            lock (this.sync)
            {
                if (this.isCompleted)
                {
                    return false;
                }
                this.exception = error;
                this.isCompleted = true;
                next = this.continuation;
                this.continuation = null;
            }
            next?.Invoke();
            return true;
        }

        private void OnCompleted(Action next)
        {
            lock (this.sync)
            {
                if (!this.isCompleted)
                {
                    this.continuation += next;
                    return;
                }
            }
            next();
        }

        private void ThrowIfFaulted()
        {
            this.exception?.Throw();
        }

        public struct Awaiter: ICriticalNotifyCompletion
        {
            private readonly ETTask task;

            public Awaiter(ETTask task)
            {
                this.task = task;
            }

            public bool IsCompleted
            {
                get
                {
                    return this.task.IsCompleted;
                }
            }

            public void GetResult()
            {
                this.task.ThrowIfFaulted();
            }

            public void OnCompleted(Action continuation)
            {
                this.task.OnCompleted(continuation);
            }

            public void UnsafeOnCompleted(Action continuation)
            {
                this.task.OnCompleted(continuation);
            }
        }
    }

    /// <summary>
    /// An ETTask with a result, the return type of `async ETTask&lt;T&gt;` methods.
    /// </summary>
    [AsyncMethodBuilder(typeof(AsyncETTaskMethodBuilder<>))]
    public class ETTask<T>: ETTask
    {
        private T result;

        public new Awaiter GetAwaiter()
        {
            return new Awaiter(this);
        }

        internal bool TrySetResult(T value)
        {
            // Set before completion, so a continuation always reads it.
            this.result = value;
            return this.TrySetResult();
        }

        public new struct Awaiter: ICriticalNotifyCompletion
        {
            private readonly ETTask<T> task;

            public Awaiter(ETTask<T> task)
            {
                this.task = task;
            }

            public bool IsCompleted
            {
                get
                {
                    return this.task.IsCompleted;
                }
            }

            public T GetResult()
            {
                ((ETTask)this.task).GetAwaiter().GetResult();
                return this.task.result;
            }

            public void OnCompleted(Action continuation)
            {
                ((ETTask)this.task).GetAwaiter().OnCompleted(continuation);
            }

            public void UnsafeOnCompleted(Action continuation)
            {
                ((ETTask)this.task).GetAwaiter().OnCompleted(continuation);
            }
        }
    }
}
