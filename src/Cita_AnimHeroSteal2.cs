/*
 * Sends a hero's coins to the thief. An effect from prefab_AnimHeroSteal starts on the Canvas at
 * the hero card's position and moves to the thief panel's imageSkin over costTime seconds. It is
 * then destroyed, and eventOnAnimFinish, if set, is called. The coroutine runs on panelTable.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Thief: when the robbed hero is revealed, its coins fly from the hero's card on the table to the
/// thief (hero 2).
/// </summary>
public class Cita_AnimHeroSteal2
{
    public delegate void EventOnAnimFinish();
    public EventOnAnimFinish eventOnAnimFinish = null;
    public float costTime = 1.0f;

    private Cita_PanelTable panelTable = null;
    private GameObject objectHeroCard = null;
    private int heroid = -1;

    public Cita_AnimHeroSteal2(Cita_PanelTable panelTable, GameObject objectHeroCard, int heroid, EventOnAnimFinish eventOnAnimFinish)
    {
        this.panelTable = panelTable;
        this.objectHeroCard = objectHeroCard;
        this.heroid = heroid;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    public void Play()
    {
        panelTable.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        Cita_Game game = Cita_Game.Instance();
        // May be null. The check below then leaves the effect standing at the card, but it is
        // still destroyed and the callback still fires after costTime.
        Cita_PanelPlayer panelThief = game.GetPanelPlayerByHeroid(Cita_HeroRole.Thief);
        Transform cvs = GameObject.Find("Canvas").transform;
        GameObject objectAnim = Object.Instantiate(game.resourceRoot.prefab_AnimHeroSteal);
        objectAnim.transform.SetParent(cvs);
        objectAnim.transform.position = objectHeroCard.transform.position;
        objectAnim.transform.localScale = Vector3.Scale(objectAnim.transform.localScale, cvs.localScale);
        if (panelThief != null)
        {
            // The target position is read once here, so the effect flies to where the skin image
            // was when the animation started.
            objectAnim.transform.DOMove(panelThief.imageSkin.transform.position, costTime);
        }

        yield return new WaitForSeconds(costTime);
        Object.Destroy(objectAnim);

        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish();
        }
    }
}
