/*
 * Shows an era card being abandoned as a full-screen overlay. Play starts the AnimStart coroutine
 * on the given MonoBehaviour. AnimStart builds the overlay from a prefab, copies the table card's
 * sprite, holds it for one second and fades it out over 1.5 seconds. When the fade completes it
 * calls OnAnimFinish, which destroys the overlay and then reports the card ID and player ID
 * through eventAnimFinish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Duel_AnimAbandonEraCard {
    public EventAnimFinish eventAnimFinish;
    private MonoBehaviour monoBehaviour;
    private Duel_TableEraCard tableEraCard;
    private int playerId;
    private GameObject cardRectObject;

    public Duel_AnimAbandonEraCard(MonoBehaviour monoBehaviour, Duel_TableEraCard tableEraCard, int playerId) {
        this.monoBehaviour = monoBehaviour;
        this.tableEraCard = tableEraCard;
        this.playerId = playerId;
    }

    public void Play() {
        monoBehaviour.StartCoroutine(AnimStart());
    }
    private IEnumerator AnimStart() {
        cardRectObject = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_AbandonEraCard);
        cardRectObject.transform.SetParent(GameObject.Find("/Canvas").transform);
        GameObject cardObject = cardRectObject.transform.Find("EraCard").gameObject;
        cardObject.GetComponent<Image>().sprite = tableEraCard.eraCard.GetComponent<SpriteRenderer>().sprite;

        RectTransform rectTransform = cardRectObject.transform.GetComponent<RectTransform>();
        // Insets the overlay 119 units from both horizontal edges, centres it vertically and fixes
        // its height at 587.
        rectTransform.offsetMin = new Vector2(119, rectTransform.offsetMin.y);
        rectTransform.offsetMax = new Vector2(-119, rectTransform.offsetMin.y);
        rectTransform.anchoredPosition3D = new Vector3(rectTransform.anchoredPosition3D.x, 0, 0);
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, 587);


        yield return new WaitForSeconds(1f);
        Tweener t1 = cardObject.GetComponent<Image>().DOFade(0, 1.5f);
        t1.onComplete = OnAnimFinish;

        yield return null;
    }

    public void OnAnimFinish() {
        GameObject.Destroy(cardRectObject);
        // The delegate is invoked without a null check, so eventAnimFinish must be assigned before
        // Play.
        eventAnimFinish(tableEraCard.eraCard.GetCardData().ID, playerId);
    }

    public delegate void EventAnimFinish(int eraCardId, int playerId);
}
