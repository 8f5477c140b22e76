/*
 * Routes interpreted calls to Action<ILTypeInstance>.Invoke through Invoke_0; this delegate takes
 * an interpreter-side object instance as its argument. Register finds Invoke(ILTypeInstance) on
 * the delegate type and registers the handler. Invoke_0 reads the instance from the top slot and
 * the delegate from the slot below, releases both slots and calls the delegate.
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
    internal class System_Action_1_ILTypeInstance_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            // Each closed Action type has its own Invoke method, so a delegate of another Action
            // type is not covered by this registration.
            Type type = typeof(System.Action<ILRuntime.Runtime.Intepreter.ILTypeInstance>);
            args = new Type[] { typeof(global::ILRuntime.Runtime.Intepreter.ILTypeInstance) };
            method = type.GetMethod("Invoke", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Invoke_0);

        }


        static unsafe StackObject* Invoke_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // esp-1 holds the argument and esp-2 the delegate, so returning esp-2 pops both.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            global::ILRuntime.Runtime.Intepreter.ILTypeInstance @arg = (global::ILRuntime.Runtime.Intepreter.ILTypeInstance)typeof(global::ILRuntime.Runtime.Intepreter.ILTypeInstance).CheckCLRTypes(StackObject.ToObject(ILIntepreter.Minus(__esp, 1), (ILRuntime.Runtime.Enviorment.AppDomain)__domain, __mStack));
            __intp.Free(ILIntepreter.Minus(__esp, 1));
            System.Action<ILRuntime.Runtime.Intepreter.ILTypeInstance> instance_of_this_method = (System.Action<ILRuntime.Runtime.Intepreter.ILTypeInstance>)typeof(System.Action<ILRuntime.Runtime.Intepreter.ILTypeInstance>).CheckCLRTypes(StackObject.ToObject(ILIntepreter.Minus(__esp, 2), (ILRuntime.Runtime.Enviorment.AppDomain)__domain, __mStack));
            // If this slot held null, the call below ends in a NullReferenceException at Invoke.
            __intp.Free(ILIntepreter.Minus(__esp, 2));

            instance_of_this_method.Invoke(@arg);

            return __ret;
        }



    }
}
