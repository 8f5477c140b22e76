/*
 * Registers an ILRuntime redirection for the instance method
 * MessageDispatherComponent.RegisterHandler(ushort, IMHandler). The interpreter stack holds the
 * instance, then the opcode, then the handler, with the last argument on top, so the redirect
 * reads them from esp - 1 down to esp - 3.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    internal class ETModel_MessageDispatherComponent_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(ETModel.MessageDispatherComponent);

            args = new Type[] { typeof(ushort), typeof(ETModel.IMHandler) };
            method = type.GetMethod("RegisterHandler", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, RegisterHandler_0);
        }

        private static unsafe StackObject* RegisterHandler_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain domain = __intp.AppDomain;
            // The return point is the instance's slot three below the top, so returning it pops
            // all three entries for this void call.
            StackObject* ret = ILIntepreter.Minus(__esp, 3);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            ETModel.IMHandler handler = (ETModel.IMHandler)ILRuntime.CLR.Utils.Extensions.CheckCLRTypes(typeof(ETModel.IMHandler), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 2);
            // A ushort is stored inline in the slot's Value field, so it is read directly and its
            // slot needs no Free.
            ushort opcode = (ushort)ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 3);
            ETModel.MessageDispatherComponent instance = (ETModel.MessageDispatherComponent)ILRuntime.CLR.Utils.Extensions.CheckCLRTypes(typeof(ETModel.MessageDispatherComponent), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            // If the opcode is already registered, RegisterHandler replaces its handler rather
            // than adding a second one.
            instance.RegisterHandler(opcode, handler);
            return ret;
        }
    }
}
