/*
 * Routes calls that interpreted code makes to four static methods of ETModel.RebornPerfSamples to
 * hand-written handlers instead of the default invocation path. Register looks up each method once
 * by its exact signature and adds it to the domain's redirection table. After that, each handler
 * reads its arguments off the interpreter stack, calls the real method and returns the new stack
 * top. Register must run on the domain before interpreted code calls these methods, or the
 * handlers are not used.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    public static class RebornPerfSamples_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly together with Static and Public matches only public static methods
            // declared on this type, not inherited ones.
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public;
            Type type = typeof(global::ETModel.RebornPerfSamples);

            // Lookup uses the exact parameter list, so Begin must take a single string; the empty
            // array for End selects the parameterless overload.
            System.Reflection.MethodBase method_Begin_0 = type.GetMethod("Begin", flag, null, new Type[] { typeof(System.String) }, null);
            System.Reflection.MethodBase method_End_1 = type.GetMethod("End", flag, null, new Type[] { }, null);
            System.Reflection.MethodBase method_BeginLocal_2 = type.GetMethod("BeginLocal", flag, null, new Type[] { typeof(System.String) }, null);
            System.Reflection.MethodBase method_EndLocal_3 = type.GetMethod("EndLocal", flag, null, new Type[] { }, null);


            app.RegisterCLRMethodRedirection(method_Begin_0, Begin_0);
            app.RegisterCLRMethodRedirection(method_End_1, End_1);
            app.RegisterCLRMethodRedirection(method_BeginLocal_2, BeginLocal_2);
            app.RegisterCLRMethodRedirection(method_EndLocal_3, EndLocal_3);
        }


        static unsafe StackObject* Begin_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // One argument was pushed, so the caller's stack top after the call is one slot below
            // esp.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            // The `as` cast turns a slot that holds a non-string object into null instead of
            // throwing.
            System.String @prefix = StackObject.ToObject(ILIntepreter.Minus(__esp, 1), (ILRuntime.Runtime.Enviorment.AppDomain)__domain, __mStack) as System.String;
            // The string is already held in a local, so releasing the slot's reference first does
            // not affect the call.
            __intp.Free(ILIntepreter.Minus(__esp, 1));
            global::ETModel.RebornPerfSamples.Begin(@prefix);
            return __ret;
        }
        static unsafe StackObject* End_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            // With no arguments, the returned top equals esp and the stack is left as it was.
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);

            global::ETModel.RebornPerfSamples.End();
            return __ret;
        }
        /// <summary>
        /// Same stack handling as Begin_0: one string is popped and freed, then the value is passed
        /// to BeginLocal.
        /// </summary>
        static unsafe StackObject* BeginLocal_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            System.String @prefix = StackObject.ToObject(ILIntepreter.Minus(__esp, 1), (ILRuntime.Runtime.Enviorment.AppDomain)__domain, __mStack) as System.String;
            __intp.Free(ILIntepreter.Minus(__esp, 1));
            global::ETModel.RebornPerfSamples.BeginLocal(@prefix);
            return __ret;
        }
        /// <summary>
        /// Same handling as End_1, but it calls EndLocal.
        /// </summary>
        static unsafe StackObject* EndLocal_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);

            global::ETModel.RebornPerfSamples.EndLocal();
            return __ret;
        }
    }
}
