/*
 * Handles interpreted calls to Action<int>.Invoke directly: Register resolves Invoke(int) and
 * registers Invoke_0, which takes the integer and the delegate from the interpreter stack and
 * calls the delegate with that integer.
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
    internal class System_Action_1_Int32_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(System.Action<System.Int32>);
            args = new Type[] { typeof(System.Int32) };
            method = type.GetMethod("Invoke", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Invoke_0);

        }


        static unsafe StackObject* Invoke_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Returning esp-2 drops both the int and the delegate from the stack.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // An int lives inline in the slot's Value field, so it is read without ToObject and
            // its slot needs no Free.
            StackObject* ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Int32 @arg = ptr_of_this_method->Value;
            // Only the delegate at esp-2 is a managed object, so only that slot is released below.
            System.Action<System.Int32> instance_of_this_method = (System.Action<System.Int32>)typeof(System.Action<System.Int32>).CheckCLRTypes(StackObject.ToObject(ILIntepreter.Minus(__esp, 2), (ILRuntime.Runtime.Enviorment.AppDomain)__domain, __mStack));
            __intp.Free(ILIntepreter.Minus(__esp, 2));

            instance_of_this_method.Invoke(@arg);

            return __ret;
        }



    }
}
