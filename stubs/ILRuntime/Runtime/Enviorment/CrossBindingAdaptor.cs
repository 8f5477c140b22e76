// Stand-in for ILRuntime: the base of cross-binding adaptors registered with an AppDomain.
using System;
using ILRuntime.Runtime.Intepreter;

namespace ILRuntime.Runtime.Enviorment
{
    /// <summary>
    /// Lets script classes stand as a host type: names the host type and the adaptor type, and
    /// makes an adaptor around a script instance.
    /// </summary>
    public abstract class CrossBindingAdaptor
    {
        public abstract Type BaseCLRType { get; }

        public abstract Type AdaptorType { get; }

        public abstract object CreateCLRInstance(AppDomain appdomain, ILTypeInstance instance);
    }
}
