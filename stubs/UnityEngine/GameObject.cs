// Stand-in for Unity's GameObject: components, activity, tag, layer, scene membership and GameObject.Find.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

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
        private string tagValue = "Untagged";
        private int layerValue;
        private Transform transformValue;

        /// <summary>True for a prefab asset (not in the scene, no messages) (stand-in internal state).</summary>
        internal bool IsAsset;

        /// <summary>The scene of this object's root.</summary>
        internal Scene SceneValue;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components) : this(name, false, components) { }

        private GameObject(string name, bool asAsset, Type[] components)
        {
            this.name = name;
            IsAsset = asAsset;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            transformValue = rect ? new RectTransform() : new Transform();
            transformValue.Attach(this);
            ComponentList.Add(transformValue);
            if (!asAsset)
            {
                SceneValue = SceneManager.GetActiveScene();
                EngineHost.RegisterObject(this);
            }
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            }
        }

        /// <summary>
        /// Stand-in hook for AssetBundle: a prefab asset GameObject, not in the scene and sent no messages.
        /// Children parented under it become assets too; <see cref="Object.Instantiate(Object)"/> makes scene copies.
        /// </summary>
        internal static GameObject CreateAsset(string name) => new GameObject(name, true, Type.EmptyTypes);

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
            tagValue = source.tagValue;
            layerValue = source.layerValue;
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

        public GameObject gameObject => this;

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

        public string tag
        {
            get { return tagValue; }
            set { tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag) => tagValue == tag;

        public int layer
        {
            get { return layerValue; }
            set
            {
                if (value < 0 || value > 31)
                {
                    Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                    return;
                }
                layerValue = value;
            }
        }

        /// <summary>Moves this root object (and so its children) to another scene.</summary>
        internal void MoveToScene(Scene target) => SceneValue = target;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds a component (and the ones its [RequireComponent] names first); Awake/OnEnable if the object is active.</summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                throw new ArgumentException("AddComponent asking for invalid type " + componentType);
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                // A GameObject has one Transform: asking for a RectTransform turns the Transform into one, as in Unity.
                if (!componentType.IsInstanceOfType(transformValue)) transformValue.MoveTo(this, (Transform)Activator.CreateInstance(componentType, true));
                return transformValue;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null && !needed.IsAbstract) AddComponent(needed);
                }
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

        public Component GetComponent(Type type)
        {
            foreach (Component c in ComponentList)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        /// <summary>Depth first over this object and its children; only active objects unless asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject go in transform.SelfAndDescendants())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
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

        /// <summary>
        /// Finds an active scene object by name, or by path "a/b/c" (a leading "/" means "a" is a root).
        /// </summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name[0] == '/';
            string path = rooted ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in EngineHost.SceneObjects)
            {
                if (go.name != first || !go.activeInHierarchy) continue;
                if (rooted && go.transform.parent != null) continue;
                if (slash < 0) return go;
                Transform found = go.transform.Find(path.Substring(slash + 1));
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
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
