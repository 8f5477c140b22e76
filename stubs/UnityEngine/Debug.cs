// Stand-in for Unity's Debug: log messages written to the console (standard output).
using System;

namespace UnityEngine
{
    /// <summary>Logging (stand-in for UnityEngine.Debug): every entry is one write to Console.Out.</summary>
    public static class Debug
    {
        public static void Log(object message) => Write(null, message);

        public static void LogWarning(object message) => Write("Warning: ", message);

        public static void LogError(object message) => Write("Error: ", message);

        public static void LogException(Exception exception) => Write("Exception: ", exception);

        private static void Write(string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(prefix == null ? text : prefix + text);
        }
    }
}
