// Stand-in for ILRuntime: a type as the runtime hands it out.
using System;
using ILRuntime.CLR.Method;

namespace ILRuntime.CLR.TypeSystem
{
    /// <summary>A script type (ILType) or a host type (CLRType).</summary>
    public interface IType
    {
        string FullName { get; }

        Type ReflectionType { get; }

        /// <summary>The method with this name and parameter count, or null.</summary>
        IMethod GetMethod(string name, int paramCount);
    }
}
