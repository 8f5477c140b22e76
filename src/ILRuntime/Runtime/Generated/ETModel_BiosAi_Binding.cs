/*
 * Registers ILRuntime redirections so interpreted script code can call BiosAi's Instance getter,
 * SetBioExistCircle, ClearAll, AddBio and BiosCount, and read or write its BioPools and bios
 * fields, without reflection. Register must be called on the AppDomain before the script uses
 * these members. Each redirect reads its arguments from the interpreter stack, with the last
 * argument at __esp - 1 and the instance deepest. It frees object slots once read, calls the real
 * method, and returns the slot where the result goes; methods with no result return the instance
 * slot, so the stack simply shrinks.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using UnityEngine;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    internal unsafe partial class ETModel_BiosAi_Binding
    {
        public static void Register(AppDomain app)
        {
            // DeclaredOnly limits lookups to members declared on BiosAi itself, and each GetMethod
            // matches exact parameter types, so these type lists must follow any change to the
            // signatures.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(ETModel.BiosAi);

            args = new Type[] { };
            method = type.GetMethod("get_Instance", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Instance_0);

            args = new Type[] { typeof(Vector3), typeof(int) };
            method = type.GetMethod("SetBioExistCircle", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetBioExistCircle_1);

            args = new Type[] { };
            method = type.GetMethod("ClearAll", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ClearAll_2);

            // Optional parameters play no part here: the script caller passes all six arguments,
            // because C# fills in defaults at the call site.
            args = new Type[] { typeof(string), typeof(Vector3), typeof(Vector3), typeof(float), typeof(float), typeof(Action) };
            method = type.GetMethod("AddBio", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, AddBio_3);

            args = new Type[] { typeof(string) };
            method = type.GetMethod("BiosCount", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, BiosCount_4);

            // The field bindings give the script the manager's live collections, so changes made
            // from script show up in BiosMove.
            field = type.GetField("BioPools", flag);
            app.RegisterCLRFieldGetter(field, get_BioPools_0);
            app.RegisterCLRFieldSetter(field, set_BioPools_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_BioPools_0, AssignFromStack_BioPools_0);

            field = type.GetField("bios", flag);
            app.RegisterCLRFieldGetter(field, get_bios_1);
            app.RegisterCLRFieldSetter(field, set_bios_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_bios_1, AssignFromStack_bios_1);
        }

        static StackObject* get_Instance_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            // A static getter takes no arguments, so the result goes into the slot at __esp
            // itself.
            StackObject* ret = ILIntepreter.Minus(__esp, 0);
            ETModel.BiosAi result = ETModel.BiosAi.Instance;
            object resultObject = result;
            // An adaptor for a script subclass is unwrapped, so the script gets its own instance
            // back.
            if (resultObject is CrossBindingAdaptorType)
            {
                return ILIntepreter.PushObject(ret, __mStack, ((CrossBindingAdaptorType)resultObject).ILInstance, false);
            }
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        static StackObject* SetBioExistCircle_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            // Three slots: instance, point and range. Nothing is returned, so the instance slot
            // becomes the new top.
            StackObject* ret = ILIntepreter.Minus(__esp, 3);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // The int sits inline in the slot's Value, so this slot needs no Free.
            int index = ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 2);
            Vector3 bioCircle = (Vector3)typeof(Vector3).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 3);
            ETModel.BiosAi instance = (ETModel.BiosAi)typeof(ETModel.BiosAi).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            instance.SetBioExistCircle(bioCircle, index);
            return ret;
        }

        static StackObject* ClearAll_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            // The instance is ClearAll's only slot, and it becomes the new top since nothing is
            // returned.
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            ETModel.BiosAi instance = (ETModel.BiosAi)typeof(ETModel.BiosAi).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            instance.ClearAll();
            return ret;
        }

        static StackObject* AddBio_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            // Seven slots come in: the instance, then abName, position, direction, speed, Lifetime
            // and CallBack. The new bio overwrites the instance slot.
            StackObject* ret = ILIntepreter.Minus(__esp, 7);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // A null callback is allowed, because bio.Die checks for it before calling.
            Action callBack = (Action)typeof(Action).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 2);
            // A float lives inline in the bits of its slot's Value.
            float lifetime = *(float*)&ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 3);
            // speed and lifetime are value slots, so unlike the object slots they are not freed.
            float speed = *(float*)&ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 4);
            Vector3 direction = (Vector3)typeof(Vector3).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 5);
            Vector3 position = (Vector3)typeof(Vector3).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 6);
            // abName picks both the asset to load and the pool the new creature joins.
            string abName = (string)typeof(string).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 7);
            ETModel.BiosAi instance = (ETModel.BiosAi)typeof(ETModel.BiosAi).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            // Null when the prefab fails to load.
            ETModel.bio result = instance.AddBio(abName, position, direction, speed, lifetime, callBack);
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        static StackObject* BiosCount_4(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 2);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            string qbio = (string)typeof(string).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 2);
            ETModel.BiosAi instance = (ETModel.BiosAi)typeof(ETModel.BiosAi).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            int count = instance.BiosCount(qbio);
            // The int result is written inline into the instance slot, and ret + 1 marks that one
            // value as pushed.
            ret->ObjectType = ObjectTypes.Integer;
            ret->Value = count;
            return ret + 1;
        }

        static object get_BioPools_0(ref object o)
        {
            return ((ETModel.BiosAi)o).BioPools;
        }

        static StackObject* CopyToStack_BioPools_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // Pushes the dictionary reference onto the interpreter stack for script code that
            // reads the field.
            Dictionary<string, List<ETModel.bio>> value = ((ETModel.BiosAi)o).BioPools;
            return ILIntepreter.PushObject(__ret, __mStack, value, false);
        }

        /// <summary>
        /// Replacing BioPools from script swaps the lookup used by AddBio, BiosCount and RemoveBio.
        /// RemoveBio then needs each live creature's abname to be a key in the new dictionary.
        /// </summary>
        static void set_BioPools_0(ref object o, object v)
        {
            ((ETModel.BiosAi)o).BioPools = (Dictionary<string, List<ETModel.bio>>)v;
        }

        static StackObject* AssignFromStack_BioPools_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            AppDomain domain = __intp.AppDomain;
            Dictionary<string, List<ETModel.bio>> value = (Dictionary<string, List<ETModel.bio>>)typeof(Dictionary<string, List<ETModel.bio>>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, domain, __mStack));
            ((ETModel.BiosAi)o).BioPools = value;
            return ptr_of_this_method;
        }

        static object get_bios_1(ref object o)
        {
            return ((ETModel.BiosAi)o).bios;
        }

        static StackObject* CopyToStack_bios_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            List<ETModel.bio> value = ((ETModel.BiosAi)o).bios;
            return ILIntepreter.PushObject(__ret, __mStack, value, false);
        }

        /// <summary>
        /// Replacing bios changes which creatures BiosMove and ClearAll walk, and creatures that
        /// are only in the old list stop moving.
        /// </summary>
        static void set_bios_1(ref object o, object v)
        {
            ((ETModel.BiosAi)o).bios = (List<ETModel.bio>)v;
        }

        static StackObject* AssignFromStack_bios_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            AppDomain domain = __intp.AppDomain;
            List<ETModel.bio> value = (List<ETModel.bio>)typeof(List<ETModel.bio>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, domain, __mStack));
            ((ETModel.BiosAi)o).bios = value;
            return ptr_of_this_method;
        }
    }
}
