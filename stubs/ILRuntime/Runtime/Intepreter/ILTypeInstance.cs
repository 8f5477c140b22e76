// Stand-in for ILRuntime: an object of a script (hot-fix) type.
using ILRuntime.CLR.TypeSystem;

namespace ILRuntime.Runtime.Intepreter
{
    /// <summary>
    /// A script object as host code holds it. The hot-fix assembly is a real .NET assembly here,
    /// so this wraps the real object of the script type.
    /// </summary>
    public class ILTypeInstance
    {
        internal ILTypeInstance(ILType type, object instance)
        {
            Type = type;
            Instance = instance;
        }

        public ILType Type { get; }

        internal object Instance { get; }
    }
}
