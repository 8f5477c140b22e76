/*
 * Registers ILRuntime redirections so interpreted calls to ETModel.JsonHelper run the real CLR
 * methods directly: ToJson(object), FromJson for VersionInfo and ILTypeInstance, and ToObject for
 * int[][]. Each redirect reads its single string or object argument from the interpreter stack,
 * frees that slot, calls the method and pushes the result into the same slot, which becomes the
 * return value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    internal class ETModel_JsonHelper_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly keeps lookups to members that JsonHelper declares itself.
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(ETModel.JsonHelper);

            args = new Type[] { typeof(object) };
            // This lookup needs an exact match on name and parameter list.
            method = type.GetMethod("ToJson", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, ToJson_0);

            // 收集所有泛型方法
            Dictionary<string, List<MethodInfo>> genericMethods = new Dictionary<string, List<MethodInfo>>();
            List<MethodInfo> candidates = null;
            // Generic method definitions cannot be found by GetMethod with a closed type list, so
            // every public generic method is grouped by name here and matched against each needed
            // closed form below.
            foreach (MethodInfo info in type.GetMethods())
            {
                if (info.IsGenericMethodDefinition)
                {
                    if (!genericMethods.TryGetValue(info.Name, out candidates))
                    {
                        candidates = new List<MethodInfo>();
                        genericMethods[info.Name] = candidates;
                    }
                    candidates.Add(info);
                }
            }

            // For FromJson<VersionInfo>, MatchGenericParameters checks a candidate against the
            // type argument, the return type and a single string parameter. The first candidate
            // that fits is closed with MakeGenericMethod and registered.
            args = new Type[] { typeof(ETModel.VersionInfo) };
            if (genericMethods.TryGetValue("FromJson", out candidates))
            {
                foreach (MethodInfo info in candidates)
                {
                    if (ILRuntime.Runtime.Extensions.MatchGenericParameters(info, args, typeof(ETModel.VersionInfo), new Type[] { typeof(string) }))
                    {
                        method = info.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, FromJson_1);
                        // Each closed form is registered once; the loop stops at the first match.
                        break;
                    }
                }
            }

            // ToObject gets the same matching, closed over int[][] instead.
            args = new Type[] { typeof(int[][]) };
            if (genericMethods.TryGetValue("ToObject", out candidates))
            {
                foreach (MethodInfo info in candidates)
                {
                    if (ILRuntime.Runtime.Extensions.MatchGenericParameters(info, args, typeof(int[][]), new Type[] { typeof(string) }))
                    {
                        method = info.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, ToObject_2);
                        break;
                    }
                }
            }

            // This closed form uses ILTypeInstance, the interpreter's type for objects of
            // script-defined classes.
            args = new Type[] { typeof(ILTypeInstance) };
            if (genericMethods.TryGetValue("FromJson", out candidates))
            {
                foreach (MethodInfo info in candidates)
                {
                    if (ILRuntime.Runtime.Extensions.MatchGenericParameters(info, args, typeof(ILTypeInstance), new Type[] { typeof(string) }))
                    {
                        method = info.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, FromJson_3);
                        break;
                    }
                }
            }
        }

        private static unsafe StackObject* ToJson_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain domain = __intp.AppDomain;
            // This static call has one argument, so the return slot and the argument slot are the
            // same entry, esp - 1.
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // CheckCLRTypes turns the interpreter's value into the CLR form that the real method
            // expects.
            object obj = ILRuntime.CLR.Utils.Extensions.CheckCLRTypes(typeof(object), StackObject.ToObject(ptr, domain, __mStack));
            // The argument slot is freed before the result is written over it.
            __intp.Free(ptr);

            string result = ETModel.JsonHelper.ToJson(obj);
            // PushObject stores the string through the managed object list and returns the pointer
            // just past the slot, which becomes the new stack top.
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        private static unsafe StackObject* FromJson_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            string str = (string)ILRuntime.CLR.Utils.Extensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            // The type argument is fixed when the redirect is registered, so this always reads
            // into VersionInfo.
            ETModel.VersionInfo result = ETModel.JsonHelper.FromJson<ETModel.VersionInfo>(str);
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        private static unsafe StackObject* ToObject_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            string str = (string)ILRuntime.CLR.Utils.Extensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            // The argument handling is the same as ToJson_0; only the call and the result type
            // differ.
            int[][] result = ETModel.JsonHelper.ToObject<int[][]>(str);
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        private static unsafe StackObject* FromJson_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            string str = (string)ILRuntime.CLR.Utils.Extensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            // The same pattern again, with ILTypeInstance as the type argument.
            ILTypeInstance result = ETModel.JsonHelper.FromJson<ILTypeInstance>(str);
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }
    }
}
