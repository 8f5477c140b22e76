/*
 * Registers a direct handler for Invoke on Action<List<Google.Protobuf.Adapt_IMessage.Adaptor>>,
 * so interpreted code can call such delegates with a list of adaptors. Register resolves Invoke by
 * its List parameter type and maps it to Invoke_0. The handler reads the list from the top slot
 * and the delegate from the slot below, frees both and runs the delegate.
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
    internal class System_Action_1_List_1_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(System.Action<System.Collections.Generic.List<global::Google.Protobuf.Adapt_IMessage.Adaptor>>);
            // The argument type must match the closed List type exactly for GetMethod to find
            // Invoke.
            args = new Type[] { typeof(System.Collections.Generic.List<global::Google.Protobuf.Adapt_IMessage.Adaptor>) };
            method = type.GetMethod("Invoke", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Invoke_0);

        }


        static unsafe StackObject* Invoke_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Two slots, the list and then the delegate, are consumed, so esp-2 becomes the
            // caller's top.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // The whole list is one object in one slot; its elements are not read or converted
            // here.
            System.Collections.Generic.List<global::Google.Protobuf.Adapt_IMessage.Adaptor> @arg = (System.Collections.Generic.List<global::Google.Protobuf.Adapt_IMessage.Adaptor>)typeof(System.Collections.Generic.List<global::Google.Protobuf.Adapt_IMessage.Adaptor>).CheckCLRTypes(StackObject.ToObject(ILIntepreter.Minus(__esp, 1), (ILRuntime.Runtime.Enviorment.AppDomain)__domain, __mStack));
            __intp.Free(ILIntepreter.Minus(__esp, 1));
            System.Action<System.Collections.Generic.List<global::Google.Protobuf.Adapt_IMessage.Adaptor>> instance_of_this_method = (System.Action<System.Collections.Generic.List<global::Google.Protobuf.Adapt_IMessage.Adaptor>>)typeof(System.Action<System.Collections.Generic.List<global::Google.Protobuf.Adapt_IMessage.Adaptor>>).CheckCLRTypes(StackObject.ToObject(ILIntepreter.Minus(__esp, 2), (ILRuntime.Runtime.Enviorment.AppDomain)__domain, __mStack));
            __intp.Free(ILIntepreter.Minus(__esp, 2));

            instance_of_this_method.Invoke(@arg);

            return __ret;
        }



    }
}
