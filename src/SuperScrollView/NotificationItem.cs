/*
 * On enable, asks the owning list view to remeasure this row at its current index.
 */
using UnityEngine;

namespace SuperScrollView
{
    public class NotificationItem : MonoBehaviour
    {
        private void OnEnable()
        {
            LoopListViewItem2 item = this.gameObject.GetComponent<LoopListViewItem2>();
            item.ParentListView.OnItemSizeChanged(item.ItemIndex);
        }
    }
}
