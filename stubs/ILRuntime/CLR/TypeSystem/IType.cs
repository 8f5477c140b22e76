// Stand-in for ILRuntime: a type as the runtime hands it out.
namespace ILRuntime.CLR.TypeSystem
{
    /// <summary>A script type (ILType) or a host type (CLRType).</summary>
    public interface IType
    {
        string FullName { get; }
    }
}
