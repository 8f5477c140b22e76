// Stand-in for Unity's LayerMask: a 32-bit layer mask and the project's layer name table.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A layer mask (stand-in for UnityEngine.LayerMask). The layer table holds Unity's built-in layers and the
    /// project's user layers ("Ground" and the 长驻游戏单位 layers that LayerNames looks up).
    /// </summary>
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] layerNames = BuildTable();

        private int m_Mask;

        private static string[] BuildTable()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "Ground";
            names[9] = "长驻游戏单位";
            names[10] = "长驻游戏单位Ignore";
            names[11] = "长驻游戏单位Col";
            return names;
        }

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        /// <summary>The layer index of a name, or -1.</summary>
        public static int NameToLayer(string layerName) => Array.IndexOf(layerNames, layerName);
    }
}
