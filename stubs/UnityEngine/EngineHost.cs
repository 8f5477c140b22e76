// The UnityEngine stand-in's own host API (not a Unity class): it plays the engine's part for a host program or a
// test, stepping frames and sending MonoBehaviour messages in Unity's order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in's own host API (Unity has no such class): <see cref="Step"/> runs one frame, <see cref="Reset"/>
    /// destroys every object and resets time, <see cref="SendApplicationPause"/> / <see cref="SendApplicationQuit"/>
    /// send the application messages, and <see cref="DataRoot"/> is the folder the Application paths lie under.
    /// </summary>
    public static class EngineHost
    {
        private static readonly List<GameObject> sceneObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> pendingDestroys = new List<Object>();
        private static string dataRoot;
        private static MainThreadContext mainThreadContext = new MainThreadContext();
        private static SynchronizationContext gameContext = mainThreadContext;

        /// <summary>Raised each frame after Update and coroutines, before LateUpdate (physics triggers and finished async operations are handled here).</summary>
        public static event Action FrameUpdated;

        /// <summary>Raised by <see cref="Reset"/> after every object is destroyed, so other stand-ins can drop their state.</summary>
        public static event Action Resetting;

        /// <summary>
        /// The folder Application's paths come from: persistentDataPath = DataRoot/persistent, streamingAssetsPath =
        /// DataRoot/StreamingAssets, dataPath = DataRoot/Data, temporaryCachePath = DataRoot/Temp. Default: the
        /// UNITY_DATA_ROOT environment variable, else &lt;current directory&gt;/UnityData.
        /// </summary>
        public static string DataRoot
        {
            get
            {
                if (dataRoot == null)
                {
                    string env = Environment.GetEnvironmentVariable("UNITY_DATA_ROOT");
                    dataRoot = !string.IsNullOrEmpty(env) ? env : Path.Combine(Directory.GetCurrentDirectory(), "UnityData");
                }
                return dataRoot;
            }
            set { dataRoot = value; }
        }

        /// <summary>The active scene's name (SceneManager.GetActiveScene().name); "Main" by default.</summary>
        public static string ActiveSceneName
        {
            get { return SceneManagement.SceneManager.GetActiveScene().name; }
            set { SceneManagement.SceneManager.SetActiveSceneName(value); }
        }

        /// <summary>Live scene objects (not prefab assets), in creation order.</summary>
        internal static List<GameObject> SceneObjects => sceneObjects;

        internal static void RegisterObject(GameObject go) => sceneObjects.Add(go);

        internal static void UnregisterObject(GameObject go) => sceneObjects.Remove(go);

        internal static void RegisterBehaviour(MonoBehaviour mb) => behaviours.Add(mb);

        internal static void UnregisterBehaviour(MonoBehaviour mb) => behaviours.Remove(mb);

        internal static void AddCoroutine(Coroutine co) => coroutines.Add(co);

        /// <summary>
        /// Runs one frame: destroys objects left from between frames, advances time, Start for new behaviours, FixedUpdate for every
        /// Time.fixedDeltaTime step the frame covers, Update, coroutines, <see cref="FrameUpdated"/>, LateUpdate, then the
        /// frame's Destroy calls.
        /// </summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            // Game code sees the main thread's context during a frame; whatever it installs there stays for the next frame,
            // and the host's own context comes back when the frame ends.
            SynchronizationContext hostContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(gameContext);
            try
            {
                RunFrame(deltaTime);
            }
            finally
            {
                gameContext = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(hostContext);
            }
        }

        private static void RunFrame(float deltaTime)
        {
            ProcessDestroys();
            Time.BeginFrame(deltaTime);
            RunStarts();
            while (Time.NextFixedStep())
            {
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.Started && mb.IsRunnable) mb.CallMessage("FixedUpdate");
                }
            }
            Time.EndFixedSteps();
            RunStarts();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.Started && mb.IsRunnable) mb.CallMessage("Update");
            }
            RunCoroutines();
            mainThreadContext.RunPending();
            FrameUpdated?.Invoke();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.Started && mb.IsRunnable) mb.CallMessage("LateUpdate");
            }
            ProcessDestroys();
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.Started && mb.IsRunnable)
                {
                    mb.Started = true;
                    mb.CallMessage("Start");
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.Ready) co.Advance();
            }
            coroutines.RemoveAll(c => c.Done);
        }

        /// <summary>Sends OnApplicationPause(paused) to every awake behaviour on an active object.</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (Object.IsAlive(mb) && mb.Awoken && mb.gameObject.activeInHierarchy) mb.CallMessage("OnApplicationPause", paused);
            }
        }

        /// <summary>Sends OnApplicationQuit to every awake behaviour on an active object, then raises Application.quitting.</summary>
        public static void SendApplicationQuit()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (Object.IsAlive(mb) && mb.Awoken && mb.gameObject.activeInHierarchy) mb.CallMessage("OnApplicationQuit");
            }
            Application.RaiseQuitting();
        }

        /// <summary>Destroys every scene object (with OnDisable/OnDestroy), drops coroutines, resets time and scenes.</summary>
        public static void Reset()
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (Object.IsAlive(go) && go.transform.parent == null) DestroyNow(go);
            }
            foreach (GameObject go in sceneObjects.ToArray()) DestroyNow(go);
            sceneObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            Time.ResetTime();
            mainThreadContext = new MainThreadContext();
            gameContext = mainThreadContext;
            PlayerPrefs.Unload();
            Resetting?.Invoke();
        }

        internal static void ScheduleDestroy(Object target) => pendingDestroys.Add(target);

        private static void ProcessDestroys()
        {
            while (pendingDestroys.Count > 0)
            {
                Object target = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(target);
            }
        }

        /// <summary>Destroys an object now: a GameObject with its children, a component, or any other object.</summary>
        internal static void DestroyNow(Object target)
        {
            if (!Object.IsAlive(target)) return;
            if (target is GameObject go)
            {
                List<GameObject> all = go.transform.SelfAndDescendants();
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.ComponentList.ToArray())
                    {
                        if (c is MonoBehaviour mb && !g.IsAsset) mb.SendDestroy();
                    }
                }
                Transform parent = go.transform.parent;
                if (parent != null) parent.Children.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.ComponentList)
                    {
                        c.IsDestroyed = true;
                        if (c is MonoBehaviour mb) behaviours.Remove(mb);
                    }
                    g.IsDestroyed = true;
                    sceneObjects.Remove(g);
                }
            }
            else if (target is Component component)
            {
                if (component is MonoBehaviour mb)
                {
                    if (!component.gameObject.IsAsset) mb.SendDestroy();
                    behaviours.Remove(mb);
                }
                component.gameObject.ComponentList.Remove(component);
                component.IsDestroyed = true;
            }
            else
            {
                target.IsDestroyed = true;
            }
        }

        /// <summary>
        /// Runs a change that may alter which objects of <paramref name="root"/>'s hierarchy are active, then sends
        /// Awake/OnEnable to behaviours that became active and OnDisable to those that became inactive.
        /// </summary>
        internal static void ChangeActivity(GameObject root, Action change)
        {
            List<GameObject> all = root.transform.SelfAndDescendants();
            bool[] before = new bool[all.Count];
            for (int i = 0; i < all.Count; i++) before[i] = all[i].activeInHierarchy;
            change();
            for (int i = 0; i < all.Count; i++)
            {
                GameObject go = all[i];
                if (go.IsAsset || !Object.IsAlive(go)) continue;
                bool now = go.activeInHierarchy;
                if (now == before[i]) continue;
                foreach (Component c in go.ComponentList.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || !Object.IsAlive(mb)) continue;
                    if (now) mb.Activate();
                    else mb.Deactivate();
                }
            }
        }
    
        /// <summary>
        /// The main thread's synchronization context, as Unity installs one: continuations posted to it from any thread run
        /// during the next frame, after the coroutines.
        /// </summary>
        private sealed class MainThreadContext : SynchronizationContext
        {
            private readonly Queue<(SendOrPostCallback, object)> pending = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (pending) pending.Enqueue((d, state));
            }

            internal void RunPending()
            {
                while (true)
                {
                    (SendOrPostCallback, object) item;
                    lock (pending)
                    {
                        if (pending.Count == 0) return;
                        item = pending.Dequeue();
                    }
                    try
                    {
                        item.Item1(item.Item2);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
}
}
