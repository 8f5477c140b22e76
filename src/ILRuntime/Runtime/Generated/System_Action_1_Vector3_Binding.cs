/*
 * Provides a direct handler for Action<Vector3>.Invoke calls from interpreted code. Register finds
 * Invoke(Vector3) on the delegate type and registers Invoke_0. Invoke_0 reads the vector and the
 * delegate from the stack, frees both slots and invokes the delegate.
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
    internal class System_Action_1_Vector3_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(System.Action<UnityEngine.Vector3>);
            args = new Type[] { typeof(global::UnityEngine.Vector3) };
            method = type.GetMethod("Invoke", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Invoke_0);

        }


        static unsafe StackObject* Invoke_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // esp-1 is the vector and esp-2 the delegate; returning esp-2 removes both.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // Vector3 is a struct, so ToObject yields it boxed and the cast unboxes it into a
            // local value before the slot is freed.
            global::UnityEngine.Vector3 @arg = (global::UnityEngine.Vector3)typeof(global::UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ILIntepreter.Minus(__esp, 1), (ILRuntime.Runtime.Enviorment.AppDomain)__domain, __mStack));
            __intp.Free(ILIntepreter.Minus(__esp, 1));
            System.Action<UnityEngine.Vector3> instance_of_this_method = (System.Action<UnityEngine.Vector3>)typeof(System.Action<UnityEngine.Vector3>).CheckCLRTypes(StackObject.ToObject(ILIntepreter.Minus(__esp, 2), (ILRuntime.Runtime.Enviorment.AppDomain)__domain, __mStack));
            __intp.Free(ILIntepreter.Minus(__esp, 2));

            instance_of_this_method.Invoke(@arg);

            return __ret;
        }



    }
}
