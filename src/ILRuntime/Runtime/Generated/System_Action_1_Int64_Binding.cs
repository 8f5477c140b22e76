/*
 * Gives interpreted calls to Action<long>.Invoke a direct handler. Register finds Invoke(long) on
 * the delegate type and registers Invoke_0. The handler reads the 64-bit argument straight out of
 * its stack slot, fetches the delegate from the slot beneath, frees only the delegate slot and
 * invokes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    internal partial class System_Action_1_Int64_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(System.Action<System.Int64>);
            args = new Type[] { typeof(System.Int64) };
            method = type.GetMethod("Invoke", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Invoke_0);

        }


        static unsafe StackObject* Invoke_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Two slots are consumed: the long at esp-1 and the delegate at esp-2.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // The long is a raw value in the slot, not a managed object, so this slot is never
            // passed to Free.
            StackObject* ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // A long spans the slot's Value and ValueLow fields, read as one 64-bit value.
            System.Int64 @arg = *(long*)&ptr_of_this_method->Value;
            // ToObject resolves the delegate through __mStack, and CheckCLRTypes then coerces it
            // for the cast.
            System.Action<System.Int64> instance_of_this_method = (System.Action<System.Int64>)typeof(System.Action<System.Int64>).CheckCLRTypes(StackObject.ToObject(ILIntepreter.Minus(__esp, 2), (ILRuntime.Runtime.Enviorment.AppDomain)__domain, __mStack));
            __intp.Free(ILIntepreter.Minus(__esp, 2));

            instance_of_this_method.Invoke(@arg);

            return __ret;
        }
    }
}
