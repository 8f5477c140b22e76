// Stand-in for ILRuntime: the generic-method matching generated bindings use.
using System;
using System.Reflection;

namespace ILRuntime.Runtime
{
    public static class Extensions
    {
        /// <summary>
        /// True when the generic method definition m, closed over genericArguments, returns
        /// returnType and takes exactly the parameters given.
        /// </summary>
        public static bool MatchGenericParameters(this MethodInfo m, Type[] genericArguments, Type returnType, params Type[] parameters)
        {
            if (m.GetGenericArguments().Length != genericArguments.Length)
            {
                return false;
            }
            MethodInfo closed;
            try
            {
                closed = m.MakeGenericMethod(genericArguments);
            }
            catch (ArgumentException)
            {
                // The arguments break the definition's constraints.
                return false;
            }
            if (closed.ReturnType != returnType)
            {
                return false;
            }
            ParameterInfo[] ps = closed.GetParameters();
            if (ps.Length != parameters.Length)
            {
                return false;
            }
            for (int i = 0; i < ps.Length; i++)
            {
                if (ps[i].ParameterType != parameters[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
