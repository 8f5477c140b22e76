/*
 * Builder for fire-and-forget `async ETVoid` methods. Start runs the body at once, and each await
 * hooks MoveNext as the awaiter's continuation, as the ETTask builders do. No task object exists,
 * so Task gives a default ETVoid and nothing can await the outcome.
 */
using System;
using System.Runtime.CompilerServices;

namespace ETModel
{
    /// <summary>
    /// Lets `async ETVoid` methods compile. There is no task to complete: the result is dropped
    /// and an exception is logged with Log.Error.
    /// </summary>
    public struct AsyncETVoidMethodBuilder
    {
        public static AsyncETVoidMethodBuilder Create()
        {
            return new AsyncETVoidMethodBuilder();
        }

        public ETVoid Task
        {
            get
            {
                return default(ETVoid);
            }
        }

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            stateMachine.MoveNext();
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void SetResult()
        {
        }

        public void SetException(Exception exception)
        {
            // The state machine catches the body's exception and ends here, so it is only logged.
            // It never reaches the caller or the thread that resumed the body.
            Log.Error(exception);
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
