/*
 * Lets ILRuntime scripts use ETModel.UnityWebRequestAsync natively: DownloadAsync calls are
 * redirected to the real instance method, and the Request field gets accessors for both boxed
 * values and direct interpreter-stack access. Register looks up the method and field by reflection
 * and binds each to its handler. The method handler pops the instance and the url and pushes the
 * returned object. The field handlers cast the target object to UnityWebRequestAsync and read or
 * write Request.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe class ETModel_UnityWebRequestAsync_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Instance is included because DownloadAsync and Request are instance members. Without
            // it both lookups would find nothing.
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(global::ETModel.UnityWebRequestAsync);
            args = new Type[]{typeof(System.String)};
            method = type.GetMethod("DownloadAsync", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, DownloadAsync_0);

            field = type.GetField("Request", flag);
            app.RegisterCLRFieldGetter(field, get_Request_0);
            app.RegisterCLRFieldSetter(field, set_Request_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_Request_0, AssignFromStack_Request_0);


        }

        static StackObject* DownloadAsync_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The receiver is pushed before the argument, so __esp - 2 holds the instance and
            // __esp - 1 the url. The result replaces the instance slot, leaving one value where
            // there were two.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);
            StackObject* ptr_of_this_method;
            StackObject* __param_0 = ILIntepreter.Minus(__esp, 1);


            System.String url = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method = __param_0, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            __param_0 = ILIntepreter.Minus(__esp, 2);
            global::ETModel.UnityWebRequestAsync instance_of_this_method = (global::ETModel.UnityWebRequestAsync)typeof(global::ETModel.UnityWebRequestAsync).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method = __param_0, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.DownloadAsync(url);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// The getter and setter work on boxed objects. The CopyToStack and AssignFromStack pair
        /// registered with them works directly on interpreter stack slots.
        /// </summary>
        static object get_Request_0(ref object o)
        {
            return ((global::ETModel.UnityWebRequestAsync)o).Request;
        }
        static StackObject* CopyToStack_Request_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::ETModel.UnityWebRequestAsync)o).Request;
            object obj_result_of_this_method = result_of_this_method;
            // When the value is a cross-binding adaptor, its wrapped ILInstance is pushed instead,
            // so script code gets back its own script object rather than the adaptor around it.
            if(obj_result_of_this_method is CrossBindingAdaptorType)
            {    
                return ILIntepreter.PushObject(__ret, __mStack, ((CrossBindingAdaptorType)obj_result_of_this_method).ILInstance);
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        static void set_Request_0(ref object o, object v)
        {
            ((global::ETModel.UnityWebRequestAsync)o).Request = (UnityEngine.Networking.UnityWebRequest)v;
        }
        /// <summary>
        /// Reads the slot, casts it to UnityWebRequest and stores it in Request. The pointer is
        /// returned unchanged because assigning consumes no extra slots here.
        /// </summary>
        static StackObject* AssignFromStack_Request_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            UnityEngine.Networking.UnityWebRequest @Request = (UnityEngine.Networking.UnityWebRequest)typeof(UnityEngine.Networking.UnityWebRequest).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((global::ETModel.UnityWebRequestAsync)o).Request = @Request;
            return ptr_of_this_method;
        }


    }
}
