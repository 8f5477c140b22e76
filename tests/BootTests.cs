/*
 * End-to-end tests of the boot. Each test publishes a version file and a zipped code bundle under
 * a temporary folder, serves them with CdnServer on a port found free in the constructor, builds
 * the boot scene's Init with its tip panel, and steps the engine host until the boot is Ready or
 * Failed. ETHotfix.Init is the entry the loaded bundle runs, so a good boot ends by starting this
 * very assembly. Console output goes to a log that the tests search for boot tags. The Engine
 * collection keeps these tests from running in parallel, since they share static engine state.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ContentServer;
using ETModel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ETHotfix
{
	/// <summary>
	/// The tests' hot-fix: BootTests pack this test assembly into code.assetbundle, and
	/// Hotfix.LoadHotfixAssembly calls Start on the copy it loads.
	/// </summary>
	public static class Init
	{
		public static void Start()
		{
			// A non-null Update shows the hot-fix ran. The constructor clears it, so only a fresh
			// load can set it again.
			ETModel.Game.Hotfix.Update = () => { };
			// Calls back into the Init that loaded this copy, which the tests then wait to see at
			// Ready.
			ETModel.Init.instance.OnHotfixReady();
		}
	}
}

namespace Tests
{
	/// <summary>
	/// The boot and its cache: Init booting against the content server stand-in on a free loopback
	/// port (named by a GlobalProto in the editor's Resources folder under the test's data root).
	/// </summary>
	[Collection("Engine")]
	public class BootTests : IDisposable
	{
		/// <summary>
		/// The tip the server-down case and the missing Version.txt case both expect.
		/// </summary>
		private const string VersionTip = "Không thể kiểm tra phiên bản. Vui lòng kiểm tra kết nối và thử lại.";

		/// <summary>
		/// A new folder for each test instance, so cached and served files never carry over to
		/// another test. Dispose deletes it.
		/// </summary>
		private readonly string root = Path.Combine(Path.GetTempPath(), "boot-" + Guid.NewGuid().ToString("N"));
		private readonly StringWriter log = new StringWriter();
		private readonly TextWriter console = Console.Out;
		private readonly int port;
		private CdnServer server;
		private Text tip;
		private GameObject tips;

		public BootTests()
		{
			EngineHost.Reset();
			EngineHost.DataRoot = Path.Combine(this.root, "unity");
			// Port 0 makes the system pick a free port. It is read and the listener released, so
			// the server started in Serve can bind it later.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			this.port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			// GlobalProto names this port before any server runs, so a boot started before Serve
			// fails to connect.
			Directory.CreateDirectory(Path.Combine(Application.dataPath, "Resources"));
			File.WriteAllText(Path.Combine(Application.dataPath, "Resources", "GlobalProto.txt"),
				"{\"AssetBundleServerUrl\":\"http://127.0.0.1:" + this.port + "/\",\"Address\":\"127.0.0.1:1\"}");
			// Synchronized so writes from any thread land whole in the log that tests read with
			// ToString.
			Console.SetOut(TextWriter.Synchronized(this.log));
			Game.Hotfix.Update = null;
		}

		public void Dispose()
		{
			Console.SetOut(this.console);
			// server stays null in tests that never call Serve.
			this.server?.Dispose();
			EngineHost.Reset();
			// Deletion errors are swallowed so they cannot replace the test's own result.
			try { Directory.Delete(this.root, true); } catch (Exception) { }
		}

		/// <summary>
		/// Sits under the served cdn folder, so a request for /PC/StreamingAssets/x reaches this
		/// folder, which is the prefix Requests matches.
		/// </summary>
		private string Cdn => Path.Combine(this.root, "cdn", "PC", "StreamingAssets");

		private string Cache => PathHelper.AppHotfixResPath;

		/// <summary>Puts code.assetbundle (this assembly as Hotfix.dll, unless other bytes) and Version.txt listing it on the server.</summary>
		private string Publish(string version, byte[] bundle = null, string md5 = null)
		{
			Directory.CreateDirectory(this.Cdn);
			string path = Path.Combine(this.Cdn, "code.assetbundle");
			if (bundle == null)
			{
				using (ZipArchive zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
				{
					ZipArchiveEntry entry = zip.CreateEntry("Hotfix.dll.bytes");
					// A fixed entry time keeps the zip's bytes, and so its MD5, equal each time
					// the same assembly is packed. The version-2 publish in the fast-path test
					// relies on the cached bundle still matching.
					entry.LastWriteTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
					using (Stream stream = entry.Open())
					{
						stream.Write(File.ReadAllBytes(typeof(BootTests).Assembly.Location));
					}
				}
			}
			else
			{
				File.WriteAllBytes(path, bundle);
			}
			// The true MD5 is returned even when md5 lists another hash, so tests can compare the
			// cache against the real bytes.
			string real = MD5Helper.CalculateFileMD5(path);
			VersionConfig config = new VersionConfig { Version = version };
			// md5 lets a test list a hash the served bytes don't have, which makes every download
			// fail verification.
			config.FileInfoDict["code.assetbundle"] = new FileVersionInfo { File = "code.assetbundle", MD5 = md5 ?? real, Size = new FileInfo(path).Length };
			File.WriteAllText(Path.Combine(this.Cdn, "Version.txt"), JsonHelper.ToJson(config));
			return real;
		}

		private void Serve()
		{
			this.server = new CdnServer(Path.Combine(this.root, "cdn"), this.port).Start();
		}

		/// <summary>
		/// Counts requests for one published file. The server drops query strings before recording,
		/// so they don't change the count.
		/// </summary>
		private int Requests(string file) => this.server.Requests.Count(r => r.Path == "/PC/StreamingAssets/" + file);

		/// <summary>The boot scene's Init as Unity creates it, with the tip panel Init looks for.</summary>
		private ETModel.Init NewInit()
		{
			// Each call starts a boot on a reset host, because the fast-path test boots three
			// times in a row.
			EngineHost.Reset();
			this.tips = new GameObject("Tips");
			GameObject panel = new GameObject("UpDataTipes");
			panel.transform.SetParent(this.tips.transform, false);
			// The retry tests later reach a Button on the panel through tip.transform.parent, so
			// this nesting must stay.
			GameObject text = new GameObject("Text (1)");
			text.transform.SetParent(panel.transform, false);
			this.tip = text.AddComponent<Text>();
			// Starts hidden. The failure tests expect Init to show it, and a good retry to hide it
			// again.
			this.tips.SetActive(false);
			ETModel.Init init = new GameObject("Init").AddComponent<ETModel.Init>();
			init.tipsItem = this.tips;
			return init;
		}

		private static void StepUntil(Func<bool> done)
		{
			// The 20-second cap stops a stuck boot from hanging the run. The caller's asserts then
			// fail on whatever state was reached.
			DateTime deadline = DateTime.Now.AddSeconds(20);
			while (!done() && DateTime.Now < deadline)
			{
				EngineHost.Step();
				// Each step runs one frame. The sleep gives server and download threads time
				// between frames.
				Thread.Sleep(5);
			}
		}

		private static BootStage Run(ETModel.Init init)
		{
			// The instance check keeps a test from reading a stale Init left by an earlier boot.
			StepUntil(() => ETModel.Init.instance == init && (init.BootStage == BootStage.Ready || init.BootStage == BootStage.Failed));
			return init.BootStage;
		}

		/// <summary>Runs a task of the text helpers to its end, stepping frames as the host would.</summary>
		private static T Wait<T>(Task<T> task)
		{
			StepUntil(() =>
			{
				// Game.System is updated on each poll too, so work it drives moves on between
				// checks.
				Game.System.Update();
				return task.IsCompleted;
			});
			// A faulted task makes Result throw AggregateException, which the 404 check further
			// down relies on.
			return task.Result;
		}

		[Fact]
		public void BootDownloadsVerifiedCodeAndStartsTheHotfix()
		{
			string md5 = this.Publish("1");
			this.Serve();

			Assert.Equal(BootStage.Ready, Run(this.NewInit()));

			Assert.Equal(md5, MD5Helper.CalculateFileMD5(Path.Combine(this.Cache, "code.assetbundle")));
			// The complete marker names the version just installed.
			Assert.Equal("1", File.ReadAllText(BootUpdateCache.CompleteMarkerPath));
			Assert.Empty(Directory.GetFiles(this.Cache, "*.tmp"));
			Assert.NotNull(Game.Hotfix.Update);
			Assert.Equal(1, this.Requests("Version.txt"));
			Assert.Equal(1, this.Requests("code.assetbundle"));
			string text = this.log.ToString();
			// The first boot tag must come before the hot-fix start tag in the log.
			Assert.True(text.IndexOf("[BOOT_01_INIT]") < text.IndexOf("[BOOT_08_HOTFIX_BEGIN]"));
		}

		[Fact]
		public void SameVersionTakesTheFastPath_NewVersionDeletesStaleFilesAndKeepsMatchingOnes()
		{
			this.Publish("1");
			this.Serve();
			Assert.Equal(BootStage.Ready, Run(this.NewInit()));

			Assert.Equal(BootStage.Ready, Run(this.NewInit()));
			// The second boot of version 1 takes the fast path and downloads nothing, so the count
			// stays at 1.
			Assert.Contains("fastPath=True", this.log.ToString());
			Assert.Equal(1, this.Requests("code.assetbundle"));

			// The new version deletes a file it doesn't list. The code bundle, whose MD5 is
			// unchanged thanks to the fixed zip time, is not fetched again.
			File.WriteAllText(Path.Combine(this.Cache, "old.assetbundle"), "stale");
			this.Publish("2");
			Assert.Equal(BootStage.Ready, Run(this.NewInit()));
			Assert.False(File.Exists(Path.Combine(this.Cache, "old.assetbundle")));
			Assert.Equal(1, this.Requests("code.assetbundle"));
			Assert.Equal("2", File.ReadAllText(BootUpdateCache.CompleteMarkerPath));
		}

		[Fact]
		public void ServerDownFailsWithTheRetryTip_RetryAfterTheServerStartsEndsReady()
		{
			this.Publish("1");
			ETModel.Init init = this.NewInit();

			// Nothing listens on the port yet, so the version request fails.
			Assert.Equal(BootStage.Failed, Run(init));
			Assert.Equal(VersionTip, this.tip.text);
			Assert.True(this.tips.activeSelf);

			this.Serve();
			// Clicking the panel is the retry path. BootGeneration counts boots, so 2 means a
			// single retry.
			this.tip.transform.parent.GetComponent<Button>().onClick.Invoke();
			StepUntil(() => init.BootStage == BootStage.Ready);

			Assert.Equal(BootStage.Ready, init.BootStage);
			Assert.Equal(2, init.BootGeneration);
			Assert.False(this.tips.activeSelf);
		}

		[Theory]
		[InlineData("http", VersionTip)]
		[InlineData("md5", "Tài nguyên tải về không hợp lệ. Vui lòng thử lại.")]
		[InlineData("hotfix", "Không thể tải phiên bản game. Vui lòng thử lại.")]
		public void EachFailureKindEndsFailedWithItsTipAndNoCompleteMarker(string kind, string expectedTip)
		{
			// hotfix serves bytes that aren't a zip, md5 lists a hash the bundle lacks, and http
			// removes Version.txt so the server answers 404.
			this.Publish("1", kind == "hotfix" ? Encoding.UTF8.GetBytes("not a bundle") : null, kind == "md5" ? new string('0', 32) : null);
			if (kind == "http")
			{
				File.Delete(Path.Combine(this.Cdn, "Version.txt"));
			}
			this.Serve();

			Assert.Equal(BootStage.Failed, Run(this.NewInit()));

			Assert.Equal(expectedTip, this.tip.text);
			// Created first, so the file checks below have a folder even when the boot failed
			// before making one.
			Directory.CreateDirectory(this.Cache);
			Assert.False(File.Exists(BootUpdateCache.CompleteMarkerPath));
			// A bad MD5 is tried three times and never replaces the bundle; a broken hot-fix bundle is dropped.
			Assert.Equal(kind == "md5" ? 3 : kind == "hotfix" ? 1 : 0, this.Requests("code.assetbundle"));
			Assert.False(File.Exists(Path.Combine(this.Cache, "code.assetbundle")));
			Assert.Empty(Directory.GetFiles(this.Cache, "*.tmp"));
		}

		[Fact]
		public void RetryAfterABundleWithoutTheHotfixReadsTheNewBundle()
		{
			// A valid zip with no Hotfix.dll.bytes entry, so the boot fails after the download
			// succeeds.
			MemoryStream empty = new MemoryStream();
			using (ZipArchive zip = new ZipArchive(empty, ZipArchiveMode.Create, true))
			{
				zip.CreateEntry("other.bytes");
			}
			this.Publish("1", empty.ToArray());
			this.Serve();
			ETModel.Init init = this.NewInit();
			Assert.Equal(BootStage.Failed, Run(init));
			Assert.Contains("Hotfix.dll not found in code.assetbundle", this.log.ToString());

			// Republished as the same version 1. The request count of 2 shows the retry fetched
			// the bundle again.
			this.Publish("1");
			this.tip.transform.parent.GetComponent<Button>().onClick.Invoke();
			StepUntil(() => init.BootStage == BootStage.Ready);

			Assert.Equal(BootStage.Ready, init.BootStage);
			Assert.Equal(2, this.Requests("code.assetbundle"));
		}

		[Fact]
		public void ARunSupersededByARetryDropsItsResult()
		{
			this.Publish("1");
			// A listener that accepts but never answers holds the first boot in its version
			// request.
			TcpListener slow = new TcpListener(IPAddress.Loopback, 0);
			slow.Start();
			File.WriteAllText(Path.Combine(Application.dataPath, "Resources", "GlobalProto.txt"),
				"{\"AssetBundleServerUrl\":\"http://127.0.0.1:" + ((IPEndPoint)slow.LocalEndpoint).Port + "/\",\"Address\":\"127.0.0.1:1\"}");
			Task<TcpClient> held = slow.AcceptTcpClientAsync();
			ETModel.Init init = this.NewInit();
			StepUntil(() => held.IsCompleted);

			// Fails this boot by hand and retries against the real server while the first run,
			// generation 1, is still waiting.
			init.OnBootFailed(BootRequestFailureKind.Network, 0);
			this.Serve();
			// Points the loaded config at the real server for the retry.
			GlobalConfigComponent.Instance.GlobalProto.AssetBundleServerUrl = "http://127.0.0.1:" + this.port + "/";
			init.RetryBoot();
			StepUntil(() => init.BootStage == BootStage.Ready);

			using (TcpClient client = held.Result)
			{
				// Only now does the first run's request get a reply. That run must log BOOT_STALL
				// and leave the stage and tip alone.
				client.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
				StepUntil(() => this.log.ToString().Contains("[BOOT_STALL]"));
			}
			slow.Stop();

			Assert.Contains("[BOOT_STALL] gen mismatch after version stage gen=1", this.log.ToString());
			Assert.Equal(BootStage.Ready, init.BootStage);
			Assert.False(this.tips.activeSelf);
		}

		private class Ticker : ETModel.Component, IUpdate, IFixedUpdate, ILateUpdate
		{
			public int Updates, FixedUpdates, LateUpdates;

			public void Update() => this.Updates++;

			public void FixedUpdate() => this.FixedUpdates++;

			public void LateUpdate() => this.LateUpdates++;
		}

		[Fact]
		public void InitForwardsFramesToQueuedWorkTheHotfixAndGameSystem()
		{
			ETModel.Init init = this.NewInit();
			Run(init);
			Ticker ticker = Game.Scene.AddComponent<Ticker>();
			string calls = "";
			Game.Hotfix.Update = () => calls += "U";
			Game.Hotfix.FixedUpdate = () => calls += "F";
			Game.Hotfix.LateUpdate = () => calls += "L";
			Game.Hotfix.OnApplicationBackground = () => calls += "B";
			Game.Hotfix.OnApplicationForeground = () => calls += "G";
			Game.Hotfix.OnApplicationQuit = () => calls += "Q";
			// Posted work runs in the frame's update before the hot-fix Update, which the expected
			// order below checks.
			OneThreadSynchronizationContext.Instance.Post(_ => calls += "P", null);

			EngineHost.Step(0.05f);
			EngineHost.SendApplicationPause(true);
			EngineHost.SendApplicationPause(false);
			EngineHost.SendApplicationQuit();

			// One 0.05 step gives one or more fixed updates, then posted work, Update and
			// LateUpdate. Pause true and false map to background then foreground, and quit comes
			// last.
			Assert.Matches("^F+PULBGQ$", calls);
			Assert.Equal(1, ticker.Updates);
			Assert.Equal(1, ticker.LateUpdates);
			// 0.05 may hold several fixed steps, so only at least one is required.
			Assert.True(ticker.FixedUpdates >= 1);
			Game.Scene.RemoveComponent<Ticker>();
		}

		/// <summary>
		/// Turns a request's outcome into its BootRequestException, or null on success. Other
		/// exceptions still propagate.
		/// </summary>
		private static async Task<BootRequestException> FailureOf(string url, int timeout)
		{
			using (UnityWebRequestAsync request = ObjectFactory.Create<UnityWebRequestAsync>(true))
			{
				try
				{
					await request.DownloadAsync(url, timeout);
					return null;
				}
				catch (BootRequestException e)
				{
					return e;
				}
			}
		}

		[Fact]
		public void TextRequestsForTheHotfixAndTheirFailureKinds()
		{
			this.Serve();
			Directory.CreateDirectory(this.Cdn);
			// Version.txt sits one level above StreamingAssets, where LoadCurVersionInfoAsynac
			// reads it relative to abResUrl.
			File.WriteAllText(Path.Combine(this.root, "cdn", "PC", "Version.txt"), "{\"apkVersion\":\"1.2\",\"Files\":[\"a\"]}");
			File.WriteAllText(Path.Combine(this.root, "cdn", "shop.txt"), "shop");
			string url = "http://127.0.0.1:" + this.port;
			GameObject host = new GameObject("Init");
			// Kept inactive. It only supplies abResUrl to the helpers.
			host.SetActive(false);
			ETModel.Init.instance = host.AddComponent<ETModel.Init>();
			ETModel.Init.instance.abResUrl = url;
			Game.Scene.AddComponent<GlobalConfigComponent>();

			VersionInfo info = Wait(DownloadAssetBulderHelper.LoadCurVersionInfoAsynac());
			Assert.Equal("1.2", info.apkVersion);
			Assert.Equal(new[] { "a" }, info.Files);
			Assert.Equal("shop", Wait(DownloadAssetBulderHelper.LoadIngotShopInfoAsynac(url + "/shop.txt")));
			Assert.Equal("shop", Wait(DownloadAssetBulderHelper.LoadShopPayAsynac(url + "/shop.txt")));
			WWWForm form = new WWWForm();
			form.AddField("name", "A B");
			Assert.Equal("shop", Wait(DownloadAssetBulderHelper.SetPosRealNameUrl(url + "/shop.txt", form)));
			// The form body is URL-encoded, with the space sent as %20.
			Assert.Contains(this.server.Requests, r => r.Method == "POST" && r.Body == "name=A%20B");

			Exception missing = Assert.Throws<AggregateException>(() => Wait(DownloadAssetBulderHelper.LoadIngotShopInfoAsynac(url + "/none.txt")));
			// The faulted task's exception is nested, so GetBaseException is needed to reach the
			// BootRequestException and its 404.
			Assert.Equal(404, ((BootRequestException)missing.InnerException.GetBaseException()).HttpCode);
			Assert.Equal(BootRequestFailureKind.Http, Wait(FailureOf(url + "/none.txt", 0)).Kind);
			TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			// The listener never answers, so a timeout of 1 ends as Timeout. Once the listener is
			// stopped, the same port refuses connections and the request ends as Network.
			Assert.Equal(BootRequestFailureKind.Timeout, Wait(FailureOf("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/", 1)).Kind);
			silent.Stop();
			Assert.Equal(BootRequestFailureKind.Network, Wait(FailureOf("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/", 0)).Kind);

			Directory.CreateDirectory(this.Cache);
			File.WriteAllText(Path.Combine(this.Cache, "a.assetbundle"), "abc");
			// The file holds abc, so this is its MD5 as lowercase hex.
			Assert.Equal("900150983cd24fb0d6963f7d28e17f72", DownloadAssetBulderHelper.GetBundleMD5("a.assetbundle"));
			// A .tmp name and a missing file both give no hash.
			Assert.Equal("", DownloadAssetBulderHelper.GetBundleMD5("a.assetbundle.tmp"));
			Assert.Equal("", DownloadAssetBulderHelper.GetBundleMD5("none.assetbundle"));
		}

		[Fact]
		public void BootLogFatalReportsTheCacheConfigAndException()
		{
			Game.Scene.AddComponent<GlobalConfigComponent>();

			BootLog.Fatal("HOTFIX", "why", new InvalidOperationException("boom", new Exception("inner")));

			string text = this.log.ToString();
			Assert.Contains("Error: [BOOT_FATAL]", text);
			Assert.Contains("AppHotfixResPath=" + PathHelper.AppHotfixResPath, text);
			Assert.Contains("reason=why", text);
			// versionUrl is the GlobalProto URL with PC/StreamingAssets/Version.txt appended.
			Assert.Contains("versionUrl=http://127.0.0.1:" + this.port + "/PC/StreamingAssets/Version.txt", text);
			Assert.Contains("exType=System.InvalidOperationException", text);
			Assert.Contains("innerMessage=inner", text);
		}

		[Fact]
		public void FastPathNeedsVersionAndMarkerNamingTheRemoteVersion()
		{
			VersionConfig remote = new VersionConfig { Version = "5" };
			// No marker exists yet, so a full MD5 check is required.
			Assert.False(BootUpdateCache.CanSkipFullMd5(remote));

			BootUpdateCache.PersistSuccess(remote);
			Assert.True(BootUpdateCache.CanSkipFullMd5(remote));
			Assert.False(BootUpdateCache.CanSkipFullMd5(new VersionConfig { Version = "6" }));

			// MarkIncomplete alone blocks the fast path, even though the version file is still in
			// place.
			BootUpdateCache.MarkIncomplete();
			Assert.False(BootUpdateCache.CanSkipFullMd5(remote));

			BootUpdateCache.MarkComplete("5");
			// A version file that won't parse also blocks the fast path, even with a matching
			// marker.
			File.WriteAllText(BootUpdateCache.VersionPath, "{not json");
			Assert.False(BootUpdateCache.CanSkipFullMd5(remote));
		}

		[Fact]
		public void CacheWritesAreAtomicAndLeftoverTempFilesAreCleared()
		{
			BootUpdateCache.EnsureHotfixDir();
			string path = Path.Combine(this.Cache, "a.txt");
			File.WriteAllText(path, "old");
			File.WriteAllText(Path.Combine(this.Cache, "code.assetbundle.tmp"), "partial");

			BootUpdateCache.AtomicWriteText(path, "new");
			Assert.Equal("new", File.ReadAllText(path));
			Assert.False(File.Exists(path + ".tmp"));

			BootUpdateCache.DeleteTmpFiles();
			// DeleteTmpFiles removed the leftover code.assetbundle.tmp and kept a.txt.
			Assert.Equal(new[] { "a.txt" }, Directory.GetFiles(this.Cache).Select(Path.GetFileName));
			Assert.True(BootUpdateCache.IsReservedCacheFile("UpdateComplete.marker"));
			// The .tmp suffix is matched without regard to case.
			Assert.True(BootUpdateCache.IsReservedCacheFile("x.TMP"));
			Assert.False(BootUpdateCache.IsReservedCacheFile("version.txt"));

			File.WriteAllText(Path.Combine(this.Cache, "code.assetbundle"), "code");
			BootUpdateCache.MarkComplete("5");
			BootUpdateCache.InvalidateCodeBundle();
			// InvalidateCodeBundle leaves only a.txt in the folder.
			Assert.Equal(new[] { "a.txt" }, Directory.GetFiles(this.Cache).Select(Path.GetFileName));
		}
	}
}
