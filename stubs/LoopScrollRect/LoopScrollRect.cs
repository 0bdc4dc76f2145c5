// Stand-in for the LoopScrollRect widget (qiankanglai/LoopScrollRect): the base class of the vendored LoopVertical/HorizontalScrollRect and its SG object pool; every cell is made at once, no scrolling geometry is computed.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A scroll view of totalCount cells. Cells are copies of prefabSource's prefab under
    /// content, filled by dataSource.ProvideData(cell, index); cells itemTypeStart up to
    /// itemTypeEnd (exclusive) are shown, in order. RefillCells makes all of them; the
    /// subclasses' UpdateItems adds and removes them at either end.
    /// </summary>
    public abstract class LoopScrollRect : UIBehaviour
    {
        public LoopScrollPrefabSource prefabSource = new LoopScrollPrefabSource();

        public int totalCount;

        [System.NonSerialized]
        public LoopScrollDataSource dataSource = LoopScrollSendIndexSource.Instance;

        /// <summary>How far content may reach past the view before cells there are removed.</summary>
        public float threshold = 100;

        /// <summary>+1 or -1: the sign of the scroll axis, set by the subclass.</summary>
        protected int directionSign = 0;

        /// <summary>The content's grid, if it has one; read with contentSpacing.</summary>
        protected GridLayoutGroup m_GridLayout = null;

        protected int itemTypeStart = 0;
        protected int itemTypeEnd = 0;

        [SerializeField]
        private RectTransform m_Content;

        private float m_ContentSpacing = -1;
        private float m_VerticalNormalizedPosition = 1f;

        protected abstract float GetSize(RectTransform item);

        protected abstract float GetDimension(Vector2 vector);

        protected abstract Vector2 GetVector(float value);

        protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

        /// <summary>The object the cells are made under (a child "Content" is made if none was set).</summary>
        public RectTransform content
        {
            get
            {
                if (m_Content == null)
                {
                    GameObject go = new GameObject("Content", typeof(RectTransform));
                    go.transform.SetParent(transform, false);
                    m_Content = go.GetComponent<RectTransform>();
                }
                return m_Content;
            }
            set { m_Content = value; }
        }

        /// <summary>Spacing of the content's layout along the scroll axis (0 without a layout).</summary>
        protected float contentSpacing
        {
            get
            {
                if (m_ContentSpacing >= 0)
                {
                    return m_ContentSpacing;
                }
                m_ContentSpacing = 0;
                if (content != null)
                {
                    HorizontalOrVerticalLayoutGroup layout = content.GetComponent<HorizontalOrVerticalLayoutGroup>();
                    if (layout != null)
                    {
                        m_ContentSpacing = layout.spacing;
                    }
                    m_GridLayout = content.GetComponent<GridLayoutGroup>();
                    if (m_GridLayout != null)
                    {
                        m_ContentSpacing = Mathf.Abs(GetDimension(m_GridLayout.spacing));
                    }
                }
                return m_ContentSpacing;
            }
        }

        /// <summary>Cells per row (or column) of a grid with a fixed count; 1 otherwise.</summary>
        protected int contentConstraintCount
        {
            get
            {
                if (content != null)
                {
                    GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
                    if (layout != null && layout.constraint != GridLayoutGroup.Constraint.Flexible && layout.constraintCount > 0)
                    {
                        return layout.constraintCount;
                    }
                }
                return 1;
            }
        }

        /// <summary>1 at the top, 0 at the bottom; kept as set, since no geometry is computed.</summary>
        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            set { m_VerticalNormalizedPosition = Mathf.Clamp01(value); }
        }

        /// <summary>Returns every cell to the pool and empties the list (totalCount 0).</summary>
        public void ClearCells()
        {
            itemTypeStart = 0;
            itemTypeEnd = 0;
            totalCount = 0;
            for (int i = content.childCount - 1; i >= 0; i--)
            {
                prefabSource.ReturnObject(content.GetChild(i));
            }
        }

        /// <summary>Fills the cells again with the data of their indexes; cells past totalCount go, missing ones are made.</summary>
        public void RefreshCells()
        {
            itemTypeEnd = itemTypeStart;
            for (int i = 0; i < content.childCount; i++)
            {
                if (itemTypeEnd < totalCount)
                {
                    dataSource.ProvideData(content.GetChild(i), itemTypeEnd);
                    itemTypeEnd++;
                }
                else
                {
                    prefabSource.ReturnObject(content.GetChild(i));
                    i--;
                }
            }
            FillToEnd();
        }

        /// <summary>Makes the cells anew, from index offset to the last.</summary>
        public void RefillCells(int offset = 0)
        {
            itemTypeStart = offset < 0 ? 0 : offset;
            itemTypeEnd = itemTypeStart;
            for (int i = content.childCount - 1; i >= 0; i--)
            {
                prefabSource.ReturnObject(content.GetChild(i));
            }
            m_VerticalNormalizedPosition = 1f;
            FillToEnd();
        }

        /// <summary>Adds a cell (a grid row) after the last one; returns its size, 0 if none was added.</summary>
        protected float NewItemAtEnd()
        {
            if (itemTypeEnd >= totalCount)
            {
                return 0;
            }
            float size = 0;
            int count = contentConstraintCount;
            for (int i = 0; i < count && itemTypeEnd < totalCount; i++)
            {
                RectTransform newItem = InstantiateNextItem(itemTypeEnd);
                if (newItem == null)
                {
                    break;
                }
                size = Mathf.Max(GetSize(newItem), size);
                itemTypeEnd++;
            }
            return size;
        }

        /// <summary>Removes the last cell (grid row); returns its size, 0 if none was removed.</summary>
        protected float DeleteItemAtEnd()
        {
            if (itemTypeEnd <= itemTypeStart || content.childCount == 0)
            {
                return 0;
            }
            float size = 0;
            int count = contentConstraintCount;
            for (int i = 0; i < count && itemTypeEnd > itemTypeStart && content.childCount > 0; i++)
            {
                RectTransform oldItem = content.GetChild(content.childCount - 1) as RectTransform;
                size = Mathf.Max(GetSize(oldItem), size);
                prefabSource.ReturnObject(oldItem);
                itemTypeEnd--;
                if (itemTypeEnd % count == 0)
                {
                    break;
                }
            }
            return size;
        }

        /// <summary>Adds a cell (a grid row) before the first one; returns its size, 0 if none was added.</summary>
        protected float NewItemAtStart()
        {
            if (itemTypeStart <= 0)
            {
                return 0;
            }
            float size = 0;
            int count = contentConstraintCount;
            for (int i = 0; i < count && itemTypeStart > 0; i++)
            {
                RectTransform newItem = InstantiateNextItem(itemTypeStart - 1);
                if (newItem == null)
                {
                    break;
                }
                itemTypeStart--;
                newItem.SetAsFirstSibling();
                size = Mathf.Max(GetSize(newItem), size);
            }
            return size;
        }

        /// <summary>Removes the first cell (grid row); returns its size, 0 if none was removed.</summary>
        protected float DeleteItemAtStart()
        {
            if (itemTypeStart >= itemTypeEnd || content.childCount == 0)
            {
                return 0;
            }
            float size = 0;
            int count = contentConstraintCount;
            for (int i = 0; i < count && itemTypeStart < itemTypeEnd && content.childCount > 0; i++)
            {
                RectTransform oldItem = content.GetChild(0) as RectTransform;
                size = Mathf.Max(GetSize(oldItem), size);
                prefabSource.ReturnObject(oldItem);
                itemTypeStart++;
            }
            return size;
        }

        private void FillToEnd()
        {
            while (itemTypeEnd < totalCount)
            {
                int before = itemTypeEnd;
                NewItemAtEnd();
                if (itemTypeEnd == before)
                {
                    break;
                }
            }
        }

        private RectTransform InstantiateNextItem(int itemIdx)
        {
            GameObject go = prefabSource.GetObject();
            if (go == null)
            {
                return null;
            }
            RectTransform nextItem = go.GetComponent<RectTransform>();
            if (nextItem == null)
            {
                return null;
            }
            nextItem.SetParent(content, false);
            nextItem.gameObject.SetActive(true);
            dataSource.ProvideData(nextItem, itemIdx);
            return nextItem;
        }
    }
}
