/*
 * Drives the boot-time resource update and wraps small HTTP text requests. In async mode
 * DownloadBundleAsync adds a BundleDownloaderComponent, runs its version stage and, only when it
 * reports NeedDownload, its download stage. It then loads the StreamingAssets manifest if a local
 * one is found, loads the shared bundles from config and marks the update successful on
 * Init.instance. A boot generation number captured at the start is compared after each await, so a
 * run overtaken by a newer boot returns false without reporting anything. The other request
 * methods each create a UnityWebRequestAsync, await a GET or a form POST, and return the response
 * text, wrapping any exception.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace ETModel
{
    public static class DownloadAssetBulderHelper
    {
        /// <summary>
        /// Checks for a local StreamingAssets manifest.
        /// Detects manifest-ish files: "Version.txt", normalized StreamingAssets bundle name, legacy names.
        /// </summary>
        public static bool HasLocalStreamingAssetsManifest()
        {
            // The four names are tried in order: Version.txt, the normalized bundle name, then two
            // literal spellings. The first file that exists returns true, and false means none of
            // them exists.
            string root = Application.streamingAssetsPath;
            if (File.Exists(Path.Combine(root, "Version.txt")))
            {
                return true;
            }
            // This also finds the manifest when it is stored under the name that
            // AssetBundleComponent.NormalizeBundleName produces.
            string normName = AssetBundleComponent.NormalizeBundleName("StreamingAssets");
            if (File.Exists(Path.Combine(root, normName)))
            {
                return true;
            }
            // Both the mixed-case and the all-lowercase literal names are accepted.
            return File.Exists(Path.Combine(root, "StreamingAssets")) ||
                File.Exists(Path.Combine(root, "streamingassets"));
        }

        public static void LoadLocalStreamingAssetsManifest()
        {
            // The StreamingAssets bundle must be loaded before GetAsset can read the manifest from
            // it. The manifest is stored in the static AssetBundleManifestObject, and callers
            // first check HasLocalStreamingAssetsManifest.
            AssetBundleComponent.Instance.LoadOneBundle("StreamingAssets");
            AssetBundleComponent.AssetBundleManifestObject = (AssetBundleManifest)AssetBundleComponent.Instance.GetAsset("StreamingAssets", "AssetBundleManifest");
        }

        public static async Task<bool> DownloadBundleAsync()
        {
            if (Define.IsAsync)
            {
                // The generation is 0 when Init.instance is null; every later check compares
                // against this captured value.
                int gen = Init.instance != null ? Init.instance.BootGeneration : 0;
                try
                {
                    // The using block disposes the downloader on every exit from the block,
                    // including the early returns and any exception.
                    using (BundleDownloaderComponent bundleDownloaderComponent = Game.Scene.AddComponent<BundleDownloaderComponent>())
                    {
                        // The downloader gets the same generation number that this method checks
                        // after each await.
                        bundleDownloaderComponent.BindGeneration(gen);
                        BootRequestFailureKind versionResult = await bundleDownloaderComponent.StartAsync();
                        // Another boot may have started during the await. A stale run logs a
                        // warning and returns false without calling OnBootFailed, so it does not
                        // report against the newer boot.
                        if (Init.instance == null || Init.instance.BootGeneration != gen)
                        {
                            Debug.LogWarning("[BOOT_STALL] gen mismatch after version stage gen=" + gen);
                            return false;
                        }
                        if (versionResult != BootRequestFailureKind.Success)
                        {
                            Init.instance.OnBootFailed(versionResult, 0);
                            return false;
                        }

                        if (bundleDownloaderComponent.NeedDownload)
                        {
                            Log.Debug("Start Downloading Remote Resources");
                            // LoadingBegin and LoadingFinish bracket only the download.
                            // LoadingFinish still runs when the download returns a failure kind,
                            // but not when DownloadAsync throws.
                            Game.System.Run("LoadingBegin");
                            BootRequestFailureKind downloadResult = await bundleDownloaderComponent.DownloadAsync();
                            Game.System.Run("LoadingFinish");
                            if (Init.instance == null || Init.instance.BootGeneration != gen)
                            {
                                Debug.LogWarning("[BOOT_STALL] gen mismatch after download gen=" + gen);
                                return false;
                            }
                            if (downloadResult != BootRequestFailureKind.Success)
                            {
                                Init.instance.OnBootFailed(downloadResult, 0);
                                return false;
                            }
                        }
                    }

                    // Checked again after the downloader is disposed and before the manifest and
                    // shared bundles are loaded.
                    if (Init.instance == null || Init.instance.BootGeneration != gen)
                    {
                        Debug.LogWarning("[BOOT_STALL] gen mismatch before manifest gen=" + gen);
                        return false;
                    }
                    if (HasLocalStreamingAssetsManifest())
                    {
                        LoadLocalStreamingAssetsManifest();
                    }
                    else
                    {
                        Log.Warning("[AssetBundle] No local StreamingAssets manifest — skipping manifest load.");
                    }
                    // Shared bundles load whether or not a local manifest was found.
                    AssetBundleComponent.Instance.LoadSharedBundlesFromConfig();
                    Init.instance.SetUpdateSucess(true);
                    return true;
                }
                catch (Exception e)
                {
                    // Exceptions from a superseded boot are dropped without logging or reporting.
                    if (Init.instance == null || Init.instance.BootGeneration != gen)
                    {
                        return false;
                    }
                    Log.Error(e);
                    Debug.Log("Download Error: " + e);
                    // The kind and HTTP code come from a BootRequestException thrown directly or
                    // wrapped one level deep as InnerException. Any other exception is reported as
                    // Download with code 0.
                    BootRequestException bre = (e as BootRequestException) ?? (e.InnerException as BootRequestException);
                    if (bre != null)
                        Init.instance.OnBootFailed(bre.Kind, bre.HttpCode);
                    else
                        Init.instance.OnBootFailed(BootRequestFailureKind.Download, 0);
                    return false;
                }
            }
            else
            {
                // In non-async mode the version and download stages are skipped and no generation
                // is checked; only local files are used.
                if (HasLocalStreamingAssetsManifest())
                {
                    LoadLocalStreamingAssetsManifest();
                }
                else
                {
                    Log.Warning("[AssetBundle] No local StreamingAssets manifest — skipping manifest load.");
                }
                AssetBundleComponent.Instance.LoadSharedBundlesFromConfig();
                Init.instance.SetUpdateSucess(true);
                return true;
            }
        }

        public static async Task<VersionInfo> LoadCurVersionInfoAsynac()
        {
            try
            {
                using (UnityWebRequestAsync request = ObjectFactory.Create<UnityWebRequestAsync>(true))
                {
                    // The URL is abResUrl followed by the fixed "/PC/Version.txt", and the
                    // response text is parsed as JSON into VersionInfo.
                    await request.DownloadAsync($"{Init.instance.abResUrl}/PC/Version.txt");
                    return JsonHelper.FromJson<VersionInfo>(request.Request.downloadHandler.text);
                }
            }
            catch (Exception ex)
            {
                // Any request or parse failure is rethrown as a new Exception, with the original
                // kept as InnerException.
                throw new Exception("url:", ex);
            }
        }
        public static async Task<string> LoadIngotShopInfoAsynac(string url)
        {
            try
            {
                using (UnityWebRequestAsync request = ObjectFactory.Create<UnityWebRequestAsync>(true))
                {
                    // Logs the URL from the global config before the request, or an empty string
                    // when GetUrl returns null.
                    Debug.Log(GlobalConfigComponent.Instance.GlobalProto.GetUrl() ?? "");

                    await request.DownloadAsync(url);
                    // Returns the raw response text without parsing it.
                    return request.Request.downloadHandler.text;  
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"url: {url}", ex);
            }
        }

        public static async Task<string> LoadShopPayAsynac(string url)
        {
            string  versionUrl = "";
            try
            {
                using (var request = ObjectFactory.Create<UnityWebRequestAsync>(true))
                {
                    
                    // A plain GET whose body is returned unchanged.
                    await request.DownloadAsync(url);
                    return request.Request.downloadHandler.text;
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"url: {versionUrl}", ex);
            }
        }
        
        public static async Task<string> SetGetCode(string url)
        {
            string  versionUrl = "";
            try
            {
                using (var request = ObjectFactory.Create<UnityWebRequestAsync>(true))
                {
                    
                    // A plain GET whose body is returned unchanged.
                    await request.DownloadAsync(url);
                    return request.Request.downloadHandler.text;
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"url: {versionUrl}", ex);
            }
        }
        public static async Task<string> SetPosRealNameUrl(string url,WWWForm form)
        {
            string  versionUrl = "";
            try
            {
                using (var request = ObjectFactory.Create<UnityWebRequestAsync>(true))
                {
                    
                    // Sends the form through DownloadPosAsync and returns the response body as
                    // text.
                    await request.DownloadPosAsync(url, form);
                    return request.Request.downloadHandler.text;
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"url: {versionUrl}", ex);
            }
        }          
        /// <summary>
        /// Returns the MD5 of the named file under AppHotfixResPath. An empty string is returned
        /// for a null or empty name, a name ending in .tmp in any letter case, or a missing file;
        /// for example "ui.unity3d.TMP" gives "".
        /// </summary>
        public static string GetBundleMD5(string bundleName)
        {
            if (string.IsNullOrEmpty(bundleName))
                return "";
            //跳过临时文件
            if (bundleName.EndsWith(".tmp", StringComparison.OrdinalIgnoreCase))
                return "";

            string filePath = Path.Combine(PathHelper.AppHotfixResPath, bundleName);
            if (File.Exists(filePath))
            {
                return MD5Helper.CalculateFileMD5(filePath);
            }

            return "";
        }
    }
}
