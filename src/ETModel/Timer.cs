using System;

namespace ETModel
{
    /// <summary>
    /// One pending TimerComponent callback. Id is what RemoveTimer takes; it is never 0.
    /// </summary>
    public class Timer
    {
        public long Id;

        /// <summary>
        /// When it is due, in milliseconds of Time.unscaledTime.
        /// </summary>
        public long DueTime;

        public Action Callback;
    }
}
