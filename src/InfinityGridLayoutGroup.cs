/*
 * Drives a vertical price picker built from a fixed set of Art_ScrollPriceItem objects that are
 * repositioned as the content scrolls, so a few items stand in for every price. Scroll movement
 * becomes a fractional centre value. Each item's position and draw order are read from curves at
 * that value plus the item's own offset. Shortly after scrolling stops, the content tweens so the
 * nearest item lines up. Init must run before any scroll callback because it sets rectTransform
 * and startPosition, and drags are reported through delegates on Art_ScrollRectView.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using System;

public class InfinityGridLayoutGroup : MonoBehaviour
{
    [SerializeField] private Art_ScrollPriceItem[] scrollPriceItems = null;
    [SerializeField] private AnimationCurve positionCurve = null;
    [SerializeField] private AnimationCurve siblingCurve = null;

    private const float ITEM_HEIGHT = 90f;
    /// <summary>
    /// One full cycle of the curves spans four item heights, 360 units.
    /// </summary>
    private const float TotalScrollPriceHeight = ITEM_HEIGHT * 4;

    private float SCROLL_VIEW_HEIGHT = 1000f;

    private RectTransform rectTransform;
    public Art_ScrollRectView scrollRect;

    /// <summary>
    /// Fractional scroll position in curve units, where 0.25 equals one item height.
    /// </summary>
    private float curCenterValue;
    private List<Art_ScrollPriceItem> listSortedItems = new List<Art_ScrollPriceItem>();
    private float dFactor = 0.25f;

    private bool hasInit = false;
    private Vector2 startPosition;
    private int maxPrice = 0;

    private bool isDraging = false;
    private bool isCorrecting = false;

    /// <summary>
    /// The first call wires the scroll callbacks and numbers the items; later calls only resize,
    /// and they return early when maxPrice is unchanged.
    /// </summary>
    public void Init(int maxPrice)
    {
        if (!hasInit)
        {
            scrollRect.onValueChanged.AddListener(data =>
            {
                ScrollCallback(data);
            });

            scrollRect.eventOnBeginDrag = OnBeginDrag;
            scrollRect.eventOnEndDrag = OnEndDrag;

            // Calculate Scroll Price Items
            foreach (var item in scrollPriceItems)
            {
                listSortedItems.Add(item);
            }

            for (int index = 0; index < listSortedItems.Count; index++)
            {
                var item = listSortedItems[index];
                // Offsets step down by 0.25 per item, so four items get 0.75, 0.5, 0.25 and 0.
                item.CenterOffSet = dFactor * (listSortedItems.Count - index - 1);
                item.IndexInAll = index;
                item.SetTextNum(index);
            }

            hasInit = true;
        }
        else
        {
            if (this.maxPrice == maxPrice)
            {
                return;
            }
        }

        this.maxPrice = maxPrice;

        // Leaves room for every price plus two spare rows; maxPrice 10 gives a height of 1080 and
        // a start y of 945.
        SCROLL_VIEW_HEIGHT = (maxPrice + 2) * ITEM_HEIGHT;

        rectTransform = GetComponent<RectTransform>();
        Vector2 tmp = rectTransform.anchoredPosition;
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, SCROLL_VIEW_HEIGHT);
        startPosition = rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, SCROLL_VIEW_HEIGHT - 135f);

        curCenterValue = 0f;
        UpdateEnhanceScrollView();
    }

    void ScrollCallback(Vector2 data)
    {
        // This is movement since the last update, not since Init, because UpdateChildren moves
        // startPosition forward.
        float deltaY = rectTransform.anchoredPosition.y - startPosition.y;

        if (!isCorrecting)
        {
            // Moves of one unit or less stop inertia. Larger ones update the items and push the
            // snap back by 0.1 seconds, so the snap runs only once scrolling pauses.
            if (Math.Abs(deltaY) > 1f)
            {
                CancelInvoke("OnScrollFinish");

                UpdateChildren();

                Invoke("OnScrollFinish", 0.1f);
            }
            else
            {
                scrollRect.StopMovement();
            }
        }
        else
        {
            // During the snap tween the items keep following the content, but no new snap is
            // scheduled.
            UpdateChildren();
        }
    }

    /// <summary>
    /// Snaps only when not dragging. With a height of 1080 and nearest price 3, targetY is 990 -
    /// 180 - 45 = 765, and the content tweens to 720 over 0.5 seconds.
    /// </summary>
    void OnScrollFinish()
    {
        if (!isDraging)
        {
            isCorrecting = true;

            Art_ScrollPriceItem item = GetCurrentItem();
            int curPrice = item.mNum;
            if (curPrice > maxPrice)
            {
                curPrice = maxPrice + 1;
            }
            // There is 45 offset in each item
            float targetY = (SCROLL_VIEW_HEIGHT - ITEM_HEIGHT) - (curPrice - 1) * ITEM_HEIGHT - 45f;
            transform.DOLocalMoveY(targetY - 45f, 0.5f).OnComplete(() =>
            {
                isCorrecting = false;
                scrollRect.StopMovement();
            });
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDraging = true;
        // A new drag cancels any snap tween in progress and clears the correcting flag, so scroll
        // callbacks debounce again.
        transform.DOKill(false);
        isCorrecting = false;
        scrollRect.StopMovement();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDraging = false;
        Invoke("OnScrollFinish", 0.1f);
    }

    void UpdateChildren()
    {
        Vector2 curPosition = rectTransform.anchoredPosition;
        float deltaY = curPosition.y - startPosition.y;

        // Upward content movement lowers the centre value: 90 units up gives -0.25, one item step.
        curCenterValue += -deltaY / TotalScrollPriceHeight;

        UpdateEnhanceScrollView();

        startPosition = curPosition;
    }

    public void UpdateEnhanceScrollView()
    {
        for (int index = 0; index < listSortedItems.Count; index++)
        {
            var item = listSortedItems[index];
            float posValue = GetYPosValue(curCenterValue, item.CenterOffSet);
            float siblingValue = GetSiblingValue(curCenterValue + item.CenterOffSet);
            item.UpdateScrollViewItems(posValue, siblingValue, listSortedItems.Count, curCenterValue, maxPrice);
        }
    }

    float GetYPosValue(float centerValue, float offset)
    {
        // The integer part is added back as whole cycles of 360 units, so the curve sets the
        // placement inside a cycle and the floor carries it across cycles.
        float result = (positionCurve.Evaluate(centerValue + offset) + Mathf.FloorToInt(centerValue + offset)) * TotalScrollPriceHeight;
        return result;
    }

    float GetSiblingValue(float curValue)
    {
        float result = siblingCurve.Evaluate(curValue);
        return result;
    }

    /// <summary>
    /// Picks the item whose point 45 units below its pivot is vertically closest to the scroll
    /// rect's origin; if no item is within 1000 units, the first item is returned.
    /// </summary>
    Art_ScrollPriceItem GetCurrentItem()
    {
        int index = 0;
        float minDistance = 1000f;

        Vector3 pivotPoint = scrollRect.transform.TransformPoint(Vector3.zero);

        for (int i = 0; i < listSortedItems.Count; i++)
        {
            var item = listSortedItems[i];
            Vector3 curPoint = item.transform.TransformPoint(new Vector3(0, -45, 0f));
            if (minDistance > Math.Abs(pivotPoint.y - curPoint.y))
            {
                minDistance = Math.Abs(pivotPoint.y - curPoint.y);
                index = i;
            }
        }

        return listSortedItems[index];
    }

    public int GetCurrentPrice()
    {
        // The price is the item's number minus one.
        return GetCurrentItem().GetNum() - 1;
    }

    /// <summary>
    /// Jumps straight to a price without tweening; a height of 1080 and price 1 give y 900, and
    /// UpdateChildren then turns that jump into a centre change.
    /// </summary>
    public void SetCurrentPrice(int price)
    {
        float targetY = (SCROLL_VIEW_HEIGHT - 135f) - (price - 1) * ITEM_HEIGHT - 45f;
        Vector2 anchorPos = new Vector2(rectTransform.anchoredPosition.x, targetY);
        rectTransform.anchoredPosition = anchorPos;
        UpdateChildren();
    }
}
