/*
 * Wraps a carousel item as a UGUI Image and Button: a click goes to the base item's click handler,
 * depth is turned into sibling order, and the tint shows whether the item is at the centre.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_MyUGUIEnhanceItem : Duel_EnhanceItem
{
    private Button uButton;
    private Image image;

    /// <summary>
    /// Caches the components and hooks the button click to OnClickEnhanceItem.
    /// </summary>
    protected override void OnStart()
    {
        image = GetComponent<Image>();
        uButton = GetComponent<Button>();
        uButton.onClick.AddListener(OnClickUGUIButton);
    }


    void OnClickUGUIButton()
    {
        OnClickEnhanceItem();
    }

    /// <summary>
    /// UI没有Z轴坐标概念,需要调整在Hierarchy中参与渲染的顺序
    /// </summary>
    /// <param name="depthCurveValue"></param>
    /// <param name="itemCount"></param>
    protected override void SetItemDepth(float depthCurveValue, float itemCount)
    {
        // A depth of 1 with five items gives index 5, so the centre item is drawn last, above the
        // others. Lower depths go further back.
        int newIndex = (int)(depthCurveValue * itemCount);
        transform.SetSiblingIndex(newIndex);
    }

    public override void SetSelectState(bool isCenter)
    {
        // Fetched lazily, because the scroll view calls this right after instantiating the item,
        // possibly before OnStart has cached the image.
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        image.color = isCenter ? Color.white : Color.gray;
    }

    public override void SetVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
    }
}
