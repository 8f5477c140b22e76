using System.Runtime.CompilerServices;

namespace ETModel
{
    /// <summary>
    /// The return type of fire-and-forget `async ETVoid` methods. Nothing can await it; an
    /// exception the method ends with is logged (AsyncETVoidMethodBuilder).
    /// </summary>
    [AsyncMethodBuilder(typeof(AsyncETVoidMethodBuilder))]
    public struct ETVoid
    {
        /// <summary>
        /// Marks the call as deliberately not awaited; the method is already running.
        /// </summary>
        public void Coroutine()
        {
        }
    }
}
