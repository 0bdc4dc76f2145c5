/*
 * Play runs a coroutine through the game. It spawns one card back per card at the player's panel
 * and sends each to the table, each one 0.1 s later than the one before. After the last card
 * lands, the ids leave the player's data and the panel is redrawn. A missing panel or an empty
 * list skips the flight but not the data step.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Cards fly from a player to the table, then they leave the player's hand.
/// </summary>
public class Cita_AnimCardAbandon
{
    public float costTime = 0.5f;

    private Cita_Game game = null;
    private int userid = -1;
    private List<int> cards = null;

    public Cita_AnimCardAbandon(Cita_Game game, int userid, List<int> cards)
    {
        this.game = game;
        this.userid = userid;
        this.cards = cards;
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
                objectCard.transform.position = panelPlayer.transform.position;
                objectCard.transform.localScale = Vector3.Scale(objectCard.transform.localScale, cvs.localScale);
                objectCard.transform.DOMove(game.panelTable.transform.position, costTime).SetDelay(0.1f * i);
                Object.Destroy(objectCard, costTime + 0.1f * i);
            }
            // The wait covers the last card: with 4 cards it starts 0.3 s late and lands at 0.5 +
            // 0.3 = 0.8 s.
            yield return new WaitForSeconds(costTime + 0.1f * (cards.Count - 1));
        }

        Cita_PlayerData playerData = game.GetPlayerDataByUserid(userid);
        if (playerData != null && cards != null)
        {
            foreach (int cardid in cards)
            {
                // Remove drops only the first match, so each id in the list takes out one copy; an
                // id not in the hand is ignored.
                playerData.cards.Remove(cardid);
            }
        }
        if (panelPlayer != null)
        {
            panelPlayer.UpdatePlayerInfo();
        }
    }
}
