/*
 * Moves a chosen hero card to its player. The hero is first hidden in panelSelectedHero. A card
 * image from prefab_ImageHeroCard is created on the Canvas at fromPosition, tweened to toPosition
 * over costTime seconds, and then destroyed. eventOnAnimFinish then receives userid, heroid and
 * isLast exactly as they were given to the constructor. The coroutine runs on game.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chosen hero card flies from the hero panel to the player. Only the chooser sees its face.
/// </summary>
public class Cita_AnimSelectedHero
{
    public delegate void EventOnAnimFinish(int userid, int heroid, bool isLast);
    public EventOnAnimFinish eventOnAnimFinish = null;
    public float costTime = 0.5f;

    private Cita_Game game = null;
    private int userid = -1;
    private int heroid = -1;
    private bool isLast = false;
    private Vector3 fromPosition;
    private Vector3 toPosition;

    public Cita_AnimSelectedHero(Cita_Game game, int userid, int heroid, bool isLast, Vector3 fromPosition, Vector3 toPosition, EventOnAnimFinish eventOnAnimFinish)
    {
        this.game = game;
        this.userid = userid;
        this.heroid = heroid;
        this.isLast = isLast;
        this.fromPosition = fromPosition;
        this.toPosition = toPosition;
        this.eventOnAnimFinish = eventOnAnimFinish;
    }

    public void Play()
    {
        game.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        // Hidden before the flying copy appears, so the card never shows in both places at once.
        game.panelSelectedHero.HideHero(heroid);

        Transform cvs = GameObject.Find("Canvas").transform;
        GameObject objectHero = Object.Instantiate(game.resourceRoot.prefab_ImageHeroCard);
        objectHero.transform.SetParent(cvs);
        objectHero.transform.position = fromPosition;
        objectHero.transform.localScale = Vector3.Scale(objectHero.transform.localScale, cvs.localScale);
        // Only the local user (GetMasterUserid) gets the real hero sprite; anyone else gets sprite
        // id 0. For example, a pick of hero 3 shows sprite 3 to its chooser and sprite 0 to
        // others.
        bool isMaster = (userid == game.GetMasterUserid());
        objectHero.GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetHeroSprite(isMaster ? heroid : 0);
        objectHero.transform.DOMove(toPosition, costTime);

        yield return new WaitForSeconds(costTime);
        Object.Destroy(objectHero);

        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish(userid, heroid, isLast);
        }
    }
}
