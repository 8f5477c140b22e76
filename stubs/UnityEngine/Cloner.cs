// Stand-in for what Unity's Object.Instantiate does inside the engine: copies a GameObject, its children and its
// components' fields, remapping references to objects inside the copied hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Copies a hierarchy for <see cref="Object.Instantiate"/>. Engine components (this assembly's types) are copied
    /// member-wise. Script components are made new (so their field initializers run) and get their public fields copied,
    /// [Serializable] classes (such as MonoReference's entries) one level deep. Arrays and lists are copied; references to
    /// objects in the copied hierarchy point at the copies.
    /// </summary>
    internal static class Cloner
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Clones <paramref name="source"/>'s hierarchy under <paramref name="parent"/>; returns the copy.</summary>
        internal static GameObject Clone(GameObject source, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<(Component original, Component copy)> components = new List<(Component, Component)>();
            GameObject root = CopyTree(source, null, map, components);
            root.name = source.name + "(Clone)";

            foreach ((Component original, Component copy) in components)
            {
                if (copy is Transform) continue;
                CopyFields(original, copy, map);
            }

            // The copy keeps the original's local values under the parent.
            Transform rt = root.transform;
            rt.AttachTo(parent);

            foreach ((Component original, Component copy) in components) copy.OnCloned(original);

            List<GameObject> all = rt.SelfAndDescendants();
            foreach (GameObject go in all) go.EnterScene();
            foreach (GameObject go in all)
            {
                if (!Object.IsAlive(go) || !go.activeInHierarchy) continue;
                foreach (Component c in go.ComponentList.ToArray())
                {
                    if (c is MonoBehaviour mb && Object.IsAlive(mb)) mb.Activate();
                }
            }
            return root;
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map,
            List<(Component, Component)> components)
        {
            GameObject go = GameObject.CreateAsset(source.name);
            go.CopySettingsFrom(source);
            map[source] = go;

            Transform t = (Transform)source.transform.MemberwiseCopy();
            t.Children = new List<Transform>();
            t.ClearParent();
            go.SetTransform(t);
            map[source.transform] = t;
            if (parent != null) t.AttachTo(parent);

            for (int i = 1; i < source.ComponentList.Count; i++)
            {
                Component original = source.ComponentList[i];
                Component copy;
                if (original.GetType().Assembly == typeof(Object).Assembly)
                {
                    copy = (Component)original.MemberwiseCopy();
                }
                else
                {
                    copy = (Component)Activator.CreateInstance(original.GetType(), true);
                    if (copy is Behaviour b) b.enabled = ((Behaviour)original).enabled;
                }
                copy.Attach(go);
                if (copy is MonoBehaviour mb) mb.ResetRuntimeState();
                go.ComponentList.Add(copy);
                map[original] = copy;
                components.Add((original, copy));
            }
            foreach (Transform child in source.transform.Children) CopyTree(child.gameObject, t, map, components);
            return go;
        }

        /// <summary>Copies the fields declared below the engine base classes, remapping references.</summary>
        private static void CopyFields(Component original, Component copy, Dictionary<Object, Object> map)
        {
            bool engineType = original.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = original.GetType(); t != null && !IsBaseType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    if (engineType)
                    {
                        f.SetValue(copy, CopyValue(f.GetValue(original), map, false));
                    }
                    else if (IsSerialized(f))
                    {
                        f.SetValue(copy, CopyValue(f.GetValue(original), map, true));
                    }
                }
            }
        }

        private static bool IsBaseType(Type t) =>
            t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(Transform);

        private static bool IsSerialized(FieldInfo f)
        {
            // Only public, writable fields of a script are copied, so a private field in the copy
            // keeps the value its initializer gave it. Unity also copies private fields marked
            // with SerializeField.
            if (f.IsInitOnly || !f.IsPublic) return false;
            return IsSerializableType(f.FieldType);
        }

        private static bool IsSerializableType(Type type)
        {
            if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(type.GetGenericArguments()[0]);
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract) return false;
            if (type.IsValueType) return type.Assembly == typeof(Object).Assembly || type.IsDefined(typeof(SerializableAttribute), false);
            return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType;
        }

        /// <summary>Copies a field's value; with <paramref name="deep"/> a [Serializable] class gets its own copy.</summary>
        private static object CopyValue(object value, Dictionary<Object, Object> map, bool deep)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array when array.Rank == 1:
                    Array arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < arrayCopy.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map, deep), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    IList listCopy = (IList)Activator.CreateInstance(value.GetType(), list.Count);
                    foreach (object item in list) listCopy.Add(CopyValue(item, map, deep));
                    return listCopy;
            }
            Type type = value.GetType();
            if (!deep || type.IsPrimitive || type.IsEnum || type.Assembly == typeof(Object).Assembly) return value;
            if (!IsSerializableType(type)) return value;
            // A [Serializable] class or struct of the scripts: copy its public fields, one level deep.
            object copy = Activator.CreateInstance(type, true);
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    if (!IsSerialized(f)) continue;
                    // Fields inside a [Serializable] class are copied with deep off, so a
                    // [Serializable] class object nested inside one is shared by the original and
                    // the copy. Unity serializes such nested class objects by value, so its copy
                    // gets its own.
                    f.SetValue(copy, CopyValue(f.GetValue(value), map, false));
                }
            }
            return copy;
        }
    }
}
