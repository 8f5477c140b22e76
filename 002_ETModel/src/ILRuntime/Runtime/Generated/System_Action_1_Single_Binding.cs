using System;
using System.Reflection;

namespace ILRuntime.Runtime.Generated
{
    internal partial class System_Action_1_Single_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            // Registers Invoke for an Action taking a float. If the Type array does not name
            // Single exactly, GetMethod returns null.
            Type type = typeof(System.Action<System.Single>);
            args = new Type[] { typeof(System.Single) };
            method = type.GetMethod("Invoke", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Invoke_0);

        }
    }
}
