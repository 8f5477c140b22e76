/*
 * Tests small engine helpers against EngineHost: the ground-height query and its segmented replay,
 * the low-spec and URP quality switches, render scale and frame-rate caps, byte and JSON helpers,
 * layer and instance lookups, and log output. Each instance resets the host and points DataRoot at
 * its own temp folder. Dispose undoes both and clears the render pipeline, so tests that share the
 * Engine collection see none of each other's state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ETModel;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The ground query, the graphics settings and the small helpers, on the stand-in host.
	/// </summary>
	[Collection("Engine")]
	public class HelperTests : IDisposable
	{
		/// <summary>
		/// Read before the constructor body runs, so Dispose can restore the previous root.
		/// </summary>
		private readonly string oldDataRoot = EngineHost.DataRoot;
		private readonly string root = Path.Combine(Path.GetTempPath(), "helper-tests-" + Guid.NewGuid().ToString("N"));

		public HelperTests()
		{
			EngineHost.Reset();
			EngineHost.DataRoot = root;
		}

		public void Dispose()
		{
			EngineHost.Reset();
			EngineHost.DataRoot = oldDataRoot;
			QualitySettings.renderPipeline = null;
			// A folder that nothing was written to does not exist; Directory.Delete then throws
			// DirectoryNotFoundException, an IOException, which is ignored here.
			try { Directory.Delete(root, true); } catch (IOException) { }
		}

		/// <summary>
		/// The finally restores Console.Out even when the action throws; the exception then
		/// propagates and nothing is returned.
		/// </summary>
		internal static string CaptureLog(Action action)
		{
			TextWriter old = Console.Out;
			StringWriter writer = new StringWriter();
			Console.SetOut(writer);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(old);
			}
			return writer.ToString();
		}

		private static GameObject Box(string name, Vector3 center, Vector3 size)
		{
			GameObject go = new GameObject(name);
			go.transform.position = center;
			go.AddComponent<BoxCollider>().size = size;
			return go;
		}

		[Fact]
		public void GroundQueryTakesTheHighestSolidGroundHit()
		{
			Box("Low", new Vector3(0f, 0f, 0f), new Vector3(4f, 2f, 4f)).tag = "Ground";
			Box("High", new Vector3(0f, 4f, 0f), new Vector3(4f, 2f, 4f)).tag = "Ground";
			// The expected 5 is the high box's top (4 + 2/2). Roof is solid but not tagged Ground,
			// and Zone is tagged but is a trigger, so both are skipped.
			Box("Roof", new Vector3(0f, 20f, 0f), new Vector3(4f, 2f, 4f));
			GameObject zone = Box("Zone", new Vector3(0f, 30f, 0f), new Vector3(4f, 2f, 4f));
			zone.tag = "Ground";
			zone.GetComponent<BoxCollider>().isTrigger = true;

			float y;
			Assert.True(GroundRaycastQuery.TryGetGroundY(0f, 0f, out y));
			Assert.Equal(5f, y, 3);
			// Nothing lies under (50, 50), so the query returns false and y is zeroed.
			Assert.False(GroundRaycastQuery.TryGetGroundY(50f, 50f, out y));
			Assert.Equal(0f, y);
		}

		[Fact]
		public void ReplayContinuesBelowAFullBufferWithoutGround()
		{
			List<float> origins = new List<float>();
			List<float> remainders = new List<float>();
			FillGroundSegment fill = (x, z, originY, remaining, samples) =>
			{
				origins.Add(originY);
				remainders.Add(remaining);
				if (origins.Count == 1)
				{
					for (int i = 0; i < GroundRaycastSelect.BufferSize; i++)
					{
						samples[i] = new GroundSample { PointY = 40f, HasCollider = true };
					}
					return GroundRaycastSelect.BufferSize;
				}
				samples[0] = new GroundSample { PointY = 10f, HasCollider = true, IsGround = true };
				return 1;
			};

			float y;
			// A full buffer may hide more hits below, so Replay continues from 39.95, 0.05 under
			// its lowest hit, with 939.95 left to search, and finds ground at 10.
			Assert.True(GroundRaycastSelect.Replay(0f, 0f, fill, out y));
			Assert.Equal(10f, y);
			Assert.Equal(39.95f, origins[1], 3);
			Assert.Equal(939.95f, remainders[1], 3);

			int calls = 0;
			// Every call overfills the buffer without a ground hit, so Replay gives up after
			// MaxContinuations segments instead of looping.
			FillGroundSegment full = (x, z, originY, remaining, samples) =>
			{
				calls++;
				samples[0] = new GroundSample { PointY = originY, HasCollider = true };
				return GroundRaycastSelect.BufferSize + 5;
			};
			Assert.False(GroundRaycastSelect.Replay(0f, 0f, full, out y));
			Assert.Equal(GroundRaycastSelect.MaxContinuations, calls);
		}

		[Fact]
		public void LowSpecBootDefaultsOnAndAppliesLowGraphics()
		{
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			Camera camera = cam.AddComponent<Camera>();
			QualitySettings.SetQualityLevel(2, true);

			LowSpecBoot.ApplyBootGraphics();

			Assert.True(LowSpecBoot.Enabled);
			Assert.Equal(0, QualitySettings.vSyncCount);
			Assert.Equal(30, Application.targetFrameRate);
			Assert.Equal(0, QualitySettings.GetQualityLevel());
			Assert.False(camera.allowHDR);

			// With 0 stored explicitly, EnsureDefaultOn does not report turning the default on.
			PlayerPrefs.SetInt(LowSpecBoot.PrefKey, 0);
			Assert.False(LowSpecBoot.EnsureDefaultOn());
		}

		[Fact]
		public void UrpLowModeCapturesOnceAndRestores()
		{
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			Camera camera = cam.AddComponent<Camera>();
			QualitySettings.SetQualityLevel(1, true);
			int savedQuality = 0;
			bool savedHdr = false;
			bool captured = false;

			// The second call finds captured already set and keeps the first call's saved values,
			// so savedQuality stays 1 rather than the lowered 0.
			UrpLowModeHelper.ApplyMobileLowQuality(ref savedQuality, ref savedHdr, ref captured);
			UrpLowModeHelper.ApplyMobileLowQuality(ref savedQuality, ref savedHdr, ref captured);
			Assert.Equal(0, QualitySettings.GetQualityLevel());
			Assert.False(camera.allowHDR);
			Assert.Equal(1, savedQuality);

			UrpLowModeHelper.Restore(savedQuality, savedHdr, ref captured);
			Assert.Equal(1, QualitySettings.GetQualityLevel());
			Assert.True(camera.allowHDR);
			Assert.False(captured);
		}

		[Fact]
		public void RenderScaleIsClampedOnThePipeline()
		{
			UniversalRenderPipelineAsset pipeline = new UniversalRenderPipelineAsset();
			QualitySettings.renderPipeline = pipeline;

			// 3 is clamped to 2 on the pipeline asset, and the getter reads that value back
			// through QualitySettings.renderPipeline.
			Assert.True(LowSpecGraphicsBridge.SetRenderScale(3f));
			Assert.Equal(2f, pipeline.renderScale);
			Assert.Equal(2f, UrpRenderScaleHelper.GetRenderScale());
		}

		[Fact]
		public void UncappedFrameRateWindowRestoresTheCap()
		{
			Application.targetFrameRate = 30;
			LowSpecGraphicsBridge.SetTargetFrameRate(-1);
			// A second -1 must not overwrite the saved cap of 30 with -1.
			LowSpecGraphicsBridge.SetTargetFrameRate(-1);
			Assert.Equal(-1, LowSpecGraphicsBridge.GetTargetFrameRate());
			LowSpecGraphicsBridge.EndUncappedFrameRate();
			Assert.Equal(30, Application.targetFrameRate);

			LowSpecGraphicsBridge.SetTargetFrameRate(-1);
			// A concrete rate set while uncapped becomes the cap that EndUncappedFrameRate
			// restores.
			LowSpecGraphicsBridge.SetTargetFrameRate(45);
			LowSpecGraphicsBridge.EndUncappedFrameRate();
			Assert.Equal(45, Application.targetFrameRate);
		}

		[Fact]
		public void BytesAndJsonHelpers()
		{
			byte[] bytes = new byte[6];
			// WriteTo is little-endian: 0x01020304 is written as 04 03 02 01, and 22000 (0x55F0)
			// as F0 55.
			bytes.WriteTo(0, 0x01020304);
			bytes.WriteTo(4, (ushort)22000);
			Assert.Equal("04030201F055", bytes.ToHex("X2"));

			VersionInfo info = JsonHelper.FromJson<VersionInfo>("{\"apkVersion\":\"1.2\",\"Files\":[\"a\"]}");
			Assert.Equal("1.2", info.apkVersion);
			Assert.Equal(new[] { "a" }, info.Files);
			// 2.9 read into a long becomes 2: it is cut, not rounded.
			Dictionary<string, long> numbers = JsonHelper.FromJson<Dictionary<string, long>>("{\"a\":2.9}");
			Assert.Equal(2L, numbers["a"]);
			Dictionary<string, double> fractions = JsonHelper.ToObject<Dictionary<string, double>>("{\"a\":3}");
			Assert.Equal(3.0, fractions["a"]);
		}

		[Fact]
		public void NamesLayersAndLookups()
		{
			// The lookups find each layer of the settings file the build ships at its index.
			Dictionary<string, int> shipped = new Dictionary<string, int>();
			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Layers.txt")))
			{
				// Each line is an index, a space, then a name; a split count of 2 keeps any later
				// spaces inside the name.
				string[] layer = line.Split(' ', 2);
				shipped[layer[1]] = int.Parse(layer[0]);
				Assert.Equal(shipped[layer[1]], LayerNames.GetLayerInt(layer[1]));
			}
			Assert.Equal(shipped["长驻游戏单位"], LayerNames.ChangJingGameUnitLayer);
			Assert.Equal(-1, LayerNames.GetLayerInt("NoSuchLayer"));
			Assert.True(Extension.IsTexture(".png"));
			// IsTexture compares the extension case-sensitively.
			Assert.False(Extension.IsTexture(".Png"));

			GameObject go = new GameObject("x");
			Dictionary<int, GameObject> byId = new Dictionary<int, GameObject> { { go.GetInstanceID(), go } };
			Assert.Same(go, byId.GetGameObjectByInstanceId(go.GetInstanceID()));
			// An absent id gives null, not an exception.
			Assert.Null(byId.GetGameObjectByInstanceId(-12345));

			AddressablePath.InitFromBaseUrl("http://127.0.0.1:8080");
			Assert.Equal("http://127.0.0.1:8080/PC/StreamingAssets", AddressablePath.RemoteLoadPath);
		}

		[Fact]
		public void LogAndPerfSessionsWriteTheirLines()
		{
			string log = CaptureLog(() =>
			{
				Log.DebugRed("hot");
				Log.Error(new InvalidOperationException("boom"));
				LoadPerfAbSession.Begin();
				LoadPerfAbSession.LoadedBundles.Add("a.assetbundle");
				// This call comes after the session has ended and must add no second summary line.
				LoadPerfAbSession.EndFlush("Map01");
				LoadPerfAbSession.EndFlush("Map01");
			});

			Assert.Contains("<color=red>hot</color>", log);
			Assert.Contains("boom", log);
			Assert.Single(log.Split('\n'), l => l.Contains("AB_SESSION_SUMMARY scene=Map01"));
			Assert.Contains("AB_LOADED_LIST count=1 names=a.assetbundle", log);
			Assert.False(LoadPerfAbSession.Active);
		}
	}
}
