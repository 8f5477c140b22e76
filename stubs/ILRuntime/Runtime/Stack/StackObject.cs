// Stand-in for ILRuntime: one slot of the interpreter's unmanaged evaluation stack.
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Stack
{
    /// <summary>
    /// A stack slot. Integers, booleans and smaller primitives live in Value; a float lives in the
    /// bits of Value; a long or double spans Value and ValueLow. Objects live in the managed list
    /// at index Value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct StackObject
    {
        public ObjectTypes ObjectType;
        public int Value;
        public int ValueLow;

        /// <summary>
        /// Reads the value a slot holds, boxing an inline primitive in its stack form (int, long,
        /// float or double).
        /// </summary>
        public static unsafe object ToObject(StackObject* esp, AppDomain appdomain, IList<object> mStack)
        {
            switch (esp->ObjectType)
            {
                case ObjectTypes.Integer:
                    return esp->Value;
                case ObjectTypes.Long:
                    return *(long*)&esp->Value;
                case ObjectTypes.Float:
                    return *(float*)&esp->Value;
                case ObjectTypes.Double:
                    return *(double*)&esp->Value;
                case ObjectTypes.Object:
                    return mStack[esp->Value];
                default:
                    return null;
            }
        }
    }
}
