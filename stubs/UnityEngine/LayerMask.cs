// Stand-in for Unity's LayerMask: a 32-bit layer mask and the layer names. The engine's built-in UI layer is
// named here; the project's own layers come from its settings file Resources/Layers.txt ("index name" a line).
using System;

namespace UnityEngine
{
    /// <summary>A layer mask (stand-in for UnityEngine.LayerMask).</summary>
    [Serializable]
    public struct LayerMask
    {
        private static string[] layerNames;

        public int value { get; set; }

        /// <summary>The layer index of a name, or -1.</summary>
        public static int NameToLayer(string layerName) => Array.IndexOf(layerNames ??= ReadNames(), layerName);

        private static string[] ReadNames()
        {
            string[] names = new string[32];
            names[5] = "UI";
            foreach (string line in Resources.Load<TextAsset>("Layers").text.Split('\n'))
            {
                string[] parts = line.Trim().Split(' ', 2);
                if (parts.Length == 2)
                {
                    names[int.Parse(parts[0])] = parts[1];
                }
            }
            return names;
        }
    }
}
