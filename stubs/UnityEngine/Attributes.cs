// Stand-in for Unity's script attributes: Header, Tooltip, RequireComponent, ExecuteInEditMode, ExecuteAlways.
// Inspector-only ones take their text and keep nothing; RequireComponent is honoured by AddComponent.
using System;

namespace UnityEngine
{
    /// <summary>Inspector header above a field.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    /// <summary>Inspector tooltip of a field.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    /// <summary>AddComponent adds the named component first when it is missing.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type Required;

        public RequireComponent(Type required) { Required = required; }
    }

    /// <summary>Runs the script in edit mode too (no effect in the stand-in, which is always playing).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    /// <summary>Runs the script in edit mode too (no effect in the stand-in, which is always playing).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteAlways : Attribute { }
}
