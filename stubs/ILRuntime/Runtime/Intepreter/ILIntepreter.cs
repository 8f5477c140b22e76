// Stand-in for ILRuntime: the interpreter's evaluation stack and the helpers generated bindings call.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Stack;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Intepreter
{
    /// <summary>
    /// Owns one evaluation stack: unmanaged <see cref="StackObject"/> slots plus the managed list
    /// that object slots index. This stand-in does not interpret IL; it keeps the stack so that
    /// registered redirections run as the interpreter would run them.
    /// </summary>
    public unsafe class ILIntepreter
    {
        const int StackSize = 256;

        readonly StackObject[] slots;
        readonly StackObject* stackBase;
        readonly List<object> mStack = new List<object>();

        public ILIntepreter(AppDomain domain)
        {
            AppDomain = domain;
            slots = GC.AllocateArray<StackObject>(StackSize, pinned: true);
            stackBase = (StackObject*)Marshal.UnsafeAddrOfPinnedArrayElement(slots, 0);
        }

        public AppDomain AppDomain { get; }

        public static StackObject* Minus(StackObject* a, int b)
        {
            return a - b;
        }

        /// <summary>
        /// Writes obj into esp and returns the slot above it. Unless isBox is set, primitives are
        /// stored inline (bool and small integers as Integer); anything else goes to the managed
        /// list.
        /// </summary>
        public static StackObject* PushObject(StackObject* esp, IList<object> mStack, object obj, bool isBox = false)
        {
            if (obj == null)
            {
                esp->ObjectType = ObjectTypes.Null;
                esp->Value = 0;
                return esp + 1;
            }
            if (!isBox)
            {
                switch (obj)
                {
                    case int i: esp->ObjectType = ObjectTypes.Integer; esp->Value = i; return esp + 1;
                    case bool b: esp->ObjectType = ObjectTypes.Integer; esp->Value = b ? 1 : 0; return esp + 1;
                    case short s: esp->ObjectType = ObjectTypes.Integer; esp->Value = s; return esp + 1;
                    case ushort us: esp->ObjectType = ObjectTypes.Integer; esp->Value = us; return esp + 1;
                    case byte by: esp->ObjectType = ObjectTypes.Integer; esp->Value = by; return esp + 1;
                    case sbyte sb: esp->ObjectType = ObjectTypes.Integer; esp->Value = sb; return esp + 1;
                    case char c: esp->ObjectType = ObjectTypes.Integer; esp->Value = c; return esp + 1;
                    case uint ui: esp->ObjectType = ObjectTypes.Integer; esp->Value = (int)ui; return esp + 1;
                    case long l: esp->ObjectType = ObjectTypes.Long; *(long*)&esp->Value = l; return esp + 1;
                    case ulong ul: esp->ObjectType = ObjectTypes.Long; *(ulong*)&esp->Value = ul; return esp + 1;
                    case float f: esp->ObjectType = ObjectTypes.Float; *(float*)&esp->Value = f; return esp + 1;
                    case double d: esp->ObjectType = ObjectTypes.Double; *(double*)&esp->Value = d; return esp + 1;
                }
            }
            esp->ObjectType = ObjectTypes.Object;
            esp->Value = mStack.Count;
            mStack.Add(obj);
            return esp + 1;
        }

        /// <summary>
        /// Empties a slot. An object slot's entry is removed when it is the last in the managed
        /// list, otherwise cleared.
        /// </summary>
        public void Free(StackObject* esp)
        {
            if (esp->ObjectType == ObjectTypes.Object)
            {
                int index = esp->Value;
                if (index == mStack.Count - 1)
                {
                    mStack.RemoveAt(index);
                }
                else
                {
                    mStack[index] = null;
                }
            }
            esp->ObjectType = ObjectTypes.Null;
            esp->Value = 0;
            esp->ValueLow = 0;
        }

        /// <summary>
        /// The stand-in's own helper, in place of a script call site: pushes args (the instance
        /// first for an instance method) on this stack, calls the redirection registered for
        /// method, and returns what it left on the stack (null for a void method).
        /// </summary>
        public object CallRedirection(MethodBase method, params object[] args)
        {
            CLRRedirectionDelegate redirection = AppDomain.Redirections[method];
            StackObject* esp = stackBase;
            foreach (object arg in args)
            {
                esp = PushObject(esp, mStack, arg);
            }

            StackObject* ret = redirection(this, esp, mStack, new CLRMethod(), method.IsConstructor);
            object result = ret == stackBase ? null : StackObject.ToObject(stackBase, AppDomain, mStack);
            mStack.Clear();
            return result;
        }
    }
}
