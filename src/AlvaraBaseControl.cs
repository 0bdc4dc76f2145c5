using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Base of every Alvara control: the scene camera and the touch entry points that EventTriggers
/// bind to. A press that is not dragged ends as a click.
/// </summary>
public class AlvaraBaseControl : MonoBehaviour
{
    [SerializeField]
    Camera mainCamera;

    /// <summary>
    /// The camera set in the scene, or else the scene's main camera, looked up on first use.
    /// </summary>
    public Camera MainCamera
    {
        get
        {
            if (mainCamera == null)
            {
                mainCamera = Camera.main;
            }
            return mainCamera;
        }
    }

    //拖动过
    [HideInInspector]
    public bool hasDrag;

    public virtual void Touch_Down_Bind(BaseEventData eventData)
    {
        hasDrag = false;
    }

    /// <summary>
    /// The pointer's move on screen is turned into a move in the world at the control's depth, so
    /// a dragged object follows the finger.
    /// </summary>
    public virtual void Touch_Drag_Bind(BaseEventData eventData)
    {
        Touch_Drag(eventData);

        PointerEventData pointerData = eventData as PointerEventData;
        if (pointerData == null || MainCamera == null)
        {
            return;
        }
        float depth = MainCamera.WorldToScreenPoint(transform.position).z;
        Vector3 screenNow = new Vector3(pointerData.position.x, pointerData.position.y, depth);
        Vector3 screenLast = new Vector3(pointerData.position.x - pointerData.delta.x, pointerData.position.y - pointerData.delta.y, depth);
        Touch_Drag3D(MainCamera.ScreenToWorldPoint(screenNow) - MainCamera.ScreenToWorldPoint(screenLast));
    }

    public virtual void Touch_Up_Bind(BaseEventData eventData)
    {
        if (!hasDrag)
        {
            Touch_Click(eventData);
        }
    }

    public virtual void Touch_Click(BaseEventData eventData)
    {
    }

    public virtual void Touch_Drag(BaseEventData eventData)
    {
        hasDrag = true;
    }

    public virtual void Touch_Drag3D(Vector3 pDelta)
    {
    }
}
