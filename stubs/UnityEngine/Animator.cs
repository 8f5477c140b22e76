// Stand-in for Unity's Animator (and the UnityEngine.Animations namespace): keeps its parameters, controller and
// the state last played; no animation is evaluated.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An animator controller asset.</summary>
    public partial class RuntimeAnimatorController : Object
    {
    }

    /// <summary>The state a layer is in.</summary>
    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }

        public float normalizedTime { get; internal set; }
    }

    /// <summary>Drives a character's animation state machine; here it keeps parameters and the played state.</summary>
    public partial class Animator : Behaviour
    {
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetBool(string name, bool value) => bools[name] = value;

        /// <summary>
        /// The bool or trigger parameter's value, as the engine's state machine reads it (a host reads it in its place;
        /// a trigger stays set, since no state machine consumes it).
        /// </summary>
        public bool GetBool(string name)
        {
            bool v;
            return bools.TryGetValue(name, out v) && v;
        }

        public void SetTrigger(string name) => bools[name] = true;

        /// <summary>Goes to state <paramref name="stateName"/> on layer 0; the state is kept as its name's hash.</summary>
        public void Play(string stateName) => Play(stateName.GetHashCode(), 0, 0f);

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            states[layer] = new AnimatorStateInfo { fullPathHash = stateNameHash, normalizedTime = normalizedTime };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info;
            return states.TryGetValue(layerIndex, out info) ? info : new AnimatorStateInfo();
        }

        protected internal override void OnCloned(Component original)
        {
            bools = new Dictionary<string, bool>(((Animator)original).bools);
            states = new Dictionary<int, AnimatorStateInfo>(((Animator)original).states);
        }
    }
}

namespace UnityEngine.Animations
{
    /// <summary>Present only so the scripts' <c>using UnityEngine.Animations</c> resolves; nothing uses its values.</summary>
    public enum Axis
    {
        None = 0
    }
}
