using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;

namespace ETModel
{
    /// <summary>
    /// Loads asset bundles from the hot-fix cache folder, falling back to the host's streaming
    /// assets, and keeps one ABInfo per bundle. Bundle names are normalized to lower case with the
    /// ".assetbundle" extension, so "StreamingAssets" and "streamingassets.assetbundle" are the same
    /// bundle. A bundle's manifest dependencies are loaded before it.
    /// </summary>
    public class AssetBundleComponent: Component, IAwake
    {
        public const string BundleExtension = ".assetbundle";

        public static AssetBundleComponent Instance { get; private set; }

        /// <summary>
        /// Set at boot from the StreamingAssets bundle; null when there is no local manifest, and
        /// then bundles load without dependencies and there are no shared bundles.
        /// </summary>
        public static AssetBundleManifest AssetBundleManifestObject { get; set; }

        private readonly Dictionary<string, ABInfo> bundles = new Dictionary<string, ABInfo>();

        public void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Lower case, with ".assetbundle" appended when missing. Example: "UI/MainCanvas" gives
        /// "ui/maincanvas.assetbundle", "code.assetbundle" stays as it is.
        /// </summary>
        public static string NormalizeBundleName(string bundleName)
        {
            string name = (bundleName ?? "").ToLower();
            return name.EndsWith(BundleExtension) ? name : name + BundleExtension;
        }

        /// <summary>
        /// Loads the bundle's dependencies, then the bundle. A missing or unreadable file is logged
        /// and leaves the bundle unloaded, so GetAsset returns null for it.
        /// </summary>
        public void LoadBundle(string bundleName)
        {
            bundleName = NormalizeBundleName(bundleName);
            foreach (string dependency in GetDependencies(bundleName))
            {
                this.LoadOneBundle(dependency);
            }

            this.LoadOneBundle(bundleName);
        }

        /// <summary>
        /// A bundle already loaded only gains a reference.
        /// </summary>
        public void LoadOneBundle(string bundleName)
        {
            string name = NormalizeBundleName(bundleName);
            string path = this.FileToLoad(name, bundleName);
            if (path == null)
            {
                return;
            }

            Stopwatch watch = Stopwatch.StartNew();
            AssetBundle assetBundle = AssetBundle.LoadFromFile(path);
            this.AddBundle(name, assetBundle, path, watch);
        }

        /// <summary>
        /// The asynchronous form of LoadBundle; completes once the bundle and its dependencies are
        /// loaded or have failed.
        /// </summary>
        public async ETTask LoadBundleAsync(string bundleName)
        {
            bundleName = NormalizeBundleName(bundleName);
            foreach (string dependency in GetDependencies(bundleName))
            {
                await this.LoadOneBundleAsync(dependency);
            }

            await this.LoadOneBundleAsync(bundleName);
        }

        private async ETTask LoadOneBundleAsync(string bundleName)
        {
            string name = NormalizeBundleName(bundleName);
            string path = this.FileToLoad(name, bundleName);
            if (path == null)
            {
                return;
            }

            Stopwatch watch = Stopwatch.StartNew();
            AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(path);
            if (!request.isDone)
            {
                ETTaskCompletionSource tcs = new ETTaskCompletionSource();
                request.completed += operation => tcs.TrySetResult();
                await tcs.Task;
            }

            // Another load of the same bundle may have finished while this one waited; the
            // second copy is dropped and the first gains a reference.
            if (this.TryAddReference(name))
            {
                request.assetBundle?.Unload(false);
                return;
            }

            this.AddBundle(name, request.assetBundle, path, watch);
        }

        /// <summary>
        /// Shared bundles are those the manifest names as a dependency of another bundle. They are
        /// loaded once at boot and stay resident; with no manifest there are none.
        /// </summary>
        public void LoadSharedBundlesFromConfig()
        {
            AssetBundleManifest manifest = AssetBundleManifestObject;
            if (manifest == null)
            {
                return;
            }

            HashSet<string> shared = new HashSet<string>();
            foreach (string bundle in manifest.GetAllAssetBundles())
            {
                foreach (string dependency in manifest.GetAllDependencies(bundle))
                {
                    shared.Add(NormalizeBundleName(dependency));
                }
            }

            foreach (string bundle in shared)
            {
                if (!this.bundles.ContainsKey(bundle))
                {
                    this.LoadOneBundle(bundle);
                }
            }
        }

