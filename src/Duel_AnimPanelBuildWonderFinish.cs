/*
 * Shows a finished wonder card on this panel and then reports completion. Play stores the card,
 * player and era card numbers, shows the panel and starts AnimStart. With a positive wonderCard,
 * the images are made opaque at once, held for one second and faded out over one second. A zero or
 * negative card skips straight to OnAnimFinish, which raises eventAnimFinish without a null check
 * and then hides the panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/*
 * 奇迹完成动画类
 */
public class Duel_AnimPanelBuildWonderFinish : MonoBehaviour {
    public EventAnimFinish eventAnimFinish;
    int wonderCard, playerId, eraCard;
    public void Play(int wonderCard, int playerId,int eraCard) {
        this.wonderCard = wonderCard;
        this.playerId = playerId;
        this.eraCard = eraCard;
        Show();
        StartCoroutine(AnimStart());
    }

    IEnumerator AnimStart() {
        if(wonderCard > 0) {
            Image imageCard = transform.Find("Content/Image").GetComponent<Image>();
            Image imageStatus = transform.Find("Content/ImageStatus").GetComponent<Image>();
            Image imageFinished = transform.Find("Content/ImageFinished").GetComponent<Image>();
            // A zero duration sets full opacity immediately, undoing any fade left over from an
            // earlier run.
            imageCard.DOFade(1, 0);
            imageStatus.DOFade(1, 0);
            imageFinished.DOFade(1, 0);
            imageCard.sprite = GameObject.Find("/Game").GetComponent<Duel_Game>().GetSpriteManager().GetSpriteWonderCard(wonderCard);
            gameObject.SetActive(true);
            yield return new WaitForSeconds(1);
            imageCard.DOFade(0, 1);
            imageStatus.DOFade(0, 1);
            imageFinished.DOFade(0, 1);
            yield return new WaitForSeconds(1);
        }
        OnAnimFinish();
    }
    public void OnAnimFinish() {
        
        eventAnimFinish(wonderCard, playerId, eraCard);
        Dismiss();
    }

    public void Show() {
        gameObject.SetActive(true);
    }
    public void Dismiss() {
        gameObject.SetActive(false);
    }

    public delegate void EventAnimFinish(int playerId, int eraCard, int wonderCard);
}
