/*
 * Forwards drags on the shown cards to LLShowCard. Each drag step passes its delta, and the end of
 * the drag passes the time since the press plus the total movement from where the drag began.
 * Until SetScrollView is called, drags are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

//情书展示牌的拖动，转给 LLShowCard 滚动
public class LLDragEnhanceView : EventTrigger
{
    private LLShowCard showCard;

    Vector2 position;

    public void SetScrollView(LLShowCard view)
    {
        showCard = view;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);

        position = eventData.position;
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);

        if (showCard != null)
        {
            showCard.OnDragEnhanceViewMove(eventData.delta);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);

        // For example, a press at 10.0 s and a release at 10.3 s that moves from (100,200) to
        // (160,200) gives 0.3 and (60,0).
        float timer = Time.unscaledTime - eventData.clickTime;
        Vector2 deltaPosition = eventData.position - position;

        if (showCard != null)
        {
            showCard.OnDragEnhanceViewEnd(timer, deltaPosition);
        }
    }
}
