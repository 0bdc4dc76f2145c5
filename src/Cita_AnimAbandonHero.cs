using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A hero nobody chose flies face down to a free abandoned-hero slot of the table, which then shows.
/// </summary>
public class Cita_AnimAbandonHero
{
    public float costTime = 0.5f;

    private Cita_Game game = null;
    private int heroid = 0;     //0 背面
    private Vector3 fromPosition;
    private Vector3 toPosition;
    private Image imageTarget = null;

    public Cita_AnimAbandonHero(Cita_Game game, int heroid, Vector3 fromPosition, Vector3 toPosition, Image imageTarget)
    {
        this.game = game;
        this.heroid = heroid;
        this.fromPosition = fromPosition;
        this.toPosition = toPosition;
        this.imageTarget = imageTarget;
    }

    public void Play()
    {
        // The slot is taken at once, so the next abandoned hero looks for the following slot.
        imageTarget.gameObject.SetActive(true);
        imageTarget.enabled = false;
        game.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart()
    {
        Transform cvs = GameObject.Find("Canvas").transform;
        GameObject objectHero = Object.Instantiate(game.resourceRoot.prefab_ImageHeroCard);
        objectHero.transform.SetParent(cvs);
        objectHero.transform.position = fromPosition;
        objectHero.transform.localScale = Vector3.Scale(objectHero.transform.localScale, cvs.localScale);
        objectHero.GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetHeroSprite(heroid);
        objectHero.transform.DOMove(toPosition, costTime);

        yield return new WaitForSeconds(costTime);
        Object.Destroy(objectHero);
        imageTarget.enabled = true;
    }
}
