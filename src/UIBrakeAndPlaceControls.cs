using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.EventSystems;

/// <summary>
/// Forwards a click on this brick to clickCallBack with its colour index. Nothing happens if no
/// callback is set.
/// </summary>
public class UIBrakeControl : MonoBehaviour, IPointerClickHandler
{
    public System.Action<int> clickCallBack;
    public int color;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (clickCallBack != null)
        {
            clickCallBack(color);
        }
    }
}

/// <summary>
/// Same pattern for a row: a click reports the line index.
/// </summary>
public class UIPlaceControl : MonoBehaviour, IPointerClickHandler
{
    public System.Action<int> clickCallBack;
    public int line;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (clickCallBack != null)
        {
            clickCallBack(line);
        }
    }
}
