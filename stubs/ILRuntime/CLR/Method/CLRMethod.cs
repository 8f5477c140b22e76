// Stand-in for ILRuntime: a host (CLR) method, as passed to redirections.
using System.Reflection;

namespace ILRuntime.CLR.Method
{
    /// <summary>A host method, wrapping its reflection object.</summary>
    public class CLRMethod : IMethod
    {
        public CLRMethod(MethodBase method)
        {
            Method = method;
        }

        internal MethodBase Method { get; }

        public string Name => Method.Name;

        public int ParameterCount => Method.GetParameters().Length;
    }
}
