/*
 * Shows an era card being taken into a player's hand. Play runs the AnimStart coroutine on the
 * supplied MonoBehaviour. AnimStart stretches a prefab overlay over the canvas with the table
 * card's sprite and holds it for one second. It then hides the overlay's flag, status image and
 * background and flies the card to the player panel's hand-card toggle. When the move tween
 * completes it calls OnAnimFinish, which raises eventAnimFinish with the card and player IDs
 * before destroying the overlay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Duel_AnimBuildEraCard {
    public EventAnimFinish eventAnimFinish;
    private MonoBehaviour monoBehaviour;
    private Duel_TableEraCard tableEraCard;
    private Duel_PanelPlayerInfo panelPlayerInfo;
    private int playerId;
    private GameObject cardRectObject;
    public Duel_AnimBuildEraCard(MonoBehaviour monoBehaviour, Duel_TableEraCard tableEraCard, Duel_PanelPlayerInfo panelPlayerInfo, int playerId) {
        this.monoBehaviour = monoBehaviour;
        this.tableEraCard = tableEraCard;
        this.panelPlayerInfo = panelPlayerInfo;
        this.playerId = playerId;
    }

    public void Play() {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    private IEnumerator AnimStart() {
        cardRectObject = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_TakeEraCard);
        cardRectObject.transform.SetParent(GameObject.Find("/Canvas").transform);
        GameObject cardObject = cardRectObject.transform.Find("content/EraCard").gameObject;
        cardObject.GetComponent<Image>().sprite = tableEraCard.eraCard.GetComponent<SpriteRenderer>().sprite;

        RectTransform rectTransform = cardRectObject.transform.GetComponent<RectTransform>();
        // Zero offsets and unit scale make the overlay fill its new parent exactly, whatever size
        // or scale the prefab carried.
        rectTransform.offsetMin = new Vector2(0, 0);
        rectTransform.offsetMax = new Vector2(0, 0);
        rectTransform.localScale = new Vector3(1, 1, 1);

        Transform transHandCard = panelPlayerInfo.transform.Find("BtnMenu/ToggleButton/ToggleHandCard/Background");

        GameObject finishFlagObject = cardRectObject.transform.Find("content/FinishFlag").gameObject;
        GameObject imageStatusObject = cardRectObject.transform.Find("content/ImageStatus").gameObject;

        yield return new WaitForSeconds(1f);
        finishFlagObject.SetActive(false);
        imageStatusObject.SetActive(false);
        cardRectObject.transform.GetComponent<Image>().enabled = false;
        // The move and the scale both take 0.8 seconds, so the card reaches the toggle already
        // shrunk to a fifth. Only the end of the move tween is watched.
        Tweener t1 = cardObject.transform.DOMove(transHandCard.position, 0.8f);
        cardObject.transform.DOScale(new Vector3(0.2f, 0.2f, 0.2f), 0.8f);

        t1.onComplete = OnAnimFinish;

        yield return null;
    }

    public void OnAnimFinish() {
        // Called without a null check, so eventAnimFinish must be set before Play.
        eventAnimFinish(tableEraCard.eraCard.GetCardData().ID, playerId);
        GameObject.Destroy(cardRectObject);
    }

    public delegate void EventAnimFinish(int eraCardId, int playerId);
}
