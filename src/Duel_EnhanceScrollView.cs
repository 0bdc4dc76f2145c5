/*
 * Runs a looping card carousel: Init builds up to five item objects from the card id array and
 * gives each a slot offset, and a single horizontal value, added to each offset, drives the
 * position, scale and depth curves. Dragging changes that value at once. A drag end or an item
 * click moves it toward a target, and Update eases it there over lerpDuration. With five or more
 * cards, items that jump across the carousel are given new card indices. With two or four cards
 * their offsets are cycled instead. At the end of each move the centre item is highlighted and
 * SelectItemEvent gets its card index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Duel_EnhanceScrollView : MonoBehaviour
{
    /// <summary>
    /// Evaluated at value plus offset, so by default the item at 0.5 gets depth 1 and items at 0 or
    /// 1 get 0. The item uses depth only to order siblings.
    /// </summary>
    public AnimationCurve depthCurve = new AnimationCurve(
            new Keyframe(0, 0),
            new Keyframe(0.5f, 1),
            new Keyframe(1, 0)
        );

    public AnimationCurve scaleCurve;
    public AnimationCurve positionCurve;

    /// <summary>
    /// Multiplied by maxCellCount in Init to give totalHorizontalWidth, which scales every
    /// positionCurve result into a local x.
    /// </summary>
    public float cellWidth = 10;
    /// <summary>
    /// 可见的最大元素数
    /// </summary>
    private int maxCellCount = 5;

    public delegate void SelectItemEventHandler(int index);
    public event SelectItemEventHandler SelectItemEvent;

    [Tooltip("The Start center index")]
    public int startCenterIndex = 0;
    public float lerpDuration = 0.2f;

    private float totalHorizontalWidth = 0;
    private float yFixedPositionValue = 0;
    private float mCurrentDuration = 0;
    public bool enableLerpTween = true;
    private bool canChangeItem = true;
    private int mCenterIndex = 0;

    /// <summary>
    /// Spacing between neighbouring slot offsets, set in Init to 1 divided by the visible slot
    /// count, e.g. 0.2 for five slots.
    /// </summary>
    private float dFactor = 0.2f;
    private float originHorizontalValue = 0.1f;
    /// <summary>
    /// Current horizontal value during drags, and the tween target while a tween runs.
    /// originHorizontalValue holds the tween start.
    /// </summary>
    public float curHorizontalValue = 0.5f;

    /// <summary>
    /// 实际滑动中心item对象
    /// </summary>
    private Duel_EnhanceItem curCenterItem;
    private Duel_EnhanceItem preCenterItem;
    private List<Duel_EnhanceItem> listVisibleSortedItems = new List<Duel_EnhanceItem>();
    private bool canDrag = true;
    private bool isDraging = false;
    public float factor = 0.001f;
    int[] cardIDs;

    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one GetInstance returns.
    /// </summary>
    private static Duel_EnhanceScrollView instance;
    public static Duel_EnhanceScrollView GetInstance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The id array is stored before the empty check, so a null or empty call still replaces it but
    /// builds nothing. Each call adds freshly instantiated items to a cleared list, and the list's
    /// old items are not destroyed here.
    /// </summary>
    public void Init(int[] cardIDs)
    {
        this.cardIDs = cardIDs;
        if (cardIDs == null || cardIDs.Length <= 0)
            return;

        if (cardIDs != null)
        {
            listVisibleSortedItems.Clear();
            // Only five items are ever built. Fewer than five cards means one item per card, and
            // dragging is switched off.
            int itemCount = 5;
            if (cardIDs.Length < 5)
            {
                itemCount = cardIDs.Length;
                canDrag = false;
            }
            else
            {
                canDrag = true;
            }
            for (int i = 0; i < itemCount; i++)
            {
                GameObject go = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_SeeEraCardItem);
                go.transform.SetParent(transform);

                Duel_EnhanceItem item = go.GetComponent<Duel_EnhanceItem>();
                item.GetComponent<Image>().sprite = GetEraCardImage(cardIDs[i]);
                listVisibleSortedItems.Add(item);
            }
        }

        canChangeItem = true;
        // Four items still use five slots, while two or three items use three slots and one item
        // uses one.
        int visibleSortCount = maxCellCount;
        if (listVisibleSortedItems.Count > 3)
        {
            visibleSortCount = maxCellCount;
        }
        else if (listVisibleSortedItems.Count <= 3 && listVisibleSortedItems.Count > 1)
        {
            visibleSortCount = 3;
        }
        else if (listVisibleSortedItems.Count <= 1)
        {
            visibleSortCount = listVisibleSortedItems.Count;
        }

        // For five slots the centre is 2 and for three it is 1. The even-count branch picks the
        // lower middle slot.
        mCenterIndex = visibleSortCount / 2;
        // Eliminate the index.zero a second center value
        if (visibleSortCount % 2 == 0)
        {
            mCenterIndex = visibleSortCount / 2 - 1;
        }

        // The spacing is rounded to four decimals: five slots give 0.2, three give 0.3333 and one
        // gives 1.
        dFactor = Mathf.RoundToInt(1.0f / visibleSortCount * 10000) * 0.0001f;

        // startIndex is the number of items placed left of the card at index 0, so card 0 lands in
        // the centre slot. For seven cards allIndex begins 5, 6, 0, 1, 2.
        int startIndex = 2;
        if (listVisibleSortedItems.Count == 3 || listVisibleSortedItems.Count == 2)
        {
            startIndex = 1;
        }
        else if (listVisibleSortedItems.Count == 1)
        {
            startIndex = 0;
        }

        int[] allIndex = new int[cardIDs.Length];
        for (int i = 0; i < cardIDs.Length; i++)
        {
            if (i < startIndex)
            {
                allIndex[i] = cardIDs.Length - startIndex + i;
            }
            else
            {
                allIndex[i] = i - startIndex;
            }
        }

        int sortindex = 0;
        for (int i = 0; i < listVisibleSortedItems.Count; i++)
        {
            listVisibleSortedItems[i].IndexInAll = allIndex[i];
            // With five items and spacing 0.2 the offsets are -0.4, -0.2, 0, 0.2, 0.4. Two items
            // get -0.3333 and 0.
            listVisibleSortedItems[i].CenterOffSet = dFactor * (sortindex - mCenterIndex);
            listVisibleSortedItems[i].SetSelectState(false);

            GameObject go = listVisibleSortedItems[i].gameObject;
            Duel_UDragEnhanceView view = go.GetComponent<Duel_UDragEnhanceView>();
            if (view != null)
            {
                view.SetScrollView(this);
            }
            sortindex++;
        }

        totalHorizontalWidth = cellWidth * maxCellCount;
        curCenterItem = listVisibleSortedItems[mCenterIndex];
        // Shifts the value so the centre item sits at curve time 0.5, e.g. 0.5 - 0 = 0.5 for five
        // items.
        originHorizontalValue = curHorizontalValue = 0.5f - curCenterItem.CenterOffSet;

        DisableLerpTween();

        for (int i = 0; i < listVisibleSortedItems.Count; i++)
        {
            Duel_EnhanceItem eItem = listVisibleSortedItems[i];
            // Replaces the sprite set at instantiation, because IndexInAll is known only after the
            // allIndex mapping.
            listVisibleSortedItems[i].GetComponent<Image>().sprite = GetEraCardImage(cardIDs[eItem.IndexInAll]);

            float posValue = GetXPosValue(curHorizontalValue, eItem.CenterOffSet);
            float scaleValue = GetScaleValue(curHorizontalValue, eItem.CenterOffSet);
            float depthValue = GetDepthValue(curHorizontalValue + eItem.CenterOffSet);

            eItem.UpdateScrollViewItems(posValue, depthValue, listVisibleSortedItems.Count, yFixedPositionValue, scaleValue);
        }
        // Highlights the centre item and raises SelectItemEvent for the starting card.
        OnTweenOver();
    }

    void Start()
    {
    }

    /// <summary>
    /// Lerp滑动到目标index位置
    /// </summary>
    /// <param name="originValue">滑动开始位置</param>
    /// <param name="targetValue">滑动目标位置</param>
    void LerpTweenToTarget(float originValue, float targetValue, bool needTween = false, bool toLeft = true)
    {
        // With no tween, the view is placed at the target straight away and the items are
        // re-sorted by x. curHorizontalValue is not changed here, so callers must set it first, as
        // the drag handler does.
        if (!needTween)
        {
            originHorizontalValue = targetValue;
            UpdateEnhanceScrollView(targetValue, toLeft);
            OnTweenOver();
            SortEnhanceItem();
        }
        else
        {
            originHorizontalValue = originValue;
            curHorizontalValue = targetValue;

            mCurrentDuration = 0f;
        }
        // Update runs a tween only while this flag is true. The toLeft argument is used only by
        // the immediate path, because the tween works out its own direction.
        enableLerpTween = needTween;
    }

    public void DisableLerpTween()
    {
        enableLerpTween = false;
    }

    /// <summary>
    /// fValue is the horizontal value to show. toLeft tells which way it moved, so the code can
    /// spot items whose new x is on the wrong side of their current x.
    /// </summary>
    public void UpdateEnhanceScrollView(float fValue, bool toLeft)
    {
        if (listVisibleSortedItems.Count >= 5)
        {
            for (int i = 0; i < listVisibleSortedItems.Count; i++)
            {
                Duel_EnhanceItem eItem = listVisibleSortedItems[i];
                float curPosition = eItem.transform.localPosition.x;
                float originPositionValue = positionCurve.Evaluate(fValue + eItem.CenterOffSet) * totalHorizontalWidth;

                if (toLeft)
                {
                    // When moving left, a new x greater than the current one is taken as the item
                    // jumping from the left end to the right end.
                    if (originPositionValue > curPosition)
                    {
                        int tempIndex = 0;
                        int tempIndexInAll = 0;
                        if (eItem.IndexInAll + maxCellCount - 1 >= cardIDs.Length)
                        {
                            // Together with the next step this gives IndexInAll plus 5, wrapped to
                            // the card count. With seven cards, index 5 goes to 9 % 7 = 2, then to
                            // 3.
                            tempIndexInAll = (eItem.IndexInAll + maxCellCount - 1) % cardIDs.Length;
                        }
                        else
                        {
                            tempIndexInAll = eItem.IndexInAll + maxCellCount - 1;
                        }

                        if (tempIndexInAll == cardIDs.Length - 1)
                        {
                            tempIndex = 0;
                        }
                        else
                        {
                            tempIndex = tempIndexInAll + 1;
                        }
                        listVisibleSortedItems[i].IndexInAll = tempIndex;
                        listVisibleSortedItems[i].GetComponent<Image>().sprite = GetEraCardImage(cardIDs[tempIndex]);
                    }
                }
                else
                {
                    // Mirror case: moving right, an item whose new x is smaller is taken as
                    // jumping to the left end.
                    if (originPositionValue < curPosition)
                    {
                        int tempIndex = 0;
                        int tempIndexInAll = 0;
                        // Together with the next step this gives IndexInAll minus 5, wrapped. With
                        // seven cards, index 1 goes to -3 + 7 = 4, then to 3.
                        if (eItem.IndexInAll - maxCellCount + 1 >= 0)
                        {
                            tempIndexInAll = eItem.IndexInAll - maxCellCount + 1;
                        }
                        else
                        {
                            tempIndexInAll = eItem.IndexInAll - maxCellCount + 1 + cardIDs.Length;
                        }
                        if (tempIndexInAll == 0)
                        {
                            tempIndex = cardIDs.Length - 1;
                        }
                        else
                        {
                            tempIndex = tempIndexInAll - 1;
                        }
                        listVisibleSortedItems[i].IndexInAll = tempIndex;
                        listVisibleSortedItems[i].GetComponent<Image>().sprite = GetEraCardImage(cardIDs[tempIndex]);
                    }
                }
            }
        }
        else if (listVisibleSortedItems.Count == 4)
        {
            for (int i = 0; i < listVisibleSortedItems.Count; i++)
            {
                Duel_EnhanceItem eItem = listVisibleSortedItems[i];
                float curPosition = eItem.transform.localPosition.x;
                float originPositionValue = positionCurve.Evaluate(fValue + eItem.CenterOffSet) * totalHorizontalWidth;

                if (toLeft)
                {
                    if (originPositionValue > curPosition)
                    {
                        float value = eItem.CenterOffSet;
                        // Four items share five slots, so a jumped item steps its offset down by
                        // 0.2, and -0.4 wraps round to 0.4.
                        eItem.CenterOffSet = (Mathf.Abs(value + 0.4f) < 0.1f) ? 0.4f : (value - 0.2f);
                    }
                }
                else
                {
                    if (originPositionValue < curPosition)
                    {
                        float value = eItem.CenterOffSet;
                        eItem.CenterOffSet = (Mathf.Abs(value - 0.4f) < 0.1f) ? (-0.4f) : (value + 0.2f);
                    }
                }
            }
        }
        else if (listVisibleSortedItems.Count == 2)
        {
            for (int i = 0; i < listVisibleSortedItems.Count; i++)
            {
                Duel_EnhanceItem eItem = listVisibleSortedItems[i];
                float curPosition = eItem.transform.localPosition.x;
                float originPositionValue = positionCurve.Evaluate(fValue + eItem.CenterOffSet) * totalHorizontalWidth;

                if (toLeft)
                {
                    if (originPositionValue > curPosition)
                    {
                        float value = eItem.CenterOffSet;
                        // Same stepping for two items using dFactor (0.3333): -dFactor wraps to
                        // +dFactor, and anything else drops by dFactor. With one or three items,
                        // offsets never change.
                        eItem.CenterOffSet = (Mathf.Abs(value + dFactor) < dFactor * 0.5f) ? dFactor : (value - dFactor);
                    }
                }
                else
                {
                    if (originPositionValue < curPosition)
                    {
                        float value = eItem.CenterOffSet;
                        eItem.CenterOffSet = (Mathf.Abs(value - dFactor) < dFactor * 0.5f) ? (-dFactor) : (value + dFactor);
                    }
                }
            }
        }

        // Places every item from fValue and its possibly changed offset. This always runs,
        // whatever the item count.
        for (int i = 0; i < listVisibleSortedItems.Count; i++)
        {
            Duel_EnhanceItem eItem = listVisibleSortedItems[i];
            float posValue = GetXPosValue(fValue, eItem.CenterOffSet);
            float scaleValue = GetScaleValue(fValue, eItem.CenterOffSet);
            float depthValue = GetDepthValue(fValue + eItem.CenterOffSet);

            eItem.UpdateScrollViewItems(posValue, depthValue, listVisibleSortedItems.Count, yFixedPositionValue, scaleValue);
        }
    }

    void Update()
    {
        if (enableLerpTween)
        {
            TweenViewToTarget();
        }
    }

    /// <summary>
    /// 渐变滑动
    /// </summary>
    private void TweenViewToTarget()
    {
        // Elapsed time is capped at lerpDuration, so t reaches exactly 1 and the last frame lands
        // on the target.
        mCurrentDuration += Time.deltaTime;

        if (mCurrentDuration > lerpDuration)
        {
            mCurrentDuration = lerpDuration;
        }
        float t = mCurrentDuration / lerpDuration;
        float value = Mathf.Lerp(originHorizontalValue, curHorizontalValue, t);

        // The direction is worked out from the tween's endpoints: a lower target counts as moving
        // left.
        UpdateEnhanceScrollView(value, curHorizontalValue < originHorizontalValue);

        if (mCurrentDuration >= lerpDuration)
        {
            // Item clicks are allowed again only after the tween finishes, which stops overlapping
            // tweens.
            canChangeItem = true;
            enableLerpTween = false;
            OnTweenOver();
        }
    }


    /// <summary>
    /// 滑动结束时回调
    /// </summary>
    private void OnTweenOver()
    {
        if (preCenterItem != null)
        {
            preCenterItem.SetSelectState(false);
        }
        if (curCenterItem != null)
        {
            curCenterItem.SetSelectState(true);
        }
        // Reports the centre item's card index, not its position in the visible list.
        if (SelectItemEvent != null)
            SelectItemEvent(curCenterItem.IndexInAll);
    }

    private float GetScaleValue(float sliderValue, float added)
    {
        float value = scaleCurve.Evaluate(sliderValue + added);
        return value;
    }

    private float GetXPosValue(float sliderValue, float added)
    {
        float value = positionCurve.Evaluate(sliderValue + added) * totalHorizontalWidth;
        return value;
    }

    private float GetDepthValue(float time)
    {
        float value = depthCurve.Evaluate(time);
        return value;
    }

    /// <summary>
    /// Sorts the items left to right first, so the RealIndex values are fresh. The result is the
    /// number of slots between the two items.
    /// </summary>
    private int GetMoveCurveFactorCount(Duel_EnhanceItem preCenterItem, Duel_EnhanceItem newCenterItem)
    {
        SortEnhanceItem();
        int x = Mathf.Abs(newCenterItem.RealIndex) - Mathf.Abs(preCenterItem.RealIndex);
        return Mathf.Abs(x);
    }

    public static int SortPosition(Duel_EnhanceItem a, Duel_EnhanceItem b)
    {
        return a.transform.localPosition.x.CompareTo(b.transform.localPosition.x);
    }

    private void SortEnhanceItem()
    {
        listVisibleSortedItems.Sort(SortPosition);
        for (int index = 0; index < listVisibleSortedItems.Count; index++)
        {
            listVisibleSortedItems[index].RealIndex = index;
        }
    }

    public void SetHorizontalTargetItemIndex(Duel_EnhanceItem selectItem)
    {
        if (!canChangeItem)
            return;
        if (curCenterItem == selectItem)
            return;
        // Locked until the tween finishes, so further clicks are ignored.
        canChangeItem = false;

        preCenterItem = curCenterItem;
        curCenterItem = selectItem;

        // Screen x of the centre slot. An item to its right means the carousel must move left.
        float centeroffset = positionCurve.Evaluate(0.5f) * totalHorizontalWidth;
        bool toLeft = false;
        if (selectItem.transform.localPosition.x > centeroffset)
        {
            toLeft = true;
        }

        int count = GetMoveCurveFactorCount(preCenterItem, selectItem);

        float addValue = 0;
        if (toLeft)
        {
            // Example: an item two slots to the right with spacing 0.2 gives addValue -0.4, so the
            // value tweens from 0.5 to 0.1.
            addValue = -dFactor * count;
        }
        else
        {
            addValue = dFactor * count;
        }

        float fromValue = curHorizontalValue;
        LerpTweenToTarget(fromValue, curHorizontalValue + addValue, true, addValue < 0);
    }

    public void OnDragEnhanceViewMove(Vector2 delta)
    {
        if (!canDrag)
            return;
        isDraging = true;
        if (Mathf.Abs(delta.x) > 0)
        {
            // factor converts pixels into curve time: a 100-pixel drag with factor 0.001 moves the
            // value by 0.1.
            curHorizontalValue += delta.x * factor;

            // Applied at once with no tween. The origin argument is ignored on this path.
            LerpTweenToTarget(0, curHorizontalValue, false, delta.x < 0);

            Duel_EnhanceItem topItem = GetClosestCenterItem();
            // Also reports the card nearest the centre, so listeners can follow the drag before it
            // ends.
            SelectItemEvent(topItem.IndexInAll);
        }
    }

    public void OnDragEnhanceViewEnd()
    {
        if (!canDrag)
            return;

        int index = 0;
        // The fractional part keeps its sign, e.g. 1.63 gives 0.63, and -1.63 gives -0.63 with
        // centerPoint -0.5.
        float tempEuler = curHorizontalValue - (int)curHorizontalValue;

        float tempDisRotate = float.MaxValue;
        float centerPoint = 0.5f * (curHorizontalValue < 0 ? -1 : 1);

        for (int i = 0; i < listVisibleSortedItems.Count; i++)
        {
            // Picks the item whose distance from the centre point best matches the fraction. For
            // 1.63 and offsets -0.4 to 0.4, the distances 0.9, 0.7, 0.5, 0.3, 0.1 differ by 0.27,
            // 0.07, 0.13, 0.33, 0.53, so the item with offset -0.2 wins.
            float tempValue = Mathf.Abs(Mathf.Abs(tempEuler) - Mathf.Abs(centerPoint - listVisibleSortedItems[i].CenterOffSet));
            if (tempValue < tempDisRotate)
            {
                index = i;
                tempDisRotate = tempValue;
            }
        }

        originHorizontalValue = curHorizontalValue;

        // In that example the target is 1 + (0.5 - (-0.2)) = 1.7, so the chosen item ends at curve
        // time 1.5.
        float targetIndexAsHorizontalValue = (int)curHorizontalValue + (centerPoint - listVisibleSortedItems[index].CenterOffSet);

        preCenterItem = curCenterItem;
        curCenterItem = listVisibleSortedItems[index];

        LerpTweenToTarget(originHorizontalValue, targetIndexAsHorizontalValue, true, tempEuler < 0);
        // Blocks item clicks until the snap tween finishes.
        canChangeItem = false;
        isDraging = false;
    }

    /// <summary>
    /// Same nearest-item search as the drag end, but it moves nothing and changes no state.
    /// </summary>
    public Duel_EnhanceItem GetClosestCenterItem()
    {
        int index = 0;
        float tempEuler = curHorizontalValue - (int)curHorizontalValue;

        float tempDisRotate = float.MaxValue;
        float centerPoint = 0.5f * (curHorizontalValue < 0 ? -1 : 1);

        for (int i = 0; i < listVisibleSortedItems.Count; i++)
        {
            float tempValue = Mathf.Abs(Mathf.Abs(tempEuler) - Mathf.Abs(centerPoint - listVisibleSortedItems[i].CenterOffSet));
            if (tempValue < tempDisRotate)
            {
                index = i;
                tempDisRotate = tempValue;
            }
        }
        return listVisibleSortedItems[index];
    }


    public bool IsDraging()
    {
        return isDraging;
    }

    public Sprite GetEraCardImage(int index)
    {
        return Duel_Game.Instance().GetSpriteManager().GetSpriteEraCard(index);
    }

    public void DestroyPrefabsItems()
    {
        if (listVisibleSortedItems != null)
        {
            foreach (var item in listVisibleSortedItems)
            {
                // The Unity object check skips items that are already destroyed. The list itself
                // is left as it is.
                if (item)
                {
                    Destroy(item.gameObject);
                }
            }
        }
    }
}
