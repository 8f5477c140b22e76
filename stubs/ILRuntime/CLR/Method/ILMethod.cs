// Stand-in for ILRuntime: a method of a script (hot-fix) type.
using System.Reflection;

namespace ILRuntime.CLR.Method
{
    /// <summary>A script method; the hot-fix assembly is real .NET, so this wraps its MethodInfo.</summary>
    public class ILMethod : IMethod
    {
        internal ILMethod(MethodInfo method)
        {
            Method = method;
        }

        internal MethodInfo Method { get; }
    }
}
