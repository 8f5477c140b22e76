// Stand-in for ILRuntime: the delegate shapes that generated bindings register.
using System.Collections.Generic;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Enviorment
{
    /// <summary>
    /// Runs a host method in place of the reflective call: reads its arguments below esp, frees
    /// them, and returns the new stack top (above the result, if any).
    /// </summary>
    public unsafe delegate StackObject* CLRRedirectionDelegate(ILIntepreter intp, StackObject* esp, IList<object> mStack, CLRMethod method, bool isNewObj);

    /// <summary>Reads a host field of target.</summary>
    public delegate object CLRFieldGetterDelegate(ref object target);

    /// <summary>Writes a host field of target.</summary>
    public delegate void CLRFieldSetterDelegate(ref object target, object value);

    /// <summary>Copies a host field onto the stack, or assigns it from a stack slot.</summary>
    public unsafe delegate StackObject* CLRFieldBindingDelegate(ref object target, ILIntepreter intp, StackObject* esp, IList<object> mStack);
}
