// Stand-in for ILRuntime: the kinds of value an interpreter stack slot can hold.
namespace ILRuntime.Runtime.Stack
{
    /// <summary>
    /// What a <see cref="StackObject"/> slot holds: nothing, an inline primitive, or an index into
    /// the managed object list.
    /// </summary>
    public enum ObjectTypes
    {
        Null,
        Integer,
        Long,
        Float,
        Double,
        Object,
    }
}
