/*
 * Play runs a coroutine through the game that works in two stages, each costTime long. First every
 * discarded card flies from the player's panel to the table at once, with no stagger; then every
 * new card flies from the table back to the panel. If the player has no panel or no data, nothing
 * is shown and the hand is not changed.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Magician: the discarded cards fly to the table and the new ones come back to the player.
/// </summary>
public class Cita_AnimHeroCardReset
{
    public float costTime = 0.5f;

    private Cita_Game game = null;
    private int userid = -1;
    private List<int> newCards = null;
    private List<int> abandonCards = null;

    public Cita_AnimHeroCardReset(Cita_Game game, int userid, List<int> newCards, List<int> abandonCards)
    {
        this.game = game;
        this.userid = userid;
        this.newCards = newCards;
        this.abandonCards = abandonCards;
    }

    public void Play()
    {
        game.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        Cita_PanelPlayer panelPlayer = game.GetPanelPlayerByUserid(userid);
        Cita_PlayerData playerData = game.GetPlayerDataByUserid(userid);
        if (panelPlayer == null || playerData == null)
        {
            yield break;
        }

        Transform cvs = GameObject.Find("Canvas").transform;
        if (abandonCards != null)
        {
            for (int i = 0; i < abandonCards.Count; i++)
            {
                GameObject objectCard = Object.Instantiate(game.resourceRoot.prefab_AnimCardBack);
                objectCard.transform.SetParent(cvs);
                objectCard.transform.position = panelPlayer.transform.position;
                objectCard.transform.localScale = Vector3.Scale(objectCard.transform.localScale, cvs.localScale);
                objectCard.transform.DOMove(game.panelTable.transform.position, costTime);
                Object.Destroy(objectCard, costTime);
                // Discards leave the hand as they launch, and the panel is redrawn before the
                // wait, so the count drops while they fly.
                playerData.cards.Remove(abandonCards[i]);
            }
            panelPlayer.UpdatePlayerInfo();
            yield return new WaitForSeconds(costTime);
        }

        if (newCards != null)
        {
            for (int i = 0; i < newCards.Count; i++)
            {
                GameObject objectCard = Object.Instantiate(game.resourceRoot.prefab_AnimCardBack);
                objectCard.transform.SetParent(cvs);
                objectCard.transform.position = game.panelTable.transform.position;
                objectCard.transform.localScale = Vector3.Scale(objectCard.transform.localScale, cvs.localScale);
                objectCard.transform.DOMove(panelPlayer.transform.position, costTime);
                Object.Destroy(objectCard, costTime);
            }
            // New cards are added only after this wait, so they appear once they have landed; with
            // both lists the whole reset takes 1.0 s.
            yield return new WaitForSeconds(costTime);
            playerData.cards.AddRange(newCards);
        }
        // This redraws again so the added cards show; with no discards it is the only refresh.
        panelPlayer.UpdatePlayerInfo();
    }
}
