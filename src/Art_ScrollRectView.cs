/*
 * A ScrollRect that exposes drag start and drag end to callers through optional delegates.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Art_ScrollRectView : ScrollRect
{
    public delegate void EventOnBeginDrag(PointerEventData data);
    public delegate void EventOnEndDrag(PointerEventData data);
    public EventOnBeginDrag eventOnBeginDrag;
    public EventOnEndDrag eventOnEndDrag;
    public override void OnBeginDrag(PointerEventData eventData)
    {
        // Base scrolling runs first, and the delegate is invoked afterwards only if one is
        // assigned.
        base.OnBeginDrag(eventData);
        if (eventOnBeginDrag != null)
        {
            eventOnBeginDrag(eventData);
        }
    }
    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (eventOnEndDrag != null)
        {
            eventOnEndDrag(eventData);
        }
    }
}
