// Stand-in for ILRuntime: the conversion generated bindings apply to values read off the stack.
using System;
using ILRuntime.Runtime.Intepreter;

namespace ILRuntime.CLR.Utils
{
    public static class Extensions
    {
        /// <summary>
        /// Turns a value in its stack form into the parameter type: an inline number into the
        /// primitive or enum type asked for, a script object into the object it stands for.
        /// </summary>
        public static object CheckCLRTypes(this Type pt, object obj)
        {
            if (obj == null)
            {
                return null;
            }
            if (pt.IsInstanceOfType(obj))
            {
                return obj;
            }
            if (pt.IsEnum)
            {
                return Enum.ToObject(pt, obj);
            }
            if (pt.IsPrimitive)
            {
                return pt == typeof(bool) ? Convert.ToInt64(obj) != 0 : Convert.ChangeType(obj, pt);
            }
            ILTypeInstance instance = obj as ILTypeInstance;
            if (instance != null)
            {
                return instance.Instance;
            }
            return obj;
        }
    }
}
