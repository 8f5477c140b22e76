using System;
using System.Reflection;

namespace ILRuntime.Runtime.Generated
{
    internal partial class ETModel_LianLeiZhouSkill_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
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
    }
}
