/*
 * Turns a finished vertical drag on the sibling LoopVerticalScrollRect into one of two
 * UnityEvents. OnBeginDrag records the pointer's start height and arms a flag. OnEndDrag checks
 * how far the pointer moved and where the list sits, then disarms. A callback fires only when both
 * a begin and an end were seen and the list is at one of its limits.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class DragScrollView : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    private float startY;
    private bool canLoadData;
    private LoopVerticalScrollRect loopRect;

    public UnityEvent _dragUpEndCallback;
    public UnityEvent _dragDownEndCallback;

    private void Awake()
    {
        loopRect = GetComponent<LoopVerticalScrollRect>();
    }

    /// <summary>
    /// Replaces both events with empty ones, so every listener added earlier, including any set in
    /// the Inspector, is dropped.
    /// </summary>
    public void ResetCallback()
    {
        _dragUpEndCallback = new UnityEvent();
        _dragDownEndCallback = new UnityEvent();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        startY = eventData.position.y;
        canLoadData = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        float curY = eventData.position.y;
        // Abs ignores the drag direction; which event fires depends only on the scroll position.
        // For example, a start of 500 and an end of 250 give 250, which passes the 200 threshold.
        float delY = Mathf.Abs(curY - startY);
        if (canLoadData && delY > 200)
        {
            float verticalNormalizedPos = loopRect.verticalNormalizedPosition;
            if (verticalNormalizedPos <= 0)
            {
                if (_dragDownEndCallback != null)
                {
                    _dragDownEndCallback.Invoke();
                }
            }
            else if (verticalNormalizedPos >= 1)
            {
                if (_dragUpEndCallback != null)
                {
                    _dragUpEndCallback.Invoke();
                }
            }
        }

        // Clearing the state means a later end-drag with no matching begin cannot fire a callback.
        startY = 0f;
        canLoadData = false;
    }
}
