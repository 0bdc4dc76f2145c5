// Stand-in for the SuperScrollView list widget (Asset Store, with the app's drag hooks): items are made for every index by the list's callback; no layout or scrolling is computed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SuperScrollView
{
    /// <summary>
    /// A list of itemTotalCount items. The owner's callback makes the item of an index by
    /// calling NewListViewItem(prefabName); returning null ends the list there. Items are kept
    /// per prefab and reused when the list is filled again.
    /// </summary>
    public class LoopListView2 : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField]
        private List<ItemPrefabConfData> mItemPrefabDataList = new List<ItemPrefabConfData>();

        /// <summary>True once InitListView has run; the owner may set it back to start over.</summary>
        public bool mListViewInited;

        public Action mOnBeginDragAction;
        public Action mOnDragingAction;
        public Action mOnEndDragAction;

        /// <summary>Asked first on each drag event; false means the owner took the event and the list leaves it.</summary>
        public Func<PointerEventData, bool> mEncyOnBeginDrag;
        public Func<PointerEventData, bool> mEncyOnDrag;
        public Func<PointerEventData, bool> mEncyOnEndDrag;

        private Func<LoopListView2, int, LoopListViewItem2> mOnGetItemByIndex;
        private int mItemTotalCount;
        private readonly List<LoopListViewItem2> mItemList = new List<LoopListViewItem2>();
        private readonly Dictionary<string, List<LoopListViewItem2>> mItemPool = new Dictionary<string, List<LoopListViewItem2>>();
        private ScrollRect mScrollRect;

        public ScrollRect ScrollRect
        {
            get
            {
                if (mScrollRect == null)
                {
                    mScrollRect = GetComponent<ScrollRect>();
                }
                return mScrollRect;
            }
        }

        public int ShownItemCount
        {
            get { return mItemList.Count; }
        }

        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex, LoopListViewInitParam initParam = null)
        {
            RecycleAllItems();
            mOnGetItemByIndex = onGetItemByIndex;
            mItemTotalCount = itemTotalCount;
            mListViewInited = true;
            FillFrom(0);
        }

        /// <summary>
        /// Makes a new item from the prefab of that name, or reuses one the list put aside. The
        /// prefab is looked up in the prefab list, then among the children of the content.
        /// </summary>
        public LoopListViewItem2 NewListViewItem(string itemPrefabName)
        {
            List<LoopListViewItem2> pool;
            if (mItemPool.TryGetValue(itemPrefabName, out pool) && pool.Count > 0)
            {
                LoopListViewItem2 reused = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
                reused.gameObject.SetActive(true);
                return reused;
            }
            GameObject prefab = FindPrefab(itemPrefabName);
            if (prefab == null)
            {
                return null;
            }
            // The copy is made hidden and shown once it knows its list, since an item script may
            // ask for its list as soon as it is enabled.
            bool prefabActive = prefab.activeSelf;
            prefab.SetActive(false);
            // The copy keeps its "(Clone)" name, as the widget leaves it.
            GameObject go = Instantiate(prefab, ContentTransform, false);
            prefab.SetActive(prefabActive);
            LoopListViewItem2 item = go.GetComponent<LoopListViewItem2>();
            if (item == null)
            {
                item = go.AddComponent<LoopListViewItem2>();
            }
            item.ItemPrefabName = itemPrefabName;
            item.ParentListView = this;
            go.SetActive(true);
            return item;
        }

        /// <summary>Changes the item count: items past the new count go, missing ones are made.</summary>
        public void SetListItemCount(int itemCount, bool resetPos = true)
        {
            mItemTotalCount = itemCount;
            for (int i = mItemList.Count - 1; i >= 0; i--)
            {
                if (mItemList[i].ItemIndex >= itemCount)
                {
                    Recycle(mItemList[i]);
                    mItemList.RemoveAt(i);
                }
            }
            FillFrom(mItemList.Count);
            if (resetPos)
            {
                MovePanelToItemIndex(0, 0);
            }
        }

        /// <summary>Asks the callback again for every shown item.</summary>
        public void RefreshAllShownItem()
        {
            RecycleAllItems();
            FillFrom(0);
        }

        public LoopListViewItem2 GetShownItemByItemIndex(int itemIndex)
        {
            foreach (LoopListViewItem2 item in mItemList)
            {
                if (item.ItemIndex == itemIndex)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>Scrolls so the item is at the top (offset is in pixels and is not laid out here).</summary>
        public void MovePanelToItemIndex(int itemIndex, float offset)
        {
            if (ScrollRect == null || mItemTotalCount <= 1)
            {
                return;
            }
            int index = Mathf.Clamp(itemIndex, 0, mItemTotalCount - 1);
            float pos = 1f - (float)index / (mItemTotalCount - 1);
            if (ScrollRect.vertical)
            {
                ScrollRect.verticalNormalizedPosition = pos;
            }
            else
            {
                ScrollRect.horizontalNormalizedPosition = 1f - pos;
            }
        }

        /// <summary>Tells the list an item changed size; positions are not laid out here, so nothing moves.</summary>
        public void OnItemSizeChanged(int itemIndex)
        {
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (mEncyOnBeginDrag != null && !mEncyOnBeginDrag(eventData))
            {
                return;
            }
            if (mOnBeginDragAction != null)
            {
                mOnBeginDragAction();
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (mEncyOnDrag != null && !mEncyOnDrag(eventData))
            {
                return;
            }
            if (mOnDragingAction != null)
            {
                mOnDragingAction();
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (mEncyOnEndDrag != null && !mEncyOnEndDrag(eventData))
            {
                return;
            }
            if (mOnEndDragAction != null)
            {
                mOnEndDragAction();
            }
        }

        private Transform ContentTransform
        {
            get
            {
                if (ScrollRect != null && ScrollRect.content != null)
                {
                    return ScrollRect.content;
                }
                return transform;
            }
        }

        private GameObject FindPrefab(string itemPrefabName)
        {
            foreach (ItemPrefabConfData data in mItemPrefabDataList)
            {
                if (data != null && data.mItemPrefab != null && data.mItemPrefab.name == itemPrefabName)
                {
                    return data.mItemPrefab;
                }
            }
            Transform child = ContentTransform.Find(itemPrefabName);
            if (child == null)
            {
                return null;
            }
            // A prefab kept in the content is a template only: it stays hidden.
            child.gameObject.SetActive(false);
            ItemPrefabConfData found = new ItemPrefabConfData();
            found.mItemPrefab = child.gameObject;
            mItemPrefabDataList.Add(found);
            return child.gameObject;
        }

        /// <summary>Makes the items from index start up to the count, stopping at the first null.</summary>
        private void FillFrom(int start)
        {
            if (mOnGetItemByIndex == null)
            {
                return;
            }
            for (int i = start; i < mItemTotalCount; i++)
            {
                LoopListViewItem2 item = mOnGetItemByIndex(this, i);
                if (item == null)
                {
                    break;
                }
                item.ItemIndex = i;
                item.ParentListView = this;
                mItemList.Add(item);
            }
        }

        private void RecycleAllItems()
        {
            foreach (LoopListViewItem2 item in mItemList)
            {
                Recycle(item);
            }
            mItemList.Clear();
        }

        private void Recycle(LoopListViewItem2 item)
        {
            if (item == null)
            {
                return;
            }
            item.gameObject.SetActive(false);
            List<LoopListViewItem2> pool;
            if (!mItemPool.TryGetValue(item.ItemPrefabName ?? "", out pool))
            {
                pool = new List<LoopListViewItem2>();
                mItemPool[item.ItemPrefabName ?? ""] = pool;
            }
            pool.Add(item);
        }
    }
}
