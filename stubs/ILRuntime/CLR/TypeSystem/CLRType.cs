// Stand-in for ILRuntime: a host (CLR) type.
using System;

namespace ILRuntime.CLR.TypeSystem
{
    /// <summary>A host type, named after its System.Type.</summary>
    public class CLRType : IType
    {
        internal CLRType(Type type)
        {
            FullName = type.FullName;
        }

        public string FullName { get; }
    }
}
