/*
 * Lays out a temporary row of cards under this transform, flips them face up, and later sends them
 * to a destination pile. ShowHarbingerCards creates one card per code at the abandon pile and
 * tweens each to a slot computed by the animation component. Each card then parents itself to this
 * transform, and the last one to finish marks every child as a Harbinger card. harCards,
 * positions, fitterpositons and actuallyPositons are shared by index across the methods, so they
 * must be refreshed together whenever the row changes. HideHarbingerCards and the vassal methods
 * read harCards in row order to send the cards away.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
public class Dominion_HarbingerController : MonoBehaviour
{

    /// <summary>
    /// Slot positions for the row, taken from anim.GetDeltaPosition and read by child index in
    /// HarFitterMove and ShowLibraryCard.
    /// </summary>
    public List<Vector3> positions;

    /// <summary>
    /// Alternate slots shifted right, used by HarFitterMove; the same list as positions when there
    /// are at most five slots.
    /// </summary>
    public List<Vector3> fitterpositons;
    /// <summary>
    /// Cards created by this controller, in row order; HideHarbingerCards reorders it and
    /// anim.HideCard consumes it.
    /// </summary>
    private List<GameObject> harCards = new List<GameObject>();

    private Dominion_Animation anim;
    /// <summary>
    /// Slot positions recorded at layout time; HideHarbingerCards slides the remaining cards back
    /// to these after a reorder.
    /// </summary>
    private List<Vector3> actuallyPositons = new List<Vector3>();

    /// <summary>
    /// Scale that makes a CELL_SIZE card match the abandon pile's rect; new cards start at it and
    /// HideCard shrinks back to it.
    /// </summary>
    private Vector3 cardScale = default;

    private void Awake()
    {
        // Every method depends on this component from the root object, so it must exist before any
        // show or hide call.
        anim = transform.root.GetComponent<Dominion_Animation>();
    }

    void OnEnable()
    {
        // Only the list of references is emptied here; card objects still under this transform are
        // not destroyed.
        if (harCards != null)
        {
            harCards.Clear();
        }
    }
    /// <summary>
    /// Reparents to the top animation root so the card draws above the others, then doubles its
    /// scale and moves it down by size.y * scale / 2 (a parent rect 200 tall gives 200) over 0.3 s.
    /// </summary>
    public void ShowHarCard(Transform cardTrans)
    {
        float scale = 2;
        Vector2 size = cardTrans.parent.GetComponent<RectTransform>().rect.size;
        cardTrans.SetParent(anim.transTopAnimationRoot);
        var seq = DOTween.Sequence();
        seq.Append(cardTrans.transform.DOMove(cardTrans.position + Vector3.down * size.y * scale / 2, 0.3f));
        seq.Join(cardTrans.transform.DOScale(Vector3.one * scale, 0.3f));
    }

    /// <summary>
    /// Reverses ShowHarCard: returns the card to the parent stored on its Dominion_Card as first
    /// sibling, then tweens local position to zero and scale to 1. The optional callback runs only
    /// after both tweens finish.
    /// </summary>
    public void HideDetailCard(Transform cardTrans ,Action HideDetailCardCallback = null)
    {
        var parent = cardTrans.GetComponent<Dominion_Card>().parent;
        cardTrans.SetParent(parent);
        cardTrans.SetAsFirstSibling();


        var seq = DOTween.Sequence();
            seq.Append(cardTrans.DOLocalMove(Vector3.zero, 0.3f));
            seq.Join(cardTrans.DOScale(Vector3.one, 0.3f));

        seq.OnComplete(() =>
        {
            if (HideDetailCardCallback != null)
            {
                HideDetailCardCallback();
            }


        });

    }

    public void RemoveCardFromHarbinger(GameObject obj)
    {
        if (harCards.Contains(obj))
        {
            harCards.Remove(obj);
        }

    }
    /// <summary>
    /// On null or empty input the callback fires at once and nothing is created; the object is
    /// still activated and both lists are cleared.
    /// </summary>
    public void ShowHarbingerCards(List<int> cardCodes, Action ShowHarbingerCardsCallback = null,bool bAnswerInput = true)
    {
        transform.gameObject.SetActive(true);

        harCards.Clear();
        actuallyPositons.Clear();
        if (cardCodes == null || cardCodes.Count == 0)
        {
            if (ShowHarbingerCardsCallback != null)
                ShowHarbingerCardsCallback();
            return;
        }

        float duringTime = 0.5f;

        float delay = 0.05f;
        var size = anim.transAbandonRoot.GetComponent<RectTransform>().rect.size;

        int count = cardCodes.Count;

        // Per-axis ratio of pile size to cell size; a 100x140 pile with a 200x280 cell gives (0.5,
        // 0.5, 1).
        cardScale = new Vector3(size.x / Dominion_HandCardController.CELL_SIZE.x, size.y / Dominion_HandCardController.CELL_SIZE.y, 1);

        for (int i = 0; i < cardCodes.Count; i++)
        {
            int cardCode = cardCodes[i];
            // Every card starts stacked at the abandon pile's position and is first sibling there.
            var cardObj = InstantiateCard(cardCode, WarCardPosition.Abandon, anim.transAbandonRoot, anim.transAbandonRoot.position);

            harCards.Add(cardObj);
        }


        List<Vector3> positions = anim.handCtrl.getPosition(count, transform);
        
        // Stores the result into the positions field as well, because the local variable above
        // hides that field.
        List<Vector3> deltaPosition = this.positions = anim.GetDeltaPosition(transform, positions);
        // Must follow the assignment above, since the fitter slots are derived from positions.
        SetFitterPositions();


        for (int j = 0; j < harCards.Count; j++)
        {
            // A fresh copy per iteration, so each closure below sees its own index instead of the
            // loop's final value.
            int i = j;

            Vector3 position = deltaPosition[i];
            actuallyPositons.Add(position);
            // Child 1 turns edge-on (90° on Y) over 0.175 s, then child 0 turns from its 90° start
            // to 0 over another 0.175 s, so the flip finishes 0.35 s into the 0.5 s move.
            harCards[i].transform.GetChild(1).gameObject.SetActive(true);

            DG.Tweening.Sequence seq = DOTween.Sequence();
            // Staggers the cards by 0.05 s each; four cards start at 0, 0.05, 0.10 and 0.15 s.
            seq.SetDelay(delay * i);
            seq.Append(harCards[i].transform.DOMove(deltaPosition[i], duringTime));
            seq.Join(harCards[i].transform.DOScale(1, duringTime));
            seq.Join(harCards[i].transform.GetChild(1).DORotate(Vector3.up * 90, duringTime / 2 * 0.7f).OnComplete(() =>
            {
                harCards[i].transform.GetChild(0).DORotate(Vector3.zero, duringTime / 2 * 0.7f);
            }));
            // Reparenting happens 0.35 s into each sequence, and the cards do so in index order,
            // so the children of this transform line up with harCards.
            seq.InsertCallback(duringTime * 0.7f, () =>
            {
                harCards[i].transform.SetParent(transform);

            });

            seq.OnComplete(() =>
            {
                // Only the last card's sequence finalizes the row; it starts last and all
                // sequences last the same time, so it also ends last.
                if (i == harCards.Count - 1)
                {
                    // Walks every child of this transform, not just the new cards, so cards
                    // already in the row are updated too.
                    foreach (Transform card in transform)
                    {
                        var cardController = card.GetComponentInChildren<Dominion_Card>();
                        cardController.warPosition = WarCardPosition.Harbinger;
                        if (bAnswerInput)
                            cardController.bAnswerInput = true;
                    }
                    if (ShowHarbingerCardsCallback != null)
                        ShowHarbingerCardsCallback();
                }
            });

        }
    }

    /// <summary>
    /// Builds a card from the prefab named by the card's English name, hides the last two children
    /// of its front, and sizes it to CELL_SIZE scaled by cardScale. The front starts edge-on (90°
    /// on Y) and the back flat, so the card shows its back until the flip. The prefab needs a child
    /// called "back" and at least two children under the front.
    /// </summary>
    GameObject InstantiateCard(int cardCode, WarCardPosition warCardPosition, Transform parentTransform, Vector3 startPosition)
    {
        string cardName = Dominion_Func.GetCardEnName(cardCode);
        GameObject cardPrefab = anim.pro.GetCardPrefab(cardName);
        var cardObj = Instantiate(cardPrefab);
        cardObj.name = cardName;
        cardObj.transform.SetParent(parentTransform, false);

        cardObj.transform.SetAsFirstSibling();

        var cardController = cardObj.GetComponentInChildren<Dominion_Card>();
        cardController.CardNum = 1;
        cardController.warPosition = warCardPosition;

        var front = cardController.transform;
        Transform back = cardObj.transform.Find("back");

        int frontCount = front.childCount;
        front.GetChild(frontCount - 1).gameObject.SetActive(false);
        front.GetChild(frontCount - 2).gameObject.SetActive(false);

        RectTransform rectTrans = cardObj.GetComponent<RectTransform>();

        rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Dominion_HandCardController.CELL_SIZE.x);
        rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Dominion_HandCardController.CELL_SIZE.y);
        cardObj.transform.localScale = cardScale;
        rectTrans.SetPositionAndRotation(startPosition,Quaternion.identity);
        front.SetPositionAndRotation(front.position, Quaternion.Euler(0, 90, 0));
        back.SetPositionAndRotation(front.position, Quaternion.identity);
        return cardObj;
    }

    /// <summary>
    /// With no children, the object is hidden and the callback runs only when a callback was given;
    /// with a null callback the object stays active.
    /// </summary>
    public void HideHarbingerCards(int cardIndex, Action HideHarbingerCardsCallback = null, Transform endPositiion = null)
    {
        if(transform.childCount <= 0)
        {
            if (HideHarbingerCardsCallback != null)
            {
                gameObject.SetActive(false);
                HideHarbingerCardsCallback();
            }
            return;
        }


        foreach (Transform card in transform)
        {
            var cardController = card.GetComponentInChildren<Dominion_Card>();

            // Selection is turned off on every card before any card moves.
            cardController.SetHarCardBCanBeSelected(false, Color.clear);

            // For the chosen card, a visible removeEffect is turned off; the other cards need no
            // further work here.
            if (card.GetSiblingIndex() == cardIndex)
            {

                
                Transform effect = card.Find("front/removeEffect");
                if (effect && effect.gameObject.activeSelf)
                {

                    effect.gameObject.SetActive(false);
                }
                continue;
            }


          

        }

        if (endPositiion == null)
        {
            // With no destination given, the cards go to the abandon pile.
            endPositiion = anim.transAbandonRoot;

        
        }

        if(cardIndex > 0)
        {
            // Turning point 1.1 cell heights below and 1.1 cell widths left of the first card; the
            // chosen card arcs out to it and back into the first slot.
            Vector3 topPosition = harCards[0].transform.position + Vector3.down * 1.1f * Dominion_HandCardController.CELL_SIZE.y + 1.1f * Vector3.left * Dominion_HandCardController.CELL_SIZE.x;
            List<Vector3> path1 = new List<Vector3>(anim.GetPath(harCards[cardIndex].transform.position, topPosition, 100, Dominion_Animation.Arcdirection.right));
            List<Vector3> path2 = new List<Vector3>(anim.GetPath(topPosition, harCards[0].transform.position, 100, Dominion_Animation.Arcdirection.left));
            float firstStepTime = 1;
            // anim.NewPath is shared with the animation component, so it is cleared before the two
            // arcs are joined into it.
            anim.NewPath.Clear();
            foreach (Vector3 _path in path1)
            {
                anim.NewPath.Add(_path);
            }
       
            foreach (Vector3 _path in path2)
            {
                anim.NewPath.Add(_path);
            }

            GameObject card = harCards[cardIndex];

            // Moving the chosen card to the front makes the rest shift up; with [A,B,C,D] and
            // index 2 the list becomes [C,A,B,D], so A and B slide one slot right and D stays put.
            harCards.Remove(card);
            harCards.Insert(0, card);

           

            DG.Tweening.Sequence seq = DOTween.Sequence();
            // Halfway through the one-second path, the card becomes first sibling so child order
            // matches the list. Cards 1 onward then slide to their recorded slots over 0.2 s.
            seq.Append(card.transform.DOPath(anim.NewPath.ToArray(), firstStepTime, PathType.Linear, PathMode.Full3D, 10)).InsertCallback(firstStepTime * 0.5f, () =>
            {
                card.transform.SetAsFirstSibling();

                for (int i = 1; i < harCards.Count; i++)
                {
                    harCards[i].transform.DOMove(actuallyPositons[i], firstStepTime / 2 * 0.4f);
                }
            });

            seq.OnComplete(() =>
            {
                // HideCard runs only after the path ends, with the list already reordered.
                anim.HideCard(harCards, endPositiion, cardScale, true, HideHarbingerCardsCallback);
            });
        }
        else if(cardIndex == 0)
        {
            // Index 0 is already first, so no reorder is needed.
            anim.HideCard(harCards, endPositiion, cardScale, true, HideHarbingerCardsCallback);
        }else
        {
            // Any negative index skips the reorder and passes false rather than true to HideCard.
            anim.HideCard(harCards, endPositiion, cardScale, false, HideHarbingerCardsCallback);
        }
    }

    /// <summary>
    /// Shows one card through ShowHarbingerCards with input left off. When isAction is 1 the
    /// callback fires right after the flip. Otherwise the coroutine waits one second, sends
    /// harCards to the abandon pile, and then calls back.
    /// </summary>
    public void ShowVassalCard(int cardCode, int isAction, Action ShowVassalCardCallback = null, int wangzuocardcode =0, int userid =0)
    {

        var showCardCallback = new Action(() =>
        {
            if (isAction == 1)
            {
                if (ShowVassalCardCallback != null)
                {
                    ShowVassalCardCallback();
                }
            }
            else
            {
                Transform card = anim.transHarbingerRoot.GetChild(0);
                StartCoroutine(IVassalAbandonCard(card, () =>
                {
                    if (ShowVassalCardCallback != null)
                    {
                        ShowVassalCardCallback();
                    }
                }));
               

            }
        });


        List<int> cardCodes = new List<int>() { cardCode};
        ShowHarbingerCards(cardCodes, showCardCallback,false);
    }

    /// <summary>
    /// Appends one card from the ready pile to the end of the row. It recomputes every slot for
    /// curCount + 1 cards and replaces actuallyPositons to match, and the new card flies to the
    /// last slot. Unlike ShowHarbingerCards, it reparents halfway through the 0.5 s move and keeps
    /// the current cardScale.
    /// </summary>
    public void ShowLibraryCard(int cardCode ,Action ShowLibraryCardCallback = null)
    {
        int curCount = transform.childCount;
        List<Vector3> positions = anim.handCtrl.getPosition(curCount + 1, transform);
        this.positions = anim.GetDeltaPosition(transform, positions);
        SetFitterPositions();
        actuallyPositons.Clear();
        actuallyPositons.AddRange(this.positions);
        var card = InstantiateCard(cardCode, WarCardPosition.Ready, anim.transReadyRoot, anim.transReadyRoot.position);
        harCards.Add(card);

        float duringTime = 0.5f;

        card.transform.GetChild(1).gameObject.SetActive(true);

        DG.Tweening.Sequence seq = DOTween.Sequence();
        seq.Append(card.transform.DOMove(this.positions[this.positions.Count - 1], duringTime));
        seq.Join(card.transform.DOScale(1, duringTime));
        seq.Join(card.transform.GetChild(1).DORotate(Vector3.up * 90, duringTime / 2 * 0.7f).OnComplete(() =>
        {
            card.transform.GetChild(0).DORotate(Vector3.zero, duringTime / 2 * 0.7f);
        }));
        seq.InsertCallback(duringTime * 0.5f, () =>
        {
            card.transform.SetParent(transform);
        });

        seq.OnComplete(() =>
        {
            if (ShowLibraryCardCallback != null)
                ShowLibraryCardCallback();
        });

        // Existing children slide only on x to their new slots; with three cards present they move
        // to slots 0 to 2 while the new card takes slot 3.
        if(curCount > 0)
        {
            for (int i = 0; i < curCount; i++)
            {
                transform.GetChild(i).DOMoveX(this.positions[i].x, 0.2f);
            }
        }
    }

    IEnumerator IVassalAbandonCard(Transform card, Action callback)
    {
        // The one-second pause lets the flipped card stay visible before HideCard sends the row
        // away.
        yield return new WaitForSeconds(1);
        anim.HideCard(harCards, anim.transAbandonRoot, cardScale, false, callback);

    }

    /// <summary>
    /// Same hand-off as the coroutine, with no delay.
    /// </summary>
    public void VassalAbandonCard(Transform card, Action callback)
    {
        anim.HideCard(harCards, anim.transAbandonRoot, cardScale, false, callback);
    }

    /// <summary>
    /// Allows only one selection at a time: every child showing removeEffect is cleared before the
    /// chosen card gets it. Each child must have front/removeEffect, since the lookup result is
    /// used without a check.
    /// </summary>
    public void ShowSelectedCard(Transform seclectedCard)
    {
        foreach (Transform card in transform)
        {
            Transform effect = card.Find("front/removeEffect");
            var cardController = card.GetComponentInChildren<Dominion_Card>();

            if (effect.gameObject.activeSelf)
            {
                cardController.IsCardSelected = false;
                effect.gameObject.SetActive(false);
            }
        }

        seclectedCard.Find("front/removeEffect").gameObject.SetActive(true);
        seclectedCard.GetComponentInChildren<Dominion_Card>().IsCardSelected = true;
    }

    public void SetFitterPositions()
    {
        // Up to five slots need no shift, so both fields point at the same list.
        if (positions.Count <= 5)
            fitterpositons = positions;
        else
        {
            // The overlap between neighbouring cards; with a 200-wide cell and slots 150 apart it
            // is 50, and every fitter slot moves 50 to the right.
            float width = Dominion_HandCardController.CELL_SIZE.x - Mathf.Abs(positions[0].x - positions[1].x);
            fitterpositons = new List<Vector3>();
            foreach (Vector3 position in positions)
            {
                fitterpositons.Add(position + Vector3.right * width);
            }
        }
    }

    /// <summary>
    /// Uncovers the card at index: children up to index that sit at a fitter slot (within 1 unit,
    /// squared distance under 1) return to their normal x. Children after index that sit at a
    /// normal slot move right to their fitter x. Both lists need at least childCount entries.
    /// </summary>
    public void HarFitterMove(int index)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (i <= index)
            {
                bool need = Vector3.SqrMagnitude(child.position - fitterpositons[i]) < 1;
                if (need)
                {
                    child.DOMoveX(positions[i].x, 0.2f);
                }
            }
            else
            {
                bool need = Vector3.SqrMagnitude(child.position - positions[i]) < 1;
                if (need)
                {
                    child.DOMoveX(fitterpositons[i].x, 0.2f);
                }
            }
        }
    }

    /// <summary>
    /// Removes the reference only; the object and its place in the row are left alone.
    /// </summary>
    public void RemoveHarbingerCardFromHarCards(GameObject obj)
    {
        harCards.Remove(obj);
    }

    /// <summary>
    /// Destroys every child card and hides the row; harCards is left untouched until OnEnable
    /// clears it. With no children the object stays active.
    /// </summary>
    public void ClearHarbingerCard()
    {
        if (transform.childCount <= 0)
        {
            return;
        }

        foreach (Transform card in transform)
        {
            Destroy(card.gameObject);
        }
        gameObject.SetActive(false);
    }
}
