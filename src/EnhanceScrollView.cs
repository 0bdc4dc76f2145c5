/*
 * Drives a horizontal carousel of EnhanceItem objects. The sum of one float, curHorizontalValue,
 * and each item's CenterOffSet is fed to positionCurve, scaleCurve and depthCurve to place, size
 * and layer every item. Buttons, taps and drags change that value, either at once or through a
 * timed lerp run from Update, and canChangeItem blocks new moves while a lerp runs.
 * SortEnhanceItem orders items by x and, when the center item changes, loads data from m_list into
 * the two outermost items so the ads appear to cycle.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnhanceScrollView : MonoBehaviour {

	public enum InputSystemType
	{
		NGUIAndWorldInput,
		UGUIInput
	}

	public InputSystemType inputType = InputSystemType.UGUIInput;

	public AnimationCurve scaleCurve;
	public AnimationCurve positionCurve;
	public AnimationCurve depthCurve = new AnimationCurve (new Keyframe (0.0f, 0.0f), new Keyframe (0.5f, 1.0f), new Keyframe (1.0f, 0f));

	public float cellWidth = 10.0f;
	protected float totalHorizontalWidth = 500.0f;

	public float lerpDuration = 0.2f;

	protected bool enableLerpTween = true;
	protected bool canChangeItem = true;

	[Tooltip("The Start center index")]
	public int startCenterIndex = 0;

	protected float dFactor = 0.2f;

	protected float originHorizontalValue = 0.1f;
	public float curHorizontalValue = 0.5f;

	public float yFixedPositionValue = 0f;

	protected float mCurrentDuration = 0.0f;

	protected int mCenterIndex = 0;

	protected int depthFactor = 5;

	/// <summary>
	/// Set in Awake, so GetInstance returns the last EnhanceScrollView to awake.
	/// </summary>
	protected static EnhanceScrollView instance = null;

	protected List<EnhanceItem> listSortedItems = new List<EnhanceItem>();

	protected EnhanceItem curCenterItem = null;
	protected EnhanceItem preCenterItem = null;

	public float factor = 0.001f;

	[Tooltip("Camera for drag ray cast")]
	public Camera sourceCamera = null;

	protected EnhanceScrollViewDragController dragController;

    public void EnableDrag(bool isEnabled)
    {
        if (dragController != null)
        {
            dragController.enabled = isEnabled;
        }
    }

	public static EnhanceScrollView GetInstance
	{
        get { return instance; }
	}



	void Awake()
	{
		instance = this;
	}

	protected virtual void Start()
	{
	}

    public virtual void ShowAds()
    {
    }

    /// <summary>
    /// Ad entries shown by the carousel. SortEnhanceItem treats adOrder as a 1-based position in
    /// this list, and the edge clamps use its Count.
    /// </summary>
    public List<ListData> m_list;

	/// <summary>
	/// Without needTween, the view jumps to targetValue, re-sorts and fires OnTweenOver. With it,
	/// only the start, target and timer are set, and Update animates the move over lerpDuration.
	/// </summary>
	public virtual void LerpTweenToTarget (float originValue, float targetValue, bool needTween = false, bool isInit = false)
	{
		if (!needTween)
		{
			originHorizontalValue = targetValue;
			UpdateEnhanceScrollView (targetValue);
			SortEnhanceItem ();
			OnTweenOver ();
		}
		else
		{
			originHorizontalValue = originValue;
			curHorizontalValue = targetValue;
			mCurrentDuration = 0.0f;
		}

		enableLerpTween = needTween;
	}

	public void DisableLerpTween() {
		this.enableLerpTween = false;
	}


	public List<EnhanceItem> listEnhanceItems = new List<EnhanceItem>();

	public void UpdateEnhanceScrollView(float fValue, bool isInit = false)
	{
		// Holds three values per item in order: x position, scale and depth.
		List<float> listValues = new List<float>();

		for (int i = 0; i < this.listEnhanceItems.Count; i++ )
		{
			EnhanceItem item = this.listEnhanceItems[i];

			float offPosValue = GetXPosValue(fValue, item.CenterOffSet);
			float scaleValue = GetScaleValue(fValue, item.CenterOffSet);
			float depthValue = this.depthCurve.Evaluate(fValue + item.CenterOffSet);

			listValues.Add(offPosValue);
			listValues.Add(scaleValue);
			listValues.Add(depthValue);
		}

		// middleXValue is captured on init or while still zero and then kept, so that x is always
		// mapped to the rect's middle. With five items there are 15 values, and index 15/2-1 = 6
		// is the third item's x.
		if (isInit || Mathf.Abs(middleXValue) < float.Epsilon) {
			middleXValue = listValues[listValues.Count / 2 - 1];
		}
		for (int i = 0; i < listValues.Count; i++) {
			if (i % 3 == 0) {
				listValues[i] -= middleXValue;
				listValues[i] += transform.GetComponent<RectTransform>().rect.width / 2f;
			}
		}

		for (int i = 0; i < this.listEnhanceItems.Count; i++)
		{	
			EnhanceItem item = this.listEnhanceItems[i];
			// Arguments are x, depth, depthFactor, item count, fixed y and scale, read back from
			// this item's triple.
			item.UpdateScrollViewItems(listValues[3 * i], listValues[3 * i + 2], this.depthFactor, 
                this.listEnhanceItems.Count, this.yFixedPositionValue, listValues[3 * i + 1]);
		}
	}

    private float middleXValue;

	void Update()
	{
		if (enableLerpTween)
		{
			TweenViewToTarget ();
		}
	}

	protected void TweenViewToTarget()
	{
		// The clamp keeps fLerp at most 1. With lerpDuration 0.2, after 0.1 seconds fLerp is 0.5
		// and the value sits halfway.
		mCurrentDuration += Time.deltaTime;

		if (mCurrentDuration > lerpDuration)
		{
			mCurrentDuration = lerpDuration;
		}

		float fLerp = mCurrentDuration/lerpDuration;

		float lerpValue = Mathf.Lerp (originHorizontalValue, curHorizontalValue, fLerp);

		UpdateEnhanceScrollView (lerpValue);

		// Finishing re-opens canChangeItem, which button moves and drag end close. Unlike the
		// immediate path, items are not re-sorted here.
		if (mCurrentDuration >= lerpDuration)
		{
			canChangeItem = true;
			enableLerpTween = false;
			OnTweenOver ();
		}
	}

	/// <summary>
	/// Deselects the previous center item and selects the new one; either may be null.
	/// </summary>
	public virtual void OnTweenOver() {
		
		if (preCenterItem != null) {
			preCenterItem.SetSelectState (false);
		}
		
		if (curCenterItem != null) {		
			curCenterItem.SetSelectState (true);		
		}	
	}

	protected float GetScaleValue(float sliderValue, float added)
	{
		float scaleValue = this.scaleCurve.Evaluate(sliderValue + added);

		return scaleValue;
	}

	/// <summary>
	/// The curve value is scaled by totalHorizontalWidth, which is 500 unless a subclass changes
	/// it.
	/// </summary>
	protected float GetXPosValue(float sliderValue, float added)
	{
		float xPosValue = this.positionCurve.Evaluate(sliderValue + added) * this.totalHorizontalWidth;
		
		return xPosValue;
	}

	/// <summary>
	/// Sorting first refreshes RealIndex, so the result is the slot distance in current x order;
	/// slot 2 to slot 4 gives 2.
	/// </summary>
	protected int GetMoveCurveFactorCount(EnhanceItem preCenterItem, EnhanceItem newCenterItem)
	{
		SortEnhanceItem ();

		int realPos = Mathf.Abs (newCenterItem.RealIndex) - Mathf.Abs (preCenterItem.RealIndex);

		return Mathf.Abs (realPos);
	}

	/// <summary>
	/// Orders items by ascending local x, left to right.
	/// </summary>
	public static int SortPosition(EnhanceItem a, EnhanceItem b) 
	{ 
		Vector3 sv = a.transform.localPosition;

		return sv.x.CompareTo(b.transform.localPosition.x); 
	}

	/// <summary>
	/// 将显示Item广告替换为另一个广告
	/// </summary>
	protected virtual void SortEnhanceItem()
	{
		// 当前显示的Index对于的Item的(可能被替换的Item)
		var prevShowItem = listSortedItems[2];
		// 先进行排序
		listSortedItems.Sort(new System.Comparison<EnhanceItem>(SortPosition));
		// 中间的Item
		var centerItem = listSortedItems[2];
        // Data is only swapped when sorting moved a different item into slot 2, the center.
        if (centerItem != prevShowItem)
        {
            var newShowItem = centerItem;
            var orderOutSidePrev = listSortedItems[0];
            var orderOutSideNext = listSortedItems[listSortedItems.Count - 1];
            // int.MaxValue marks that the center item's data was not found in m_list.
            var showActualId = int.MaxValue;
            //找到最中间的对应的广告栏位
            foreach (var listData in m_list)
            {
                if (listData == newShowItem.m_data)
                {
                    showActualId = listData.adOrder;
                    break;
                }
            }

            // An order outside 0 to 20, including the not-found marker, is rebuilt from a
            // neighbour: the left item's order plus one, otherwise the right item's order minus
            // one.
            if (showActualId < 0 || showActualId > 20)
            {
                if (listSortedItems[1].m_data != null)
                {
                    showActualId = listSortedItems[1].m_data.adOrder + 1;
                }
                else if (listSortedItems[3].m_data != null)
                {
                    showActualId = listSortedItems[3].m_data.adOrder - 1;
                }
            }

            if (showActualId > 10)
            {
                Debug.Log(showActualId);
            }

            if (showActualId != int.MaxValue)
            {
                //上下滑动两个距离后,substitudeitem会变化，移动到显示的距离（！！替换栏位两边的元素！！）, ;
                int Index = showActualId + 2;
                // Wraps Index into 1..Count. With Count 6 and center order 5, Index 7 becomes 1,
                // so the rightmost item gets m_list[0].
                for (; Index > m_list.Count; Index -= m_list.Count)
                {
                }
                InitItem(orderOutSideNext, m_list[Index-1], showActualId, false);
                Index = showActualId - 2;
                // Same wrap from below: center order 1 gives -1, then 5, so the leftmost item gets
                // m_list[4].
                for (; Index <= 0; Index += m_list.Count)
                {
                }
                InitItem(orderOutSidePrev, m_list[Index-1], showActualId, true);
            }
        }

        // RealIndex becomes the slot in x order, which GetMoveCurveFactorCount reads.
        for (int i = listSortedItems.Count - 1; i >= 0; i--)
        {
            listSortedItems[i].RealIndex = i;
        }
    }

	/// <summary>
	/// Moves the carousel so selectItem becomes the center. It is ignored while a move runs or if
	/// that item is already centered.
	/// </summary>
	public void SetHorizontalTargetItemIndex(EnhanceItem selectItem)
	{
		if (!canChangeItem)
		{
			return;
		}
		
		if (curCenterItem == selectItem)
		{
			return;
		}
		
		canChangeItem = false;
		
		preCenterItem = curCenterItem;
		curCenterItem = selectItem;

		float avg = 0.0f;

		bool bRight = false;

		// An item right of the parent's origin lowers the value; dFactor 0.2 times a two-slot
		// distance gives -0.4.
		if (selectItem.transform.localPosition.x > avg)
		{
			bRight = true;
		}

		int count = GetMoveCurveFactorCount (preCenterItem, selectItem);

		float decValue = 0.0f;

		if (bRight)
		{
			decValue = -this.dFactor * count;
		}
		else
		{
			decValue = this.dFactor * count;
		}

        float originValue = this.curHorizontalValue;

        LerpTweenToTarget(originValue, curHorizontalValue + decValue, true);
	}

    public void OnBtnRightClick()
    {
        if (!canChangeItem)
        {
            return;
        }

        // Needs curCenterItem set. The index wraps from the last item back to 0, and
        // OnBtnLeftClick wraps the other way.
        int index = curCenterItem.CurveOffSetIndex + 1;

        if (index > listEnhanceItems.Count - 1)
        {
            index = 0;
        }

        SetHorizontalTargetItemIndex(listEnhanceItems[index]);
    }

    public void OnBtnLeftClick()
    {
        if (!canChangeItem)
        {
            return;
        }
        
        int index = curCenterItem.CurveOffSetIndex - 1;
        
        if (index < 0)
        {
            index = listEnhanceItems.Count - 1;
        }
        
        SetHorizontalTargetItemIndex(listEnhanceItems[index]);
    }

	#region Drag Move
	
	public void OnDragEnhanceViewMove(Vector2 delta, bool bHasEdge = false)
	{
		if (Mathf.Abs(delta.x) > 0.0f)
		{
			// With factor 0.001, a 100-pixel drag shifts the value by 0.1.
			curHorizontalValue += delta.x * this.factor;

			if (bHasEdge)
			{
				var count = m_list.Count;
				// With edges, only the shown value is clamped, not curHorizontalValue. For 5
				// entries the range is -0.35 to 0.55.
				var targetVal = Mathf.Clamp(curHorizontalValue, 0.55f - (count - 1) * 0.2f - 0.1f, 0.55f);
				LerpTweenToTarget(0f, targetVal);
			}
			else
			{
				LerpTweenToTarget(0f, curHorizontalValue);	
			}
		}
	}

	public void OnDragEnhanceViewEnd(float dragDeltaTime, Vector2 dragDeltaPosition, bool bHasEdge = false)
	{
		// Drag distance as a fraction of screen width.
		float absDeltaValue = Mathf.Abs(dragDeltaPosition.x) / Screen.width;

		// A flick under 0.3 seconds covering 15% to 35% of the width moves one slot to the sorted
		// neighbour. Any other drag snaps to the best-matching item.
		if (dragDeltaTime < 0.3f && absDeltaValue > 0.15f && absDeltaValue < 0.35f)
		{
			preCenterItem = curCenterItem;

			if (dragDeltaPosition.x > 0)
			{
				curCenterItem = listSortedItems[1];
			}
			else
			{
				curCenterItem = listSortedItems[3];
			}

			originHorizontalValue = curHorizontalValue;

			float targetValue = 0.0f;

			if (dragDeltaPosition.x >= 0)
			{
				// Targets round to an odd tenth. Dragging right from 0.43, ceil gives 5, so the
				// target is 0.5; from 0.32, ceil gives 4, which is even, so it also becomes 0.5.
				int targetIndex = Mathf.CeilToInt(curHorizontalValue * 10.0f);

				targetValue = (targetIndex % 2 == 0 ? targetIndex + 1 : targetIndex) * 0.1f;
			}
			else
			{
				int targetIndex = Mathf.FloorToInt(curHorizontalValue * 10.0f);
				// Dragging left from 0.43, floor gives 4, which is even, so the target is 0.3.
				targetValue = (targetIndex % 2 == 0 ? targetIndex - 1 : targetIndex) * 0.1f;
			}

			if (bHasEdge)
			{
				var count = m_list.Count;
				// Targets are clamped to 0.5 - (count - 1) * 0.2 up to 0.5. The origin uses the
				// wider drag range, so the lerp starts where the drag left the view.
				targetValue = Mathf.Clamp(targetValue, 0.5f - (count - 1) * 0.2f, 0.5f);
				originHorizontalValue = Mathf.Clamp(originHorizontalValue, 0.55f - (count - 1) * 0.2f - 0.1f, 0.55f);
			}

			LerpTweenToTarget(originHorizontalValue, targetValue, true);
			canChangeItem = false;
		}
		else
		{
			int index = 0;
			// The fractional part of the value is compared with each item's distance from the ±0.5
			// match point.
			float factor = curHorizontalValue - (int)curHorizontalValue; 
			float min = float.MaxValue;

			float matchOffSet = 0.5f * (curHorizontalValue < 0 ? -1 : 1);

			for (int i = 0; i < listEnhanceItems.Count; i++ )
			{
				float absValue = Mathf.Abs(Mathf.Abs(factor) - Mathf.Abs(matchOffSet - listEnhanceItems[i].CenterOffSet));
				if (absValue < min)
				{
					index = i;
					min = absValue;
				}
			}
			originHorizontalValue = curHorizontalValue;

			// For value 0.62 and an item with CenterOffSet -0.1, the gap is |0.62 - 0.6| = 0.02.
			// If that item is closest, the target is 0 + 0.6 = 0.6.
			float targetValue = (int)curHorizontalValue + (matchOffSet - listEnhanceItems[index].CenterOffSet);
			preCenterItem = curCenterItem;

			curCenterItem = listEnhanceItems[index];

			if (bHasEdge)
			{
				var itemCount = m_list.Count;
				targetValue = Mathf.Clamp(targetValue, 0.5f - (itemCount - 1) * 0.2f, 0.5f);
				originHorizontalValue = Mathf.Clamp(originHorizontalValue, 0.55f - (itemCount - 1) * 0.2f - 0.1f, 0.55f);
			}


			LerpTweenToTarget(originHorizontalValue, targetValue, true);
			canChangeItem = false;
		}
	}
	#endregion
	
    /// <summary>
    /// Hooks with empty bodies here. SortEnhanceItem calls InitItem to load an outer item, passing
    /// isFirstItem true for the leftmost.
    /// </summary>
    protected virtual void InitItems(List<ListData> m_list) { }
	protected virtual void InitItem(EnhanceItem item, ListData data, int middleAdOrder, bool isFirstItem) { }
	
	/// <summary>
	/// adOrder is the entry's slot, read by SortEnhanceItem.
	/// </summary>
	public class ListData 
    {
        public int adOrder;
    }
}