        /// <summary>
        /// Drops the bundle whatever its references, so the next load reads its file again.
        /// </summary>
        public void UnloadBundle(string bundleName)
        {
            string name = NormalizeBundleName(bundleName);
            ABInfo abInfo;
            if (this.bundles.TryGetValue(name, out abInfo))
            {
                abInfo.Dispose();
                this.bundles.Remove(name);
            }
        }

        /// <summary>
        /// Null when the bundle is not loaded or holds no asset of that name.
        /// </summary>
        public UnityEngine.Object GetAsset(string bundleName, string assetName)
        {
            ABInfo abInfo;
            if (!this.bundles.TryGetValue(NormalizeBundleName(bundleName), out abInfo) || abInfo.AssetBundle == null)
            {
                return null;
            }

            return abInfo.AssetBundle.LoadAsset(assetName);
        }

        private static string[] GetDependencies(string bundleName)
        {
            if (AssetBundleManifestObject == null)
            {
                return new string[0];
            }

            string[] dependencies = AssetBundleManifestObject.GetAllDependencies(bundleName);
            if (LoadPerfAbSession.Active)
            {
                LoadPerfAbSession.DependencyVisitCount += dependencies.Length;
            }

            return dependencies;
        }

        /// <summary>
        /// The hot-fix cache folder is tried before streaming assets. In each, the normalized name
        /// comes first, then the name as given and in lower case, which is how Unity names the
        /// manifest bundle ("StreamingAssets").
        /// </summary>
        private static string FindBundlePath(string bundleName)
        {
            string[] roots = { PathHelper.AppHotfixResPath, Application.streamingAssetsPath };
            string[] names = { NormalizeBundleName(bundleName), bundleName, bundleName.ToLower() };
            foreach (string root in roots)
            {
                if (string.IsNullOrEmpty(root))
                {
                    continue;
                }

                foreach (string name in names)
                {
                    string path = Path.Combine(root, name);
                    if (File.Exists(path))
                    {
                        return path;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The file to read for a bundle that is not loaded yet. Null when it is already loaded (it
        /// then gains a reference) or has no file (logged).
        /// </summary>
        private string FileToLoad(string name, string bundleName)
        {
            if (this.TryAddReference(name))
            {
                return null;
            }

            string path = FindBundlePath(bundleName);
            if (path == null)
            {
                Log.Error($"AssetBundleComponent: bundle file not found  bundle:{name}");
            }

            return path;
        }

        private bool TryAddReference(string name)
        {
            ABInfo abInfo;
            if (!this.bundles.TryGetValue(name, out abInfo))
            {
                return false;
            }

            abInfo.RefCount++;
            if (LoadPerfAbSession.Active)
            {
                LoadPerfAbSession.CacheHitCount++;
                LoadPerfAbSession.CacheHitBundles.Add(name);
            }

            return true;
        }

        private void AddBundle(string name, AssetBundle assetBundle, string path, Stopwatch watch)
        {
            watch.Stop();
            if (assetBundle == null)
            {
                Log.Error($"AssetBundleComponent: bundle could not be read  bundle:{name}  path:{path}");
                return;
            }

            ABInfo abInfo = new ABInfo();
            abInfo.Awake(name, assetBundle);
            this.bundles[name] = abInfo;
            if (LoadPerfAbSession.Active)
            {
                LoadPerfAbSession.LoadFromFileCount++;
                LoadPerfAbSession.TotalLoadFromFileMs += watch.ElapsedMilliseconds;
                LoadPerfAbSession.LoadedBundles.Add(name);
            }
        }

        /// <summary>
        /// Unloads every bundle; assets already loaded from them are kept.
        /// </summary>
        public override void Dispose()
        {
            if (this.IsDisposed)
            {
                return;
            }

            base.Dispose();

            foreach (ABInfo abInfo in this.bundles.Values)
            {
                abInfo.Dispose();
            }

            this.bundles.Clear();
        }
    }
}
