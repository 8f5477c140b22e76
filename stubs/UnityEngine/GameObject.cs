// Stand-in for Unity's GameObject: components, activity, tag, layer and GameObject.Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An object in the scene that holds components (stand-in for UnityEngine.GameObject). A GameObject made with
    /// <see cref="CreateAsset"/> is a prefab asset: not in the scene, found by no search, sent no messages.
    /// </summary>
    public partial class GameObject : Object
    {
        /// <summary>The components in order; the Transform is first.</summary>
        internal readonly List<Component> ComponentList = new List<Component>();

        private bool activeSelfValue = true;
        private Transform transformValue;

        /// <summary>True for a prefab asset (not in the scene, no messages) (stand-in internal state).</summary>
        internal bool IsAsset;

        public GameObject(string name) : this(name, false) { }

        /// <summary>Scene set-up for the host or a test: the object with these components (a RectTransform replaces the Transform).</summary>
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        private GameObject(string name, bool asAsset)
        {
            this.name = name;
            IsAsset = asAsset;
            transformValue = new Transform();
            transformValue.Attach(this);
            ComponentList.Add(transformValue);
            if (!asAsset) EngineHost.RegisterObject(this);
        }

        /// <summary>
        /// Stand-in hook for AssetBundle: a prefab asset GameObject, not in the scene and sent no messages.
        /// Children parented under it become assets too; <see cref="Object.Instantiate"/> makes scene copies.
        /// </summary>
        internal static GameObject CreateAsset(string name) => new GameObject(name, true);

        /// <summary>Stand-in hook: turns this object and its children into prefab assets (out of the scene).</summary>
        internal void MarkAsAsset()
        {
            foreach (GameObject go in transform.SelfAndDescendants())
            {
                if (go.IsAsset) continue;
                go.IsAsset = true;
                EngineHost.UnregisterObject(go);
                foreach (Component c in go.ComponentList)
                {
                    if (c is MonoBehaviour mb) EngineHost.UnregisterBehaviour(mb);
                }
            }
        }

        /// <summary>Copies name-independent settings (tag, layer, activeSelf) for Instantiate (stand-in internal).</summary>
        internal void CopySettingsFrom(GameObject source)
        {
            tag = source.tag;
            layer = source.layer;
            activeSelfValue = source.activeSelfValue;
        }

        /// <summary>Puts an object built as an asset into the scene, with its behaviours (stand-in internal).</summary>
        internal void EnterScene()
        {
            IsAsset = false;
            EngineHost.RegisterObject(this);
            foreach (Component c in ComponentList)
            {
                if (c is MonoBehaviour mb) EngineHost.RegisterBehaviour(mb);
            }
        }

        public Transform transform => transformValue;

        /// <summary>Replaces the Transform with another kind (used when cloning a RectTransform).</summary>
        internal void SetTransform(Transform t)
        {
            ComponentList[0] = t;
            transformValue = t;
            t.Attach(this);
        }

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfValue) return false;
                Transform parent = transformValue.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>Activates or deactivates the object; behaviours in the affected hierarchy get Awake/OnEnable or OnDisable.</summary>
        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            EngineHost.ChangeActivity(this, () => activeSelfValue = value);
        }

        /// <summary>Set by the host or a test when it builds the scene; the scripts only compare it.</summary>
        public string tag { get; set; }

        public bool CompareTag(string tag) => this.tag == tag;

        public int layer { get; set; }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds a component (and the ones its [RequireComponent] names first); Awake/OnEnable if the object is active.</summary>
        private Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                // A GameObject has one Transform: asking for a RectTransform turns the Transform into one, as in Unity.
                if (!componentType.IsInstanceOfType(transformValue)) transformValue.MoveTo(this, (Transform)Activator.CreateInstance(componentType, true));
                return transformValue;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type needed = require.Required;
                if (GetComponent(needed) == null) AddComponent(needed);
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.Attach(this);
            ComponentList.Add(component);
            component.OnAttached();
            if (component is MonoBehaviour mb && !IsAsset)
            {
                EngineHost.RegisterBehaviour(mb);
                if (activeInHierarchy) mb.Activate();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in ComponentList)
            {
                if (c is T t) return t;
            }
            return default(T);
        }

        /// <summary>The first component of the type (stand-in internal use: AssetBundle, RequireComponent).</summary>
        internal Component GetComponent(Type type)
        {
            foreach (Component c in ComponentList)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        /// <summary>Depth first over this object and its active children.</summary>
        public T GetComponentInChildren<T>()
        {
            foreach (GameObject go in transform.SelfAndDescendants())
            {
                if (!go.activeInHierarchy) continue;
                T t = go.GetComponent<T>();
                if (t != null) return t;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            foreach (GameObject go in transform.SelfAndDescendants())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (Component c in go.ComponentList)
                {
                    if (c is T t) result.Add(t);
                }
            }
            return result.ToArray();
        }

        /// <summary>The first active scene object of that name.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.SceneObjects)
            {
                if (go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }

        /// <summary>Calls a message method by name on every MonoBehaviour of this object (stand-in internal, e.g. physics triggers).</summary>
        internal void SendMessageToBehaviours(string methodName, params object[] args)
        {
            foreach (Component c in ComponentList.ToArray())
            {
                if (c is MonoBehaviour mb && Object.IsAlive(mb) && mb.enabled) mb.CallMessage(methodName, args);
            }
        }
    }
}
