using System.IO;
using UnityEngine;

namespace ETModel
{
    /// <summary>
    /// Folders the client reads content from. The hot-fix cache is a folder of its own under the
    /// host's persistent data path, because a full version check deletes every file there that the
    /// server does not list.
    /// </summary>
    public static class PathHelper
    {
        /// <summary>
        /// Downloaded bundles, Version.txt and the update marker. Read on every call, so it follows
        /// the host's persistent data path.
        /// </summary>
        public static string AppHotfixResPath
        {
            get { return Path.Combine(Application.persistentDataPath, "HotfixRes"); }
        }
    }
}
