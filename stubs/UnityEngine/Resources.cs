// Stand-in for UnityEngine.Resources: a Resources folder under Application.dataPath (the editor's
// Assets) comes first, then the one the build copies beside the running program (the player's);
// a text file there loads as a TextAsset.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// The asset at path (no extension, as in Unity), or null when there is none.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            foreach (string root in new[] { Application.dataPath, AppContext.BaseDirectory })
            {
                string folder = Path.Combine(root, "Resources", Path.GetDirectoryName(path) ?? "");
                if (!Directory.Exists(folder))
                {
                    continue;
                }
                foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
                {
                    return (T)(Object)new TextAsset(File.ReadAllBytes(file));
                }
            }
            return null;
        }
    }
}
