/*
 * Sends interpreted calls to LianLeiZhouSkill.SetPos straight to the native method. Register finds
 * SetPos by its exact signature and attaches SetPos_0 as its handler, so it must run on the domain
 * before interpreted code calls SetPos. SetPos_0 reads the arguments off the interpreter stack
 * from the top down: the last argument sits at esp-1, so they come out in reverse order, with the
 * instance last.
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
    internal partial class ETModel_LianLeiZhouSkill_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits the search to members declared on LianLeiZhouSkill itself, not
            // inherited ones.
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(ETModel.LianLeiZhouSkill);

            // These argument types must match SetPos's parameters exactly, or GetMethod finds
            // nothing to redirect.
            args = new Type[] { typeof(UnityEngine.GameObject), typeof(UnityEngine.GameObject), typeof(float), typeof(float) };
            method = type.GetMethod("SetPos", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetPos_0);
        }

        private static unsafe StackObject* SetPos_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain domain = __intp.AppDomain;
            // Five slots: the instance, obj1, obj2 and the two floats. The void return pops all
            // five.
            StackObject* ret = ILIntepreter.Minus(__esp, 5);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // A float lives inline in the bits of its slot's Value.
            float obj2Z = *(float*)&ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 2);
            float obj1Z = *(float*)&ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 3);
            // Each object argument is converted from its slot and the slot is then freed. The
            // float slots are only read in place and not freed.
            UnityEngine.GameObject obj2 = (UnityEngine.GameObject)typeof(UnityEngine.GameObject).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 4);
            UnityEngine.GameObject obj1 = (UnityEngine.GameObject)typeof(UnityEngine.GameObject).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 5);
            // The receiver is pushed before the arguments, so it sits in the deepest slot, esp-5.
            ETModel.LianLeiZhouSkill instance = (ETModel.LianLeiZhouSkill)typeof(ETModel.LianLeiZhouSkill).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            instance.SetPos(obj1, obj2, obj1Z, obj2Z);
            // ret is the lowest of the five slots, so the caller's stack ends where it stood
            // before the call.
            return ret;
        }
    }
}
