// Stand-in for ILRuntime: a method as the runtime hands it out.
namespace ILRuntime.CLR.Method
{
    /// <summary>A script method (ILMethod) or a host method (CLRMethod).</summary>
    public interface IMethod
    {
    }
}
