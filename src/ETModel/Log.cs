/*
 * Static helpers that send messages to Unity's Debug.Log, LogError and LogWarning. Debug and Info
 * share the plain log level, and the custom helpers wrap the text in rich-text color tags.
 */
using UnityEngine;

namespace ETModel
{
	public class Log
	{
		public static void Debug(string message)
		{
			UnityEngine.Debug.Log(message);
		}

		public static void Error(string message)
		{
			UnityEngine.Debug.LogError(message);
		}

		/// <summary>
		/// For exceptions and other objects; the log shows their ToString.
		/// </summary>
		public static void Error(object message)
		{
			UnityEngine.Debug.LogError(message);
		}

		public static void Info(string message)
		{
			UnityEngine.Debug.Log(message);
		}

		public static void Warning(string message)
		{
			UnityEngine.Debug.LogWarning(message);
		}

        #region 自定义

        public static void DebugRed(string message)
        {
            // For example, "hp" is logged as <color=red>hp</color>.
            UnityEngine.Debug.Log("<color=red>" + message + "</color>");
        }

        public static void DebugWhtie(string message)
        {
            UnityEngine.Debug.Log("<color=white>" + message + "</color>");
        }

        #endregion
    }
}
