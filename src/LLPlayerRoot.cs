/*
 * Animates the cards on the opponents' seats of a card table with DOTween sequences: face-up
 * reveals at the world origin, two-card comparisons, card swaps between seats and the local hand,
 * and flights to the discard pile's "TopImage". Seats are child transforms reached by
 * LLData.GetPlayerIndex, and each holds a "PlayerCard" container. Most animations follow the same
 * steps. The card is lifted with LLGame.AddLayer and AddLayoutElement, and its raycasts or
 * colliders are switched off. A sequence then runs, and on completion the added components are
 * destroyed, input is restored and a callback fires. Results arrive only through callbacks, often
 * chained several deep, so callers must continue their flow inside the callback rather than after
 * the call returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Seats are found both by child name (i.ToString() in UI_RefreshPlayerData) and by sibling index
/// (GetChild elsewhere), so the child named "2" must also be the third child for both lookups to
/// reach the same seat.
/// </summary>
public class LLPlayerRoot : MonoBehaviour
{
    /// <summary>
    /// Instantiated under this object's parent by CreatComparePanel for the Baron comparison; the
    /// prefab must carry an LLComparePanelController.
    /// </summary>
    public GameObject comparePanelPrefab;
    public GameObject lightfire;
    /// <summary>
    /// Local slots used by GetPlayerCardPosition when a seat shows two cards: (-5,0,0) for the
    /// existing card and (5,0,0) for the new one.
    /// </summary>
    private Vector3 playerCardPosition1 = Vector3.left * 5f;
    private Vector3 playerCardPosition2 = Vector3.right * 5f;

    private void Start()
    {
    }

    /// <summary>
    /// Replays a game-over message without a network: the text of data.json in persistentDataPath
    /// becomes the body of a MessageBaseBean flagged fromserver, and that bean is passed to
    /// Recv_GAMEOVER. OpenText throws FileNotFoundException when the file is absent.
    /// </summary>
    private void testData()
    {
        var filePath = Application.persistentDataPath + "/data.json";
        StreamReader reader = new FileInfo(filePath).OpenText();
        var strJson = reader.ReadToEnd();
        NetRecvMsgLoveLetter netRecvMsgLoveLetter = new NetRecvMsgLoveLetter();
        MessageBaseBean beanData = new MessageBaseBean();
        beanData.fromserver = true;
        beanData.body = strJson;
        netRecvMsgLoveLetter.Recv_GAMEOVER(beanData);
        return;
    }

    /// <summary>
    /// Pairs entry i of allPlayerData with the child named i. A missing child makes Find return
    /// null, and the GetComponent call that follows then throws, so there must be at least as many
    /// seat children as player entries.
    /// </summary>
    public void UI_RefreshPlayerData()
    {
        for (int i = 0; i < LLData.Instance().allPlayerData.Count; i++)
        {
            Transform child = transform.Find(i.ToString());
            var LLPlayer = child.GetComponent<LLPlayer>();
            LLPlayer.RefreshPlayer(LLData.Instance().allPlayerData[i]);
        }
    }

    /// <summary>
    /// Reveals the first card of a seat at the world origin and later sends it back face down
    /// through HideCard. With isDelayTimeHide true, the blocker ignores clicks and the return
    /// starts by itself 2 seconds after the reveal ends. With false, nothing happens until the
    /// player clicks the dimmed blocker, which starts the return with no delay. callBack runs after
    /// the return in both modes.
    /// </summary>
    public void ShowCardOnPlayer(int playerId, float duringTime = 1f, bool isDelayTimeHide = true, Action callBack = null)
    {
        int index = LLData.GetPlayerIndex(playerId);
        Transform card = transform.GetChild(index).Find("PlayerCard").GetChild(0);
        card.GetComponent<CanvasGroup>().blocksRaycasts = false;
        // Saved before any tween so that HideCard can bring the card back to its own slot in local
        // space.
        Vector3 startPosition = card.localPosition;

        Canvas cardCanvas = LLGame.GetLLGameScript().AddLayer(card); ;
        LayoutElement cardLayoutElement = LLGame.GetLLGameScript().AddLayoutElement(card);
        GameObject blocker = null;

        if (isDelayTimeHide)
        {
            blocker = CreateBlocker(false);
        }
        else
        {
            // The lambda reads blocker when the click happens, by which time the variable already
            // holds this call's return value, so HideCard gets the real blocker.
            blocker = CreateBlocker(true, () =>
            {
                HideCard(card, cardCanvas, cardLayoutElement, blocker, startPosition, 0, duringTime, () =>
                {
                    if (callBack != null)
                    {
                        callBack();
                    }
                });
            });
        }

        // Timeline for duringTime d: move and scale run from 0 to d. ImageBack turns edge-on (y
        // 90) from 0 to d/2 and is then hidden. The card itself rotates to zero from d/2 to d.
        // With d = 1, the face becomes visible during the last half second.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(card.DOMove(Vector3.zero, duringTime));
        sequence.Join(card.DOScale(LLGame.GetLLGameScript().SingleCardOnPlayerScale, duringTime));
        sequence.Join(card.Find("ImageBack").DORotate(Vector3.up * 90, duringTime / 2).OnComplete(() =>
        {
            card.Find("ImageBack").gameObject.SetActive(false);
        }));
        sequence.Insert(duringTime / 2, card.DORotate(Vector3.zero, duringTime / 2));
        // Only the automatic mode chains HideCard here; the click mode starts it from the
        // blocker's button instead.
        sequence.OnComplete(() =>
        {
            if (isDelayTimeHide)
            {
                HideCard(card, cardCanvas, cardLayoutElement, blocker, startPosition, 2f, duringTime, () =>
                {
                    if (callBack != null)
                    {
                        callBack();
                    }

                });
            }
        });

    }
    /// <summary>
    /// Mirror of the reveal. The card moves back to position in local space and scales to
    /// PlayerRootCardScale. It turns edge-on over the first half, then ImageBack is shown and
    /// rotated flat, so the back ends up facing the viewer. On completion raycasts come back, the
    /// Canvas and LayoutElement added for the reveal are destroyed, and callBack runs.
    /// </summary>
    void HideCard(Transform card, Canvas cardCanvas, LayoutElement layoutElement, GameObject blocker, Vector3 position, float ShowingTime, float duringTime, Action callBack = null)
    {
        Sequence sequence = DOTween.Sequence();
        // The blocker is removed in OnStart of the move rather than at once, so it keeps the
        // screen dimmed and covered for the whole ShowingTime delay.
        sequence.Append(card.DOLocalMove(position, duringTime).OnStart(() =>
        {
            if (null != blocker)
            {
                Destroy(blocker);
            }
        }));
        sequence.Join(card.DOScale(LLGame.GetLLGameScript().PlayerRootCardScale, duringTime));
        sequence.Join(card.DORotate(Vector3.up * 90f, duringTime / 2).OnComplete(() =>
        {
            //turn the card to back display
            card.Find("ImageBack").gameObject.SetActive(true);
        }));
        sequence.Insert(duringTime / 2, card.Find("ImageBack").DORotate(Vector3.zero, duringTime / 2));
        // The delay holds back the whole sequence; ShowingTime 2 from the automatic mode leaves
        // the card at the center for 2 seconds before it starts home.
        sequence.SetDelay(ShowingTime);
        sequence.OnComplete(() =>
        {
            card.GetComponent<CanvasGroup>().blocksRaycasts = true;
            if (cardCanvas != null)
            {
                Destroy(cardCanvas);
            }

            if (layoutElement != null)
            {
                Destroy(layoutElement);
            }

            if (callBack != null)
            {
                callBack();
            }
        });
    }

    /// <summary>
    /// Builds a full-screen overlay under the object named "Canvas". Anchors from 0 to 1 with
    /// sizeDelta zero stretch it over its parent, and the half-transparent black Image, a raycast
    /// target by default, catches clicks meant for the UI beneath. When clickable, a Button runs
    /// onClick and then destroys the blocker; otherwise the caller owns it and must destroy it.
    /// </summary>
    GameObject CreateBlocker(bool isClickable, Action onClick = null)
    {
        GameObject blocker = new GameObject("Blocker");
        RectTransform blockerRect = blocker.AddComponent<RectTransform>();
        GameObject Canvas = GameObject.Find("Canvas");
        blockerRect.SetParent(Canvas.transform, false);

        // Moved to the end of the sibling list so it draws over, and takes clicks ahead of,
        // everything already under the canvas.
        blocker.transform.SetAsLastSibling();
        blockerRect.anchorMin = Vector3.zero;
        blockerRect.anchorMax = Vector3.one;
        blockerRect.sizeDelta = Vector2.zero;

        blocker.AddComponent<GraphicRaycaster>();
        Image image = blocker.AddComponent<Image>();
        image.color = new Color(0f, 0f, 0f, 0.5f);

        if (isClickable)
        {
            Button button = blocker.AddComponent<Button>();
            button.onClick.AddListener(() =>
            {
                if (onClick != null)
                {
                    onClick();
                }

                // Unity's null comparison treats an already destroyed object as null, so this
                // skips a blocker that is already gone.
                if (null != blocker)
                {
                    Destroy(blocker);
                }
            });
        }

        return blocker;
    }

    /// <summary>
    /// Shows a seat's card face up in its ShowCardRoot, holds it for duringTime, then flies it to
    /// the discard pile and destroys it. Only one card is kept; extra cards in PlayerCard are
    /// destroyed first.
    /// </summary>
    public void ShowPlayerCardAndMoveToAbandon(int playerId, float duringTime = 1f, Action callBack = null)
    {
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.faPaiShort);
        int index = LLData.GetPlayerIndex(playerId);
        Transform CardRoot = transform.GetChild(index).Find("PlayerCard");
        // Runs childCount - 1 times and always removes child 0, leaving the last card. With 3
        // children the first two are destroyed. DestroyImmediate is required because it detaches
        // at once; Destroy would leave the child in place until the frame ends, and GetChild(0)
        // would keep returning it.
        if (CardRoot.childCount > 1)
        {
            int childCount = CardRoot.childCount;
            for (int i = 1; i < childCount; i++)
            {
                Transform Card = CardRoot.GetChild(0);
                DestroyImmediate(Card.gameObject);
            }
        }
        Transform card = CardRoot.GetChild(0);
        card.GetComponent<CanvasGroup>().blocksRaycasts = false;
        Transform showCardRoot = transform.GetChild(index).Find("ShowCardRoot");
        // worldPositionStays true keeps the card where it is on screen, so the later local move to
        // zero animates from there into ShowCardRoot's origin.
        card.SetParent(showCardRoot, true);
        card.transform.localScale = LLGame.GetLLGameScript().PlayerRootCardScale;
        if (card.GetComponent<BoxCollider2D>() != null)
        {
            Destroy(card.GetComponent<BoxCollider2D>());
        }
        LLGame llGame = LLGame.GetLLGameScript();
        Canvas cardCanvas = llGame.AddLayer(card);
        Sequence sequence = DOTween.Sequence();
        // Timeline: the back turns edge-on from 0 to 0.25 s and the card rotates flat from 0.25 to
        // 0.75 s. The appended scale and move then run from 0.75 to 1.25 s, followed by the
        // duringTime hold. With duringTime 1, the card leaves for the pile at 2.25 s.
        sequence.Append(card.Find("ImageBack").DORotate(Vector3.up * 90, 0.25f).OnComplete(() =>
        {
            card.Find("ImageBack").gameObject.SetActive(false);
        }));
        sequence.Insert(0.25f, card.DORotate(Vector3.zero, 0.5f));
        sequence.Append(card.DOScale(LLGame.GetLLGameScript().SingleCardOnPlayerScale, 0.5f));
        sequence.Join(card.DOLocalMove(Vector3.zero, 0.5f));
        sequence.AppendInterval(duringTime);
        sequence.OnComplete(
            () =>
            {
                Sequence sequence1 = DOTween.Sequence();
                sequence1.Append(
                    card.DOMove(
                        LLGame.GetLLGameScript()
                            .abandonCardRoot.Find("TopImage")
                            .position,
                        0.5f
                    )
                );
                sequence1.Join(
                    card.DOScale(LLGame.GetLLGameScript().AbandonCardScale, 0.5f)
                );
                sequence1.OnComplete(
                    () =>
                    {
                        // The card is parented under TopImage and then destroyed right away, so no
                        // card object remains in the pile afterwards.
                        card.SetParent(
                            llGame.abandonCardRoot.Find("TopImage"),
                            false
                        );
                        Destroy(cardCanvas);
                        DestroyImmediate(card.gameObject);
                        if (callBack != null)
                        {
                            callBack();
                        }
                    }
                );
            }
        );
    }

    /// <summary>
    /// Returns at once; all work happens in the coroutine, and completion is reported only through
    /// callBack.
    /// </summary>
    public void PlayEndShowCard(eLLCardType eLLCardType, JsonData data, float duringTime = 1f, Action callBack = null)
    {
        StartCoroutine(IPlayEndShowCard(eLLCardType, data, duringTime, callBack));
    }

    /// <summary>
    /// Waits for the end of the frame, then reads userid, cardcode and an optional touserid from
    /// data. It picks the played card object and animates it. Baron compares the played card with
    /// the target's card and discards the lower one. Every other type reveals the card, shows the
    /// result panel and discards it.
    /// </summary>
    IEnumerator IPlayEndShowCard(eLLCardType eLLCardType, JsonData data, float duringTime, Action callBack = null)
    {
        yield return new WaitForEndOfFrame();
        int userid = (int)data["userid"];
        int cardcode = (int)data["cardcode"];

        LLPlayerData llPlayerData = LLData.Instance().GetPlayerDataWithUserid(userid);
        LLPlayerData llToPlayerData = null;
        bool containsToUser = data.Contains("touserid");
        // Stays -2 when data has no touserid key, and that value is still passed to CheckIsSelf
        // below.
        int touserid = -2;
        if (containsToUser)
        {
            touserid = (int)data["touserid"];
            llToPlayerData = LLData.Instance().GetPlayerDataWithUserid(touserid);
        }

        LLGame llGame = LLGame.GetLLGameScript();
        bool isTweenerNeedDestroyWhenComplete = false;

        // Without an LLGame nothing can be animated, so callBack runs at once and the caller's
        // flow still continues.
        if (llGame == null)
        {
            if (callBack != null)
            {
                callBack();
            }

            yield break;
        }

        // isUserIsNowPlayer tells whether the local user (per CheckIsSelf) played the card;
        // isSelfIsToUser tells whether the local user is its target.
        bool isUserIsNowPlayer = isTweenerNeedDestroyWhenComplete || NetManager.Instance().CheckIsSelf(userid);
        bool isSelfIsToUser = isTweenerNeedDestroyWhenComplete || NetManager.Instance().CheckIsSelf(touserid);
        Transform card = null;
        Transform cardParent = null;

        // Baron takes the first child of either the local hand root or the player's seat. For
        // other types, a card played by the local user comes from LLHandCardRoot.PlayOutCardTrans.
        switch (eLLCardType)
        {
            case eLLCardType.Baron:
                if (isUserIsNowPlayer)
                {
                    //此时打出卡牌的是手持牌
                    cardParent = llGame.handCardRoot;
                    card = cardParent.GetChild(0);
                }
                else
                {
                    //此时打出卡牌的是玩家牌
                    int index1 = LLData.GetPlayerIndex(userid);
                    cardParent =
                        transform.GetChild(index1).Find("PlayerCard");
                    card = cardParent.GetChild(0);
                }

                break;

            default:
                if (isUserIsNowPlayer)
                {
                    //此时出的牌是手持牌
                    card = llGame.handCardRoot.GetComponent<LLHandCardRoot>()
                        .PlayOutCardTrans;
                }
                else
                {
                    //此时出的牌是玩家牌
                    int index = LLData.GetPlayerIndex(userid);
                    cardParent =
                        transform.GetChild(index).Find("PlayerCard");
                    // An opponent's played card is looked up by its child name, the card's prefab
                    // name (LL_Static_Data.GetCardPrefabName). If no child has that name, the
                    // callback still runs and the animation is skipped.
                    card = cardParent.Find(LL_Static_Data.GetCardPrefabName(cardcode));
                    if (card == null)
                    {
                        Debug.LogError("没有找到这张卡");
                        if (callBack != null) {
                            callBack();
                        }
                        yield break;
                    }
                }

                break;
        }

        // Both are switched off so the card can't be clicked or hit by raycasts while it animates;
        // PutCompareCardBack and MoveCardToAbandon turn them back on.
        if (card.GetComponent<BoxCollider2D>())
        {
            card.GetComponent<BoxCollider2D>().enabled = false;
        }

        if (card.GetComponent<CanvasGroup>())
        {
            card.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        Canvas cardCanvas = llGame.AddLayer(card);
        cardCanvas.sortingOrder =
            cardCanvas.sortingOrder +
            1; //让待确认的卡比其他的卡高,避免被LLPlayResult中的MoveCardCenter挡住
        LayoutElement cardLayoutElement = llGame.AddLayoutElement(card);
        GameObject blocker = null;

        // One non-clickable blocker serves every branch below. It is removed when
        // MoveCardToAbandon's flight starts or when PutCompareCardBack is called.
        blocker = CreateBlocker(false);

        switch (eLLCardType)
        {
            case eLLCardType.Baron:
                Transform toCard = null;
                Transform toCardParent = null;
                bool isUserCompareTurnCard = false;
                bool isToUserCompareTurnCard = false;
                // If the local user played, toCard is the target's seat card and it will flip face
                // up. If the local user is the target, toCard is the hand card, and the played
                // card is the one that flips. If neither, no card flips during the comparison, so
                // the local player sees only the faces of cards involving them.
                if (isUserIsNowPlayer)
                {
                    //此时打出的是手持牌
                    int index = LLData.GetPlayerIndex(touserid);
                    toCardParent = transform.GetChild(index).Find("PlayerCard");
                    toCard = toCardParent.GetChild(0);
                    isToUserCompareTurnCard = true;
                }
                else if (isSelfIsToUser)
                {
                    //此时比较的牌是手持牌
                    toCardParent = llGame.handCardRoot;
                    toCard = toCardParent.GetChild(0);
                    isUserCompareTurnCard = true;
                }
                else
                {
                    int index = LLData.GetPlayerIndex(touserid);
                    toCardParent = transform.GetChild(index).Find("PlayerCard");
                    toCard = toCardParent.GetChild(0);
                }

                if (toCard.GetComponent<BoxCollider2D>())
                {
                    toCard.GetComponent<BoxCollider2D>().enabled = false;
                }

                if (toCard.GetComponent<CanvasGroup>())
                {
                    toCard.GetComponent<CanvasGroup>().blocksRaycasts = false;
                }

                Canvas toCardCanvas = llGame.AddLayer(toCard);
                LayoutElement toCardLayoutElement =
                    llGame.AddLayoutElement(toCard);
                // Saved so PutCompareCardBack can return the surviving card to its exact slot and
                // size.
                Vector3 startPosition = card.localPosition;
                Vector3 toStartPosition = toCard.localPosition;
                Vector3 cardScale = card.localScale;
                Vector3 toCardScale = toCard.localScale;

                // Both cards move under llGame with world pose kept, so the ±190 local targets
                // below are measured from llGame's origin.
                card.transform.SetParent(llGame.transform, true);
                toCard.transform.SetParent(llGame.transform, true);
                LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.faPaiLong);
                // Timeline for d = duringTime: the played card slides to (-190,0,0) from 0 to d,
                // flipping over the same span if needed. A 0.5 s pause follows. toCard then slides
                // to (190,0,0) from d+0.5 to 2d+0.5, its back turning from d+0.5 and its face from
                // d+0.5+d/2. With d = 1, toCard's face turns between 2.0 and 2.5 s.
                Sequence sequence = DOTween.Sequence();
                sequence.Append(card.DOLocalMove(Vector3.left * 190f, duringTime));
                sequence.Join(
                    card.DOScale(LLGame.GetLLGameScript().CompareCardScale,
                        duringTime));

                if (isUserCompareTurnCard)
                {
                    sequence.Join(
                        card.Find("ImageBack").DORotate(Vector3.up * -90, duringTime / 2)
                            .OnComplete(() =>
                            {
                                //turn the card to face 
                                card.Find("ImageBack").gameObject.SetActive(false);
                            })
                    );
                    sequence.Insert(duringTime / 2, card.DORotate(Vector3.zero, duringTime / 2));
                }

                sequence.AppendInterval(0.5f);

                sequence.Append(toCard.DOLocalMove(Vector3.right * 190f, duringTime));
                sequence.Join(
                    toCard.DOScale(
                        LLGame.GetLLGameScript().CompareCardScale,
                        duringTime)
                );

                if (isToUserCompareTurnCard)
                {
                    sequence.Join(
                        toCard.Find("ImageBack")
                            .DORotate(Vector3.up * -90, duringTime / 2)
                            .OnComplete(() =>
                            {
                                //turn the card to face 
                                toCard.Find("ImageBack").gameObject.SetActive(false);
                            })
                    );

                    sequence.Insert(duringTime + 0.5f + duringTime / 2,
                        toCard.DORotate(Vector3.zero, duringTime / 2));
                }

                sequence.OnComplete(() =>
                {
                    // The compared values come from each player's first hand card in LLData, not
                    // from the card objects; CheckCardCode then makes each object's sprite match
                    // that value before the panel shows.
                    int cardCode = llPlayerData.playerhandcard[0];
                    int toCardCode = llToPlayerData.playerhandcard[0];
                    CheckCardCode(card, cardCode);
                    CheckCardCode(toCard, toCardCode);
                    // Everything after the comparison runs in the callback handed to the compare
                    // panel.
                    CreatComparePanel(cardCode, toCardCode, card, toCard, () =>
                    {
                        // The local user is involved. The higher code wins, a win or lose sound
                        // plays from the local user's side, and the losing card goes to the
                        // discard pile. The winner returns to its slot and is turned face down
                        // again only when it belongs to the other player. On a tie both cards go
                        // back, and callBack is tied to the second, which ends together with the
                        // first since both take 1 s.
                        if (isUserIsNowPlayer || isSelfIsToUser)
                        {
                            //此时比较的是手持牌
                            if (cardCode > toCardCode)
                            {
                                LLAudioManager.Instance().PlayExfSound(isUserIsNowPlayer? LLAudioManager.AudioType.gameWin : LLAudioManager.AudioType.gameLose);
                                //隐藏比较失败的牌
                                MoveCardToAbandon(toCard, toCardCanvas, toCardLayoutElement, blocker,
                                    () =>
                                    {
                                        PutCompareCardBack(!isUserIsNowPlayer, card, cardParent,
                                            startPosition, cardScale, blocker, () =>
                                            {
                                                if (isUserIsNowPlayer)
                                                {
                                                    llGame.handCardRoot.GetComponent<LLHandCardRoot>()
                                                        .RefreshHandCardLayout();
                                                }

                                                if (callBack != null)
                                                {
                                                    callBack();
                                                }
                                            });
                                    });
                            }
                            else if (cardCode < toCardCode)
                            {
                                LLAudioManager.Instance().PlayExfSound(isSelfIsToUser ? LLAudioManager.AudioType.gameWin : LLAudioManager.AudioType.gameLose);
                                //隐藏比较失败的牌
                                MoveCardToAbandon(card, cardCanvas, cardLayoutElement, blocker,
                                    () =>
                                    {
                                        PutCompareCardBack(!isSelfIsToUser, toCard,
                                            toCardParent, toStartPosition, toCardScale,
                                            blocker, () =>
                                            {
                                                if (isUserIsNowPlayer)
                                                {
                                                    llGame.handCardRoot.GetComponent<LLHandCardRoot>()
                                                        .RefreshHandCardLayout();
                                                }

                                                if (callBack != null)
                                                {
                                                    callBack();
                                                }
                                            });
                                    });


                            }
                            else
                            {
                                LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.show1);
                                //平局
                                PutCompareCardBack(!isUserIsNowPlayer, card, cardParent,
                                    startPosition, cardScale, blocker, null);
                                PutCompareCardBack(!isSelfIsToUser, toCard, toCardParent,
                                    toStartPosition,
                                    toCardScale, blocker, () =>
                                    {
                                        if (isUserIsNowPlayer)
                                        {
                                            llGame.handCardRoot.GetComponent<LLHandCardRoot>()
                                                .RefreshHandCardLayout();
                                        }

                                        if (callBack != null)
                                        {
                                            callBack();
                                        }
                                    });
                            }
                        }
                        else
                        {
                            //此时比较的是两张玩家牌之间的关系
                            LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.show1);
                            if (cardCode > toCardCode)
                            {
                                TurnCard(toCard, () =>
                                {
                                    MoveCardToAbandon(toCard, toCardCanvas, toCardLayoutElement,
                                        blocker, () =>
                                        {
                                            PutCompareCardBack(false, card, cardParent, startPosition,
                                                cardScale, blocker, () =>
                                                {
                                                    if (callBack != null)
                                                    {
                                                        callBack();
                                                    }
                                                });
                                        });
                                });

                            }
                            else if (cardCode < toCardCode)
                            {
                                TurnCard(card, () =>
                                {
                                    MoveCardToAbandon(card, cardCanvas, cardLayoutElement, blocker,
                                        () =>
                                        {
                                            PutCompareCardBack(false, toCard, toCardParent,
                                                toStartPosition, toCardScale, blocker, () =>
                                                {
                                                    if (callBack != null)
                                                    {
                                                        callBack();
                                                    }
                                                });
                                        });
                                });

                            }
                            else
                            {
                                //平局
                                PutCompareCardBack(false, card, cardParent, startPosition, cardScale,
                                    blocker, null);
                                PutCompareCardBack(false, toCard, toCardParent, toStartPosition,
                                    toCardScale, blocker, () =>
                                    {
                                        if (callBack != null)
                                        {
                                            callBack();
                                        }
                                    });
                            }
                        }
                    });
                });
                break;

            // Non-Baron cards fly to the world origin face up, then the play result panel shows
            // data; the card is discarded once the panel reports back. If no panel could be
            // created, the card is discarded straight away.
            default:
                LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.faPaiLong);
                Sequence sequence1 = DOTween.Sequence();
                sequence1.Append(card.DOMove(Vector3.zero, duringTime));
                sequence1.Join(
                    card.DOScale(
                        LLGame.GetLLGameScript().SingleCardOnPlayerScale,
                        duringTime));
                sequence1.Join(
                    card.Find("ImageBack").DORotate(Vector3.up * -90, duringTime / 2).OnComplete(() =>
                    {
                        //turn the card to face 
                        card.Find("ImageBack").gameObject.SetActive(false);
                    })
                );
                sequence1.Insert(duringTime / 2, card.DORotate(Vector3.zero, duringTime / 2));
                sequence1.OnComplete(() =>
                {
                    GameObject go = LLPlayResultController.CreatePlayResultPanel();
                    if (go == null)
                    {
                        MoveCardToAbandon(card, cardCanvas, cardLayoutElement, blocker,
                            () =>
                            {
                                if (callBack != null)
                                {
                                    callBack();
                                }
                            });
                        return;
                    }

                    LLPlayResultController llPlayResultController =
                        go.GetComponent<LLPlayResultController>();
                    llPlayResultController.ShowPlayResult(data, () =>
                    {
                        MoveCardToAbandon(card, cardCanvas, cardLayoutElement, blocker,
                                () =>
                                {
                                    if (callBack != null)
                                    {
                                        callBack();
                                    }
                                });
                    });
                });

                break;
        }
    }


    /// <summary>
    /// Same face-up flight to the world origin as the reveal elsewhere, with the card's canvas
    /// fixed at sortingOrder 20. callBack is invoked without a null check, so callers must pass
    /// one.
    /// </summary>
    public void ShowPlayOutCard(Transform card, float duringTime,
     Action callBack)
    {
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.faPaiShort);
        Canvas cardCanvas = LLGame.GetLLGameScript().AddLayer(card);
        cardCanvas.sortingOrder = 20;
        Sequence sequence = DOTween.Sequence();
        sequence.Append(card.DOMove(Vector3.zero, duringTime));
        sequence.Join(card.DOScale(LLGame.GetLLGameScript().SingleCardOnPlayerScale, duringTime));
        sequence.Join(
            card.Find("ImageBack").DORotate(Vector3.up * -90, duringTime / 2).OnComplete(() =>
            {
                //turn the card to face 
                card.Find("ImageBack").gameObject.SetActive(false);
            })
        );
        sequence.Insert(duringTime / 2, card.DORotate(Vector3.zero, duringTime / 2));
        sequence.OnComplete(() =>
        {
            callBack();
        });
    }

    /// <summary>
    /// Starts the coroutine and returns at once; the card is destroyed before callBack runs.
    /// </summary>
    public void MoveCardToAbandon(Transform card, Canvas cardCanvas,
        LayoutElement layoutElement, GameObject blocker, Action callBack = null)
    {
        StartCoroutine(IMoveCardToAbandon(card, cardCanvas, layoutElement,
            blocker, callBack));
    }

    /// <summary>
    /// Waits 1 s so the revealed card stays readable. It then forces the card flat and face up and
    /// flies it to the pile's TopImage over 0.5 s while scaling to AbandonCardScale. The blocker is
    /// removed as the flight starts. On completion, the given Canvas and LayoutElement are
    /// destroyed, the card is parented under TopImage, and then it is destroyed.
    /// </summary>
    IEnumerator IMoveCardToAbandon(Transform card, Canvas cardCanvas,
        LayoutElement layoutElement, GameObject blocker, Action callBack = null)
    {
        yield return new WaitForSeconds(1f);
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.faPaiShort);
        float duringTime = 0.5f;
        card.localRotation = Quaternion.Euler(Vector3.zero);
        card.transform.Find("ImageBack").gameObject.SetActive(false);
        LLGame.GetLLGameScript().AddLayer(card.transform);

        Sequence sequence = DOTween.Sequence();
        // Append returns the Sequence, so OnStart, Join and OnComplete here all apply to the whole
        // sequence, not to the move alone.
        sequence
            .Append(
                card.transform.DOMove(LLGame.GetLLGameScript()
                    .abandonCardRoot.Find("TopImage").position, duringTime))
            .OnStart(() =>
            {
                if (null != blocker)
                {
                    Destroy(blocker);
                }
            })
            .Join(card.transform.DOScale(LLGame.GetLLGameScript().AbandonCardScale, duringTime))
            .OnComplete(() =>
            {
                if (cardCanvas != null)
                {
                    Destroy(cardCanvas);
                }

                if (layoutElement != null)
                {
                    Destroy(layoutElement);
                }

                card.SetParent(LLGame.GetLLGameScript()
                    .abandonCardRoot.Find("TopImage"), false);
                card.GetComponent<CanvasGroup>().blocksRaycasts = true;
                GameObject.DestroyImmediate(card.gameObject);
                if (callBack != null)
                {
                    callBack();
                }
            });
    }

    /// <summary>
    /// Swaps two players' cards over 2 s. There are three cases: the local user started the swap,
    /// the local user is its target, or the local user takes no part. The local user's hand is the
    /// first child of HandCardRoot, a sibling of this object.
    /// </summary>
    public void ExchangeCard(int userid, int touserid, int cardcode, int tocardcode, Action callback = null)
    {
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.faPaiShort);
        float duringTime = 2f;
        LLGame llGame = LLGame.GetLLGameScript();
        // The local user gives the hand card away. The outgoing card is set instantly to its back
        // with rotation (0,90,0), and the incoming card is set face up at rotation zero. They
        // slide straight between slots.
        if (userid == NetManager.Instance().userData.userid)
        {
            //此时自己交换
            Transform handCardRoot =
                transform.parent.Find("HandCardRoot");
            Transform card = handCardRoot.GetChild(0);
            // The scale the incoming card takes on when it joins the hand.
            Vector3 handCardScale = llGame.HandCardScale;

            Canvas cardCanvas = llGame.AddLayer(card);
            LayoutElement cardLayout = llGame.AddLayoutElement(card);

            if (card.GetComponent<BoxCollider2D>() != null)
            {
                Destroy(card.GetComponent<BoxCollider2D>());
            }

            int toPlayerIndex = LLData.GetPlayerIndex(touserid);
            Transform cardParent =
                transform.GetChild(toPlayerIndex).Find("PlayerCard");
            Transform toCard = cardParent.GetChild(0);
            Vector3 toStartCardScale = llGame.PlayerRootCardScale;

            Canvas toCardCanvas = llGame.AddLayer(toCard);
            LayoutElement toCardLayout = llGame.AddLayoutElement(toCard);
            if (toCard.GetComponent<BoxCollider2D>() != null)
            {
                Destroy(toCard.GetComponent<BoxCollider2D>());
            }

            //将牌都翻起来
            card.GetComponent<CanvasGroup>().blocksRaycasts = false;
            card.transform.Find("ImageBack").gameObject.SetActive(true);
            card.transform.localRotation = Quaternion.Euler(Vector3.up * 90);
            toCard.GetComponent<CanvasGroup>().blocksRaycasts = false;
            toCard.transform.Find("ImageBack").gameObject.SetActive(false);
            toCard.transform.localRotation = Quaternion.Euler(Vector3.zero);

            Vector3 cardPosition = card.localPosition;
            Vector3 toCardPosition = toCard.localPosition;
            // Each card is reparented first and then tweened to the other's saved local position
            // inside its new parent, so each lands in the slot the other card left.
            card.SetParent(cardParent, true);
            toCard.SetParent(handCardRoot, true);

            Sequence sequence = DOTween.Sequence();
            sequence.Append(card.DOLocalMove(toCardPosition, duringTime));
            sequence.Join(toCard.DOLocalMove(cardPosition, duringTime));
            sequence.Join(card.DOScale(toStartCardScale, duringTime));
            sequence.Join(toCard.DOScale(handCardScale, duringTime));
            sequence.OnComplete(() =>
            {
                if (cardLayout != null)
                {
                    Destroy(cardLayout);
                }

                if (toCardLayout != null)
                {
                    Destroy(toCardLayout);
                }

                // Only the card now in the hand gets a BoxCollider2D, sized to CardColliderSize;
                // the card sent to the seat had its collider destroyed and gets none back.
                BoxCollider2D boxCollider = toCard.GetComponent<BoxCollider2D>();
                if (boxCollider == null)
                {
                    boxCollider =
                        toCard.gameObject.AddComponent<BoxCollider2D>();
                }

                boxCollider.size = llGame.CardColliderSize;
                card.GetComponent<CanvasGroup>().blocksRaycasts = true;
                toCard.GetComponent<CanvasGroup>().blocksRaycasts = true;
                if (cardCanvas != null)
                {
                    Destroy(cardCanvas);
                }

                if (toCardCanvas != null)
                {
                    Destroy(toCardCanvas);
                }

                if (callback != null)
                {
                    callback();
                }
            });
            return;
        }

        // The local user is the target. The opponent's card arrives face up and the hand card
        // leaves showing its back. Both follow opposite arcs from GetPath, and they are reparented
        // only after the move.
        if (touserid == NetManager.Instance().userData.userid)
        {
            //此时自己跟其他人交换
            int fromPlayerIndex = LLData.GetPlayerIndex(userid);
            Transform cardParent =
                transform.GetChild(fromPlayerIndex).Find("PlayerCard");
            Vector3 startCardScale = llGame.PlayerRootCardScale;
            Transform card = cardParent.GetChild(0);
            Canvas cardCanvas = llGame.AddLayer(card);
            LayoutElement cardLayout = llGame.AddLayoutElement(card);


            Transform toCardParent = transform.parent.Find("HandCardRoot");
            Vector3 toStartCardScale = llGame.HandCardScale;
            Transform toCard = toCardParent.GetChild(0);
            Canvas toCardCanvas = llGame.AddLayer(toCard);
            LayoutElement toCardLayout = llGame.AddLayoutElement(toCard);

            List<Vector3> ratateCardPath = GetPath(card.position, toCard.position);
            List<Vector3> ratateToCardPath = GetPath(toCard.position, card.position);

            if (card.GetComponent<BoxCollider2D>() != null)
            {
                Destroy(card.GetComponent<BoxCollider2D>());
            }
            if (toCard.GetComponent<BoxCollider2D>() != null)
            {
                Destroy(toCard.GetComponent<BoxCollider2D>());
            }

            card.GetComponent<CanvasGroup>().blocksRaycasts = false;
            card.transform.Find("ImageBack").gameObject.SetActive(false);
            card.transform.localRotation = Quaternion.Euler(Vector3.zero);
            toCard.GetComponent<CanvasGroup>().blocksRaycasts = false;
            toCard.transform.Find("ImageBack").gameObject.SetActive(true);
            toCard.transform.localRotation = Quaternion.Euler(Vector3.up * 90);
            Sequence sequence2 = DOTween.Sequence();
            sequence2.Append(card.DOPath(ratateCardPath.ToArray(), duringTime, PathType.Linear, PathMode.Full3D, 10));
            sequence2.Join(toCard.DOPath(ratateToCardPath.ToArray(), duringTime, PathType.Linear, PathMode.Full3D, 10));
            sequence2.Join(card.DOScale(toStartCardScale, duringTime));
            sequence2.Join(toCard.DOScale(startCardScale, duringTime));
            sequence2.OnComplete(() =>
            {
                if (cardLayout != null)
                {
                    Destroy(cardLayout);
                }

                if (toCardLayout != null)
                {
                    Destroy(toCardLayout);
                }

                card.SetParent(toCardParent, true);
                toCard.SetParent(cardParent, true);
                BoxCollider2D boxCollider = card.GetComponent<BoxCollider2D>();
                if (boxCollider == null)
                {
                    boxCollider =
                        card.gameObject.AddComponent<BoxCollider2D>();
                }

                boxCollider.size = llGame.CardColliderSize;

                if (cardCanvas != null)
                {
                    Destroy(cardCanvas);
                }

                if (toCardCanvas != null)
                {
                    Destroy(toCardCanvas);
                }

                card.GetComponent<CanvasGroup>().blocksRaycasts = true;
                toCard.GetComponent<CanvasGroup>().blocksRaycasts = true;
                if (callback != null)
                {
                    callback();
                }
            });
        }
        else
        {
            //此时自己不是换牌的对象-(非任意)
            int fromPlayerIndex = LLData.GetPlayerIndex(userid);
            int toPlayerIndex = LLData.GetPlayerIndex(touserid);
            Transform cardParent =
                transform.GetChild(fromPlayerIndex).Find("PlayerCard");
            Transform card = cardParent.GetChild(0);
            Canvas cardCanvas = llGame.AddLayer(card);

            Transform toCardParent =
                transform.GetChild(toPlayerIndex).Find("PlayerCard");
            Transform toCard = toCardParent.GetChild(0);
            Canvas toCardCanvas = llGame.AddLayer(toCard);

            List<Vector3> ratateCardPath = GetPath(card.position, toCard.position);
            List<Vector3> ratateToCardPath = GetPath(toCard.position, card.position);

            Sequence sequence2 = DOTween.Sequence();
            sequence2.Append(card.DOPath(ratateCardPath.ToArray(), duringTime, PathType.Linear, PathMode.Full3D, 10));
            sequence2.Join(toCard.DOPath(ratateToCardPath.ToArray(), duringTime, PathType.Linear, PathMode.Full3D, 10));
            sequence2.OnComplete(() =>
            {
                card.SetParent(toCardParent, true);
                toCard.SetParent(cardParent, true);
                if (cardCanvas != null)
                {
                    Destroy(cardCanvas);
                }

                if (toCardCanvas != null)
                {
                    Destroy(toCardCanvas);
                }

                card.GetComponent<CanvasGroup>().blocksRaycasts = true;
                toCard.GetComponent<CanvasGroup>().blocksRaycasts = true;
                if (callback != null)
                {
                    callback();
                }
            });
        }
    }

    /// <summary>
    /// Builds 11 points for an arc from start to end: the start, 9 points at t = 0.1 to 0.9, and
    /// the end. They come from Slerp around a center pushed 300 units off the midpoint. The normal
    /// is flipped when the direction is over 90 degrees from (1,1,1), so reversing start and end
    /// moves the center to the other side. The two swapped cards therefore curve apart instead of
    /// crossing.
    /// </summary>
    List<Vector3> GetPath(Vector3 startPositon, Vector3 endPosition)
    {
        Vector3 centerPosition = (startPositon + endPosition) * 0.5f;
        Vector3 projectPosition = Vector3.Project(centerPosition,
         endPosition - startPositon);
        // Example: start (-100,200,0), end (100,200,0). The midpoint is (0,200,0) and its
        // projection onto (200,0,0) is the origin, so the normal is (0,1,0). The angle is about 55
        // degrees, so there is no flip and the center is (0,500,0); the middle point lands near
        // (0,184,0). In reverse the angle is about 125 degrees, the center is (0,-100,0), and the
        // arc peaks near (0,216,0).
        var normal = (centerPosition - projectPosition).normalized;
        if (Vector3.Angle(endPosition - startPositon, Vector3.one) > 90f)
        {
            normal = -normal;
        }

        centerPosition = centerPosition + normal * 300;

        List<Vector3> path = new List<Vector3>();
        path.Add(startPositon);
        for (int i = 1; i < 10; i++)
        {
            Vector3 midPosition = Vector3.Slerp(startPositon - centerPosition,
                endPosition - centerPosition, 0.1f * i) + centerPosition;
            path.Add(midPosition);
        }

        path.Add(endPosition);
        return path;
    }

    /// <summary>
    /// If the seat's PlayerCard is empty, the new card's slot is (-5,0,0). Otherwise the existing
    /// first card is moved to (-5,0,0), and (5,0,0) is returned so the two sit side by side.
    /// </summary>
    public Vector3 GetPlayerCardPosition(int index)
    {
        var cardRoot = transform.GetChild(index).Find("PlayerCard");
        if (cardRoot.childCount == 0) {
            return playerCardPosition1;
        }
        cardRoot.GetChild(0).localPosition = playerCardPosition1;
        return playerCardPosition2;
    }

    /// <summary>
    /// The callback is set before ShowCompare so it is in place however soon the panel finishes;
    /// the panel is created under this object's parent with its local layout kept.
    /// </summary>
    void CreatComparePanel(int cardCode, int toCardCode, Transform leftTrans, Transform rightTrans, Action callback) {
        var panel = Instantiate(comparePanelPrefab, transform.parent, false);
        LLComparePanelController comparePanelController = panel.GetComponent<LLComparePanelController>();
        comparePanelController.callback = callback;
        comparePanelController.ShowCompare(cardCode, toCardCode, leftTrans, rightTrans);
    }

    /// <summary>
    /// Leaves the card alone when its LLCard code already matches. Otherwise it copies the sprite
    /// of cardsList[cardCode - 1], so codes start at 1: code 3 takes the third template.
    /// </summary>
    void CheckCardCode(Transform card, int cardCode) {
        if (card.GetComponent<LLCard>().cardCode == cardCode) {
            return;
        }
        var cardGO = LLGame.GetLLGameScript().cardsList[cardCode-1];
        card.GetComponent<Image>().sprite = cardGO.GetComponent<Image>().sprite;
        card.GetComponent<LLCard>().cardCode = cardCode;
    }

    /// <summary>
    /// Flips a card face up in 1 s: the back turns edge-on and is hidden after 0.5 s, then the card
    /// rotates flat. The tweens are not in a sequence, and callbak must not be null.
    /// </summary>
    void TurnCard(Transform card, Action callbak) {
        var duringTime = 1f;
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.faPaiShort);
        card.transform.Find("ImageBack").DORotate(Vector3.up * 90, duringTime / 2).OnComplete(() =>
        {
            card.transform.Find("ImageBack").gameObject.SetActive(false);
            card.transform.DORotate(Vector3.zero, duringTime / 2).OnComplete(() =>
            {
                callbak();
            });
        });
    }

    /// <summary>
    /// Removes the blocker at once, reparents the card to its old parent keeping its world pose,
    /// and tweens it back to the saved local position and scale over 1 s. With needTrun, the card
    /// turns edge-on, its back is shown and rotated flat, so it ends face down. On completion, the
    /// Canvas and LayoutElement are destroyed right away, and the collider and raycasts come back.
    /// </summary>
    void PutCompareCardBack(bool needTrun, Transform card, Transform parent, Vector3 startPosition, Vector3 startScale,
     GameObject blocker, Action callback) {
        var duringTime = 1f;
        if (blocker != null)
        {
            Destroy(blocker);
        }
        var eulerAngles = card.localRotation.eulerAngles;
        card.SetParent(parent, true);
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.faPaiShort);
        Sequence sequence = DOTween.Sequence();
        sequence.Append(
            card.DOLocalMove(startPosition, duringTime)
        );
        sequence.Join(card.DOScale(startScale, duringTime));
        if (needTrun)
        {
            sequence.Join(card.DORotate(Vector3.up * 90, duringTime / 2).OnComplete(() => {
                card.Find("ImageBack").gameObject.SetActive(true);
            }));
            sequence.Insert(duringTime / 2, card.Find("ImageBack").DORotate(Vector3.zero, duringTime / 2));
        }

        sequence.OnComplete(() => {
            if (card.GetComponent<Canvas>() != null)
            {
                DestroyImmediate(card.GetComponent<Canvas>());
            }
            if (card.GetComponent<LayoutElement>() != null)
            {
                DestroyImmediate(card.GetComponent<LayoutElement>());
            }
            if (card.GetComponent<BoxCollider2D>()) {
                card.GetComponent<BoxCollider2D>().enabled = true;
            }
            if (card.GetComponent<CanvasGroup>()) {
                card.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            
            if (callback != null) {
                callback();
            }
        });
    }

    /// <summary>
    /// Plays the turn animation only on the seat whose sibling index matches the current actor's
    /// player index, and stops it on every other seat.
    /// </summary>
    public void ExchangeFrameAnimaForTurn()
    {
        int userid = LLData.Instance().NowActionUserid;
        int playerIndex = LLData.GetPlayerIndex(userid);
        foreach (Transform child in transform)
        {
            LLPlayer llPlayer = child.GetComponent<LLPlayer>();
            if (child.GetSiblingIndex() == playerIndex)
            {
                llPlayer.PlayAnim();
            }
            else
            {
                llPlayer.StopAnim();
            }
        }
    }

    /// <summary>
    /// Hides ImageSelect on every seat; each seat child must have that child, or Find returns null
    /// and the access throws.
    /// </summary>
    public void ClearAllSelectEffect()
    {
        foreach (Transform child in transform)
        {
            GameObject go = child.Find("ImageSelect").gameObject;
            if (go.activeSelf)
            {
                go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Ignored in AI and PlayVideo modes. playerTag indexes roomMemberDataList, and a tag at or
    /// past its count is ignored; otherwise the gift dialog opens under "/Canvas" for that member's
    /// userid.
    /// </summary>
    public void OnClick_SendGift(int playerTag) {
        if (LLData.runMode == LLRunMode.AI || LLData.runMode == LLRunMode.PlayVideo)
        {
            return;
        }

        List<RoomMemberData> roomMemberDataList =
            NetManager.Instance().userData.roomMemberDataList;
        if (roomMemberDataList.Count <= playerTag) {
            return;
        }
        RoomMemberData roomMemberData = roomMemberDataList[playerTag];
        CommonFunc.ShowGiftDlg("/Canvas", roomMemberData.userid);
        
    }
}
