// Stand-in for Unity's RectTransform: a UI transform with anchored position and size; no layout is computed.
namespace UnityEngine
{
    /// <summary>
    /// A UI element's transform (stand-in for UnityEngine.RectTransform). Anchors sit together at the parent's
    /// pivot, so the anchored position is the local position and the rect's size is sizeDelta.
    /// </summary>
    public partial class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        /// <summary>The rectangle in local space: size sizeDelta, placed by the pivot.</summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
