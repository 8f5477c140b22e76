using System;
using System.IO;
using UnityEngine;

namespace ETModel
{
    /// <summary>
    /// The type of Game.Hotfix. The hot-fix sets these delegates once it starts; Init calls them
    /// from the host's messages, and while they are null only Game.System runs.
    /// </summary>
    public class Hotfix
    {
        public Action Update;
        public Action FixedUpdate;
        public Action LateUpdate;
        public Action OnApplicationBackground;
        public Action OnApplicationForeground;
        public Action OnApplicationQuit;

        private ILRuntime.Runtime.Enviorment.AppDomain appDomain;

        /// <summary>
        /// Takes the hot-fix assembly (the "Hotfix.dll" TextAsset) out of code.assetbundle, unloads the
        /// bundle, loads the assembly into a new ILRuntime AppDomain with the adaptors and bindings
        /// registered, and calls its start, ETHotfix.Init.Start. The hot-fix reports readiness
        /// through Init.OnHotfixReady; any failure here goes to Init.OnHotfixFailed.
        /// </summary>
        public void LoadHotfixAssembly()
        {
            try
            {
                AssetBundleComponent.Instance.LoadOneBundle("code.assetbundle");
                TextAsset dll = AssetBundleComponent.Instance.GetAsset("code.assetbundle", "Hotfix.dll") as TextAsset;
                // Not kept, so a retry reads the code.assetbundle it has just downloaded.
                AssetBundleComponent.Instance.UnloadBundle("code.assetbundle");
                if (dll == null)
                {
                    Init.instance.OnHotfixFailed("Hotfix.dll not found in code.assetbundle");
                    return;
                }
                this.appDomain = new ILRuntime.Runtime.Enviorment.AppDomain();
                this.appDomain.LoadAssembly(new MemoryStream(dll.bytes));
                this.appDomain.RegisterCrossBindingAdaptor(new IDisposableClassInheritanceAdaptor());
                this.appDomain.RegisterCrossBindingAdaptor(new Google.Protobuf.Adapt_IMessage());
                ILRuntime.Runtime.Generated.CLRBindings.Initialize(this.appDomain);
                this.appDomain.Invoke("ETHotfix.Init", "Start", null);
            }
            catch (Exception e)
            {
                Init.instance.OnHotfixFailed("load hotfix failed: " + e.Message, e);
            }
        }
    }
}
