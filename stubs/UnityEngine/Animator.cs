// Stand-in for Unity's Animator (and the UnityEngine.Animations namespace): keeps its parameters, speed,
// controller and the state last played; no animation is evaluated.
using System.Collections.Generic;
using System.Text;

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

        /// <summary>True when the state is <paramref name="name"/> (short name, or "Layer.State" full path).</summary>
        public bool IsName(string name)
        {
            return fullPathHash != 0 && (Animator.StringToHash(name) == fullPathHash
                || Animator.StringToHash("Base Layer." + name) == fullPathHash);
        }
    }

    /// <summary>Drives a character's animation state machine; here it keeps parameters and the played state.</summary>
    public partial class Animator : Behaviour
    {
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();

        public float speed { get; set; } = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>Unity's name hash (CRC-32 of the UTF-8 name).</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        public void SetBool(string name, bool value) => bools[name] = value;

        /// <summary>The bool or trigger parameter's value (a trigger stays set: no state machine consumes it).</summary>
        public bool GetBool(string name)
        {
            bool v;
            return bools.TryGetValue(name, out v) && v;
        }

        public void SetTrigger(string name) => bools[name] = true;

        /// <summary>Goes to state <paramref name="stateName"/> on the base layer.</summary>
        public void Play(string stateName) => Play(StringToHash("Base Layer." + stateName), 0, 0f);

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
    /// <summary>Axes a constraint acts on (present so the scripts' <c>using UnityEngine.Animations</c> resolves).</summary>
    [System.Flags]
    public enum Axis
    {
        None = 0,
        X = 1,
        Y = 2,
        Z = 4
    }
}
