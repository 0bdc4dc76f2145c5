using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Final scoring: each player's total rises over the player's panel in turn, then the finish event
/// gets the results.
/// </summary>
public class Cita_AnimCalculateSocre
{
    public delegate void EventOnAnimFinish(List<Cita_GameOverPlayerResult> playerResultList);
    public EventOnAnimFinish eventOnAnimFinish = null;
    public float costTime = 1.0f;

    private Cita_Game game = null;
    private List<Cita_GameOverPlayerResult> playerResultList = null;

    public Cita_AnimCalculateSocre(Cita_Game game, List<Cita_GameOverPlayerResult> playerResultList, EventOnAnimFinish eventOnAnimFinish)
    {
        this.game = game;
        this.playerResultList = playerResultList;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    public void Play()
    {
        game.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        Transform cvs = GameObject.Find("Canvas").transform;
        foreach (Cita_GameOverPlayerResult result in playerResultList)
        {
            Cita_PanelPlayer panelPlayer = game.GetPanelPlayerByUserid(result.playerId);
            Cita_PlayerData playerData = game.GetPlayerDataByUserid(result.playerId);
            if (panelPlayer == null || playerData == null)
            {
                continue;
            }

            GameObject objectScore = Object.Instantiate(game.resourceRoot.prefab_AnimScoreRise);
            objectScore.transform.SetParent(cvs);
            objectScore.transform.position = panelPlayer.transform.position;
            objectScore.transform.localScale = Vector3.Scale(objectScore.transform.localScale, cvs.localScale);
            Text textScore = objectScore.GetComponentInChildren<Text>();
            if (textScore != null)
            {
                textScore.text = result.scoreSet.totalScore.ToString();
            }
            objectScore.transform.DOMoveY(panelPlayer.transform.position.y + 100 * cvs.localScale.y, costTime);

            playerData.score = result.scoreSet.totalScore;
            panelPlayer.UpdatePlayerInfo();

            yield return new WaitForSeconds(costTime);
            Object.Destroy(objectScore);
        }

        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish(playerResultList);
        }
    }
}
