/*
 * Lets interpreted code invoke an Action<AstarNode> delegate through a direct handler instead of
 * the default call path. Register finds the delegate's Invoke(AstarNode) method and registers
 * Invoke_0 for it. Invoke_0 pops the node and the delegate from the interpreter stack, converts
 * both to their CLR types, frees their slots and calls the delegate.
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
    internal class System_Action_1_AstarNode_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(System.Action<global::ETModel.AstarNode>);
            args = new Type[] { typeof(global::ETModel.AstarNode) };
            method = type.GetMethod("Invoke", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Invoke_0);

        }


        static unsafe StackObject* Invoke_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The delegate sits at esp-2 and its argument at esp-1; both are consumed, so the
            // caller's new top is esp-2.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // CheckCLRTypes coerces the raw stack object to the declared node type before the cast
            // is applied.
            global::ETModel.AstarNode @arg = (global::ETModel.AstarNode)typeof(global::ETModel.AstarNode).CheckCLRTypes(StackObject.ToObject(ILIntepreter.Minus(__esp, 1), (ILRuntime.Runtime.Enviorment.AppDomain)__domain, __mStack));
            __intp.Free(ILIntepreter.Minus(__esp, 1));
            System.Action<global::ETModel.AstarNode> instance_of_this_method = (System.Action<global::ETModel.AstarNode>)typeof(System.Action<global::ETModel.AstarNode>).CheckCLRTypes(StackObject.ToObject(ILIntepreter.Minus(__esp, 2), (ILRuntime.Runtime.Enviorment.AppDomain)__domain, __mStack));
            __intp.Free(ILIntepreter.Minus(__esp, 2));

            instance_of_this_method.Invoke(@arg);

            return __ret;
        }



    }
}
