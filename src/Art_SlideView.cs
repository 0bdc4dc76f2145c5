/*
 * Shows the player's hand as a row of card items, lets the player press and slide across them to
 * show an enlarged preview, and lets them drag a card upward out of the hand to play it onto the
 * table. The hand is kept as a list of card IDs. Every change to that list destroys all item
 * objects and rebuilds them through InitView, which wires each item's pointer callbacks back into
 * this view. A press sets isPressing and selects an item, and a drag above the item's top edge
 * spawns a loose copy under the Canvas. The release then decides whether that copy flies to
 * Art_PanelTable or is discarded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class Art_SlideView : MonoBehaviour
{
    public List<Art_SlideViewItem> slideViewItems = new List<Art_SlideViewItem>();
    public Image imagePreviewCard;
    public Art_PanelTable panelTable;
    /// <summary>
    /// Card IDs of the current hand and the source every rebuild reads from; they stay in ascending
    /// order because InitView sorts the list it is given in place.
    /// </summary>
    private List<int> cardNos = new List<int>();

    private Art_Card_Data curCardData = null;
    private GameObject draggedCard = null;
    private bool isPressing = false;
    /// <summary>
    /// Index into slideViewItems of the last selected item, or -1 before any selection; OnDrag
    /// reads it to find the card being dragged.
    /// </summary>
    private int curItemIndex = -1;
    private bool enablePlayCard = false;

    /// <summary>
    /// Appends one item per ID without clearing existing ones, so the caller clears slideViewItems
    /// first; in Watch mode every item shows the card back instead of its face.
    /// </summary>
    public void InitView(List<int> cardIDs)
    {
        // Sorts the caller's list in place, so when called from Refresh_HandCard this reorders
        // cardNos too.
        HandCardsListSort(cardIDs);
        for (int i = 0; i < cardIDs.Count; i++)
        {
            GameObject temp = GameObject.Instantiate(Art_Game.Instance().resourceRoot.prefab_HandCard) as GameObject;
            temp.transform.SetParent(transform);
            temp.transform.localScale = Vector3.one;

            Art_SlideViewItem item = temp.GetComponent<Art_SlideViewItem>();
            if (Art_Game.Instance().IsRunMode(RunMode.Watch))
            {
                item.imageCard.sprite = Art_SpriteManager.Instance().GetCardBg();
            }
            else
            {
                item.imageCard.sprite = Art_SpriteManager.Instance().GetCardSprite(cardIDs[i]);
            }
            
            item.SetCardID(cardIDs[i]);
            // The index matches the item's position in slideViewItems, which
            // OnSlideViewItemSelected uses to look the item up again.
            item.SetIndex(i);
            item.eventSlideViewItemSelected = OnSlideViewItemSelected;
            item.eventOnDrag = OnDrag;
            item.eventOnPointerDown = OnPointerDown;
            item.eventOnPointerUp = OnPointerUp;

            slideViewItems.Add(item);
        }
    }

    public void UpdateHandCard(List<int> cardNos)
    {
        // A null or empty list is ignored, so the hand cannot be emptied through this call.
        if (cardNos != null && cardNos.Count > 0)
        {
            this.cardNos.Clear();
            this.cardNos.AddRange(cardNos);
            Refresh_HandCard();
        }
    }

    public void RemoveHandCards(int[] cardIds)
    {
        if (null == cardIds || cardIds.Length <= 0) return;
        
        // Each ID in the array removes at most one matching entry, and the break leaves the inner
        // loop right after Remove so enumeration does not continue over the changed list; removing
        // [7, 7] from [3, 7, 7, 9] leaves [3, 9].
        foreach (var item in cardIds) {
            foreach (var item2 in cardNos) {
                if (item == item2) {
                    cardNos.Remove(item2);
                    break;
                }
            }
        }
        
        Refresh_HandCard();
    }

    public void AddOneHandCard(int cardNo)
    {
        // IDs of zero or below are ignored.
        if (cardNo <= 0) return;

        cardNos.Add(cardNo);

        Refresh_HandCard();
    }

    /// <summary>
    /// Rebuilds the whole hand from cardNos: destroys every item object, clears the list,
    /// re-enables the horizontal layout and recreates the items.
    /// </summary>
    void Refresh_HandCard()
    {
        if (null != slideViewItems && slideViewItems.Count > 0)
        {
            for (int i = 0; i < slideViewItems.Count; i++)
            {
                if (slideViewItems[i])
                    Destroy(slideViewItems[i].gameObject);
            }

            slideViewItems.Clear();
        }

        HorizontalLayoutGroup hlg = transform.GetComponent<HorizontalLayoutGroup>();
        // Art_SlideViewItem.Init disables the HorizontalLayoutGroup under
        // Canvas/PanelPlayerSelfInfo/HandCards when a card is first touched; turning this one on
        // lets the new items be arranged in a row.
        hlg.enabled = true;

        InitView(cardNos);
    }

    public void SetEnablePlayCard(bool enablePlayCard)
    {
        this.enablePlayCard = enablePlayCard;
    }

    /// <summary>
    /// Called by an item on press (isSlide false) or when the pointer slides onto it (isSlide
    /// true); nothing happens unless a press is active.
    /// </summary>
    public void OnSlideViewItemSelected(int index, bool toLeft, bool isSlide)
    {
        if (!isPressing)
            return;

        if (isSlide && curItemIndex > -1)
        {
            // While sliding, items behind the slide direction are ignored: with curItemIndex 3 and
            // a slide to the left, entering item 4 is skipped but entering item 2 is taken.
            if ((toLeft && curItemIndex < index) || (!toLeft && index < curItemIndex))
            {
                return;
            }
        }

        if (index > -1)
        {
            // The item supplies the position, which puts the preview above the card, aligned by
            // the screen half the card is in.
            imagePreviewCard.transform.position = slideViewItems[index].GetPreviewPosition();
            imagePreviewCard.transform.localScale = Vector3.one;
            imagePreviewCard.sprite = Art_Game.Instance().IsRunMode(RunMode.Watch)
                ? Art_SpriteManager.Instance().GetCardBg()
                : Art_SpriteManager.Instance().GetCardSprite(slideViewItems[index].GetCardID());
        }

        curItemIndex = index;
        if (curItemIndex < 0)
            return;

        // Nothing below runs when index is -1.
        int cardId = slideViewItems[curItemIndex].GetCardID();
        curCardData = Art_CardHelper.Instance().GetCardDataByID(cardId);
        UpdateSelectedTableCards(curCardData, true);

        ShowImagePreviewCard(true);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Art_SlideViewItem.OnDrag already filters Watch mode; this check adds Replay.
        if (Art_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Replay))
        {
            return;
        }

        if (enablePlayCard)
        {
            // A drag becomes a play only above the selected card's top edge; below it the loose
            // copy is destroyed, so pulling back into the hand cancels the play.
            if (eventData.position.y > slideViewItems[curItemIndex].GetTopEdgeY())
            {
                if (null != draggedCard)
                {
                    draggedCard.transform.position = eventData.position;
                }
                else
                {
                    int cardId = slideViewItems[curItemIndex].GetCardID();

                    draggedCard = GameObject.Instantiate(Art_Game.Instance().resourceRoot.prefab_HandCard) as GameObject;
                    // The copy is parented to the Canvas, outside the hand, so it can follow the
                    // pointer on its own.
                    draggedCard.transform.SetParent(GameObject.Find("Canvas").transform);
                    draggedCard.transform.localScale = Vector3.one;
                    draggedCard.transform.position = eventData.position;

                    // The copy reuses the hand card prefab, so it carries its own
                    // Art_SlideViewItem whose callbacks are left unset.
                    Art_SlideViewItem scripDraggedCard = draggedCard.GetComponent<Art_SlideViewItem>();
                    scripDraggedCard.imageCard.sprite = Art_SpriteManager.Instance().GetCardSprite(cardId);
                    scripDraggedCard.SetCardID(cardId);
                }

                ShowImagePreviewCard(false);
            }
            else
            {
                if (null != draggedCard)
                {
                    UpdateSelectedTableCards(curCardData, false);

                    DestroyDragCard();
                }
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isPressing = true;
    }

    /// <summary>
    /// Releasing ends the press; if a loose copy exists it is either sent to the table or
    /// discarded, and the preview is hidden in every case.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        isPressing = false;

        if (null != draggedCard)
        {
            // Without a union request any card may be played; with one, the table's current card
            // must share the dragged card's type but differ in bidType, and a table with no
            // current card accepts any card.
            if (!panelTable.isAskForUnion)
            {
                PlayFlyToTableAnimation(curCardData);
                UpdateSelectedTableCards(curCardData, false, true);
            }
            else
            {
                Art_Card_Data curCard = panelTable.GetCurCardData();
                if (curCard != null)
                {
                    if (curCard.type == curCardData.type && curCard.bidType != curCardData.bidType)
                    {
                        PlayFlyToTableAnimation(curCardData);
                        UpdateSelectedTableCards(curCardData, false, true);
                    }
                    else
                    {
                        DestroyDragCard();
                        UpdateSelectedTableCards(curCardData, false);
                    }
                }
                else
                {
                    PlayFlyToTableAnimation(curCardData);
                    UpdateSelectedTableCards(curCardData, false, true);
                }                
            }
        }

        ShowImagePreviewCard(false);
    }

    void DestroyDragCard()
    {
        if (null != draggedCard)
        {
            Destroy(draggedCard);
            draggedCard = null;
        }
    }

    /// <summary>
    /// Needs draggedCard to be set. The copy tweens for 0.3 seconds to the table slot, scaled by
    /// the table card image's size divided by fixed reference dimensions.
    /// </summary>
    public void PlayFlyToTableAnimation(Art_Card_Data cardData)
    {
        if (enablePlayCard)
        {
            panelTable.PreAnimationShowBidPanel(cardData);

            Image tableCardImage = panelTable.GetCardImage(0);
            float width = tableCardImage.rectTransform.rect.width;
            float height = tableCardImage.rectTransform.rect.height;

            draggedCard.transform.DOScale(new Vector3(width / 119.5586f, height / 188.9917f, 1f), 0.3f);
            draggedCard.transform.DOMove(panelTable.GetTargetPos(cardData), 0.3f)
                .OnComplete(() =>
                {
                    // enablePlayCard is checked again because it can change during the 0.3 second
                    // tween; the copy is destroyed either way.
                    if (enablePlayCard)
                    {
                        panelTable.PostAnimationShowBidPanel(cardData);
                        if (cardData.bidType == 5)
                        {
                            panelTable.PlaySplitIntoTwoAnimation();
                        }
                    }

                    DestroyDragCard();
                });
        }
        else
        {
            DestroyDragCard();
        }
    }

    /// <summary>
    /// Changes the active state only when it differs from the requested one.
    /// </summary>
    public void ShowImagePreviewCard(bool isShow)
    {
        if (!isShow && imagePreviewCard.gameObject.activeSelf)
        {
            imagePreviewCard.gameObject.SetActive(false);
        }
        else if (isShow && !imagePreviewCard.gameObject.activeSelf)
        {
            imagePreviewCard.gameObject.SetActive(true);
        }
    }

    public Vector3 GetShowPos()
    {
        switch (curCardData.bidType)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                break;
            case 5:
                break;
            default:
                break;
        }

        return Vector3.one;
    }

    private void HandCardsListSort(List<int> list)
    {
        if (null != list && list.Count > 0)
        {
            // Ascending numeric order.
            list.Sort((int x, int y) => { return x.CompareTo(y); });
        }
    }

    void UpdateSelectedTableCards(Art_Card_Data newCardData, bool isSelected, bool isOnTable = false)
    {

    }
}
