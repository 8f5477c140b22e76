/*
 * Exposes the static helpers of ETModel.UnityEngineExtend to ILRuntime scripts by registering
 * native redirections: calls to GetMonoReference with a GameObject or a Transform, and to GetAsset
 * closed over GameObject, run the real methods instead of being interpreted. Register finds each
 * method by reflection and maps it to a handler. Each handler reads its arguments from the
 * interpreter stack below __esp, frees those slots, calls the real method and pushes the result
 * where the arguments began. Register must run on the AppDomain before scripts make these calls.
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
    unsafe class ETModel_UnityEngineExtend_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Static plus DeclaredOnly limits the lookups to static methods declared on
            // UnityEngineExtend itself, not inherited ones.
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::ETModel.UnityEngineExtend);
            args = new Type[]{typeof(UnityEngine.GameObject)};
            // The exact parameter list selects the GameObject overload; the Transform overload is
            // looked up and bound separately further down.
            method = type.GetMethod("GetMonoReference", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetMonoReference_0);
            // A generic method definition cannot be found by passing concrete argument types to
            // GetMethod, so generic definitions are grouped by name here and matched below.
            Dictionary<string, List<MethodInfo>> genericMethods = new Dictionary<string, List<MethodInfo>>();
            List<MethodInfo> lst = null;                    
            // GetMethods with no flags lists only public methods, so a non-public generic GetAsset
            // would not be collected.
            foreach(var m in type.GetMethods())
            {
                if(m.IsGenericMethodDefinition)
                {
                    if (!genericMethods.TryGetValue(m.Name, out lst))
                    {
                        lst = new List<MethodInfo>();
                        genericMethods[m.Name] = lst;
                    }
                    lst.Add(m);
                }
            }
            args = new Type[]{typeof(UnityEngine.GameObject)};
            if (genericMethods.TryGetValue("GetAsset", out lst))
            {
                foreach(var m in lst)
                {
                    // The check passes when closing the method over GameObject gives return type
                    // GameObject and parameters (GameObject, String). The first match is closed
                    // and registered, and break skips any later overloads. If nothing matches, no
                    // redirection is registered for GetAsset.
                    if(m.MatchGenericParameters(args, typeof(UnityEngine.GameObject), typeof(UnityEngine.GameObject), typeof(System.String)))
                    {
                        method = m.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, GetAsset_1);
                        break;
                    }
                }
            }
            args = new Type[]{typeof(UnityEngine.Transform)};
            method = type.GetMethod("GetMonoReference", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetMonoReference_2);
            
        }
        static StackObject* GetMonoReference_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // With one argument, __ret and __param_0 are the same slot, so the result overwrites
            // the argument the caller pushed.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            StackObject* ptr_of_this_method;
            StackObject* __param_0 = ILIntepreter.Minus(__esp, 1);

            global::UnityEngine.GameObject go = (global::UnityEngine.GameObject)typeof(global::UnityEngine.GameObject).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method = __param_0,__domain, __mStack));

            // The slot is released once its value is read, because the same slot then receives the
            // return value.
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = global::ETModel.UnityEngineExtend.GetMonoReference(go);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static StackObject* GetAsset_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The caller pushes prefab first and the string last, so the string sits at __esp - 1
            // and prefab at __esp - 2. The result is written at __esp - 2, which replaces both
            // arguments with one value.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);
            StackObject* ptr_of_this_method;
            StackObject* __param_0 = ILIntepreter.Minus(__esp, 1);


            // Despite its name, result_of_this_method holds the string argument, not the return
            // value.
            System.String result_of_this_method = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method = __param_0, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            __param_0 = ILIntepreter.Minus(__esp, 2);
            global::UnityEngine.GameObject prefab = (global::UnityEngine.GameObject)typeof(global::UnityEngine.GameObject).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method = __param_0, __domain, __mStack));

            __intp.Free(ptr_of_this_method);

            // The type argument matches the GameObject closure that Register bound to this
            // handler.
            global::UnityEngine.GameObject result = global::ETModel.UnityEngineExtend.GetAsset<global::UnityEngine.GameObject>(prefab, result_of_this_method);
            
            return ILIntepreter.PushObject(__ret, __mStack, result);
        }        

        static StackObject* GetMonoReference_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Same single-slot layout as GetMonoReference_0, but the argument is read as a
            // Transform to reach that overload.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            StackObject* ptr_of_this_method;
            StackObject* __param_0 = ILIntepreter.Minus(__esp, 1);

            global::UnityEngine.Transform transform = (global::UnityEngine.Transform)typeof(global::UnityEngine.Transform).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method = __param_0,__domain, __mStack));

            __intp.Free(ptr_of_this_method);

            var result_of_this_method = global::ETModel.UnityEngineExtend.GetMonoReference(transform);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
