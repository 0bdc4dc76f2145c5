/*
 * Marks a hero's card on the table. An effect from prefab_AnimHeroSteal is placed on the Canvas at
 * the card's position, and the card is made visible and pulses to 1.2 times its size and back.
 * After costTime seconds the effect is destroyed and eventOnAnimFinish, if set, is called. The
 * coroutine runs on panelTable, so it stops if that object is destroyed or deactivated.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Thief: the robbed hero's card on the table is marked.
/// </summary>
public class Cita_AnimHeroSteal1
{
    public delegate void EventOnAnimFinish();
    public EventOnAnimFinish eventOnAnimFinish = null;
    public float costTime = 1.0f;

    private Cita_PanelTable panelTable = null;
    private int heroid = -1;
    private GameObject objectHeroCard = null;

    public Cita_AnimHeroSteal1(Cita_PanelTable panelTable, int heroid, GameObject objectHeroCard, EventOnAnimFinish eventOnAnimFinish)
    {
        this.panelTable = panelTable;
        this.heroid = heroid;
        this.objectHeroCard = objectHeroCard;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    public void Play()
    {
        panelTable.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        Transform cvs = GameObject.Find("Canvas").transform;
        GameObject objectAnim = Object.Instantiate(Cita_Game.Instance().resourceRoot.prefab_AnimHeroSteal);
        objectAnim.transform.SetParent(cvs);
        objectAnim.transform.position = objectHeroCard.transform.position;
        // SetParent keeps the world scale by dividing localScale by the canvas scale. Multiplying
        // by the canvas scale again restores the prefab's own localScale: 1 under a canvas of 0.5
        // becomes 2, then 1.
        objectAnim.transform.localScale = Vector3.Scale(objectAnim.transform.localScale, cvs.localScale);
        objectHeroCard.SetActive(true);
        Sequence sequence = DOTween.Sequence();
        sequence.Append(objectHeroCard.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), costTime / 2));
        sequence.Append(objectHeroCard.transform.DOScale(Vector3.one, costTime / 2));

        yield return new WaitForSeconds(costTime);
        Object.Destroy(objectAnim);

        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish();
        }
    }
}
