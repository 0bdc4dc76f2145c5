using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Lays out the hand (on HandCardRoot): one object per card kind, stacked by CardNum, in a row
/// centred on the root. HandCardStatus says what a click on a hand card does and is passed to
/// every hand card when set.
/// </summary>
public class Dominion_HandCardController : MonoBehaviour
{
    /// <summary>
    /// 手牌的大小
    /// </summary>
    public static Vector2 CELL_SIZE = new Vector2(140, 210);

    private const int DEFAULT_SPACING = 10;

    /// <summary>
    /// 卡牌间距，可为负（重叠）
    /// </summary>
    public int spacing = DEFAULT_SPACING;

    /// <summary>
    /// 当前手牌的位置
    /// </summary>
    public List<Vector3> Positions = new List<Vector3>();

    /// <summary>
    /// 临时区放回手牌后恢复的状态
    /// </summary>
    public HandCardStatus generalHandCardStatus = HandCardStatus.OutTurn;

    private HandCardStatus handCardStatus = HandCardStatus.OutTurn;

    public HandCardStatus HandCardStatus
    {
        get
        {
            return handCardStatus;
        }
        set
        {
            handCardStatus = value;
            foreach (Transform item in transform)
            {
                Dominion_Card card = item.GetComponentInChildren<Dominion_Card>();
                if (card != null)
                {
                    card.SetHandCardBCanBeSelected(handCardStatus);
                }
            }
        }
    }

    /// <summary>
    /// Hand children that are cards; an enlarged face lifted into the root ("front") is none.
    /// </summary>
    private List<Transform> GetHandCards()
    {
        List<Transform> cards = new List<Transform>();
        foreach (Transform item in transform)
        {
            if (item.name != "front")
            {
                cards.Add(item);
            }
        }
        return cards;
    }

    public List<Vector3> getPosition()
    {
        return getPosition(GetHandCards().Count, transform);
    }

    public List<Vector3> getPosition(int count)
    {
        return getPosition(count, transform);
    }

    /// <summary>
    /// Positions of count cards in a row centred on the hand root, one cell plus spacing apart.
    /// When the row is wider than parent the cards overlap to fit; with a spacing below -CELL_SIZE.x
    /// they all lie at the centre.
    /// </summary>
    public List<Vector3> getPosition(int count, Transform parent)
    {
        List<Vector3> positions = new List<Vector3>();
        if (count <= 0)
        {
            return positions;
        }
        float step = Mathf.Max(0, CELL_SIZE.x + spacing);
        RectTransform rect = parent != null ? parent.GetComponent<RectTransform>() : null;
        if (rect != null && rect.rect.width > 0 && count > 1)
        {
            float maxStep = (rect.rect.width - CELL_SIZE.x) / (count - 1);
            step = Mathf.Min(step, Mathf.Max(0, maxStep));
        }
        float start = -step * (count - 1) / 2f;
        for (int i = 0; i < count; i++)
        {
            positions.Add(transform.position + new Vector3(start + step * i, 0, 0));
        }
        return positions;
    }

    /// <summary>
    /// Places incoming cards. A card whose kind is already in the hand (or came earlier in the
    /// list) goes onto that stack, otherwise it takes a new slot at the end. The key packs the
    /// list order, the slot and a flag: order * 10000 + slot * 10 + (1 new slot, 0 onto a
    /// stack). The cards already in the hand move to their places in the new row.
    /// </summary>
    public Dictionary<int, Vector3> insertPosition(List<int> cardCodes)
    {
        spacing = DEFAULT_SPACING;
        List<Transform> handCards = GetHandCards();
        List<int> slotCodes = new List<int>();
        foreach (Transform item in handCards)
        {
            Dominion_Card card = item.GetComponentInChildren<Dominion_Card>();
            slotCodes.Add(card != null ? card.cardBean.cardcode : 0);
        }
        List<int> slots = new List<int>();
        List<int> flags = new List<int>();
        foreach (int code in cardCodes)
        {
            int slot = slotCodes.IndexOf(code);
            if (slot == -1)
            {
                slotCodes.Add(code);
                slots.Add(slotCodes.Count - 1);
                flags.Add(1);
            }
            else
            {
                slots.Add(slot);
                flags.Add(0);
            }
        }
        List<Vector3> positions = getPosition(slotCodes.Count, transform);
        Positions = positions;
        for (int i = 0; i < handCards.Count; i++)
        {
            handCards[i].DOMove(positions[i], 0.2f);
        }
        Dictionary<int, Vector3> result = new Dictionary<int, Vector3>();
        for (int i = 0; i < cardCodes.Count; i++)
        {
            result.Add(i * 10000 + slots[i] * 10 + flags[i], positions[slots[i]]);
        }
        return result;
    }

    /// <summary>
    /// 手牌中已有这种卡牌时张数加一
    /// </summary>
    public void AddExistCardNum(int cardCode)
    {
        // Cards flying onto a stack are set in before it (at its slot), so the stack itself is
        // the last card of that kind.
        List<Transform> handCards = GetHandCards();
        for (int i = handCards.Count - 1; i >= 0; i--)
        {
            Dominion_Card card = handCards[i].GetComponentInChildren<Dominion_Card>();
            if (card != null && card.cardBean.cardcode == cardCode)
            {
                card.CardNum++;
                return;
            }
        }
    }

    /// <summary>
    /// 结束行动：行动卡不再高亮
    /// </summary>
    public void EndActionClearActionCardEffect()
    {
        foreach (Transform item in GetHandCards())
        {
            Dominion_Card card = item.GetComponentInChildren<Dominion_Card>();
            if (card != null && card.cardBean.cardtype == Dominion_Func.CARD_TYPE_ACTION)
            {
                card.Color = Color.clear;
            }
        }
    }

    /// <summary>
    /// 结束行动：钱币卡高亮
    /// </summary>
    public void EndActionHighLightCashEffect()
    {
        foreach (Transform item in GetHandCards())
        {
            Dominion_Card card = item.GetComponentInChildren<Dominion_Card>();
            if (card != null && card.cardBean.cardtype == Dominion_Func.CARD_TYPE_TREASURE)
            {
                card.Color = Color.yellow;
            }
        }
    }
}
