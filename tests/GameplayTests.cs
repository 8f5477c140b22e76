/*
 * Drives gameplay code through simulated frames. Each test gets a fresh engine host with its own
 * temp data root and a scene holding timer, bundle and resource components. Assets come from zip
 * files that the helpers write into the hot-fix resource folder. Frames advances the host and
 * forwards FixedUpdate to Game.System, which is how scene components such as BiosAi move, while
 * MonoBehaviours are stepped by the host itself. The tests cover creature movement, fading, death
 * and culling; A* paths over a saved map grid; sound banks and background audio; and prefab
 * behaviours, each checked by its visible effect. Dispose removes components and deletes the temp
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using EnhancedUI.EnhancedScroller;
using ETModel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Creatures, path finding, audio and the prefab behaviours, each driven through
	/// the stand-in host's frames and messages under its own temp data root.
	/// </summary>
	[Collection("Engine")]
	public class GameplayTests : IDisposable
	{
		private readonly string root;

		public GameplayTests()
		{
			EngineHost.Reset();
			// A new GUID folder for each instance means no two tests share bundle or map files.
			this.root = Path.Combine(Path.GetTempPath(), "play-tests-" + Guid.NewGuid().ToString("N"));
			EngineHost.DataRoot = this.root;
			Directory.CreateDirectory(PathHelper.AppHotfixResPath);
			// This field is static, so it is cleared for every test rather than carried over from
			// an earlier one.
			AssetBundleComponent.AssetBundleManifestObject = null;
			Game.Scene.AddComponent<TimerComponent>();
			Game.Scene.AddComponent<AssetBundleComponent>();
			Game.Scene.AddComponent<ResourcesComponent>();
		}

		public void Dispose()
		{
			// BiosAi and AssetBundleComponent are taken off the scene before the host is reset.
			Game.Scene.RemoveComponent<BiosAi>();
			Game.Scene.RemoveComponent<AssetBundleComponent>();
			EngineHost.Reset();
			// An IOException while deleting is swallowed, so cleanup cannot fail a test that
			// passed.
			try { Directory.Delete(this.root, true); } catch (IOException) { }
		}

		/// <summary>A bundle (the stand-in's zip) in the hot-fix cache holding one asset entry.</summary>
		private static void Bundle(string bundle, string entry)
		{
			using (ZipArchive zip = ZipFile.Open(Path.Combine(PathHelper.AppHotfixResPath, bundle + ".assetbundle"), ZipArchiveMode.Create))
			{
				// Each entry is created empty and closed at once. Only its name marks the asset
				// the bundle holds.
				zip.CreateEntry(entry).Open().Dispose();
			}
		}

		/// <summary>A prefab bundle whose asset carries a MonoReference holding the named clips (a sound bank).</summary>
		private static void Bank(string name, params string[] clips)
		{
			// The file is written under the lower-cased name but loaded under the original case,
			// so the loader must match bundle names regardless of case.
			Bundle(name.ToLower(), name + ".prefab");
			AssetBundleComponent.Instance.LoadBundle(name);
			// The asset key is the entry name without its extension. For example,
			// "SkillSound.prefab" is read as GetAsset("SkillSound", "SkillSound").
			GameObject prefab = (GameObject)AssetBundleComponent.Instance.GetAsset(name, name);
			MonoReference reference = prefab.AddComponent<MonoReference>();
			foreach (string clip in clips)
			{
				// Each clip is keyed by its own name and lasts 1 s.
				reference.datas.Add(new MonoReferenceData { type = MonoReferenceType.AudioClip, key = clip, obj = AudioClip.Create(clip, 1f) });
			}
		}

		/// <summary>Steps frames for the given seconds, forwarding FixedUpdate to Game.System as Init does.</summary>
		private static void Frames(float seconds, float dt = 0.02f)
		{
			// The step count is seconds / dt rounded, so 0.2 s at 0.02 gives 10 steps. Rounding
			// keeps a quotient such as 9.9999 from losing a step.
			for (int i = 0; i < (int)Math.Round(seconds / dt); i++)
			{
				EngineHost.Step(dt);
				// FixedUpdate is forwarded after every host step, because nothing else calls it
				// for scene components here.
				Game.System.FixedUpdate();
			}
		}

		private static GameObject Go(string name, GameObject parent = null, params Type[] components)
		{
			GameObject go = new GameObject(name, components);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			return go;
		}

		/// <summary>
		/// Reads the alpha of _BaseColor on the renderer's material. New creatures start at 0 and
		/// fade in from there.
		/// </summary>
		private static float Alpha(Renderer renderer) => renderer.material.GetColor("_BaseColor").a;

		private static AudioPlayRecord LastPlay(AudioSource source) => source.PlayLog[source.PlayLog.Count - 1];

		/// <summary>The state an Animator holds after playing <paramref name="state"/>.</summary>
		private static int StateHash(string state)
		{
			// A fresh Animator playing the same state name gives the hash to compare against, so
			// no hash is written into the tests.
			Animator probe = new GameObject("Probe").AddComponent<Animator>();
			probe.Play(state);
			return probe.GetCurrentAnimatorStateInfo(0).fullPathHash;
		}

		// ---------- creatures ----------

		[Fact]
		public void AddBio_MovesFadesInDiesAndIsCulled()
		{
			Bundle("fish", "Fish.prefab");
			AssetBundleComponent.Instance.LoadBundle("fish");
			GameObject prefab = (GameObject)AssetBundleComponent.Instance.GetAsset("fish", "Fish");
			prefab.AddComponent<SkinnedMeshRenderer>().sharedMaterials = new[] { new Material(Shader.Find("Universal Render Pipeline/Lit")) };
			BiosAi ai = Game.Scene.AddComponent<BiosAi>();
			int died = 0, culledDied = 0;

			bio fish = ai.AddBio("Fish", Vector3.zero, Vector3.right, 2, 1.5f, () => died++);
			// This one starts 0.1 inside the radius-30 circle. At 2 per second it crosses the edge
			// within the first frames.
			bio leaving = ai.AddBio("Fish", new Vector3(29.9f, 0, 0), Vector3.right, 2, 15, () => culledDied++);
			Assert.Equal(2, ai.BiosCount("Fish"));
			Assert.Equal(0f, Alpha(fish.bioGo.GetComponent<SkinnedMeshRenderer>()));

			Frames(0.2f);
			// Speed 2 over 10 steps of 0.02 s gives x = 0.4.
			Assert.Equal(0.4f, fish.position.x, 3);
			// Alpha rises by 1 per second from 0, reaching 0.2 after 0.2 s.
			Assert.Equal(0.2f, Alpha(fish.bioGo.GetComponent<SkinnedMeshRenderer>()), 3);
			// The second left the exist circle (radius 30 round the origin): dropped without dying.
			Assert.Equal(1, ai.BiosCount("Fish"));
			Assert.False(leaving.bioGo.activeSelf);
			Assert.Equal(0, culledDied);

			// The total time is now 1.7 s, past the 1.5 passed as fish's fifth argument, so its
			// death callback runs once.
			Frames(1.5f);
			Assert.Equal(1, died);
			Assert.False(fish.bioGo.activeSelf);
			Assert.Equal(0, ai.BiosCount("Fish"));
			Assert.Empty(ai.bios);
			// Both the dead fish and the culled one were returned to the Fish pool.
			Assert.Equal(2, ResourcesComponent.Instance.PoolDic["Fish"].PoolList.Count);
		}

		[Fact]
		public void FollowPlayer_GroundMove_RemoveBiosAndClearAll()
		{
			Bundle("fish", "Fish.prefab");
			Bundle("shark", "Shark.prefab");
			GameObject ground = Go("Ground", null, typeof(BoxCollider));
			ground.tag = "Ground";
			ground.GetComponent<BoxCollider>().size = new Vector3(100, 1, 100);
			ground.transform.position = new Vector3(0, -0.5f, 0);
			GameObject player = Go("Player");
			player.transform.position = new Vector3(10, 0, 0);
			BiosAi ai = Game.Scene.AddComponent<BiosAi>();
			// A radius of 100 keeps all four creatures inside the circle, so only lifetime and
			// ground rules remove any.
			ai.SetBioExistCircle(Vector3.zero, 100);
			int died = 0;

			bio follower = ai.AddBio("Fish", Vector3.zero, Vector3.forward, 1, 15, () => died++);
			follower.setFollowPlayer(player.transform, 5);
			// The ground's top is at y 0 (centre -0.5, height 1), so the 1 passed here shows up as
			// position.y 1.
			follower.SetGroundMove(true, 1f);
			ai.AddBio("Fish", new Vector3(5, 0, 5), Vector3.forward, 1, 15, () => died++);
			ai.AddBio("Shark", new Vector3(-5, 0, 0), Vector3.forward, 1, 15, () => died++);
			bio offGround = ai.AddBio("Shark", new Vector3(60, 0, 0), Vector3.forward, 1, 15, () => died++);
			// The ground box spans -50 to 50 on x and z, so this shark at x 60 is off it. With the
			// third argument true it dies there, giving died 1 and leaving one Shark.
			offGround.SetGroundMove(true, 0, true);

			Frames(0.4f);
			Assert.True(follower.direction.x > 0.5f, "heading turns toward the player: " + follower.direction);
			Assert.Equal(1f, follower.position.y, 3);
			Assert.Equal(1, died);
			Assert.Equal(1, ai.BiosCount("Shark"));

			// RemoveBios runs the death callback for both remaining Fish, so died goes from 1 to
			// 3. ClearAll then does the same for the last Shark, making it 4.
			ai.RemoveBios("Fish");
			Assert.Equal(3, died);
			Assert.Equal(0, ai.BiosCount("Fish"));
			ai.ClearAll();
			Assert.Equal(4, died);
			Assert.Empty(ai.bios);
		}

		[Fact]
		public void EachStepMovesEveryLiveCreatureOnceAndCullsAllThatLeft()
		{
			Bundle("fish", "Fish.prefab");
			BiosAi ai = Game.Scene.AddComponent<BiosAi>();
			// The creatures at x 40, 50 and 60 all start outside the default radius-30 circle, so
			// a single step must drop all three.
			for (int x = 40; x <= 60; x += 10)
			{
				ai.AddBio("Fish", new Vector3(x, 0, 0), Vector3.right);
			}
			Frames(0.02f);
			Assert.Empty(ai.bios);

			// The first dies on the second step; the one after it still moves on that step.
			ai.AddBio("Fish", Vector3.zero, Vector3.right, 2, 0.01f);
			// The runner is added right after the short-lived one. Ten steps at 2 per second put
			// it at x 0.4, so it also moved on the step where the one before it died.
			bio runner = ai.AddBio("Fish", Vector3.zero, Vector3.right, 2);
			// Off the ground (there is none) a ground follower keeps its height.
			bio follower = ai.AddBio("Fish", new Vector3(0, 0.5f, 0), Vector3.right, 2);
			follower.SetGroundMove(true, 1f);
			Frames(0.02f);
			// The height is read after one step, so any first-step change is excluded, and the
			// later steps must keep it.
			float height = follower.position.y;
			Frames(0.18f);
			// The short-lived creature is gone, leaving the runner and the follower.
			Assert.Equal(2, ai.bios.Count);
			Assert.Equal(0.4f, runner.position.x, 3);
			Assert.Equal(height, follower.position.y, 3);
		}

		// ---------- path finding ----------

		private static List<AstarNode> FindPath(int sx, int sz, int tx, int tz)
		{
			List<AstarNode> found = null;
			AstarPathfinder finder = ObjectFactory.Create<AstarPathfinder, AstarNode, AstarNode, AstarFindCallback>(
				AstarComponent.Instance.GetNode(sx, sz), AstarComponent.Instance.GetNode(tx, tz), path => found = path, false);
			// FindPah runs on a pool thread and is waited for. NotifyComplete is called on this
			// thread only after IsDone is true, and that is what sets found.
			System.Threading.Tasks.Task.Run(finder.FindPah).Wait();
			Assert.True(finder.IsDone);
			finder.NotifyComplete();
			finder.Dispose();
			return found;
		}

		[Fact]
		public void AstarOnMapJsonCreateGrid_GoesRoundTheWall_EmptyWhenUnreachable()
		{
			// A 6 x 5 grid saved by the map tool: a wall at x 2 open only at z 4; cell (5, 0) walled in.
			EngineHost.ActiveSceneName = "Arena";
			MapJsonCreate map = Go("Map").AddComponent<MapJsonCreate>();
			map.GridX = 6;
			map.GridZ = 5;
			map.mapDic.Clear();
			// Keys are z * 6 + x. Keys 2, 8, 14 and 20 are x 2 at z 0 to 3, which leaves (2, 4)
			// open. Keys 4, 10 and 11 are (4, 0), (4, 1) and (5, 1), which enclose (5, 0).
			foreach (int key in new[] { 2, 8, 14, 20, 4, 10, 11 })
			{
				map.mapDic[key] = 1;
			}
			// The scene name is set before saving, and the saved grid is what AstarComponent
			// builds its nodes from when it is added next.
			map.SaveFile();
			Game.Scene.AddComponent<AstarComponent>();
			AstarComponent grid = AstarComponent.Instance;

			List<AstarNode> path = FindPath(0, 0, 3, 0);
			Assert.Same(grid.GetNode(3, 0), path[path.Count - 1]);
			// The only gap in the wall is (2, 4), so every path from x 0 to x 3 must pass through
			// it.
			Assert.Contains(grid.GetNode(2, 4), path);
			AstarNode previous = grid.GetNode(0, 0);
			foreach (AstarNode step in path)
			{
				int dx = step.x - previous.x, dz = step.z - previous.z;
				Assert.True(step.isWalkable && Math.Abs(dx) <= 1 && Math.Abs(dz) <= 1, $"step {previous.x},{previous.z} -> {step.x},{step.z}");
				// No corner cutting: a diagonal step needs both cells beside it walkable.
				Assert.True(dx == 0 || dz == 0 || (grid.GetNode(previous.x + dx, previous.z).isWalkable && grid.GetNode(previous.x, previous.z + dz).isWalkable));
				previous = step;
			}

			// A wall cell (2, 1) and the sealed cell (5, 0) each give an empty list, not null.
			Assert.Empty(FindPath(0, 0, 2, 1));
			Assert.Empty(FindPath(0, 0, 5, 0));
			// x 6 is one past the 6-wide grid, and -1 is one before it.
			Assert.Null(grid.GetNode(6, 0));
			Assert.Null(grid.GetNode(-1, 0));
			// Each world coordinate is 2 * index + 1, so cell (3, 4) maps to (7, 0, 9): cell
			// centres on a 2-unit spacing.
			Assert.Equal(new Vector3(7, 0, 9), grid.GetNode(3, 4).ToVector3());
		}

		// ---------- audio ----------

		private static AudioComponent Audio()
		{
			// Only the first AudioComponent to wake becomes Instance, so an earlier test's one is cleared.
			typeof(AudioComponent).GetProperty("Instance").SetValue(null, null);
			return Game.Scene.AddComponent<AudioComponent>();
		}

		[Fact]
		public void Banks_PlayTheNamedClipOnTheRightSource_MissingBankOrClipPlaysNothing()
		{
			Bank("SkillSound", "Fire");
			Bank("RoleAction", "Jump", "opendoor1");
			Bank("SceneSound", "Theme", "Club");
			Bundle("hit", "Hit.wav");
			Bundle("music", "Music.wav");
			AudioComponent audio = Audio();
			AudioSource sg = audio.SingleAudioSource, bg = audio.BackgroundAudioSource;

			// Before any bank is loaded these calls, including a bank name that does not exist,
			// play nothing and do not throw.
			audio.PlaySkill("Fire", 0.7f);
			audio.PlaySG("Theme", 1f);
			audio.LoadSceneAudioReference("Missing", "Missing");
			audio.PlayBG("Theme");
			Assert.Empty(sg.PlayLog);
			Assert.Empty(bg.PlayLog);

			// The loads finish synchronously. The scene callback has already run when checked, and
			// the next PlaySkill finds its clip.
			audio.LoadSkillAudioRefernce("SkillSound", "SkillSound").Coroutine();
			audio.LoadRoleActionAudioRefernce("RoleAction", "RoleAction").Coroutine();
			bool loaded = false;
			audio.LoadSceneAudioReference("SceneSound", "SceneSound", () => loaded = true);
			Assert.True(loaded);

			audio.PlaySkill("Fire", 0.7f);
			Assert.Equal("Fire", LastPlay(sg).Clip.name);
			Assert.Equal(0.7f, LastPlay(sg).VolumeScale);
			audio.PlayRoleAction("Jump");
			// PlayRoleAction plays at a volume scale of 0.5.
			Assert.Equal(0.5f, LastPlay(sg).VolumeScale);
			audio.PlaySkill("Nope", 1f);
			audio.isSound = false;
			audio.PlayDoororZouLuValume("opendoor1");
			// An unknown clip, and a door sound played while isSound is off, add nothing. The log
			// still holds only Fire and Jump.
			Assert.Equal(2, sg.PlayLog.Count);
			audio.isSound = true;
			audio.soundValume = 0.3f;
			audio.PlayDoororZouLuValume("opendoor1");
			// With sound on, the door sound uses soundValume as its scale, here 0.3.
			Assert.Equal(0.3f, LastPlay(sg).VolumeScale);
			audio.PlayClub(0.4f);
			Assert.Equal("Club", LastPlay(sg).Clip.name);

			audio.PlayBG("Theme");
			Assert.Equal("Theme", bg.clip.name);
			// PlayBG sets the clip on the background source and loops it, rather than adding a
			// one-shot log entry.
			Assert.True(bg.isPlaying && bg.loop);
			// A clip bundle plays its own clip on either source.
			audio.PlaySG("Sound/Hit", "Hit").Coroutine();
			Assert.Equal("Hit", LastPlay(sg).Clip.name);
			audio.PlayBG("Music", "Music").Coroutine();
			Assert.Equal("Music", bg.clip.name);
		}

		[Fact]
		public void BackgroundAudio_AudioPlay_WalkAndDoorSounds()
		{
			GameObject host = Go("Bg");
			// The object is inactive while the clip is set, so the clip is in place when the
			// component wakes on activation.
			host.SetActive(false);
			BackgroundAudioComponent background = host.AddComponent<BackgroundAudioComponent>();
			background.sunod = AudioClip.Create("Wind", 1f);
			host.SetActive(true);
			// The component created the source object found here by name.
			AudioSource bgSource = GameObject.Find("BackgroundAudioSource").GetComponent<AudioSource>();
			Frames(0.1f);
			Assert.Empty(bgSource.PlayLog);
			background.StartPlay();
			Frames(0.5f);
			// Nothing played before StartPlay. Within 0.5 s after it there is one play, and a
			// second comes by 1.2 s.
			Assert.Single(bgSource.PlayLog);
			Frames(0.7f);
			Assert.Equal(2, bgSource.PlayLog.Count);
			background.StopPlay();
			Frames(1.5f);
			// Another 1.5 s of frames after StopPlay adds no plays.
			Assert.Equal(2, bgSource.PlayLog.Count);

			GameObject speaker = Go("Speaker");
			speaker.SetActive(false);
			speaker.AddComponent<AudioPlay>().clip = AudioClip.Create("Bell", 5f);
			speaker.GetComponent<AudioPlay>().waitTime = 1f;
			speaker.SetActive(true);
			AudioSource bell = speaker.GetComponent<AudioSource>();
			bell.Play();
			Frames(1.2f);
			// The test's own Play, plus one more play within 1.2 s of frames with waitTime 1,
			// gives two entries.
			Assert.Equal(2, bell.PlayLog.Count);

			Bank("RoleAction", "pWalk_Soil", "opendoor1");
			AudioComponent audio = Audio();
			audio.LoadRoleActionAudioRefernce("RoleAction", "RoleAction").Coroutine();
			audio.isSound = true;
			ZouLuSoundEvent walk = Go("Role").AddComponent<ZouLuSoundEvent>();
			// The role is not yet the local one, so no footstep plays.
			walk.ZouLuSound();
			Assert.Empty(audio.SingleAudioSource.PlayLog);
			walk.isLocalRole = true;
			walk.ZouLuSound();
			Assert.Equal("pWalk_Soil", LastPlay(audio.SingleAudioSource).Clip.name);

			GameObject leaf = Go("Leaf", null, typeof(Animator));
			GameObject door = Go("door", null, typeof(BoxCollider));
			door.AddComponent<ObscureHidingDoor>().Doors = new List<GameObject> { leaf };
			GameObject role = Go("collider", null, typeof(BoxCollider));
			role.tag = "Role";
			role.transform.position = new Vector3(10, 0, 0);
			// A frame with the role away at x 10 comes first, so moving it onto the door at the
			// origin counts as an entry.
			Frames(0.04f);
			role.transform.position = Vector3.zero;
			Frames(0.04f);
			Assert.Equal(StateHash("openDoor"), leaf.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).fullPathHash);
			Assert.Equal("opendoor1", LastPlay(audio.SingleAudioSource).Clip.name);
			role.transform.position = new Vector3(10, 0, 0);
			Frames(0.04f);
			Assert.Equal(StateHash("closeDoor"), leaf.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).fullPathHash);
			// Three entries on the single source: the footstep, the opening sound and one more on
			// closing.
			Assert.Equal(3, audio.SingleAudioSource.PlayLog.Count);
		}

		// ---------- prefab behaviours ----------

		[Fact]
		public void HideJoystickOnPC_HidesTheJoystickOnceItExists()
		{
			HideJoystickOnPC hider = Go("Ui").AddComponent<HideJoystickOnPC>();
			Frames(0.04f);
			GameObject joystick = Go("Joystick");
			Frames(0.04f);
			Assert.False(joystick.activeSelf);
			// Frames before the joystick exists change nothing. Once an object named Joystick
			// appears it is hidden, and the hider destroys itself, which Unity's == null reports.
			Assert.True(hider == null);
		}

		[Fact]
		public void FollowBack_CopiesTheTargetsMoves()
		{
			GameObject back = Go("Back");
			GameObject rider = Go("Rider");
			rider.transform.position = new Vector3(0, 2, 0);
			rider.AddComponent<FollowBack>().targetBack = back;
			// A frame before the target moves lets the rider record where it starts. The rider
			// then keeps its own y of 2 and copies x, z and yaw.
			Frames(0.04f);
			back.transform.localPosition = new Vector3(3, 0, 1);
			back.transform.localEulerAngles = new Vector3(0, 30, 0);
			Frames(0.04f);
			Assert.Equal(new Vector3(3, 2, 1), rider.transform.localPosition);
			Assert.Equal(30f, rider.transform.localEulerAngles.y, 2);
		}

		[Fact]
		public void FollowGameObject_RehangsBip01_AndReachesTheTarget()
		{
			GameObject npc = Go("Npc");
			GameObject model = Go("Model", npc, typeof(Animator));
			Go("Mesh", model);
			GameObject skeleton = Go("Skeleton", model);
			// Bip01 starts directly under the npc. After the frames it sits under Skeleton inside
			// Model.
			GameObject bip = Go("Bip01", npc);
			FollowGameObject follow = npc.AddComponent<FollowGameObject>();
			GameObject target = Go("Leader");
			target.transform.position = new Vector3(10, 0, 0);
			follow.SetFollowGameObject(target, 3);
			Frames(3f);
			Assert.Same(skeleton.transform, bip.transform.parent);
			// The target is 10 away. After 3 s of frames the npc is within 0.1 of it and the
			// Animator's move flag has been cleared.
			Assert.True(Vector3.Distance(npc.transform.position, target.transform.position) < 0.1f);
			Assert.False(model.GetComponent<Animator>().GetBool("move"));
		}

		[Fact]
		public void GameObjectMove_TweensOnEnable()
		{
			GameObject go = Go("Mover");
			go.SetActive(false);
			GameObjectMove move = go.AddComponent<GameObjectMove>();
			move.Object = Go("Cloud");
			move.vector = new Vector3(0, 5, 0);
			// The object is activated only after Object and vector are set, so OnEnable sees both.
			// Within 1.1 s the tween ends with the vector as the local position.
			go.SetActive(true);
			Frames(1.1f);
			Assert.Equal(new Vector3(0, 5, 0), move.Object.transform.localPosition);
		}

		[Fact]
		public void LianLeiZhouSkill_MovesCopies_ThenShowsTheRealOnesAndDropsItsBody()
		{
			GameObject qian = Go("Qian"), hou = Go("Hou"), qianShow = Go("QianShow"), houShow = Go("HouShow");
			// The constructor alone builds a body named LianLeiZhouSkill under SceneLayout. Its
			// copies move apart on z, then within 0.7 s the show objects appear and the body is
			// destroyed.
			new LianLeiZhouSkill(qian, hou, 1, 1, qianShow, houShow);
			GameObject body = GameObject.Find("LianLeiZhouSkill");
			Assert.Equal("SceneLayout", body.transform.parent.name);
			Assert.False(qianShow.activeSelf);
			Frames(0.2f);
			Assert.True(body.transform.GetChild(0).localPosition.z < 0 && body.transform.GetChild(1).localPosition.z > 0);
			Frames(0.5f);
			Assert.True(qianShow.activeSelf && houShow.activeSelf);
			Assert.True(body == null);
		}

		[Fact]
		public void LoginAnimation_SmilesWithinEightSeconds()
		{
			GameObject face = Go("Face", null, typeof(Animator));
			GameObject child = Go("Child", face, typeof(Animator));
			face.AddComponent<LoginAnimation>();
			// Eight seconds at 0.1 per step is 80 steps. Both the root and the child Animator end
			// with Smile set.
			Frames(8f, 0.1f);
			Assert.True(face.GetComponent<Animator>().GetBool("Smile") && child.GetComponent<Animator>().GetBool("Smile"));
		}

		[Fact]
		public void AnimationEvents_ReachTheirDelegates()
		{
			GameObject go = Go("Role");
			MonoAnimatorProxy proxy = go.AddComponent<MonoAnimatorProxy>();
			global::AnimationEvent clipEvent = go.AddComponent<global::AnimationEvent>();
			List<string> calls = new List<string>();
			// Calling Effect before any delegate is set must not throw.
			proxy.Effect();
			proxy.Event_Effect = () => calls.Add("effect");
			proxy.AtkEvent_Effect = () => calls.Add("atk");
			proxy.Event_Sound = () => calls.Add("sound");
			clipEvent.PlaySoundEventCall = () => calls.Add("play");
			// The Animator calls an event's function by name.
			foreach ((UnityEngine.Component target, string name) in new (UnityEngine.Component, string)[] { (proxy, "Effect"), (proxy, "AtkEffect"), (proxy, "Sound"), (proxy, "ZouLuSound"), (clipEvent, "PlaySound") })
			{
				target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
			}
			// ZouLuSound has no delegate set, so it adds nothing: four calls, not five.
			Assert.Equal(new[] { "effect", "atk", "sound", "play" }, calls);
		}

		[Fact]
		public void RotateSelf_TurnsEachFrame()
		{
			GameObject go = Go("Fan");
			go.AddComponent<RotateSelf>().eulers = new Vector3(0, 10, 0);
			// Under a parent tipped on its side, Space.World still turns about the world's up axis.
			GameObject tipped = Go("Tipped");
			tipped.transform.rotation = Quaternion.Euler(90, 0, 0);
			GameObject worldFan = Go("WorldFan", tipped);
			RotateSelf world = worldFan.AddComponent<RotateSelf>();
			world.eulers = new Vector3(0, 10, 0);
			world.space = Space.World;
			Frames(0.06f);
			// Three steps at 10 degrees each give 30.
			Assert.Equal(30f, go.transform.eulerAngles.y, 2);
			Vector3 up = worldFan.transform.rotation * Vector3.up;
			// The parent's 90° turn about x maps local up to world +z. A 30° world turn about y
			// then takes (0, 0, 1) to (sin 30, 0, cos 30) = (0.5, 0, 0.866).
			Assert.Equal((0.5f, 0f, 0.866f), ((float)Math.Round(up.x, 3), (float)Math.Round(up.y, 3), (float)Math.Round(up.z, 3)));
		}

		[Fact]
		public void MeteorStormRandomizer_ShowsAtLeastMinAndSpreadsThem()
		{
			GameObject storm = Go("Storm");
			storm.SetActive(false);
			for (int i = 0; i < 6; i++)
			{
				// Every meteor starts at (50, 7, 50), far outside radius 5, so each one shown must
				// have been moved while keeping y 7.
				Go("Meteor" + i, storm).transform.localPosition = new Vector3(50, 7, 50);
			}
			// The storm is still inactive here, so minMeteors is set before the storm wakes.
			storm.AddComponent<MeteorStormRandomizer>().minMeteors = 4;
			storm.SetActive(true);
			Frames(0.02f);
			List<Transform> shown = Enumerable.Range(0, storm.transform.childCount).Select(storm.transform.GetChild).Where(t => t.gameObject.activeSelf).ToList();
			Assert.InRange(shown.Count, 4, 6);
			Assert.All(shown, t => Assert.True(new Vector2(t.localPosition.x, t.localPosition.z).magnitude <= 5f && t.localPosition.y == 7));
		}

		[Fact]
		public void ObscureHiding_FadesTheRoofWhileTheRoleIsInside()
		{
			// playerInside is static, so it is reset before this test.
			ObscureHiding.playerInside = false;
			GameObject roof = Go("RoofMesh", null, typeof(MeshRenderer));
			MeshRenderer renderer = roof.GetComponent<MeshRenderer>();
			// There are two materials with different shaders. The Lit one fades through _BaseColor
			// alpha and the alpha-test one through _AlphaScale, and both reach 0 while the role is
			// inside.
			renderer.sharedMaterials = new[] { new Material(Shader.Find("Universal Render Pipeline/Lit")), new Material(Shader.Find("Shader Graphs/_AlphaTest")) };
			Go("Room", null, typeof(BoxCollider)).AddComponent<ObscureHiding>().TagToNameScenceCollider = new List<GameObject> { roof };
			GameObject role = Go("Role", null, typeof(BoxCollider));
			role.tag = "Role";
			role.transform.position = new Vector3(20, 0, 0);
			Frames(0.04f);
			role.transform.position = Vector3.zero;
			Frames(0.6f);
			Assert.True(ObscureHiding.playerInside);
			Assert.Equal(0f, renderer.materials[0].GetColor("_BaseColor").a);
			Assert.Equal(0f, renderer.materials[1].GetFloat("_AlphaScale"));
			role.transform.position = new Vector3(20, 0, 0);
			Frames(0.6f);
			Assert.False(ObscureHiding.playerInside);
			// After the role leaves, 0.6 s of frames brings the Lit material back to full alpha.
			Assert.Equal(1f, renderer.materials[0].GetColor("_BaseColor").a);
		}

		[Fact]
		public void SweepEffectDriver_SweepsThenPauses()
		{
			Material mat = new Material(Shader.Find("Universal Render Pipeline/Lit"));
			SweepEffectDriver driver = Go("Sweep").AddComponent<SweepEffectDriver>();
			// The same material is passed twice.
			driver.RegisterMaterials(new[] { mat, mat });
			// Times are cumulative: near the end of a sweep at 0.3 s and again at 0.9 s, then 0 at
			// 2.1 s.
			Frames(0.3f);
			Assert.True(mat.GetFloat("sweep_time") > 0.95f);
			// The second of three sweeps follows at once, and the pause comes after the third.
			Frames(0.6f);
			Assert.True(mat.GetFloat("sweep_time") > 0.95f);
			Frames(1.2f);
			Assert.Equal(0f, mat.GetFloat("sweep_time"));
			driver.UnregisterMaterials(new[] { mat });
			// After unregistering, a value set by hand stays untouched through further frames.
			mat.SetFloat("sweep_time", 0.5f);
			Frames(0.3f);
			Assert.Equal(0.5f, mat.GetFloat("sweep_time"));
		}

		[Fact]
		public void EffZhaohuanShehunzhou_FliesAlongTheCurveToAboveTheTarget()
		{
			GameObject effect = Go("Effect");
			Eff_zhaohuan_shehunzhou fly = effect.AddComponent<Eff_zhaohuan_shehunzhou>();
			fly.Obj = Go("Soul");
			GameObject from = Go("From"), to = Go("To");
			to.transform.position = new Vector3(0, 0, 20);
			// The flight goes from the origin toward (0, 0, 20) and ends 2.5 above the target, at
			// (0, 2.5, 20).
			fly.AwakePlayAnim(from.transform, to.transform);
			Frames(0.1f);
			Assert.NotEqual(Vector3.zero, fly.Obj.transform.position);
			Frames(1.5f);
			Assert.True(Vector3.Distance(new Vector3(0, 2.5f, 20), fly.Obj.transform.position) < 0.01f);

			// Without a start the effect is recycled.
			fly.AwakePlayAnim(null, to.transform);
			Assert.False(effect.activeSelf);
		}

		[Fact]
		public void SkinRendererSort_And_ShadowShaderReplacement()
		{
			GameObject weapon = Go("Weapon", null, typeof(SkinnedMeshRenderer));
			weapon.AddComponent<SkinRendererSort>();
			Camera camera = Go("ShadowCam", null, typeof(Camera)).GetComponent<Camera>();
			ShadowShaderReplacement replacement = camera.gameObject.AddComponent<ShadowShaderReplacement>();
			Frames(0.02f);
			// The sorting order on the weapon's renderer is set to 100 after one frame.
			Assert.Equal(100, weapon.GetComponent<SkinnedMeshRenderer>().sortingOrder);
			Assert.Equal("ShadowSystem/ReplacementShadow", camera.replacementShader.name);
			replacement.enabled = false;
			// Disabling the component clears the camera's replacement shader.
			Assert.Null(camera.replacementShader);
		}

		[Fact]
		public void MoveComponent_WalksWithTheAxes()
		{
			// A camera tagged MainCamera is created before the mover.
			Go("Main Camera", null, typeof(Camera)).tag = "MainCamera";
			GameObject hero = Go("Hero", null, typeof(CharacterController));
			hero.AddComponent<MoveComponent>();
			Input.SetAxis("Vertical", 1);
			Frames(1f);
			// A Vertical input of 1 for 1 s moves the hero 5 along z, which is 5 units per second.
			Assert.Equal(5f, hero.transform.position.z, 1);
			Input.SetAxis("Vertical", 0);
			Input.SetAxis("Horizontal", 1);
			Frames(0.5f);
			// A Horizontal input moves the hero along +x and turns it to face that way.
			Assert.True(hero.transform.position.x > 1f && hero.transform.forward.x > 0.99f);
		}

		[Fact]
		public void ShowmapsName_FadesInHoldsFadesOut_ThenDropsTheBanner()
		{
			GameObject banner = Go("Banner");
			GameObject title = Go("Title", banner, typeof(Image));
			title.AddComponent<ShowmapsName>();
			Frames(1f);
			Assert.InRange(title.GetComponent<Image>().color.a, 0.3f, 0.7f);
			Frames(6f, 0.1f);
			Assert.True(title.GetComponent<Image>().color.a > 0.99f);
			Frames(12f, 0.05f);
			// Times are cumulative: mid-fade at 1 s, full alpha by 7 s, and by 19 s the parent
			// banner has been destroyed.
			Assert.True(banner == null);
		}

		[Fact]
		public void HQTest_RightClickHangsThePartAndSyncsItsAnimator()
		{
			GameObject body = Go("Body", null, typeof(Animator));
			body.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
			body.GetComponent<Animator>().Play("Idle");
			GameObject part = Go("Wing", null, typeof(Animator));
			part.transform.position = new Vector3(4, 4, 4);
			HQTest test = body.AddComponent<HQTest>();
			test.part = part;
			Input.PressMouseButton(1);
			Frames(0.02f);
			// The first right click leaves the part unparented. Only after the component is
			// enabled does a click hang it on the body.
			Assert.Null(part.transform.parent);
			test.enabled = true;
			Input.PressMouseButton(1);
			Frames(0.02f);
			Assert.Same(body.transform, part.transform.parent);
			Assert.Equal(Vector3.zero, part.transform.localPosition);
			Assert.Same(body.GetComponent<Animator>().runtimeAnimatorController, part.GetComponent<Animator>().runtimeAnimatorController);
			// The part takes the body's controller and the same current state hash as the body's
			// Animator.
			Assert.Equal(body.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).fullPathHash, part.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).fullPathHash);
		}

		[Fact]
		public void Trigger_ForwardsContactsToTriggerEvent()
		{
			TriggerEvent hub = Go("Hub").AddComponent<TriggerEvent>();
			List<string> seen = new List<string>();
			hub.entityEnter = (id, t) => seen.Add("enter " + id + " " + t.name);
			hub.entityStay = (id, t) => seen.Add("stay " + id);
			hub.entityExit = (id, t) => seen.Add("exit " + id);
			GameObject zone = Go("Zone", null, typeof(BoxCollider));
			zone.GetComponent<BoxCollider>().isTrigger = true;
			// The string "7" is what reaches each callback as the id.
			zone.AddComponent<Trigger>().targetIndex = "7";
			GameObject walker = Go("Walker", null, typeof(BoxCollider));
			Frames(0.04f);
			walker.transform.position = new Vector3(9, 0, 0);
			Frames(0.02f);
			// Two frames overlapping the zone give enter and then stay. The move to x 9 gives exit
			// on the next frame.
			Assert.Equal(new[] { "enter 7 Walker", "stay 7", "exit 7" }, seen);
		}

		[Fact]
		public void UGUITriggerProxy_RelaysPointerEvents()
		{
			UGUITriggerProxy proxy = Go("Button", null, typeof(RectTransform)).AddComponent<UGUITriggerProxy>();
			List<string> seen = new List<string>();
			proxy.OnPointerDownEvent = () => seen.Add("down");
			proxy.OnPointerClickEvent = () => seen.Add("click");
			proxy.OnEndDragEvent = () => seen.Add("end");
			PointerEventData data = new PointerEventData();
			proxy.OnPointerEnter(data);
			proxy.OnPointerDown(data);
			proxy.OnPointerUp(data);
			proxy.OnPointerClick(data);
			proxy.OnBeginDrag(data);
			proxy.OnEndDrag(data);
			proxy.OnPointerExit(data);
			// Only down, click and end-drag have delegates. Enter, up, begin-drag and exit must
			// pass without them.
			Assert.Equal(new[] { "down", "click", "end" }, seen);
		}

		[Fact]
		public void RecyclingListViewItem_KeepsItsRow()
		{
			RecyclingListView list = Go("List").AddComponent<RecyclingListView>();
			RecyclingListViewItem item = Go("Row", null, typeof(RectTransform)).AddComponent<RecyclingListViewItem>();
			item.NotifyCurrentAssignment(list, 3);
			Assert.Same(list, item.ParentList);
			Assert.Equal(3, item.CurrentRow);
			Assert.Same(item.GetComponent<RectTransform>(), item.RectTransform);
		}

		[Fact]
		public void HumanFaceBody_CallbackByNameReachesTheListener()
		{
			HumanFaceBodyComponent face = Go("AliComponent").AddComponent<HumanFaceBodyComponent>();
			string got = null;
			face.aliPayCallBack = r => got = r;
			// The face SDK calls back by object and method name.
			typeof(HumanFaceBodyComponent).GetMethod("CloudFaceobjCallback").Invoke(face, new object[] { "passed" });
			Assert.Equal("passed", got);
		}

		[Fact]
		public void MyEnhancedScrollerDelegate_FeedsTheScroller()
		{
			GameObject go = Go("Scroller", null, typeof(EnhancedScroller));
			MyEnhancedScrollerDelegate feeder = go.AddComponent<MyEnhancedScrollerDelegate>();
			// After one frame the component is the scroller's delegate. Before its functions are
			// set it reports 0 cells.
			Frames(0.02f);
			EnhancedScroller scroller = go.GetComponent<EnhancedScroller>();
			Assert.Same(feeder, scroller.Delegate);
			Assert.Equal(0, scroller.Delegate.GetNumberOfCells(scroller));
			EnhancedScrollerCellView cell = Go("Cell").AddComponent<EnhancedScrollerCellView>();
			feeder.m_GetNumberOfCell = s => 12;
			// The size is 40 + index, so row 3 gives 43.
			feeder.m_GetCellViewSize = (s, i) => 40 + i;
			feeder.m_GetCellView = (s, i, c) => cell;
			Assert.Equal(12, scroller.Delegate.GetNumberOfCells(scroller));
			Assert.Equal(43f, scroller.Delegate.GetCellViewSize(scroller, 3));
			Assert.Same(cell, scroller.Delegate.GetCellView(scroller, 3, 0));
		}
	}
}
