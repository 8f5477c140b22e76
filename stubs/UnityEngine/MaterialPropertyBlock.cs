// Stand-in for Unity's MaterialPropertyBlock: per-renderer property overrides kept as values.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Property overrides a renderer applies on top of its materials.</summary>
    public partial class MaterialPropertyBlock
    {
        internal Dictionary<string, object> Values = new Dictionary<string, object>();

        public bool isEmpty => Values.Count == 0;

        public void SetVector(string name, Vector4 value) => Values[name] = value;
    }
}
