/*
 * Shows a list of card codes in a scrolling carousel built on EnhanceScrollView. InitCardData
 * wraps each code with a 1-based order and calls ShowAds. ShowAds fills the item slots with card
 * prefabs, spaces the items evenly, picks a centre item and snaps the view to it without a tween.
 * Start is overridden empty, so setup happens only through InitCardData. InitItem refills a slot
 * when it is reused and empties slots past the list ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class LLShowCard : EnhanceScrollView
{
    /// <summary>
    /// Prefabs indexed by card code minus one.
    /// </summary>
    [SerializeField] public List<GameObject> cards;


    protected override void Start()
    {
    }

    public void InitCardData(List<int> cardCodes)
    {
        m_list = new List<ListData>();
        int i = 1;
        foreach (int cardCode in cardCodes)
        {
            m_list.Add(new LLCardData(cardCode, i));
            i++;
        }
        ShowAds();
    }

    public override void ShowAds()
    {
        InitItems(m_list);

        canChangeItem = true;

        int itemCount = listEnhanceItems.Count;
        // Per-item spacing as a fraction of the curve, rounded to two decimals: 3 items give 0.33
        // and 4 give 0.25.
        dFactor = Mathf.RoundToInt((1 / (float) itemCount) * 100) * 0.01f;

        // The centre is the middle item, or the lower of the two middles for an even count: 5
        // gives 2 and 4 gives 1.
        mCenterIndex = itemCount / 2;
        if (itemCount % 2 == 0)
            mCenterIndex = (itemCount / 2) - 1;

        int tempCenterIndex = 0;

        // Items are walked from last to first. With 3 items, dFactor 0.33 and centre 1, item 2
        // gets offset 0.33, item 1 gets 0 and item 0 gets -0.33.
        for (int i = itemCount - 1; i >= 0; i--)
        {
            listEnhanceItems[i].CurveOffSetIndex = i;
            listEnhanceItems[i].CenterOffSet = dFactor * (mCenterIndex - tempCenterIndex);
            listEnhanceItems[i].SetSelectState(false);
            GameObject go = listEnhanceItems[i].gameObject;
            if (this.inputType == InputSystemType.UGUIInput)
            {
                LLDragEnhanceView dragListener = go.GetComponent<LLDragEnhanceView>();
                if (dragListener != null)
                    dragListener.SetScrollView(this);
            }
            tempCenterIndex++;
        }

        if (startCenterIndex < 0 || startCenterIndex >= itemCount)
        {
            Debug.LogError("## startCenterIndex < 0 || startCenterIndex >= listEnhanceItems.Count  out of index ##");
            startCenterIndex = mCenterIndex;
        }

        listSortedItems = new List<EnhanceItem>(listEnhanceItems.ToArray());
        totalHorizontalWidth = cellWidth * itemCount;
        curCenterItem = listEnhanceItems[startCenterIndex];
        // Chooses the horizontal value that places the start item at 0.5, the middle of the view.
        curHorizontalValue = 0.5f - curCenterItem.CenterOffSet;

        LerpTweenToTarget(0, this.curHorizontalValue, false, true);
        EnableDrag(true);
    }

    protected override void InitItems(List<ListData> m_list)
    {
        // Children 0 and 1 are never filled. With three or more cards, each later child takes the
        // next card, so m_list needs at least childCount - 2 entries. With fewer cards, only that
        // many slots after the first two are filled.
        if (m_list.Count >= 3)
        {
            int j = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                if (i < 2)
                    continue;
                Transform childTf = transform.GetChild(i);
                LLCardData llListData = null;
                if (m_list[j] is LLCardData)
                    llListData = (LLCardData) m_list[j];
                if (llListData != null)
                {
                    // Old contents are removed immediately so the slot holds only the new card.
                    while (childTf.childCount != 0)
                    {
                        DestroyImmediate(childTf.GetChild(0).gameObject);
                    }
                    GameObject cardGo = Instantiate(cards[llListData.cardCode - 1], childTf);
                    // Displayed copies ignore raycasts and input and are sized to SingleCardScale
                    // times CardSize.
                    cardGo.GetComponent<CanvasGroup>().blocksRaycasts = false;
                    cardGo.GetComponent<CanvasGroup>().interactable = false;
                    cardGo.GetComponent<RectTransform>().sizeDelta = new Vector2(
                        LLGame.GetLLGameScript().SingleCardScale.x * LLGame.GetLLGameScript().CardSize.x,
                        LLGame.GetLLGameScript().SingleCardScale.y * LLGame.GetLLGameScript().CardSize.y);
                    childTf.GetComponent<EnhanceItem>().m_data = llListData;
                }
                j++;
            }
        }
        else
        {
            for (int i = 0; i < m_list.Count; i++)
            {
                Transform childTf = transform.GetChild(i + 2);
                LLCardData llListData = null;
                if (m_list[i] is LLCardData)
                    llListData = (LLCardData)m_list[i];
                if (llListData != null)
                {
                    while (childTf.childCount != 0)
                    {
                        DestroyImmediate(childTf.GetChild(0).gameObject);
                    }
                    GameObject cardGo = Instantiate(cards[llListData.cardCode - 1], childTf);
                    cardGo.GetComponent<CanvasGroup>().blocksRaycasts = false;
                    cardGo.GetComponent<CanvasGroup>().interactable = false;
                    cardGo.GetComponent<RectTransform>().sizeDelta = new Vector2(
                        LLGame.GetLLGameScript().SingleCardScale.x * LLGame.GetLLGameScript().CardSize.x,
                        LLGame.GetLLGameScript().SingleCardScale.y * LLGame.GetLLGameScript().CardSize.y);
                    childTf.GetComponent<EnhanceItem>().m_data = llListData;
                }
            }
        }
    }

    protected override void InitItem(EnhanceItem item, ListData data, int middleAdOrder, bool isFirstItem)
    {
        // A first item with middleAdOrder up to 2, or a last item with middleAdOrder at least
        // m_list.Count - 1, is emptied and its m_data cleared.
        if ((middleAdOrder <= 2 && isFirstItem == true) ||
            (middleAdOrder >= m_list.Count - 1 && isFirstItem == false))
        {
            while (item.transform.childCount != 0)
            {
                DestroyImmediate(item.transform.GetChild(0).gameObject);
            }
            item.m_data = null;
            return;
        }
        LLCardData llListData = (LLCardData) data;
        while (item.transform.childCount != 0)
        {
            DestroyImmediate(item.transform.GetChild(0).gameObject);
        }
        GameObject cardGo = Instantiate(cards[llListData.cardCode - 1], item.transform);
        cardGo.GetComponent<CanvasGroup>().blocksRaycasts = false;
        cardGo.GetComponent<CanvasGroup>().interactable = false;
        cardGo.GetComponent<RectTransform>().sizeDelta = new Vector2(
            LLGame.GetLLGameScript().SingleCardScale.x * LLGame.GetLLGameScript().CardSize.x,
            LLGame.GetLLGameScript().SingleCardScale.y * LLGame.GetLLGameScript().CardSize.y);
        item.m_data = llListData;
    }

    public override void LerpTweenToTarget(float originValue, float targetValue, bool needTween = false,
        bool isInit = false)
    {
        if (!needTween)
        {
            originHorizontalValue = targetValue;
            int itemCount = m_list.Count;
            // The snapped target is clamped to [0.45 - 0.2*(count-1), 0.55], so 3 cards give
            // [0.05, 0.55]; originHorizontalValue keeps the unclamped value.
            targetValue = Mathf.Clamp(targetValue, 0.55f - ((itemCount - 1) * 0.2f) - 0.1f, 0.55f);
            UpdateEnhanceScrollView(targetValue, false);
            SortEnhanceItem();
            OnTweenOver();
        }
        else
        {
            // With a tween, only the start value, target and elapsed time are stored and
            // enableLerpTween is set; no movement happens in this method.
            originHorizontalValue = originValue;
            curHorizontalValue = targetValue;
            mCurrentDuration = 0;
        }
        enableLerpTween = needTween;
    }

    /// <summary>
    /// A list entry carrying a card code, with adOrder holding its 1-based position.
    /// </summary>
    public class LLCardData : ListData
    {
        public int cardCode;

        public LLCardData(int cardCode, int adOrder)
        {
            this.adOrder = adOrder;
            this.cardCode = cardCode;
        }
    }
}
