/*
 * A single number label in a scrolling price picker, which repositions, layers and relabels itself
 * from values supplied by its container. Both its y position and its number come from the
 * truncated value (int)(centerValue + offset), multiplied by itemCount and added to the item's
 * index. So the label's place and its number stay in step: y = (number + 1) * 90 + 45.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Art_ScrollPriceItem : MonoBehaviour
{
    /// <summary>
    /// This item's index within one window of itemCount items.
    /// </summary>
    int indexInAll; 
    public int IndexInAll
    {
        get { return indexInAll; }
        set { indexInAll = value; }
    }
    float dCurveCenterOffset;                       //曲线中间偏移
    public float CenterOffSet
    {
        get { return dCurveCenterOffset; }
        set { dCurveCenterOffset = value; }
    }
    private Text mText;
    private RectTransform mRectTransform;
    /// <summary>
    /// Last number computed for this item; it is stored even when the label is blanked for
    /// exceeding maxNum.
    /// </summary>
    public int mNum;

    void Awake()
    {
        mRectTransform = this.transform.GetComponent<RectTransform>();
        mText = this.GetComponent<Text>();
    }

    /// <summary>
    /// All three steps read the same centerValue, so the position and the text always agree for a
    /// given call.
    /// </summary>
    public void UpdateScrollViewItems(float yPosCurveValue ,float siblingCurveValue, int itemCount,float centerValue, int maxNum)
    {
        //更新每个item相对于序列最中间的item的y轴距离
        SetItemPosition(centerValue, itemCount);
        //设置item的Sibling(选中layer越小，层级越在下)
        SetItemSibling(siblingCurveValue, itemCount);
        //设置Text内正确的数字
        this.SetItemTextNum(centerValue, itemCount, maxNum);

    }

    /// <summary>
    ///Item在90像素内的位置  y = 90*index + 45;
    ///曲线中间偏移 d（比如一个窗口放7个，刚好显示是4，曲线中间偏移为1） 
    ///窗口中间是第几个窗口 x;
    ///item的index n;
    ///窗口里有多少个item i;
    /// </summary>
    /// <param name="centerValue"></param>
    protected void SetItemPosition(float centerValue, int itemCount)
    {// y = ((x+d)* i + n + 1) * 90 + 45;
        // The cast truncates centerValue + offset before the multiplication. For example,
        // centerValue 2.6, offset 1, itemCount 7 and index 3 give (int)3.6 = 3, then (3 * 7 + 3 +
        // 1) * 90 + 45 = 2295.
        float yPos = (((int)(centerValue + dCurveCenterOffset) * itemCount) + indexInAll + 1) * 90 + 45;
        Vector3 newvector3 = Vector3.one;
        newvector3.x = mRectTransform.anchoredPosition.x;
        newvector3.y = yPos;
        mRectTransform.anchoredPosition = newvector3;
    }

    /// <summary>
    /// item排列曲线上根据值设置为影响层次（越是在中间显示层级越在上）
    /// </summary>
    /// <param name="siblingCurveValue"></param>
    protected void SetItemSibling(float siblingCurveValue, int itemCount)
    {
        // The curve value is scaled by itemCount and truncated to a sibling index, so it should
        // lie between 0 and 1 for the result to stay in range.
        int siblingValue = (int)(siblingCurveValue * itemCount);
        this.transform.SetSiblingIndex(siblingValue);
    }

    /// <summary>
    /// 显示正确的文本数字
    /// </summary>
    /// <param name="centerValue"></param>
    protected void SetItemTextNum(float centerValue, int itemCount, int maxNum)
    {
        // Uses the same truncated term as SetItemPosition; with the example values, (3 * 7) + 3 =
        // 24.
        int num = (int)(centerValue + dCurveCenterOffset) * itemCount + indexInAll;
        if (num <= maxNum)
        {
            SetTextNum(num);
        }
        else
        {
            // Numbers above maxNum show blank, but mNum still records the value.
            mText.text = string.Empty;
            mNum = num;
        }
    }

    /// <summary>
    /// 设置Item的数字
    /// </summary>
    /// <param name="num"></param>
    public void SetTextNum(int num)
    {
        mText.text = System.Convert.ToString(num);
        mNum = num;
    }
    /// <summary>
    /// 获得Item的数字
    /// </summary>
    public int GetNum()
    {
        return mNum;
    }
}
