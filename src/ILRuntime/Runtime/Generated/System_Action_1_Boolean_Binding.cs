/*
 * Gives interpreted calls to Action<bool>.Invoke a direct handler: Register looks up Invoke(bool)
 * and registers Invoke_0, which reads the flag and the delegate from the interpreter stack and
 * invokes the delegate.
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
    internal class System_Action_1_Boolean_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(System.Action<System.Boolean>);
            args = new Type[] { typeof(System.Boolean) };
            method = type.GetMethod("Invoke", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Invoke_0);

        }


        static unsafe StackObject* Invoke_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The flag and the delegate make two slots, so returning esp-2 pops both.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // A bool is stored inline in the slot's Value, so there is no managed object to fetch
            // or free for it; only the delegate slot is released.
            StackObject* ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Only a Value of exactly 1 becomes true; 0, or any other number such as 2, becomes
            // false.
            System.Boolean @arg = ptr_of_this_method->Value == 1;
            System.Action<System.Boolean> instance_of_this_method = (System.Action<System.Boolean>)typeof(System.Action<System.Boolean>).CheckCLRTypes(StackObject.ToObject(ILIntepreter.Minus(__esp, 2), (ILRuntime.Runtime.Enviorment.AppDomain)__domain, __mStack));
            __intp.Free(ILIntepreter.Minus(__esp, 2));

            instance_of_this_method.Invoke(@arg);

            return __ret;
        }



    }
}
