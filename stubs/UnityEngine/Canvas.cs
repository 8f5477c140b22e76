// Stand-in for Unity's Canvas: a behaviour whose enabled state is kept; no UI is drawn.
namespace UnityEngine
{
    /// <summary>The root that UI elements draw under.</summary>
    public partial class Canvas : Behaviour
    {
    }
}
