using UnityEngine;
using UnityEngine.UI;

namespace ETModel
{
    [RequireComponent(typeof(RectTransform))]
    public class RecyclingListViewItem : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Null, with row 0, until the first NotifyCurrentAssignment.
        /// </summary>
        private RecyclingListView parentList;
        private int currentRow;
        private RectTransform rectTransform;

        public RecyclingListView ParentList
        {
            get { return parentList; }
        }
        public int CurrentRow
        {
            get { return currentRow; }
        }
        public RectTransform RectTransform
        {
            get
            {
                // Fetched lazily because the property can be read before Awake has run.
                if (rectTransform == null)
                {
                    rectTransform = GetComponent<RectTransform>();
                }
                return rectTransform;
            }
        }
        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Called whenever this item is assigned to a row.
        /// 
        /// This happens continuously as the player scrolls through the list.
        /// 
        /// Can be used to set the data etc from the model
        /// </summary>
        public virtual void NotifyCurrentAssignment(RecyclingListView v, int row)
        {
            parentList = v;
            currentRow = row;
        }
    }
}
