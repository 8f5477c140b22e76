/*
 * Redirects Invoke on Action<IDisposableClassInheritanceAdaptor.IDisposableAdaptor> so interpreted
 * code can call such delegates without the default invocation path. Register resolves Invoke by
 * its one-parameter signature and registers Invoke_0. The handler reads the adaptor argument and
 * the delegate off the interpreter stack, releases both slots and then invokes.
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
    internal class System_Action_1_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Instance is included because Invoke is an instance method of the delegate type;
            // DeclaredOnly keeps the search on the closed Action type itself.
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(System.Action<ETModel.IDisposableClassInheritanceAdaptor.IDisposableAdaptor>);
            args = new Type[] { typeof(global::ETModel.IDisposableClassInheritanceAdaptor.IDisposableAdaptor) };
            method = type.GetMethod("Invoke", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Invoke_0);

        }


        static unsafe StackObject* Invoke_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Two slots are consumed, with the argument above the delegate, so esp-2 is the
            // caller's stack top after the call.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // The argument is read first because it is on top; CheckCLRTypes turns the raw stack
            // object into the declared adaptor type for the cast.
            global::ETModel.IDisposableClassInheritanceAdaptor.IDisposableAdaptor @arg = (global::ETModel.IDisposableClassInheritanceAdaptor.IDisposableAdaptor)typeof(global::ETModel.IDisposableClassInheritanceAdaptor.IDisposableAdaptor).CheckCLRTypes(StackObject.ToObject(ILIntepreter.Minus(__esp, 1), (ILRuntime.Runtime.Enviorment.AppDomain)__domain, __mStack));
            __intp.Free(ILIntepreter.Minus(__esp, 1));
            System.Action<ETModel.IDisposableClassInheritanceAdaptor.IDisposableAdaptor> instance_of_this_method = (System.Action<ETModel.IDisposableClassInheritanceAdaptor.IDisposableAdaptor>)typeof(System.Action<ETModel.IDisposableClassInheritanceAdaptor.IDisposableAdaptor>).CheckCLRTypes(StackObject.ToObject(ILIntepreter.Minus(__esp, 2), (ILRuntime.Runtime.Enviorment.AppDomain)__domain, __mStack));
            __intp.Free(ILIntepreter.Minus(__esp, 2));

            instance_of_this_method.Invoke(@arg);

            return __ret;
        }



    }
}
