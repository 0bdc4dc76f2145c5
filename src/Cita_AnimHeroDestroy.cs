/*
 * Play runs a coroutine through the game that grows an explosion image on the target player's
 * panel to 1.5 times its size over costTime, then removes it. After that, the building's cost is
 * read from the card data and taken from the target's score, the building leaves the target's
 * city, and the acting player's coins change. Both panels are redrawn last; the data step runs
 * even when the target has no panel.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// General: a building of the target player breaks apart. The target loses the building and its
/// value, the general pays its cost minus one.
/// </summary>
public class Cita_AnimHeroDestroy
{
    public float costTime = 1.0f;

    private Cita_Game game = null;
    private int userid = -1;
    private Cita_SkillData skillData = null;

    public Cita_AnimHeroDestroy(Cita_Game game, int userid, Cita_SkillData skillData)
    {
        this.game = game;
        this.userid = userid;
        this.skillData = skillData;
    }

    public void Play()
    {
        game.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        // skillData must be non-null, since it names the target player and the building.
        Cita_PanelPlayer targetPanelPlayer = game.GetPanelPlayerByUserid(skillData.targetUserid);
        if (targetPanelPlayer != null)
        {
            Transform cvs = GameObject.Find("Canvas").transform;
            GameObject objectSplode = Object.Instantiate(game.resourceRoot.prefab_AnimCardSplode);
            objectSplode.transform.SetParent(cvs);
            objectSplode.transform.position = targetPanelPlayer.transform.position;
            objectSplode.transform.localScale = Vector3.Scale(objectSplode.transform.localScale, cvs.localScale);
            objectSplode.transform.DOScale(objectSplode.transform.localScale * 1.5f, costTime);

            yield return new WaitForSeconds(costTime);
            Object.Destroy(objectSplode);
        }

        int cost = Cita_CardHelper.Instance().GetCardDataByID(skillData.destroyCardid).cost;
        Cita_PlayerData targetPlayerData = game.GetPlayerDataByUserid(skillData.targetUserid);
        if (targetPlayerData != null)
        {
            targetPlayerData.buildCards.Remove(skillData.destroyCardid);
            targetPlayerData.score -= cost;
        }
        Cita_PlayerData playerData = game.GetPlayerDataByUserid(userid);
        if (playerData != null)
        {
            // The acting player pays one less than the cost: a building of cost 3 costs 2 coins,
            // and one of cost 1 costs nothing.
            playerData.coin -= cost - 1;
        }
        if (targetPanelPlayer != null)
        {
            targetPanelPlayer.UpdatePlayerInfo();
        }
        if (game.GetPanelPlayerByUserid(userid) != null)
        {
            game.GetPanelPlayerByUserid(userid).UpdatePlayerInfo();
        }
    }
}
