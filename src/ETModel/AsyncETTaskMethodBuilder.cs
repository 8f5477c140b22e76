/*
 * Builders for `async ETTask` and `async ETTask<T>` methods. Create makes the task that the caller
 * gets from Task. Start runs the first step of the state machine on the calling thread. Each await
 * of an awaiter that has not finished registers the machine's MoveNext as that awaiter's
 * continuation. When the body ends, SetResult or SetException completes the task made in Create,
 * so the builder never schedules or switches threads itself.
 */
using System;
using System.Runtime.CompilerServices;

namespace ETModel
{
    /// <summary>
    /// Lets `async ETTask` methods compile: the method's ETTask is created up front and completed
    /// with its return or the exception it throws. The method runs synchronously up to its first
    /// await of an unfinished task.
    /// </summary>
    public struct AsyncETTaskMethodBuilder
    {
        /// <summary>
        /// Assigned only in Create and never replaced, so Task, SetResult and SetException all
        /// reach the task made there.
        /// </summary>
        private ETTask task;

        public static AsyncETTaskMethodBuilder Create()
        {
            return new AsyncETTaskMethodBuilder { task = new ETTask() };
        }

        public ETTask Task
        {
            get
            {
                return this.task;
            }
        }

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            // No execution or synchronization context is captured before this first step, so the
            // call returns once the body returns or suspends.
            stateMachine.MoveNext();
        }

        /// <summary>
        /// Has nothing to keep, because each await call below passes the machine in again.
        /// </summary>
        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void SetResult()
        {
            this.task.TrySetResult();
        }

        public void SetException(Exception exception)
        {
            // The compiler-made MoveNext catches what the body throws and passes it here. The
            // exception never reaches Start's caller and shows only to whoever observes Task.
            this.task.TrySetException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
                where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            // The cast boxes the machine and binds MoveNext to that box. The body then resumes
            // inside whatever code completes the awaiter, with no context switch made here.
            awaiter.OnCompleted(((IAsyncStateMachine)stateMachine).MoveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
                where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            // Same as above. The unsafe form only lets the awaiter skip flowing ExecutionContext,
            // which this builder never captures.
            awaiter.UnsafeOnCompleted(((IAsyncStateMachine)stateMachine).MoveNext);
        }
    }

    /// <summary>
    /// The same for `async ETTask&lt;T&gt;` methods, completing with the returned value.
    /// </summary>
    public struct AsyncETTaskMethodBuilder<T>
    {
        private ETTask<T> task;

        public static AsyncETTaskMethodBuilder<T> Create()
        {
            return new AsyncETTaskMethodBuilder<T> { task = new ETTask<T>() };
        }

        public ETTask<T> Task
        {
            get
            {
                return this.task;
            }
        }

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            stateMachine.MoveNext();
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void SetResult(T result)
        {
            // The value the body returns becomes the task's result.
            this.task.TrySetResult(result);
        }

        public void SetException(Exception exception)
        {
            this.task.TrySetException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
                where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.OnCompleted(((IAsyncStateMachine)stateMachine).MoveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
                where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.UnsafeOnCompleted(((IAsyncStateMachine)stateMachine).MoveNext);
        }
    }
}
