using UnityEngine;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// Scroller controller that populates a scroller by forwarding each
/// request to the callbacks assigned to it.
/// </summary>
public class MyEnhancedScrollerDelegate : MonoBehaviour, IEnhancedScrollerDelegate
{
    public delegate int GetNumberOfCellsDelegate(EnhancedScroller scroller);
    public delegate float GetCellViewSizeDelegate(EnhancedScroller scroller, int dataIndex);
    public delegate EnhancedScrollerCellView GetCellViewDelegate(EnhancedScroller scroller, int dataIndex, int cellIndex);

    /// <summary>
    /// Each callback is read when the scroller asks, so callbacks may be assigned after Start. Any
    /// left null gives an empty list, zero sizes or null views.
    /// </summary>
    public GetNumberOfCellsDelegate m_GetNumberOfCell;
    public GetCellViewSizeDelegate m_GetCellViewSize;
    public GetCellViewDelegate m_GetCellView;

    // This function is called when this script loads
    void Start()
    {
        // we set the scroller controller (delegate) to itself. Since
        // we've implemented the IEnhancedScrollerDelegate interface, this will
        // allow us to act on the scroller's delegate functions below so we
        // can supply the scrollers data.
        var enhancedScroller = GetComponent<EnhancedScroller>();
        // GetComponent returns null when no EnhancedScroller sits on this GameObject, and this
        // line then throws.
        enhancedScroller.Delegate = this;
    }

    /// <summary>
    /// This function gets the number of cells that the scroller will use
    /// from the assigned callback, or 0 if none is assigned.
    /// </summary>
    /// <param name="scroller">The scroller that is requesting the data size</param>
    /// <returns>The number of cells to use</returns>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        if (m_GetNumberOfCell != null)
        {
            return m_GetNumberOfCell(scroller);
        }

        // No count callback means the scroller sees an empty list.
        return 0;
    }

    /// <summary>
    /// This gets the size of the current cell based on it's data index
    /// from the assigned callback, or 0 if none is assigned.
    /// </summary>
    /// <param name="scroller">The scroller that is requesting the cell size</param>
    /// <param name="dataIndex">The index of the data model that we are getting the size for</param>
    /// <returns>The size of this particular cell</returns>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        if (m_GetCellViewSize != null)
        {
            return m_GetCellViewSize(scroller, dataIndex);
        }

        // A count callback set without this one gives every cell size 0.
        return 0;
    }

    /// <summary>
    /// Gets the cell to be displayed. You can have numerous cell types, allowing variation in cell sizes
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell</param>
    /// <param name="dataIndex">The index of the data that the cell will be displaying</param>
    /// <param name="cellIndex">The index of the list. This will likely differ from the dataIndex if the scroller is looping</param>
    /// <returns></returns>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        if (m_GetCellView != null)
        {
            return m_GetCellView(scroller, dataIndex, cellIndex);
        }

        // If the count callback returns more than 0 and no view callback is set, the scroller
        // receives null here for each cell.
        return null;
    }
}
