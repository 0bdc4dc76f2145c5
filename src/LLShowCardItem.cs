/*
 * Keeps a carousel item within bounds: its scale never drops below 0.7, and its x stays inside the
 * parent width, inset by half the item's minimum-scale width on each side.
 */
using UnityEngine;

public class LLShowCardItem : EnhanceItem {
        
    private float scaleLimit = 0.7f;
    private Vector2 positionLimit = Vector2.zero;

    #region 重载方法

    protected override void OnAwake()
    {
        float parentWidth = transform.parent.GetComponent<RectTransform>().rect.size.x;
        float offset = transform.GetComponent<RectTransform>().rect.size.x * scaleLimit * 0.5f;
        // For example, a parent 1000 wide and an item 200 wide give an offset of 70, so x is
        // limited to [70, 930].
        positionLimit = new Vector2(offset, parentWidth - offset);
    }

    public override void UpdateScrollViewItems(float xValue, float depthCurveValue, int depthFactor, float itemCount, float yValue, float scaleValue)
    {
        // Only the lower bound applies, because the upper bound is the value itself; z of the
        // position is always 1.
        scaleValue = Mathf.Clamp(scaleValue, scaleLimit, scaleValue);

        xValue = Mathf.Clamp(xValue, positionLimit.x, positionLimit.y);

        Vector3 posValue = Vector3.one;
        Vector3 scalValue = Vector3.one;
        posValue.x = xValue;
        posValue.y = yValue;
        mTrs.localPosition = posValue;

        SetItemDepth(depthCurveValue, depthFactor, itemCount);

        scalValue.x = scalValue.y = scaleValue;
        mTrs.localScale = scalValue;
    }
    #endregion
}
