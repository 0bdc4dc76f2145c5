/*
 * Holds one scroll item's indices and centre offset for EnhanceScrollView and applies the
 * position, scale and sibling order the view computes. Awake caches the transform before the
 * subclass hooks OnAwake and OnStart run, and UpdateScrollViewItems relies on that cache.
 */
using UnityEngine;

/// <summary>
/// One item of an EnhanceScrollView: the view places it along its curves and tells it when it is
/// the centre item.
/// </summary>
public class EnhanceItem : MonoBehaviour
{
    // 在列表中的起始下标
    private int curveOffSetIndex = 0;
    public int CurveOffSetIndex
    {
        get { return curveOffSetIndex; }
        set { curveOffSetIndex = value; }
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

    public EnhanceScrollView.ListData m_data;

    protected Transform mTrs;

    void Awake()
    {
        mTrs = transform;
        OnAwake();
    }

    void Start()
    {
        OnStart();
    }

    /// <summary>
    /// 更新位置、缩放和前后层级
    /// </summary>
    public virtual void UpdateScrollViewItems(float xValue, float depthCurveValue, int depthFactor, float itemCount, float yValue, float scaleValue)
    {
        // Starting from Vector3.one keeps z position and z scale at 1; only x and y come from the
        // view.
        Vector3 targetPos = Vector3.one;
        Vector3 targetScale = Vector3.one;
        targetPos.x = xValue;
        targetPos.y = yValue;
        mTrs.localPosition = targetPos;

        SetItemDepth(depthCurveValue, depthFactor, itemCount);

        targetScale.x = targetScale.y = scaleValue;
        mTrs.localScale = targetScale;
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnStart()
    {
    }

    /// <summary>
    /// UI没有Z轴坐标概念，按深度调整在Hierarchy中的渲染顺序
    /// </summary>
    protected virtual void SetItemDepth(float depthCurveValue, int depthFactor, float itemCount)
    {
        // Truncates toward zero: depthCurveValue 0.5 with 5 items gives sibling index 2. Later
        // siblings draw on top.
        int newIndex = (int)(depthCurveValue * itemCount);
        transform.SetSiblingIndex(newIndex);
    }

    /// <summary>
    /// Does nothing here; since it is virtual, a subclass can override it.
    /// </summary>
    public virtual void SetSelectState(bool isCenter)
    {
    }
}
