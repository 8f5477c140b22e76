/*
 * Holds a static TriggerEvent reference and the delegate fields that Trigger components invoke.
 * The Add methods combine handlers onto the Transform-only delegates instead of replacing the ones
 * already there.
 */
using System;
using UnityEngine;

namespace ETModel
{
    public class TriggerEvent : MonoBehaviour
    {
        public static TriggerEvent Instance;

        public Action<Transform> Enteraction;
        public Action<Transform> Leaveaction;
        public Action<Transform> Stayaction;

        public Action<string, Transform> entityEnter;
        public Action<string, Transform> entityStay;
        public Action<string, Transform> entityExit;

        void Awake()
        {
            // Each Awake overwrites Instance, so if several TriggerEvent objects exist, Trigger
            // uses whichever one awoke last.
            Instance = this;
        }

        public void AddEnteraction(Action<Transform> action)
        {
            Enteraction += action;
        }

        public void AddLeaveaction(Action<Transform> action)
        {
            Leaveaction += action;
        }

        public void AddStayaction(Action<Transform> action)
        {
            Stayaction += action;
        }
    }
}
