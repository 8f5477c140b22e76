/*
 * Lets interpreted ILRuntime script call members of ETModel.bio without reflection by pointing
 * each public method, property accessor and field at a static stub. Register looks up each member
 * by exact name and parameter types and pairs it with its stub; fields get a boxed getter and
 * setter plus a pair that reads or writes the interpreter stack directly. Each method stub reads
 * the arguments from the top of the stack down, so the last parameter comes first and the instance
 * last. It frees each object slot after reading it, calls the real member, and returns either the
 * lowest slot for a void call or that slot with a result pushed into it.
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
    internal unsafe partial class ETModel_bio_Binding
    {
        /// <summary>
        /// Registers stubs for bio's methods, the position getter, the direction setter and three
        /// fields. Each lookup must match the exact public signature.
        /// </summary>
        public static void Register(AppDomain app)
        {
            // With these flags only public members written in bio itself are found, so a private
            // helper such as RotateRound, or a member made non-public, cannot be bound here.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(ETModel.bio);

            // C# fills in optional parameter defaults at the call site, so the script always
            // passes all four floats and the stub never sees a missing argument.
            args = new Type[] { typeof(float), typeof(float), typeof(float), typeof(float) };
            method = type.GetMethod("setRollInfo", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, setRollInfo_0);

            args = new Type[] { typeof(bool) };
            method = type.GetMethod("setRoll", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, setRoll_1);

            args = new Type[] { typeof(bool) };
            method = type.GetMethod("Lock_Y", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Lock_Y_2);

            // The transform comes first, then speed and the three offsets, matching the
            // declaration order of setFollowPlayer.
            args = new Type[] { typeof(Transform), typeof(float), typeof(float), typeof(float), typeof(float) };
            method = type.GetMethod("setFollowPlayer", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, setFollowPlayer_3);

            args = new Type[] { };
            method = type.GetMethod("Die", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Die_4);

            args = new Type[] { };
            // Properties are bound through their accessor methods, named get_X and set_X.
            method = type.GetMethod("get_position", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_position_5);

            // Only the setter of direction is redirected; no stub is registered for its getter.
            args = new Type[] { typeof(Vector3) };
            method = type.GetMethod("set_direction", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_direction_6);

            args = new Type[] { };
            method = type.GetMethod("get_FollowPosition", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_FollowPosition_7);

            args = new Type[] { typeof(float), typeof(float) };
            method = type.GetMethod("setVerticalInfo", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, setVerticalInfo_8);

            args = new Type[] { typeof(bool) };
            method = type.GetMethod("setVertical", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, setVertical_9);

            args = new Type[] { typeof(float), typeof(float), typeof(float), typeof(float), typeof(float), typeof(float), typeof(float) };
            method = type.GetMethod("setFishBehaviorInfo", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, setFishBehaviorInfo_10);

            args = new Type[] { typeof(bool) };
            method = type.GetMethod("setFishBehavior", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, setFishBehavior_11);

            // Only bioGo, life and speed are bound; the other public fields of bio have no
            // registration in this method.
            field = type.GetField("bioGo", flag);
            app.RegisterCLRFieldGetter(field, get_bioGo_0);
            app.RegisterCLRFieldSetter(field, set_bioGo_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_bioGo_0, AssignFromStack_bioGo_0);

            // life counts down in seconds in lifeTime, so a script write changes when the fade
            // starts (below 1) and when Die runs (below 0).
            field = type.GetField("life", flag);
            app.RegisterCLRFieldGetter(field, get_life_1);
            app.RegisterCLRFieldSetter(field, set_life_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_life_1, AssignFromStack_life_1);

            // speed multiplies the step in move(), so a new value takes effect on the next step.
            field = type.GetField("speed", flag);
            app.RegisterCLRFieldGetter(field, get_speed_2);
            app.RegisterCLRFieldSetter(field, set_speed_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_speed_2, AssignFromStack_speed_2);
        }

        static StackObject* setRollInfo_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            // Five slots: the instance, then the four floats, each held inline in the bits of its
            // slot's Value. The void return pops all five.
            StackObject* ret = ILIntepreter.Minus(__esp, 5);

            // The last parameter, rollSpeed, sits on top of the stack, so the floats are read in
            // reverse declaration order.
            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            float rollSpeed = *(float*)&ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 2);
            float rollLoop = *(float*)&ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 3);
            float rollInterval = *(float*)&ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 4);
            float rollRate = *(float*)&ptr->Value;

            // The instance is the deepest slot because it was pushed before any argument.
            ptr = ILIntepreter.Minus(__esp, 5);
            ETModel.bio instance = (ETModel.bio)typeof(ETModel.bio).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            // All four are floats, so the stub cannot catch a swapped read; the order passed here
            // must match the declaration order exactly.
            instance.setRollInfo(rollRate, rollInterval, rollLoop, rollSpeed);
            return ret;
        }

        static StackObject* setRoll_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            // Two slots: the instance below and the bool on top. The void return pops both.
            StackObject* ret = ILIntepreter.Minus(__esp, 2);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // Booleans arrive as integers. Only exactly 1 reads as true, and any other value reads
            // as false.
            bool r = ptr->Value == 1;

            ptr = ILIntepreter.Minus(__esp, 2);
            ETModel.bio instance = (ETModel.bio)typeof(ETModel.bio).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            instance.setRoll(r);
            return ret;
        }

        static StackObject* Lock_Y_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 2);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // Uses the same rule: only 1 means true.
            bool lockY = ptr->Value == 1;

            ptr = ILIntepreter.Minus(__esp, 2);
            ETModel.bio instance = (ETModel.bio)typeof(ETModel.bio).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            instance.Lock_Y(lockY);
            return ret;
        }

        static StackObject* setFollowPlayer_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            // Six slots: the instance, the player transform, then four floats.
            StackObject* ret = ILIntepreter.Minus(__esp, 6);

            // fix_z was pushed last, so it sits on top, with fix_y and fix_x below it.
            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            float fixZ = *(float*)&ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 2);
            float fixY = *(float*)&ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 3);
            float fixX = *(float*)&ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 4);
            float speed = *(float*)&ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 5);
            // A null or destroyed transform is accepted; AggregateBehavior tests roundrole as a
            // Unity object, so the follow point then keeps its last value.
            Transform player = (Transform)typeof(Transform).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 6);
            ETModel.bio instance = (ETModel.bio)typeof(ETModel.bio).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            // speed becomes roundSpeed, the lerp rate toward the follow point, so 0 leaves the
            // heading unsteered.
            instance.setFollowPlayer(player, speed, fixX, fixY, fixZ);
            return ret;
        }

        static StackObject* Die_4(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            // The instance is the only slot, so ret is that slot and the call leaves nothing
            // behind.
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            ETModel.bio instance = (ETModel.bio)typeof(ETModel.bio).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            // Die runs the callback, hides the GameObject and removes this creature from BiosAi,
            // so after this call it no longer takes part in updates there.
            instance.Die();
            return ret;
        }

        static StackObject* get_position_5(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            // The getter has only the instance slot, and the Vector3 result is written back into
            // that same slot.
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            ETModel.bio instance = (ETModel.bio)typeof(ETModel.bio).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            // Vector3 is a struct, so the script receives a copy. Editing it does not move the
            // creature.
            Vector3 position = instance.position;
            return ILIntepreter.PushObject(ret, __mStack, position, false);
        }

        static StackObject* set_direction_6(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            // The instance sits below the new heading, and the void return pops both slots.
            StackObject* ret = ILIntepreter.Minus(__esp, 2);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // direction is on top, with the instance beneath it at esp-2.
            Vector3 direction = (Vector3)typeof(Vector3).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 2);
            ETModel.bio instance = (ETModel.bio)typeof(ETModel.bio).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            // Stores the heading normalized (without its y part under Lock_Y). The GameObject
            // only turns to it on the next move().
            instance.direction = direction;
            return ret;
        }

        static StackObject* get_FollowPosition_7(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            ETModel.bio instance = (ETModel.bio)typeof(ETModel.bio).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            // The spawn position until setFollowPlayer gives a transform, then that transform's
            // position plus fix as of the last AggregateBehavior.
            Vector3 followPosition = instance.FollowPosition;
            return ILIntepreter.PushObject(ret, __mStack, followPosition, false);
        }

        static StackObject* setVerticalInfo_8(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            // Three slots: the instance, verticalLoop, and verticalSpeed on top.
            StackObject* ret = ILIntepreter.Minus(__esp, 3);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // verticalSpeed is scaled by cos and fixedDeltaTime in AggregateBehavior, so it is a
            // peak pitch rate in degrees per second.
            float verticalSpeed = *(float*)&ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 2);
            float verticalLoop = *(float*)&ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 3);
            ETModel.bio instance = (ETModel.bio)typeof(ETModel.bio).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            // The values are passed back in declaration order, loop first and speed second.
            instance.setVerticalInfo(verticalLoop, verticalSpeed);
            return ret;
        }

        static StackObject* setVertical_9(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 2);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            bool v = ptr->Value == 1;

            ptr = ILIntepreter.Minus(__esp, 2);
            ETModel.bio instance = (ETModel.bio)typeof(ETModel.bio).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            instance.setVertical(v);
            return ret;
        }

        static StackObject* setFishBehaviorInfo_10(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            // Eight slots: the instance, then the seven floats in parameter order.
            StackObject* ret = ILIntepreter.Minus(__esp, 8);

            // bunchRange is the last parameter, so it is on top and read first.
            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            float bunchRange = *(float*)&ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 2);
            float bunchSpeed = *(float*)&ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 3);
            float separationRange = *(float*)&ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 4);
            float separationSpeed = *(float*)&ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 5);
            float followRange = *(float*)&ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 6);
            float followSpeed = *(float*)&ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 7);
            // Vector3.Angle never returns a negative value, so a viewAngle of 0 switches off
            // alignment, separation and cohesion alike.
            float viewAngle = *(float*)&ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 8);
            ETModel.bio instance = (ETModel.bio)typeof(ETModel.bio).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            // All seven arguments are floats, so their order here must match setFishBehaviorInfo
            // exactly.
            instance.setFishBehaviorInfo(viewAngle, followSpeed, followRange, separationSpeed, separationRange, bunchSpeed, bunchRange);
            return ret;
        }

        static StackObject* setFishBehavior_11(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 2);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // Uses the same rule: only 1 means true.
            bool w = ptr->Value == 1;

            ptr = ILIntepreter.Minus(__esp, 2);
            ETModel.bio instance = (ETModel.bio)typeof(ETModel.bio).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            instance.setFishBehavior(w);
            return ret;
        }

        static object get_bioGo_0(ref object o)
        {
            // The reference itself is returned, not a copy.
            return ((ETModel.bio)o).bioGo;
        }

        static StackObject* CopyToStack_bioGo_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            GameObject value = ((ETModel.bio)o).bioGo;
            // Hands out the creature's own GameObject, so script changes to it show in the scene
            // directly.
            return ILIntepreter.PushObject(__ret, __mStack, value, false);
        }

        /// <summary>
        /// The cast accepts null; a value of any other type throws InvalidCastException.
        /// </summary>
        static void set_bioGo_0(ref object o, object v)
        {
            ((ETModel.bio)o).bioGo = (GameObject)v;
        }

        static StackObject* AssignFromStack_bioGo_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            AppDomain domain = __intp.AppDomain;
            // position, move and Die all dereference bioGo, so the assigned value must not be
            // null.
            GameObject value = (GameObject)typeof(GameObject).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, domain, __mStack));
            ((ETModel.bio)o).bioGo = value;
            return ptr_of_this_method;
        }

        static object get_life_1(ref object o)
        {
            // Returns the float boxed as an object.
            return ((ETModel.bio)o).life;
        }

        static StackObject* CopyToStack_life_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // Reads the field at the moment of the load, so a later lifeTime step is not reflected
            // in the copy.
            float value = ((ETModel.bio)o).life;
            // A float is stored inline in the slot, with no object allocation.
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = value;
            return __ret + 1;
        }

        /// <summary>
        /// The value must be a boxed float. Unboxing a boxed int or double throws
        /// InvalidCastException.
        /// </summary>
        static void set_life_1(ref object o, object v)
        {
            ((ETModel.bio)o).life = (float)v;
        }

        static StackObject* AssignFromStack_life_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            // The slot's bits are read as a float with no check of its ObjectType, so the script
            // side must have stored a float there.
            float value = *(float*)&ptr_of_this_method->Value;
            ((ETModel.bio)o).life = value;
            // The store leaves nothing on the stack, so the same pointer is handed back.
            return ptr_of_this_method;
        }

        static object get_speed_2(ref object o)
        {
            // The float is boxed as an object, so a reader must unbox it as float.
            return ((ETModel.bio)o).speed;
        }

        static StackObject* CopyToStack_speed_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            float value = ((ETModel.bio)o).speed;
            // The slot is tagged Float so the interpreter reads the inline bits as a float and not
            // as an integer.
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = value;
            return __ret + 1;
        }

        /// <summary>
        /// Like life, this accepts only a boxed float.
        /// </summary>
        static void set_speed_2(ref object o, object v)
        {
            ((ETModel.bio)o).speed = (float)v;
        }

        static StackObject* AssignFromStack_speed_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            // The value is taken straight from the slot's bits, with no conversion from an int or
            // double.
            float value = *(float*)&ptr_of_this_method->Value;
            ((ETModel.bio)o).speed = value;
            return ptr_of_this_method;
        }
    }
}
