/*
 * Checks the framework core against the engine host, which the constructor resets before every
 * test. Components added to Game.Scene get their Awake arguments and one call per frame phase from
 * Game.System until they are removed. Event classes registered by attribute are reached through
 * Game.System.Run, and joystick callbacks are broadcast through Game.EventManager. Timers fire
 * from the frame time that EngineHost.Step advances, and ETTask/ETVoid continuations complete
 * through await. All tests share static engine state, so the class sits in the "Engine"
 * collection, which xUnit runs one test at a time, and each test restores any listeners, sums or
 * synchronization context it changes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ETModel;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Components on Game.Scene driven by Game.System, events and the joystick's broadcasts,
	/// timers on frame time, ETTask/ETVoid and the main-thread synchronization context; then the rules
	/// they rest on (dispose twice, removal inside a timer callback).
	/// </summary>
	[Collection("Engine")]
	public class FrameworkTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so this reset runs before every test rather
		/// than once for the class.
		/// </summary>
		public FrameworkTests()
		{
			EngineHost.Reset();
		}

		/// <summary>Counts the per-frame calls Game.System makes.</summary>
		public class Ticker : ETModel.Component, IAwake<int>, IUpdate, IFixedUpdate, ILateUpdate
		{
			/// <summary>
			/// Each counter goes up by one for each call of its matching interface method. Arg
			/// keeps the value passed to Awake.
			/// </summary>
			public int Arg, Updates, FixedUpdates, LateUpdates;

			public void Awake(int arg) { this.Arg = arg; }

			public void Update() { this.Updates++; }

			public void FixedUpdate() { this.FixedUpdates++; }

			public void LateUpdate() { this.LateUpdates++; }
		}

		/// <summary>Stands for the boot object that adds GlobalComponent.</summary>
		public class HostBehaviour : MonoBehaviour
		{
		}

		/// <summary>
		/// Game.System.Run is called with this string id. The handler is found only after its
		/// assembly has been passed to Game.System.AddTypes.
		/// </summary>
		[Event("FrameworkTests.Add")]
		public class AddHandler : AEvent<int, int>
		{
			/// <summary>
			/// This field is static, so it outlives the instance and every test. The test that uses
			/// it sets it to 0 first.
			/// </summary>
			public static int Sum;

			/// <summary>
			/// Run("FrameworkTests.Add", 2, 3) adds 2 + 3 = 5.
			/// </summary>
			public override void Run(int a, int b) { Sum += a + b; }
		}

		[Fact]
		public void Components_AwakeWithArguments_TickUntilRemoved()
		{
			GameObject host = new GameObject("Init");
			MonoBehaviour behaviour = host.AddComponent<HostBehaviour>();
			GlobalComponent global = Game.Scene.AddComponent<GlobalComponent, MonoBehaviour>(behaviour);
			Assert.Same(behaviour, global.Behaviour);
			Assert.Same(Game.Scene, global.GetParent<SceneEntity>());

			Ticker ticker = Game.Scene.AddComponent<Ticker, int>(7);
			// The child is parented to ticker, not to the scene, so GetComponent<Ticker> on the
			// scene still returns the first one.
			Ticker child = ObjectFactory.CreateWithParent<Ticker, int>(ticker, 9, true);
			Assert.Equal(7, ticker.Arg);
			Assert.Equal(9, child.Arg);
			Assert.Same(ticker, child.Parent);
			Assert.NotEqual(0L, ticker.Id);
			Assert.NotEqual(ticker.Id, child.Id);
			Assert.Same(ticker, Game.Scene.GetComponent<Ticker>());

			// One call of each phase gives exactly (1, 1, 1), so each interface is dispatched only
			// by its own loop and only once per call.
			Game.System.Update();
			Game.System.FixedUpdate();
			Game.System.LateUpdate();
			Assert.Equal((1, 1, 1), (ticker.Updates, ticker.FixedUpdates, ticker.LateUpdates));

			// The component is removed from the scene and the child is disposed directly. The
			// Update that follows leaves both counters at 1, so neither path keeps ticking.
			Game.Scene.RemoveComponent<Ticker>();
			child.Dispose();
			Game.System.Update();
			Assert.True(ticker.IsDisposed);
			Assert.Null(Game.Scene.GetComponent<Ticker>());
			Assert.Equal(1, ticker.Updates);
			Assert.Equal(1, child.Updates);
		}

		[Fact]
		public void Run_ReachesHandlers_AndAnUnknownIdDoesNothing()
		{
			// This registers the [Event] types of this assembly so that AddHandler can be found by
			// its id.
			Game.System.AddTypes(DLLType.Model, typeof(FrameworkTests).Assembly);
			AddHandler.Sum = 0;

			Game.System.Run("FrameworkTests.Add", 2, 3);
			// An id with no handler must neither throw nor change Sum.
			Game.System.Run("FrameworkTests.NoHandler");

			Assert.Equal(5, AddHandler.Sum);
		}

		[Fact]
		public void JoystickBroadcasts_ReachListeners()
		{
			Camera camera = new GameObject("Camera").AddComponent<Camera>();
			camera.orthographic = true;
			GameObject go = new GameObject("Joystick", typeof(RectTransform));
			UIJoystick joystick = go.AddComponent<UIJoystick>();
			joystick.Background = new GameObject("Background", typeof(RectTransform)).GetComponent<RectTransform>();
			joystick.Knob = new GameObject("Knob", typeof(RectTransform)).GetComponent<RectTransform>();

			int downs = 0, ups = 0;
			Vector2 direction = Vector2.zero;
			Action onDown = () => downs++;
			Action onUp = () => ups++;
			Action<Vector2> onValue = v => direction = v;
			Game.EventManager.AddListener(ModelEventTypeId.UI_JOYSTICK_DOWN, onDown);
			Game.EventManager.AddListener(ModelEventTypeId.UI_JOYSTICK_UP, onUp);
			Game.EventManager.AddListener(ModelEventTypeId.UI_JOYSTICK_VALUE, onValue);
			try
			{
				// The press is at (100, 100) with pointer id 1. The drag to (300, 100) lies 200 to
				// the right, so the broadcast direction is about (1, 0).
				PointerEventData press = new PointerEventData { pointerId = 1, position = new Vector2(100, 100), pressEventCamera = camera };
				joystick.OnPointerDown(press);
				joystick.OnDrag(new PointerEventData { pointerId = 1, position = new Vector2(300, 100) });
				Assert.True(direction.x > 0.99f, "drag to the right gives direction " + direction);
				// While held, Update follows the tracked finger frame by frame, not another finger or the mouse.
				Input.SetMousePosition(new Vector3(300, 100, 0));
				// Finger 1 is at (100, 300), 200 above the press, so y comes out near 1. Finger 0
				// at (100, -100) and the mouse at (300, 100) would each give another direction, so
				// the result shows that only the pressed id is read.
				Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(100, -100) }, new Touch { fingerId = 1, position = new Vector2(100, 300) });
				EngineHost.Step();
				Assert.True(direction.y > 0.99f, "finger above the press gives direction " + direction);
				joystick.OnPointerUp(new PointerEventData { pointerId = 1 });
				// A mouse press (negative id) is followed through the pointer the host sets.
				joystick.OnPointerDown(new PointerEventData { pointerId = -1, position = new Vector2(100, 100), pressEventCamera = camera });
				// The mouse is now 200 below the press at (100, 100), so the direction y is near
				// -1.
				Input.SetMousePosition(new Vector3(100, -100, 0));
				EngineHost.Step();
				Assert.True(direction.y < -0.99f, "pointer below the press gives direction " + direction);
				joystick.OnPointerUp(new PointerEventData { pointerId = -1 });
			}
			finally
			{
				// The listeners are removed in finally, so a failed assertion cannot leave them on
				// the shared event manager for later tests.
				Game.EventManager.RemoveListener(ModelEventTypeId.UI_JOYSTICK_DOWN, onDown);
				Game.EventManager.RemoveListener(ModelEventTypeId.UI_JOYSTICK_UP, onUp);
				Game.EventManager.RemoveListener(ModelEventTypeId.UI_JOYSTICK_VALUE, onValue);
			}

			// Two presses and two releases, one pair for the finger and one for the mouse.
			Assert.Equal(2, downs);
			Assert.Equal(2, ups);
		}

		[Fact]
		public void Timers_FireAfterTheirTime_AndNotAfterRemoval()
		{
			Game.Scene.AddComponent<TimerComponent>();
			int fired = 0;
			// The delay reads as milliseconds. After a 50 ms step nothing has fired, and after
			// 1.11 s in total the timer has fired once.
			TimerComponent.Instance.RegisterTimeCallback(100, () => fired++);
			ETModel.Timer removed = TimerComponent.Instance.RegisterTimeCallback(100, () => fired += 10);
			// This timer is removed before any frame, so its +10 must never appear. The final
			// count is 1, not 11.
			TimerComponent.Instance.RemoveTimer(removed.Id);

			// Each step is followed by Game.System.Update, which is when expired timers are run in
			// these tests.
			EngineHost.Step(0.05f);
			Game.System.Update();
			Assert.Equal(0, fired);

			EngineHost.Step(0.06f);
			Game.System.Update();
			// A further long step and Update leave fired at 1, so a timer that has fired does not
			// repeat.
			EngineHost.Step(1f);
			Game.System.Update();
			Assert.Equal(1, fired);
		}

		[Fact]
		public void Timer_RemovedInsideCallbacks_AndStaleIds_AreHarmless()
		{
			Game.Scene.AddComponent<TimerComponent>();
			int fired = 0;
			long selfId = 0, laterId = 0;
			// selfId is assigned once registration returns. The callback reads it only when it
			// runs, so it sees the real id.
			selfId = TimerComponent.Instance.RegisterTimeCallback(10, () =>
			{
				fired++;
				// Both timers are due within the same 0.5 s step. Removing laterId inside the
				// first callback must stop its +10, so fired stays at 1.
				TimerComponent.Instance.RemoveTimer(selfId);
				TimerComponent.Instance.RemoveTimer(laterId);
			}).Id;
			laterId = TimerComponent.Instance.RegisterTimeCallback(20, () => fired += 10).Id;

			EngineHost.Step(0.5f);
			Game.System.Update();
			// Removing an id that is already gone, and the id 0 that was never issued, must not
			// throw.
			TimerComponent.Instance.RemoveTimer(selfId);
			TimerComponent.Instance.RemoveTimer(0);

			Assert.Equal(1, fired);
		}

		[Fact]
		public void Dispose_Twice_AndRemoveAfterOwnDispose_AreHarmless()
		{
			BundleDownloaderComponent downloader;
			// The using block disposes the component once at its end. The explicit Dispose and
			// RemoveComponent below then act on a component that is already disposed.
			using (downloader = Game.Scene.AddComponent<BundleDownloaderComponent>())
			{
				Assert.Same(downloader, Game.Scene.GetComponent<BundleDownloaderComponent>());
			}

			downloader.Dispose();
			Game.Scene.RemoveComponent<BundleDownloaderComponent>();

			Assert.True(downloader.IsDisposed);
			Assert.Null(Game.Scene.GetComponent<BundleDownloaderComponent>());
		}

		[Fact]
		public async Task ETTask_ResultAndException_ThroughAwait()
		{
			// The gate completes with no value. AddAfter and RunAfter both wait on the same task.
			ETTaskCompletionSource gate = new ETTaskCompletionSource();
			ETTask<int> sum = AddAfter(gate.Task, 41);
			bool voidRan = false;
			// Coroutine starts the ETVoid without awaiting it.
			RunAfter(gate.Task, () => voidRan = true).Coroutine();
			Assert.False(sum.IsCompleted);

			// Continuations run inline inside TrySetResult. voidRan is already true with no frame
			// in between, and sum holds 41 + 1 = 42.
			gate.TrySetResult();
			Assert.True(voidRan);
			Assert.Equal(42, await sum);

			ETTaskCompletionSource failing = new ETTaskCompletionSource();
			ETTask awaiting = AddAfter(failing.Task, 0);
			// The exception passes through AddAfter's await to whoever awaits it. A later
			// TrySetResult returns false because the source has already completed.
			failing.TrySetException(new BootRequestException(BootRequestFailureKind.Timeout, 0, "late"));
			Assert.False(failing.TrySetResult());
			// The exception that comes out of the await is the same type and keeps its Kind.
			BootRequestException e = await Assert.ThrowsAsync<BootRequestException>(async () => await awaiting);
			Assert.Equal(BootRequestFailureKind.Timeout, e.Kind);
		}

		[Fact]
		public void ContinuationsFromAnotherThread_RunOnUpdate()
		{
			SynchronizationContext previous = SynchronizationContext.Current;
			// The context is made current so that the ETVoid below captures it at its await.
			SynchronizationContext.SetSynchronizationContext(OneThreadSynchronizationContext.Instance);
			try
			{
				int mainThread = Environment.CurrentManagedThreadId;
				int ranOn = 0;
				ManualResetEventSlim release = new ManualResetEventSlim();
				AwaitWorker().Coroutine();
				async ETVoid AwaitWorker()
				{
					// Task.Run blocks a pool thread until release is set, so the awaited task
					// finishes on a thread other than this one.
					await Task.Run(() => release.Wait());
					ranOn = Environment.CurrentManagedThreadId;
				}

				release.Set();
				// The worker gets time to finish, yet ranOn is still 0. The continuation was
				// posted to the context instead of running on the worker thread.
				Thread.Sleep(50);
				Assert.Equal(0, ranOn);
				// The context is pumped at most 500 times, 10 ms apart (about 5 s in all), and the
				// loop stops as soon as the continuation has run.
				for (int i = 0; i < 500 && ranOn == 0; i++)
				{
					OneThreadSynchronizationContext.Instance.Update();
					Thread.Sleep(10);
				}
				// The continuation ran inside Update on the test's own thread.
				Assert.Equal(mainThread, ranOn);
			}
			finally
			{
				// The earlier context is put back even on failure, because
				// SynchronizationContext.Current is per thread and shared by later tests on it.
				SynchronizationContext.SetSynchronizationContext(previous);
			}
		}

		/// <summary>
		/// The method returns value + 1 once the gate completes, so 41 gives 42. A faulted gate
		/// throws out of the await instead.
		/// </summary>
		private static async ETTask<int> AddAfter(ETTask gate, int value)
		{
			await gate;
			return value + 1;
		}

		private static async ETVoid RunAfter(ETTask gate, Action action)
		{
			await gate;
			action();
		}
	}
}
