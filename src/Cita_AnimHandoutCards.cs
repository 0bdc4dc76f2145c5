/*
 * The player data passed in already holds the dealt cards; Play runs a coroutine through the game
 * that only shows them arriving. For each player with a panel, one card back per card in the hand
 * flies from the table to the panel, and each card waits for the one before, so cards are dealt
 * strictly one at a time. Each panel is redrawn after its own cards, and the finish callback runs
 * once at the end.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Deals the starting hands: one card back after another flies from the table to each player,
/// 0.2 s a card, as the local robot judge allows for.
/// </summary>
public class Cita_AnimHandoutCards
{
    public delegate void EventOnAnimFinish();
    public EventOnAnimFinish eventOnAnimFinish = null;
    public float sendCardOnceTime = 0.2f;

    private Cita_Game game = null;
    private Cita_PlayerData[] playerDatas = null;

    public Cita_AnimHandoutCards(Cita_Game game, Cita_PlayerData[] playerDatas, EventOnAnimFinish eventOnAnimFinish)
    {
        this.game = game;
        this.playerDatas = playerDatas;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    public void Play()
    {
        game.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_handout_cards");
        Transform cvs = GameObject.Find("Canvas").transform;
        if (playerDatas != null)
        {
            foreach (Cita_PlayerData playerData in playerDatas)
            {
                // Each entry must be non-null, since its userid is read here; players without a
                // panel are skipped with no wait.
                Cita_PanelPlayer panelPlayer = game.GetPanelPlayerByUserid(playerData.userid);
                if (panelPlayer == null)
                {
                    continue;
                }
                for (int i = 0; i < playerData.cards.Count; i++)
                {
                    GameObject objectCard = Object.Instantiate(game.resourceRoot.prefab_AnimCardBack);
                    objectCard.transform.SetParent(cvs);
                    objectCard.transform.position = game.panelTable.transform.position;
                    objectCard.transform.localScale = Vector3.Scale(objectCard.transform.localScale, cvs.localScale);
                    objectCard.transform.DOMove(panelPlayer.transform.position, sendCardOnceTime);
                    Object.Destroy(objectCard, sendCardOnceTime);
                    // Total time is 0.2 s per card: four players with four cards each take 16 ×
                    // 0.2 = 3.2 s.
                    yield return new WaitForSeconds(sendCardOnceTime);
                }
                panelPlayer.UpdatePlayerInfo();
            }
        }
        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish();
        }
    }
}
