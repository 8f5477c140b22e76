using System;

namespace ETModel
{
    /// <summary>
    /// Completes its Task by hand: TrySetResult lets the await continue, TrySetException makes
    /// the await throw that exception. Only the first call counts; later ones return false.
    /// </summary>
    public class ETTaskCompletionSource
    {
        private readonly ETTask task = new ETTask();

        public ETTask Task
        {
            get
            {
                return this.task;
            }
        }

        public bool TrySetResult()
        {
            return this.task.TrySetResult();
        }

        public bool TrySetException(Exception e)
        {
            return this.task.TrySetException(e);
        }
    }
}
