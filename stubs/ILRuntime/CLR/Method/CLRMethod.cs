// Stand-in for ILRuntime: a host (CLR) method, as passed to redirections.
namespace ILRuntime.CLR.Method
{
    /// <summary>A host method; the redirections take it and read nothing of it.</summary>
    public class CLRMethod : IMethod
    {
    }
}
