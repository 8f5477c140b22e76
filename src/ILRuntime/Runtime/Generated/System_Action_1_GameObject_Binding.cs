/*
 * Provides a direct handler for Action<GameObject>.Invoke calls made from interpreted code.
 * Register resolves Invoke(GameObject) on the closed delegate type and registers Invoke_0.
 * Invoke_0 unpacks the GameObject and the delegate from the interpreter stack, frees the two slots
 * and runs the delegate.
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
    internal class System_Action_1_GameObject_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(System.Action<UnityEngine.GameObject>);
            args = new Type[] { typeof(global::UnityEngine.GameObject) };
            method = type.GetMethod("Invoke", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Invoke_0);

        }


        static unsafe StackObject* Invoke_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Returning esp-2 tells the interpreter both slots are gone; because the delegate
            // returns void, nothing is written back.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            global::UnityEngine.GameObject @arg = (global::UnityEngine.GameObject)typeof(global::UnityEngine.GameObject).CheckCLRTypes(StackObject.ToObject(ILIntepreter.Minus(__esp, 1), (ILRuntime.Runtime.Enviorment.AppDomain)__domain, __mStack));
            __intp.Free(ILIntepreter.Minus(__esp, 1));
            System.Action<UnityEngine.GameObject> instance_of_this_method = (System.Action<UnityEngine.GameObject>)typeof(System.Action<UnityEngine.GameObject>).CheckCLRTypes(StackObject.ToObject(ILIntepreter.Minus(__esp, 2), (ILRuntime.Runtime.Enviorment.AppDomain)__domain, __mStack));
            // Both values are already held in locals, so freeing their slots before Invoke does
            // not affect the call.
            __intp.Free(ILIntepreter.Minus(__esp, 2));

            // Nothing here catches exceptions, so anything the delegate throws propagates out of
            // the handler.
            instance_of_this_method.Invoke(@arg);

            return __ret;
        }



    }
}
