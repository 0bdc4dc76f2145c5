/*
 * Keeps the discard pile display under this object in step with one player: the local user or the
 * watched user, while the others are skipped. The pile is emptied before cards fly in. It is then
 * redrawn either from a list of card codes as strings or from the player's abandonCardList, and in
 * both cases only the last card counts. Drawing resolves the code to a CardKind name, replaces any
 * child with a fresh card prefab and marks it as a discard card that takes no input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The discard pile of the local or watched player: its top card, shown as a card object under
/// this root. Other players' piles are ignored.
/// </summary>
public class Dominion_AbandonController : MonoBehaviour
{
    private Dominion_GameProcedure pro;

    private void Awake()
    {
        // Needs an object named Canvas carrying Dominion_GameProcedure, which supplies the card
        // prefabs.
        pro = GameObject.Find("Canvas").GetComponent<Dominion_GameProcedure>();
    }

    private bool IsShownPlayer(int userid)
    {
        return NetManager.Instance().CheckIsSelf(userid) || userid == Dominion_Data.Instance().watchUserid;
    }

    /// <summary>
    /// 清空显示的弃牌，卡牌飞入前调用
    /// </summary>
    public void BeforeClearCard(int userid)
    {
        if (!IsShownPlayer(userid))
        {
            return;
        }
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// 弃牌后显示最后弃掉的卡牌
    /// </summary>
    public void CellarEndChangeAbandon(int userid, List<string> cardlists)
    {
        if (!IsShownPlayer(userid) || cardlists == null || cardlists.Count == 0)
        {
            return;
        }
        int cardCode;
        // Codes arrive as strings; an entry that isn't an integer leaves the display unchanged.
        if (int.TryParse(cardlists[cardlists.Count - 1], out cardCode))
        {
            ShowTopCard(cardCode);
        }
    }

    /// <summary>
    /// 按玩家的弃牌堆刷新顶上的卡牌
    /// </summary>
    public void ChangeTopImage(int userid)
    {
        if (!IsShownPlayer(userid))
        {
            return;
        }
        PlayerData playerData = Dominion_Data.Instance().GetPlayerDataWithUserid(userid);
        if (playerData == null)
        {
            return;
        }
        // An empty pile clears the display instead of showing a card.
        if (playerData.abandonCardList.Count == 0)
        {
            foreach (Transform child in transform)
            {
                Destroy(child.gameObject);
            }
            return;
        }
        ShowTopCard(playerData.abandonCardList[playerData.abandonCardList.Count - 1]);
    }

    private void ShowTopCard(int cardCode)
    {
        // A code with no CardKind name returns before clearing, so the old top card stays.
        string cardName = Enum.GetName(typeof(CardKind), cardCode);
        if (cardName == null)
        {
            return;
        }
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
        GameObject card = Instantiate(pro.GetCardPrefab(cardName), transform.position, Quaternion.identity, transform);
        card.name = cardName;
        Dominion_Card cardScript = card.GetComponentInChildren<Dominion_Card>();
        // Count 1 with the Abandon position hides the stack badge.
        cardScript.CardNum = 1;
        cardScript.warPosition = WarCardPosition.Abandon;
        cardScript.bAnswerInput = false;
    }
}
