// Stand-in for Unity's coroutine types: YieldInstruction, Coroutine, WaitForSeconds, WaitForSecondsRealtime,
// WaitForEndOfFrame, WaitForFixedUpdate and CustomYieldInstruction.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Something a coroutine can yield to wait on (stand-in for UnityEngine.YieldInstruction).</summary>
    public class YieldInstruction
    {
        /// <summary>Stand-in hook: a coroutine that yielded this waits while it returns true (e.g. an AsyncOperation not done).</summary>
        protected internal virtual bool KeepWaiting => false;
    }

    /// <summary>Waits the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    /// <summary>Waits the given seconds of unscaled time.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float waitUntil;

        public WaitForSecondsRealtime(float time) { waitUntil = Time.unscaledTime + time; }

        public override bool keepWaiting => Time.unscaledTime < waitUntil;
    }

    /// <summary>Waits until the end of the frame, after LateUpdate.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Waits until the next FixedUpdate step.</summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>A yieldable wait written by a script: waits while <see cref="keepWaiting"/> is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset() { }
    }

    /// <summary>
    /// A running coroutine (stand-in for UnityEngine.Coroutine). It runs a stack of IEnumerators: a yielded IEnumerator
    /// runs nested, null waits a frame, WaitForSeconds waits scaled time, any YieldInstruction waits while it keeps waiting.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitKind { None, NextFrame, Seconds, EndOfFrame, FixedUpdate, Instruction }

        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal bool Done;
        internal WaitKind Wait;
        internal int WaitFrame;
        internal float WaitUntil;
        internal YieldInstruction WaitOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
            stack.Push(routine);
        }

        protected internal override bool KeepWaiting => !Done;

        /// <summary>Stops the coroutine; it will not resume.</summary>
        internal void Stop()
        {
            Done = true;
            stack.Clear();
            Owner.Coroutines.Remove(this);
        }

        /// <summary>Whether the wait is over for the given phase of the frame.</summary>
        internal bool Ready(WaitKind phase)
        {
            if (Done) return false;
            switch (Wait)
            {
                case WaitKind.NextFrame: return phase == WaitKind.NextFrame && Time.frameCount >= WaitFrame;
                case WaitKind.Seconds: return phase == WaitKind.NextFrame && Time.frameCount >= WaitFrame && Time.time >= WaitUntil;
                case WaitKind.Instruction: return phase == WaitKind.NextFrame && Time.frameCount >= WaitFrame && !WaitOn.KeepWaiting;
                case WaitKind.EndOfFrame: return phase == WaitKind.EndOfFrame;
                case WaitKind.FixedUpdate: return phase == WaitKind.FixedUpdate;
                default: return false;
            }
        }

        /// <summary>Runs the coroutine up to its next wait (or its end).</summary>
        internal void Advance()
        {
            while (!Done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Stop();
                    Debug.LogException(e, Owner);
                    return;
                }
                if (Done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object current = top.Current;
                WaitFrame = Time.frameCount + 1;
                switch (current)
                {
                    case null:
                        Wait = WaitKind.NextFrame;
                        return;
                    case WaitForSeconds seconds:
                        Wait = WaitKind.Seconds;
                        WaitUntil = Time.time + seconds.Seconds;
                        return;
                    case WaitForEndOfFrame _:
                        Wait = WaitKind.EndOfFrame;
                        return;
                    case WaitForFixedUpdate _:
                        Wait = WaitKind.FixedUpdate;
                        return;
                    case YieldInstruction instruction:
                        if (!instruction.KeepWaiting) continue;
                        Wait = WaitKind.Instruction;
                        WaitOn = instruction;
                        return;
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    default:
                        Wait = WaitKind.NextFrame;
                        return;
                }
            }
        }
    }
}
