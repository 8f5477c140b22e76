using UnityEngine;

namespace ETModel
{
    /// <summary>
    /// The list a RecyclingListViewItem is assigned to; items keep it as their ParentList.
    /// </summary>
    public class RecyclingListView : MonoBehaviour
    {
    }
}
