// Stand-in for Unity's UnityEngine.Object: identity, name, destruction ("== null" once destroyed), Instantiate,
// Destroy, DontDestroyOnLoad and FindObjectsOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object (stand-in for UnityEngine.Object). A destroyed object compares equal to null
    /// and converts to false, as in Unity.
    /// </summary>
    public partial class Object
    {
        private static int nextInstanceId;

        private int instanceId = NewInstanceId();
        private string objectName = "";

        /// <summary>Set once the object is destroyed (stand-in internal state).</summary>
        internal bool IsDestroyed;

        private static int NewInstanceId() => System.Threading.Interlocked.Increment(ref nextInstanceId);

        /// <summary>The object's name; a component shares its GameObject's name.</summary>
        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID() => instanceId;

        /// <summary>True when the reference is set and the object was not destroyed.</summary>
        internal static bool IsAlive(Object o) => (object)o != null && !o.IsDestroyed;

        public static implicit operator bool(Object exists) => IsAlive(exists);

        public static bool operator ==(Object x, Object y)
        {
            bool xAlive = IsAlive(x), yAlive = IsAlive(y);
            if (!xAlive || !yAlive)
            {
                // Unity's rule: a destroyed object equals null; two live objects compare by reference.
                if ((object)x == null || (object)y == null) return !xAlive && !yAlive;
                return ReferenceEquals(x, y);
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other)
        {
            if (other == null) return !IsAlive(this);
            return other is Object o && this == o;
        }

        public override int GetHashCode() => instanceId;

        /// <summary>A member-wise copy with its own identity (stand-in internal).</summary>
        internal Object MemberwiseCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = NewInstanceId();
            copy.IsDestroyed = false;
            return copy;
        }

        /// <summary>Copies a GameObject with its children and components under a parent, keeping the original's local position, rotation and scale.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent) => Cloner.Clone(original, parent);

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!IsAlive(obj)) return;
            EngineHost.ScheduleDestroy(obj);
        }

        /// <summary>Destroys the object now.</summary>
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        /// <summary>Destroys the object now (an asset too: the stand-in does not tell them apart here).</summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAlive(obj)) return;
            EngineHost.DestroyNow(obj);
        }

        /// <summary>Keeps the object over scene loads; the stand-in loads no scenes, so there is nothing to do.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>Every live, active scene object (or component on one) of the type.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (GameObject go in EngineHost.SceneObjects)
            {
                if (!go.activeInHierarchy) continue;
                if (go is T t) { result.Add(t); continue; }
                foreach (Component c in go.ComponentList)
                {
                    if (c is T tc) result.Add(tc);
                }
            }
            return result.ToArray();
        }
    }
}
