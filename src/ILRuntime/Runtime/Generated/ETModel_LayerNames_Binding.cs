/*
 * Registers an ILRuntime redirection for LayerNames.GetLayerInt(string), so interpreted calls
 * reach it directly. The redirect reads the name from the interpreter stack, frees that slot and
 * writes the int result back into it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    internal class ETModel_LayerNames_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(ETModel.LayerNames);

            args = new Type[] { typeof(string) };
            method = type.GetMethod("GetLayerInt", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetLayerInt_0);
        }

        private static unsafe StackObject* GetLayerInt_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain domain = __intp.AppDomain;
            // With one argument, the return slot is the argument's own slot at esp - 1.
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            string name = (string)ILRuntime.CLR.Utils.Extensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            int result = ETModel.LayerNames.GetLayerInt(name);
            // An int is stored inline in the slot rather than in the managed object list. The type
            // tag and value are set directly, and the pointer one past the slot is returned as the
            // new stack top.
            ret->ObjectType = ObjectTypes.Integer;
            ret->Value = result;
            return ret + 1;
        }
    }
}
