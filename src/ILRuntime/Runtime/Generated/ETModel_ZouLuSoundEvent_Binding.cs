/*
 * Gives ILRuntime scripts native read and write access to two Boolean fields of
 * ETModel.ZouLuSoundEvent, isLocalRole and isSoundOn. Register binds each field to four handlers:
 * a boxed getter and setter, plus a pair that copies the field to an interpreter stack slot and
 * assigns it back from one. On the stack each Boolean is an Integer slot holding 1 or 0.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe class ETModel_ZouLuSoundEvent_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            FieldInfo field;
            Type type = typeof(global::ETModel.ZouLuSoundEvent);

            // The field lookups use the same flags as a method lookup would, so both public and
            // non-public instance fields are found.
            field = type.GetField("isLocalRole", flag);
            app.RegisterCLRFieldGetter(field, get_isLocalRole_0);
            app.RegisterCLRFieldSetter(field, set_isLocalRole_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_isLocalRole_0, AssignFromStack_isLocalRole_0);
            field = type.GetField("isSoundOn", flag);
            app.RegisterCLRFieldGetter(field, get_isSoundOn_1);
            app.RegisterCLRFieldSetter(field, set_isSoundOn_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_isSoundOn_1, AssignFromStack_isSoundOn_1);


        }


        static object get_isLocalRole_0(ref object o)
        {
            // Returns the bool boxed. The matching setter unboxes with a System.Boolean cast, so
            // the value it receives must be a boxed bool.
            return ((global::ETModel.ZouLuSoundEvent)o).isLocalRole;
        }
        static StackObject* CopyToStack_isLocalRole_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::ETModel.ZouLuSoundEvent)o).isLocalRole;
            // The Boolean becomes an Integer slot, with true as 1 and false as 0. The pointer
            // advances by one because exactly one slot was filled.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }
        static void set_isLocalRole_0(ref object o, object v)
        {
            ((global::ETModel.ZouLuSoundEvent)o).isLocalRole = (System.Boolean)v;
        }
        static StackObject* AssignFromStack_isLocalRole_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Only a stored value of exactly 1 reads as true. Any other integer, such as 2, is
            // stored as false.
            System.Boolean @isLocalRole = ptr_of_this_method->Value == 1;
            ((global::ETModel.ZouLuSoundEvent)o).isLocalRole = @isLocalRole;
            return ptr_of_this_method;
        }

        static object get_isSoundOn_1(ref object o)
        {
            return ((global::ETModel.ZouLuSoundEvent)o).isSoundOn;
        }
        static StackObject* CopyToStack_isSoundOn_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::ETModel.ZouLuSoundEvent)o).isSoundOn;
            __ret->ObjectType = ObjectTypes.Integer;
            // Uses the same 1/0 Integer encoding as isLocalRole, so both fields read back the same
            // way.
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }
        static void set_isSoundOn_1(ref object o, object v)
        {
            ((global::ETModel.ZouLuSoundEvent)o).isSoundOn = (System.Boolean)v;
        }
        static StackObject* AssignFromStack_isSoundOn_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // As with isLocalRole, a value of 1 gives true and anything else gives false.
            System.Boolean @isSoundOn = ptr_of_this_method->Value == 1;
            ((global::ETModel.ZouLuSoundEvent)o).isSoundOn = @isSoundOn;
            return ptr_of_this_method;
        }


    }
}
