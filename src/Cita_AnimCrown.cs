/*
 * Play runs a coroutine through the game that sends one crown image from the table to the player's
 * avatar in a single tween, waits for it and removes it. The crown flag is then updated through
 * the game, even when the player has no panel and nothing was shown.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The crown flies from the table to the player who takes it.
/// </summary>
public class Cita_AnimCrown
{
    public float costTime = 0.8f;

    private Cita_Game game = null;
    private int userid = -1;

    public Cita_AnimCrown(Cita_Game game, int userid)
    {
        this.game = game;
        this.userid = userid;
    }

    public void Play()
    {
        game.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        Cita_PanelPlayer panelPlayer = game.GetPanelPlayerByUserid(userid);
        if (panelPlayer != null)
        {
            Transform cvs = GameObject.Find("Canvas").transform;
            GameObject objectCrown = Object.Instantiate(game.resourceRoot.prefab_AnimCrown);
            objectCrown.transform.SetParent(cvs);
            objectCrown.transform.position = game.panelTable.transform.position;
            objectCrown.transform.localScale = Vector3.Scale(objectCrown.transform.localScale, cvs.localScale);
            objectCrown.transform.DOMove(panelPlayer.imageSkin.transform.position, costTime);

            // The wait equals the tween time, so the crown is removed just as it arrives.
            yield return new WaitForSeconds(costTime);
            Object.Destroy(objectCrown);
        }
        game.UpdatePlayerCrownFlagByUserid(userid);
    }
}
