// Stand-in for Unity's Light: a behaviour whose enabled state is kept; no lighting is computed.
namespace UnityEngine
{
    /// <summary>A light source.</summary>
    public partial class Light : Behaviour
    {
    }
}
