/*
 * Play runs a coroutine through the game that spawns one card back per id at the table and sends
 * each to the player's panel, 0.1 s after the previous one. When the last card lands, the ids join
 * the player's hand, the panel is redrawn and the finish callback runs, so a listener sees the new
 * hand. Without a panel or cards the flight is skipped, but the data step and the callback still
 * run.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Card backs fly from the table to a player, then the cards join the player's hand.
/// </summary>
public class Cita_AnimCardGain
{
    public enum AnimType
    {
        PICK    //从牌堆拿牌
    }

    public delegate void EventOnAnimFinish();
    public EventOnAnimFinish eventOnAnimFinish = null;
    public float costTime = 0.5f;

    private Cita_Game game = null;
    private int userid = -1;
    private List<int> cards = null;
    private AnimType animType = AnimType.PICK;

    public Cita_AnimCardGain(Cita_Game game, int userid, List<int> cards, EventOnAnimFinish eventOnAnimFinish, AnimType animType)
    {
        this.game = game;
        this.userid = userid;
        this.cards = cards;
        this.eventOnAnimFinish = eventOnAnimFinish;
        this.animType = animType;
    }

    public void Play()
    {
        game.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        Cita_PanelPlayer panelPlayer = game.GetPanelPlayerByUserid(userid);
        if (panelPlayer != null && cards != null && cards.Count > 0)
        {
            Transform cvs = GameObject.Find("Canvas").transform;
            for (int i = 0; i < cards.Count; i++)
            {
                GameObject objectCard = Object.Instantiate(game.resourceRoot.prefab_AnimCardBack);
                objectCard.transform.SetParent(cvs);
                objectCard.transform.position = game.panelTable.transform.position;
                objectCard.transform.localScale = Vector3.Scale(objectCard.transform.localScale, cvs.localScale);
                objectCard.transform.DOMove(panelPlayer.transform.position, costTime).SetDelay(0.1f * i);
                Object.Destroy(objectCard, costTime + 0.1f * i);
            }
            // With 3 cards the last starts 0.2 s late, so the wait is 0.5 + 0.2 = 0.7 s.
            yield return new WaitForSeconds(costTime + 0.1f * (cards.Count - 1));
        }

        Cita_PlayerData playerData = game.GetPlayerDataByUserid(userid);
        if (playerData != null && cards != null)
        {
            // AddRange appends the ids in the given order and keeps duplicates.
            playerData.cards.AddRange(cards);
        }
        if (panelPlayer != null)
        {
            panelPlayer.UpdatePlayerInfo();
        }
        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish();
        }
    }
}
