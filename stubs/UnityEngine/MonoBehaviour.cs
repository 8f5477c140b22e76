// Stand-in for Unity's MonoBehaviour: script messages found by name and called as Unity calls them, and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of scripts (stand-in for UnityEngine.MonoBehaviour). Messages (Awake, OnEnable, Start, Update, FixedUpdate,
    /// LateUpdate, OnDisable, OnDestroy, OnApplicationPause, OnApplicationQuit...) are found by name, public or private,
    /// and called by <see cref="EngineHost"/>; an exception in a message is logged and the frame goes on, as in Unity.
    /// </summary>
    public partial class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        /// <summary>Awake was sent.</summary>
        internal bool Awoken;

        /// <summary>Start was sent.</summary>
        internal bool Started;

        /// <summary>OnEnable was sent and OnDisable not since.</summary>
        internal bool EnableSent;

        /// <summary>Coroutines this behaviour runs.</summary>
        internal List<Coroutine> Coroutines = new List<Coroutine>();

        /// <summary>Resets the state a member-wise clone copied from its original.</summary>
        internal void ResetRuntimeState()
        {
            Awoken = false;
            Started = false;
            EnableSent = false;
            Coroutines = new List<Coroutine>();
        }

        /// <summary>True when the host may send frame messages to this behaviour.</summary>
        internal bool IsRunnable => IsAlive(this) && Awoken && enabled && !gameObject.IsAsset && gameObject.activeInHierarchy;

        /// <summary>The object became active in the hierarchy (or the behaviour was added to an active one): Awake, then OnEnable.</summary>
        internal void Activate()
        {
            if (!Awoken)
            {
                Awoken = true;
                CallMessage("Awake");
            }
            if (IsAlive(this) && enabled && !EnableSent && gameObject.activeInHierarchy)
            {
                EnableSent = true;
                CallMessage("OnEnable");
            }
        }

        /// <summary>The object left the active hierarchy: OnDisable, and its coroutines stop.</summary>
        internal void Deactivate()
        {
            if (EnableSent)
            {
                EnableSent = false;
                CallMessage("OnDisable");
            }
            StopAllCoroutines();
        }

        internal override void OnEnabledChanged()
        {
            if (!Awoken || gameObject == null || gameObject.IsAsset) return;
            if (enabled && !EnableSent && gameObject.activeInHierarchy)
            {
                EnableSent = true;
                CallMessage("OnEnable");
            }
            else if (!enabled && EnableSent)
            {
                EnableSent = false;
                CallMessage("OnDisable");
            }
        }

        /// <summary>The behaviour is being destroyed: OnDisable if enabled, OnDestroy if it was awake.</summary>
        internal void SendDestroy()
        {
            if (EnableSent)
            {
                EnableSent = false;
                CallMessage("OnDisable");
            }
            StopAllCoroutines();
            if (Awoken) CallMessage("OnDestroy");
        }

        /// <summary>Calls a message by name if the script declares it; a Start that returns IEnumerator runs as a coroutine.</summary>
        internal void CallMessage(string name, params object[] args)
        {
            MethodInfo method = FindMessage(GetType(), name, args.Length);
            if (method == null) return;
            object[] callArgs = method.GetParameters().Length == 0 ? null : args;
            try
            {
                object result = method.Invoke(this, callArgs);
                if (result is IEnumerator routine) StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        private static MethodInfo FindMessage(Type type, string name, int argCount)
        {
            Dictionary<string, MethodInfo[]> byName;
            lock (messageCache)
            {
                if (!messageCache.TryGetValue(type, out byName))
                {
                    byName = new Dictionary<string, MethodInfo[]>();
                    messageCache[type] = byName;
                }
                if (!byName.TryGetValue(name, out MethodInfo[] found))
                {
                    List<MethodInfo> list = new List<MethodInfo>();
                    for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            // An override found lower down already stands for the base method.
                            if (m.Name == name && !m.IsGenericMethodDefinition && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
                        }
                    }
                    found = list.ToArray();
                    byName[name] = found;
                }
                foreach (MethodInfo m in found)
                {
                    int count = m.GetParameters().Length;
                    if (argCount < 0 || count == argCount || count == 0) return m;
                }
                return null;
            }
        }

        /// <summary>Starts a coroutine; it runs now up to its first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine(this, routine);
            Coroutines.Add(co);
            EngineHost.AddCoroutine(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in Coroutines.ToArray())
            {
                if (co.Routine == routine) co.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Coroutines.ToArray()) co.Stop();
        }
    }
}
