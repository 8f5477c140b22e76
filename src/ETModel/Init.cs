/*
 * Boots the client. Start sets screen, graphics and physics options; InitStart then registers the
 * core scene components once and runs the update pipeline, which downloads bundles and, on
 * success, loads the hotfix assembly. Progress is tracked as a BootStage plus a generation
 * counter. OnBootFailed shows a message whose tap calls RetryBoot, which bumps the generation so
 * results from an older pipeline run are dropped. OnHotfixReady and OnHotfixFailed end a run as
 * Ready or Failed. Every frame, the Unity callbacks drain the single-thread synchronization
 * context and forward the update, pause and quit events to hotfix and system code.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using ETModel;

namespace ETModel
{

    public class Init : MonoBehaviour
    {
        [Header("SDK")]
        public E_SDK e_SDK;

        /// <summary>
        /// Assigned in Start, so it is null until this component has started.
        /// </summary>
        public static Init instance;
        public string abResUrl;
        public bool IsAsync;

        public GameObject tipsItem;
        /// <summary>
        /// Set through SetUpdateSucess; after the download, RunUpdatePipeline goes on to load
        /// hotfix code only when this is true.
        /// </summary>
        private bool _updateSucceeded;
        /// <summary>
        /// These two flags guard one-time work, so a retried boot does not add the core components
        /// or the AstarComponent a second time.
        /// </summary>
        private bool _coreInitialized;
        private bool _astarAdded;
        /// <summary>
        /// True while a pipeline run is in progress. It blocks RetryBoot and a second
        /// RunUpdatePipeline, and it is cleared on failure, on abort or by OnHotfixReady.
        /// </summary>
        private bool _pipelineRunning;
        private bool _hotfixReady;
        /// <summary>
        /// Each run captures this value and ignores its own outcome if it has changed. For example,
        /// run 1 captures 1 and a retry makes it 2, so run 1 finishing late is dropped.
        /// </summary>
        private int _bootGeneration;
        private BootStage _bootStage;
        private Button _retryButton;

        public int BootGeneration { get { return _bootGeneration; } }
        public BootStage BootStage { get { return _bootStage; } }

        public void SetBootStage(BootStage stage)
        {
            _bootStage = stage;
        }

        /// <summary>
        /// Stores the update result: a repeated true changes nothing, and false always clears the
        /// flag.
        /// </summary>
        public void SetUpdateSucess(bool success)
        {
            if (success)
            {
                if (_updateSucceeded)
                {
                    return;
                }
                _updateSucceeded = true;
            }
            else
            {
                _updateSucceeded = false;
            }
        }

        /// <summary>
        /// Starts the generation at 1 and the stage at Idle. Disables screen sleep (-1 is Unity's
        /// NeverSleep), allows both landscape rotations and applies low-spec graphics before
        /// anything loads. Turns off automatic physics transform syncing, then starts InitStart
        /// without awaiting it.
        /// </summary>
        public void Start()
        {
            instance = this;
            _bootGeneration = 1;
            _bootStage = BootStage.Idle;
            Screen.sleepTimeout = -1;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToLandscapeLeft = true;
            LowSpecBoot.ApplyBootGraphics();
            Physics.autoSyncTransforms = false;
            InitStart().Coroutine();
        }

        public void ShowTips(string tips)
        {
            ShowTips(tips, null);
        }

        /// <summary>
        /// Writes the text into the UpDataTipes/Text (1) label under tipsItem. When a retry action
        /// is given and the text does not already contain the phrase the appended line uses, a
        /// tap-to-retry line is added. The retry binding still happens if the label is missing.
        /// </summary>
        public void ShowTips(string tips, Action onRetry)
        {
            if (tipsItem == null)
            {
                Debug.Log("[BOOT] ShowTips missing tipsItem text=" + tips);
                return;
            }
            Transform textTransform = tipsItem.transform.Find("UpDataTipes/Text (1)");
            if (textTransform != null)
            {
                Text text = textTransform.GetComponent<Text>();
                if (text != null)
                {
                    if (onRetry != null && !string.IsNullOrEmpty(tips) && tips.IndexOf("thử lại", StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        text.text = tips + "\n\nNhấn để thử lại.";
                    }
                    else
                    {
                        text.text = tips;
                    }
                }
            }
            BindRetry(onRetry);
            tipsItem.SetActive(true);
        }

        public void HideTips()
        {
            if (tipsItem != null)
            {
                tipsItem.SetActive(false);
            }
        }

        /// <summary>
        /// Turns the UpDataTipes panel itself into the retry button, adding a Button if it has
        /// none. Listeners are removed first, so each call leaves at most one added action; with no
        /// action, the button is made non-interactable.
        /// </summary>
        private void BindRetry(Action onRetry)
        {
            if (tipsItem == null)
            {
                return;
            }
            Transform tipTransform = tipsItem.transform.Find("UpDataTipes");
            if (tipTransform == null)
            {
                return;
            }
            _retryButton = tipTransform.GetComponent<Button>();
            if (_retryButton == null)
            {
                _retryButton = tipTransform.gameObject.AddComponent<Button>();
            }
            _retryButton.onClick.RemoveAllListeners();
            _retryButton.interactable = onRetry != null;
            if (onRetry != null)
            {
                _retryButton.onClick.AddListener(() => { onRetry(); });
            }
        }

        /// <summary>
        /// Ignored once the boot is Ready. Otherwise it sets the stage to Failed and clears
        /// _pipelineRunning, the two conditions RetryBoot checks, then shows a message chosen by
        /// failure kind with RetryBoot as the tap action. Http, Network, Timeout and Parse share
        /// one message, and httpCode is only logged.
        /// </summary>
        public void OnBootFailed(BootRequestFailureKind kind, int httpCode)
        {
            if (_bootStage == BootStage.Ready)
            {
                return;
            }
            _pipelineRunning = false;
            _bootStage = BootStage.Failed;
            BootLog.Fail("BOOT_FAIL_RECOVERABLE", "kind=" + kind + " http=" + httpCode);
            string message;
            switch (kind)
            {
                case BootRequestFailureKind.Http:
                case BootRequestFailureKind.Network:
                case BootRequestFailureKind.Timeout:
                case BootRequestFailureKind.Parse:
                    message = "Không thể kiểm tra phiên bản. Vui lòng kiểm tra kết nối và thử lại.";
                    break;
                case BootRequestFailureKind.Md5:
                    message = "Tài nguyên tải về không hợp lệ. Vui lòng thử lại.";
                    break;
                case BootRequestFailureKind.Hotfix:
                    message = "Không thể tải phiên bản game. Vui lòng thử lại.";
                    break;
                default:
                    message = "Không thể tải tài nguyên. Vui lòng thử lại.";
                    break;
            }
            ShowTips(message, RetryBoot);
        }

        public void OnHotfixFailed(string reason)
        {
            OnHotfixFailed(reason, null);
        }

        /// <summary>
        /// Logs the reason and the exception, invalidates the cached code bundle, then reports a
        /// Hotfix boot failure with no HTTP code.
        /// </summary>
        public void OnHotfixFailed(string reason, Exception ex)
        {
            BootLog.Fail("BOOT_FAIL_HOTFIX", reason);
            BootLog.Fatal("HOTFIX", reason, ex);
            BootUpdateCache.InvalidateCodeBundle();
            OnBootFailed(BootRequestFailureKind.Hotfix, 0);
        }

        /// <summary>
        /// A Failed stage takes precedence over a late ready signal, and repeat calls are ignored
        /// until RetryBoot resets _hotfixReady. Reaching Ready makes later OnBootFailed calls do
        /// nothing.
        /// </summary>
        public void OnHotfixReady()
        {
            if (_bootStage == BootStage.Failed)
            {
                return;
            }
            if (_hotfixReady)
            {
                return;
            }
            _hotfixReady = true;
            _pipelineRunning = false;
            _bootStage = BootStage.Ready;
        }

        /// <summary>
        /// Acts only after a failure with no pipeline running. The generation is incremented before
        /// the new run starts, so any still-pending older run discards its result.
        /// </summary>
        public void RetryBoot()
        {
            if (_pipelineRunning)
            {
                return;
            }
            if (_bootStage != BootStage.Failed)
            {
                return;
            }
            HideTips();
            _bootGeneration++;
            _hotfixReady = false;
            BootLog.Stage("BOOT_01_INIT", "retry=1");
            RunUpdatePipeline().Coroutine();
        }

        /// <summary>
        /// The short delay runs before the synchronization context is installed. DontDestroyOnLoad
        /// keeps this object, and with it the per-frame forwarding, alive across scene loads. An
        /// exception during setup or the first run is reported as an Unknown boot failure.
        /// </summary>
        public async ETVoid InitStart()
        {
            await Task.Delay(100);
            Application.runInBackground = true;
            DontDestroyOnLoad(gameObject);

            try
            {
                BootLog.Stage("BOOT_01_INIT", null);
                // 异步方法全部会回掉到主线程
                SynchronizationContext.SetSynchronizationContext(OneThreadSynchronizationContext.Instance);

                // Guarded so the core scene components are added only once, even if InitStart runs
                // again.
                if (!_coreInitialized)
                {
                    Game.System.AddTypes(DLLType.Model, typeof(Init).Assembly);
                    Game.Scene.AddComponent<GlobalComponent, MonoBehaviour>(this);
                    Game.Scene.AddComponent<TimerComponent>();
                    Game.Scene.AddComponent<OpcodeTypeComponent>();
                    Game.Scene.AddComponent<NetworkComponent>();
                    Game.Scene.AddComponent<MessageDispatherComponent>();
                    // 资源管理器
                    Game.Scene.AddComponent<AssetBundleComponent>();
                    Game.Scene.AddComponent<ResourcesComponent>();
                    Game.Scene.AddComponent<GlobalConfigComponent>();
                    Game.Scene.AddComponent<AudioComponent>();

                    Game.Scene.AddComponent<BiosAi>();

                    _coreInitialized = true;
                }
                await RunUpdatePipeline();
            }
            catch (Exception e)
            {
                Log.Error($"Init:{e}");
                BootLog.Fail("BOOT_FAIL_HOTFIX", e.Message);
                OnBootFailed(BootRequestFailureKind.Unknown, 0);
            }
        }

        /// <summary>
        /// A call made while a run is active returns at once. The generation captured here is
        /// compared after the await; if it changed, this run returns without touching state. A
        /// false download result or update flag stops the run, which clears _pipelineRunning but
        /// leaves the stage as it is.
        /// </summary>
        private async ETTask RunUpdatePipeline()
        {
            if (_pipelineRunning)
            {
                return;
            }
            _pipelineRunning = true;
            _bootStage = BootStage.CheckingVersion;

            int generation = _bootGeneration;
            try
            {
                bool ok = await DownloadAssetBulderHelper.DownloadBundleAsync();
                if (generation != _bootGeneration)
                {
                    return;
                }
                if (!ok || !_updateSucceeded)
                {
                    Debug.LogWarning("[BOOT_STALL] pipeline aborted ok=" + ok + " updateSuccess=" + _updateSucceeded + " gen=" + generation + " stage=" + _bootStage);
                    _pipelineRunning = false;
                    return;
                }

                // After LoadHotfixAssembly the run stays marked as running; _pipelineRunning is
                // cleared later by OnHotfixReady or OnBootFailed.
                _bootStage = BootStage.LoadingHotfix;
                BootLog.Stage("BOOT_08_HOTFIX_BEGIN", null);

                if (!_astarAdded)
                {
                    Game.Scene.AddComponent<AstarComponent>();
                    _astarAdded = true;
                }
                Game.System.Run("ModelEventTest");
                Debug.Log("Load hot update project");
                Game.Hotfix.LoadHotfixAssembly();
            }
            catch (Exception e)
            {
                // Exceptions from a stale run are swallowed so they cannot fail the newer run.
                if (generation != _bootGeneration)
                {
                    return;
                }
                Log.Error($"Init pipeline:{e}");
                OnBootFailed(BootRequestFailureKind.Unknown, 0);
            }
        }

        /// <summary>
        /// Drains continuations queued on the single-thread context first, so awaited work resumes
        /// before hotfix and system updates. Each End sits in a finally block, so an exception does
        /// not leave a sample open.
        /// </summary>
        private void Update()
        {
            // 帧计时只含脚本层，与 DrawCalls/GPU 同设备可对照
            RebornPerfSamples.Begin("PacketApply");
            try { OneThreadSynchronizationContext.Instance.Update(); }
            finally { RebornPerfSamples.End(); }
            RebornPerfSamples.Begin("HotfixUpdate");
            try { Game.Hotfix.Update?.Invoke(); }
            finally { RebornPerfSamples.End(); }
            Game.System?.Update();
        }

        private void FixedUpdate()
        {
            Game.Hotfix.FixedUpdate?.Invoke();
            Game.System?.FixedUpdate();
        }

        private void LateUpdate()
        {
            Game.Hotfix.LateUpdate?.Invoke();
            Game.System?.LateUpdate();
        }

        /// <summary>
        /// A pause value of true means the app went to the background; false means it came back.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                Game.Hotfix.OnApplicationBackground?.Invoke();
                Game.System?.OnApplicationBackground();
            }
            else
            {
                Game.Hotfix.OnApplicationForeground?.Invoke();
                Game.System?.OnApplicationForeground();
            }
        }

        private void OnApplicationQuit()
        {
            Game.Hotfix.OnApplicationQuit?.Invoke();
            Game.System?.OnApplicationQuit();
        }

        /// <summary>
        /// Lets code outside MonoBehaviours run coroutines on this long-lived object. Stopping one
        /// needs the same IEnumerator instance that was started.
        /// </summary>
        public void DoCoroutine(System.Collections.IEnumerator coroutine)
        {
            this.StartCoroutine(coroutine);
        }

        public void StopMyCoroutine(System.Collections.IEnumerator coroutine)
        {
            this.StopCoroutine(coroutine);
        }

    }


}
