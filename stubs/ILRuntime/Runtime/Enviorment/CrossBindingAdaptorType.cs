// Stand-in for ILRuntime: the interface of host objects that carry a script instance.
using ILRuntime.Runtime.Intepreter;

namespace ILRuntime.Runtime.Enviorment
{
    /// <summary>
    /// A host-side object standing in for a script instance (an adaptor of a host base type).
    /// </summary>
    public interface CrossBindingAdaptorType
    {
        ILTypeInstance ILInstance { get; }
    }
}
