/*
 * Turns pointer events on a UI element into click, long-press and drag events. Pointer down
 * records the time and position, and Update fires onLongPress once the press has lasted longer
 * than durationThreshold with no drag. Release fires onLongPressEnd only if the long press fired.
 * A click is ignored when a long press fired or a drag is running.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 说明：
/// 1. 实现长按事件，添加此脚本到UGUI对象上即可，长按时间参数可调，调用时，长按会调用onLongPress事件
/// 2. 松手时，调用onLongPressEnd事件
/// 3. 点击时，调用onClick事件
/// 注：类中调用时，修改事件如下(longPressTrigger为脚本实例)    longPressTrigger.onLongPress.AddListener(()=>{});
/// </summary>
public class MrJack_LongPressOrClickEventTrigger
    : UIBehaviour
    , IPointerDownHandler
    , IPointerUpHandler
    , IPointerExitHandler
    , IPointerClickHandler
    , IBeginDragHandler
    , IEndDragHandler
    , IDragHandler
{

    public float durationThreshold = 0.5f;

    public UnityEvent onLongPress = new UnityEvent();
    public UnityEvent onClick = new UnityEvent();
    public UnityEvent onLongPressEnd = new UnityEvent();

    public UnityEvent onDragBegin = new UnityEvent();
    public UnityEvent onDrag = new UnityEvent();
    public UnityEvent onDragEnd = new UnityEvent();

    private bool isPointerDown = false;
    private bool longPressTriggered = false;
    //是否在拖拽
    private bool isDrag = false;
    private float timePressStarted;
    public Vector2 pressLocation;

    private void Update()
    {
        // Example: with threshold 0.5 and a press at t = 3.0, onLongPress fires on the first frame
        // where Time.time is above 3.5. longPressTriggered then stops it from firing again for
        // this press.
        if (isPointerDown && !longPressTriggered && !isDrag)
        {
            if (Time.time - timePressStarted > durationThreshold)
            {
                longPressTriggered = true;
                onLongPress.Invoke();
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        timePressStarted = Time.time;
        isPointerDown = true;
        // The flag is reset on each press so that an earlier long press does not block this
        // press's click.
        longPressTriggered = false;
        pressLocation = eventData.pressPosition;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPointerDown = false;
        pressLocation = Vector2.zero;//加虚拟摇杆 将长按事件 changeToward之后按压位置清空
        if (longPressTriggered)
        {
            onLongPressEnd.Invoke();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving the element cancels a pending long press. It does not fire onLongPressEnd and
        // does not clear longPressTriggered.
        isPointerDown = false;
        pressLocation = Vector2.zero;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!longPressTriggered && !isDrag)
        {
            onClick.Invoke();
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDrag = true;
        onDragBegin.Invoke();
    }

    public void OnDrag(PointerEventData eventData)
    {
        // After a long press, per-frame drag events are suppressed, but drag begin and end still
        // fire.
        if (!longPressTriggered)
        {
            onDrag.Invoke();
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDrag = false;
        onDragEnd.Invoke();
    }
}
