/*
 * Runs the local player's placement turn: picking a card or a map from the choice panels, dragging
 * the held piece over the board, checking where it may go, confirming it, and applying the result
 * locally. Each confirmed step is sent to the server as a code-301 message that wraps an action
 * bean as JSON, and the same change is then applied on this client without waiting for a reply.
 * Shared fields connect the steps: createCard_hold, coverFirstPice and coverPices hold the card
 * being placed and where it would land, and createMap_hold, choosedMapType and
 * choosedMapPutPosition do the same for a map. A card goes through ClickAChoosedCard,
 * ChooseTheCard, then DragCard or DragMap, then PutCardSureClick; a map goes through ClickTheMap,
 * ChooseTheMap, ChooseMapSide or PrePutMap, then SurePutMap. In guide mode, guideIndex decides
 * which inputs are accepted and which tutorial step comes next.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public partial class BearsPark_GameControl : AlvaraNormalGameControl {
    /// <summary>
    /// Moves the held card by a world-space delta, then finds the nearest map piece and checks
    /// again whether the card can go there. In guide mode, step 1 blocks dragging entirely. Step 2
    /// allows dragging only while the card's rotateIndex is 1 and no valid spot is highlighted yet.
    /// </summary>
    private void DragCard(Vector3 pDelta) {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            if (guideIndex == 1) {
                return;
            }
            else if (guideIndex == 2) {
                // A non-null coverPices means a valid spot is already showing, so in guide step 2
                // the card stays put once it has been placed correctly.
                if (createCard_hold.bean.rotateIndex != 1 || coverPices != null) {
                    return;
                }
            }
        }
        
        Vector3 cardPosition = createCard_hold.transform.position + pDelta;
        Vector3 cardPosition_screen = MainCamera.WorldToScreenPoint(cardPosition);
        
        // The positions of the touch marker's first two children are used as the low and high
        // screen corners of the area the card may move in.
        Vector3 duration_minPosition = view_touchMarker.GetChild(0).position;
        Vector3 duration_maxPosition = view_touchMarker.GetChild(1).position;
        // The comparisons are strict, so a point exactly on an edge counts as outside. When the
        // move would leave the area, the whole step is ignored and the previous highlight and
        // confirm button stay as they were.
        if (cardPosition_screen.x > duration_minPosition.x && cardPosition_screen.x < duration_maxPosition.x && cardPosition_screen.y > duration_minPosition.y && cardPosition_screen.y < duration_maxPosition.y) {
            createCard_hold.transform.position = cardPosition;
            
            // The old confirm button and highlight are cleared before the new check.
            // ShowHighlightMapPices(false) also sets coverPices to null.
            createCard_hold.btn_Sure.SetActive(false);
            ShowHighlightMapPices(false);
            
            BearsPark_PlayerControl playerControl = players[meSeat];
            List<BearsPark_MapPiceControl> wallMapPices = playerControl.mapPiceControls;
            // A linear nearest-piece search over the player's map pieces, using 2D distance to the
            // card's reference child GetChild(0).GetChild(0), so z is ignored. The list must not
            // be empty or index 0 throws. Because the comparison is strict, a tie keeps the
            // earlier piece.
            BearsPark_MapPiceControl firstPice = wallMapPices[0];
            for (int i = 0; i < wallMapPices.Count; i++) {
                if (i != 0) {
                    BearsPark_MapPiceControl pice = wallMapPices[i];
                    if (Vector2.Distance(pice.transform.position, createCard_hold.transform.GetChild(0).GetChild(0).position) < Vector2.Distance(firstPice.transform.position, createCard_hold.transform.GetChild(0).GetChild(0).position)) {
                        firstPice = pice;
                    }
                }
            }
            
            // coverFirstPice is saved even when the spot turns out to be invalid. PutCardSureClick
            // later reads its mapXy, and PutTheCard uses its position as the landing point.
            coverFirstPice = firstPice;
            // JudgeCanPutCard returns null when the card cannot go on this piece. Otherwise it
            // returns the pieces the card would cover, which are then highlighted.
            coverPices = JudgeCanPutCard(createCard_hold, firstPice);
            if (coverPices != null) {
                createCard_hold.btn_Sure.SetActive(true);
                // Each time a valid spot is found, the confirm button pops in from scale 0 to 1
                // over 0.2 seconds.
                createCard_hold.btn_Sure.transform.localScale = Vector3.zero;
                createCard_hold.btn_Sure.transform.DOScale(1f, 0.2f);
                ShowHighlightMapPices(true);

                if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
                    if (guideIndex == 2) {
                        ShowGuideStep(3);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets highlightFlag on or off for every piece in coverPices, and does nothing when coverPices
    /// is null. Turning the highlight off also discards the list, so turning it back on needs a
    /// fresh JudgeCanPutCard result first.
    /// </summary>
    private void ShowHighlightMapPices(bool toLight) {
        if (coverPices != null) {
            foreach (var pice in coverPices) {
                pice.highlightFlag.SetActive(toLight);
            }

            if (!toLight) {
                coverPices = null;
            }
        }
    }

    /// <summary>
    /// Confirms the held card at the last valid spot. It copies the anchor piece's map coordinates
    /// and the card's current rotation into actionBean_hold, sends it, and then applies the
    /// placement locally. actionBean_hold must already exist from ChooseTheCard, and coverFirstPice
    /// must already be set by a drag. In guide mode the guide overlay is hidden with step -1.
    /// </summary>
    public void PutCardSureClick() {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            ShowGuideStep(-1);
        }
        
        soundPlayer.playSound(sound_putCard);
        actionBean_hold.xy = coverFirstPice.bean.mapXy;
        actionBean_hold.cardRotateIndex = createCard_hold.bean.rotateIndex;
        // The action bean is turned into a JSON string that becomes the body, and the envelope is
        // then serialized again, so the body travels as a string nested inside the outer JSON.
        BearsPark_MessageBean msgBean = new BearsPark_MessageBean {
            code = 301,
            body = LitJson.JsonMapper.ToJson(actionBean_hold)
        };
        SendMsg(LitJson.JsonMapper.ToJson(msgBean));
        // The local placement runs straight after sending, without waiting for the server to
        // answer.
        PutTheCard(createCard_hold);
    }
    
    /// <summary>
    /// Drops the held card. In guide mode cancelling is refused with an error sound. Otherwise the
    /// highlight is cleared while coverPices still holds the pieces, the bean is passed to
    /// ChangeCardBeanForRotateCard with 0, and then the card object and all placement fields are
    /// cleared.
    /// </summary>
    public void CancelCardClick() {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            soundPlayer.playSound(sound_error);
            return;
        }
        
        soundPlayer.playSound(sound_cancel);
        ShowHighlightMapPices(false);
        
        BearsPark_Tool.ChangeCardBeanForRotateCard(createCard_hold.bean, 0);
        Destroy(createCard_hold.gameObject);
        createCard_hold = null;
        actionBean_hold = null;
        coverFirstPice = null;
        coverPices = null;
        DeleteCardHold();
    }

    /// <summary>
    /// Pans the watched player's whole map container. It reacts only when playerSeat equals
    /// watchSeat, and never in guide mode. The move is refused unless at least one map would still
    /// sit inside the touch-marker area afterwards, so the board cannot be dragged completely off
    /// screen.
    /// </summary>
    private void DragMap(int playerSeat, Vector3 pDelta) {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            return;
        }
        
        if (playerSeat == watchSeat) {
            Vector3 duration_minPosition = view_touchMarker.GetChild(0).position;
            Vector3 duration_maxPosition = view_touchMarker.GetChild(1).position;
            bool isCanDraging = false;
            // One map inside the area is enough to allow the move. An empty container leaves
            // isCanDraging false, so nothing moves.
            for (int i = 0; i < transform_playersMaps[watchSeat].GetChild(0).childCount; i++) {
                Vector3 child_position = transform_playersMaps[watchSeat].GetChild(0).GetChild(i).position + pDelta;
                Vector3 child_position_screen = MainCamera.WorldToScreenPoint(child_position);
                if (child_position_screen.x > duration_minPosition.x && child_position_screen.x < duration_maxPosition.x && child_position_screen.y > duration_minPosition.y && child_position_screen.y < duration_maxPosition.y) {
                    isCanDraging = true;
                    break;
                }
            }
            
            if (!isCanDraging) {
                return;
            }
                
            // Moving the parent transform carries both layers with it: maps under GetChild(0) and
            // placed cards under GetChild(1).
            transform_playersMaps[watchSeat].position += pDelta;
            
            // The map has moved under a card that stayed still, so the nearest piece and the
            // validity check must be redone. This uses the same search as DragCard but does not
            // advance the guide.
            if (createCard_hold != null) {
                ShowHighlightMapPices(false);
                createCard_hold.btn_Sure.SetActive(false);

                Vector3 cardPosition = createCard_hold.transform.position;
                BearsPark_PlayerControl playerControl = players[meSeat];
                List<BearsPark_MapPiceControl> wallMapPices = playerControl.mapPiceControls;
                BearsPark_MapPiceControl firstPice = wallMapPices[0];
                for (int i = 0; i < wallMapPices.Count; i++) {
                    if (i != 0) {
                        BearsPark_MapPiceControl pice = wallMapPices[i];
                        if (Vector2.Distance(pice.transform.position, createCard_hold.transform.GetChild(0).GetChild(0).position) < Vector2.Distance(firstPice.transform.position, createCard_hold.transform.GetChild(0).GetChild(0).position)) {
                            firstPice = pice;
                        }
                    }
                }
                coverFirstPice = firstPice;
                coverPices = JudgeCanPutCard(createCard_hold, firstPice);
                if (coverPices != null) {
                    createCard_hold.btn_Sure.SetActive(true);
                    createCard_hold.btn_Sure.transform.localScale = Vector3.zero;
                    createCard_hold.btn_Sure.transform.DOScale(1f, 0.2f);
                    ShowHighlightMapPices(true);
                }
            }
        }
    }

    /// <summary>
    /// Commits a placed card on this client. It ends the action state, strips the card's
    /// interactive callbacks, moves its bean from the hand list to finishedCards, and adds its
    /// score. It then tweens the card so its reference child lands on coverFirstPice. When the
    /// tween completes, the rewards are worked out, and gold-card and finished-map awards are
    /// checked.
    /// </summary>
    private void PutTheCard(BearsPark_CardControl theCard) {
        actionType = BearsPark_PlayerActionState.Idle;
        falg_Resource1.SetActive(false);
        
        ShowHighlightMapPices(false);
        createCard_hold.btn_Sure.SetActive(false);
        createCard_hold.btn_Cancel.SetActive(false);
        // Turning off the collider and clearing every callback leaves the placed card inert, so
        // later touches cannot drag or confirm it again.
        createCard_hold.theCollider.enabled = false;
        createCard_hold.dragCallBack = null;
        createCard_hold.clickCallBack = null;
        createCard_hold.sureCallBack = null;
        createCard_hold.cancelCallBack = null;
        
        soundPlayer.playSound(sound_putCard);
        theCard.ShowHelpLight(false);
        // worldPositionStays is true, so the card keeps its place on screen and the move tween
        // starts from where the player left it.
        theCard.transform.SetParent(transform_playersMaps[meSeat].GetChild(1), true);
        BearsPark_PlayerControl playerControl = players[meSeat];
        playerControl.cardControls.Add(theCard);
        
        BearsPark_PlayerBean playerBean = playerControl.bean;
        BearsPark_CardBean cardBean = theCard.bean;
        // The card's type decides which hand list the bean leaves: types 1 to 8 each map to their
        // own list, and any other value, including 0, goes to cards_fence.
        switch (cardBean.type) {
            case 1: {
                playerBean.cards_wc.Remove(cardBean);
                break;
            }
            case 2: {
                playerBean.cards_playerground.Remove(cardBean);
                break;
            }
            case 3: {
                playerBean.cards_foodStreet.Remove(cardBean);
                break;
            }
            case 4: {
                playerBean.cards_river.Remove(cardBean);
                break;
            }
            case 5: {
                playerBean.cards_bjx.Remove(cardBean);
                break;
            }
            case 6: {
                playerBean.cards_xm.Remove(cardBean);
                break;
            }
            case 7: {
                playerBean.cards_gbx.Remove(cardBean);
                break;
            }
            case 8: {
                playerBean.cards_wwx.Remove(cardBean);
                break;
            }
            default: {
                playerBean.cards_fence.Remove(cardBean);
                break;
            }
        }
        playerBean.finishedCards.Add(cardBean);
        RefreshCardsView();

        // Only a positive score is added and shown; zero or negative scores are skipped.
        if (cardBean.score > 0) {
            playerBean.score += cardBean.score;
            PlayerAddScore(meSeat, cardBean.score);
        }

        // The root is shifted by the root-to-reference-child offset, so the reference child lands
        // on the piece. For example, with the root at (1,1), the child at (1.3,0.8) and the piece
        // at (5,5), the root goes to (4.7,5.2).
        Vector3 targetPosition = coverFirstPice.transform.position;
        targetPosition += theCard.transform.position - theCard.transform.GetChild(0).GetChild(0).position;
        Vector3 position = theCard.transform.position;
        position.x = targetPosition.x;
        position.y = targetPosition.y;
        // The target is converted into the placed layer's local space for DOLocalMove, and local z
        // is forced to 0 so the card lies flat on that layer.
        Vector3 localPosition = transform_playersMaps[meSeat].GetChild(1).InverseTransformPoint(position);
        localPosition.z = 0;
        DOTween.Sequence()
            .Append(theCard.transform.DOLocalMove(localPosition, 0.2f))
            .onComplete = () => {
                              // The held-card field is cleared only when the tween ends.
                              // coverFirstPice is read one last time for PlayerPutACard and then
                              // cleared.
                              createCard_hold = null;
                              List<BearsPark_MapPiceBean> finishedPices = BearsPark_Tool.PlayerPutACard(playerBean, cardBean, coverFirstPice.bean.mapXy);
                              coverFirstPice = null;
                              List<int> actionCodes = new List<int>();
                              List<BearsPark_MapPiceBean> targetPices = new List<BearsPark_MapPiceBean>();
                              // These counters track how many rewards of each level this placement
                              // has claimed so far. Each triggered piece is offered its own level
                              // while the supply covers all claims. Otherwise it falls back to a
                              // lower level, checking the combined supply of that level and the
                              // levels above it against the combined claims. Counters go up even
                              // when a fallback or nothing is offered.
                              int cardPriceCount = 0;
                              int housePriceCount = 0;
                              int fencePriceCount = 0;
                              foreach (var pice in finishedPices) {
                                  switch (pice.actionType) {
                                      case 1: {
                                          cardPriceCount += 1;
                                          if ((wcCardBeans.Count + playgroundBeans.Count + foodStreetBeans.Count + riverBeans.Count) >= cardPriceCount) {
                                              actionCodes.Add(1);
                                              targetPices.Add(pice);
                                          }
                                          break;
                                      }
                                      case 2: {
                                          // For example, with 1 house in supply, 3 cards and two
                                          // house pieces: the first piece gets 1 >= 1, so code 2.
                                          // The second gets 2 > 1, then 4 >= 2 + 0, so code 1.
                                          housePriceCount += 1;
                                          if ((houses_bjxBeans.Count + houses_xmBeans.Count + houses_gbxBeans.Count + houses_wwxBeans.Count) >= housePriceCount) {
                                              actionCodes.Add(2);
                                              targetPices.Add(pice);
                                          } else {
                                              if ((houses_bjxBeans.Count + houses_xmBeans.Count + houses_gbxBeans.Count + houses_wwxBeans.Count + wcCardBeans.Count + playgroundBeans.Count + foodStreetBeans.Count + riverBeans.Count) >= (housePriceCount + cardPriceCount)) {
                                                  actionCodes.Add(1);
                                                  targetPices.Add(pice);
                                              }
                                          }
                                          break;
                                      }
                                      case 3: {
                                          fencePriceCount += 1;
                                          if (fenceBeans.Count >= fencePriceCount) {
                                              actionCodes.Add(3);
                                              targetPices.Add(pice);
                                          } else {
                                              if ((fenceBeans.Count + houses_bjxBeans.Count + houses_xmBeans.Count + houses_gbxBeans.Count + houses_wwxBeans.Count) >= (fencePriceCount + housePriceCount)) {
                                                  actionCodes.Add(2);
                                                  targetPices.Add(pice);
                                              } else {
                                                  if ((fenceBeans.Count + houses_bjxBeans.Count + houses_xmBeans.Count + houses_gbxBeans.Count + houses_wwxBeans.Count + wcCardBeans.Count + playgroundBeans.Count + foodStreetBeans.Count + riverBeans.Count) >= (fencePriceCount + housePriceCount + cardPriceCount)) {
                                                      actionCodes.Add(1);
                                                      targetPices.Add(pice);
                                                  }
                                              }
                                          }
                                          break;
                                      }
                                      case 4: {
                                          // A map reward (code 4) is offered only while fewer than
                                          // four maps are finished. Pieces with any other
                                          // actionType give nothing here.
                                          if (playerBean.finishedMaps.Count < 4) {
                                              actionCodes.Add(4);
                                              targetPices.Add(pice);
                                          }
                                          break;
                                      }
                                  }
                              }

                              // canChooseResource keeps these codes. ClickAChoosedCard and
                              // ClickTheMap read it later to decide which picks are allowed.
                              if (actionCodes.Count > 0) {
                                  canChooseResource = actionCodes;
                                  ShowCoveredResources(playerControl, targetPices);
                              }
                              // The callback gets a list index and either card beans or, when
                              // those are null, map beans. The gold card bean and its object are
                              // both taken from the end of the same index. The bean's score is
                              // added at once, but the visible score only goes up after the fly
                              // animation.
                              BearsPark_Tool.JudgePlayerReceiveAGoldCard(playerBean, goldCardBeansList, (listIndex, cardBeans, mapBeans) => {
                                  BearsPark_GoldCardBean goldCardBean = goldCardBeansList[listIndex][goldCardBeansList[listIndex].Count - 1];
                                  goldCardBeansList[listIndex].Remove(goldCardBean);
                                  playerBean.goldCards.Add(goldCardBean);
                                  playerBean.score += goldCardBean.score;
                                  GameObject card = goldCards[listIndex][goldCards[listIndex].Count - 1];
                                  goldCards[listIndex].Remove(card);

                                  // Game objects are matched to beans by reference equality so the
                                  // cards or maps that earned the gold card can blink.
                                  List<GameObject> cards = new List<GameObject>();
                                  if (cardBeans != null) {
                                      foreach (var bean in cardBeans) {
                                          foreach (var control in playerControl.cardControls) {
                                              if (control.bean == bean) {
                                                  cards.Add(control.gameObject);
                                              }
                                          }
                                      }
                                  }
                                  else {
                                      foreach (var bean in mapBeans) {
                                          foreach (var control in playerControl.maps) {
                                              if (control.bean == bean) {
                                                  cards.Add(control.gameObject);
                                              }
                                          }
                                      }
                                  }
                                  // The matched objects blink off and on twice at 0.2-second
                                  // steps, about 0.8 seconds in all, and end visible. Then the
                                  // gold card flies to the avatar over one second while shrinking
                                  // to 0.2.
                                  DOTween.Sequence()
                                      .AppendInterval(0.2f)
                                      .AppendCallback(() => {
                                          foreach (var c in cards) {
                                              c.SetActive(false);
                                          }
                                      })
                                      .AppendInterval(0.2f)
                                      .AppendCallback(() => {
                                          foreach (var c in cards) {
                                              c.SetActive(true);
                                          }
                                      })
                                      .AppendInterval(0.2f)
                                      .AppendCallback(() => {
                                          foreach (var c in cards) {
                                              c.SetActive(false);
                                          }
                                      })
                                      .AppendInterval(0.2f)
                                      .AppendCallback(() => {
                                          foreach (var c in cards) {
                                              c.SetActive(true);
                                          }
                                      })
                                      .onComplete = () => {
                                                        soundPlayer.playSound(sound_sendGoldCard);
                                                        DOTween.Sequence()
                                                               .Append(card.transform.DOMove(playerControl.headIconImage.transform.position, 1))
                                                               .Join(card.transform.DOScale(0.2f, 1))
                                                               .onComplete = () => {
                                                                                 Destroy(card);
                                                                                 PlayerAddScore(meSeat, goldCardBean.score);
                                                                             };
                                                    };
                              });
                              // For each finished map, the last score card bean and the last score
                              // card object are taken from two lists that are kept in step. The
                              // score is added, and the card flies to the avatar. After that, a
                              // new score card is placed on the map's end piece.
                              BearsPark_Tool.JudgePlayerFinishAMap(playerBean, map => {
                                  soundPlayer.playSound(sound_finishMap); 
                                  BearsPark_ScoreCardBean scoreCardBean = scoreCardBeans[scoreCardBeans.Count - 1];
                                  scoreCardBeans.RemoveAt(scoreCardBeans.Count - 1);
                                  playerBean.scoreCards.Add(scoreCardBean);
                                  playerBean.score += scoreCardBean.score;
                                  GameObject card = scoreCards[scoreCards.Count - 1];
                                  scoreCards.Remove(card);
                                  DOTween.Sequence()
                                         .Append(card.transform.DOMove(playerControl.headIconImage.transform.position, 1))
                                         .Join(card.transform.DOScale(0.2f, 1))
                                         .onComplete = () => {
                                                           Destroy(card);
                                                           PlayerAddScore(meSeat, scoreCardBean.score);

                                                           // Only the first piece with actionType 5 gets the
                                                           // score card, because of the break. That piece is
                                                           // marked filled, and its coordinates are saved on
                                                           // the score card bean.
                                                           foreach (var piceBean in map.pices) {
                                                               if (piceBean.actionType == 5) {
                                                                   piceBean.filled = true;
                                                                   int[] endXy = piceBean.mapXy;
                                                                   scoreCardBean.xyOnMap = endXy;
                                                                   BearsPark_MapPiceControl endControl = null;
                                                                   foreach (var pice in playerControl.mapPiceControls) {
                                                                       // The piece control is found by matching
                                                                       // coordinates. A control with these coordinates must
                                                                       // exist among mapPiceControls, or endControl stays
                                                                       // null for the lines below.
                                                                       if (pice.bean.mapXy[0] == endXy[0] && pice.bean.mapXy[1] == endXy[1]) {
                                                                           endControl = pice;
                                                                           break;
                                                                       }
                                                                   }

                                                                   GameObject scoreCard = CreateAScoreCard(scoreCardBean);
                                                                   scoreCard.transform.SetParent(transform_playersMaps[meSeat].GetChild(1), false);
                                                                   Vector3 aimPosition = transform_playersMaps[meSeat].GetChild(1).InverseTransformPoint(endControl.transform.position);
                                                                   // z of -0.01 keeps the new card slightly in front
                                                                   // while it shrinks from 1.5 to 1. z is set back to 0
                                                                   // when that animation ends.
                                                                   aimPosition.z = -0.01f;
                                                                   scoreCard.transform.localPosition = aimPosition;
                                                                   scoreCard.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                                                                   soundPlayer.playSound(sound_putCard);
                                                                   DOTween.Sequence()
                                                                          .Append(scoreCard.transform.DOScale(1, 1))
                                                                          .onComplete = () => {
                                                                                            Vector3 cardPosition = scoreCard.transform.localPosition;
                                                                                            cardPosition.z = 0;
                                                                                            scoreCard.transform.localPosition = cardPosition;
                                                                                            // Once four maps are finished and all of them report
                                                                                            // isFull, the game is flagged over and this player's
                                                                                            // cover flag is shown.
                                                                                            if (playerBean.finishedMaps.Count == 4) {
                                                                                                bool theLastMapCanCover = true;
                                                                                                foreach (var aMap in playerBean.finishedMaps) {
                                                                                                    if (!aMap.isFull) {
                                                                                                        theLastMapCanCover = false;
                                                                                                        break;
                                                                                                    }
                                                                                                }
                                                                                                if (theLastMapCanCover) {
                                                                                                    hasGameOver = true;
                                                                                                    playerControl.flag_cover.SetActive(true);
                                                                                                }
                                                                                            }

                                                                                            if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide && guideIndex == 2) {
                                                                                                ShowGuideGameOver();
                                                                                            }
                                                                                        };
                                                                   break;
                                                               }
                                                           }
                                                       };
                              });
                          };
    }
    
    /// <summary>
    /// Handles a tap on a card in the choice panel. In guide mode only type 3 is accepted: at step
    /// 0 it leads to step 2, at step 1 to step 5, and any other step ignores the tap. In
    /// ChooseResource, before timeout, the card's level comes from its type: 1 to 4 is level 1, 5
    /// to 8 is level 2, and anything else is level 3.
    /// </summary>
    private void ClickAChoosedCard(BearsPark_CardChooseControl control) {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            if (guideIndex == 0) {
                if (control.bean.type == 3) {
                    ShowGuideStep(2);
                }
                else {
                    return;
                }
            }
            else if (guideIndex == 1) {
                if (control.bean.type == 3) {
                    ShowGuideStep(5);
                }
                else {
                    return;
                }
            }
            else {
                return;
            }
        }
        if (actionType == BearsPark_PlayerActionState.ChooseResource && !isTimeOut) {
            int canChooseResourceCode = 0;
            int needCode = 1;
            switch (control.bean.type) {
                case 1:
                case 2:
                case 3:
                case 4: {
                    break;
                }
                case 5:
                case 6:
                case 7:
                case 8: {
                    needCode = 2;
                    break;
                }
                default: {
                    needCode = 3;
                    break;
                }
            }
            // The card can be picked if any non-map code is at least its level. For example, with
            // [2,4] a type 2 card (level 1) is allowed, but a type 9 card (level 3) is not.
            foreach (var code in canChooseResource) {
                if (code != 4 && code >= needCode) {
                    canChooseResourceCode += 1;
                }
            }
            if (canChooseResourceCode > 0) {
                soundPlayer.playSound(sound_chooseResource);
                // Tapping the card that is already selected does nothing. Selecting another card
                // first hides the previous selection's background and button.
                if (choosedCardControl != control) {
                    if (choosedCardControl != null) {
                        choosedCardControl.choosedBg.SetActive(false);
                        choosedCardControl.chooseBtn.SetActive(false);
                    }
                    control.sureCallBack = ChooseTheCard;
                    control.choosedBg.SetActive(true);
                    control.chooseBtn.SetActive(true);
                    choosedCardControl = control;
                }
            }
        }
        else if (actionType == BearsPark_PlayerActionState.CanAction && control.bean.type < 5) {
            soundPlayer.playSound(sound_chooseResource);
            if (createCard_hold != null) {
                CancelCardClick();
            }

            if (choosedCardControl != control) {
                if (choosedCardControl != null) {
                    choosedCardControl.choosedBg.SetActive(false);
                    choosedCardControl.chooseBtn.SetActive(false);
                }
                control.sureCallBack = ChooseTheCard;
                control.choosedBg.SetActive(true);
                control.chooseBtn.SetActive(true);
                choosedCardControl = control;
            }
        }
    }

    /// <summary>
    /// Sends the chosen card as actionType 2 with its type. The bean is kept in actionBean_hold so
    /// PutCardSureClick can later fill in xy and rotation and send it again. In guide mode, step 0
    /// hides the guide, step 1 moves to step 6, and any other step refuses.
    /// </summary>
    private void ChooseTheCard(BearsPark_CardBean theCard) {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            if (guideIndex == 0) {
                ShowGuideStep(-1);
            }
            else if (guideIndex == 1) {
                ShowGuideStep(6);
            }
            else {
                return;
            }
        }
        soundPlayer.playSound(sound_sureBtn);
        
        actionBean_hold = new BearsPark_ActionBean {
            seatNum = meSeat,
            playerId = NetManager.Instance().userData.userid,
            actionType = 2,
            cardType = theCard.type
        };
        BearsPark_MessageBean msgBean = new BearsPark_MessageBean {
            code = 301,
            body = LitJson.JsonMapper.ToJson(actionBean_hold)
        };
        SendMsg(LitJson.JsonMapper.ToJson(msgBean));
        
        PlayerChooseACard(meSeat, theCard.type, null);
        CloseCardsView();
        choosedCardControl = null;
    }

    /// <summary>
    /// Selects a map from the map panel. This works only in ChooseResource, before timeout, and
    /// only when canChooseResource holds code 4. choosedMapType is saved here so PrePutMap can find
    /// the matching map bean later. In guide mode only mapIndex 1 is accepted, and it moves the
    /// guide to step 8.
    /// </summary>
    private void ClickTheMap(BearsPark_MapChooseControl control) {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            if (control.mapIndex == 1) {
                ShowGuideStep(8);
            }
            else {
                return;
            }
        }
        if (actionType == BearsPark_PlayerActionState.ChooseResource && !isTimeOut ) {
            int canChooseResourceCode = 0;
            foreach (var code in canChooseResource) {
                if (code == 4) {
                    canChooseResourceCode += 1;
                }
            }
            if (canChooseResourceCode > 0) {
                soundPlayer.playSound(sound_chooseResource);
                if (choosedMapControl != control) {
                    if (choosedMapControl != null) {
                        choosedMapControl.choosedBg.SetActive(false);
                        choosedMapControl.chooseBtn.SetActive(false);
                    }

                    control.sureCallBack = ChooseTheMap;
                    control.choosedBg.SetActive(true);
                    control.chooseBtn.SetActive(true);
                    choosedMapControl = control;
                    choosedMapType = control.bean.type;
                }
            }
        }
    }
    
    /// <summary>
    /// Sends the map choice as actionType 1 with its index, closes the map panel, and applies the
    /// choice locally through PlayerChooseAMap.
    /// </summary>
    private void ChooseTheMap(int mapIndex) {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            ShowGuideStep(-1);
        }
        soundPlayer.playSound(sound_sureBtn);
        
        actionBean_hold = new BearsPark_ActionBean {
            seatNum = meSeat,
            playerId = NetManager.Instance().userData.userid,
            actionType = 1,
            mapIndex = mapIndex
        };
        BearsPark_MessageBean msgBean = new BearsPark_MessageBean {
            code = 301,
            body = LitJson.JsonMapper.ToJson(actionBean_hold)
        };
        SendMsg(LitJson.JsonMapper.ToJson(msgBean));
        
        Btn_Map_Close_Click();
        PlayerChooseAMap(meSeat, mapIndex, null);
    }

    /// <summary>
    /// Works out a grid cell next to an already placed map: side 1 adds 1 to y, 2 subtracts 1 from
    /// y, 3 subtracts 1 from x, and 4 adds 1 to x. Any other value keeps the map's own cell. For
    /// example, placeXy (0,0) with side 4 gives (1,0). In guide mode only side 4 is accepted.
    /// </summary>
    private void ChooseMapSide(BearsPark_MapControl aimMap, int side) {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            if (side == 4) {
                ShowGuideStep(10);
            }
            else {
                return;
            }
        }
        
        soundPlayer.playSound(sound_sureBtn);
        ShowMapsChooseSides(false);
        
        int putX = aimMap.bean.placeXy[0];
        int putY = aimMap.bean.placeXy[1];
        switch (side) {
            case 1: {
                putY += 1;
                break;
            }
            case 2: {
                putY -= 1;
                break;
            }
            case 3: {
                putX -= 1;
                break;
            }
            case 4: {
                putX += 1;
                break;
            }
        }
        PrePutMap(new[] {putX, putY});
    }

    /// <summary>
    /// Makes a preview of the first map bean in the player's hand whose type equals choosedMapType,
    /// at the given grid cell. It connects pointer down, drag and up events on the preview's first
    /// child to the control's bind methods, and drags to DragMap. The first child must carry an
    /// EventTrigger.
    /// </summary>
    private void PrePutMap(int[] mapPutPosition) {
        ShowMapsChooseSides(false);
        choosedMapPutPosition = mapPutPosition;

        BearsPark_MapBean mapBean = null;
        foreach (var bean in players[meSeat].bean.maps) {
            if (bean.type == choosedMapType) {
                mapBean = bean;
                break;
            }
        }

        GameObject mapGO = CreateAMap(mapBean);
        BearsPark_MapControl mapControl = mapGO.GetComponent<BearsPark_MapControl>();
        mapControl.playerSeat = meSeat;
        createMap_hold = mapControl;
        
        EventTrigger trigger = mapControl.transform.GetChild(0).GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry {
            eventID = EventTriggerType.PointerDown,
            callback = new EventTrigger.TriggerEvent()
        };
        entry.callback.AddListener(arg0 => mapControl.Touch_Down_Bind(arg0));
        trigger.triggers.Add(entry);
        entry = new EventTrigger.Entry {
            eventID = EventTriggerType.Drag,
            callback = new EventTrigger.TriggerEvent()
        };
        entry.callback.AddListener(arg0 => mapControl.Touch_Drag_Bind(arg0));
        trigger.triggers.Add(entry);
        entry = new EventTrigger.Entry {
            eventID = EventTriggerType.PointerUp,
            callback = new EventTrigger.TriggerEvent()
        };
        entry.callback.AddListener(arg0 => mapControl.Touch_Up_Bind(arg0));
        trigger.triggers.Add(entry);

        mapControl.dragCallBack = DragMap;
        
        mapControl.ShowHelpLight(true);
        mapControl.sureCallBack = SurePutMap;
        mapControl.cancelCallBack = CancelPutMap;
        
        mapGO.transform.SetParent(transform_playersMaps[meSeat].GetChild(0), false);
        // All three components are overwritten, so the starting world position does not matter.
        // One cell is 2.48 local units, so cell (1,-1) goes to (2.48,-2.48,0).
        Vector3 position = mapGO.transform.position;
        position.x = mapPutPosition[0] * 2.48f;
        position.y = mapPutPosition[1] * 2.48f;
        position.z = 0;
        mapGO.transform.localPosition = position;
    }

    /// <summary>
    /// Throws away the map preview and shows the side choices again. In guide mode this is refused.
    /// </summary>
    private void CancelPutMap() {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            return;
        }
        Destroy(createMap_hold.gameObject);
        createMap_hold = null;
        choosedMapPutPosition = null;
        ShowMapsChooseSides(true);
    }

    /// <summary>
    /// Sends the map placement as actionType 3 with its type and cell, then commits it locally. The
    /// bean moves from maps to finishedMaps, its pieces go into allMapPices, and its piece controls
    /// join mapPiceControls, where DragCard's nearest-piece search can find them. In guide mode the
    /// guide is hidden and page 2 is shown 0.5 seconds later.
    /// </summary>
    private void SurePutMap() {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            ShowGuideStep(-1);
            // Invoke finds the method by name, so this string must match InvokeShowGuide2 exactly.
            Invoke("InvokeShowGuide2", 0.5f);
        }
        
        actionBean_hold = new BearsPark_ActionBean {
            seatNum = meSeat,
            playerId = NetManager.Instance().userData.userid,
            actionType = 3,
            mapType = choosedMapType,
            xy = choosedMapPutPosition
        };
        BearsPark_MessageBean msgBean = new BearsPark_MessageBean {
            code = 301,
            body = LitJson.JsonMapper.ToJson(actionBean_hold)
        };
        SendMsg(LitJson.JsonMapper.ToJson(msgBean));

        BearsPark_PlayerControl playerControl = players[meSeat];
        BearsPark_PlayerBean playerBean = playerControl.bean;
        BearsPark_MapBean mapBean = createMap_hold.bean;
        mapBean.placeXy = choosedMapPutPosition;
        playerBean.maps.Remove(mapBean);
        playerBean.finishedMaps.Add(mapBean);
        BearsPark_Tool.ChangeMapBeanForAddMap(mapBean, choosedMapPutPosition);
        foreach (var pice in mapBean.pices) {
            playerBean.allMapPices.Add(pice);
        }
        List<BearsPark_MapPiceControl> piceControls = createMap_hold.piceControls;
        // Piece controls are paired with bean pieces by index, so both lists must have the same
        // length and order.
        for (int i = 0; i < piceControls.Count; i++) {
            BearsPark_MapPiceControl pice = piceControls[i];
            pice.bean = mapBean.pices[i];
            playerControl.mapPiceControls.Add(pice);
        }
        
        // Setting chooseCallback lets this new map offer its own sides for the next map placement.
        createMap_hold.chooseCallback = ChooseMapSide;
        playerControl.maps.Add(createMap_hold);
        createMap_hold.ShowHelpLight(false);
        createMap_hold.transform.DOShakeScale(0.5f, new Vector3(0.01f, 0.01f, 0), 10, 90, true);
        
        soundPlayer.playSound(sound_putMap);
        createMap_hold.sureCallBack = null;
        createMap_hold.cancelCallBack = null;
        choosedMapType = 0;
        choosedMapPutPosition = null;
        createMap_hold = null;
        
        RefreshMapScale(meSeat);
    }

    /// <summary>
    /// Checks the mode again because it runs 0.5 seconds after SurePutMap was scheduled.
    /// </summary>
    private void InvokeShowGuide2() {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide) {
            ShowGuidePage(2);
        }
    }

    /// <summary>
    /// Closes the card and map choice panels, destroying the item in the first child of each slot
    /// under GetChild(1). It also drops any card still being placed and, when needPutMap is set,
    /// any map preview and its choice fields.
    /// </summary>
    private void CancelAction() {
        #region 隐藏可选牌面板
        view_cards.SetActive(false);
        int cardCount = view_cards.transform.GetChild(1).childCount;
        for (int i = 0; i < cardCount; i++) {
            Transform parent = view_cards.transform.GetChild(1).GetChild(i);
            if (parent.childCount > 0) {
                Destroy(parent.GetChild(0).gameObject);
            }
        }
        #endregion

        #region 隐藏可选地图面板
        view_map.SetActive(false);
        cardCount = view_map.transform.GetChild(1).childCount;
        for (int i = 0; i < cardCount; i++) {
            Transform parent = view_map.transform.GetChild(1).GetChild(i);
            if (parent.childCount > 0) {
                Destroy(parent.GetChild(0).gameObject);
            }
        }
        #endregion
        
        #region 清理正在放置的小屋墙
        if (createCard_hold != null) {
            DeleteCardHold();
        }
        #endregion
        
        #region 清理正在放置的地图
        if (needPutMap) {
            ShowMapsChooseSides(false);
            choosedMapType = 0;
            choosedMapPutPosition = null;
            if (createMap_hold != null) {
                Destroy(createMap_hold.gameObject);
                createMap_hold = null;
            }
        }
        #endregion
    }
}
