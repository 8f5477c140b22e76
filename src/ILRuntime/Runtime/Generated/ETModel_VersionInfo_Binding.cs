/*
 * Registers accessors for the string fields serverUrl, apkVersion and abResVersion of
 * ETModel.VersionInfo with an ILRuntime AppDomain, so interpreted scripts can read and write them.
 * Register has to run on the domain before scripts touch these fields. It looks up each field by
 * name and hands the domain four delegates for it. The boxed getter and setter trade plain object
 * values. The stack pair moves the value between the field and an interpreter stack slot, with
 * strings held as references in the managed object list __mStack.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    /// <summary>
    /// Exposes the three string fields of ETModel.VersionInfo to scripts, each through a getter, a
    /// setter and a stack read/write pair.
    /// </summary>
    unsafe class ETModel_VersionInfo_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // NonPublic finds private fields as well, while DeclaredOnly leaves out fields
            // inherited from a base type, for which GetField returns null.
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            FieldInfo field;
            Type type = typeof(global::ETModel.VersionInfo);

            // The boxed getter and setter and the stack pair must all name the same field, or
            // reads and writes would reach different members.
            field = type.GetField("serverUrl", flag);
            app.RegisterCLRFieldGetter(field, get_serverUrl_0);
            app.RegisterCLRFieldSetter(field, set_serverUrl_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_serverUrl_0, AssignFromStack_serverUrl_0);
            // The single field variable is reassigned for each lookup, so every field's three
            // registrations must come before the next GetField call.
            field = type.GetField("apkVersion", flag);
            app.RegisterCLRFieldGetter(field, get_apkVersion_1);
            app.RegisterCLRFieldSetter(field, set_apkVersion_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_apkVersion_1, AssignFromStack_apkVersion_1);
            field = type.GetField("abResVersion", flag);
            app.RegisterCLRFieldGetter(field, get_abResVersion_2);
            app.RegisterCLRFieldSetter(field, set_abResVersion_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_abResVersion_2, AssignFromStack_abResVersion_2);


        }


        /// <summary>
        /// o must hold a VersionInfo; any other object throws InvalidCastException, and null throws
        /// NullReferenceException on the field read.
        /// </summary>
        static object get_serverUrl_0(ref object o)
        {
            return ((global::ETModel.VersionInfo)o).serverUrl;
        }
        /// <summary>
        /// A string does not fit in a slot's Value, so it is pushed as an object reference.
        /// </summary>
        static StackObject* CopyToStack_serverUrl_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // The pointer from PushObject is returned as is, so the caller continues from wherever
            // the push left the stack.
            var result_of_this_method = ((global::ETModel.VersionInfo)o).serverUrl;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        /// <summary>
        /// v must be a string or null; any other type throws InvalidCastException.
        /// </summary>
        static void set_serverUrl_0(ref object o, object v)
        {
            ((global::ETModel.VersionInfo)o).serverUrl = (System.String)v;
        }
        /// <summary>
        /// Returns the slot it read from unchanged and does not free it.
        /// </summary>
        static StackObject* AssignFromStack_serverUrl_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The slot is turned back into an object through __mStack and passed through
            // CheckCLRTypes for System.String before the cast.
            System.String @serverUrl = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((global::ETModel.VersionInfo)o).serverUrl = @serverUrl;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Same boxed read as serverUrl, for apkVersion.
        /// </summary>
        static object get_apkVersion_1(ref object o)
        {
            return ((global::ETModel.VersionInfo)o).apkVersion;
        }
        /// <summary>
        /// Pushed as an object reference like serverUrl, since the value is a string.
        /// </summary>
        static StackObject* CopyToStack_apkVersion_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::ETModel.VersionInfo)o).apkVersion;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        /// <summary>
        /// A non-string v throws InvalidCastException, as in set_serverUrl_0.
        /// </summary>
        static void set_apkVersion_1(ref object o, object v)
        {
            ((global::ETModel.VersionInfo)o).apkVersion = (System.String)v;
        }
        /// <summary>
        /// Mirrors AssignFromStack_serverUrl_0: the slot is read without being freed, and its
        /// pointer is handed back unchanged.
        /// </summary>
        static StackObject* AssignFromStack_apkVersion_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.String @apkVersion = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((global::ETModel.VersionInfo)o).apkVersion = @apkVersion;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Boxed read of abResVersion, the third and last registered field.
        /// </summary>
        static object get_abResVersion_2(ref object o)
        {
            return ((global::ETModel.VersionInfo)o).abResVersion;
        }
        /// <summary>
        /// String value, so it goes through PushObject rather than into the slot's Value.
        /// </summary>
        static StackObject* CopyToStack_abResVersion_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::ETModel.VersionInfo)o).abResVersion;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        /// <summary>
        /// Same cast rule as the other setters: only a string or null is accepted.
        /// </summary>
        static void set_abResVersion_2(ref object o, object v)
        {
            ((global::ETModel.VersionInfo)o).abResVersion = (System.String)v;
        }
        static StackObject* AssignFromStack_abResVersion_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Converted and checked the same way as serverUrl before it is stored on the instance.
            System.String @abResVersion = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((global::ETModel.VersionInfo)o).abResVersion = @abResVersion;
            return ptr_of_this_method;
        }


    }
}
