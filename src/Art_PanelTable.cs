/*
 * Drives the table area where up to two bid cards are shown in slots built from objectBidPos, each
 * with a child border image and a child card image. The current cards live in curCardData (slot 0)
 * and curSecondCardData (slot 1). Server results arrive through ShowContentCards, which rewrites
 * that state and then redraws. Animated plays go through PreAnimationShowBidPanel, then a move
 * toward GetTargetPos, then PostAnimationShowBidPanel, and all three pick the slot by the same
 * rule: a bidType 5 card in slot 0 lets a card of the same type and another bidType join slot 1.
 * RemoveCard and the drag helpers take cards back off and refresh the borders and titles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class Art_PanelTable : MonoBehaviour {

    /// <summary>
    /// Slot roots; the methods below index slots 0 to 2 directly, so at least three entries are
    /// assumed, and slots 0 and 1 are the ones that hold cards.
    /// </summary>
    public GameObject[] objectBidPos;
    public Image imageBidTitle;
    public GameObject objectBidNoteTitle;

    /// <summary>
    /// Filled in Awake from each slot's child named ImageBorder; an active border marks an empty
    /// slot waiting for a card.
    /// </summary>
    private Image[] imageBorders = new Image[3];
    private Image[] imageCards = new Image[3];
    public Art_SlideViewTableCard[] slideViewTableCards;
    //for dragging the bid
    public Transform pos_Left, pos_Center, pos_Right;
    /// <summary>
    /// Slot 0 and slot 1 card data; null means the slot is empty, and slot 1 is only filled while
    /// slot 0 holds a card.
    /// </summary>
    private Art_Card_Data curCardData, curSecondCardData;    //For union
    /// <summary>
    /// True while slot 0 holds a bidType 5 card and slot 1 is shown empty, waiting for a matching
    /// card; ShowContentCards and GetUnionCardNo read it.
    /// </summary>
    public bool isAskForUnion = false;

    /// <summary>
    /// Caches the border and card images per slot by child name, so each slot object needs children
    /// named ImageBorder and ImageCard before this runs.
    /// </summary>
    void Awake()
    {
        for(int i = 0; i < objectBidPos.Length; i++)
        {
            imageBorders[i] = objectBidPos[i].transform.Find("ImageBorder").GetComponent<Image>();
            imageCards[i] = objectBidPos[i].transform.Find("ImageCard").GetComponent<Image>();
        }
    }

    /// <summary>
    /// Returns true exactly when the card GetBidType reports (slot 1 if present, else slot 0) has
    /// bidType 4. For example, slot 0 with bidType 5 and slot 1 with bidType 4 gives true; slot 0
    /// alone with bidType 5 gives false.
    /// </summary>
    public bool isBidTypeFixed()
    {
        if(curSecondCardData != null)
        {
            if(curSecondCardData.bidType == 4)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else if(curCardData != null)
        {
            if(curCardData.bidType == 5)
            {
                if(curSecondCardData != null && curSecondCardData.bidType == 4)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if(curCardData.bidType == 4)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Slot 1 takes priority over slot 0; -1 means no card is on the table.
    /// </summary>
    public int GetBidType()
    {
        if (curSecondCardData != null)
        {
            return curSecondCardData.bidType;
        }
        else if (curCardData != null)
        {
            return curCardData.bidType;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Returns { slot 0 ID, slot 1 ID }, with -1 for an empty slot, so the array always has two
    /// entries.
    /// </summary>
    public int[] GetBidCardNos()
    {
        int[] cardNos = new int[2] { -1, -1 };
        if (curCardData != null)
        {
            cardNos[0] = curCardData.ID;
        }
        else
        {
            cardNos[0] = -1;
        }

        if (curSecondCardData != null)
        {
            cardNos[1] = curSecondCardData.ID;
        }
        else
        {
            cardNos[1] = -1;
        }
        return cardNos;
    }

    /// <summary>
    /// Gives the slot 1 card ID only while a union is being asked for; otherwise -1.
    /// </summary>
    public int GetUnionCardNo()
    {
        if (isAskForUnion)
        {
            if (curSecondCardData != null)
            {
                return curSecondCardData.ID;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            return -1;
        }
    }

    //用于发牌时界面以及牌面的更新
    public void SetPositionObjectActive(int[] pos)
    {
        // Hides all three slots first, then shows only the listed indices; null or an empty array
        // leaves every slot hidden. Each index must be 0 to 2.
        for(int i = 0; i < 3; i++)
        {
            objectBidPos[i].SetActive(false);
        }
        if(pos != null && pos.Length > 0)
        {
            for(int i = 0; i < pos.Length; i++)
            {
                objectBidPos[pos[i]].SetActive(true);
            }
        }
    }

    public void UpdateNoteTitle()
    {
        // The note title is shown only when slot 0 is empty, that is, while nothing has been bid
        // yet.
        if(curCardData != null)
        {
            DismissBidNoteTitle();
        }
        else
        {
            ShowBidNoteTitle();
        }
    }

    public void UpdateImageCards()
    {
        // Syncs the two card images with the data: a filled slot gets its sprite looked up by card
        // ID, and an empty slot hides its image.
        if(curCardData != null)
        {
            imageCards[0].sprite = Art_SpriteManager.Instance().GetCardSprite(curCardData.ID);
            imageCards[0].gameObject.SetActive(true);
        }
        else
        {
            imageCards[0].gameObject.SetActive(false);
        }

        if (curSecondCardData != null)
        {
            imageCards[1].sprite = Art_SpriteManager.Instance().GetCardSprite(curSecondCardData.ID);
            imageCards[1].gameObject.SetActive(true);
        }
        else
        {
            imageCards[1].gameObject.SetActive(false);
        }
    }

    private void UpdateImageBorders()
    {
        // With a card in slot 0 the border moves to slot 1 as the next drop target; with none,
        // slot 0 is re-centered and shows its own border.
        if(curCardData != null)
        {
            imageBorders[0].gameObject.SetActive(false);
            imageBorders[1].gameObject.SetActive(true);
        }
        else
        {
            objectBidPos[0].transform.position = pos_Center.position;
            imageBorders[0].gameObject.SetActive(true);
            imageBorders[1].gameObject.SetActive(false);
        }
    }
    //Bidding Card
    public void SetStartSelectCardsVisible(bool enable)
    {
        // Enabling shows slot 0 as an empty centered border with the note title; disabling hides
        // slot 0 entirely along with the note title.
        if(enable)
        {
            objectBidPos[0].SetActive(true);
            imageBorders[0].gameObject.SetActive(true);
            imageCards[0].gameObject.SetActive(false);      //dismiss the big dragging card
            ShowBidNoteTitle();
            objectBidPos[0].transform.position = pos_Center.position;
        }
        else
        {
            objectBidPos[0].SetActive(false);
            imageBorders[0].gameObject.SetActive(false);    //dismiss the big border
            imageCards[0].gameObject.SetActive(false);      //dismiss the dragging card
            DismissBidNoteTitle();
        }
    }

    //根据牌面类型展示牌面
    public void ShowContentCards(int[] cardNos)
    {
        //先根据Title绘制牌
        if (cardNos != null)
        {
            // State is only rewritten when IDs arrive; with null the existing cards are simply
            // redrawn.
            DismissBidNoteTitle();
            // Two IDs replace both slots: the bidType 5 card goes to slot 0 and the other to slot
            // 1. For example, [A (bidType 5), B (bidType 3)] gives slot 0 = A and slot 1 = B, and
            // no union is pending.
            if (cardNos.Length == 2)
            {//如果是两张牌，肯定有带二的
                Art_Card_Data cardData;
                foreach (int ID in cardNos)
                {
                    cardData = Art_CardHelper.Instance().GetCardDataByID(ID);
                    if (cardData.bidType == 5)
                    {       //两个必然是带二的一对
                        this.curCardData = cardData;
                    }
                    else
                    {
                        this.curSecondCardData = cardData;
                    }
                }
                isAskForUnion = false;
            }
            else if (cardNos.Length == 1)
            {
                // A single ID either completes or replaces the current bid, or, if slot 0 is empty
                // or holds the same card, becomes slot 0.
                Art_Card_Data cardData = Art_CardHelper.Instance().GetCardDataByID(cardNos[0]);
                //两次都是一张牌，加带二的牌，新牌
                if (this.curCardData != null && this.curCardData.ID != cardData.ID)
                {
                    // A new card arriving during a pending union fills slot 1; otherwise it
                    // replaces the whole bid and slot 1 is cleared. Either way, the union request
                    // ends.
                    if(isAskForUnion)
                    {
                        this.curSecondCardData = cardData;
                    }
                    else
                    {
                        this.curCardData = cardData;
                        this.curSecondCardData = null;
                    }
                    isAskForUnion = false;
                }
                else
                {//如果是一张牌，并且是带二的牌，则改写牌数据
                    // Only a bidType 5 card opens a union request; slot 1 is left untouched here.
                    if(cardData.bidType == 5)
                    {
                        isAskForUnion = true;
                    }
                    else
                    {
                        isAskForUnion = false;
                    }
                    this.curCardData = cardData;
                }
            }
        }

        // The title follows GetBidType, so with two cards it shows slot 1's bid type.
        ShowBidText(GetBidType());

        //再根据服务器最新传过来的牌数据绘制牌面
        if (!isAskForUnion)
        {
            // The redraw branch is chosen by the flag just set: a pending union shows slot 0 plus
            // an empty slot 1; otherwise the stored cards are shown.
            ShowBidedCards();
        }
        else
        {
            ShowAskForUnionCard();
        }
    }

    public void DismissTitleAndBorder()
    {
        // Hides the bid title and all three borders but leaves the slot objects and card images as
        // they are.
        imageBidTitle.gameObject.SetActive(false);
        imageBorders[0].gameObject.SetActive(false);
        imageBorders[1].gameObject.SetActive(false);
        imageBorders[2].gameObject.SetActive(false);
    }

    public void DismissContent()
    {
        // Clears the data first, so later redraws see an empty table.
        InitCardNoData();
        DismissBidText();
        DissmisCards();
        isAskForUnion = false;
    }

    //随系统自动展示已绘制的牌面
    private void ShowBidedCards()
    {
        // With no card in slot 0 nothing is drawn, and the slots keep their previous visibility.
        // Two cards are laid out left and right, and one card is centered.
        isAskForUnion = false;
        if (curCardData != null)
        {
            if (curSecondCardData != null)
            {
                objectBidPos[0].SetActive(true);
                objectBidPos[1].SetActive(true);
                imageCards[0].sprite = Art_SpriteManager.Instance().GetCardSprite(curCardData.ID);
                imageCards[0].gameObject.SetActive(true);
                imageCards[1].sprite = Art_SpriteManager.Instance().GetCardSprite(curSecondCardData.ID);
                imageCards[1].gameObject.SetActive(true);
                imageBorders[0].gameObject.SetActive(false);
                imageBorders[1].gameObject.SetActive(false);
                objectBidPos[0].transform.position = pos_Left.position;
                objectBidPos[1].transform.position = pos_Right.position;
            }
            else
            {
                objectBidPos[0].SetActive(true);
                objectBidPos[1].SetActive(false);
                imageCards[0].sprite = Art_SpriteManager.Instance().GetCardSprite(curCardData.ID);
                imageCards[0].gameObject.SetActive(true);
                imageBorders[0].gameObject.SetActive(false);
                objectBidPos[0].transform.position = pos_Center.position;
            }
        }
    }

    private void ShowAskForUnionCard()
    {
        // Requires curCardData to be set. Slot 0 shows its card on the left, while slot 1 on the
        // right shows only its border, as the drop target for the matching card.
        isAskForUnion = true;
        //just show the askForUnion card, the target card
        objectBidPos[0].SetActive(true);
        objectBidPos[1].SetActive(true);
        imageCards[0].sprite = Art_SpriteManager.Instance().GetCardSprite(curCardData.ID);
        imageCards[0].gameObject.SetActive(true);
        imageCards[1].gameObject.SetActive(false);
        imageBorders[0].gameObject.SetActive(false);
        imageBorders[1].gameObject.SetActive(true);      
        objectBidPos[0].transform.position = pos_Left.position;
        objectBidPos[1].transform.position = pos_Right.position;
    }

    public void InitCardNoData()
    {
        curCardData = null;
        curSecondCardData = null;
        isAskForUnion = false;
    }

    private void DissmisCards()
    {
        // Hides every slot together with its card and border, including slot 2.
        objectBidPos[0].gameObject.SetActive(false);
        objectBidPos[1].gameObject.SetActive(false);
        objectBidPos[2].gameObject.SetActive(false);
        imageCards[0].gameObject.SetActive(false);
        imageCards[1].gameObject.SetActive(false);
        imageCards[2].gameObject.SetActive(false);
        imageBorders[0].gameObject.SetActive(false);
        imageBorders[1].gameObject.SetActive(false);
        imageBorders[2].gameObject.SetActive(false);
    }

    public void DismissCard(int index)
    {
        // The index must be 0 to 2; the slot's data is left unchanged.
        objectBidPos[index].gameObject.SetActive(false);
        imageCards[index].gameObject.SetActive(false);
        imageBorders[index].gameObject.SetActive(false);
    }

    //用于动画展示牌面时的边框处理
    private void UpdateAnimImageBorders()
    {
        // The border marks the first empty slot: slot 0 when no card is set, slot 1 when only slot
        // 0 is filled, and none when both are filled.
        if(curCardData == null)
        {
            imageBorders[0].gameObject.SetActive(true);
            imageBorders[1].gameObject.SetActive(false);
        }
        else
        {
            imageBorders[0].gameObject.SetActive(false);
            if (curSecondCardData == null)
            {
                imageBorders[1].gameObject.SetActive(true);
            }
            else
            {
                imageBorders[1].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Maps bidType n to bidTitle[n - 1]. For -1 or any value outside 1 to 5, the title is still
    /// activated, but with no sprite.
    /// </summary>
    public void ShowBidText(int bidType)
    {
        Sprite sprite = null;
        switch (bidType)
        {
            case 1: sprite = Art_SpriteManager.Instance().bidTitle[0]; break;
            case 2: sprite = Art_SpriteManager.Instance().bidTitle[1]; break;
            case 3: sprite = Art_SpriteManager.Instance().bidTitle[2]; break;
            case 4: sprite = Art_SpriteManager.Instance().bidTitle[3]; break;
            case 5: sprite = Art_SpriteManager.Instance().bidTitle[4]; break;
        }
        imageBidTitle.sprite = sprite;
        imageBidTitle.gameObject.SetActive(true);
    }

    public void DismissBidText()
    {
        imageBidTitle.gameObject.SetActive(false);
    }

    /// <summary>
    /// Prepares the slots before a new card animates in. If slot 0 holds a bidType 5 card and the
    /// new card has the same type but a different bidType, slot 0 is kept, slot 1 is cleared and
    /// placed on the right, and both slots are shown. In every other case, the table is emptied,
    /// and slot 0 is centered with its border as the target. This must run before
    /// PostAnimationShowBidPanel, which does not clear slot 1 itself.
    /// </summary>
    public void PreAnimationShowBidPanel(Art_Card_Data newCardData)
    {
        //Update the ImageBorders and ImageCard
        if(curCardData != null)
        {
            if(curCardData.bidType == 5)
            {
                if(curCardData.type == newCardData.type && newCardData.bidType != 5)
                {
                    objectBidPos[1].transform.position = pos_Right.position;
                    SetPositionObjectActive(new int[] { 0, 1 });
                    this.curSecondCardData = null;
                }
                else
                {
                    objectBidPos[0].transform.position = pos_Center.position;
                    SetPositionObjectActive(new int[] { 0});
                    this.curCardData = null;
                    this.curSecondCardData = null;
                    DismissBidText();
                }
            }
            else
            {
                objectBidPos[0].transform.position = pos_Center.position;
                SetPositionObjectActive(new int[] { 0});
                this.curCardData = null;
                this.curSecondCardData = null;
                DismissBidText();
            }
        }
        else
        {
            objectBidPos[0].transform.position = pos_Center.position;
            SetPositionObjectActive(new int[] { 0 });           
            this.curCardData = null;
            this.curSecondCardData = null;
            DismissBidText();
        }
        UpdateImageCards();
        UpdateAnimImageBorders();
    }

    /// <summary>
    /// Commits the animated card using the same condition as PreAnimationShowBidPanel: the joining
    /// case fills slot 1, and any other case makes the new card slot 0. The title uses the new
    /// card's bidType, not GetBidType.
    /// </summary>
    public void PostAnimationShowBidPanel(Art_Card_Data newCardData)
    {
        //Update the ImageBorders and ImageCard
        if (curCardData != null)
        {
            if (curCardData.bidType == 5)
            {
                if (curCardData.type == newCardData.type && newCardData.bidType != 5)
                {
                    curSecondCardData = newCardData;
                }
                else
                {
                    curCardData = newCardData;
                }
            }
            else
            {
                curCardData = newCardData;
            }
        }
        else
        {
            curCardData = newCardData;
        }
        ShowBidText(newCardData.bidType);
        UpdateImageCards();
        UpdateAnimImageBorders();
        UpdateNoteTitle();
    }

    public void DismissBidPanel()
    {
        SetPositionObjectActive(null);
        DismissBidText();
    }

    /// <summary>
    /// Both slots start stacked at the center and move apart to the left and right with DOTween
    /// over 0.3 seconds.
    /// </summary>
    public void PlaySplitIntoTwoAnimation()
    {
        objectBidPos[0].SetActive(true);
        objectBidPos[1].SetActive(true);
        //set the current position to the middle position
        objectBidPos[0].transform.position = pos_Center.position;
        objectBidPos[1].transform.position = pos_Center.position;

        //play the animation
        objectBidPos[0].transform.DOMove(pos_Left.position, 0.3f);
        objectBidPos[1].transform.DOMove(pos_Right.position, 0.3f);
    }

    /// <summary>
    /// Uses the same rule as the pre- and post-animation methods: 1 only when the new card joins a
    /// bidType 5 card of the same type; otherwise 0.
    /// </summary>
    public int GetTargetPosIndex(Art_Card_Data newCardData)
    {
        if (curCardData != null)
        {
            if (curCardData.bidType == 5)
            {
                if (curCardData.type == newCardData.type && newCardData.bidType != 5)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }
        else
        {
            return 0;
        }
    }

    public Vector3 GetTargetPos(Art_Card_Data newCardData)
    {
        // Reads the slot's current transform, so it reflects the positions set by
        // PreAnimationShowBidPanel if that ran first.
        return objectBidPos[GetTargetPosIndex(newCardData)].transform.position;
    }

    public Art_Card_Data GetCurCardData()
    {
        return curCardData;
    }

    public Art_Card_Data GetCurSecondCardData()
    {
        return curSecondCardData;
    }

    public void ClearCurSecondCardData()
    {
        curSecondCardData = null;
    }

    public List<int> GetCardPosIndexList()
    {
        // Lists the filled slots, for example [0] with one card or [0, 1] with two.
        List<int> result = new List<int>();
        if(curCardData != null)
        {
            result.Add(0);
        }

        if(curSecondCardData != null)
        {
            result.Add(1);
        }
        return result;
    }

    public int GetCardPosIndexByCardID(int cardID, int posCount)
    {
        Art_Card_Data cardData = Art_CardHelper.Instance().GetCardDataByID(cardID);
        // For a single shown position, a bidType 5 card or a first card goes to slot 0, and a
        // non-5 card added to an existing bid goes to slot 1. With two positions, bidType 5
        // decides between slots 0 and 1. Any other count gives 0.
        if(posCount == 1)
        {
            if(cardData.bidType == 5)
            {
                return 0;
            }
            else
            {
                if(curCardData == null)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
        }
        else if(posCount == 2)
        {
            if(cardData.bidType == 5)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            return 0;
        }
    }

    public Image GetCardImage(int index)
    {
        return imageCards[index];
    }

    public void AdjustCardImagePos(int[] cardIDs)
    {
        // Applies the layout that ShowContentCards will produce for these IDs: two cards, a
        // bidType 5 card, or a card added to an existing slot 0 use left and right; a lone first
        // card is centered. Null changes nothing.
        if(cardIDs != null)
        {
            if(cardIDs.Length == 2)
            {
                objectBidPos[0].transform.position = pos_Left.position;
                objectBidPos[1].transform.position = pos_Right.position;
            }
            else if(cardIDs.Length == 1)
            {
                Art_Card_Data cardData = Art_CardHelper.Instance().GetCardDataByID(cardIDs[0]);
                if(cardData.bidType == 5)
                {
                    objectBidPos[0].transform.position = pos_Left.position;
                    objectBidPos[1].transform.position = pos_Right.position;
                }
                else if (curCardData != null)
                {
                    objectBidPos[0].transform.position = pos_Left.position;
                    objectBidPos[1].transform.position = pos_Right.position;
                }
                else
                {
                    objectBidPos[0].transform.position = pos_Center.position;
                }
            }
        }
    }

    public Art_Card_Data GetCardDataByIndex(int index)
    {
        // Only 0 and 1 hold cards; any other index returns null.
        if(index == 0)
        {
            return curCardData;
        }
        else if(index == 1)
        {
            return curSecondCardData;
        }
        else
        {
            return null;
        }
    }

    public void SetDraggingDisplayTransparent(bool isTransparent, int draggingPosIndex )
    {
        if(isTransparent)
        {//透明
            // Alpha 119 of 255 dims the images while dragging.
            imageBidTitle.color = new Color32(255, 255, 255, 119);
            if (this.curSecondCardData == null)
            {//只有一张牌，只需要将当前选中的牌更改为Transparent显示即可
                imageCards[0].color = new Color32(255, 255, 255, 119);
                imageBorders[1].color = new Color32(255, 255, 255, 119);
            }
            else
            {
                // Dragging slot 0 dims both cards, because RemoveCard(0) also clears slot 1;
                // dragging slot 1 dims only that card.
                if (draggingPosIndex == 0)
                {//拖动的是第一张牌，需要将两张牌都更改为透明
                    imageCards[0].color = new Color32(255, 255, 255, 119);
                    imageCards[1].color = new Color32(255, 255, 255, 119);
                }
                else
                {
                    imageCards[1].color = new Color32(255, 255, 255, 119);
                }
            }
        }
        else
        {//不透明
            // Restores full opacity on the title, both cards and both borders, whichever slot was
            // dragged.
            imageBidTitle.color = new Color32(255, 255, 255, 255);
            this.imageCards[0].color = new Color32(255, 255, 255, 255);
            this.imageCards[1].color = new Color32(255, 255, 255, 255);
            imageBorders[0].color = new Color32(255, 255, 255, 255);
            imageBorders[1].color = new Color32(255, 255, 255, 255);
        }
    }

    public void RemoveCard(int posIndex)
    {
        // Removing slot 0 also clears slot 1, since slot 1 cannot stand alone; other indices
        // change no data but still refresh the display.
        if(posIndex == 0)
        {
            curCardData = null;
            curSecondCardData = null;
        }
        else if(posIndex == 1)
        {
            curSecondCardData = null;
        }

        //当前界面更新牌面
        UpdateImageCards();
        UpdateImageBorders();
        UpdateNoteTitle();
        // The title follows whatever card remains, or is hidden when the table is empty.
        if(curCardData != null)
        {
            ShowBidText(GetBidType());
        }
        else
        {
            DismissBidText();
        }       
    }

    public void ShowBidNoteTitle()
    {
        objectBidNoteTitle.SetActive(true);
    }

    public void DismissBidNoteTitle()
    {
        objectBidNoteTitle.SetActive(false);
    }

    public void SetCardsDraggedEnable(bool enableDrag)
    {
        // Passes the same drag setting to every slide view; a null array is skipped.
        if(slideViewTableCards != null)
        {
            foreach(Art_SlideViewTableCard slideView in slideViewTableCards)
            {
                slideView.SetDragEnable(enableDrag);
            }
        }
    }

    public void SetAakForUnionCardsDraggedEnable()
    {
        // Only with exactly two slide views: the first is locked and the second stays draggable,
        // so only the card that can answer the union can be dragged.
        if(slideViewTableCards != null && slideViewTableCards.Length == 2)
        {
            slideViewTableCards[0].SetDragEnable(false);
            slideViewTableCards[1].SetDragEnable(true);
        }
    }
}
