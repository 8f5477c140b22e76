// Stand-in for the EnhancedScroller UI package (EnhancedUI.EnhancedScroller): the scroller
// component, its cell view base and the delegate interface that the scripts use.
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    /// <summary>Supplies a scroller with its cell count, cell sizes and cell views.</summary>
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    /// <summary>The scroller component: holds the delegate it asks for its data.</summary>
    public class EnhancedScroller : MonoBehaviour
    {
        public IEnhancedScrollerDelegate Delegate { get; set; }
    }

    /// <summary>Base of the views a scroller shows as cells.</summary>
    public class EnhancedScrollerCellView : MonoBehaviour
    {
    }
}
