/*
 * Loads prefabs from zip bundles, recycles instances through ResourcesComponent's idle pool, and
 * runs the effect material and decor services. A prefab such as Fish.prefab is looked up as
 * fish.assetbundle, first in PathHelper.AppHotfixResPath and otherwise in
 * Application.streamingAssetsPath. Time moves only when a test steps it. EngineHost.Step advances
 * the host, and Game.System.Update, which Frames calls, lets the timers for self-recycle and idle
 * expiry run. Each instance gets its own data root, fresh timer, bundle and resources components,
 * and a cleared static manifest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using ETModel;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Bundles and prefabs through AssetBundleComponent and ResourcesComponent, the idle pool
	/// with its timers, and the effect services; then the retention rule, the stale-timer guard and the
	/// material branches. Each test writes its bundles (zips, the stand-in's format) under its own
	/// temp data root.
	/// </summary>
	[Collection("Engine")]
	public class ResourcesTests : IDisposable
	{
		private readonly string root;

		private readonly string oldDataRoot = EngineHost.DataRoot;

		public ResourcesTests()
		{
			EngineHost.Reset();
			this.root = Path.Combine(Path.GetTempPath(), "res-tests-" + Guid.NewGuid().ToString("N"));
			EngineHost.DataRoot = this.root;
			Directory.CreateDirectory(PathHelper.AppHotfixResPath);
			Directory.CreateDirectory(Application.streamingAssetsPath);
			// The manifest is static, so it is cleared here; otherwise a previous test's manifest
			// would steer dependency loading.
			AssetBundleComponent.AssetBundleManifestObject = null;
			Game.Scene.AddComponent<TimerComponent>();
			Game.Scene.AddComponent<AssetBundleComponent>();
			Game.Scene.AddComponent<ResourcesComponent>();
			// Every test starts with fish.assetbundle holding one empty Fish.prefab entry.
			WriteBundle(Path.Combine(PathHelper.AppHotfixResPath, "fish.assetbundle"), "Fish.prefab", "");
		}

		public void Dispose()
		{
			Game.Scene.RemoveComponent<AssetBundleComponent>();
			EngineHost.Reset();
			EngineHost.DataRoot = this.oldDataRoot;
			try { Directory.Delete(this.root, true); } catch (IOException) { }
		}

		/// <summary>
		/// Arguments pair an entry name with its text; an odd count overruns the array on the last
		/// text.
		/// </summary>
		private static void WriteBundle(string path, params string[] entriesAndTexts)
		{
			using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
			{
				for (int i = 0; i < entriesAndTexts.Length; i += 2)
				{
					using (StreamWriter w = new StreamWriter(zip.CreateEntry(entriesAndTexts[i]).Open()))
					{
						w.Write(entriesAndTexts[i + 1]);
					}
				}
			}
		}

		/// <summary>Steps frames (as Init.Update forwards them to Game.System) for the given seconds.</summary>
		private static void Frames(float seconds, float dt = 0.1f)
		{
			// Each step is fed to Game.System.Update, then one last host step follows without an
			// update. After that, objects destroyed during the frames compare equal to null.
			for (float t = 0; t < seconds; t += dt)
			{
				EngineHost.Step(dt);
				Game.System.Update();
			}
			EngineHost.Step(dt);
		}

		private static string CaptureLog(Action action)
		{
			TextWriter old = Console.Out;
			StringWriter writer = new StringWriter();
			Console.SetOut(writer);
			try { action(); }
			finally { Console.SetOut(old); }
			return writer.ToString();
		}

		private static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		private static ResourcesComponent Res => ResourcesComponent.Instance;

		[Fact]
		public void LoadGameObject_SyncFromCache_AsyncMergedFromStreamingAssets_MissingAssetLogsNull()
		{
			// Fish is in the hotfix folder, so it loads synchronously, under ResourcesRoot and
			// active.
			GameObject fish = Res.LoadGameObject("Fish.prefab");
			Assert.Equal("Fish", fish.name);
			Assert.Equal("ResourcesRoot", fish.transform.parent.name);
			Assert.True(fish.activeInHierarchy);

			// Not in the hot-fix cache: the streaming assets copy is used; two requests share one load.
			WriteBundle(Path.Combine(Application.streamingAssetsPath, "shark.assetbundle"), "Shark.prefab", "");
			LoadPerfAbSession.Begin();
			List<GameObject> got = new List<GameObject>();
			// Both requests are queued before any step, so neither callback has run yet.
			Res.LoadGameObjectAsync("Shark.prefab", got.Add);
			Res.LoadGameObjectAsync("Shark.prefab", got.Add);
			Assert.Empty(got);
			for (int i = 0; i < 200 && got.Count < 2; i++)
			{
				Thread.Sleep(5);
				EngineHost.Step();
			}
			Assert.Equal(2, got.Count);
			Assert.NotSame(got[0], got[1]);
			Assert.All(got, go => Assert.Equal("Shark", go.name));
			// One LoadFromFile for two requests shows the pending load is shared, yet each caller
			// gets its own instance.
			Assert.Equal(1, LoadPerfAbSession.LoadFromFileCount);
			Assert.Equal(new[] { "shark.assetbundle" }, LoadPerfAbSession.LoadedBundles);

			// The bundle loads but has no Whale entry, so null is returned and "asset not found"
			// is logged.
			WriteBundle(Path.Combine(PathHelper.AppHotfixResPath, "whale.assetbundle"), "Other.prefab", "");
			GameObject missing = fish;
			string log = CaptureLog(() => missing = Res.LoadGameObject("Whale.prefab"));
			Assert.Null(missing);
			Assert.Contains("asset not found", log);
		}

		[Fact]
		public void Manifest_LoadsDependenciesFirst_SharedBundlesAtBoot()
		{
			// The manifest lists each bundle with its dependencies after a colon; fish depends on
			// common.
			WriteBundle(Path.Combine(Application.streamingAssetsPath, "StreamingAssets"), "AssetBundleManifest",
				"fish.assetbundle: common.assetbundle\ncommon.assetbundle:\nshark.assetbundle:\n");
			WriteBundle(Path.Combine(PathHelper.AppHotfixResPath, "common.assetbundle"), "Common.prefab", "");
			Assert.True(DownloadAssetBulderHelper.HasLocalStreamingAssetsManifest());
			DownloadAssetBulderHelper.LoadLocalStreamingAssetsManifest();
			Assert.NotNull(AssetBundleComponent.AssetBundleManifestObject);

			// Shared bundles load at boot: common does, fish does not.
			AssetBundleComponent.Instance.LoadSharedBundlesFromConfig();
			Assert.NotNull(AssetBundleComponent.Instance.GetAsset("common.assetbundle", "Common"));
			Assert.Null(AssetBundleComponent.Instance.GetAsset("fish.assetbundle", "Fish"));

			LoadPerfAbSession.Begin();
			// Loading Fish visits its one dependency, finds common already loaded, then loads
			// fish.
			AssetBundleComponent.Instance.LoadBundle("Fish");
			Assert.IsType<GameObject>(AssetBundleComponent.Instance.GetAsset("fish.assetbundle", "Fish"));
			Assert.Equal(1, LoadPerfAbSession.DependencyVisitCount);
			Assert.Equal(new[] { "common.assetbundle" }, LoadPerfAbSession.CacheHitBundles);
		}

		[Fact]
		public void SelfRecycle_ThenLoadReusesInstanceUnderNewGeneration()
		{
			GameObject fish = Res.LoadGameObject("Fish.prefab");
			fish.AddComponent<ResourcesRecycle>();
			// 0.2 s of frames is enough for ResourcesRecycle's delay to pass, and the instance
			// goes back to the pool, inactive.
			Frames(0.2f);
			PooledGoLease lease = fish.GetComponent<PooledGoLease>();
			Assert.True(lease.InPool);
			Assert.False(fish.activeSelf);
			int generation = lease.Generation;

			// The instance is reissued: the same object, active again, with a new Generation for
			// timers to check against.
			GameObject again = Res.LoadGameObject("Fish.prefab");
			Assert.Same(fish, again);
			Assert.True(again.activeSelf);
			Assert.False(lease.InPool);
			Assert.NotEqual(generation, lease.Generation);
		}

		[Fact]
		public void SelfRecycleTimerOfAnEarlierUseDoesNotCutTheNextUseShort()
		{
			GameObject fish = Res.LoadGameObject("Fish.prefab");
			// The component is added while the object is disabled, so RecycleTime is set before
			// the component is enabled.
			fish.SetActive(false);
			fish.AddComponent<ResourcesRecycle>().RecycleTime = 1000;
			fish.SetActive(true);
			Frames(0.2f);
			// The instance is recycled and reissued while the first use's timer is still pending.
			Res.RecycleGameObject(fish);
			Frames(0.1f);
			Assert.Same(fish, Res.LoadGameObject("Fish.prefab"));

			// Past the first use's timer (1.0 s); the second use's is due at 1.3 s.
			Frames(0.7f);
			Assert.True(fish.activeSelf);
			Frames(0.5f);
			Assert.False(fish.activeSelf);
		}

		[Fact]
		public void IdleInstances_KeptWithinAdaptiveTarget_DestroyedAboveItOnExpiry()
		{
			// Three instances alive at once set the recent peak to 3.
			GameObject[] fish = { Res.LoadGameObject("Fish.prefab"), Res.LoadGameObject("Fish.prefab"), Res.LoadGameObject("Fish.prefab") };
			foreach (GameObject go in fish)
			{
				Res.RecycleGameObject(go);
			}

			// First expiry at 10 s: the peak of 3 is recent, so all three idle instances stay.
			Frames(11f);
			Assert.Equal(3, Res.PoolDic["Fish"].PoolList.Count);
			Assert.All(fish, go => Assert.True(go != null));

			// Next expiry at 20 s: the peak has decayed to 2, so one instance is destroyed.
			Frames(10f);
			Assert.Equal(2, Res.PoolDic["Fish"].PoolList.Count);
			Assert.Single(fish, go => go == null);
		}

		[Fact]
		public void Retention_IdlePoolStopsAtHardCap_AndTargetFollowsPeak()
		{
			List<GameObject> live = new List<GameObject>();
			// One more than the cap is alive at once, so the last recycle finds the idle list full
			// and destroys that instance.
			for (int i = 0; i < ResourcesComponent.HardIdleCapPerKey + 1; i++)
			{
				live.Add(Res.LoadGameObject("Fish.prefab"));
			}
			foreach (GameObject go in live)
			{
				Res.RecycleGameObject(go);
			}
			// The host step completes the destroy, so the instance then compares equal to null.
			EngineHost.Step();
			Assert.Equal(ResourcesComponent.HardIdleCapPerKey, Res.PoolDic["Fish"].PoolList.Count);
			Assert.True(live[live.Count - 1] == null);
			// Recent peak 33 clamps to the cap: 32 idle are within the target.
			Assert.True(Res.ShouldRetainIdlePooled("Fish"));
		}

		[Fact]
		public void StaleTimers_ReissuedInstanceIsNotRecycledOrDestroyedByOldTimers()
		{
			GameObject fish = Res.LoadGameObject("Fish.prefab");
			PooledGoLease lease = PooledGoLease.GetOrAdd(fish);
			int fired = 0;
			// A 500 ms timer is bound to the lease by id, as a self-recycle binds one.
			lease.RecycleTimerId = TimerComponent.Instance.RegisterTimeCallback(500, () => fired++).Id;

			// Reissuing clears RecycleTimerId to 0, and the old callback is expected never to
			// fire.
			Res.RecycleGameObject(fish);
			GameObject again = Res.LoadGameObject("Fish.prefab");
			Assert.Same(fish, again);
			Assert.Equal(0L, lease.RecycleTimerId);

			// Past both the bound timer and the idle expiry armed at recycle.
			Frames(12f);
			Assert.Equal(0, fired);
			Assert.True(again != null);
			Assert.True(again.activeSelf);
		}

		[Fact]
		public void MaterialRepair_LowSpecDecor_ForensicDump()
		{
			GameObject fx = new GameObject("meteorstorm");
			Material broken = new Material(Shader.Find("Hidden/InternalErrorShader")) { name = "broken" };
			Material good = new Material(Shader.Find("Universal Render Pipeline/Particles/Unlit")) { name = "good" };
			MeshRenderer brokenRenderer = Child(fx, "zhezhao").AddComponent<MeshRenderer>();
			brokenRenderer.sharedMaterials = new[] { broken };
			MeshRenderer goodRenderer = Child(fx, "Plane (1)").AddComponent<MeshRenderer>();
			goodRenderer.sharedMaterials = new[] { good };
			GameObject core = Child(fx, "core");
			core.AddComponent<MeshRenderer>().sharedMaterials = new[] { good };
			// A particle system authored with trails on and no trail material gets one.
			GameObject trail = Child(fx, "trail");
			// trails is a struct view of the module, so setting enabled through the copy changes
			// the particle system.
			ParticleSystem.TrailModule trails = trail.AddComponent<ParticleSystem>().trails;
			trails.enabled = true;
			ParticleSystemRenderer trailRenderer = trail.AddComponent<ParticleSystemRenderer>();
			trailRenderer.sharedMaterials = new[] { good };

			// A material with the error shader is replaced by a new owned material on URP
			// Particles/Unlit, and the original is left untouched. A good material is cloned so
			// the effect owns it. An enabled trail without a material is given an owned one. The
			// lease then records Validated.
			SkillVfxMaterialService.EnsureMaterialState(fx);
			PooledGoLease lease = fx.GetComponent<PooledGoLease>();
			Assert.True(trailRenderer.trailMaterial != null && lease.IsOwnedMaterial(trailRenderer.trailMaterial));
			Material repaired = brokenRenderer.sharedMaterials[0];
			Assert.NotSame(broken, repaired);
			Assert.Equal("Universal Render Pipeline/Particles/Unlit", repaired.shader.name);
			Assert.Equal("Hidden/InternalErrorShader", broken.shader.name);
			Assert.True(lease.IsOwnedMaterial(repaired));
			Material clone = goodRenderer.sharedMaterials[0];
			Assert.NotSame(good, clone);
			Assert.Same(good.shader, clone.shader);
			Assert.True(lease.IsOwnedMaterial(clone));
			Assert.Equal(ShaderValidationState.Validated, lease.ShaderState);
			Assert.True(SkillVfxMaterialService.AreStructurallyValid(fx));

			// meteorstorm: "zhezhao" from Mid, "Plane (1)" from Far; recycling restores them (Lod.Off).
			lease.ApplyLowSpecDecor(SkillVfxLowSpecDecor.Lod.Near);
			Assert.True(brokenRenderer.gameObject.activeSelf && goodRenderer.gameObject.activeSelf);
			// Far hides both named children; core matches no rule and stays visible.
			lease.ApplyLowSpecDecor(SkillVfxLowSpecDecor.Lod.Far);
			Assert.False(brokenRenderer.gameObject.activeSelf);
			Assert.False(goodRenderer.gameObject.activeSelf);
			Assert.True(core.activeSelf);
			Res.RecycleGameObject(fx);
			Assert.True(brokenRenderer.gameObject.activeSelf && goodRenderer.gameObject.activeSelf);

			// Renderers are indexed in hierarchy order: zhezhao 0, Plane (1) 1, core 2, trail 3.
			string log = CaptureLog(() => VfxRuntimeForensic.Dump(fx, null, "test"));
			Assert.Contains("[VFX_RUNTIME_FORENSIC] stage=test effect=meteorstorm", log);
			Assert.Contains("renderer[2] path=meteorstorm/core", log);
			Assert.Contains("mat slot=shared[0] name=" + repaired.name, log);
			// Isolating index 1 disables zhezhao and keeps Plane (1) enabled.
			VfxRuntimeForensic.IsolateRenderer(fx, 1);
			Assert.Equal((false, true), (brokenRenderer.enabled, goodRenderer.enabled));
		}

		[Fact]
		public void LowSpecDecor_EveryMatchingRuleApplies_KeptObjectsHideFromTheirLaterLevel()
		{
			// powerslash keeps one "glow" and one "yan" from Near, and hides both names from Far.
			GameObject fx = new GameObject("powerslash");
			GameObject[] parts = { Child(fx, "glow"), Child(fx, "glow"), Child(fx, "yan") };
			foreach (GameObject part in parts)
			{
				part.AddComponent<MeshRenderer>();
			}
			PooledGoLease lease = PooledGoLease.GetOrAdd(fx);

			// Mid is past Near, so the first glow and yan stay while the second glow is hidden.
			lease.ApplyLowSpecDecor(SkillVfxLowSpecDecor.Lod.Mid);
			Assert.Equal(new[] { true, false, true }, Array.ConvertAll(parts, part => part.activeSelf));
			lease.ApplyLowSpecDecor(SkillVfxLowSpecDecor.Lod.Far);
			Assert.All(parts, part => Assert.False(part.activeSelf));
		}

		[Fact]
		public void MaterialBranches_EmptySlotGetsFallback_OwnedReadyMaterialIsKept()
		{
			GameObject fx = new GameObject("fx");
			MeshRenderer renderer = fx.AddComponent<MeshRenderer>();
			// An empty slot has no shader to repair, so a fallback material is made.
			renderer.sharedMaterials = new Material[] { null };

			SkillVfxMaterialService.EnsureMaterialState(fx);
			PooledGoLease lease = fx.GetComponent<PooledGoLease>();
			Material fallback = renderer.sharedMaterials[0];
			Assert.Equal("Universal Render Pipeline/Particles/Unlit", fallback.shader.name);
			// _Surface 1 is URP's transparent surface type.
			Assert.Equal(1f, fallback.GetFloat("_Surface"));
			Assert.True(lease.IsOwnedMaterial(fallback));

			// Validation dropped: the next pass keeps the owned, ready material instead of cloning again.
			lease.InvalidateShaderState();
			SkillVfxMaterialService.EnsureMaterialState(fx);
			Assert.Same(fallback, renderer.sharedMaterials[0]);
			// The kept material passes validation again.
			Assert.Equal(ShaderValidationState.Validated, lease.ShaderState);

			// Releasing the runtime materials destroys them and drops the validation.
			lease.DisposeOwnedRuntimeMaterials();
			// The host step completes the destroy, so the material then compares equal to null.
			EngineHost.Step();
			Assert.True(fallback == null);
			Assert.False(SkillVfxMaterialService.AreStructurallyValid(fx));
		}
	}
}
