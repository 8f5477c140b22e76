using UnityEngine;

namespace ETModel
{
    public static class ConfigHelper
    {
        /// <summary>
        /// The GlobalProto settings JSON that ships with the game in Resources/GlobalProto.txt.
        /// </summary>
        public static string GetGlobal()
        {
            return Resources.Load<TextAsset>("GlobalProto").text;
        }
    }
}
