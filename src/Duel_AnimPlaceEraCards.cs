/*
 * Fades in a player's era cards one after another and reports when the fades are done. Play starts
 * a coroutine on the supplied MonoBehaviour. For each card the coroutine shows it, fades its
 * sprite alpha from 0 to full over 1.5 seconds, plays a sound and waits 0.2 seconds before the
 * next card. Each fade's completion calls OnOneCardAnimFinish, which counts finishes and raises
 * eventAnimFinish with the stored player id on the last one.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Duel_AnimPlaceEraCards
{
    public delegate void EventAnimFinish(int playerId);
    public EventAnimFinish eventAnimFinish;

    private MonoBehaviour monoBehaviour;
    private List<Duel_TableEraCard> eraCardList;
    private int playerId;
    private int cardAnimCount;

    public Duel_AnimPlaceEraCards(MonoBehaviour monoBehaviour, List<Duel_TableEraCard> eraCardList, int playerId)
    {
        this.monoBehaviour = monoBehaviour;
        this.eraCardList = eraCardList;
        this.playerId = playerId;
    }


    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }
    IEnumerator AnimStart()
    {

        // Resetting the counter here lets a repeated Play count its finishes from zero.
        cardAnimCount = 0;
        for (int i = 0; i < eraCardList.Count; i++)
        {
            eraCardList[i].gameObject.SetActive(true);
            SpriteRenderer spr = eraCardList[i].eraCard.transform.GetComponent<SpriteRenderer>();
            // The colour is set to transparent first so the tween always fades in from invisible.
            spr.color = new Color32(255,255,255,0);
            Tweener tw=spr.DOColor(new Color32(255, 255, 255, 255), 1.5f);
            tw.OnComplete(OnOneCardAnimFinish);
            Duel_AudioManager.Instance.PlayGameSound("Sound_PlaceEraCards");
            yield return new WaitForSeconds(0.2f);
        }
    }

    public void OnOneCardAnimFinish()
    {
        // Traced with 3 cards: the first two completions raise the count to 1 and then 2, and the
        // third sees 2 == 3-1 and fires. An empty list starts no tweens, so the event is never
        // raised.
        if (cardAnimCount == eraCardList.Count-1)
        {
            OnAnimFinish(playerId);
        }
        else
        {
            cardAnimCount++;
        }
    }

    public void OnAnimFinish(int playerId)
    {
        // The delegate is invoked directly, so a handler must be attached before the last fade
        // completes.
        eventAnimFinish(playerId);
    }
}
