// Stand-in for Unity's PlayerPrefs: key/value settings kept in a file under EngineHost.DataRoot.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Saved preferences (stand-in for UnityEngine.PlayerPrefs). Values live in memory and <see cref="Save"/> writes
    /// them to DataRoot/PlayerPrefs.txt (one "key\tvalue" a line), which is read back on first use.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath => Path.Combine(EngineHost.DataRoot, "PlayerPrefs.txt");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);

        public static int GetInt(string key) =>
            Values.TryGetValue(key, out string s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 0;

        public static void Save()
        {
            Directory.CreateDirectory(EngineHost.DataRoot);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values) lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(FilePath, lines);
        }

        /// <summary>Forgets unsaved values; the next use reads the file again (stand-in internal, for EngineHost.Reset).</summary>
        internal static void Unload() => values = null;
    }
}
