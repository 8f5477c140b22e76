/*
 * Registers an ILRuntime redirection for Log.DebugRed(string) only; the other Log methods get no
 * redirect here.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    internal class ETModel_Log_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(ETModel.Log);

            args = new Type[] { typeof(string) };
            // The lookup is by exact name with a single string parameter.
            method = type.GetMethod("DebugRed", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, DebugRed_0);
        }

        private static unsafe StackObject* DebugRed_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // The message is read and converted before its slot is freed.
            string message = (string)ILRuntime.CLR.Utils.Extensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ETModel.Log.DebugRed(message);
            // A void method pushes nothing. Returning ret, the freed argument slot, pops the
            // argument, so the stack top ends where it was before the argument was pushed.
            return ret;
        }
    }
}
