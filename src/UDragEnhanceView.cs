/*
 * Forwards pointer events from a carousel item to its EnhanceScrollView. Drag deltas move the
 * view, drag end passes the duration and total distance for snapping, and a tap opens the item's
 * ad. SetScrollView must be called first, or drags are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UDragEnhanceView : EventTrigger {


	private EnhanceScrollView enhanceScrollView;
	private MyUGUIEnhanceItem myUGUIEnhanceItem;

	Vector2 position;
    // Use this for initialization
    void Start()
    {
		// Taps are only handled when this object has a MyUGUIEnhanceItem.
		if (null == transform.GetComponent<MyUGUIEnhanceItem> ())
        {
			return;
      	}
		SetEnhanceItem ();
    }

	public void SetScrollView(EnhanceScrollView view)
	{
		enhanceScrollView = view;
	}

	public void SetEnhanceItem()
	{
		myUGUIEnhanceItem = GetComponent<MyUGUIEnhanceItem> ();
	}

	public override void OnBeginDrag( PointerEventData eventData)
	{
		base.OnBeginDrag (eventData);

		position = eventData.position;
	}

	public override void OnDrag (PointerEventData eventData)
	{
		base.OnDrag (eventData);

		if (enhanceScrollView != null)
		{
			enhanceScrollView.OnDragEnhanceViewMove (eventData.delta);
		}
	}

	public override void OnEndDrag (PointerEventData eventData)
	{
		base.OnEndDrag (eventData);

		// Time since eventData.clickTime, which the view compares against 0.3 seconds to spot a
		// flick. No edge flag is passed, so the view is not clamped.
		float timer = Time.unscaledTime - eventData.clickTime;
		Vector2 deltaPosition = eventData.position - position;

		if (enhanceScrollView != null)
		{
			enhanceScrollView.OnDragEnhanceViewEnd (timer, deltaPosition);
		}
	}

	public override void OnPointerClick (PointerEventData eventData)
	{
		base.OnPointerClick (eventData);

		// A release that ends a drag does not count as a tap.
		if (myUGUIEnhanceItem != null && !eventData.dragging)
        {
            myUGUIEnhanceItem.OnClickUGUIButton();
        }
	}
}
