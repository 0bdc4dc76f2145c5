/*
 * Lets the player drag a card that is already on the table back into the hand to take it off.
 * posIndex picks which table slot this object stands for. On press it looks up the slide view and
 * the table, reads the hand's top edge from the first hand item, and marks the slot as being
 * dragged. While dragging, a loose copy follows the pointer above that edge and is hidden below
 * it; releasing below the edge removes the card from the table.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Art_SlideViewTableCard : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// 0 selects the table's current card and 1 its second card; any other value yields no card, so
    /// no copy is made.
    /// </summary>
    public int posIndex;

    private GameObject draggedCard;
    private Art_PanelTable panelTable;
    private Art_SlideView slideView;
    private float handCardsTopEdgeY;
    private bool enableDrag = false;

    public void SetDragEnable(bool enableDrag)
    {
        this.enableDrag = enableDrag;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Slot 0 is locked while the table asks for a union. panelTable is still null before the
        // first press, so that part of the check applies only from the second press on.
        if ((panelTable != null && panelTable.isAskForUnion == true && posIndex == 0) || enableDrag == false)
        {
            return;
        }

        slideView = Art_Game.Instance().GetSlideView();
        panelTable = Art_Game.Instance().GetPanelTable();

        if (slideView != null && slideView.slideViewItems.Count > 0)
        {
            // Init captures the item's position again so GetTopEdgeY is current; with an empty
            // hand the previous edge value, initially 0, is kept.
            slideView.slideViewItems[0].Init();
            handCardsTopEdgeY = slideView.slideViewItems[0].GetTopEdgeY();
        }

        panelTable.SetDraggingDisplayTransparent(true, posIndex);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if ((panelTable != null && panelTable.isAskForUnion == true && posIndex == 0) || enableDrag == false)
        {
            return;
        }

        if (eventData.position.y > handCardsTopEdgeY)
        {
            if (null != draggedCard)
            {
                // Restores full opacity in case the copy was hidden below the edge.
                draggedCard.GetComponent<Art_SlideViewItem>().imageCard.color = new Color32(255, 255, 255, 255);
                draggedCard.transform.position = eventData.position;
            }
            else
            {
                Art_Card_Data draggedCardData = GetDraggedCardData();
                if (null != draggedCardData)
                {
                    draggedCard = GameObject.Instantiate(Art_Game.Instance().resourceRoot.prefab_HandCard) as GameObject;
                    draggedCard.transform.SetParent(GameObject.Find("Canvas").transform);
                    draggedCard.transform.localScale = Vector3.one;
                    draggedCard.transform.position = eventData.position;

                    Art_SlideViewItem scripDraggedCard = draggedCard.GetComponent<Art_SlideViewItem>();
                    scripDraggedCard.imageCard.sprite = Art_SpriteManager.Instance().GetCardSprite(draggedCardData.ID);
                    scripDraggedCard.SetCardID(draggedCardData.ID);
                }
            }
        }
        else if (null != draggedCard)
        {
            // Hidden rather than destroyed, so the same copy reappears if the pointer goes back
            // up, and its existence still marks a removal on release.
            draggedCard.GetComponent<Art_SlideViewItem>().imageCard.color = new Color32(255, 255, 255, 0);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {        
        if (null != draggedCard)
        {
            // Dropping into the hand area below its top edge takes the card off the table; a
            // release above the edge just discards the copy.
            if (eventData.position.y < handCardsTopEdgeY)
            {
                panelTable.RemoveCard(posIndex);
            }

            DestroyDragCard();
        }

        if (panelTable != null)
        {
            panelTable.SetDraggingDisplayTransparent(false, posIndex);
        }
    }

    void DestroyDragCard()
    {
        if (null != draggedCard)
        {
            Destroy(draggedCard);
            draggedCard = null;
        }
    }

    Art_Card_Data GetDraggedCardData()
    {
        if (posIndex == 0)
        {
            return panelTable.GetCurCardData();
        }
        else if (posIndex == 1)
        {
            return panelTable.GetCurSecondCardData();
        }

        return null;
    }
}
