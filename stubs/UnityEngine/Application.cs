// Stand-in for Unity's Application and RuntimePlatform: platform, version, frame-rate settings, quitting, and the
// data paths (all under EngineHost.DataRoot, never a fixed machine path).
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    /// <summary>Where the player runs (stand-in for UnityEngine.RuntimePlatform): the desktop players only.</summary>
    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        LinuxPlayer
    }

    /// <summary>Application settings and paths (stand-in for UnityEngine.Application).</summary>
    public static class Application
    {
        /// <summary>Raised when the application quits (<see cref="EngineHost.SendApplicationQuit"/>).</summary>
        public static event Action quitting;

        internal static void RaiseQuitting() => quitting?.Invoke();

        /// <summary>The desktop player of the OS this runs on.</summary>
        public static RuntimePlatform platform =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer
            : RuntimePlatform.LinuxPlayer;

        public static bool isEditor => false;

        public static bool isMobilePlatform => false;

        /// <summary>The player version: the host program's assembly version, "1.0" when it has none.</summary>
        public static string version
        {
            get
            {
                Version v = Assembly.GetEntryAssembly()?.GetName().Version;
                return v == null || v == new Version(0, 0, 0, 0) ? "1.0" : v.Major + "." + v.Minor;
            }
        }

        /// <summary>The host program's name.</summary>
        public static string productName => Assembly.GetEntryAssembly()?.GetName().Name ?? "Game";

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        /// <summary>EngineHost.DataRoot/Data (Unity: the game's data folder).</summary>
        public static string dataPath => Path.Combine(EngineHost.DataRoot, "Data").Replace('\\', '/');

        /// <summary>EngineHost.DataRoot/StreamingAssets.</summary>
        public static string streamingAssetsPath => Path.Combine(EngineHost.DataRoot, "StreamingAssets").Replace('\\', '/');

        /// <summary>EngineHost.DataRoot/persistent; made if missing, as Unity guarantees the folder.</summary>
        public static string persistentDataPath => Ensure(Path.Combine(EngineHost.DataRoot, "persistent"));

        private static string Ensure(string path)
        {
            Directory.CreateDirectory(path);
            return path.Replace('\\', '/');
        }
    }
}
