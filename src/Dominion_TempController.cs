/*
 * Manages a temporary card area and its animations, built on DOTween sequences and the
 * Dominion_Animation component found on the root object. Cards can be zoomed into a detail view
 * and shrunk back, returned one by one to the hand, cleared, or flown to a target transform. Cards
 * can also be shown in order from a list of codes, after which the area hides itself. Every card
 * returned to the hand re-lays out the cards still in this area and resets the hand's selectable
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Dominion_TempController : MonoBehaviour
{
    /// <summary>
    /// Last layout computed for the cards left in this area after one was returned to the hand.
    /// </summary>
    public List<Vector3> positions;
    private Dominion_Animation anim;
    /// <summary>
    /// Each returned card lowers this by one, and the area deactivates at zero or below; the clear
    /// and remove methods set it to zero.
    /// </summary>
    public int tempCardCount = 0;
    private void Awake()
    {
        // Resolved once from the hierarchy root, so every method here depends on that root having
        // a Dominion_Animation.
        anim = transform.root.GetComponent<Dominion_Animation>();
    }

    /// <summary>
    /// The card is reparented to the top animation root so it draws above the rest, then scaled 2x
    /// while moving down by rect.y * 2 / 2, which is one full parent height. A parent 140 high
    /// gives a 140-unit drop. The caller receives the sequence.
    /// </summary>
    public Sequence ShowDetailCard(Transform cardTrans)
    {
        float zoomRatio = 2f;
        var rect = cardTrans.parent.GetComponent<RectTransform>().rect.size;

        // 设置父节点
        cardTrans.SetParent(anim.transTopAnimationRoot);
        // 卡牌缩放动画
        var seq = DOTween.Sequence();
        seq.Append(cardTrans.transform.DOMove(cardTrans.position + Vector3.down * rect.y * zoomRatio / 2, 0.3f));
        seq.Join(cardTrans.transform.DOScale(Vector3.one * zoomRatio, 0.3f));

        return seq;
    }
    /// <summary>
    /// Undoes ShowDetailCard by restoring the parent stored on the Dominion_Card and tweening back
    /// to local zero at scale one.
    /// </summary>
    public void HideDetailCard(Transform cardTrans,Action HideDetailCardCallback = null)
    {
        var card = cardTrans.GetComponent<Dominion_Card>();
        var originParent = card.parent;
        // 设置父节点
        cardTrans.SetParent(originParent);
        // Putting the card first among its siblings keeps it behind the other children of its
        // original parent.
        cardTrans.SetAsFirstSibling();

        // 卡牌缩放动画
        var seq = DOTween.Sequence();

        // The sequence is kept on the card so other code can reach the running tween.
        card.seq = seq;

        seq.Append(cardTrans.DOLocalMove(Vector3.zero, 0.3f));
        seq.Join(cardTrans.DOScale(Vector3.one, 0.3f));
        seq.OnComplete(() => { if (HideDetailCardCallback != null) HideDetailCardCallback(); });
    }
    /// <summary>
    /// The parameter named transform hides the component's own transform, so this.transform is used
    /// below wherever the temp area itself is meant. Here transform.parent is the card's container
    /// object.
    /// </summary>
    public void PutCardBackToHand(Transform transform, Action callBack = null)
    {
        HideDetailCard(transform, () =>
        {
            // 隐藏详细信息后执行回手卡动画
            tempCardCount--;
            if (tempCardCount <= 0)
            {
                gameObject.SetActive(false);
            }
            var handRoot = anim.transHandRoot;
            var handCtrl = handRoot.GetComponent<Dominion_HandCardController>();
            foreach (Transform handcard in handRoot)
            {
                // A hand card whose name matches the card's original parent is treated as the same
                // card, so the returned one merges into it and CardNum goes up.
                if (handcard.name == transform.GetComponent<Dominion_Card>().parent.name)
                {
                    transform.parent.SetParent(handRoot);
                    transform.parent.SetSiblingIndex(handcard.GetSiblingIndex() + 1);
                    transform.parent.DOMove(handcard.position, 0.2f).OnComplete(() =>
                    {
                        // The moving container is destroyed unless the card is that hand card's
                        // own front, which leaves a single stacked object.
                        if (transform != handcard.Find("front")) GameObject.DestroyImmediate(transform.parent.gameObject);
                        //将临时区以及卡牌刷新
                        var card = handcard.GetComponentInChildren<Dominion_Card>();
                        card.CardNum += 1;
                        handCtrl.HandCardStatus = handCtrl.generalHandCardStatus;
                        card.SetHandCardBCanBeSelected(handCtrl.HandCardStatus);

                        // The remaining temp cards are laid out again, with the new positions
                        // converted for this area by GetDeltaPosition and assigned in child order.
                        List<Vector3> poss = handCtrl.getPosition(this.transform.childCount, this.transform);

                        if (poss != null)
                        {
                            List<Vector3> targetPs = this.positions = anim.GetDeltaPosition(this.transform, poss);
                            int i = 0;
                            foreach (Transform node in this.transform)
                            {
                                node.DOMove(targetPs[i], 0.2f);
                                i += 1;
                            }
                        }
                        if (callBack != null) callBack();
                        Dominion_FingerController.ResetDrag();
                    });
                    return;
                }
            }
            // No match was found, so the container becomes a new hand card. SetParent places it as
            // the last child of the hand root.
            transform.parent.SetParent(handRoot);
            List<Vector3> positions;
            List<Vector3> poss_ = handCtrl.getPosition();
            handCtrl.Positions = poss_;
            positions = poss_;
            // The loop stops at childCount - 1 so the new card is left out and gets the last
            // position on the line below.
            for (int i = 0; i < handRoot.childCount - 1; i++)
            {
                var card = handRoot.GetChild(i);
                card.DOMove(positions[i], 0.2f);
            }
            transform.parent.DOMove(positions[positions.Count - 1], 0.2f).OnComplete(() =>
            {
                transform.Find("destroyEffect").gameObject.SetActive(false);
                transform.Find("removeEffect").gameObject.SetActive(false);
                var card = transform.GetComponent<Dominion_Card>();
                card.warPosition = WarCardPosition.Hand;
                handCtrl.HandCardStatus = handCtrl.generalHandCardStatus;
                card.SetHandCardBCanBeSelected(handCtrl.HandCardStatus);
                Dominion_FingerController.ResetDrag();

                //临时区现存的卡牌重新排列坐标
                List<Vector3> poss = handCtrl.getPosition(this.transform.childCount, this.transform);

                if (poss != null)
                {
                    List<Vector3> targetPs = this.positions = anim.GetDeltaPosition(this.transform, poss);
                    int i = 0;
                    foreach (Transform node in this.transform)
                    {
                        node.DOMove(targetPs[i], 0.2f);
                        i += 1;
                    }
                }
                if (callBack != null) callBack();
            });
        });
    }
    public void ClearTempCard()
    {
        //停止传送临时区卡牌
        tempCardCount = 0;
        // 临时区为空直接隐藏
        if (transform.childCount <= 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            foreach (Transform card in transform)
            {
                GameObject.Destroy(card.gameObject);
            }
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Unlike ClearTempCard, the cards fly to endTransform instead of being destroyed. The callback
    /// is called without a null check.
    /// </summary>
    public void RemoveTempCard(Transform endTransform,Action RemoveTempCardCallback)
    {
        tempCardCount = 0;
        //停止传送临时区卡牌
        // 临时区为空直接执行移除临时区的回调
        if (transform.childCount <= 0)
        {
            RemoveTempCardCallback();
            gameObject.SetActive(false);
        }
        else
        {
            var cards = new List<GameObject>();
            foreach (Transform card in transform)
            {
                cards.Add(card.gameObject);
            }
            var rect = endTransform.GetComponent<RectTransform>().rect.size;
            // The scale is the end rect divided by the hand cell size. For example, a 50x70 end
            // against a 100x140 cell gives (0.5, 0.5, 1).
            var scale = new Vector3(rect.x / Dominion_HandCardController.CELL_SIZE.x, rect.y / Dominion_HandCardController.CELL_SIZE.y, 1);
            anim.HideCard(cards, endTransform,scale, false,()=>
            {
                gameObject.SetActive(false);
                RemoveTempCardCallback();
            });
        }
    }
    public void ShowTempCardForWatch(List<int> cardCodes, Transform endPosition, float waittime = 1, bool bIsRemove = true, Action showCardCallback = null)
    {
        if (cardCodes.Count == 0)
        {
            if (showCardCallback != null) { showCardCallback(); }
            return;
        }

        // The object is activated before StartCoroutine because Unity cannot start a coroutine on
        // an inactive object.
        gameObject.SetActive(true);
        StartCoroutine(ShowTempCard(cardCodes, endPosition, bIsRemove, showCardCallback, waittime));
    }
    public void ShowTempCardForWatchWithStringCodes(List<string> cardCodes, Transform endPosition, float waittime = 1, bool bIsRemove = true, Action showCardCallback = null)
    {
        if (cardCodes.Count == 0)
        {
            if (showCardCallback != null) { showCardCallback(); }
            return;
        }
        List<int> intCodes = new List<int>();
        foreach(var item in cardCodes)
        {
            // int.Parse throws on any entry that is not numeric, before the area is shown.
            intCodes.Add(int.Parse(item));
        }
        gameObject.SetActive(true);
        StartCoroutine(ShowTempCard(intCodes, endPosition, bIsRemove, showCardCallback, waittime));
    }
    IEnumerator ShowTempCard(List<int> cardCodes, Transform endPosition, bool bIsRemove, Action callback, float waittime = 1)
    {
        int n = 0;
        // Cards are shown one at a time: n only advances in the animation's completion callback,
        // and WaitUntil polls that flag each frame before the next card starts.
        while (n < cardCodes.Count)
        {
            bool bCardIsMoving = true;
            anim.ShowTempCard(cardCodes[n], bIsRemove, () => {
                n++;
                bCardIsMoving = false;
            });
            yield return new WaitUntil(() => { return bCardIsMoving == false; });
        }
        if (n >= cardCodes.Count)
        {
            StartCoroutine(HideTempCard(waittime, endPosition, callback));
        }
    }
    IEnumerator HideTempCard(float WaitTime, Transform endPosition, Action callback)
    {
        // The delay uses scaled time, so the area stays visible this many seconds after the last
        // card arrives, then hides before the callback runs.
        yield return new WaitForSeconds(WaitTime);
        gameObject.SetActive(false);
        if (callback != null) callback();
        yield break;
    }

    public void PutAllTempCardBackToHand(Action callBack = null)
    {
        // 临时区为空直接返回 
        if (transform.childCount <= 0)
        {
            if (callBack != null) callBack();
        }
        else
        {
            // Only child 0 is returned here. Its completion calls this method again, so cards go
            // back one after another until the area is empty, and only then does the caller's
            // callback run.
            PutCardBackToHand(transform.GetChild(0).Find("front"), () =>
             {
                 if (transform.childCount > 0)
                 {
                     PutAllTempCardBackToHand(callBack);
                 }
                 else
                 {
                     if (callBack != null) callBack();
                 }
             });
        }
    }
}
