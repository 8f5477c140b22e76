// Stand-in for Unity's coroutine types: YieldInstruction, Coroutine and WaitForSeconds.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of the things a coroutine can yield (stand-in for UnityEngine.YieldInstruction).</summary>
    public class YieldInstruction
    {
    }

    /// <summary>Waits the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    /// <summary>
    /// A running coroutine (stand-in for UnityEngine.Coroutine). It runs a stack of IEnumerators: a yielded IEnumerator
    /// runs nested, WaitForSeconds waits scaled time, anything else (null) waits for the next frame.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal bool Done;
        internal int WaitFrame;
        internal float WaitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
            stack.Push(routine);
        }

        /// <summary>Stops the coroutine; it will not resume.</summary>
        internal void Stop()
        {
            Done = true;
            stack.Clear();
            Owner.Coroutines.Remove(this);
        }

        /// <summary>Whether the wait is over: a later frame, and the waited seconds have passed.</summary>
        internal bool Ready => !Done && Time.frameCount >= WaitFrame && Time.time >= WaitUntil;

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
                    Debug.LogException(e);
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
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                WaitFrame = Time.frameCount + 1;
                WaitUntil = current is WaitForSeconds seconds ? Time.time + seconds.Seconds : 0f;
                return;
            }
        }
    }
}
