// Stand-in for ILRuntime: a type of the loaded hot-fix (script) assembly.
using System;
using System.Reflection;
using ILRuntime.CLR.Method;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.CLR.TypeSystem
{
    /// <summary>
    /// A script type. The hot-fix assembly is real .NET here, so this wraps its System.Type.
    /// </summary>
    public class ILType : IType
    {
        readonly AppDomain domain;

        internal ILType(Type type, AppDomain domain)
        {
            ReflectionType = type;
            this.domain = domain;
        }

        internal Type ReflectionType { get; }

        public string FullName => ReflectionType.FullName;

        /// <summary>The nearest host base class (not object), or null when there is none.</summary>
        public IType FirstCLRBaseType
        {
            get
            {
                for (Type t = ReflectionType.BaseType; t != null && t != typeof(object); t = t.BaseType)
                {
                    if (!domain.IsScriptType(t))
                    {
                        return new CLRType(t);
                    }
                }
                return null;
            }
        }

        /// <summary>The first host interface the type implements, or null.</summary>
        public IType FirstCLRInterface
        {
            get
            {
                foreach (Type t in ReflectionType.GetInterfaces())
                {
                    if (!domain.IsScriptType(t))
                    {
                        return new CLRType(t);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The first method, declared here or inherited, with this name and parameter count, or
        /// null.
        /// </summary>
        public IMethod GetMethod(string name, int paramCount)
        {
            foreach (MethodInfo m in ReflectionType.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static))
            {
                if (m.Name == name && m.GetParameters().Length == paramCount)
                {
                    return new ILMethod(m);
                }
            }
            return null;
        }
    }
}
