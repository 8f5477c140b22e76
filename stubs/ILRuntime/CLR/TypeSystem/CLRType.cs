// Stand-in for ILRuntime: a host (CLR) type.
using System;
using System.Reflection;
using ILRuntime.CLR.Method;

namespace ILRuntime.CLR.TypeSystem
{
    /// <summary>A host type, wrapping its System.Type.</summary>
    public class CLRType : IType
    {
        internal CLRType(Type type)
        {
            ReflectionType = type;
        }

        public Type ReflectionType { get; }

        public string FullName => ReflectionType.FullName;

        public IMethod GetMethod(string name, int paramCount)
        {
            foreach (MethodInfo m in ReflectionType.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static))
            {
                if (m.Name == name && m.GetParameters().Length == paramCount)
                {
                    return new CLRMethod(m);
                }
            }
            return null;
        }
    }
}
