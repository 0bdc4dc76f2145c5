/*
 * Play builds two face-down card stacks on the canvas and hands them to the table's magician
 * animation, together with both player panels and the first and last hero-card slots on the table.
 * When that finishes, OnAnimFinish destroys the stacks, appends each player's list to the other
 * player's hand and redraws the panels. If either panel is missing, no stacks are made and
 * OnAnimFinish runs at once, so the hand change still happens.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Magician: two players swap their hands. The table plays the swap; at its end each player gets
/// the other's cards.
/// </summary>
public class Cita_AnimHeroExchange
{
    private Cita_Game game = null;
    private int userid = -1;
    private int targetUserid = -1;
    private List<int> cards = null;
    private List<int> targetCards = null;

    private GameObject objectHandcards1 = null;
    private GameObject objectHandcards2 = null;

    public Cita_AnimHeroExchange(Cita_Game game, int userid, int targetUserid, List<int> cards, List<int> targetCards)
    {
        this.game = game;
        this.userid = userid;
        this.targetUserid = targetUserid;
        this.cards = cards;
        this.targetCards = targetCards;
    }

    public void Play()
    {
        Cita_PanelPlayer panelPlayer1 = game.GetPanelPlayerByUserid(userid);
        Cita_PanelPlayer panelPlayer2 = game.GetPanelPlayerByUserid(targetUserid);
        // Returning here leaves both stack fields null, which is what OnAnimFinish checks before
        // destroying them.
        if (panelPlayer1 == null || panelPlayer2 == null)
        {
            OnAnimFinish();
            return;
        }

        Transform cvs = GameObject.Find("Canvas").transform;
        objectHandcards1 = Object.Instantiate(game.resourceRoot.prefab_AnimCardBackStack);
        objectHandcards1.transform.SetParent(cvs);
        objectHandcards1.transform.localScale = Vector3.Scale(objectHandcards1.transform.localScale, cvs.localScale);
        objectHandcards2 = Object.Instantiate(game.resourceRoot.prefab_AnimCardBackStack);
        objectHandcards2.transform.SetParent(cvs);
        objectHandcards2.transform.localScale = Vector3.Scale(objectHandcards2.transform.localScale, cvs.localScale);

        // Each hand stops in front of the table on its own side before it goes to the other player.
        game.panelTable.PlayAnimTableHeroMagic(panelPlayer1.transform, panelPlayer2.transform,
            game.panelTable.objectHeroCards[0].transform, game.panelTable.objectHeroCards[game.panelTable.objectHeroCards.Length - 1].transform,
            objectHandcards1, objectHandcards2, OnAnimFinish);
    }

    private void OnAnimFinish()
    {
        // Both stacks are made together in Play, so checking the first one covers the pair.
        if (objectHandcards1 != null)
        {
            Object.Destroy(objectHandcards1);
            Object.Destroy(objectHandcards2);
        }

        Cita_PlayerData playerData = game.GetPlayerDataByUserid(userid);
        Cita_PlayerData targetPlayerData = game.GetPlayerDataByUserid(targetUserid);
        if (playerData != null && targetCards != null)
        {
            // The target's list goes to the acting player, and the acting player's list goes to
            // the target.
            playerData.cards.AddRange(targetCards);
            game.GetPanelPlayerByUserid(userid).UpdatePlayerInfo();
        }
        if (targetPlayerData != null && cards != null)
        {
            targetPlayerData.cards.AddRange(cards);
            game.GetPanelPlayerByUserid(targetUserid).UpdatePlayerInfo();
        }
    }
}
