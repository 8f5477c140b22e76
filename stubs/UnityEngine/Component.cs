// Stand-in for Unity's Component and Behaviour: a part attached to a GameObject, and one that can be enabled.
namespace UnityEngine
{
    /// <summary>Base of everything attached to a GameObject (stand-in for UnityEngine.Component).</summary>
    public partial class Component : Object
    {
        private GameObject owner;

        /// <summary>Binds the component to its GameObject (stand-in internal).</summary>
        internal void Attach(GameObject go) => owner = go;

        /// <summary>Stand-in hook: called right after the component is attached by AddComponent or Instantiate.</summary>
        protected internal virtual void OnAttached() { }

        /// <summary>Stand-in hook: called on a copy made by Instantiate, after its fields were copied from <paramref name="original"/>.</summary>
        protected internal virtual void OnCloned(Component original) { }

        public GameObject gameObject => owner;

        public Transform transform => owner?.transform;

        public override string name
        {
            get { return owner != null ? owner.name : base.name; }
            set { if (owner != null) owner.name = value; else base.name = value; }
        }

        public bool CompareTag(string tag) => owner.CompareTag(tag);

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
    }

    /// <summary>A component that can be enabled or disabled (stand-in for UnityEngine.Behaviour).</summary>
    public partial class Behaviour : Component
    {
        private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                OnEnabledChanged();
            }
        }

        /// <summary>Stand-in hook: the enabled flag changed (MonoBehaviour sends OnEnable/OnDisable).</summary>
        internal virtual void OnEnabledChanged() { }

        public bool isActiveAndEnabled => enabledValue && gameObject != null && gameObject.activeInHierarchy;
    }
}
