/*
 * Checks a remote Version.txt against the local hotfix resource folder and downloads the bundles
 * whose MD5 differs. StartAsync must run first. It fetches and parses the version list into
 * remoteVersionConfig, prunes local files, and fills the bundles queue and TotalSize.
 * DownloadAsync then drains that queue with up to eight concurrent workers, which share the queue,
 * the downloadedBundles set and a first-failure flag. Both methods return a BootRequestFailureKind
 * instead of throwing, and they return Unknown once IsStale reports that the boot generation has
 * moved on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace ETModel
{
    public class BundleDownloaderComponent: Component, IAwake, IUpdate
    {
        public bool NeedDownload { get; private set; } = false;
        public bool FastPathUsed { get; private set; } = false;

        private string tipText = "";
        private VersionConfig remoteVersionConfig;

        /// <summary>
        /// Names of bundles still to fetch; StartAsync fills it, and the download workers dequeue
        /// from it under a lock.
        /// </summary>
        public Queue<string> bundles;
        /// <summary>
        /// Sum of the remote Size values of the queued bundles. When it is zero, Progress reports 0
        /// and Update shows only the status word.
        /// </summary>
        public long TotalSize; 
        /// <summary>
        /// Every Progress read rebuilds this from downloadedBundles, so Update's size text uses the
        /// value computed just before it in the same frame.
        /// </summary>
        public long AlreadyDownloadBytes;
        /// <summary>
        /// Bundles whose download passed the MD5 check and replaced the local file; workers add to
        /// it under a lock.
        /// </summary>
        public HashSet<string> downloadedBundles;
        public string downloadingBundle;
        public UnityWebRequestAsync webRequest;
        private Slider slider;
        private Text text_percent;
        private Text text_download_size;
        private MonoReference reference;
        private GameObject DownLoadParent;
        public float kb = 0;
        private BootRequestFailureKind failKind = BootRequestFailureKind.Unknown;

        /// <summary>
        /// Boot generation captured by BindGeneration; IsStale compares it with
        /// Init.instance.BootGeneration.
        /// </summary>
        private int boundGeneration;
        /// <summary>
        /// Only ArmBatchFailure sets this; it is volatile so the worker loops and Update see it
        /// without taking the lock.
        /// </summary>
        private volatile bool batchFailed;
        /// <summary>
        /// Lets only the first failure record its kind and HTTP code; later ArmBatchFailure calls
        /// return early.
        /// </summary>
        private bool failureUiArmed;
        private int failHttpCode;
        /// <summary>
        /// Status word that Update writes into the tips text each frame.
        /// </summary>
        private string uiStatus = "Checking update";

        public void BindGeneration(int generation) => boundGeneration = generation;

        /// <summary>
        /// True when Init is gone or a newer boot pass has started. The async steps check it after
        /// awaiting and then return Unknown, abandoning their results.
        /// </summary>
        public bool IsStale => Init.instance == null || Init.instance.BootGeneration != boundGeneration;

        /// <summary>
        /// Caches the slider and text widgets under the DownLoadParent object. Each lookup is
        /// null-checked, so a missing object just leaves its field null, and later UI writes skip
        /// it.
        /// </summary>
        public void Awake()
        {
            bundles = new Queue<string>();
            downloadedBundles = new HashSet<string>();
            downloadingBundle = "";
            DownLoadParent = GameObject.Find("DownLoadParent");
            if (DownLoadParent != null)
            {
                reference = DownLoadParent.GetMonoReference();
                if (reference != null)
                {
                    // The download panel starts hidden; StartAsync shows it.
                    GameObject downLoad = reference.GetGameObject("DownLoad");
                    if (downLoad != null)
                        downLoad.SetActive(false);
                    GameObject sliderObj = reference.GetGameObject("Slider");
                    if (sliderObj != null)
                        slider = sliderObj.GetComponent<Slider>();
                    text_percent = reference.GetText("Handle");
                    text_download_size = reference.GetText("tips");
                }
            }
        }

        public async ETTask<BootRequestFailureKind> StartAsync()
        {
            SetUiStatus("Checking update");
            ShowDownloadUi(true);
            BootLog.Stage("BOOT_02_VERSION_REQUEST");

            // The using block disposes the request on every return path, including the early
            // failure returns.
            using (UnityWebRequestAsync webRequestAsync = ObjectFactory.Create<UnityWebRequestAsync>(true))
            {
                string url = GlobalConfigComponent.Instance.GlobalProto.GetUrl() + "StreamingAssets/Version.txt";
                Log.Debug($"Resource path: {url}");
                float t0 = Time.realtimeSinceStartup;
                try
                {
                    await webRequestAsync.DownloadAsync(url, 12);
                    // Checked right after the await, so a result that arrives after another boot
                    // pass started is dropped.
                    if (IsStale)
                        return BootRequestFailureKind.Unknown;
                    // A missing request or handler counts as a Network failure with HTTP code 0.
                    if (webRequestAsync.Request == null || webRequestAsync.Request.downloadHandler == null)
                        throw new BootRequestException(BootRequestFailureKind.Network, 0, "empty version response");

                    string text = webRequestAsync.Request.downloadHandler.text;
                    if (string.IsNullOrEmpty(text))
                        throw new BootRequestException(BootRequestFailureKind.Parse, (int)webRequestAsync.Request.responseCode, "empty Version.txt");

                    try
                    {
                        remoteVersionConfig = JsonHelper.FromJson<VersionConfig>(text);
                    }
                    catch (Exception parseEx)
                    {
                        throw new BootRequestException(BootRequestFailureKind.Parse, (int)webRequestAsync.Request.responseCode, parseEx.Message);
                    }

                    // JSON that parses but has no FileInfoDict is still a Parse failure, because
                    // every later step indexes that dictionary.
                    if (remoteVersionConfig == null || remoteVersionConfig.FileInfoDict == null)
                        throw new BootRequestException(BootRequestFailureKind.Parse, (int)webRequestAsync.Request.responseCode, "Version.txt missing FileInfoDict");

                    float elapsedMs = (Time.realtimeSinceStartup - t0) * 1000f;
                    UnityEngine.Debug.Log("[BOOT_VERSION] url=" + url + " http=" + (int)webRequestAsync.Request.responseCode
                        + " bytes=" + text.Length + " parse=ok remoteVersion=" + remoteVersionConfig.Version + " elapsedMs=" + elapsedMs.ToString("0"));
                    BootLog.Stage("BOOT_03_VERSION_OK", $"http={(int)webRequestAsync.Request.responseCode}");
                }
                catch (BootRequestException bootEx)
                {
                    LogVersionFailure(bootEx);
                    return bootEx.Kind;
                }
                catch (Exception ex)
                {
                    // Errors that wrap a BootRequestException as InnerException keep its kind; any
                    // other error is reported as Parse.
                    BootRequestException inner = ex as BootRequestException ?? ex.InnerException as BootRequestException;
                    if (inner != null)
                    {
                        LogVersionFailure(inner);
                        return inner.Kind;
                    }
                    BootLog.Fail("BOOT_FAIL_VERSION_PARSE", ex.Message);
                    return BootRequestFailureKind.Parse;
                }
            }

            // Prepares the hotfix directory and removes leftover temporary files before anything
            // is compared.
            BootUpdateCache.EnsureHotfixDir();
            BootUpdateCache.DeleteTmpFiles();

            BootLog.Stage("BOOT_04_COMPARE_BEGIN");
            if (Init.instance != null)
                Init.instance.SetBootStage(BootStage.Comparing);

            // When BootUpdateCache says the full MD5 pass can be skipped, nothing is queued, the
            // panel is hidden and Success is returned.
            if (BootUpdateCache.CanSkipFullMd5(remoteVersionConfig))
            {
                FastPathUsed = true;
                NeedDownload = false;
                BootUpdateCache.LogFastPathDecision(remoteVersionConfig, true);
                BootLog.Stage("BOOT_05_COMPARE_END", "full_md5=skipped same_version+COMPLETE");
                SetUiStatus("Checking update");
                ShowDownloadUi(false);
                return BootRequestFailureKind.Success;
            }

            BootUpdateCache.LogFastPathDecision(remoteVersionConfig, false);
            // The cache is marked incomplete before any local file is deleted or replaced. Success
            // is persisted only after the compare or the download batch ends without failure.
            BootUpdateCache.MarkIncomplete();
            SetUiStatus("Verifying");

            DirectoryInfo directoryInfo = new DirectoryInfo(PathHelper.AppHotfixResPath);
            if (directoryInfo.Exists)
            {
                FileInfo[] fileInfos = directoryInfo.GetFiles();
                foreach (FileInfo fileInfo in fileInfos)
                {
                    // Reserved cache files are kept, except their .tmp leftovers. Any other file
                    // not named in the remote list is deleted; for example, a local old.bundle
                    // missing from FileInfoDict is removed.
                    if (BootUpdateCache.IsReservedCacheFile(fileInfo.Name))
                    {
                        if (fileInfo.Name.EndsWith(".tmp", StringComparison.OrdinalIgnoreCase))
                            fileInfo.Delete();
                        continue;
                    }
                    if (!remoteVersionConfig.FileInfoDict.ContainsKey(fileInfo.Name))
                        fileInfo.Delete();
                }
            }
            else
                directoryInfo.Create();

            // Queues each listed file whose local MD5 differs from the remote one and adds its
            // size to TotalSize. It skips Version.txt, .tmp names and any path that would resolve
            // outside the hotfix folder.
            foreach (FileVersionInfo fileVersionInfo in remoteVersionConfig.FileInfoDict.Values)
            {
                if (fileVersionInfo.File == "Version.txt")
                    continue;
                if (fileVersionInfo.File != null && fileVersionInfo.File.EndsWith(".tmp", StringComparison.OrdinalIgnoreCase))
                    continue;
                if (!IsInsideHotfixDir(fileVersionInfo.File))
                    continue;
                string bundleMd5 = DownloadAssetBulderHelper.GetBundleMD5(fileVersionInfo.File);
                if (fileVersionInfo.MD5 == bundleMd5)
                    continue;
                bundles.Enqueue(fileVersionInfo.File);
                TotalSize += fileVersionInfo.Size;
            }

            // With an empty queue, success is persisted here, because DownloadAsync will return at
            // once.
            NeedDownload = bundles.Count > 0;
            BootLog.Stage("BOOT_05_COMPARE_END", $"queued={bundles.Count} bytes={TotalSize}");

            if (!NeedDownload)
            {
                TryPersistSuccess();
                ShowDownloadUi(false);
            }

            return BootRequestFailureKind.Success;
        }

        /// <summary>
        /// Fraction of TotalSize covered by finished bundles, summing their remote sizes; for
        /// example, 3 MB finished of 12 MB gives 0.25. As a side effect it rewrites
        /// AlreadyDownloadBytes.
        /// </summary>
        public float Progress
        {
            get
            {
                if (TotalSize == 0)
                    return 0f;

                AlreadyDownloadBytes = 0L;
                foreach (string abName in downloadedBundles)
                {
                    if (remoteVersionConfig.FileInfoDict.ContainsKey(abName))
                    {
                        AlreadyDownloadBytes += remoteVersionConfig.FileInfoDict[abName].Size;
                    }
                }
                return AlreadyDownloadBytes * 1f / TotalSize;
            }
        }

        /// <summary>
        /// Each step truncates to whole units before the float division. For example, 1536 gives
        /// 1.50KB, and 1572864 becomes 1536 KB and then 1.50MB.
        /// </summary>
        public string TextFromBytesSize(long size_num)
        {
            long size = size_num;
            if (size < 1024)
                return size.ToString() + "B";
            else if (size / 1024 < 1024)
                return string.Format("{0:F2}KB", size / 1024f);
            else if ((size = size / 1024) / 1024 < 1024)
                return string.Format("{0:F2}MB", size / 1024f);
            else
            {
                size = size / 1024;
                return string.Format("{0:F2}G", size / 1024f);
            }
        }

        /// <summary>
        /// Relies on StartAsync having filled the queue; a null or empty queue returns Success
        /// without touching any state.
        /// </summary>
        public async ETTask<BootRequestFailureKind> DownloadAsync()
        {
            if (bundles == null || bundles.Count == 0)
                return BootRequestFailureKind.Success;

            if (Init.instance != null)
                Init.instance.SetBootStage(BootStage.Downloading);

            BootLog.Stage("BOOT_06_DOWNLOAD_BEGIN", $"files={bundles.Count}");
            BootUpdateCache.MarkIncomplete();
            SetUiStatus("Downloading");
            ShowDownloadUi(true);

            List<ETTask> tasks = new List<ETTask>();
            // One worker per bundle, capped at eight: 3 bundles start 3 workers, 20 bundles start
            // 8.
            int workerCount = Math.Min(8, Math.Max(1, bundles.Count));
            for (int i = 0; i < workerCount; i++)
                tasks.Add(DownloadWorkerAsync());

            // Each worker ends when the queue is empty, the batch has failed or the boot has gone
            // stale.
            foreach (ETTask task in tasks)
                await task;

            if (IsStale)
                return BootRequestFailureKind.Unknown;

            if (batchFailed)
            {
                BootLog.Stage("BOOT_07_DOWNLOAD_END", "result=fail");
                SetUiStatus("Failed");
                // A failed batch returns the first recorded failure kind, falling back to
                // Download.
                return failKind == BootRequestFailureKind.Unknown ? BootRequestFailureKind.Download : failKind;
            }

            TryPersistSuccess();
            BootLog.Stage("BOOT_07_DOWNLOAD_END", "result=ok");
            SetUiStatus("Verifying");
            return BootRequestFailureKind.Success;
        }

        private void TryPersistSuccess()
        {
            try
            {
                BootUpdateCache.PersistSuccess(remoteVersionConfig);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log("[BOOT] persist Version metadata failed " + ex.Message);
            }
        }

        /// <summary>
        /// Pulls names from the shared queue until it is empty, a failure is armed or the boot goes
        /// stale. Each bundle is downloaded, written to a .tmp file, MD5-checked and swapped in.
        /// </summary>
        private async ETTask DownloadWorkerAsync()
        {
            while (!batchFailed && !IsStale)
            {
                string bundleName;
                // Dequeue is locked because several workers pull from one queue; the failure flag
                // is checked again inside the lock.
                lock (bundles)
                {
                    if (batchFailed || bundles.Count == 0)
                        break;
                    bundleName = bundles.Dequeue();
                }

                // The path check runs again on the dequeued name before any file path is built
                // from it.
                if (!IsInsideHotfixDir(bundleName))
                {
                    ArmBatchFailure(new BootRequestException(BootRequestFailureKind.Download, 0, "invalid bundle path"));
                    break;
                }

                string downUrl = GlobalConfigComponent.Instance.GlobalProto.GetUrl() + "StreamingAssets/" + bundleName;
                string bundlePath = Path.Combine(PathHelper.AppHotfixResPath, bundleName);
                string tempPath = bundlePath + ".tmp";
                FileVersionInfo expected = null;
                if (remoteVersionConfig != null)
                    remoteVersionConfig.FileInfoDict.TryGetValue(bundleName, out expected);

                bool downloadOk = false;
                // Up to three attempts per bundle with a 200 ms pause between them; failing the
                // third attempt fails the whole batch.
                for (int attempt = 1; attempt <= 3; attempt++)
                {
                    if (batchFailed || IsStale)
                        break;
                    if (attempt > 1)
                        SetUiStatus("Retrying");
                    else
                        SetUiStatus("Downloading");

                    try
                    {
                        // Removes a .tmp left by a previous attempt so each attempt writes from
                        // scratch.
                        BootUpdateCache.TryDelete(tempPath);
                        using (UnityWebRequestAsync web = ObjectFactory.Create<UnityWebRequestAsync>(true))
                        {
                            await web.DownloadAsync(downUrl, 120);
                            if (batchFailed || IsStale)
                            {
                                BootUpdateCache.TryDelete(tempPath);
                                break;
                            }
                            byte[] data = web.Request.downloadHandler.data;
                            if (data == null || data.Length == 0)
                                throw new BootRequestException(BootRequestFailureKind.Download, (int)web.Request.responseCode, "empty body");

                            SetUiStatus("Verifying");
                            // The body goes to the .tmp path first, so the real bundle file is
                            // replaced only after the MD5 check passes.
                            using (FileStream fileStream = new FileStream(tempPath, FileMode.Create, FileAccess.Write, FileShare.None))
                            {
                                fileStream.Write(data, 0, data.Length);
                                fileStream.Flush();
                            }

                            // A bundle without a remote MD5 cannot be verified, so it counts as an
                            // Md5 failure and goes through the same retries.
                            if (expected == null || string.IsNullOrEmpty(expected.MD5))
                            {
                                BootUpdateCache.TryDelete(tempPath);
                                throw new BootRequestException(BootRequestFailureKind.Md5, 0, "missing remote md5");
                            }

                            string localMd5 = MD5Helper.CalculateFileMD5(tempPath);
                            if (!string.Equals(localMd5, expected.MD5, StringComparison.OrdinalIgnoreCase))
                            {
                                BootUpdateCache.TryDelete(tempPath);
                                throw new BootRequestException(BootRequestFailureKind.Md5, 0, "md5 mismatch");
                            }

                            BootUpdateCache.ReplaceFile(tempPath, bundlePath);
                        }
                        downloadOk = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        BootUpdateCache.TryDelete(tempPath);
                        // bootEx is null when the error is neither a BootRequestException nor
                        // wraps one; ArmBatchFailure then records Download.
                        BootRequestException bootEx = ex as BootRequestException ?? ex.InnerException as BootRequestException;
                        if (attempt >= 3)
                        {
                            ArmBatchFailure(bootEx);
                            break;
                        }
                        try
                        {
                            await Task.Delay(200);
                        }
                        catch
                        {
                        }
                    }
                }

                if (downloadOk)
                {
                    lock (downloadedBundles)
                        downloadedBundles.Add(bundleName);
                }
            }
        }

        /// <summary>
        /// Resolves the name against the hotfix root and accepts it only if it stays inside. For
        /// example, a.bundle passes, while ../a.bundle resolves above the root and returns false;
        /// empty names and resolution errors also return false.
        /// </summary>
        private static bool IsInsideHotfixDir(string bundleName)
        {
            if (string.IsNullOrEmpty(bundleName))
                return false;
            try
            {
                string root = string.IsNullOrEmpty(PathHelper.AppHotfixResPath) ? "." : PathHelper.AppHotfixResPath;
                // The trailing separator is appended so a sibling folder sharing the prefix, such
                // as HotfixRes2 beside HotfixRes, does not match.
                string baseDir = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(Path.Combine(root, bundleName));
                return fullPath.StartsWith(baseDir, StringComparison.Ordinal);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Records the first failure under a lock and sets batchFailed, which stops every worker
        /// loop. Unknown or null failures are stored as Download, and the log tag depends on
        /// whether the kind is Md5.
        /// </summary>
        private void ArmBatchFailure(BootRequestException bootEx)
        {
            lock (this)
            {
                if (failureUiArmed)
                    return;
                failureUiArmed = true;
                batchFailed = true;
                if (bootEx != null)
                {
                    failKind = bootEx.Kind == BootRequestFailureKind.Unknown ? BootRequestFailureKind.Download : bootEx.Kind;
                    failHttpCode = bootEx.HttpCode;
                }
                else
                    failKind = BootRequestFailureKind.Download;

                if (failKind == BootRequestFailureKind.Md5)
                    BootLog.Fail("BOOT_FAIL_MD5", $"http={failHttpCode}");
                else
                    BootLog.Fail("BOOT_FAIL_DOWNLOAD", $"http={failHttpCode} kind={failKind}");
            }
        }

        /// <summary>
        /// Parse failures get the parse tag; every other kind gets the HTTP tag.
        /// </summary>
        private void LogVersionFailure(BootRequestException bootEx)
        {
            string tag = "BOOT_FAIL_VERSION_HTTP";
            if (bootEx.Kind == BootRequestFailureKind.Timeout)
                tag = "BOOT_FAIL_VERSION_HTTP";
            else if (bootEx.Kind == BootRequestFailureKind.Parse)
                tag = "BOOT_FAIL_VERSION_PARSE";
            else if (bootEx.Kind == BootRequestFailureKind.Network)
                tag = "BOOT_FAIL_VERSION_HTTP";
            BootLog.Fail(tag, $"http={bootEx.HttpCode} kind={bootEx.Kind}");
        }

        /// <summary>
        /// Workers call this too; Update picks up the latest value on the next frame.
        /// </summary>
        private void SetUiStatus(string status)
        {
            uiStatus = status;
            tipText = status + " ";
        }

        private void ShowDownloadUi(bool show)
        {
            if (reference == null)
                return;
            GameObject go = reference.GetGameObject("DownLoad");
            if (go != null)
                go.SetActive(show);
        }

        /// <summary>
        /// Clears the download state, disposes webRequest and hides the panel. It removes this
        /// component from Game.Scene unless the parent scene is already disposed, and repeated
        /// calls stop at the IsDisposed check.
        /// </summary>
        public override void Dispose()
        {
            if (IsDisposed)
                return;
            // The parent is read before base.Dispose so the scene check below can still use it.
            SceneEntity scene = this.GetParent<SceneEntity>();
            base.Dispose();

            remoteVersionConfig = null;
            TotalSize = 0;
            bundles = null;
            downloadedBundles = null;
            downloadingBundle = null;
            webRequest?.Dispose();
            // A parent scene that is already disposed is dropping its components itself.
            if (scene == null || !scene.IsDisposed)
                Game.Scene.RemoveComponent<BundleDownloaderComponent>();
            if (reference != null)
            {
                GameObject go = reference.GetGameObject("DownLoad");
                if (go != null)
                    go.SetActive(false);
            }
        }

        /// <summary>
        /// Runs every frame. It sets the slider from Progress and the percent from the slider, so
        /// 0.437 shows 43%. The tips text then shows Failed, the bare status, or the status with
        /// sizes such as Downloading 1.50MB / 12.00MB.
        /// </summary>
        void IUpdate.Update()
        {
            if (slider != null)
                slider.value = Progress;
            if (text_percent != null)
                text_percent.text = ((int)((slider != null ? slider.value : 0f) * 100)) + "%";
            if (text_download_size == null)
                return;

            if (batchFailed)
            {
                text_download_size.text = "Failed";
                return;
            }

            if (TotalSize <= 0)
            {
                text_download_size.text = uiStatus;
                return;
            }

            if (AlreadyDownloadBytes >= TotalSize)
            {
                text_download_size.text = uiStatus;
                return;
            }

            text_download_size.text = uiStatus + " " + TextFromBytesSize(AlreadyDownloadBytes) + " / " + TextFromBytesSize(TotalSize);
        }
    }
}
