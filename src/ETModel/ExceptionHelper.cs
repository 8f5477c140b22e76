using System;

namespace ETModel
{
    public static class ExceptionHelper
    {
        /// <summary>
        /// The exception for a log line: type, message, inner exceptions and stack trace.
        /// </summary>
        public static string ToStr(this Exception exception)
        {
            return exception.ToString();
        }
    }
}
