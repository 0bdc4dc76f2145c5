/*
 * Fills the info-page carousel with the adverts held in the user data. ShowAds sorts the adverts
 * by slot and renumbers the slots 1, 2, 3 and so on. It collects the EnhanceItem children once,
 * spaces them along the curve by dFactor and puts the start item at the centre. InitItems then
 * gives each item an advert counted from the centre, wrapping round the list. Start calls ShowAds,
 * and each later call rebuilds m_list from the current adverts.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carousel of the adverts on the info page. Items are reused: when the centre moves, the items
/// at both ends are given the adverts next to the new centre.
/// </summary>
public class AdsScrollView : EnhanceScrollView
{
    /// <summary>
    /// Overrides the base Start, so ShowAds is the only thing that runs here.
    /// </summary>
    protected override void Start()
    {
        // 列表项创建时广告可能已经返回
        ShowAds();
    }

    public override void ShowAds()
    {
        List<AdItemData> adList = NetManager.Instance().userData.adList;
        // Returning leaves the items as they are; InitItems would divide by zero on an empty list.
        if (adList.Count == 0)
        {
            return;
        }

        // 按广告栏位排序，栏位从1开始连续编号，换项时按栏位查找
        List<AdItemData> sortedAds = new List<AdItemData>(adList);
        // Sorting a copy keeps the order of userData.adList, but the adOrder values written below
        // change the shared advert objects.
        sortedAds.Sort((a, b) => a.adOrder.CompareTo(b.adOrder));
        m_list = new List<ListData>();
        for (int i = 0; i < sortedAds.Count; i++)
        {
            // Slots become 1..n with no gaps, e.g. orders 3, 7, 9 become 1, 2, 3; List.Sort does
            // not keep the order of equal slots.
            sortedAds[i].adOrder = i + 1;
            m_list.Add(sortedAds[i]);
        }

        // Children are collected only on the first call; later calls reuse the same items.
        if (listEnhanceItems.Count == 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                EnhanceItem item = transform.GetChild(i).GetComponent<EnhanceItem>();
                if (item != null)
                {
                    listEnhanceItems.Add(item);
                }
            }
        }

        int itemCount = listEnhanceItems.Count;
        if (itemCount == 0)
        {
            return;
        }

        canChangeItem = true;
        // dFactor is each item's share of the curve rounded to two places: 5 items give 0.2, 3
        // items give 0.33.
        dFactor = Mathf.RoundToInt((1 / (float)itemCount) * 100) * 0.01f;

        // The centre is the middle item, or the left of the two middles for an even count: 5 items
        // give 2, 4 give 1.
        mCenterIndex = itemCount / 2;
        if (itemCount % 2 == 0)
            mCenterIndex = (itemCount / 2) - 1;

        InitItems(m_list);

        int tempCenterIndex = 0;
        // Walks down from the last item, so with 5 items, dFactor 0.2 and centre 2, item 4 gets
        // offset 0.4, item 2 gets 0 and item 0 gets -0.4.
        for (int i = itemCount - 1; i >= 0; i--)
        {
            listEnhanceItems[i].CurveOffSetIndex = i;
            listEnhanceItems[i].CenterOffSet = dFactor * (mCenterIndex - tempCenterIndex);
            listEnhanceItems[i].SetSelectState(false);
            GameObject go = listEnhanceItems[i].gameObject;
            if (this.inputType == InputSystemType.UGUIInput)
            {
                // Drag handlers are wired only for UGUI input, and items without UDragEnhanceView
                // are skipped.
                UDragEnhanceView dragListener = go.GetComponent<UDragEnhanceView>();
                if (dragListener != null)
                    dragListener.SetScrollView(this);
            }
            tempCenterIndex++;
        }

        // An out-of-range start index falls back to the centre item.
        if (startCenterIndex < 0 || startCenterIndex >= itemCount)
        {
            startCenterIndex = mCenterIndex;
        }

        listSortedItems = new List<EnhanceItem>(listEnhanceItems.ToArray());
        totalHorizontalWidth = cellWidth * itemCount;
        curCenterItem = listEnhanceItems[startCenterIndex];
        // The scroll value puts the start item at 0.5; for the centre item, whose offset is 0, the
        // value is 0.5.
        curHorizontalValue = 0.5f - curCenterItem.CenterOffSet;

        LerpTweenToTarget(0, this.curHorizontalValue, false, true);
        EnableDrag(true);
    }

    /// <summary>
    /// 中间一项显示第一个广告，两边依次显示前后的广告（首尾相接）
    /// </summary>
    protected override void InitItems(List<ListData> m_list)
    {
        int count = m_list.Count;
        for (int i = 0; i < listEnhanceItems.Count; i++)
        {
            // The double modulo keeps the index non-negative left of the centre: with 5 items,
            // centre 2 and 3 adverts, items 0 to 4 get adverts 1, 2, 0, 1, 2.
            int dataIndex = ((i - mCenterIndex) % count + count) % count;
            InitItem(listEnhanceItems[i], m_list[dataIndex], 1, i < mCenterIndex);
        }
    }

    protected override void InitItem(EnhanceItem item, ListData data, int middleAdOrder, bool isFirstItem)
    {
        item.m_data = data;
        // Throws InvalidCastException for data that is not AdItemData; ShowAds only adds
        // AdItemData.
        AdItemData adData = (AdItemData)data;
        RectangleImage image = item.GetComponent<RectangleImage>();
        AsyncImageDownload async = item.GetComponent<AsyncImageDownload>();
        // The downloader is added on first use and reused on later calls.
        if (async == null)
        {
            async = item.gameObject.AddComponent<AsyncImageDownload>();
        }
        async.SetAsyncRectangleImage(adData.adImageUrl, image);
    }
}
