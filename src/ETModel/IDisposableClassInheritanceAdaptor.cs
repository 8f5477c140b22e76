using System;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;

namespace ETModel
{
    /// <summary>
    /// Cross-binding adaptor that lets script classes stand as IDisposable on the host side.
    /// </summary>
    public class IDisposableClassInheritanceAdaptor : CrossBindingAdaptor
    {
        public override Type BaseCLRType
        {
            get
            {
                return typeof(IDisposable);
            }
        }

        public override Type AdaptorType
        {
            get
            {
                return typeof(IDisposableAdaptor);
            }
        }

        public override object CreateCLRInstance(ILRuntime.Runtime.Enviorment.AppDomain appdomain, ILTypeInstance instance)
        {
            return new IDisposableAdaptor(appdomain, instance);
        }

        /// <summary>
        /// The host-side IDisposable of one script object: Dispose calls the script's Dispose.
        /// </summary>
        public class IDisposableAdaptor : MyAdaptor, IDisposable
        {
            public IDisposableAdaptor(ILRuntime.Runtime.Enviorment.AppDomain appdomain, ILTypeInstance instance) : base(appdomain, instance)
            {
            }

            protected override AdaptHelper.AdaptMethod[] GetAdaptMethods()
            {
                return new[]
                {
                    new AdaptHelper.AdaptMethod { Name = "Dispose", ParamCount = 0 }
                };
            }

            public void Dispose()
            {
                Invoke(0);
            }
        }
    }
}
