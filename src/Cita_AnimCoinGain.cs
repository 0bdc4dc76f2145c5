/*
 * Play runs a coroutine through the game that spawns coins at the table and sends them to the
 * player's avatar image, each 0.1 s after the previous one. After the last coin lands, the whole
 * amount is added to the player's coins, the panel is redrawn and the optional finish callback
 * runs. With a missing panel or an amount of zero or less the flight is skipped, but the data step
 * and the callback still run.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Coins fly from the table to a player, then the player's coins go up by that amount.
/// </summary>
public class Cita_AnimCoinGain
{
    public delegate void EventOnAnimFinish();
    public EventOnAnimFinish eventOnAnimFinish = null;
    public float costTime = 0.5f;

    private Cita_Game game = null;
    private int userid = -1;
    private int coin = 0;

    public Cita_AnimCoinGain(Cita_Game game, int userid, int coin, EventOnAnimFinish eventOnAnimFinish = null)
    {
        this.game = game;
        this.userid = userid;
        this.coin = coin;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    public void Play()
    {
        game.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        Cita_PanelPlayer panelPlayer = game.GetPanelPlayerByUserid(userid);
        if (panelPlayer != null && coin > 0)
        {
            Transform cvs = GameObject.Find("Canvas").transform;
            // At most five coins are drawn, whatever the amount.
            for (int i = 0; i < coin && i < 5; i++)
            {
                GameObject objectCoin = Object.Instantiate(game.resourceRoot.prefab_AnimCoin);
                objectCoin.transform.SetParent(cvs);
                objectCoin.transform.position = game.panelTable.transform.position;
                objectCoin.transform.localScale = Vector3.Scale(objectCoin.transform.localScale, cvs.localScale);
                objectCoin.transform.DOMove(panelPlayer.imageSkin.transform.position, costTime).SetDelay(0.1f * i);
                Object.Destroy(objectCoin, costTime + 0.1f * i);
            }
            // The wait follows the drawn coins only: 12 coins draw five and wait 0.5 + 0.4 = 0.9
            // s.
            yield return new WaitForSeconds(costTime + 0.1f * (Mathf.Min(coin, 5) - 1));
        }

        Cita_PlayerData playerData = game.GetPlayerDataByUserid(userid);
        if (playerData != null)
        {
            // The full amount is added, not the number of coins drawn.
            playerData.coin += coin;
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
