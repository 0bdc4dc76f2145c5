/*
 * Represents one card in the hand. It receives Unity pointer and drag events and forwards them
 * through delegate fields that Art_SlideView assigns, adding its index and a slide direction.
 * Press, release and enter events are handled only in Online run mode, while drag is blocked only
 * in Watch mode. It also computes where the enlarged preview goes and where its own top edge sits,
 * both from a card position captured in Init, so those results depend on Init having run.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Art_SlideViewItem : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public delegate void EventSlideViewItemSelected(int ID, bool toLeft, bool isSlide);
    public delegate void EventOnDrag(PointerEventData eventData);
    public delegate void EventOnPointerDown(PointerEventData eventData);
    public delegate void EventOnPointerUp(PointerEventData eventData);

    public Image imageBorder;
    public Image imageCard;

    public EventSlideViewItemSelected eventSlideViewItemSelected;
    public EventOnDrag eventOnDrag;
    public EventOnPointerDown eventOnPointerDown;
    public EventOnPointerUp eventOnPointerUp;

    /// <summary>
    /// Guards the one-time scaling of the large card size, since Init may run more than once.
    /// </summary>
    private bool isInit = false;
    /// <summary>
    /// Screen position of the card image captured by Init; it stays zero until then.
    /// </summary>
    private Vector3 handCardPostion = Vector3.zero;
    private Vector3 largeHandCardPostion = Vector3.zero;

    /// <summary>
    /// Preview size in canvas units, multiplied once by the canvas scale factor; a factor of 1.5
    /// gives 330 by 525.
    /// </summary>
    private float largeHandCard_Width = 220f;
    private float largeHandCard_Height = 350f;

    private int index = -1;
    private int cardID = -1;

    public void Init()
    {
        // Captured again on every call, unlike the size scaling below.
        handCardPostion = imageCard.transform.position;

        Canvas canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        if (!isInit)
        {
            largeHandCard_Width *= canvas.scaleFactor;
            largeHandCard_Height *= canvas.scaleFactor;
        }

        // Stops the layout group at this path from rearranging the hand;
        // Art_SlideView.Refresh_HandCard turns a layout group back on when it rebuilds.
        GameObject.Find("Canvas/PanelPlayerSelfInfo/HandCards")
            .GetComponent<HorizontalLayoutGroup>()
            .enabled = false;

        isInit = true;
    }

    /// <summary>
    /// Puts the preview directly above the card with its bottom at the card's top edge. In the left
    /// half of the screen its left edge matches the card's left edge; otherwise its right edge
    /// matches the card's right edge. Example: a 100-wide card at x 300 on a 1920 screen with
    /// factor 1 has left border 250, which is below 960, so x is 250 + 110 = 360.
    /// </summary>
    public Vector3 GetPreviewPosition()
    {
        Canvas canvas = GameObject.Find("Canvas").GetComponent<Canvas>();

        float cardWidth = imageCard.rectTransform.sizeDelta.x * imageCard.transform.localScale.x * canvas.scaleFactor;
        float cardHeight = imageCard.rectTransform.sizeDelta.y * imageCard.transform.localScale.y * canvas.scaleFactor;

        float leftBorder = transform.position.x - cardWidth / 2f;
        float rightBorder = transform.position.x + cardWidth / 2f;

        if (leftBorder < Screen.width / 2)
        {
            largeHandCardPostion = new Vector3(leftBorder + largeHandCard_Width / 2, handCardPostion.y + cardHeight / 2f + largeHandCard_Height / 2f, 0f);
        }
        else
        {
            largeHandCardPostion = new Vector3(rightBorder - largeHandCard_Width / 2, handCardPostion.y + cardHeight / 2f + largeHandCard_Height / 2f, 0f);
        }

        return largeHandCardPostion;
    }

    public void SetSelected(bool isSelected)
    {
        if (isSelected)
        {
            // Alpha 119 dims the card; 255 restores it.
            imageCard.color = new Color32(255, 255, 255, 119);
        }
        else
        {
            imageCard.color = new Color32(255, 255, 255, 255);
        }
    }

    /// <summary>
    /// The press callback runs first so Art_SlideView sets isPressing before the selection that
    /// depends on it.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!Art_Game.Instance().IsRunMode(RunMode.Online))
        {
            return;
        }

        if (eventOnPointerDown != null)
        {
            eventOnPointerDown(eventData);
        }
        OnSlideViewItemSelected(eventData.delta.x < 0f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!Art_Game.Instance().IsRunMode(RunMode.Online))
        {
            return;
        }

        if (eventOnPointerUp != null)
        {
            eventOnPointerUp(eventData);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!Art_Game.Instance().IsRunMode(RunMode.Online))
        {
            return;
        }

        if (!isInit)
        {
            Init();
        }

        // Only mostly horizontal movement counts as a slide. dx -6 with dy 2 gives 3, which is
        // above 2, so a left slide is reported. With dy 0 and a nonzero dx the ratio is infinite
        // and passes; with both zero it is NaN and fails.
        if (Mathf.Abs(eventData.delta.x) / Mathf.Abs(eventData.delta.y) > 2f)
        {
            OnSlideViewItemSelected(eventData.delta.x < 0f, true);
        }
    }

    /// <summary>
    /// Reports this item's index; with index -1 (SetIndex never called) the view only resets its
    /// selection.
    /// </summary>
    public void OnSlideViewItemSelected(bool toLeft, bool isSlide = false)
    {
        if (null != eventSlideViewItemSelected)
        {
            eventSlideViewItemSelected(index, toLeft, isSlide);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (Art_Game.Instance().IsRunMode(RunMode.Watch))
        {
            return;
        }

        if (eventOnDrag != null)
        {
            eventOnDrag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void SetCardID(int cardID)
    {
        this.cardID = cardID;
    }

    public int GetCardID()
    {
        return this.cardID;
    }

    public void SetIndex(int index)
    {
        this.index = index;
    }

    public int GetIndex()
    {
        return index;
    }

    /// <summary>
    /// Top of the card in screen space: the captured centre y plus half the scaled height, so
    /// height 160, scale 1 and factor 1.5 add 120.
    /// </summary>
    public float GetTopEdgeY()
    {
        Canvas canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        return handCardPostion.y + imageCard.rectTransform.sizeDelta.y * imageCard.transform.localScale.y * canvas.scaleFactor / 2f;
    }
}
