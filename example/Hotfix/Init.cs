using UnityEngine;

namespace ETHotfix
{
    /// <summary>
    /// The hot-fix's start: Hotfix.LoadHotfixAssembly calls Start once the assembly is loaded. It
    /// hooks the frame delegates Init forwards to and reports the boot ready.
    /// </summary>
    public static class Init
    {
        private static int frames;

        public static void Start()
        {
            ETModel.Game.Hotfix.Update = () => frames++;
            ETModel.Game.Hotfix.OnApplicationQuit = () => Debug.Log("[HOTFIX] quit after " + frames + " frames");
            Debug.Log("[HOTFIX] started");
            ETModel.Init.instance.OnHotfixReady();
        }
    }
}
