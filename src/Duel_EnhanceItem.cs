using UnityEngine;

/// <summary>
/// One item of a Duel_EnhanceScrollView: the view places it along its curves and tells it when it
/// is the centre item; a click asks the view to bring it to the centre.
/// </summary>
public class Duel_EnhanceItem : MonoBehaviour
{
    // 在全部卡牌中的下标
    private int indexInAll = 0;
    public int IndexInAll
    {
        get { return indexInAll; }
        set { indexInAll = value; }
    }

    // 排序后的实际下标
    private int curRealIndex = 0;
    public int RealIndex
    {
        get { return curRealIndex; }
        set { curRealIndex = value; }
    }

    // 相对曲线中心的偏移
    private float dCurveCenterOffset = 0.0f;
    public float CenterOffSet
    {
        get { return dCurveCenterOffset; }
        set { dCurveCenterOffset = value; }
    }

    void Start()
    {
        OnStart();
    }

    /// <summary>
    /// 更新位置、缩放和前后层级
    /// </summary>
    public void UpdateScrollViewItems(float xValue, float depthCurveValue, int itemCount, float yValue, float scaleValue)
    {
        Vector3 targetPos = Vector3.one;
        Vector3 targetScale = Vector3.one;
        targetPos.x = xValue;
        targetPos.y = yValue;
        transform.localPosition = targetPos;

        SetItemDepth(depthCurveValue, itemCount);

        targetScale.x = targetScale.y = scaleValue;
        transform.localScale = targetScale;
    }

    protected virtual void OnStart()
    {
    }

    /// <summary>
    /// 点击后移到中间
    /// </summary>
    protected void OnClickEnhanceItem()
    {
        Duel_EnhanceScrollView.GetInstance.SetHorizontalTargetItemIndex(this);
    }

    protected virtual void SetItemDepth(float depthCurveValue, float itemCount)
    {
    }

    public virtual void SetSelectState(bool isCenter)
    {
    }

    public virtual void SetVisible(bool isVisible)
    {
    }
}
