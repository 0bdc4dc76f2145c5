/*
 * Each card face builds its CardBean in Awake from its parent's name, with "(Clone)" removed. A
 * card object not named after a CardKind member therefore keeps code 0. Selection rights are
 * pushed in from outside through the Set…CanBeSelected methods, which also colour the highlight.
 * Input is then checked against them, bAnswerInput and IsMyTurn. Clicks on hand cards play a card
 * or move it to the temporary area, and clicks on supply cards buy or gain. Dragging a hand card
 * upward by more than one cell plays it. Each send to the server first closes interaction in
 * Dominion_Data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using LitJson;

/// <summary>
/// The face ("front") of a card object. Its parent is the card object, named after the card
/// (CardKind), and the last two children of the face are the count image and text of a stack.
/// A click or a drag does what the card's place (warPosition) and the hand's status allow.
/// </summary>
public class Dominion_Card : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Card facts looked up from Dominion_Func by card code in Awake.
    /// </summary>
    public class CardBean
    {
        public int cardcode;
        public int cardtype;
        public int costnum;
        public int isattack;
    }

    /// <summary>
    /// 供应区显示的小图
    /// </summary>
    public Sprite smallSprite;
    /// <summary>
    /// 高亮框，Color为其颜色
    /// </summary>
    public Image lightImage;

    public CardBean cardBean;
    public WarCardPosition warPosition;
    /// <summary>
    /// 是否响应点击
    /// </summary>
    public bool bAnswerInput;
    /// <summary>
    /// Set only by SetHandCardBCanBeSelected: true only in DaPai for a playable card.
    /// </summary>
    public bool bCanDrag;
    /// <summary>
    /// A click in the temporary area returns the card to the hand only while this is set, and
    /// clears it first.
    /// </summary>
    public bool IsCardSelected;
    /// <summary>
    /// 哨兵：已移除的卡牌
    /// </summary>
    public bool isCardHandled;
    /// <summary>
    /// 卡牌原来的父节点，放大查看后回到这里
    /// </summary>
    [System.NonSerialized]
    public Transform parent;
    [HideInInspector]
    public Sequence seq;

    /// <summary>
    /// Backing field; set it through CardNum so the stack badge follows.
    /// </summary>
    private int cardNum;
    /// <summary>
    /// Set by the three Set methods; hand clicks, supply clicks, forerunner clicks and drag-outs
    /// all require it.
    /// </summary>
    private bool bCanBeSelected;
    private Dominion_Animation anim;

    void Awake()
    {
        parent = transform.parent;
        // Instantiated copies carry "(Clone)", which would make the name lookup fail.
        string cardName = parent != null ? parent.name.Replace("(Clone)", "").Trim() : name;
        cardBean = new CardBean();
        // Unknown names leave cardcode 0, and type, cost and attack are still looked up for 0.
        if (Enum.IsDefined(typeof(CardKind), cardName))
        {
            cardBean.cardcode = (int)Enum.Parse(typeof(CardKind), cardName);
        }
        cardBean.cardtype = Dominion_Func.GetCardType(cardBean.cardcode);
        cardBean.costnum = Dominion_Func.GetCardCost(cardBean.cardcode);
        cardBean.isattack = Dominion_Func.GetCardIsAttack(cardBean.cardcode);
    }

    private Dominion_Animation Anim
    {
        get
        {
            if (anim == null)
            {
                // Looked up once at the root and cached.
                anim = transform.root.GetComponent<Dominion_Animation>();
            }
            return anim;
        }
    }

    /// <summary>
    /// 一叠卡牌的张数，多于一张时显示
    /// </summary>
    public int CardNum
    {
        get
        {
            return cardNum;
        }
        set
        {
            cardNum = value;
            int childCount = transform.childCount;
            // With fewer than two children there is no badge, but the count is still stored.
            if (childCount < 2)
            {
                return;
            }
            // Supply piles always show their count, even at 1 or 0; other places show it from 2
            // up, so three Coppers in hand show "3" and one shows nothing.
            bool isSupply = warPosition == WarCardPosition.Purchase || warPosition == WarCardPosition.Cash || warPosition == WarCardPosition.Score;
            bool show = cardNum > 1 || isSupply;
            transform.GetChild(childCount - 1).gameObject.SetActive(show);
            transform.GetChild(childCount - 2).gameObject.SetActive(show);
            Text text = transform.GetChild(childCount - 1).GetComponent<Text>();
            if (text != null)
            {
                text.text = cardNum.ToString();
            }
        }
    }

    public Color Color
    {
        get
        {
            // Without a highlight image the colour reads as clear and writes are dropped.
            return lightImage != null ? lightImage.color : Color.clear;
        }
        set
        {
            if (lightImage != null)
            {
                lightImage.color = value;
            }
        }
    }

    /// <summary>
    /// 供应区：可以购买或获得时高亮
    /// </summary>
    public void SetBuyCardBCanBeSelected(bool b)
    {
        bCanBeSelected = b;
        Color = b ? Color.yellow : Color.clear;
    }

    /// <summary>
    /// 手牌：按手牌状态决定能否选择
    /// </summary>
    public void SetHandCardBCanBeSelected(HandCardStatus status)
    {
        switch (status)
        {
            case HandCardStatus.DaPai:
                // In DaPai only cards allowed by CanPlay are selectable.
                bCanBeSelected = CanPlay();
                break;
            case HandCardStatus.QiPai:
                bCanBeSelected = true;
                break;
            case HandCardStatus.WangZuo:
                // In WangZuo only action cards are selectable.
                bCanBeSelected = cardBean.cardtype == Dominion_Func.CARD_TYPE_ACTION;
                break;
            default:
                bCanBeSelected = false;
                break;
        }
        bCanDrag = status == HandCardStatus.DaPai && bCanBeSelected;
        // In QiPai every card is selectable but unlit; DaPai and WangZuo light only the cards they
        // allow.
        Color = bCanBeSelected && status != HandCardStatus.QiPai ? Color.yellow : Color.clear;
    }

    /// <summary>
    /// 翻看区的卡牌
    /// </summary>
    public void SetHarCardBCanBeSelected(bool b, Color color)
    {
        bCanBeSelected = b;
        Color = color;
    }

    /// <summary>
    /// 新到手的卡牌开始响应操作
    /// </summary>
    public void ActivateCard()
    {
        bAnswerInput = true;
        CanvasGroup group = parent != null ? parent.GetComponent<CanvasGroup>() : null;
        // The parent's CanvasGroup, if any, starts catching raycasts again.
        if (group)
        {
            group.blocksRaycasts = true;
        }
    }

    /// <summary>
    /// Marks this face handled, then destroys the object passed in.
    /// </summary>
    public void DestoryCard(GameObject card)
    {
        isCardHandled = true;
        Destroy(card);
    }

    /// <summary>
    /// 行动阶段可以打出行动卡，购买阶段可以打出钱币卡
    /// </summary>
    private bool CanPlay()
    {
        Dominion_Data data = Dominion_Data.Instance();
        if (cardBean.cardtype == Dominion_Func.CARD_TYPE_ACTION)
        {
            // Action cards need an action left and the action phase not ended; of other types only
            // treasure passes.
            return data.actionNum > 0 && !data.isEndAction;
        }
        return cardBean.cardtype == Dominion_Func.CARD_TYPE_TREASURE;
    }

    private bool IsMyTurn()
    {
        // Only the Play and AI run modes accept input, and then only while interaction is open and
        // no timeout flag is set.
        if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI)
        {
            return false;
        }
        return Dominion_Data.Instance().isOpenInteraction && !Dominion_Data.Instance().TimeoutFlag;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // No clicks while any card is being dragged.
        if (!bAnswerInput || Dominion_FingerController.DragCard != null)
        {
            return;
        }
        switch (warPosition)
        {
            case WarCardPosition.Hand:
                OnClickHandCard();
                break;
            case WarCardPosition.Window:
                // 临时区的卡牌点击后回到手牌
                if (IsCardSelected)
                {
                    IsCardSelected = false;
                    Anim.transTempRoot.GetComponent<Dominion_TempController>().PutCardBackToHand(transform);
                }
                break;
            case WarCardPosition.Purchase:
            case WarCardPosition.Cash:
            case WarCardPosition.Score:
                OnClickSupplyCard();
                break;
            case WarCardPosition.Harbinger:
                if (bCanBeSelected)
                {
                    // Hands the card object, not this face, to the forerunner controller.
                    Anim.transHarbingerRoot.GetComponent<Dominion_HarbingerController>().ShowSelectedCard(parent);
                }
                break;
            default:
                break;
        }
    }

    private void OnClickHandCard()
    {
        // Also requires IsMyTurn, so a lit card still ignores clicks once interaction is closed.
        if (!bCanBeSelected || !IsMyTurn())
        {
            return;
        }
        Dominion_HandCardController handCtrl = Anim.handCtrl;
        switch (handCtrl.HandCardStatus)
        {
            case HandCardStatus.DaPai:
            case HandCardStatus.WangZuo:
                PlayCard();
                break;
            case HandCardStatus.QiPai:
                // 选中一张放到临时区；一叠卡牌只拿出一张
                Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
                Anim.ShowTempCard(TakeOneFromStack(), true);
                break;
            default:
                break;
        }
    }

    private void PlayCard()
    {
        // Interaction is closed and the hand set to OutTurn before sending, so further clicks and
        // drags are refused until something reopens them.
        Dominion_Data.Instance().isOpenInteraction = false;
        Anim.handCtrl.HandCardStatus = HandCardStatus.OutTurn;
        Dominion_AudioManager.Instance().PlayCardSound(cardBean.cardcode);
        NetManager.Instance().netSendMsg.dominion.Send_DAPAI(cardBean.cardcode);
    }

    /// <summary>
    /// 一叠卡牌拿出一张：复制出单张，原来的一叠少一张
    /// </summary>
    private GameObject TakeOneFromStack()
    {
        // A single card moves itself instead of a copy.
        if (CardNum <= 1)
        {
            return parent.gameObject;
        }
        // The copy goes in the same parent at the same place; a stack of 3 leaves 2 behind and
        // sends a copy counting 1.
        GameObject copy = Instantiate(parent.gameObject, parent.position, parent.rotation, parent.parent);
        copy.name = parent.name;
        CardNum--;
        Dominion_Card copyCard = copy.GetComponentInChildren<Dominion_Card>();
        copyCard.CardNum = 1;
        copyCard.warPosition = WarCardPosition.Hand;
        return copy;
    }

    private void OnClickSupplyCard()
    {
        if (!bCanBeSelected || CardNum <= 0 || !IsMyTurn())
        {
            return;
        }
        Dominion_Data data = Dominion_Data.Instance();
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        // A pending gain amount turns the click into a gain instead of a purchase.
        if (data.cardAddGoldNum > 0)
        {
            // 改建、矿山、工匠：获得一张费用不超过cardAddGoldNum的卡牌
            data.cardAddGoldNum = 0;
            Anim.RefreshBuyCard();
            // For code 126 the chosen card is only remembered: the hand switches to discard mode
            // with one card to pick and the confirm buttons, and the send waits for that choice.
            if (data.zhixingCardCode == 126)
            {
                data.cardGetCardCode = cardBean.cardcode;
                data.canSelectCardNum = 1;
                Anim.transTempRoot.GetComponent<Dominion_TempController>().tempCardCount = 0;
                Anim.handCtrl.generalHandCardStatus = HandCardStatus.QiPai;
                Anim.handCtrl.HandCardStatus = HandCardStatus.QiPai;
                Anim.transUIRoot.GetComponent<Dominion_UIRootController>().ChangeButtons(Buttons.QueRenXuanZe);
                return;
            }
            // cardcode is the card being resolved, yichupais the stored card as text and
            // maicardcode and cardtype the clicked supply card.
            JsonData body = new JsonData();
            body["cardcode"] = data.zhixingCardCode;
            body["yichupais"] = data.cardGetCardCode.ToString();
            body["maicardcode"] = cardBean.cardcode;
            body["cardtype"] = cardBean.cardtype;
            data.isOpenInteraction = false;
            NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(body);
            return;
        }
        // A purchase needs a buy left and enough gold: cost 5 with 4 gold does nothing, cost 4
        // with 4 gold sends; nothing is deducted locally.
        if (data.buyNum > 0 && cardBean.costnum <= data.goldNum)
        {
            data.isOpenInteraction = false;
            NetManager.Instance().netSendMsg.dominion.Send_MAIPAI(cardBean.cardcode, cardBean.cardtype);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!bAnswerInput || !bCanDrag)
        {
            return;
        }
        // Drag state is static, so only one card can be dragged at a time and other cards ignore
        // the pointer meanwhile.
        Dominion_FingerController.DragCard = parent.gameObject;
        Dominion_FingerController.DragStartPosition = parent.position;
        Dominion_FingerController.bDragOut = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (Dominion_FingerController.DragCard != parent.gameObject)
        {
            return;
        }
        // Follows the pointer in x and y and keeps z.
        parent.position = new Vector3(eventData.position.x, eventData.position.y, parent.position.z);
        Vector3 delta = parent.position - Dominion_FingerController.DragStartPosition;
        // Only a rise of more than one hand cell above the start counts; moving down or sideways
        // never does.
        Dominion_FingerController.bDragOut = delta.y > Dominion_HandCardController.CELL_SIZE.y;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (Dominion_FingerController.DragCard != parent.gameObject)
        {
            return;
        }
        bool dragOut = Dominion_FingerController.bDragOut;
        // The card always slides back over 0.2 s, even when it is played; the shared drag state is
        // then reset.
        parent.DOMove(Dominion_FingerController.DragStartPosition, 0.2f);
        Dominion_FingerController.ResetDrag();
        // 手牌拖出手牌区即打出
        if (dragOut && warPosition == WarCardPosition.Hand && bCanBeSelected && IsMyTurn())
        {
            PlayCard();
        }
    }
}
