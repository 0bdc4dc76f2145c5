// Stand-in for the SuperScrollView list widget (Asset Store, with the app's drag hooks): items are made for every index by the list's callback; no layout or scrolling is computed.
using UnityEngine;

namespace SuperScrollView
{
    /// <summary>The part of a list item the list keeps: its index, its list and its prefab.</summary>
    public class LoopListViewItem2 : MonoBehaviour
    {
        private RectTransform cachedRectTransform;

        /// <summary>Set by the caller once it has wired the item, so a reused item is not wired twice.</summary>
        public bool IsInitHandlerCalled { get; set; }

        public int ItemIndex { get; set; }

        public LoopListView2 ParentListView { get; set; }

        internal string ItemPrefabName { get; set; }

        public RectTransform CachedRectTransform
        {
            get
            {
                if (cachedRectTransform == null)
                {
                    cachedRectTransform = GetComponent<RectTransform>();
                }
                return cachedRectTransform;
            }
        }
    }
}
