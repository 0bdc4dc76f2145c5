/*
 * Forwards drag events from an item to the carousel, which Init wires up through SetScrollView.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Duel_UDragEnhanceView : EventTrigger
{

    private Duel_EnhanceScrollView enhanceScrollView;

    public void SetScrollView(Duel_EnhanceScrollView view)
    {
        enhanceScrollView = view;
    }


    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
    }


    public override void OnDrag(PointerEventData eventData)
    {
        // The base call keeps any entries set on this EventTrigger working before the carousel
        // gets the pointer's frame delta.
        base.OnDrag(eventData);
        if (enhanceScrollView != null)
        {
            enhanceScrollView.OnDragEnhanceViewMove(eventData.delta);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (enhanceScrollView != null)
        {
            // Lets the carousel snap to the nearest item.
            enhanceScrollView.OnDragEnhanceViewEnd();
        }
    }
}
