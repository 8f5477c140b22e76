/*
 * Registers a direct handler so interpreted code can call
 * Action<Google.Protobuf.Adapt_IMessage.Adaptor> delegates. Register looks up the delegate's
 * Invoke method with that one parameter type and maps it to Invoke_0. The handler pulls the
 * adaptor argument from the stack top and the delegate from beneath it, frees both and invokes.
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
    internal class System_Action_1_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding
    {
        /// <summary>
        /// This must run on the domain before interpreted code invokes such a delegate, or the
        /// handler is not used.
        /// </summary>
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(System.Action<Google.Protobuf.Adapt_IMessage.Adaptor>);
            args = new Type[] { typeof(global::Google.Protobuf.Adapt_IMessage.Adaptor) };
            method = type.GetMethod("Invoke", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Invoke_0);

        }


        static unsafe StackObject* Invoke_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // One argument plus the delegate means the result pointer is two slots under esp.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // ToObject rebuilds the object from the slot using __mStack; CheckCLRTypes then
            // adjusts it to the adaptor type the cast expects.
            global::Google.Protobuf.Adapt_IMessage.Adaptor @arg = (global::Google.Protobuf.Adapt_IMessage.Adaptor)typeof(global::Google.Protobuf.Adapt_IMessage.Adaptor).CheckCLRTypes(StackObject.ToObject(ILIntepreter.Minus(__esp, 1), (ILRuntime.Runtime.Enviorment.AppDomain)__domain, __mStack));
            __intp.Free(ILIntepreter.Minus(__esp, 1));
            System.Action<Google.Protobuf.Adapt_IMessage.Adaptor> instance_of_this_method = (System.Action<Google.Protobuf.Adapt_IMessage.Adaptor>)typeof(System.Action<Google.Protobuf.Adapt_IMessage.Adaptor>).CheckCLRTypes(StackObject.ToObject(ILIntepreter.Minus(__esp, 2), (ILRuntime.Runtime.Enviorment.AppDomain)__domain, __mStack));
            __intp.Free(ILIntepreter.Minus(__esp, 2));

            instance_of_this_method.Invoke(@arg);

            return __ret;
        }



    }
}
