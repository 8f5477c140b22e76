/*
 * Loads prefab instances from asset bundles by path, keeps recycled instances in per-name idle
 * pools under one persistent root, and tracks per-name usage metrics. The sync and async loads
 * both try the pool first through TryTakePooled, then instantiate from the bundle prototype. Every
 * instance handed out passes through NoteCheckout, which raises Active and RecentPeak.
 * RecycleGameObject resets an instance and calls NoteRecycle, then either pushes it into PoolDic
 * or destroys it once HardIdleCapPerKey instances are idle. ShouldRetainIdlePooled compares the
 * idle count with a retain target derived from RecentPeak. Awake must run before any load, since
 * it creates PoolDic and the root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ETModel
{
    /// <summary>
    /// A singleton reached through Instance, which each Awake overwrites with its own component.
    /// </summary>
    public class ResourcesComponent: Component, IAwake
    {
        public static ResourcesComponent Instance { get; private set; }

        /// <summary>
        /// Usage metrics keyed by asset name, created lazily on the first checkout or the first
        /// retain query for that name.
        /// </summary>
        private readonly Dictionary<string, PoolKeyMetrics> poolMetrics =
            new Dictionary<string, PoolKeyMetrics>(128);
        /// <summary>
        /// Callbacks waiting on one async bundle load, keyed by asset name rather than bundle name.
        /// An entry exists only while that load is pending, or until CancelInflightInstantiators
        /// clears it.
        /// </summary>
        private readonly Dictionary<string, List<Action<GameObject>>> inflightInstantiators =
            new Dictionary<string, List<Action<GameObject>>>(32);

        private Transform resourceRoot;

        /// <summary>
        /// Idle pools keyed by GameObject name, which the load paths set to the asset name. Dispose
        /// sets this to null, and TryTakePooled and ShouldRetainIdlePooled then report nothing
        /// pooled.
        /// </summary>
        public Dictionary<string, PoolData> PoolDic;

        public const int MaxIdlePerKey = 8;

        /// <summary>
        /// 自适应保留的「恰好够用」底线：轻载也保留至少 2 个空闲，避免微补。
        /// </summary>
        public const int MinIdleRetainPerKey = 2;

        /// <summary>
        /// 每个主键空闲池的硬顶，达到后回收的实例直接销毁。
        /// </summary>
        public const int HardIdleCapPerKey = 32;

        /// <summary>
        /// 峰值衰减时长：超过该时长未被使用时，把 RecentPeak 回落到基线，
        /// 避免单次瞬时风暴永久抬高下限。
        /// </summary>
        public const float PeakDecaySeconds = 15f;

        /// <summary>
        /// The root is marked DontDestroyOnLoad, so pooled and freshly loaded instances parented
        /// under it survive scene loads.
        /// </summary>
        public void Awake()
        {
            Instance = this;
            this.PoolDic = new Dictionary<string, PoolData>();
            this.resourceRoot = new GameObject("ResourcesRoot").transform;
            UnityEngine.Object.DontDestroyOnLoad(this.resourceRoot);
        }

        /// <summary>
        /// The name is lowercased and given a bundle suffix, while the asset name keeps its case:
        /// "UI/MainCanvas.prefab" gives bundle "maincanvas.assetbundle" and asset "MainCanvas".
        /// </summary>
        private static string ToAbName(string abName)
        {
            return Path.GetFileNameWithoutExtension(abName).ToLower() + ".assetbundle";
        }

        private static string ToAssetName(string abName)
        {
            return Path.GetFileNameWithoutExtension(abName);
        }

        /// <summary>
        /// outPool true skips the pool and always instantiates a fresh copy. Returns null and logs
        /// an error when the bundle does not contain the asset.
        /// </summary>
        public GameObject LoadGameObject(string abName, bool outPool = false, ResourcesType type = ResourcesType.None)
        {
            // A case-insensitive substring match turns on timing logs. For every other path the
            // stopwatches stay null, so those loads do no timing work.
            bool isMainCanvas = !string.IsNullOrEmpty(abName)
                && abName.IndexOf("MainCanvas", StringComparison.OrdinalIgnoreCase) >= 0;
            System.Diagnostics.Stopwatch totalWatch = isMainCanvas
                ? System.Diagnostics.Stopwatch.StartNew()
                : null;

            var assetName = ToAssetName(abName);
            var bundleName = ToAbName(abName);
            if (!outPool)
            {
                var pooled = TryTakePooled(assetName);
                if (pooled != null)
                {
                    if (isMainCanvas)
                        Debug.Log("[LOAD PERF] MAIN_CANVAS_ASSET_LOAD_MS pooled=1 ms=0");
                    return pooled;
                }

            }

            System.Diagnostics.Stopwatch loadBundleWatch = isMainCanvas
                ? System.Diagnostics.Stopwatch.StartNew()
                : null;
            // The bundle is loaded synchronously before the lookup, so this call blocks until the
            // bundle is available.
            AssetBundleComponent.Instance.LoadBundle(bundleName);
            GameObject bundleGo = AssetBundleComponent.Instance.GetAsset(bundleName, assetName) as GameObject;
            if (loadBundleWatch != null)
                loadBundleWatch.Stop();
            if (bundleGo == null)
            {
                Log.Error($"ResourcesComponent.LoadGameObject: asset not found  bundle:{bundleName}  asset:{assetName}");
                return null;
            }
            System.Diagnostics.Stopwatch instantiateWatch = isMainCanvas
                ? System.Diagnostics.Stopwatch.StartNew()
                : null;
            // The clone is parented to the persistent root, so it is not destroyed with the
            // current scene.
            GameObject obj = GameObject.Instantiate(bundleGo, this.resourceRoot);
            if (instantiateWatch != null)
                instantiateWatch.Stop();
            // RecycleGameObject uses gobj.name as the pool key, so this name decides which pool
            // the instance returns to. Renaming the instance sends it to a different pool.
            obj.name = assetName;
            NoteCheckout(assetName);

            if (isMainCanvas)
            {
                Debug.Log(
                    $"[LOAD PERF] MAIN_CANVAS_ASSET_LOAD_MS LoadBundle+GetAsset ms={(loadBundleWatch != null ? loadBundleWatch.ElapsedMilliseconds : 0)} bundle={bundleName}");
                Debug.Log(
                    $"[LOAD PERF] MAIN_CANVAS_INSTANTIATE_MS ms={(instantiateWatch != null ? instantiateWatch.ElapsedMilliseconds : 0)}");
                if (totalWatch != null)
                {
                    totalWatch.Stop();
                    Debug.Log($"[LOAD PERF] MAIN_CANVAS LoadGameObject TOTAL ms={totalWatch.ElapsedMilliseconds}");
                }
            }

            return obj;
        }

        /// <summary>
        /// Fire-and-forget. The callback can run before this method returns when a pooled instance
        /// or a resident prototype is available. The type argument is not passed on.
        /// </summary>
        public void LoadGameObjectAsync(string abName, Action<GameObject> callBack, bool outPool = false,
            ResourcesType type = ResourcesType.None)
        {
            LoadGameObjectAsyncInternal(abName, callBack, outPool).Coroutine();
        }

        /// <summary>
        /// 释放路径预热检查：池内仍有空闲实例或 AB 原型已驻留时返回 true，避免重复预热。
        /// </summary>
        public bool IsEffectWarmOrResident(string abName)
        {
            // An empty path is never warm. Otherwise the answer is true if the name has idle
            // pooled instances, or if GetAsset already finds the prototype.
            if (string.IsNullOrEmpty(abName))
            {
                return false;
            }

            var assetName = ToAssetName(abName);
            if (!string.IsNullOrEmpty(assetName) && this.PoolDic != null && this.PoolDic.ContainsKey(assetName)
                && this.PoolDic[assetName].PoolList.Count > 0)
            {
                return true;
            }

            var bundleName = ToAbName(abName);
            if (AssetBundleComponent.Instance == null)
            {
                return false;
            }

            // Only GetAsset is called here, with no LoadBundle, so this check does not load a
            // bundle itself.
            return AssetBundleComponent.Instance.GetAsset(bundleName, assetName) != null;
        }

        /// <summary>
        /// True while the idle count is at or below the retain target. With RecentPeak 5 last used
        /// 3 s ago, 5 idle gives true and 6 gives false. After 20 s without use the peak falls to
        /// 2, so 5 idle gives false.
        /// </summary>
        public bool ShouldRetainIdlePooled(string assetName)
        {
            if (string.IsNullOrEmpty(assetName) || this.PoolDic == null)
            {
                return false;
            }

            if (!this.PoolDic.TryGetValue(assetName, out var pool) || pool == null)
            {
                return false;
            }

            int idleCount = pool.PoolList.Count;
            // Creates metrics for a name that was never checked out. Its zero peak then clamps up
            // to a target of 2.
            var metrics = GetOrCreateMetrics(assetName);
            MaybeDecayPeak(metrics);
            int target = ComputeRetainTarget(metrics);
            return idleCount <= target;
        }

        private PoolKeyMetrics GetOrCreateMetrics(string assetName)
        {
            if (!this.poolMetrics.TryGetValue(assetName, out var m) || m == null)
            {
                m = new PoolKeyMetrics();
                this.poolMetrics[assetName] = m;
            }

            return m;
        }

        /// <summary>
        /// Clamps RecentPeak into the range MinIdleRetainPerKey to HardIdleCapPerKey: peak 0 gives
        /// 2, peak 7 gives 7, and peak 40 gives 32.
        /// </summary>
        private static int ComputeRetainTarget(PoolKeyMetrics m)
        {
            int peak = m != null ? m.RecentPeak : 0;
            if (peak < MinIdleRetainPerKey)
            {
                peak = MinIdleRetainPerKey;
            }

            if (peak > HardIdleCapPerKey)
            {
                peak = HardIdleCapPerKey;
            }

            return peak;
        }

        /// <summary>
        /// Uses unscaled time, so pausing or changing Time.timeScale does not slow the decay. The
        /// peak drops straight to the floor of 2 with no gradual step, and a peak of 2 or less is
        /// left alone.
        /// </summary>
        private static void MaybeDecayPeak(PoolKeyMetrics m)
        {
            if (m == null)
            {
                return;
            }

            if (Time.unscaledTime - m.LastUseUnscaled < PeakDecaySeconds)
            {
                return;
            }

            if (m.RecentPeak > MinIdleRetainPerKey)
            {
                m.RecentPeak = MinIdleRetainPerKey;
            }
        }

        /// <summary>
        /// Active counts instances handed out and not yet recycled. RecentPeak is the highest
        /// Active since the last decay. Three checkouts give Active 3 and peak 3; one recycle then
        /// gives Active 2, and the peak stays 3.
        /// </summary>
        private void NoteCheckout(string assetName)
        {
            if (string.IsNullOrEmpty(assetName))
            {
                return;
            }

            var m = GetOrCreateMetrics(assetName);
            m.Active++;
            if (m.Active > m.RecentPeak)
            {
                m.RecentPeak = m.Active;
            }

            m.LastUseUnscaled = Time.unscaledTime;
        }

        /// <summary>
        /// Creates no metrics, so recycling a name that was never checked out is ignored. Active is
        /// floored at zero, so extra recycles cannot push it negative.
        /// </summary>
        private void NoteRecycle(string assetName)
        {
            if (string.IsNullOrEmpty(assetName))
            {
                return;
            }

            if (!this.poolMetrics.TryGetValue(assetName, out var m) || m == null)
            {
                return;
            }

            if (m.Active > 0)
            {
                m.Active--;
            }

            m.LastUseUnscaled = Time.unscaledTime;
        }

        /// <summary>
        /// 场景切换等时：取消未完成的合流加载。
        /// 所有等待中的调用方都会收到 null（与异常收敛一致）。
        /// </summary>
        public void CancelInflightInstantiators()
        {
            if (this.inflightInstantiators.Count == 0)
            {
                return;
            }

            // The keys are copied before the callbacks run, because a callback that touches the
            // dictionary would break a live enumeration of Keys.
            var keys = new List<string>(this.inflightInstantiators.Keys);
            for (int i = 0; i < keys.Count; i++)
            {
                if (this.inflightInstantiators.TryGetValue(keys[i], out var cbs) && cbs != null)
                {
                    for (int j = 0; j < cbs.Count; j++)
                    {
                        // Each callback runs in its own try, so one throwing callback does not
                        // stop the remaining waiters from receiving null.
                        try
                        {
                            cbs[j]?.Invoke(null);
                        }
                        catch (Exception e)
                        {
                            Log.Error(e);
                        }
                    }
                }
            }

            // Once the entries are cleared, each pending LoadGameObjectAsyncInternal finds no
            // entry after its await and returns. Every waiter therefore gets exactly one null,
            // delivered here.
            this.inflightInstantiators.Clear();
        }

        /// <summary>
        /// Tries the pool first, then a resident prototype instantiated at once, then joins a load
        /// already running for the same asset name, and only then starts a new bundle load. A null
        /// callback is still queued and then skipped with ?.
        /// </summary>
        private async ETVoid LoadGameObjectAsyncInternal(string abName, Action<GameObject> callBack, bool outPool)
        {
            var assetName = ToAssetName(abName);
            var bundleName = ToAbName(abName);
            if (!outPool)
            {
                var pooled = TryTakePooled(assetName);
                if (pooled != null)
                {
                    callBack?.Invoke(pooled);
                    return;
                }
            }

            GameObject bundleGo = AssetBundleComponent.Instance.GetAsset(bundleName, assetName) as GameObject;
            if (bundleGo != null)
            {
                GameObject warmSpawn = GameObject.Instantiate(bundleGo, this.resourceRoot);
                warmSpawn.name = assetName;
                NoteCheckout(assetName);
                callBack?.Invoke(warmSpawn);
                return;
            }

            // Joins the pending load and returns without awaiting. The first caller's coroutine
            // later invokes this callback with its own separate instance.
            if (this.inflightInstantiators.TryGetValue(assetName, out var sharedCbs) && sharedCbs != null)
            {
                sharedCbs.Add(callBack);
                return;
            }

            sharedCbs = new List<Action<GameObject>>(4);
            sharedCbs.Add(callBack);
            this.inflightInstantiators[assetName] = sharedCbs;

            Exception loadException = null;
            try
            {
                await AssetBundleComponent.Instance.LoadBundleAsync(bundleName);
            }
            catch (Exception e)
            {
                // 走收尾分支：不能直接 await 再放在 catch 里，否则 inflight 会残留。
                loadException = e;
            }

            // The prototype is looked up even after an exception, so an asset that is available
            // anyway is still delivered.
            bundleGo = AssetBundleComponent.Instance.GetAsset(bundleName, assetName) as GameObject;
            // A missing entry means CancelInflightInstantiators already gave every waiter null, so
            // returning here avoids calling them a second time.
            if (!this.inflightInstantiators.TryGetValue(assetName, out var cbs) || cbs == null)
            {
                return;
            }

            // The entry is removed before any callback runs. A callback that requests the same
            // asset then takes the resident-prototype path instead of appending to this list.
            this.inflightInstantiators.Remove(assetName);

            if (bundleGo == null)
            {
                if (loadException != null)
                {
                    Log.Error(loadException.ToStr());
                }
                else
                {
                    Log.Error($"ResourcesComponent.LoadGameObjectAsync: asset not found  bundle:{bundleName}  asset:{assetName}");
                }

                for (int i = 0; i < cbs.Count; i++)
                {
                    try
                    {
                        cbs[i]?.Invoke(null);
                    }
                    catch (Exception e)
                    {
                        Log.Error(e);
                    }
                }

                return;
            }

            // Each waiter gets its own clone, and each clone is counted by NoteCheckout. With
            // three queued callbacks, Active rises by 3.
            for (int i = 0; i < cbs.Count; i++)
            {
                Action<GameObject> one = cbs[i];
                GameObject obj = GameObject.Instantiate(bundleGo, this.resourceRoot);
                obj.name = assetName;
                this.NoteCheckout(assetName);
                try
                {
                    one?.Invoke(obj);
                }
                catch (Exception e)
                {
                    Log.Error(e);
                }
            }
        }

        /// <summary>
        /// Returns null when there is no pool, the pool is empty, or GetObj yields null. A taken
        /// object is reparented to the root with local values kept and is counted as checked out.
        /// </summary>
        private GameObject TryTakePooled(string assetName)
        {
            if (this.PoolDic == null || !this.PoolDic.ContainsKey(assetName) || this.PoolDic[assetName].PoolList.Count <= 0)
            {
                return null;
            }

            GameObject obj = this.PoolDic[assetName].GetObj();
            if (obj == null)
            {
                return null;
            }

            obj.transform.SetParent(this.resourceRoot, false);
            this.NoteCheckout(assetName);
            return obj;
        }

        /// <summary>
        /// The time argument is not used. The InPool flag stops a second recycle of the same object
        /// before any reset happens.
        /// </summary>
        public void RecycleGameObject(GameObject gobj, int time = 10000)
        {
            if (gobj == null)
            {
                return;
            }

            var pooled = PooledGoLease.GetOrAdd(gobj);
            if (pooled.InPool)
            {
                // 防止重复入池导致 PushObj 产生第二份引用
                return;
            }

            // Tweens bound through the lease, and those targeting the object or its transform, are
            // killed so they cannot move an idle instance.
            pooled.KillBoundTweens();
            DOTween.Kill(gobj);
            DOTween.Kill(gobj.transform);
            if (pooled.CachesBuilt)
            {
                pooled.StopAndClearVfx();
            }

            pooled.ApplyLowSpecDecor(SkillVfxLowSpecDecor.Lod.Off);
            pooled.ForceNearDecor = false;
            // Generation is bumped on every recycle.
            pooled.Generation++;

            if (gobj.activeSelf)
            {
                gobj.SetActive(false);
            }

            // A Canvas is also disabled, on top of deactivating the object.
            var canvas = gobj.GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.enabled = false;
            }

            var assetName = gobj.name;
            this.NoteRecycle(assetName);

            // The hard cap is checked before pushing: with 32 instances already idle under this
            // name, the 33rd is destroyed and its owned runtime materials disposed.
            if (this.PoolDic != null && this.PoolDic.TryGetValue(assetName, out var poolRef)
                && poolRef.PoolList.Count >= HardIdleCapPerKey)
            {
                // 已触及硬顶时直接销毁
                pooled.InPool = false;
                pooled.DisposeOwnedRuntimeMaterials();
                UnityEngine.Object.Destroy(gobj);
                return;
            }

            // InPool is set before the push, so a repeated RecycleGameObject call on the same
            // object returns early.
            pooled.InPool = true;
            gobj.transform.SetParent(this.resourceRoot, false);
            gobj.transform.localPosition = Vector3.zero;
            if (this.PoolDic.ContainsKey(assetName))
            {
                this.PoolDic[assetName].PushObj(gobj);
            }
            else
            {
                // The first recycle of a name creates its PoolData seeded with this object.
                this.PoolDic[assetName] = new PoolData(gobj);
            }
        }

        /// <summary>
        /// Acts only when a pool exists for obj.name; otherwise the object is left alive. It
        /// destroys the object after disposing owned runtime materials, then passes id to the
        /// pool's Release.
        /// </summary>
        public void DestoryGameObject(GameObject obj, int id)
        {
            if (obj == null)
            {
                return;
            }

            if (!this.PoolDic.ContainsKey(obj.name))
            {
                return;
            }

            PoolData pool = this.PoolDic[obj.name];
            var ownedPooled = obj.GetComponent<PooledGoLease>();
            if (ownedPooled != null)
            {
                ownedPooled.DisposeOwnedRuntimeMaterials();
            }
            UnityEngine.Object.Destroy(obj);
            pool.Release(id);
        }


        /// <summary>
        /// Looks up the asset without loading the bundle first.
        /// </summary>
        public UnityEngine.Object GetAsset(string bundleName, string assetName)
        {
            return AssetBundleComponent.Instance.GetAsset(bundleName, assetName);
        }

        /// <summary>
        /// The as cast yields null for an asset that is not a GameObject.
        /// </summary>
        public void GetAsset(string bundleName, Action<GameObject> callback)
        {
            GetAsset(bundleName, (UnityEngine.Object obj) =>
            {
                callback?.Invoke(obj as GameObject);
            });
        }

        /// <summary>
        /// The argument is treated like a path: "Prefabs/Hero.prefab" gives asset "Hero" and bundle
        /// "hero.assetbundle". Loading is synchronous, so the callback runs before this returns. A
        /// null callback returns without loading anything.
        /// </summary>
        public void GetAsset(string bundleName, Action<UnityEngine.Object> callback)
        {
            if (callback == null)
            {
                return;
            }

            string assetName = ToAssetName(bundleName);
            string loadBundleName = assetName.ToLower() + ".assetbundle";
            AssetBundleComponent.Instance.LoadBundle(loadBundleName);
            UnityEngine.Object asset = AssetBundleComponent.Instance.GetAsset(loadBundleName, assetName);
            callback.Invoke(asset);
        }


        public void PreloadAsset(string abName, string assetName, int count = 1)
        {
        }

        /// <summary>
        /// Destroys the object immediately rather than at the end of the frame, after disposing
        /// owned runtime materials. It is not returned to any pool.
        /// </summary>
        public void DestoryGameObjectImmediate(GameObject obj, string abResName)
        {
            if (obj != null)
            {
                var ownedPooled = obj.GetComponent<PooledGoLease>();
                if (ownedPooled != null)
                {
                    ownedPooled.DisposeOwnedRuntimeMaterials();
                }

                UnityEngine.Object.DestroyImmediate(obj);
            }
        }

        public override void Dispose()
        {
            if (this.IsDisposed)
            {
                return;
            }

            base.Dispose();

            this.PoolDic = null;
        }
    }
}
