/*
 * Animates card objects on a Unity UI card table with DOTween, and turns buy-selection on and off
 * for the supply cards. It moves cards between the hand, the shown row, the supply roots, the temp
 * and harbinger areas, the discard targets and the face-down card panels of other players. Moves
 * into the shown row run one at a time: bDaPai marks a move in progress, and later requests wait
 * in DaPaiQueue until the running move completes. Add and remove animations on another player's
 * panel are serialized per player index through dotweenPlayings and PlayerCards, which
 * InitQueueList fills after Start. Positions are converted between screen space and a fixed layout
 * space so that offsets such as SHOWN_CARD_SIZE can be added in layout units.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Expects a Dominion_GameProcedure and a CanvasScaler on the same GameObject and a
/// Dominion_HandCardController among its children. Most public methods take an Action that runs
/// when the animation finishes, or right away when an early check ends the call.
/// </summary>
public class Dominion_Animation : MonoBehaviour
{
    /// <summary>
    /// Prefab for a face-down card in another player's HandCard panel. Its rect size also sets the
    /// size of the discard preview built in ChangeAbandonCardWithAbandonList.
    /// </summary>
    public GameObject playerCard;
    /// <summary>
    /// Prefab shown over the last face-down card of a player for 1.5 s by ShowMoatCardAtPlayer.
    /// </summary>
    public GameObject moatCard;

    /// <summary>
    /// Children are indexed by player index. DaPaiWatch reads a "Card" child and
    /// PlayerShowBanditCard reads a "Shown" child under each entry.
    /// </summary>
    [Space, SerializeField] public Transform transPlayerShowRoot;
    [SerializeField] public Transform transCashRoot;
    [SerializeField] public Transform transScoreRoot;
    [SerializeField] public Transform transPurchaseRoot;
    [SerializeField] public Transform transAbandonRoot;
    [SerializeField] public Transform transReadyRoot;
    [SerializeField] public Transform transShownRoot;
    [SerializeField] public Transform transHandRoot;
    [SerializeField] public Transform transUIRoot;
    [SerializeField] public Transform transHarbingerRoot;
    [SerializeField] public Transform transTempRoot;
    [SerializeField] public Transform transDestroyRoot;
    [SerializeField] public Transform transTopAnimationRoot;
    [SerializeField] public Transform transBg;

    public Vector3 LerpCenter;
    public Vector3 screenMiddle;
    public float radius;
    public Vector2 cardSize;
    public Vector2 bgSize;

    public string[] testData;


    /// <summary>
    /// Size of a card in the shown row, in layout units. DaPaiMove scales a hand card by
    /// SHOWN_CARD_SIZE / CELL_SIZE, and the row layout steps by its width.
    /// </summary>
    public static Vector2 SHOWN_CARD_SIZE = new Vector2(100, 150);
    /// <summary>
    /// Width limit of the shown row. With 5 units of spacing each card takes 105, so the
    /// side-by-side test (size + 1) * 105 &lt; 780 holds up to size 6, which places 7 cards 105
    /// units apart before layout switches to the tighter modes.
    /// </summary>
    public static Vector2 SHOWN_PANEL_SIZE = new Vector2(780, 150);
    /// <summary>
    /// Gap between neighbouring shown cards in DaPaiMove. The compression branch lowers it, and
    /// ResetShownCardSpacing sets it back to 5.
    /// </summary>
    float shownCardSpacing = 5f;
    public static Vector2 BANDIT_CARD_SIZE = new Vector2(94.84f, 144);

    public Dominion_GameProcedure pro;
    public Dominion_HandCardController handCtrl;

    /// <summary>
    /// Holds shown-row moves requested while bDaPai is true. DaPaiMove's completion takes one entry
    /// off the queue and starts it, so queued moves run in FIFO order.
    /// </summary>
    private Queue<DaPaiMoveBean> DaPaiQueue = new Queue<DaPaiMoveBean>();

    /// <summary>
    /// Set at the start of DaPaiMove and cleared in its OnComplete. Every caller that moves a card
    /// into the shown row checks it to decide between queueing and starting the move.
    /// </summary>
    public bool bDaPai = false;
    /// <summary>
    /// Number of times DaPaiMove has compressed the shown row. The step used for re-spacing is
    /// SHOWN_CARD_SIZE.x / 2^scaleTimes, so it halves with each compression.
    /// </summary>
    private int scaleTimes = 0;

    /// <summary>
    /// One queue per player index. It holds add or remove animations that arrived while that
    /// player's panel was still animating.
    /// </summary>
    private List<Queue<PlayerCardBean>> PlayerCards;
    /// <summary>
    /// Busy flag per player index, set by AddCard and ReduceCard. CheckPlayerQueue clears it once
    /// the queue for that index is empty.
    /// </summary>
    private List<bool> dotweenPlayings;

    /// <summary>
    /// The per-player lists start empty here. InitQueueList must run before any per-player add or
    /// remove call indexes them.
    /// </summary>
    private void Start()
    {
        pro = GetComponent<Dominion_GameProcedure>();
        handCtrl = GetComponentInChildren<Dominion_HandCardController>();
        PlayerCards = new List<Queue<PlayerCardBean>>();
        dotweenPlayings = new List<bool>();
    }

    /// <summary>
    /// Waits twenty one-second steps, then passes each listed code through DaPai(int). DaPai
    /// returns early for any name it cannot find in the hand.
    /// </summary>
    IEnumerator CountDownStatus()
    {
        int n = 20;
        WaitForSeconds wait = new WaitForSeconds(1f);
        while (n > 0)
        {
            yield return wait;
            n--;
        }
        int[] handcard1 = new int[] { 101,104,107,102,109,103,108,104,105,105,106,107,108,109,110,111,112,113,114,106,115,116,117,118,119,120,121,122,123,124,125,101,102,103,104,104,105,105,106,106,107,107,108,108,109,109,110,111,112,113,114,115,116,117,118,119,120,121,122,123,124,125};
        foreach (int cardCode in handcard1)
        {
            DaPai(cardCode, null, false);
        }
    }

    /// <summary>
    /// Adds one queue and one false busy flag per player: two in AI mode, otherwise one per room
    /// member. A second call appends more slots rather than replacing the first ones.
    /// </summary>
    public void InitQueueList()
    {
        if (Dominion_Data.runMode == Dominion_RunMode.AI)
        {
            for (int i = 0; i < 2; i++)
            {
                PlayerCards.Add(new Queue<PlayerCardBean>());
                dotweenPlayings.Add(false);
            }
        }
        else
        {
            int count = NetManager.Instance().userData.roomMemberDataList.Count;
            for (int i = 0; i < count; i++)
            {
                PlayerCards.Add(new Queue<PlayerCardBean>());
                dotweenPlayings.Add(false);
            }
        }
    }

    /// <summary>
    /// Arc points written by GetPath and read by ClearHandCard's DOPath. Each GetPath call clears
    /// this list and refills it, so the most recent call decides the path.
    /// </summary>
    public List<Vector3> NewPath = new List<Vector3>();
    /// <summary>
    /// Reused buffer that GetPlayerCardPosition returns. A later call overwrites positions that an
    /// earlier caller still holds.
    /// </summary>
    List<Vector3> playerPositions = new List<Vector3>();

    #region 人物牌
    /// <summary>
    /// Creates a card object for each name at startPosition, invisible and scaled to that position.
    /// Each card then tweens into the slot that handCtrl.insertPosition gives it, with a 0.2 s
    /// stagger per card. The callback runs once, after the last sequence completes.
    /// </summary>
    public void ChouPai(List<string> cards, Action ChouPaiCallback = null, Transform startPosition = null, int userid = 0)
    {
        // An empty list ends the call right away, so the ready-root update added below never runs
        // for it.
        if (cards.Count == 0)
        {
            ChouPaiCallback?.Invoke();
            return;
        }
        if (startPosition == null)
        {
            startPosition = transReadyRoot;
        }
        // The ready-pile refresh is added after the caller's callback, so it runs second. When the
        // caller passed no callback, the delegate becomes non-null here, and that lets the
        // completion branch below run.
        if (startPosition == transReadyRoot)
        {
            ChouPaiCallback += () =>
            {
                transReadyRoot.GetComponent<Dominion_ReadyController>().ChangeReadyCardRoot(userid);
            };
        }
        // Hand cards stop taking raycasts during the animation. The final OnComplete turns them
        // back on, inside the same branch that runs the callback.
        foreach (Transform trans in transHandRoot)
        {
            CanvasGroup group = trans.GetComponent<CanvasGroup>();
            if (group)
            {
                group.blocksRaycasts = false;
            }

        }

        // Handles a drag in progress whose card has moved more than one unit right and one unit up
        // from its start. A dragged copy is destroyed, while a dragged original is put back at its
        // start position. The drag state is then reset before new cards arrive.
        if (Dominion_FingerController.bDragOut && Dominion_FingerController.DragCard != null)
        {
            if (Dominion_FingerController.DragCard.transform.position.x - Dominion_FingerController.DragStartPosition.x > 1)
            {
                if (Dominion_FingerController.DragCard.transform.position.y - Dominion_FingerController.DragStartPosition.y > 1)
                {
                    if (Dominion_FingerController.CopyCard != null)
                    {
                        UnityEngine.Object.DestroyImmediate(Dominion_FingerController.DragCard);
                    }
                    else
                    {
                        Dominion_FingerController.DragCard.transform.position = Dominion_FingerController.DragStartPosition;
                    }
                    Dominion_FingerController.ResetDrag();
                }
            }
        }

        List<GameObject> handcards = new List<GameObject>();
        Rect shownPanelRect = startPosition.GetComponent<RectTransform>().rect;
        Vector2 cellSize = Dominion_HandCardController.CELL_SIZE;
        // The starting scale divides startPosition's rect x and y by CELL_SIZE. The sequence below
        // tweens the scale to 1.
        Vector3 ddScale = new Vector3(shownPanelRect.x / cellSize.x, shownPanelRect.y / cellSize.y, 1f);
        foreach (string card in cards)
        {
            // The new card is parented under the top animation root and set to alpha 0, so it
            // appears only as the fade tween runs.
            GameObject HandCardGo = Instantiate(pro.GetCardPrefab(card), startPosition.position, Quaternion.identity, transTopAnimationRoot);
            HandCardGo.name = card;
            HandCardGo.GetComponent<CanvasGroup>().alpha = 0;
            Dominion_Card HandCard = HandCardGo.GetComponentInChildren<Dominion_Card>();
            HandCard.CardNum = 1;
            HandCard.warPosition = WarCardPosition.Hand;
            RectTransform trans = HandCardGo.GetComponent<RectTransform>();
            trans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, cellSize.x);
            trans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, cellSize.y);
            HandCardGo.transform.localScale = ddScale;
            int childCount = HandCard.transform.childCount;
            // Turns off the last two children of the card. Elsewhere in this class those two
            // children form the count display for stacks of more than one card.
            HandCard.transform.GetChild(childCount - 1).gameObject.SetActive(false);
            HandCard.transform.GetChild(childCount - 2).gameObject.SetActive(false);
            handcards.Add(HandCardGo);
        }
        List<int> HandCardCode = new List<int>();
        foreach (GameObject gameobj in handcards)
        {
            HandCardCode.Add(gameobj.GetComponentInChildren<Dominion_Card>().cardBean.cardcode);
        }
        // Each key encodes a slot. key % 10000 / 10 is the sibling index and key % 10 == 0 marks a
        // card already in the hand; for example 12031 gives sibling 203 and a new card. Entries
        // are paired with handcards by enumeration order, so insertPosition must return them in
        // the order of HandCardCode.
        Dictionary<int, Vector3> positions = handCtrl.insertPosition(HandCardCode);
        int orderid = 0;
        int sequenceCount = 0;
        foreach (KeyValuePair<int, Vector3> position in positions)
        {
            Sequence s = DOTween.Sequence();
            GameObject go = handcards[orderid];
            go.transform.SetParent(transHandRoot);
            go.transform.SetSiblingIndex(position.Key % 10000/10);
            float dt = 0.5f;
            // Scale and fade take 0.45 s while the move takes 0.5 s, so the card reaches full size
            // just before it lands.
            s.Append(go.transform.DOScale(1, dt * 0.9f));
            s.Join(go.GetComponent<CanvasGroup>().DOFade(1, dt * 0.9f));
            s.Join(go.transform.DOMove(position.Value, dt));
            // Runs at the start of each card's sequence. It lowers the pile count of startPosition
            // when that pile sits directly under the cash root.
            s.InsertCallback(0, delegate
            {
                if (startPosition.parent == transCashRoot || startPosition.parent == transCashRoot || startPosition.parent == transCashRoot)
                {
                    startPosition.GetComponentInChildren<Dominion_Card>().CardNum--;
                }
            });
            // Staggers the cards: card n starts n * 0.2 s after the call, for example 0.4 s for
            // the third card.
            s.SetDelay(orderid * 0.2f);
            // The draw sound is placed orderid * 0.2 s into the sequence's own timeline, which
            // begins only after the delay set just above.
            s.InsertCallback(orderid * 0.2f, delegate
            {
                Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.getCard);

            });
            s.OnComplete(delegate
            {
                // A final digit of 0 means the hand already has this card. Its count is raised on
                // the existing entry and the flying copy is removed; otherwise the new entry is
                // activated and its selectable state follows the hand status.
                int key = position.Key % 10;
                if (key == 0)
                {
                    handCtrl.AddExistCardNum(go.GetComponentInChildren<Dominion_Card>().cardBean.cardcode);
                    DestroyImmediate(go);
                }
                else
                {
                    Dominion_Card handcard = go.GetComponentInChildren<Dominion_Card>();
                    handcard.ActivateCard();
                    handcard.SetHandCardBCanBeSelected(handCtrl.HandCardStatus);
                }
                // Counts finished sequences. Raycasts come back and the callback runs only when
                // every position has completed.
                sequenceCount++;
                if (ChouPaiCallback != null && sequenceCount == positions.Count)
                {
                    foreach (Transform trans in transHandRoot)
                    {
                        CanvasGroup group = trans.GetComponent<CanvasGroup>();
                        if (group)
                        {
                            group.blocksRaycasts = true;
                        }

                    }
                    ChouPaiCallback();
                }
            });
            orderid++;
        }
    }

    /// <summary>
    /// Puts the hand into a resting state before a network message is applied. It finishes running
    /// tweens, returns enlarged "front" faces to their cards, and cancels any drag, while a
    /// coroutine blocks card input for 0.5 s.
    /// </summary>
    internal void ResetDragedOrEnlargedCardForExecuteNetMessage()
    {
        StartCoroutine(IIgnoreCardInput());
        #region 1 恢复手牌和临时牌中的大小及位置
        // Completing every running tween first lets the reparenting below work from final
        // positions instead of mid-tween ones.
        DOTween.CompleteAll(false);
        // An enlarged card's "front" child is lifted directly under the hand root. Each pass moves
        // one such child back under its card's stored parent, and the loop ends only because that
        // reparent removes it from the hand root.
        while (null != transHandRoot.Find("front"))
        {
            Transform frontChild = transHandRoot.Find("front");
            Dominion_Card handcard = frontChild.GetComponent<Dominion_Card>();
            frontChild.transform.SetParent(handcard.parent);
            frontChild.localPosition = Vector3.zero;
            frontChild.localScale = Vector3.one;
        }
        // Fronts that were never lifted can still carry an offset or scale, so they are reset in
        // place.
        foreach (Transform trans in transHandRoot)
        {
            Transform child = trans.Find("front");
            if (child)
            {
                child.localPosition = Vector3.zero;
                child.localScale = Vector3.one;
            }
        }
        // The temp area gets the same two-step reset, but only while its root is active.
        if (transTempRoot.gameObject.activeSelf)
        {
            while (null != transTempRoot.Find("front"))
            {
                Transform frontChild = transTempRoot.Find("front");
                Dominion_Card handcard = frontChild.GetComponent<Dominion_Card>();
                frontChild.transform.SetParent(handcard.parent);
                frontChild.localPosition = Vector3.zero;
                frontChild.localScale = Vector3.one;
            }
            foreach (Transform trans in transTempRoot)
            {
                Transform child = trans.Find("front");
                if (child)
                {
                    child.localPosition = Vector3.zero;
                    child.localScale = Vector3.one;
                }
            }
        }

        #endregion

        #region 2 将拖拽出去的牌放回去
        if (null != Dominion_FingerController.DragCard)
        {
            // A copy is dragged when one card was split from a stack. The stack in the hand with
            // the same name gets its count back before the copy is destroyed, and the first
            // matching name takes the increment.
            if (null != Dominion_FingerController.CopyCard)
            {
                string cardName = Dominion_FingerController.CopyCard.name;
                foreach (Transform trans in transHandRoot)
                {
                    if (trans.name == Dominion_FingerController.CopyCard.name)
                    {
                        trans.GetComponentInChildren<Dominion_Card>().CardNum++;
                        break;
                    }
                }
                DestroyImmediate(Dominion_FingerController.CopyCard);
            }
            else
            {
                Dominion_FingerController.DragCard.transform.position = Dominion_FingerController.DragStartPosition;
            }
            Dominion_FingerController.ResetDrag();
        }
        #endregion

    }

    /// <summary>
    /// Takes a snapshot of the hand and temp cards, turns off their input, and turns it back on
    /// after 0.5 s. Cards destroyed in the meantime compare equal to null under Unity's overloaded
    /// == and are skipped. Cards created after the snapshot keep their own setting.
    /// </summary>
    IEnumerator IIgnoreCardInput()
    {
        Dominion_Card[] handCards = transHandRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] tempCards = transTempRoot.GetComponentsInChildren<Dominion_Card>();
        foreach (Dominion_Card item in handCards)
        {
            item.bAnswerInput = false;
        }
        foreach (Dominion_Card item in tempCards)
        {
            item.bAnswerInput = false;
        }
        yield return new WaitForSeconds(0.5f);
        foreach (Dominion_Card card in handCards)
        {
            if (card != null)
            {
                card.bAnswerInput = true;
            }
        }
        foreach (Dominion_Card card in tempCards)
        {
            if (card != null)
            {
                card.bAnswerInput = true;
            }
        }
    }

    /// <summary>
    /// Turns each code into its CardKind name and forwards to the string overload. A code with no
    /// matching enum member becomes a null name.
    /// </summary>
    public void ChouPai(List<int> cardCodes, Action ChouPaiCallback = null, Transform startPosition = null, int userid = 0)
    {
        List<string> cardNames = new List<string>();
        foreach (int item in cardCodes)
        {
            cardNames.Add(Enum.GetName(typeof(CardKind), item));
        }

        ChouPai(cardNames, ChouPaiCallback, startPosition, userid);
    }

    /// <summary>
    /// Turns off buy-selection on every Dominion_Card found under the cash, score and purchase
    /// roots, nested ones included.
    /// </summary>
    public void ClearBuyCard()
    {
        Dominion_Card[] cashcard = transCashRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] scorecard = transScoreRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] purchasecard = transPurchaseRoot.GetComponentsInChildren<Dominion_Card>();
        foreach (Dominion_Card card in cashcard)
        {
            card.SetBuyCardBCanBeSelected(false);
        }
        foreach (Dominion_Card card in scorecard)
        {
            card.SetBuyCardBCanBeSelected(false);
        }
        foreach (Dominion_Card card in purchasecard)
        {
            card.SetBuyCardBCanBeSelected(false);
        }
    }

    /// <summary>
    /// Enables buying only for the local player who is acting. It also waits while that player
    /// still has actions left, has not ended the action phase and holds an action card.
    /// </summary>
    public void RefreshBuyCard()
    {
        if (!NetManager.Instance().CheckIsSelf(Dominion_Data.Instance().NowActionUserid))
        {
            return;
        }
        if (Dominion_Data.Instance().actionNum > 0 && !Dominion_Data.Instance().isEndAction && Dominion_Data.Instance().CheckPlayerHasActionCard(Dominion_Data.Instance().NowActionUserid))
        {
            return;
        }
        Dominion_Card[] cashcard = transCashRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] scorecard = transScoreRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] purchasecard = transPurchaseRoot.GetComponentsInChildren<Dominion_Card>();
        foreach (Dominion_Card card in cashcard)
        {
            // A card can be selected only when its pile is not empty, it costs no more than the
            // current gold, the hand is in DaPai status and buyNum is above zero. For example,
            // with 5 gold and 1 buy, a cost-4 card with 3 left is enabled and a cost-6 card is
            // not.
            if (card.CardNum > 0 && card.cardBean.costnum <= Dominion_Data.Instance().goldNum && handCtrl.HandCardStatus == HandCardStatus.DaPai)
            {
                if (Dominion_Data.Instance().buyNum <= 0)
                {
                    card.SetBuyCardBCanBeSelected(false);
                }
                else
                {
                    card.SetBuyCardBCanBeSelected(true);
                }
            }
            else
            {
                card.SetBuyCardBCanBeSelected(false);
            }
        }
        foreach (Dominion_Card card in scorecard)
        {
            if (card.CardNum > 0 && card.cardBean.costnum <= Dominion_Data.Instance().goldNum && handCtrl.HandCardStatus == HandCardStatus.DaPai)
            {
                if (Dominion_Data.Instance().buyNum <= 0)
                {
                    card.SetBuyCardBCanBeSelected(false);
                }
                else
                {
                    card.SetBuyCardBCanBeSelected(true);
                }
            }
            else
            {
                card.SetBuyCardBCanBeSelected(false);
            }
        }
        foreach (Dominion_Card card in purchasecard)
        {
            if (card.CardNum > 0 && card.cardBean.costnum <= Dominion_Data.Instance().goldNum && handCtrl.HandCardStatus == HandCardStatus.DaPai)
            {
                if (Dominion_Data.Instance().buyNum <= 0)
                {
                    card.SetBuyCardBCanBeSelected(false);
                }
                else
                {
                    card.SetBuyCardBCanBeSelected(true);
                }
            }
            else
            {
                card.SetBuyCardBCanBeSelected(false);
            }
        }
    }
    /// <summary>
    /// 按牌上限刷新可选择牌
    /// </summary>
    /// <param name="maxCost"></param>
    public void RefreshBuyCardForGameCard(int maxCost)
    {
        Dominion_Card[] cashcard = transCashRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] scorecard = transScoreRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] purchasecard = transPurchaseRoot.GetComponentsInChildren<Dominion_Card>();
        foreach (Dominion_Card card in cashcard)
        {
            if (card.cardBean.costnum <= maxCost)
            {
                card.SetBuyCardBCanBeSelected(true);
            }
            else
            {
                card.SetBuyCardBCanBeSelected(false);
            }
        }
        foreach (Dominion_Card card in scorecard)
        {
            if (card.cardBean.costnum <= maxCost)
            {
                card.SetBuyCardBCanBeSelected(true);
            }
            else
            {
                card.SetBuyCardBCanBeSelected(false);
            }
        }
        foreach (Dominion_Card card in purchasecard)
        {
            if (card.cardBean.costnum <= maxCost)
            {
                card.SetBuyCardBCanBeSelected(true);
            }
            else
            {
                card.SetBuyCardBCanBeSelected(false);
            }
        }
    }
    /// <summary>
    /// 按价格刷新可选则牌
    /// </summary>
    public void RefreshBuyCardForRemodel()
    {
        Dominion_Card[] cashcard = transCashRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] scorecard = transScoreRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] purchasecard = transPurchaseRoot.GetComponentsInChildren<Dominion_Card>();
        foreach (Dominion_Card card in cashcard)
        {
            if (Dominion_Data.Instance().cardAddGoldNum > 0 && card.CardNum > 0 && card.cardBean.costnum <= Dominion_Data.Instance().cardAddGoldNum)
            {
                card.SetBuyCardBCanBeSelected(true);
            }
            else
            {
                card.SetBuyCardBCanBeSelected(false);
            }
        }
        foreach (Dominion_Card card in scorecard)
        {
            if (Dominion_Data.Instance().cardAddGoldNum > 0 && card.CardNum > 0 && card.cardBean.costnum <= Dominion_Data.Instance().cardAddGoldNum)
            {
                card.SetBuyCardBCanBeSelected(true);
            }
            else
            {
                card.SetBuyCardBCanBeSelected(false);
            }
        }
        foreach (Dominion_Card card in purchasecard)
        {
            if (Dominion_Data.Instance().cardAddGoldNum > 0 && card.CardNum > 0 && card.cardBean.costnum <= Dominion_Data.Instance().cardAddGoldNum)
            {
                card.SetBuyCardBCanBeSelected(true);
            }
            else
            {
                card.SetBuyCardBCanBeSelected(false);
            }
        }
    }
    /// <summary>
    /// Applies the same cardAddGoldNum rule to cash cards only. Cards under the score and purchase
    /// roots keep whatever selection state they had.
    /// </summary>
    public void RefreshBuyCardForMine()
    {
        Dominion_Card[] cashcard = transCashRoot.GetComponentsInChildren<Dominion_Card>();
        foreach (Dominion_Card card in cashcard)
        {
            if (Dominion_Data.Instance().cardAddGoldNum > 0 && card.CardNum > 0 && card.cardBean.costnum <= Dominion_Data.Instance().cardAddGoldNum)
            {
                card.SetBuyCardBCanBeSelected(true);
            }
            else
            {
                card.SetBuyCardBCanBeSelected(false);
            }
        }
    }

    /// <summary>
    /// Turns off buy-selection for every supply card under the three roots.
    /// </summary>
    public void ClearBuyCardSelectStatus()
    {
        Dominion_Card[] cashcard = transCashRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] scorecard = transScoreRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] purchasecard = transPurchaseRoot.GetComponentsInChildren<Dominion_Card>();
        foreach (Dominion_Card card in cashcard)
        {
            card.SetBuyCardBCanBeSelected(false);
        }
        foreach (Dominion_Card card in scorecard)
        {
            card.SetBuyCardBCanBeSelected(false);
        }
        foreach (Dominion_Card card in purchasecard)
        {
            card.SetBuyCardBCanBeSelected(false);
        }
    }

    /// <summary>
    /// Pairs cards with counts by position: the i-th Dominion_Card under each root takes entry i of
    /// goldcardsnum, pointcardsnum or actioncardsnum. Each array must be at least as long as its
    /// root's card list and in the same order.
    /// </summary>
    public void RefreshGameCardsNum()
    {
        Dominion_Card[] cashcard = transCashRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] scorecard = transScoreRoot.GetComponentsInChildren<Dominion_Card>();
        Dominion_Card[] purchasecard = transPurchaseRoot.GetComponentsInChildren<Dominion_Card>();
        for (int i = 0; i < cashcard.Length; i++)
        {
            Dominion_Card card = cashcard[i];
            card.CardNum = Dominion_Data.Instance().goldcardsnum[i];
        }
        for (int i = 0; i < scorecard.Length; i++)
        {
            Dominion_Card card = scorecard[i];
            card.CardNum = Dominion_Data.Instance().pointcardsnum[i];
        }
        for (int i = 0; i < purchasecard.Length; i++)
        {
            Dominion_Card card = purchasecard[i];
            card.CardNum = Dominion_Data.Instance().actioncardsnum[i];
        }
    }
    #endregion

    #region 资源牌
    /// <summary>
    /// Removes hand entries whose card code, as a decimal string, is in the list. The whole entry
    /// is destroyed whatever its stack count. It looks up the child named "HandCardRoot" on this
    /// object instead of using the transHandRoot field.
    /// </summary>
    public void YiChuPai(List<string> cardCodes, Action YiChuPaiCallback = null)
    {
        if (cardCodes.Count == 0)
        {
            YiChuPaiCallback?.Invoke();
            return;
        }
        Transform HandTrans = transform.Find("HandCardRoot");
        // Walks backwards because DestroyImmediate removes the child at once. A forward walk would
        // skip the sibling that shifts into the freed index.
        for (int i = HandTrans.childCount - 1; i >= 0; i--)
        {
            Transform card = HandTrans.GetChild(i);
            Dominion_Card child = card.GetChild(0).GetComponent<Dominion_Card>();
            if (cardCodes.Contains(child.cardBean.cardcode.ToString()))
            {
                DestroyImmediate(card.gameObject);
            }
        }

        YiChuPaiCallback?.Invoke();
    }
    #endregion

    #region 打牌相关
    /// <summary>
    /// 打牌
    /// </summary>
    /// <param name="cardCode">牌的编码</param>
    /// <param name="DaPaiCallback"></param>
    public void DaPai(int cardCode, Action DaPaiCallback = null, bool isjiachenplay = false)
    {
        // A code with no CardKind member gives a null name, and GetHandCard then finds nothing.
        string cardName = Enum.GetName(typeof(CardKind), cardCode);
        DaPai(cardName, DaPaiCallback, isjiachenplay);
    }
    /// <summary>
    /// 打牌 有手牌区的打牌
    /// </summary>
    /// <param name="cardGo"></param>
    /// <param name="DaPaiCallback"></param>
    public void DaPai(GameObject cardGo, Action DaPaiCallback = null)
    {
        Dominion_Card card=cardGo.GetComponentInChildren<Dominion_Card>();
        if (card==null)
        {
            DaPaiCallback();
            return;
        }
        card.warPosition = WarCardPosition.Shown;
        card.bAnswerInput = false;
        if (bDaPai)
        {
            DaPaiMoveBean bean=new DaPaiMoveBean(cardGo, true, DaPaiCallback,0.2f);
            DaPaiQueue.Enqueue(bean);
        }
        else
        {
            DaPaiMove(cardGo, true, DaPaiCallback);
        }
    }
    /// <summary>
    /// 打牌 没有手牌区的打牌
    /// </summary>
    /// <param name="cardName"></param>
    /// <param name="DaPaiCallback"></param>
    /// <param name="isjiachenplay"></param>
    public void DaPai(string cardName, Action DaPaiCallback = null, bool isjiachenplay = false)
    {
        if (isjiachenplay)
        {
            //打牌堆第一张牌
            if (transHarbingerRoot.childCount!=0)
            {
                GameObject card = transHarbingerRoot.GetChild(0).gameObject;
                Dominion_Card card0 = card.GetComponentInChildren<Dominion_Card>();
                Action callback = () => {
                    if (card0!=null)
                    {
                        card0.Color = Color.clear;
                    }
                    transHarbingerRoot.gameObject.SetActive(false);
                    DaPaiCallback();
                };
                // needFitterMove is false because the card does not come from the hand, so the
                // hand keeps its layout.
                DaPaiMove(card, false, callback);
            }
            else
            {
                DaPaiCallback();
            }
            return;
        }
        // An empty hand, or no card with that name, ends the call with the callback and nothing
        // moves.
        int index = transHandRoot.childCount;
        if (index == 0)
        {
            DaPaiCallback?.Invoke();
            return;
        }
        GameObject obj = GetHandCard(cardName, WarCardPosition.Shown);
        if (obj==null)
        {
            DaPaiCallback?.Invoke();
            return;
        }
        Dominion_Card card1 = obj.transform.GetComponentInChildren<Dominion_Card>();
        card1.bAnswerInput = false;
        if (bDaPai)
        {
            DaPaiMoveBean bean = new DaPaiMoveBean(obj, true, DaPaiCallback,0.2f);
            DaPaiQueue.Enqueue(bean);
        }
        else
        {
            DaPaiMove(obj, true, DaPaiCallback);
        }
    }
    /// <summary>
    /// Routes a played card by who played it. For the watched user it plays from the visible hand;
    /// for the local user, when that user is not the one watched, it removes a face-down card with
    /// a reveal; for anyone else it creates the card at that player's panel slot.
    /// </summary>
    public void DaPaiWatch(int cardCode, int userId, Action DaPaiWatchCallback = null)
    {
        if (NetManager.Instance().CheckIsSelf(userId) || userId == Dominion_Data.Instance().watchUserid)
        {
            if (userId == Dominion_Data.Instance().watchUserid)
            {
                //观战者模式 观战者为自己
                DaPai(cardCode, DaPaiWatchCallback);
            }
            else
            {
                //观战者模式 打出的牌是观战者的 先减手牌再打牌
                ReducePlayerCard(userId, ReduceType.Da_Pai, DaPaiWatchCallback, cardCode);
            }
        }
        else
        {
            //观战者模式 打出的牌不是本人且不是观战者 生成一张牌
            int index = Dominion_Data.GetPlayerIndex(userId);
            // The player's "Card" slot sets both where the copy starts and its starting scale,
            // relative to CELL_SIZE.
            Transform parentTrans = transPlayerShowRoot.GetChild(index).Find("Card");
            Vector2 parentTranRectSize = parentTrans.GetComponent<RectTransform>().rect.size;
            Vector3 parentDdScale = new Vector3(parentTranRectSize.x / Dominion_HandCardController.CELL_SIZE.x, parentTranRectSize.y / Dominion_HandCardController.CELL_SIZE.y, 1f);
            string CardName = Enum.GetName(typeof(CardKind), cardCode);
            GameObject card = Instantiate(pro.GetCardPrefab(CardName), parentTrans.position, Quaternion.identity, transTopAnimationRoot);
            card.name = CardName;
            RectTransform trans = card.GetComponent<RectTransform>();
            trans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Dominion_HandCardController.CELL_SIZE.x);
            trans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Dominion_HandCardController.CELL_SIZE.y);
            trans.transform.localScale = parentDdScale;
            Dominion_Card card0 = card.GetComponentInChildren<Dominion_Card>();
            card0.CardNum = 1;
            card0.warPosition = WarCardPosition.Shown;
            card0.bAnswerInput = false;
            // Hides the stack count display on the copy, because it stands for a single card.
            int childCount = card0.transform.childCount;
            card0.transform.GetChild(childCount - 1).gameObject.SetActive(false);
            card0.transform.GetChild(childCount - 2).gameObject.SetActive(false);
            if (bDaPai)
            {
                DaPaiMoveBean bean = new DaPaiMoveBean(card, false, DaPaiWatchCallback, 0.2f);
                DaPaiQueue.Enqueue(bean);
            }
            else
            {
                DaPaiMove(card, false, DaPaiWatchCallback);
            }
        }
    }
    /// <summary>
    /// Plays several cards for one user, and only the last one carries the callback. On the queued
    /// paths moves finish in FIFO order, so that callback comes after the earlier cards have
    /// landed.
    /// </summary>
    public void DaPaiWatch(List<int> cardCodes, int userId, Action DaPaiWatchCallback = null)
    {
        if (cardCodes.Count <= 0)
        {
            DaPaiWatchCallback?.Invoke();
            return;
        }
        for (int i = 0; i < cardCodes.Count; i++)
        {
            DaPaiWatch(cardCodes[i], userId, i == cardCodes.Count - 1 ? DaPaiWatchCallback : null);
        }
    }
    /// <summary>
    /// 将手牌中的牌生成到打出区
    /// </summary>
    /// <param name="cardName"></param>
    /// <param name="warCardPosition"></param>
    /// <returns></returns>
    public GameObject GetHandCard(string cardName, WarCardPosition warCardPosition)
    {
        foreach (Transform card in transHandRoot)
        {
            if (card.name == cardName)
            {
                Dominion_Card card1 =card.GetComponentInChildren<Dominion_Card>();
                if (card1.transform.Find("NumImage").gameObject.activeSelf)
                {
                    // Example: a stack of 3 drops to 2 and keeps its count display, while a stack
                    // of 2 drops to 1 and the display is hidden below.
                    int num = --card1.CardNum;
                    //子物体数量变动，重新获取子物体数量
                    //子物体防止出现数量为1，隐藏的情况。NumImage和numText用来显示多于1张的牌的数量。小于等于1张时不显示
                    if (num <= 1)
                    {
                        int childCount = card1.transform.childCount;
                        card1.transform.GetChild(childCount - 1).gameObject.SetActive(false);
                        card1.transform.GetChild(childCount - 2).gameObject.SetActive(false);
                    }

                    GameObject HandCardGo = Instantiate(pro.GetCardPrefab(cardName), card.position, Quaternion.identity, transHandRoot);
                    HandCardGo.name = card.name;
                    // The new single card sits right after its stack, so until it moves it covers
                    // the stack's place in the row.
                    HandCardGo.transform.SetSiblingIndex(card.GetSiblingIndex()+1);
                    RectTransform trans = HandCardGo.GetComponent<RectTransform>();
                    trans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Dominion_HandCardController.CELL_SIZE.x);
                    trans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Dominion_HandCardController.CELL_SIZE.y);
                    Dominion_Card HandCard = HandCardGo.GetComponentInChildren<Dominion_Card>();
                    HandCard.CardNum = 1;
                    HandCard.warPosition = warCardPosition;
                    HandCard.bAnswerInput = false;
                    int handCardChildCount = HandCard.transform.childCount;
                    HandCard.SetHandCardBCanBeSelected(HandCardStatus.OutTurn);
                    return HandCardGo;
                }
                else
                {
                    Dominion_Card HandCard = card.gameObject.GetComponentInChildren<Dominion_Card>();
                    HandCard.warPosition = warCardPosition;
                    HandCard.SetHandCardBCanBeSelected(HandCardStatus.OutTurn);
                    return card.gameObject;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// ClearShownCard calls this for each card it sweeps out, so the next round of plays starts
    /// again with 5-unit gaps and no compression.
    /// </summary>
    public void ResetShownCardSpacing()
    {
        shownCardSpacing = 5;
        scaleTimes = 0;
    }

    /// <summary>
    /// Moves one card into the shown row. It scales the card to SHOWN_CARD_SIZE, plays a sound,
    /// reparents it into the row at 70% of the scale time and tweens it to a slot chosen from the
    /// row's current count. bDaPai stays true until the whole sequence completes.
    /// </summary>
    public void DaPaiMove(GameObject cardgo, bool needFitterMove, Action DaPaiCallback, float duringTime = 0.2f, float delayTime = 0)
    {
        bDaPai = true;
        // The count is read before the card joins the row, so the reparent at 70% does not change
        // which layout branch is used.
        int shownCount = transShownRoot.childCount;

        Vector2 cellSize = Dominion_HandCardController.CELL_SIZE;
        Vector2 shownCardSize = SHOWN_CARD_SIZE;
        Sequence sequence = DOTween.Sequence();
        sequence.SetDelay(delayTime);
        // The scale is relative to the hand cell size: for example SHOWN_CARD_SIZE.x / CELL_SIZE.x
        // horizontally.
        sequence.Append(cardgo.transform.DOScale(new Vector3(shownCardSize.x / cellSize.x, shownCardSize.y / cellSize.y, 1), duringTime));
        sequence.InsertCallback(delayTime,delegate {
            Dominion_Card card = cardgo.GetComponentInChildren<Dominion_Card>();
            Dominion_AudioManager.AudioType type;
            // An attack card and other cards play different sounds, chosen from cardBean.isattack.
            if (card.cardBean.isattack==1)
            {
                type = Dominion_AudioManager.AudioType.playOutAttackCard;
            }
            else
            {
                type = Dominion_AudioManager.AudioType.playOutActionCard;
            }
            Dominion_AudioManager.Instance().PlayExfSound(type);
        });
        // With the default 0.2 s the reparent happens at 0.14 s. When needFitterMove is set, the
        // remaining hand cards then slide to the fresh layout from handCtrl.getPosition, one
        // position per child in sibling order.
        sequence.InsertCallback(duringTime * 0.7f, delegate
        {
            cardgo.transform.SetParent(transShownRoot);
            if (needFitterMove)
            {
                List<Vector3> positions = handCtrl.getPosition();
                handCtrl.Positions = positions;
                if (positions != null)
                {
                    int index = 0;
                    foreach (Transform item in transHandRoot)
                    {
                        item.DOMove(positions[index++], 0.2f);
                    }
                }
            }
        });
        bool needDestroy = false;
        RectTransform shownPanelTs = transShownRoot.GetComponent<RectTransform>();
        // The first card is aligned with the panel's left edge. space = (100 - 780) / 2 = -340,
        // and pivotPosition moves from the panel pivot to its centre. With pivot x = 0, that gives
        // 390 - 340 = 50, the centre of a 100-wide card at the left edge, in layout units.
        if (shownCount == 0)
        {
            float space = (SHOWN_CARD_SIZE.x - SHOWN_PANEL_SIZE.x) / 2;
            Vector3 pivotPosition = new Vector3((0.5f - shownPanelTs.pivot.x) * SHOWN_PANEL_SIZE.x, (0.5f - shownPanelTs.pivot.y) * SHOWN_PANEL_SIZE.y, 0);
            Vector3 aimPosition = getAspectPositionToFitterScreen(transShownRoot.position);
            sequence.Insert(0, cardgo.transform.DOMove(getRealPositionToFitterScreen(aimPosition + Vector3.right * space + pivotPosition), duringTime));
        }
        else
        {
            Transform lastShown = transShownRoot.GetChild(shownCount - 1);
            // A card with the same name as the last shown card is merged. The copy flies onto the
            // last card, that card's count rises to at least 2 with its display switched on, and
            // the flying copy is destroyed when the sequence ends.
            if (cardgo.name == lastShown.name)
            {
                needDestroy = true;
                sequence.Insert(0, cardgo.transform.DOMove(lastShown.position, duringTime).OnComplete(delegate
                {
                    Dominion_Card card = lastShown.GetComponentInChildren<Dominion_Card>();
                    if (!card.transform.GetChild(0).gameObject.activeSelf)
                    {
                        int childCount = card.transform.childCount;
                        card.transform.GetChild(childCount - 1).gameObject.SetActive(true);
                        card.transform.GetChild(childCount - 2).gameObject.SetActive(true);
                    }
                    if (card.CardNum < 1)
                    {
                        card.CardNum = 1;
                    }
                    card.CardNum++;
                }));
            }
            else
            {
                int size = transShownRoot.childCount;
                // While there is room, the card goes one card width plus shownCardSpacing to the
                // right of the last card. With spacing 5 that is 105 units.
                if (((size + 1) * (SHOWN_CARD_SIZE.x + shownCardSpacing)) < SHOWN_PANEL_SIZE.x)
                {
                    Vector3 aimPosition = getAspectPositionToFitterScreen(lastShown.position);
                    sequence.Insert(0, cardgo.transform.DOMove(getRealPositionToFitterScreen(aimPosition + Vector3.right * (SHOWN_CARD_SIZE.x + shownCardSpacing)), duringTime));
                }
                else
                {
                    // When the row has just run out of room, the existing cards are re-spaced at a
                    // step that halves with each compression. On the first pass the step is 50:
                    // cards 1 to 6 of a 7-card row move to 50, 100 … 300 from the first card, and
                    // the new card goes to 350.
                    if (size * (SHOWN_CARD_SIZE.x + shownCardSpacing) < SHOWN_PANEL_SIZE.x)
                    {
                        scaleTimes++;
                        float step = SHOWN_CARD_SIZE.x / Mathf.Pow(2, scaleTimes);
                        if (Mathf.Abs(shownCardSpacing - 5) < 0.0f)
                        {
                            shownCardSpacing = SHOWN_CARD_SIZE.x/2;
                        }
                        else
                        {
                            // shownCardSpacing goes down by the step, for example from 5 to -45.
                            // The next side-by-side test then uses 55 per card: for size 8, 9 × 55
                            // = 495 < 780, so the next card is placed 55 units right of the last.
                            shownCardSpacing -= step;
                        }
                        Vector3 firstShownPsition = getAspectPositionToFitterScreen(transShownRoot.GetChild(0).position);
                        for (int i = 1; i < size; i++)
                        {
                            sequence.Insert(0, transShownRoot.GetChild(i).DOMove(getRealPositionToFitterScreen(firstShownPsition + Vector3.right * step), duringTime));
                            step += SHOWN_CARD_SIZE.x / Mathf.Pow(2, scaleTimes);
                        }
                        // Append places this move after the scale tween, so the new card moves
                        // during the second duringTime window, while the re-spaced cards move
                        // during the first.
                        sequence.Append(cardgo.transform.DOMove(getRealPositionToFitterScreen(firstShownPsition + Vector3.right * SHOWN_CARD_SIZE.x / Mathf.Pow(2, scaleTimes) * size), duringTime));
                    }
                    else
                    {
                        // Once the row is full the new card overlaps the last one, half a card
                        // width to its right.
                        Vector3 aimPosition = getAspectPositionToFitterScreen(lastShown.position);
                        sequence.Insert(0, cardgo.transform.DOMove(getRealPositionToFitterScreen(aimPosition + Vector3.right * (SHOWN_CARD_SIZE.x / 2)), duringTime));
                    }
                }
            }
        }
        // Restores the card's colour and input, then clears bDaPai before the callback. A DaPai
        // call made from inside the callback therefore starts at once, ahead of moves already
        // waiting in the queue. After that, the next queued move starts with no delay.
        sequence.OnComplete(delegate
        {
            cardgo.GetComponentInChildren<Dominion_Card>().Color = Color.clear;
            cardgo.GetComponentInChildren<Dominion_Card>().bAnswerInput = true;
            bDaPai = false;
            if (needDestroy)
            {
                DestroyImmediate(cardgo);
            }
            DaPaiCallback?.Invoke();
            if (DaPaiQueue.Count!=0)
            {
                DaPaiMoveBean bean = DaPaiQueue.Dequeue();
                DaPaiMove(bean.cardgo, bean.needFitterMove, bean.DaPaiCallback, bean.duringTime);
            }
        });
    }
    /// <summary>
    /// 重连时恢复打出的牌
    /// </summary>
    /// <param name="list"></param>
    public void RecoverCreateShownCard(List<int> list)
    {
        if (list.Count == 0)
        {
            return;
        }
        foreach (int cardCode in list)
        {
            string cardName = Dominion_Func.GetCardEnName(cardCode);
            // Created without a parent. CalculateShownCardPosition either reparents it into the
            // shown row or destroys it on a merge.
            GameObject shownCard = Instantiate(pro.GetCardPrefab(cardName));
            shownCard.name = cardName;
            shownCard.GetComponentInChildren<Dominion_Card>().CardNum = 1;
            shownCard.GetComponentInChildren<Dominion_Card>().warPosition = WarCardPosition.Shown;
            shownCard.GetComponentInChildren<Dominion_Card>().bAnswerInput = true;
            Vector3 scale = new Vector3(SHOWN_CARD_SIZE.x / Dominion_HandCardController.CELL_SIZE.x, SHOWN_CARD_SIZE.y / Dominion_HandCardController.CELL_SIZE.y, 1f);
            // The shown scale here also passes through getRealSizeToFitterScreen, so it follows
            // the screen-to-layout factor; DaPaiMove does not apply that factor.
            Vector2 aimScale = getRealSizeToFitterScreen(scale);
            shownCard.transform.localScale = new Vector3(aimScale.x, aimScale.y, 1f);
            Transform shownCardChildTs = shownCard.GetComponentInChildren<Dominion_Card>().transform;
            int childCount = shownCardChildTs.childCount;
            shownCardChildTs.GetChild(childCount - 1).gameObject.SetActive(false);
            shownCardChildTs.GetChild(childCount - 2).gameObject.SetActive(false);
            RectTransform trans = shownCard.GetComponent<RectTransform>();
            trans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Dominion_HandCardController.CELL_SIZE.x);
            trans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Dominion_HandCardController.CELL_SIZE.y);
            CalculateShownCardPosition(shownCard, trans);
        }
    }
    /// <summary>
    /// 计算出牌位置
    /// </summary>
    /// <param name="card">待计算出牌的牌物体</param>
    /// <param name="rect">待计算出牌的牌RectTransform</param>
    public void CalculateShownCardPosition(GameObject card, RectTransform rect)
    {
        int size = transShownRoot.childCount;
        RectTransform shownPanelTs = transShownRoot.GetComponent<RectTransform>();
        if (size == 0)
        {
            float space = (SHOWN_CARD_SIZE.x - SHOWN_PANEL_SIZE.x) / 2;
            Vector3 pivotPosition = new Vector3((0.5f - shownPanelTs.pivot.x) * SHOWN_PANEL_SIZE.x, (0.5f - shownPanelTs.pivot.y) * SHOWN_PANEL_SIZE.y, 0);
            Vector3 aimPosition = getAspectPositionToFitterScreen(transShownRoot.position);
            card.transform.SetParent(transShownRoot, true);
            Vector3 realPosition = getRealPositionToFitterScreen(aimPosition + Vector3.right * space + pivotPosition);
            rect.SetPositionAndRotation(realPosition, Quaternion.identity);
        }
        else
        {
            Transform lastShown = transShownRoot.GetChild(size - 1);
            // On a name match with the last shown card, the passed object is destroyed after that
            // card's count goes up. The caller's reference is no longer valid after this.
            if (card.name == lastShown.name)
            {
                //destroy
                Dominion_Card shownCard = lastShown.GetComponentInChildren<Dominion_Card>();
                if (!shownCard.transform.GetChild(0).gameObject.activeSelf)
                {
                    int childCount = shownCard.transform.childCount;
                    shownCard.transform.GetChild(childCount - 1).gameObject.SetActive(true);
                    shownCard.transform.GetChild(childCount - 2).gameObject.SetActive(true);
                }
                if (shownCard.CardNum < 1)
                {
                    shownCard.CardNum = 1;
                }
                shownCard.CardNum++;
                DestroyImmediate(card);
            }
            else
            {
                int size1 = transShownRoot.childCount;
                if (((size1 + 1) * (SHOWN_CARD_SIZE.x + 5)) < SHOWN_PANEL_SIZE.x)
                {
                    Vector3 aimPosition = getAspectPositionToFitterScreen(lastShown.position);
                    // SetParent with worldPositionStays true keeps the card where it is. The
                    // position set on the next lines is what places it.
                    card.transform.SetParent(transShownRoot, true);
                    Vector3 realPosition = getRealPositionToFitterScreen(aimPosition + Vector3.right * (SHOWN_CARD_SIZE.x + 5));
                    rect.SetPositionAndRotation(realPosition, Quaternion.identity);
                }
                else
                {
                    if (size1 * (SHOWN_CARD_SIZE.x + 5) < SHOWN_PANEL_SIZE.x)
                    {
                        float step = SHOWN_CARD_SIZE.x / 2;
                        Vector3 firstShownPsition = getAspectPositionToFitterScreen(transShownRoot.GetChild(0).position);
                        for (int j = 1; j < size1; j++)
                        {
                            transShownRoot.GetChild(j).transform.position = getRealPositionToFitterScreen(firstShownPsition + Vector3.right * step);
                            step += SHOWN_CARD_SIZE.x / 2;
                        }
                        card.transform.SetParent(transShownRoot, true);
                        Vector3 realPosition = getRealPositionToFitterScreen(firstShownPsition + Vector3.right * (SHOWN_CARD_SIZE.x / 2) * size1);
                        rect.SetPositionAndRotation(realPosition, Quaternion.identity);
                    }
                    else
                    {
                        Vector3 aimPosition = getAspectPositionToFitterScreen(lastShown.position);
                        card.transform.SetParent(transShownRoot, true);
                        Vector3 realPosition = getRealPositionToFitterScreen(aimPosition + Vector3.right * (SHOWN_CARD_SIZE.x / 2));
                        rect.SetPositionAndRotation(realPosition, Quaternion.identity);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 通过牌的类别获取到牌正面贴图
    /// </summary>
    /// <param name="cardkind"></param>
    /// <returns></returns>
    private Sprite getSprite(CardKind cardkind)
    {
        switch (cardkind)
        {
            case CardKind.Copper:
                {
                    return null;
                }
            default:
                break;
        }
        return null;
    }
    /// <summary>
    /// 从一个位置移动到另外一个位置
    /// </summary>
    /// <param name="startPosition">起始位置</param>
    /// <param name="endPosition">目标位置</param>
    public void LinearMoveCard(Transform startPosition, Transform endPosition, bool needTurn = false, bool needDestroy = false, float duringTime = 1.5f, Action moveCallBack = null)
    {
        GameObject card = Instantiate(pro.GetCardPrefab(startPosition.name), startPosition.position, Quaternion.identity, transTopAnimationRoot);
        card.name = "card";
        RectTransform startRect = startPosition.GetComponent<RectTransform>();
        RectTransform endRect = endPosition.GetComponent<RectTransform>();
        RectTransform cardrect = card.GetComponent<RectTransform>();
        if (startRect.rect.size != cardrect.rect.size)
        {
            cardrect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, startRect.rect.size.x);
            cardrect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, startRect.rect.size.y);
        }
        // The background and count display are hidden, so the card flies as a bare face.
        card.transform.Find("front/ImageBg").gameObject.SetActive(false);
        card.transform.Find("front/NumImage").gameObject.SetActive(false);
        Sequence sequence = DOTween.Sequence();
        sequence.Append(card.transform.DOMove(endPosition.position, duringTime));
        if (needTurn)
        {
            card.transform.GetChild(1).gameObject.SetActive(true);
            // The flip turns child 0 edge-on, then turns child 1 back to face forward. Each half
            // takes duringTime / 2 × 0.7, which is 0.525 s for the default 1.5 s.
            Tweener tweener = card.transform.GetChild(0).DORotate(Vector3.up * 90, duringTime / 2 * 0.7f).OnComplete(delegate
            {
                card.transform.GetChild(1).DORotate(Vector3.zero, duringTime / 2 * 0.7f);
            });
            sequence.Insert(0, tweener);
        }
        // This compares the two RectTransform objects, not their sizes. Any two distinct
        // transforms therefore get a size tween lasting half of duringTime.
        if (startRect != endRect)
        {
            Tweener tweener = card.gameObject.GetComponent<RectTransform>().DOSizeDelta(endRect.rect.size, duringTime / 2);
            sequence.Insert(0, tweener);
        }
        sequence.OnComplete(delegate
        {
            if (needDestroy)
            {
                DestroyImmediate(card);
            }
            else
            {
                card.transform.SetParent(endPosition);
            }
            moveCallBack?.Invoke();
        });
    }
    /// <summary>
    /// 将手牌弃掉
    /// </summary>
    /// <param name="ClearHandCardCallback"></param>
    /// <param name="needTurn"></param>
    /// <param name="endPosition"></param>
    public void ClearHandCard(Action ClearHandCardCallback = null, bool needTurn = false, WarCardPosition endPosition = WarCardPosition.Abandon)
    {
        // Sets the hand controller's spacing before the hand empties.
        handCtrl.spacing = -1000;
        int count = transHandRoot.childCount;
        if (count == 0)
        {
            ClearHandCardCallback?.Invoke();
            return;
        }
        // The arc starts at the last hand card. The first card's rect gives the size that the end
        // size is compared against.
        Transform startPosition = transHandRoot.GetChild(count-1);
        Vector2 startSize = transHandRoot.GetChild(0).GetComponent<RectTransform>().rect.size;
        Transform endPositionTrans = transAbandonRoot;
        switch (endPosition)
        {
            case WarCardPosition.Abandon:
                endPositionTrans = transAbandonRoot;
                break;
            case WarCardPosition.Cash:
                endPositionTrans = transCashRoot;
                break;
            case WarCardPosition.Hand:
                endPositionTrans = transHandRoot;
                break;
            case WarCardPosition.Purchase:
                endPositionTrans = transPurchaseRoot;
                break;
            case WarCardPosition.Ready:
                endPositionTrans = transReadyRoot;
                break;
            case WarCardPosition.Score:
                endPositionTrans = transScoreRoot;
                break;
            case WarCardPosition.Shown:
                endPositionTrans = transShownRoot;
                break;
        }
        Vector2 endSize = endPositionTrans.GetComponent<RectTransform>().rect.size;
        float stepTime = 0.3f;
        float secondStepTime = 0.5f;
        float delayTime = 0.03f;
        // Each pass moves the current first child, so the loop ends once the hand root is empty.
        // Centre anchors keep the cards from stretching under their new parent.
        while (transHandRoot.childCount != 0)
        {
            Transform item = transHandRoot.GetChild(0);
            item.SetParent(transTopAnimationRoot);
            item.GetComponent<RectTransform>().anchorMax = Vector2.one * 0.5f;
            item.GetComponent<RectTransform>().anchorMin = Vector2.one * 0.5f;
        }
        // One arc is computed and shared by all cards, 100 units high and bending toward positive
        // x in GetPath's terms.
        GetPath(startPosition.position, endPositionTrans.position, 100, Arcdirection.up);
        int sequenceCount = 0;
        for (int i = 0; i < count; i++)
        {
            // Children 0 to count - 1 of the top root are taken as the moved hand cards. That
            // matches only when the top root had no other children before the loop.
            Transform child = transTopAnimationRoot.GetChild(i);
            // Later cards leave sooner. For count 5, child 0 waits 0.42 s and child 4 waits 0.30 s
            // after its horizontal slide.
            float insertTime = stepTime + (count - 1 - i) * delayTime;
            child.DOMoveX(startPosition.position.x, stepTime).OnComplete(delegate
            {
                Sequence sequence = DOTween.Sequence();
                sequence.Append(child.DOPath(NewPath.ToArray(), secondStepTime,PathType.Linear,PathMode.Full3D,10,null));
                if (needTurn)
                {
                    // For a flip, child 0 turns edge-on over half the path time and child 1 then
                    // turns to face forward over the other half.
                    child.GetChild(1).gameObject.SetActive(true);
                    sequence.Join(child.GetChild(0).DORotate(Vector3.up * 90, secondStepTime / 2).OnComplete(delegate
                    {
                        child.GetChild(1).DORotate(Vector3.zero, secondStepTime / 2);
                    }));
                }
                sequence.Insert(0, child.DOScale(new Vector3(endSize.x / startSize.x, endSize.y / startSize.y, 1), secondStepTime));
                sequence.OnComplete(delegate
                {
                    DestroyImmediate(child.gameObject);
                    sequenceCount++;
                    if (ClearHandCardCallback != null && sequenceCount == count)
                    {
                        ClearHandCardCallback();
                    }
                });
                sequence.SetDelay(insertTime);
            });
        }
    }
    /// <summary>
    /// 得到弧线方向中点
    /// 
    /// </summary>
    /// <param name="startPositon"></param>
    /// <param name="endPosition"></param>
    /// <param name="delta"></param>
    /// <param name="direction">弧线的凸出方向</param>
    /// <returns></returns>
    public List<Vector3> GetPath(Vector3 startPositon, Vector3 endPosition, float delta, Arcdirection direction)
    {
        Vector3 target = new Vector3();
        target = (startPositon + endPosition) * 0.5f;
        // Subtracting the projection onto the segment direction leaves the part of the midpoint,
        // taken as a vector from the origin, that is perpendicular to the segment. It is
        // normalized to give the bend direction.
        Vector3 project = Vector3.Project(target, endPosition - startPositon);
        Vector3 deltaMoveNormalized = (target - project).normalized;
        delta = Mathf.Abs(delta);
        switch (direction)
        {
            // up and down pick the sign of the bend by its x component, and left and right by its
            // y component. For example, up flips a bend with negative x so that it points toward
            // positive x.
            case Arcdirection.up:
                {
                    if (deltaMoveNormalized.x < 0)
                    {
                        deltaMoveNormalized = -deltaMoveNormalized;
                    }
                    break;
                }
            case Arcdirection.down:
                {
                    if (deltaMoveNormalized.x > 0)
                    {
                        deltaMoveNormalized = -deltaMoveNormalized;
                    }
                    break;
                }
            case Arcdirection.left:
                {
                    if (deltaMoveNormalized.y > 0)
                    {
                        deltaMoveNormalized = -deltaMoveNormalized;
                    }
                    break;
                }
            case Arcdirection.right:
                {
                    if (deltaMoveNormalized.y < 0)
                    {
                        deltaMoveNormalized = -deltaMoveNormalized;
                    }
                    break;
                }
            default:
                break;
        }
        target += deltaMoveNormalized * Mathf.Abs(delta);
        NewPath.Clear();
        NewPath.Add(startPositon);
        // Slerp between the two vectors from the moved midpoint turns and rescales between them.
        // At t = 0.1 to 0.9 this gives nine points on a curve between the two endpoints.
        for (int i = 1; i < 10; i++)
        {
            Vector3 path = Vector3.Slerp(startPositon - target, endPosition - target, 0.1f * i) + target;
            NewPath.Add(path);
        }
        NewPath.Add(endPosition);
        return NewPath;
    }
    /// <summary>
    /// 清除出牌区牌面
    /// </summary>
    /// <param name="endPosition"></param>
    /// <param name="ClearShownCardCallback"></param>
    public void ClearShownCard(Transform endPosition, Action ClearShownCardCallback = null)
    {
        int count = transShownRoot.childCount;
        if (count == 0)
        {
            ClearShownCardCallback?.Invoke();
            return;
        }
        Transform startPosition = transShownRoot.GetChild(0);
        float stepTime = 0.3f;
        float delayTime = 0.05f;
        Vector2 startSize = startPosition.GetComponent<RectTransform>().rect.size;
        Vector2 endSize = endPosition.GetComponent<RectTransform>().rect.size;
        int sequenceCount = 0;
        int cardtotalCount = 0;
        // SetParent with worldPositionStays true lets the cards start the sweep from where they
        // sat in the row.
        while (transShownRoot.childCount != 0)
        {
            transShownRoot.GetChild(0).SetParent(transTopAnimationRoot, true);
        }
        // This counts the top root, so children already there before the sweep are animated too.
        // The callback still waits for count, the number of cards taken from the shown row.
        int shownCount = transTopAnimationRoot.childCount;
        for (int i = 0; i < shownCount; i++)
        {
            Transform child = transTopAnimationRoot.GetChild(i);
            // Cards leave 0.05 s apart in row order, after their 0.3 s slide.
            float insertTime = stepTime + i * delayTime;
            float secondStepTime = 0.7f;
            child.DOMoveX(startPosition.position.x, stepTime).OnComplete(delegate
             {
                 ResetShownCardSpacing();
                 Sequence sequence = DOTween.Sequence();
                 sequence.Append(child.DOMove(endPosition.position, secondStepTime));
                 sequence.Insert(0, child.DOScale(new Vector3(endSize.x / startSize.x, endSize.y / startSize.y, 1), secondStepTime));
                 sequence.OnComplete(delegate
                 {
                     sequenceCount++;
                     if (endPosition == transAbandonRoot)
                     {
                         Dominion_Card shownCard = child.GetComponentInChildren<Dominion_Card>();
                         // Stacks count in full: a shown card holding 3 adds 3. On the last
                         // completion, cardtotalCount entries of the finishing card's code are
                         // passed to the discard controller for the acting user.
                         cardtotalCount += shownCard.CardNum;
                         if (sequenceCount == count)
                         {
                             Dominion_AbandonController abandonCtrl = transAbandonRoot.GetComponent<Dominion_AbandonController>();
                             int userid = Dominion_Data.Instance().NowActionUserid;
                             string cardcode = shownCard.cardBean.cardcode.ToString();
                             List<string> cardlists = new List<string>();
                             for (int k = 0; k < cardtotalCount; k++)
                             {
                                 cardlists.Add(cardcode);
                             }
                             abandonCtrl.BeforeClearCard(userid);
                             abandonCtrl.CellarEndChangeAbandon(userid,cardlists);
                         }
                     }
                     DestroyImmediate(child.gameObject);
                     if (ClearShownCardCallback != null && sequenceCount == count)
                     {
                         ClearShownCardCallback();
                     }
                 });
                 sequence.SetDelay(insertTime);
             });
        }
    }

    #endregion

    #region 选择牌
    /// <summary>
    /// Handles a gain message. It reads cardcode from the JSON, looks for the supply entry with
    /// that name in the cash, score and purchase roots in that order, and sends a copy of it into
    /// the shown row over 0.5 s.
    /// </summary>
    public void Recv_MAIPAI(string msgBody, Action callback)
    {
        JsonData jd = JsonMapper.ToObject(msgBody);
        int code = (int)jd["cardcode"];
        string cardName = Enum.GetName(typeof(CardKind), code);
        Transform gainCardTs = null;
        if (gainCardTs == null)
        {
            foreach (Transform trans in transCashRoot)
            {
                if (cardName == trans.name)
                {
                    gainCardTs = trans;
                    break;
                }
            }
        }
        if (gainCardTs == null)
        {
            foreach (Transform trans in transScoreRoot)
            {
                if (cardName == trans.name)
                {
                    gainCardTs = trans;
                    break;
                }
            }
        }
        if (gainCardTs == null)
        {
            foreach (Transform trans in transPurchaseRoot)
            {
                if (cardName == trans.name)
                {
                    gainCardTs = trans;
                    break;
                }
            }
        }
        // The sound plays when the message arrives, even if the move itself is queued behind
        // others.
        Dominion_AudioManager.Instance().PlayCardSound(code);
        GameObject object1 = Instantiate(pro.GetCardPrefab(gainCardTs.name), gainCardTs.position, Quaternion.identity, transTopAnimationRoot);
        object1.name = gainCardTs.name;
        Vector2 size = gainCardTs.GetComponent<RectTransform>().rect.size;
        RectTransform rectTs = object1.GetComponent<RectTransform>();
        // A prefab whose rect differs from the supply entry is set to CELL_SIZE first. The scale
        // on the next lines then makes it match the supply entry's size on screen.
        if (size != rectTs.rect.size)
        {
            rectTs.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Dominion_HandCardController.CELL_SIZE.x);
            rectTs.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Dominion_HandCardController.CELL_SIZE.y);
        }
        Vector3 ddScale = new Vector3(size.x / Dominion_HandCardController.CELL_SIZE.x, size.y / Dominion_HandCardController.CELL_SIZE.y, 1f);
        rectTs.localScale = ddScale;
        object1.GetComponentInChildren<Dominion_Card>().CardNum = 1;
        object1.GetComponentInChildren<Dominion_Card>().warPosition = WarCardPosition.Shown;
        object1.GetComponentInChildren<Dominion_Card>().bAnswerInput = false;
        if (bDaPai)
        {
            DaPaiMoveBean bean = new DaPaiMoveBean(object1, false, callback, 0.5f);
            DaPaiQueue.Enqueue(bean);
        }
        else
        {
            DaPaiMove(object1, false, callback, 0.5f);
        }
    }
    #endregion

    #region 铜和宝藏的集中出牌
    /// <summary>
    /// Plays every hand card with code 127, 128 or 129 into the shown row. Stacks are split into
    /// single cards so each copy flies on its own. The callback goes on the last move, and after it
    /// runs the remaining hand cards slide to a fresh layout.
    /// </summary>
    public void PlayAllCoins(Action PlayAllCoinsCallBack=null)
    {
        // Finishes tweens and cancels drags first, so the hand objects are at rest before they are
        // split and moved.
        ResetDragedOrEnlargedCardForExecuteNetMessage();
        List<Dominion_Card> allcoins = new List<Dominion_Card>();
        foreach (Transform tr in transHandRoot)
        {
            Dominion_Card card = tr.GetComponentInChildren<Dominion_Card>();
            int cardCode = card.cardBean.cardcode;
            if (cardCode == 127 || cardCode == 128 || cardCode == 129)
            {
                // Matching cards are set to OutTurn at once, so they cannot be picked before their
                // move starts.
                card.SetHandCardBCanBeSelected(HandCardStatus.OutTurn);
                allcoins.Add(card);
            }

        }
        if (allcoins.Count == 0)
        {
            PlayAllCoinsCallBack?.Invoke();
            return;
        }
        List<Transform> trans = new List<Transform>();
        foreach (Dominion_Card card in allcoins)
        {
            int cardnum = card.CardNum;
            if (cardnum != 1)
            {
                // The stack is set to 1 before cloning, so every clone made below also carries a
                // count of 1.
                card.CardNum = 1;
            }
            int childcount = card.transform.childCount;
            Transform parent = card.parent;
            trans.Add(parent);
            // The stack's own entry has just been added, so IndexOf returns its index. Clones are
            // inserted there: a stack of 3 gives [clone2, clone1, original], and the original
            // moves last.
            int index = trans.IndexOf(parent);
            int parentIndex = parent.GetSiblingIndex();
            for (int i = 1; i < cardnum; i++)
            {
                // Clones are placed right after their stack in the hand, at parentIndex + i.
                GameObject obj = Instantiate(parent.gameObject, parent.position, parent.rotation, transHandRoot);
                if (obj.transform.GetChild(0).localPosition!=Vector3.zero)
                {
                    obj.transform.GetChild(0).localPosition = Vector3.zero;
                }
                obj.name = parent.name;
                obj.GetComponentInChildren<Dominion_Card>().warPosition = WarCardPosition.Shown;
                obj.transform.SetSiblingIndex(parentIndex + i);
                trans.Insert(index, obj.transform);
            }
        }
        // The hand re-layout is added after the caller's callback. It does nothing when no hand
        // cards are left.
        PlayAllCoinsCallBack += delegate 
        {
            int handCount = transHandRoot.childCount;
            if (handCount == 0)
            {
                return;
            }
            List<Vector3> positions = handCtrl.getPosition(handCount);
            handCtrl.Positions = positions;
            int index = 0;
            foreach (Transform item in transHandRoot)
            {
                item.DOMove(positions[index++], 0.2f);
            }
        };
        foreach (Transform item in trans)
        {
            Dominion_Card card = item.GetComponentInChildren<Dominion_Card>();
            card.bAnswerInput = false;
            card.warPosition = WarCardPosition.Shown;
        }
        for (int i = 0; i < trans.Count; i++)
        {
            int index = i;
            // The first DaPaiMove sets bDaPai, so every later card in this loop is queued. The
            // cards then fly one after another in list order.
            if (bDaPai)
            {
                DaPaiMoveBean bean = new DaPaiMoveBean(trans[i].gameObject, false, index == trans.Count - 1 ? PlayAllCoinsCallBack : null,0.2f);
                DaPaiQueue.Enqueue(bean);
            }
            else
            {
                DaPaiMove(trans[i].gameObject, false, index == trans.Count - 1 ? PlayAllCoinsCallBack : null,0.2f);
            }
        }
    }
    #endregion

    #region 获取手牌，不会改变手牌的信息
    /// <summary>
    /// 从出牌区获取一张牌到手牌中，出牌区对应的牌会减少
    /// </summary>
    /// <param name="cardCode">牌编码 需要自己转换成string</param>
    /// <param name="startTransform">从哪个牌获取 也就是牌的Transform</param>
    /// <param name="GetCardToHandCallback">资源区洗牌失败后在手牌区插入牌后要进行的动作</param>
    public void GetCardToHand(int cardCode,Transform startTransform, Action GetCardToHandCallback = null)
    {
        List<int> list = new List<int> {cardCode};
        Dominion_Card startCard = startTransform.GetComponentInChildren<Dominion_Card>();
        if (startCard.CardNum >= 1)
        {
            GetCardToHandCallback += delegate
            {
                int childCount = startCard.transform.childCount;
                // Above 1 the count drops and the count display hides at 1. At exactly 1 the count
                // drops to 0 and every child of the pile transform is turned off.
                if (startCard.CardNum > 1)
                {
                    int num = --startCard.CardNum;
                    if (num <= 1)
                    {
                        startCard.transform.GetChild(childCount - 1).gameObject.SetActive(false);
                        startCard.transform.GetChild(childCount - 2).gameObject.SetActive(false);
                    }
                }
                else if (startCard.CardNum == 1)
                {
                    startCard.CardNum--;
                    foreach (Transform tr in startTransform)
                    {
                        tr.gameObject.SetActive(false);
                    }
                }
            };
            // Passing startTransform instead of null means ChouPai does not add its ready-pile
            // refresh.
            ChouPai(list, GetCardToHandCallback, startTransform, Dominion_Data.Instance().NowActionUserid);
        }
        else
        {
            GetCardToHandCallback?.Invoke();
        }
    }
    #endregion

    #region 资源牌
    /// <summary>
    /// Turns hand-layout positions into positions inside endRoot. Each point is converted to layout
    /// units, shifted by the offset from the hand root to endRoot plus a pivot correction, and
    /// converted back. The list is changed in place and also returned.
    /// </summary>
    public List<Vector3> GetDeltaPosition(Transform endRoot, List<Vector3> positions)
    {
        Vector3 delta = endRoot.position - transHandRoot.position;
        delta = getAspectPositionToFitterScreen(delta);
        RectTransform endRootRect = endRoot.GetComponent<RectTransform>();
        RectTransform startRootRect = transHandRoot.GetComponent<RectTransform>();
        // The pivot correction uses endRoot's width minus 33 and 38 and its height minus 45. When
        // both roots have the same pivot the correction is zero.
        Vector3 pivotOffset = new Vector3((startRootRect.pivot.x - endRootRect.pivot.x) * (endRootRect.rect.width - 33 - 38), (startRootRect.pivot.y - endRootRect.pivot.y) * (endRootRect.rect.height - 45), 0f);
        for (int i = 0; i < positions.Count; i++)
        {
            positions[i] = getAspectPositionToFitterScreen(positions[i]);
            positions[i] += delta + pivotOffset;
            positions[i] = getRealPositionToFitterScreen(positions[i]);
        }
        return positions;
    }
    #endregion

    #region 阴谋牌
    /// <summary>
    /// Flips and sends a set of cards to endPositon, working from the last card back to the first
    /// and destroying each on arrival. Card 0 goes to the ready root instead when bIsHarbinger is
    /// set. cards must hold at least one element, since cards[0] decides whether the harbinger area
    /// is hidden at the end.
    /// </summary>
    public void HideCard(List<GameObject> cards, Transform endPositon, Vector3 cardScale, bool bIsHarbinger, Action HideHarbingerCardsCallback)
    {
        float secondStepTime = 1f;
        float delayTime = 0.1f;
        bool bNeedHideHar = cards[0].transform.parent == transHarbingerRoot;
        for (int i = cards.Count - 1; i >= 0; i--)
        {
            int index = i;
            cards[index].transform.GetChild(1).gameObject.SetActive(true);
            Sequence sequence = DOTween.Sequence();
            // The last card starts at once and card 0 waits (count - 1) × 0.1 s. Card 0 therefore
            // finishes last, and the callback hangs on its completion.
            sequence.SetDelay((cards.Count - 1 - i) * delayTime);
            if (i == 0 && bIsHarbinger)
            {
                sequence.Append(cards[index].transform.DOMove(transReadyRoot.position, secondStepTime));
            }
            else
            {
                sequence.Append(cards[index].transform.DOMove(endPositon.position, secondStepTime));
            }
            sequence.Join(cards[index].transform.DOScale(cardScale, secondStepTime * 0.4f));
            // The flip halves take 0.15 s each, and the card moves to the top root once it faces
            // forward. The scale tween takes 0.4 s of the 1 s move.
            sequence.Join(cards[index].transform.GetChild(0).DORotate(Vector3.up * 90, secondStepTime * 0.3f / 2).OnComplete(delegate
            {
                cards[index].transform.GetChild(1).DORotate(Vector3.zero, secondStepTime * 0.3f / 2).OnComplete(delegate
                {
                    cards[index].transform.SetParent(transTopAnimationRoot);
                });
            }));
            sequence.OnComplete(delegate
            {
                DestroyImmediate(cards[index]);
                if (index == 0)
                {
                    if (bNeedHideHar)
                    {
                        transHarbingerRoot.gameObject.SetActive(false);
                    }
                    HideHarbingerCardsCallback?.Invoke();
                }
            });
            // One sound plays per card at call time, not on arrival. The destroy root picks the
            // delete sound and any other target the turn sound.
            if (endPositon == transDestroyRoot)
            {
                Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.deleteCard);
            }
            else
            {
                Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.TurnCard);
            }
        }
    }
    #endregion

    #region 临时牌
    /// <summary>
    /// 打出
    /// </summary>
    /// <param name="card"></param>
    /// <param name="bIsRemove"></param>
    /// <param name="showTempCardCallback"></param>
    public void ShowTempCard(GameObject card, bool bIsRemove, Action showTempCardCallback = null, bool bAnswerInput = true)
    {
        // The hand count is read before the card is reparented. If the card was a hand entry
        // rather than a split copy, the count differs on arrival and the hand re-lays.
        int handCardCount = transHandRoot.childCount;
        if (card == null)
        {
            showTempCardCallback?.Invoke();
            return;
        }
        // tempCardCount goes up before the move. On arrival, reaching canSelectCardNum switches
        // the hand to OutTurn; for example a limit of 2 stops selection once the second card
        // lands.
        transTempRoot.GetComponent<Dominion_TempController>().tempCardCount++;
        transTempRoot.gameObject.SetActive(true);
        Dominion_Card cardScript = card.GetComponentInChildren<Dominion_Card>();
        if (!bAnswerInput)
        {
            cardScript.IsCardSelected = false;
            cardScript.bAnswerInput = false;
        }
        card.transform.SetParent(transTopAnimationRoot);
        // Asks for childCount + 1 slot positions laid out as for the hand, then GetDeltaPosition
        // moves them into the temp root. The controller keeps the result.
        List<Vector3> positions = handCtrl.getPosition(transTempRoot.childCount + 1, transform);
        List<Vector3> deltaPosition = transTempRoot.GetComponent<Dominion_TempController>().positions = GetDeltaPosition(transTempRoot, positions);
        if (transTempRoot.childCount > 0)
        {
            int count = 0;
            foreach (Transform item in transTempRoot)
            {
                item.DOMove(deltaPosition[count], 0.2f);
                count++;
            }
        }
        card.transform.DOMove(deltaPosition[deltaPosition.Count - 1], 0.2f).OnComplete(delegate
        {
            if (transTempRoot.GetComponent<Dominion_TempController>().tempCardCount >= Dominion_Data.Instance().canSelectCardNum)
            {
                handCtrl.HandCardStatus = HandCardStatus.OutTurn;
            }
            card.transform.SetParent(transTempRoot);
            if (bAnswerInput)
            {
                cardScript.IsCardSelected = true;
                cardScript.bAnswerInput = true;
            }
            cardScript.warPosition = WarCardPosition.Window;
            if (bIsRemove)
            {
                card.transform.Find("front/removeEffect").gameObject.SetActive(true);
                card.GetComponentInChildren<Dominion_Card>().Color = Color.clear;
            }
            else
            {
                card.transform.Find("front/destroyEffect").gameObject.SetActive(true);
                card.GetComponentInChildren<Dominion_Card>().Color = Color.clear;
            }
            if (handCardCount != transHandRoot.childCount)
            {
                List<Vector3> positions1 = handCtrl.getPosition();
                handCtrl.Positions = positions1;
                if (positions1 != null)
                {
                    int index = 0;
                    foreach (Transform item in transHandRoot)
                    {
                        // Entries named "front" are lifted faces, not hand slots, so they are
                        // skipped and take no position.
                        if (item.name == "front")
                        {
                            continue;
                        }
                        item.DOMove(positions1[index], 0.2f);
                        index++;
                    }
                }
            }
            showTempCardCallback?.Invoke();

        });
    }
    /// <summary>
    /// 临时牌中打出
    /// </summary>
    /// <param name="cardCode"></param>
    /// <param name="bIsRemove"></param>
    /// <param name="showTempCardCallback"></param>
    public void ShowTempCard(int cardCode, bool bIsRemove, Action showTempCardCallback = null, bool bAnswerInput = true)
    {
        string CardName = Enum.GetName(typeof(CardKind), cardCode);
        GameObject card = GetHandCard(CardName, WarCardPosition.Shown);
        ShowTempCard(card, bIsRemove, showTempCardCallback, bAnswerInput);
    }
    #endregion

    #region 强盗
    /// <summary>
    /// 面对面强盗出牌
    /// </summary>
    /// <param name="cardList"></param>
    /// <param name="userid"></param>
    /// <param name="index"></param>
    public void PlayerShowBanditCard(List<int> cardList, int userid, int index, Action removeBanditCardCallBack = null)
    {
        Transform playertrans = transPlayerShowRoot.GetChild(index);
        List<int> removeCardList = new List<int>();
        int j = 0;
        foreach (int item in cardList)
        {
            GameObject obj = Instantiate(pro.GetCardPrefab(Dominion_Func.GetCardEnName(item)));
            obj.transform.SetParent(playertrans.Find("Shown"));
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            Dominion_Card card = obj.GetComponentInChildren<Dominion_Card>();
            card.CardNum = 1;
            card.warPosition = WarCardPosition.Window;
            int childCount = card.transform.childCount;
            card.transform.GetChild(childCount - 1).gameObject.SetActive(false);
            card.transform.GetChild(childCount - 2).gameObject.SetActive(false);
            if (item == 128 || item == 129)
            {
                if (j == 0)
                {
                    obj.transform.Find("front/destroyEffect").gameObject.SetActive(true);
                }
                j++;
                removeCardList.Add(item);
            }
        }
        StartCoroutine(RemoveBanditCard(cardList,removeCardList,userid,playertrans,removeBanditCardCallBack));
    }
    /// <summary>
    /// After 2 s, refreshes the player's discard preview and removes the shown cards, with Destroy
    /// taking effect at the end of the frame. For the local or watched user it also refreshes the
    /// ready pile and the discard top image before the callback.
    /// </summary>
    IEnumerator RemoveBanditCard(List<int> cardList, List<int> removeCardList, int userid, Transform destoryParent, Action removeBanditCardCallBack = null)
    {
        yield return new WaitForSeconds(2f);
        ChangeAbandonCardWithUserid(userid);
        foreach (Transform card in destoryParent.Find("Shown"))
        {
            Destroy(card.gameObject);
        }
        if (NetManager.Instance().CheckIsSelf(userid) || userid == Dominion_Data.Instance().watchUserid)
        {
            transReadyRoot.GetComponent<Dominion_ReadyController>().ChangeReadyCardRoot(userid);
            transAbandonRoot.GetComponent<Dominion_AbandonController>().ChangeTopImage(userid);
        }
        removeBanditCardCallBack?.Invoke();
    }
    #endregion

    #region 图书馆
    /// <summary>
    /// Keeps drawing toward eight cards. It stops when the hand holds 8, checks the first card
    /// waiting in libraryReadyCardList, and when that list is empty either asks the server to
    /// recycle the discard pile (1) or finishes (0) depending on whether the discard pile has
    /// cards.
    /// </summary>
    public void LibraryGetCard()
    {
        PlayerData player = Dominion_Data.Instance().NowActionPlayerData;
        int handcardcount = player.handCardList.Count;
        if (handcardcount >= 8)
        {
            Dominion_Data.Instance().libraryMessageCallback?.Invoke();
            return;
        }
        if (Dominion_Data.Instance().libraryReadyCardList.Count > 0)
        {
            int cardcode = Dominion_Data.Instance().libraryReadyCardList[0];
            // Repeats by calling itself from the callback after the draw animation, not by direct
            // recursion. For a card that LibraryCheckCard puts in the harbinger area, the callback
            // is not run there and the loop waits.
            LibraryCheckCard(cardcode, delegate {
                // Kept cards count toward the limit: 2 kept plus 6 in hand reaches 8, the
                // harbinger cards go to the discard root and 0 is sent.
                if (Dominion_Data.Instance().libraryKeepCardCount + player.handCardList.Count >= 8)
                {
                    Dominion_HarbingerController hcCtrl = transHarbingerRoot.GetComponent<Dominion_HarbingerController>();
                    hcCtrl.HideHarbingerCards(-1, delegate {
                        transUIRoot.GetComponent<Dominion_UIRootController>().ChangeHandAndTempMaskImgActive(false);
                        SendLibraryData(0);
                    },transAbandonRoot);
                }
                else
                {
                    LibraryGetCard();
                }
            });
        }
        else
        {
            if (player.abandonCardList.Count == 0)
            {
                Dominion_Data.Instance().libraryMessageCallback?.Invoke();
                Dominion_Data.Instance().libraryMessageCallback = null;
                if (Dominion_Data.Instance().libraryReadyCardList.Count == 0)
                {
                    Dominion_HarbingerController hcCtrl =transHarbingerRoot.GetComponent<Dominion_HarbingerController>();
                    hcCtrl.HideHarbingerCards(-1, delegate {
                        transUIRoot.GetComponent<Dominion_UIRootController>().ChangeHandAndTempMaskImgActive(false);
                        SendLibraryData(0);
                    },transAbandonRoot);
                }
            }
            else
            {
                SendLibraryData(1);//决定回收弃牌区
            }
        }
    }
    /// <summary>
    /// Card type 1 is shown in the harbinger area with the BaoLiu and TiaoGuo buttons, and the
    /// passed callback is not run here. Any other type is recorded as kept, removed from the ready
    /// list, announced in a message and drawn from the ready pile into the hand with the callback.
    /// </summary>
    public void LibraryCheckCard(int cardcode, Action ChouPaiCallBack = null)
    {
        int cardtype = Dominion_Func.GetCardType(cardcode);
        if (cardtype == 1)
        {
            transUIRoot.GetComponent<Dominion_UIRootController>().ChangeHandAndTempMaskImgActive(true);
            transHarbingerRoot.gameObject.SetActive(true);
            transHarbingerRoot.GetComponent<Dominion_HarbingerController>().ShowLibraryCard(cardcode, delegate {
                transUIRoot.GetComponent<Dominion_UIRootController>().ChangeButtons(Buttons.BaoLiu, Buttons.TiaoGuo);
            });
        }
        else
        {
            LibraryCard libraryCard = new LibraryCard();
            libraryCard.cardcode = cardcode;
            libraryCard.iskeep =1;
            Dominion_Data.Instance().libraryCardList.Add(libraryCard);
            Dominion_Data.Instance().libraryKeepCardCount++;
            Dominion_Data.Instance().libraryReadyCardList.Remove(cardcode);
            CommonFunc.ShowMessage("保留一张" + Dominion_Func.GetCardName(cardcode), 2f);
            List<int> cardcodes=new List<int>();
            cardcodes.Add(cardcode);
            transReadyRoot.GetComponent<Dominion_ReadyController>().LibraryChangeReadyCardRoot(Dominion_Data.Instance().NowActionUserid, Dominion_Data.Instance().libraryReadyCardList.Count);
            ChouPai(cardcodes,ChouPaiCallBack, null, Dominion_Data.Instance().NowActionUserid);
        }
    }
    /// <summary>
    /// Sends the library result only in Net or AI run modes. It runs and clears
    /// libraryMessageCallback first, then sends the kept-card list serialized to a JSON string
    /// under guopaiinfos, adds isover only when it is 1, and adds the card code being resolved.
    /// </summary>
    public void SendLibraryData(int isover)
    {
        if (Dominion_Data.runMode != Dominion_RunMode.Net&&Dominion_Data.runMode!=Dominion_RunMode.AI)
        {
            return;
        }
        Dominion_Data.Instance().libraryMessageCallback?.Invoke();
        Dominion_Data.Instance().libraryMessageCallback = null;
        JsonData jd = new JsonData();
        jd["guopaiinfos"] = JsonMapper.ToJson(Dominion_Data.Instance().libraryCardList);
        if (isover==1)//决定了是否从弃牌堆中回收牌
        {
            jd["isover"] = isover;
        }
        jd["cardcode"] = Dominion_Data.Instance().zhixingCardCode;
        NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(jd);
    }
    #endregion

    #region 扩展
    /// <summary>
    /// Looks up direct children named after the card in the cash, score and purchase roots, in that
    /// order. Returns the first match, or null when none has that name.
    /// </summary>
    public Transform GetCardTrans(int cardcode)
    {
        string cardname=Enum.GetName(typeof(CardKind), cardcode);
        Transform cardTrans = transCashRoot.Find(cardname);
        if (cardTrans==null)
        {
            cardTrans = transScoreRoot.Find(cardname);
        }
        if (cardTrans==null)
        {
            cardTrans = transPurchaseRoot.Find(cardname);
        }
        if (cardTrans==null)
        {
            return null;
        }
        return cardTrans;
    }
    #endregion

    #region 坐标转换
    /// <summary>
    /// 用于修改物体大小 例如牌库中的牌，调整宽高比只需要根据大小来调整，而不用调整当前位置
    /// </summary>
    public Vector2 getRealSizeToFitterScreen(Vector2 size)
    {
        int width = Screen.width;
        int height = Screen.height;
        float matchWidthOrHeight = GetComponent<CanvasScaler>().matchWidthOrHeight;
        float aimWidth = ((width * (1 - matchWidthOrHeight) / 1334) + (height * matchWidthOrHeight / 750)) * size.x;
        float aimHeight = ((width * (1 - matchWidthOrHeight) / 1334) + (height * matchWidthOrHeight / 750)) * size.y;
        return new Vector2(aimWidth, aimHeight);
    }
    /// <summary>
    /// 用于适应宽高比位置变幻，用于修改物体当前位置的情况这种必须要调整后才能得到真实位置
    /// </summary>
    public Vector3 getRealPositionToFitterScreen(Vector3 position)
    {
        int width = Screen.width;
        int height = Screen.height;
        float aimWidth = (width / 1334f) * position.x;
        float aimHeight = (height / 750f) * position.y;
        return new Vector3(aimWidth, aimHeight, 0f);
    }
    /// <summary>
    /// 得到真实位置需要根据此位置进行真实位置的计算
    /// </summary>
    public Vector3 getAspectPositionToFitterScreen(Vector3 position)
    {
        int width = Screen.width;
        int height = Screen.height;
        float aimWidth = (1334 / (float)width) * position.x;
        float aimHeight = (750 / (float)height) * position.y;
        return new Vector3(aimWidth, aimHeight, 0f);
    }
    #endregion

    #region 其他玩家
    /// <summary>
    /// Briefly shows the moat card on another player's panel. The last face-down card fades out
    /// over 0.1 s, a moat card fades in at its place, and after 1.5 s the face-down card fades
    /// back, the moat card is destroyed and the callback runs.
    /// </summary>
    public void ShowMoatCardAtPlayer(int userId,Action ShowMoatCallBack=null)
    {
        int index = Dominion_Data.GetPlayerIndex(userId);
        PlayerData player= Dominion_Data.Instance().GetPlayerDataWithUserid(userId);
        if (index == -1 || player == null)
        {
            ShowMoatCallBack?.Invoke();
            return;
        }
        Transform handCard = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/HandCard", index));
        if (handCard.childCount <= 0)
        {
            ShowMoatCallBack?.Invoke();
            return;
        }
        Transform cardTrans = handCard.GetChild(handCard.childCount - 1);
        cardTrans.GetComponent<Image>().DOFade(0, 0.1f).OnComplete(delegate 
        {
            // The moat card is a child of HandCard, so other per-player methods see one extra
            // child while it is displayed.
            GameObject moat = Instantiate(moatCard, cardTrans.position, Quaternion.identity, handCard);
            moat.GetComponent<Image>().DOFade(1, 0.1f).OnComplete(delegate 
            {
                StartCoroutine(DelayDestoryMoat(cardTrans, moat,ShowMoatCallBack));
            });
        });

    }
    IEnumerator DelayDestoryMoat(Transform cardTrans,GameObject moat,Action ShowMoatCallBack =null)
    {
        yield return new WaitForSeconds(1.5f);
        cardTrans.GetComponent<Image>().DOFade(1, 0.1f).OnComplete(delegate
        {
            Destroy(moat);
            ShowMoatCallBack?.Invoke();
        });
    }
    /// <summary>
    /// Resolves the player's index and data, then shows the top of that player's discard list. An
    /// unknown player gets only the callback.
    /// </summary>
    public void ChangeAbandonCardWithUserid(int userId, Action ChangeAbandonCardPlayerCallback = null)
    {
        int index = Dominion_Data.GetPlayerIndex(userId);
        PlayerData player = Dominion_Data.Instance().GetPlayerDataWithUserid(userId);
        if (index == -1 || player == null)
        {
            ChangeAbandonCardPlayerCallback?.Invoke();
            return;
        }
        ChangeAbandonCardWithAbandonList(index,player.abandonCardList,ChangeAbandonCardPlayerCallback);
    }
    /// <summary>
    /// Shows the last entry of abandonCardList as a small face-up card in the player's AbandonCard
    /// panel. An inactive panel gets only the callback. An empty list clears the panel, and a code
    /// with no CardKind name leaves the current preview in place.
    /// </summary>
    public void ChangeAbandonCardWithAbandonList(int index,List<int> abandonCardList, Action ChangeAbandonCardPlayerCallback = null)
    {
        Transform abandonCard = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/AbandonCard", index));
        if (!abandonCard.gameObject.activeInHierarchy)
        {
            ChangeAbandonCardPlayerCallback?.Invoke();
            return;
        }
        if (abandonCardList.Count == 0)//没有弃牌
        {
            if (abandonCard.childCount > 0)
            {
                foreach (Transform child in abandonCard)
                {
                    Destroy(child.gameObject);
                }
            }
            ChangeAbandonCardPlayerCallback?.Invoke();
            return;
        }
        int cardCode = abandonCardList[abandonCardList.Count - 1];
        string cardName = Enum.GetName(typeof(CardKind), cardCode);
        if (cardName == null)
        {
            ChangeAbandonCardPlayerCallback?.Invoke();
            return;
        }
        // Destroy takes effect at the end of the frame, so the old preview stays alongside the new
        // one until then.
        if (abandonCard.childCount > 0)
        {
            foreach (Transform child in abandonCard)
            {
                Destroy(child.gameObject);
            }
        }
        GameObject card = Instantiate(pro.GetCardPrefab(cardName), abandonCard.position, Quaternion.identity, abandonCard);
        card.name = cardName;
        Vector2 cardSize0 = playerCard.GetComponent<RectTransform>().rect.size;
        RectTransform trans0 = card.GetComponent<RectTransform>();
        if (cardSize0 != trans0.rect.size)
        {
            trans0.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Dominion_HandCardController.CELL_SIZE.x);
            trans0.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Dominion_HandCardController.CELL_SIZE.y);
        }
        // The card is set to CELL_SIZE and scaled by playerCard's size over CELL_SIZE, so it ends
        // up the size of a face-down card.
        Vector3 ddScale1 = new Vector3(cardSize0.x / Dominion_HandCardController.CELL_SIZE.x, cardSize0.y / Dominion_HandCardController.CELL_SIZE.y, 1f);
        trans0.localScale = ddScale1;
        card.GetComponentInChildren<Dominion_Card>().CardNum = 1;
        card.GetComponentInChildren<Dominion_Card>().bAnswerInput = false;
        ChangeAbandonCardPlayerCallback?.Invoke();
    }
    /// <summary>
    /// Adds count face-down cards one at a time through the player's queue. Only the last add
    /// carries the callback.
    /// </summary>
    public void AddPlayerDefaultTypeCardWithCount(int userId, int count, Action AddCardPlayerCallback = null)
    {
        int index = Dominion_Data.GetPlayerIndex(userId);
        if (index == -1)
        {
            AddCardPlayerCallback?.Invoke();
            return;
        }
        if (count <= 0)
        {
            AddCardPlayerCallback?.Invoke();
            return;
        }
        for (int i = 0; i < count; i++)
        {
            AddPlayerSingleCard(userId, AddType.Default, i == count - 1 ? AddCardPlayerCallback : null);
        }
    }
    /// <summary>
    /// Starts the add now if the player's panel is idle, or queues it so that it runs after the
    /// current animation.
    /// </summary>
    public void AddPlayerSingleCard(int userId, AddType addType = AddType.Default, Action AddCardPlayerCallback = null)
    {
        int index = Dominion_Data.GetPlayerIndex(userId);
        if (index == -1)
        {
            AddCardPlayerCallback?.Invoke();
            return;
        }
        if (dotweenPlayings[index])
        {
            PlayerCards[index].Enqueue(new PlayerCardBean(index, addType, AddCardPlayerCallback));
        }
        else
        {
            AddCard(index, addType, AddCardPlayerCallback);
        }

    }
    /// <summary>
    /// Queues or starts a Mai_Pai add. A copy of the supply card with this code flies to the
    /// player's panel before the face-down card appears.
    /// </summary>
    public void AddPlayerSingleCardWithCode(int userId,int code, Action AddCardPlayerCallback = null)
    {
        int index = Dominion_Data.GetPlayerIndex(userId);
        if (index == -1)
        {
            AddCardPlayerCallback?.Invoke();
            return;
        }
        if (dotweenPlayings[index])
        {
            PlayerCards[index].Enqueue(new PlayerCardBean(index, code, AddCardPlayerCallback));
        }
        else
        {
            AddCard(index, AddType.Mai_Pai, AddCardPlayerCallback,code);
        }
    }
    /// <summary>
    /// Fills an empty HandCard panel with count face-down cards at once, with no animation. A panel
    /// that already has children is left alone.
    /// </summary>
    public void InstantiatePlayerCard(int userId, int count, Action InstantiateCardPlayerCallback = null)
    {
        int index = Dominion_Data.GetPlayerIndex(userId);
        if (index == -1)
        {
            InstantiateCardPlayerCallback?.Invoke();
            return;
        }
        Transform handCard = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/HandCard", index));
        if (handCard.childCount != 0)
        {
            InstantiateCardPlayerCallback?.Invoke();
            return;
        }
        List<Vector3> positions = GetPlayerCardPosition(index, count);
        if (positions == null)
        {
            InstantiateCardPlayerCallback?.Invoke();
            return;
        }
        for (int i = 0; i < count; i++)
        {
            GameObject obj = Instantiate(playerCard, positions[i], Quaternion.identity, handCard);
            obj.name = "playerCard";
            obj.GetComponent<Image>().color = Color.white;
        }
        InstantiateCardPlayerCallback?.Invoke();
    }
    /// <summary>
    /// Queues one default removal for each child present now. The last removal carries the
    /// callback.
    /// </summary>
    public void ClearPlayerCard(int userId, Action ReduceCardPlayerCallback = null)
    {
        int index = Dominion_Data.GetPlayerIndex(userId);
        if (index == -1)
        {
            ReduceCardPlayerCallback?.Invoke();
            return;
        }
        Transform handCard = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/HandCard", index));
        int count = handCard.childCount;
        if (count == 0)
        {
            ReduceCardPlayerCallback?.Invoke();
            return;
        }
        for (int i = 0; i < count; i++)
        {
            ReducePlayerCard(userId, ReduceType.Default, i == count - 1 ? ReduceCardPlayerCallback : null);
        }
    }
    /// <summary>
    /// Removes up to count face-down cards. count is capped at the number present; for example 7
    /// requested with 5 shown removes 5. With isjiachenplay set, the acting user and the local user
    /// get only the callback.
    /// </summary>
    public void ReducePlayerCardWithCount(int userId, int count, Action ReduceCardPlayerCallback = null, bool isjiachenplay = false)
    {
        int index = Dominion_Data.GetPlayerIndex(userId);
        if (index == -1)
        {
            ReduceCardPlayerCallback?.Invoke();
            return;
        }
        if (isjiachenplay)
        {
            if (userId == Dominion_Data.Instance().NowActionUserid || NetManager.Instance().CheckIsSelf(userId))
            {
                ReduceCardPlayerCallback?.Invoke();
                return;
            }
        }
        if (count <= 0)
        {
            ReduceCardPlayerCallback?.Invoke();
            return;
        }
        Transform handCard = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/HandCard", index));
        int realcount = handCard.childCount;
        if (realcount == 0)
        {
            ReduceCardPlayerCallback?.Invoke();
            return;
        }
        if (count > realcount)
        {
            count = realcount;
        }
        for (int i = 0; i < count; i++)
        {
            ReducePlayerCard(userId, ReduceType.Default, i == count - 1 ? ReduceCardPlayerCallback : null, 0, false);
        }
    }
    /// <summary>
    /// Parses each entry as a decimal int, so a non-numeric entry throws FormatException.
    /// </summary>
    public void ReduceWithStringListAndType(int userId, List<string> list, ReduceType reduceType = ReduceType.Da_Pai, Action ReduceCardPlayerCallback = null, bool isjiachenplay = false)
    {
        List<int> intlist=new List<int>();
        foreach (string code in list)
        {
            intlist.Add(int.Parse(code));
        }
        ReduceWithListAndType(userId, intlist, reduceType, ReduceCardPlayerCallback, isjiachenplay);
    }
    /// <summary>
    /// Removes one face-down card for each listed code, revealing each as reduceType says. Only the
    /// first min(list, cards shown) codes are used; a 3-code list against 2 cards uses the first 2.
    /// </summary>
    public void ReduceWithListAndType(int userId, List<int> list, ReduceType reduceType = ReduceType.Da_Pai, Action ReduceCardPlayerCallback = null, bool isjiachenplay = false)
    {
        int index = Dominion_Data.GetPlayerIndex(userId);
        if (index == -1)
        {
            ReduceCardPlayerCallback?.Invoke();
            return;
        }
        if (isjiachenplay)
        {
            if (userId == Dominion_Data.Instance().NowActionUserid || NetManager.Instance().CheckIsSelf(userId))
            {
                ReduceCardPlayerCallback?.Invoke();
                return;
            }
        }
        if (list.Count <= 0)
        {
            ReduceCardPlayerCallback?.Invoke();
            return;
        }
        Transform handCard = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/HandCard", index));
        int realcount = handCard.childCount;
        if (realcount == 0)
        {
            ReduceCardPlayerCallback?.Invoke();
            return;
        }
        int length = list.Count < realcount ? list.Count : realcount;
        for (int i = 0; i < length; i++)
        {
            ReducePlayerCard(userId, reduceType, i == length - 1 ? ReduceCardPlayerCallback : null, list[i],false);
        }
    }
    public void ReducePlayerCard(int userId, ReduceType reduceType = ReduceType.Default, Action ReduceCardPlayerCallback = null, int cardCode = 0, bool isjiachenplay = false)
    {
        int index = Dominion_Data.GetPlayerIndex(userId);
        // && binds before ||, so this branch runs for an unknown player or for an isjiachenplay
        // call by the acting or local user. With isjiachenplay the type is forced to Da_Pai and
        // the call goes on; without it, only the callback runs.
        if (index == -1 || isjiachenplay && (userId == Dominion_Data.Instance().NowActionUserid || NetManager.Instance().CheckIsSelf(userId)))
        {
            if (isjiachenplay)
            {
                reduceType = ReduceType.Da_Pai;
            }
            else
            {
                ReduceCardPlayerCallback?.Invoke();
                return;
            }
        }
        if (dotweenPlayings[index])
        {
            PlayerCards[index].Enqueue(new PlayerCardBean(index, reduceType, cardCode, ReduceCardPlayerCallback,isjiachenplay));
        }
        else
        {
            ReduceCard(index, reduceType, ReduceCardPlayerCallback, cardCode,isjiachenplay);
        }

    }
    /// <summary>
    /// Every add or remove completion calls this. An empty queue clears the busy flag; otherwise
    /// the next entry runs, so the flag stays set until the queue is drained.
    /// </summary>
    private void CheckPlayerQueue(int index)
    {
        if (PlayerCards[index].Count == 0)
        {
            dotweenPlayings[index] = false;
            return;
        }
        PlayerCardBean bean = PlayerCards[index].Dequeue();
        if (bean.bIsAdd)
        {
            AddCard(bean.index, bean.addType, bean.callback, bean.cardCode);
        }
        else
        {
            ReduceCard(bean.index, bean.reduceType, bean.callback, bean.cardCode,bean.isjiachenplay);
        }
    }
    /// <summary>
    /// Adds one face-down card to a player's panel. Below five cards the new card goes at the end.
    /// At five or more every card shifts one slot along and the new card enters at slot 0 as the
    /// first sibling. Mai_Pai first flies the supply card's face across, then colours the
    /// placeholder white.
    /// </summary>
    private void AddCard(int index, AddType addType, Action AddCardCallback = null,int cardCode=0)
    {
        dotweenPlayings[index] = true;
        Transform handCard = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/HandCard", index));
        // Positions are computed for one more card than the panel holds now, so the list has a
        // slot for the new card.
        List<Vector3> positions = GetPlayerCardPosition(index, handCard.childCount + 1);
        if (positions == null)
        {
            AddCardCallback?.Invoke();
            CheckPlayerQueue(index);
            return;
        }
        Sequence squence = DOTween.Sequence();
        if (handCard.childCount >= 5)
        {
            for (int i = 0; i < handCard.childCount; i++)
            {
                squence.Join(handCard.GetChild(i).DOMove(positions[i + 1], 0.2f));
            }
            if (addType == AddType.Default)
            {
                GameObject obj = Instantiate(playerCard, positions[0], Quaternion.identity, handCard);
                obj.name = "playerCard";
                obj.transform.SetAsFirstSibling();
                squence.Append(obj.GetComponent<Image>().DOFade(1, 0.2f));
                squence.OnComplete(delegate 
                {
                    AddCardCallback?.Invoke();
                    CheckPlayerQueue(index);
                });
            }
            else
            {
                // The supply flight waits for the shift to finish. Below five cards the sequence
                // has no tweens, so it ends at once.
                squence.OnComplete(delegate 
                {
                    Transform startPosition = GetCardTrans(cardCode);
                    if (startPosition == null)
                    {
                        AddCardCallback?.Invoke();
                        CheckPlayerQueue(index);
                        return;
                    }
                    GameObject playerCard0 = Instantiate(playerCard, positions[0], Quaternion.identity, handCard);
                    playerCard0.name = "playerCard";
                    playerCard0.transform.SetAsFirstSibling();
                    LinearMoveCard(startPosition, playerCard0.transform, true, true, 1.5f, delegate
                     {
                         playerCard0.GetComponent<Image>().color = Color.white;
                         AddCardCallback?.Invoke();
                         CheckPlayerQueue(index);
                     });
                });
            }
        }
        else
        {
            if (addType == AddType.Default)
            {
                GameObject obj = Instantiate(playerCard, positions[handCard.childCount], Quaternion.identity, handCard);
                obj.name = "playerCard";
                squence.Append(obj.GetComponent<Image>().DOFade(1, 0.2f));
                squence.OnComplete(delegate 
                {
                    AddCardCallback?.Invoke();
                    CheckPlayerQueue(index);
                });
            }
            else
            {
                squence.OnComplete(delegate
                {
                    Transform startPosition = GetCardTrans(cardCode);
                    if (startPosition == null)
                    {
                        AddCardCallback?.Invoke();
                        CheckPlayerQueue(index);
                        return;
                    }
                    GameObject playerCard0 = Instantiate(playerCard, positions[handCard.childCount], Quaternion.identity, handCard);
                    playerCard0.name = "playerCard";
                    LinearMoveCard(startPosition, playerCard0.transform, true, true, 1.5f, delegate 
                    {
                        playerCard0.GetComponent<Image>().color = Color.white;
                        AddCardCallback?.Invoke();
                        CheckPlayerQueue(index);
                    });
                });
            }
        }
    }
    /// <summary>
    /// Removes one face-down card. Default fades it out and destroys it. Da_Pai reveals the card
    /// and holds this sequence until DaPaiMove finishes with it. Qi_Pai sends it to the AbandonCard
    /// panel. A panel with more than five cards then re-spreads what remains.
    /// </summary>
    private void ReduceCard(int index, ReduceType reduceType, Action ReduceCardCallback = null, int cardCode = 0,bool isjiachenplay = false)
    {
        Transform handCard = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/HandCard", index));
        if (handCard.childCount == 0 && !isjiachenplay)
        {
            ReduceCardCallback?.Invoke();
            CheckPlayerQueue(index);
            return;
        }
        dotweenPlayings[index] = true;
        Transform playerCard0;
        if (isjiachenplay)
        {
            // With isjiachenplay the fixed ImageCard5 slot is the source and is not destroyed, so
            // the call works even when the panel is empty.
            playerCard0 = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/ImageCard5", index));
        }
        else
        {
            playerCard0 = handCard.GetChild(handCard.childCount - 1);
        }
        Sequence squence = DOTween.Sequence();
        if (reduceType == ReduceType.Default)
        {
            squence.Append(playerCard0.GetComponent<Image>().DOFade(0, 0.2f).OnComplete(delegate
            {
                DestroyImmediate(playerCard0.gameObject);
            }));
        }
        else
        {
            string cardName = Enum.GetName(typeof(CardKind), cardCode);
            GameObject card = Instantiate(pro.GetCardPrefab(cardName), playerCard0.position, Quaternion.identity, transTopAnimationRoot);
            card.name = cardName;
            Vector2 cardSize0 = playerCard0.GetComponent<RectTransform>().rect.size;
            RectTransform trans0 = card.GetComponent<RectTransform>();
            if (cardSize0 != trans0.rect.size)
            {
                trans0.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Dominion_HandCardController.CELL_SIZE.x);
                trans0.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Dominion_HandCardController.CELL_SIZE.y);
            }
            Vector3 ddScale1 = new Vector3(cardSize0.x / Dominion_HandCardController.CELL_SIZE.x, cardSize0.y / Dominion_HandCardController.CELL_SIZE.y, 1f);
            trans0.localScale = ddScale1;
            card.GetComponentInChildren<Dominion_Card>().CardNum = 1;
            card.GetComponentInChildren<Dominion_Card>().warPosition = WarCardPosition.Shown;
            card.GetComponentInChildren<Dominion_Card>().bAnswerInput = false;
            if (!isjiachenplay)
            {
                Destroy(playerCard0.gameObject);
            }
            if (reduceType == ReduceType.Da_Pai)
            {
                // Pausing keeps the player's queue waiting. DaPaiMove's completion resumes the
                // sequence, and the completion below then advances the queue.
                squence.Pause();
                Action callback = delegate {
                    squence.Play();
                };
                if (bDaPai)
                {
                    DaPaiMoveBean bean = new DaPaiMoveBean(card, false, callback,0.2f);
                    DaPaiQueue.Enqueue(bean);
                }
                else
                {
                    DaPaiMove(card, false, callback);
                }
            }
            else
            {
                Transform abandonRoot = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/AbandonCard", index));
                // On arrival the old preview objects are destroyed and the revealed card becomes
                // the new discard preview.
                squence.Append(card.transform.DOMove(abandonRoot.position, 0.2f).OnComplete(delegate
                {
                    int childCount = abandonRoot.childCount;
                    if (childCount > 0)
                    {
                        for (int i = 0; i < childCount; i++)
                        {
                            DestroyImmediate(abandonRoot.GetChild(i).gameObject);
                        }
                    }
                    card.transform.SetParent(abandonRoot, true);
                }));
            }

        }
        // childCount still includes the card being removed here, because its destruction comes
        // later or at the end of the frame. That is why the remaining cards use childCount - 1
        // positions.
        if (handCard.childCount > 5)
        {
            List<Vector3> positions = GetPlayerCardPosition(index, handCard.childCount - 1);
            if (positions == null)
            {
                ReduceCardCallback?.Invoke();
                CheckPlayerQueue(index);
                return;
            }
            for (int i = 0; i < handCard.childCount - 1; i++)
            {
                if (i == 0)
                {
                    // The first re-spread tween is appended after the removal steps and the rest
                    // join it, so the remaining cards move together once the removal is done.
                    squence.Append(handCard.GetChild(i).DOMove(positions[i], 0.2f));
                }
                else
                {
                    squence.Join(handCard.GetChild(i).DOMove(positions[i], 0.2f));
                }
            }
        }
        squence.OnComplete(delegate {
            ReduceCardCallback?.Invoke();
            CheckPlayerQueue(index);
        });
    }
    /// <summary>
    /// Spreads count positions from ImageCard1 toward ImageCard5 with a step of 1 / (max(count, 5)
    /// - 1). Three cards sit at 0, 0.25 and 0.5, while seven cover the whole span in steps of 1/6.
    /// Returns null for a negative index or a count of zero or less.
    /// </summary>
    private List<Vector3> GetPlayerCardPosition(int index, int count)
    {
        if (index < 0 || count <= 0)
        {
            return null;
        }
        playerPositions.Clear();
        if (count == 1)
        {
            Vector3 position = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/ImageCard1", index)).position;
            playerPositions.Add(position);
        }
        else
        {
            Vector3 firstPosition = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/ImageCard1", index)).position;
            Vector3 lastPosition = transUIRoot.Find(string.Format("Players/ImagePlayer{0}/ImageCard5", index)).position;
            for (int i = 0; i <= count - 1; i++)
            {
                Vector3 position = Vector3.Lerp(firstPosition, lastPosition, 1f / (Mathf.Clamp(count, 5, count) - 1) * i);
                playerPositions.Add(position);
            }
        }
        return playerPositions;
    }
    #endregion
    #region 清除动画
    /// <summary>
    /// Destroys every child of the top animation root at the end of the frame, which includes cards
    /// left mid-animation.
    /// </summary>
    public void ClearTopAnimationCard()
    {
        if (transTopAnimationRoot.childCount <= 0)
        {
            return;
        }
        foreach (Transform card in transTopAnimationRoot)
        {
            Destroy(card.gameObject);
        }
    }
    /// <summary>
    /// Clears the temp area, the harbinger area and the top animation root, in that order.
    /// </summary>
    public void CheckRootCardAndClear()
    {
        Dominion_TempController temp = transTempRoot.GetComponent<Dominion_TempController>();
        temp.ClearTempCard();

        Dominion_HarbingerController harbinger= transHarbingerRoot.GetComponent<Dominion_HarbingerController>();
        harbinger.ClearHarbingerCard();

        ClearTopAnimationCard();
    }
    #endregion
    /// <summary>
    /// One pending add or remove for a player panel. bIsAdd selects AddCard or ReduceCard in
    /// CheckPlayerQueue; the remove constructor leaves it false.
    /// </summary>
    private class PlayerCardBean
    {
        public bool bIsAdd;
        public int index;
        public AddType addType;
        public ReduceType reduceType;
        public Action callback;
        public int cardCode;
        public bool isjiachenplay;
        public PlayerCardBean(int index, bool bIsAdd, Action callback = null)
        {
            this.index = index;
            this.bIsAdd = bIsAdd;
            this.callback = callback;
        }
        public PlayerCardBean(int index, int cardCode, Action callback = null)
        {
            this.index = index;
            this.bIsAdd = true;
            this.cardCode = cardCode;
            this.addType = AddType.Mai_Pai;
            this.callback = callback;
        }
        public PlayerCardBean(int index, AddType addType, Action callback = null)
        {
            this.index = index;
            this.addType = addType;
            this.bIsAdd = true;
            this.callback = callback;
        }
        public PlayerCardBean(int index, ReduceType reduceType, int cardCode, Action callback = null,bool isjiachenplay=false)
        {
            this.index = index;
            this.reduceType = reduceType;
            this.cardCode = cardCode;
            this.callback = callback;
            this.isjiachenplay = isjiachenplay;
        }
    }
    /// <summary>
    /// A shown-row move waiting in DaPaiQueue. No delay is stored, so a queued move starts as soon
    /// as it leaves the queue.
    /// </summary>
    public class DaPaiMoveBean
    {
        public GameObject cardgo;
        public bool needFitterMove;
        public Action DaPaiCallback;
        public float duringTime;
        public DaPaiMoveBean(GameObject cardgo, bool needFitterMove, Action DaPaiCallback,float duringTime=0.2f)
        {
            this.cardgo = cardgo;
            this.needFitterMove = needFitterMove;
            this.DaPaiCallback = DaPaiCallback;
            this.duringTime = duringTime;
        }
    }
    public enum Arcdirection
    {
        up, down, left, right
    }
    /// <summary>
    /// Default fades a face-down card out. Da_Pai reveals the card into the shown row. Any other
    /// value, such as Qi_Pai, sends the revealed card to the player's discard preview.
    /// </summary>
    public enum ReduceType
    {
        Default, Da_Pai, Qi_Pai
    }
    /// <summary>
    /// Default fades in a plain face-down card. Mai_Pai first flies a copy of the supply card to
    /// the player's panel.
    /// </summary>
    public enum AddType
    {
        Default, Mai_Pai
    }
}
