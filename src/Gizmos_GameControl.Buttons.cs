/*
 * Handles the local player's clicks on table cards, deck piles, reserved cards and ball buttons,
 * and animates cards and balls onto the table or the player panels. Each accepted action updates
 * the player's allowance counters through ChangeEnableActionNum. It then sends a code 301 message
 * whose body is a serialized Gizmos_PlayerActionBean, and plays the matching local effect without
 * waiting for a reply. The handlers share playerActionState, isBooming, isNeedPullBall, the
 * pullBalls list, and the cards1/2/3 piles with their cardsN_show slots. RefreshPlayerData
 * recomputes isNeedPullBall, so it must run after any change to ball counts, and a deck search is
 * refused until extra balls are returned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using LitJson;

public partial class Gizmos_GameControl : AlvaraBaseGameControl
{
    #region 按钮点击
    /// <summary>
    /// Routes a click by the card's cardFrom value: 1–3 are face-up table slots, 4 opens the
    /// reserved-card board, and 5–7 are the deck piles. Unless playerActionState is 1 and isBooming
    /// is false, only cardFrom 4 gets past the first check.
    /// </summary>
    void ClickTheCard(Gizmos_CardControl cardControl)
    {
        if (isBooming || playerActionState != 1)
        {
            if (cardControl.cardFrom != 4)//除了想要的牌，其他都不行
            {
                return;
            }
        }

        // In the tutorial only the card the current guide step asks for is accepted. That card
        // advances the guide with ShowGuideStep and then falls through to the normal handling
        // below; every other guide index or step swallows the click.
        if (mode == RunMode.Tutorial)
        {
            if (guideIndex == 0)
            {
                if (guideStep == 1)
                {
                    if (cardControl.cardFrom == 6)
                    {
                        ShowGuideStep();
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            else if (guideIndex == 1)
            {
                if (guideStep == 1)
                {
                    if (cardControl.cardFrom == 3 && cardControl.showCardIndex == 0)
                    {
                        ShowGuideStep();
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }

        // This is always the local seat's bean, and the callbacks below capture it, so they act on
        // the same object whenever the dialog answers.
        Gizmos_PlayerBean playerBean = playerControls[meSeat].playerBean;
        switch (cardControl.cardFrom)
        {
            // The choose dialog opens only when a normal build or an order is left, or a free
            // build is left and the card is in row 1. Otherwise the click does nothing.
            case 1:
            case 2:
            case 3://卡面
                   //判断是否能预定，按照优先级，先预定，然后购买，然后免费，最后拉球
                if (playerBean.enableBuildCardNum > 0 || playerBean.enableOrderNum > 0 || (playerBean.enableFreeBuildCard1Num > 0 && cardControl.cardFrom == 1))
                {
                    audioPlayer.playSound(sound_chooseCard);
                    chooseCardControl.gameObject.SetActive(true);

                    // The first callback commits an order: counter change 3, message action 3,
                    // then the local move of the card. The second callback tries a direct build,
                    // and if JudgePlayerDerectBuildCard returns false it opens the pay view, whose
                    // callback sends action type 2 with the chosen payBalls.
                    chooseCardControl.ShowCard(this, cardControl.cardBean,
                        () => { ChangeEnableActionNum(playerBean, 3); SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean() { code = 301, body = JsonMapper.ToJson(new Gizmos_PlayerActionBean() { playerId = NetManager.Instance().userData.userid, playerSeat = meSeat, actionType = 3, cardFrom = cardControl.cardFrom, cardIndex = cardControl.showCardIndex}) })); PlayerOrderCard(meSeat, cardControl.cardFrom, cardControl.showCardIndex); },//预定
                        () =>
                        {
                            // A true result leaves nothing more to do here; false means the player
                            // has to pick balls to pay.
                            if (JudgePlayerDerectBuildCard(cardControl.cardBean, playerBean, cardControl.cardFrom, cardControl.showCardIndex))
                            {
                            }
                            else
                            {
                                payBallsControl.gameObject.SetActive(true);
                                // Passes false here, while the search path below passes true, and
                                // passes null as the third callback.
                                payBallsControl.ShowPayView(this, cardControl.cardBean, false,
                                obj => { ChangeEnableActionNum(playerBean, 2, cardControl.cardBean); Gizmos_PlayerActionBean playerActionBean = new Gizmos_PlayerActionBean() { playerId = NetManager.Instance().userData.userid, playerSeat = meSeat, actionType = 2, cardFrom = cardControl.cardFrom, cardIndex = cardControl.showCardIndex, payBalls = obj }; SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean() { code = 301, body = JsonMapper.ToJson(playerActionBean) })); ShowPlayerBuidACard(playerActionBean, playerBean); },
                                null);
                            }
                        }//购买
                    );
                }                
                break;
            case 5:
            case 6:
            case 7://牌堆
                // A deck click uses one search at once: counter change 5 and message action 5 are
                // sent when the view opens, before any card is chosen.
                if (playerBean.enableSearchNum > 0)
                {
                    // Searching is refused while the player still holds more balls than
                    // ballMaxNum; the toast asks them to return balls first.
                    if (isNeedPullBall)
                    {
                        ShowToast("请先退球");
                        return;
                    }

                    nowSearchCardFrom = cardControl.cardFrom;
                    audioPlayer.playSound(sound_searchCards);
                    ChangeEnableActionNum(playerBean, 5);

                    SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean() { code = 301, body = JsonMapper.ToJson(new Gizmos_PlayerActionBean() { playerId = NetManager.Instance().userData.userid, playerSeat = meSeat, actionType = 5, cardFrom = cardControl.cardFrom }) }));

                    searchCardsControl.gameObject.SetActive(true);
                    List<GameObject> showCards = new List<GameObject>();

                    List<GameObject> nowShowCards = null;
                    // Piles 5, 6 and 7 map to cards1, cards2 and cards3, whose last element is the
                    // card AddACard turns up.
                    switch (cardControl.cardFrom)
                    {
                        case 5:
                            nowShowCards = cards1;
                            break;
                        case 6:
                            nowShowCards = cards2;
                            break;
                        case 7:
                            nowShowCards = cards3;
                            break;
                    }

                    // Takes up to searchMaxNum cards from the end of the pile, last first. For
                    // example, a pile of 10 with searchMaxNum 3 yields indexes 9, 8 and 7, and a
                    // pile of 2 yields only 1 and 0.
                    for (int i = 0; i < playerControls[meSeat].playerBean.searchMaxNum; i++)
                    {
                        if (nowShowCards.Count - 1 - i >= 0)
                        {
                            showCards.Add(nowShowCards[nowShowCards.Count - 1 - i]);
                        }
                    }

                    // The three callbacks are order (counter change 6, message action 3), build,
                    // and a third that sends action type 8 with counter change 8. chooseIndex is
                    // passed on unchanged as cardIndex.
                    searchCardsControl.ShowCard(this, showCards, chooseIndex =>
                    {
                        ChangeEnableActionNum(playerBean, 6);
                        SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean() { code = 301, body = JsonMapper.ToJson(new Gizmos_PlayerActionBean() { playerId = NetManager.Instance().userData.userid, playerSeat = meSeat, actionType = 3, cardFrom = cardControl.cardFrom, cardIndex = chooseIndex }) }));
                        PlayerOrderCard(meSeat, cardControl.cardFrom, chooseIndex);
                    },//预定
                        chooseIndex =>
                        {
                            // The direct-build check and the pay view both get true here. Paying
                            // uses counter change 7 instead of the 2 used for table cards,
                            // although the message still carries action type 2.
                            Gizmos_CardBean chooseCardBean = GetTheCardBean(playerBean, cardControl.cardFrom, chooseIndex);
                            if (JudgePlayerDerectBuildCard(chooseCardBean, playerBean, cardControl.cardFrom, chooseIndex, true))
                            {
                            }
                            else
                            {
                                payBallsControl.gameObject.SetActive(true);
                                payBallsControl.ShowPayView(this, GetTheCardBean(playerBean, cardControl.cardFrom, chooseIndex), true,
                                obj => { ChangeEnableActionNum(playerBean, 7, GetTheCardBean(playerBean, cardControl.cardFrom, chooseIndex)); Gizmos_PlayerActionBean playerActionBean = new Gizmos_PlayerActionBean() { playerId = NetManager.Instance().userData.userid, playerSeat = meSeat, actionType = 2, cardFrom = cardControl.cardFrom, cardIndex = chooseIndex, payBalls = obj }; SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean() { code = 301, body = JsonMapper.ToJson(playerActionBean) })); ShowPlayerBuidACard(playerActionBean, playerBean); },//购买
                                () => { SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean() { code = 301, body = JsonMapper.ToJson(new Gizmos_PlayerActionBean() { playerId = NetManager.Instance().userData.userid, playerSeat = meSeat, actionType = 8 }) })); ChangeEnableActionNum(playerBean, 8); }//拉球
                                );
                            }
                        },
                        () => { SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean() { code = 301, body = JsonMapper.ToJson(new Gizmos_PlayerActionBean() { playerId = NetManager.Instance().userData.userid, playerSeat = meSeat, actionType = 8 }) })); ChangeEnableActionNum(playerBean, 8); }
                    );
                }
                break;
            // This case is reached even outside the active phase, because the first check lets
            // cardFrom 4 through.
            case 4:
                audioPlayer.playSound(sound_chooseCard);
                ShowPlayerCardBoard(meSeat);
                break;
        }
    }


    /// <summary>
    /// Opens the reserved-card board for a seat; the chosen index points into that seat's wantCards
    /// and is sent with cardFrom 4. The message names meSeat as playerSeat, and ClickTheCard passes
    /// meSeat, so both agree.
    /// </summary>
    void ShowPlayerCardBoard(int seatNum)
    {
        showCardsBoardControl.gameObject.SetActive(true);

        showCardsBoardControl.ShowCard(this, seatNum, index =>
         {
             // The bean is looked up when the board answers, not when it opens, so it reflects any
             // change made in between.
             Gizmos_PlayerBean playerBean = playerControls[seatNum].playerBean;
             Gizmos_CardBean chooseCardBean = playerBean.wantCards[index];

             if (JudgePlayerDerectBuildCard(chooseCardBean, playerBean, 4, index))
             {
             }
             else
             {
                 payBallsControl.gameObject.SetActive(true);
                 payBallsControl.ShowPayView(this, playerControls[seatNum].playerBean.wantCards[index], false,
                 obj => { ChangeEnableActionNum(playerControls[seatNum].playerBean, 2, playerControls[seatNum].playerBean.wantCards[index]); Gizmos_PlayerActionBean playerActionBean = new Gizmos_PlayerActionBean() { playerId = NetManager.Instance().userData.userid, playerSeat = meSeat, actionType = 2, cardFrom = 4, cardIndex = index, payBalls = obj }; SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean() { code = 301, body = JsonMapper.ToJson(playerActionBean) })); ShowPlayerBuidACard(playerActionBean, playerControls[seatNum].playerBean); },
                 null);
             }
         });
    }

    /// <summary>
    /// Takes back one ball of the clicked colour (1 black, 2 blue, 3 yellow, 4 red, matching the
    /// sounds) while the local player holds more than ballMaxNum. The choice stays local in
    /// pullBalls until Btn_SubmitPullBalls_Click sends it.
    /// </summary>
    public void Btn_PullBall_Click(int ball)
    {
        if (isBooming||playerActionState != 1)
        {
            return;
        }

        Gizmos_PlayerControl playerControl = playerControls[meSeat];

        // RefreshPlayerData recomputes isNeedPullBall, so once the count drops to ballMaxNum
        // further clicks are ignored until a cancel restores the balls.
        if (playerActionState == 1&&isNeedPullBall)
        {
            // The sound plays even when the colour has no balls left and nothing is taken.
            switch (ball)
            {
                case 1:
                    audioPlayer.playSound(sound_blackBall);
                    break;
                case 2:
                    audioPlayer.playSound(sound_blueBall);
                    break;
                case 3:
                    audioPlayer.playSound(sound_yellowBall);
                    break;
                case 4:
                    audioPlayer.playSound(sound_redBall);
                    break;
            }

            // A colour with zero balls is skipped silently. pullBalls keeps the click order, which
            // Submit uses for its animation timing.
            if (playerControl.playerBean.BallNum > playerControl.playerBean.ballMaxNum)
            {
                switch (ball)
                {
                    case 1:
                        if (playerControl.playerBean.black > 0)
                        {
                            playerControl.playerBean.black--;
                            pullBalls.Add(1);
                        }
                        break;
                    case 2:
                        if (playerControl.playerBean.blue > 0)
                        {
                            playerControl.playerBean.blue--;
                            pullBalls.Add(2);
                        }
                        break;
                    case 3:
                        if (playerControl.playerBean.yellow > 0)
                        {
                            playerControl.playerBean.yellow--;
                            pullBalls.Add(3);
                        }
                        break;
                    case 4:
                        if (playerControl.playerBean.red > 0)
                        {
                            playerControl.playerBean.red--;
                            pullBalls.Add(4);
                        }
                        break;
                }

                // RefreshPlayerData also resets isNeedPullBall from the new counts, which is what
                // stops further picks at the limit.
                RefreshPlayerData(meSeat);
                RefreshPullBallFlags();

                // Confirm and cancel appear only at the exact limit. For example, with ballMaxNum
                // 10 and 12 balls held, the second valid click brings BallNum to 10 and shows
                // them.
                if (playerControl.playerBean.BallNum == playerControl.playerBean.ballMaxNum)
                {
                    Btn_SubmitPullBalls.SetActive(true);
                    Btn_CancelPullBalls.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Sends the chosen balls as action type 6, animates each one off the panel, then decides
    /// whether the turn still needs the finish button.
    /// </summary>
    public void Btn_SubmitPullBalls_Click()
    {
        audioPlayer.playSound(sound_btn);

        Btn_SubmitPullBalls.SetActive(false);
        Btn_CancelPullBalls.SetActive(false);

        // ToJson turns pullBalls into a string here, so clearing the list afterwards does not
        // change the message already built.
        SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean() { code = 301, body = JsonMapper.ToJson(new Gizmos_PlayerActionBean() { playerId = NetManager.Instance().userData.userid, playerSeat = meSeat, actionType = 6, pullBalls = pullBalls }) }));

        for (int i = 0; i < pullBalls.Count; i++)
        {
            int ball = pullBalls[i];
            // Staggers the animations by 0.1 s per ball, so the third ball starts at 0.2 s.
            PlayerPayABall(meSeat, ball, 0.1f * i);
        }

        pullBalls.Clear();

        isNeedPullBall = false;

        Gizmos_PlayerBean playerBean = playerControls[meSeat].playerBean;
        if (playerActionState == 1)
        {
            // When every allowance is used up, the counters are hidden, the finish button is
            // removed, and the game-over check runs as in Btn_FinishAction_Click. Otherwise the
            // finish button is shown for the player to end the turn.
            if (playerBean.enableChooseBallNum == 0 && playerBean.enableOrderNum == 0 && playerBean.enableSearchNum == 0 && playerBean.enableBuildCardNum == 0 && playerBean.enableFreeBuildCard1Num == 0)
            {
                RefreshPlayerActionNum(true);

                Btn_FinishAction.SetActive(false);

                if (!hasGameOver)
                {
                    JudgeGameOver(playerBean);
                    if (hasGameOver)
                    {
                        CoverForPlayerFinished(playerBean.seatNum);
                    }
                }
                else
                {
                    // If the game was already over before this point, the local panel is only
                    // covered.
                    playerControls[meSeat].flag_cover.SetActive(true);
                }
            }
            else
            {
                Btn_FinishAction.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Gives every picked ball back through AddBall and refreshes, which sets isNeedPullBall again,
    /// so the player can pick a new set.
    /// </summary>
    public void Btn_CancelPullBalls_Click()
    {
        audioPlayer.playSound(sound_btn);

        foreach(int ball in pullBalls)
        {
            playerControls[meSeat].playerBean.AddBall(ball);
        }
        pullBalls.Clear();

        RefreshPlayerData(meSeat);
        RefreshPullBallFlags();

        Btn_SubmitPullBalls.SetActive(false);
        Btn_CancelPullBalls.SetActive(false);
    }

    /// <summary>
    /// A colour's flag shows only while the player is over the limit and holds at least one ball of
    /// that colour. Flag indexes 0–3 follow ball codes 1–4.
    /// </summary>
    void RefreshPullBallFlags()
    {
        Gizmos_PlayerControl playerControl = playerControls[meSeat];

        if (playerControl.playerBean.BallNum > playerControl.playerBean.ballMaxNum)
        {
            pullStoneFlag[0].SetActive(playerControl.playerBean.black>0);
            pullStoneFlag[1].SetActive(playerControl.playerBean.blue > 0);
            pullStoneFlag[2].SetActive(playerControl.playerBean.yellow > 0);
            pullStoneFlag[3].SetActive(playerControl.playerBean.red > 0);
        }
        else
        {
            pullStoneFlag[0].SetActive(false);
            pullStoneFlag[1].SetActive(false);
            pullStoneFlag[2].SetActive(false);
            pullStoneFlag[3].SetActive(false);
        }
    }

    /// <summary>
    /// Ends the local turn: hides the counters, sets playerActionState to 0 so later card and ball
    /// clicks are refused, sends action type 7 and resets the current action. In the tutorial only
    /// the sound plays.
    /// </summary>
    public void Btn_FinishAction_Click()
    {
        audioPlayer.playSound(sound_finishBtn);
        if (mode == RunMode.Tutorial)
        {
            return;
        }
        RefreshPlayerActionNum(true);
        playerActionState = 0;
        Btn_FinishAction.SetActive(false);
        SendMsg(JsonMapper.ToJson(new AlvaraBaseMessageBean() { code = 301, body = JsonMapper.ToJson(new Gizmos_PlayerActionBean() { playerId = NetManager.Instance().userData.userid, playerSeat = meSeat, actionType = 7 }) }));
        ResetNowPlayerAction();

        //判断游戏结束
        if (!hasGameOver)
        {
            JudgeGameOver(playerControls[meSeat].playerBean);
            if (hasGameOver)
            {
                CoverForPlayerFinished(meSeat);
            }
        }
        else
        {
            playerControls[meSeat].flag_cover.SetActive(true);
        }
    }
    #endregion

    #region 展示
    /// <summary>
    /// Turns up the last card of pile 1, 2 or 3 into table slot cardIndex. Nothing happens when the
    /// pile is empty or cardFrom is outside 1–3.
    /// </summary>
    void AddACard(int cardFrom, int cardIndex)
    {
        switch (cardFrom)
        {
            case 1:
                if (cards1.Count > 0)
                {
                    GameObject deskCard = cards1[cards1.Count - 1];
                    cards1.Remove(deskCard);
                    // The deck card turns edge-on to 90° over 0.5 s, and only then is it replaced
                    // by a new card built from the same bean. That card turns back to 0° in 0.5 s
                    // while flying to the slot over 1 s, so the turn ends halfway through the
                    // move.
                    deskCard.transform.DOLocalRotate(new Vector3(0, 90, 0), 0.5f).onComplete = () =>
                    {
                        // Unity's Destroy takes effect at the end of the frame, so the component
                        // and position of deskCard can still be read in the lines below.
                        Destroy(deskCard);
                        Gizmos_CardControl control = deskCard.GetComponent<Gizmos_CardControl>();
                        GameObject newCard = CreateACard(control.cardBean);
                        newCard.transform.SetParent(layer_activeShow, false);
                        newCard.transform.position = deskCard.transform.position;
                        newCard.transform.eulerAngles = new Vector3(0, 90, 0);
                        Gizmos_CardControl newControl = newCard.GetComponent<Gizmos_CardControl>();
                        newControl.cardFrom = 1;
                        newControl.showCardIndex = cardIndex;
                        cards1_show[cardIndex] = newCard;
                        DOTween.Sequence().Append(newCard.transform.DORotate(Vector3.zero, 0.5f)).Join(newCard.transform.DOMove(transform_card1_show[cardIndex].position, 1f));
                    };

                    // The new last card of the pile is raised 6 local units on y right away, while
                    // the removed card is still turning.
                    if (cards1.Count > 0)
                    {
                        GameObject possibleCard = cards1[cards1.Count - 1];
                        Vector3 originPos = possibleCard.transform.localPosition;
                        originPos.y += 6;
                        possibleCard.transform.localPosition = originPos;
                    }
                }
                break;
            case 2:
                if (cards2.Count > 0)
                {
                    GameObject deskCard = cards2[cards2.Count - 1];
                    cards2.Remove(deskCard);
                    deskCard.transform.DOLocalRotate(new Vector3(0, 90, 0), 0.5f).onComplete = () =>
                    {
                        Destroy(deskCard);
                        Gizmos_CardControl control = deskCard.GetComponent<Gizmos_CardControl>();
                        GameObject newCard = CreateACard(control.cardBean);
                        newCard.transform.SetParent(layer_activeShow, false);
                        newCard.transform.position = deskCard.transform.position;
                        // Row 2 and row 3 cards start at 60° instead of the 90° used for row 1.
                        newCard.transform.eulerAngles = new Vector3(0, 60, 0);
                        Gizmos_CardControl newControl = newCard.GetComponent<Gizmos_CardControl>();
                        newControl.cardFrom = 2;
                        newControl.showCardIndex = cardIndex;
                        cards2_show[cardIndex] = newCard;
                        DOTween.Sequence().Append(newCard.transform.DORotate(Vector3.zero, 0.5f)).Join(newCard.transform.DOMove(transform_card2_show[cardIndex].position, 1f));
                    };

                    if (cards2.Count > 0)
                    {
                        GameObject possibleCard = cards2[cards2.Count - 1];
                        Vector3 originPos = possibleCard.transform.localPosition;
                        originPos.y += 6;
                        possibleCard.transform.localPosition = originPos;
                    }
                }
                break;
            case 3:
                if (cards3.Count > 0)
                {
                    GameObject deskCard = cards3[cards3.Count - 1];
                    cards3.Remove(deskCard);
                    deskCard.transform.DOLocalRotate(new Vector3(0, 90, 0), 0.5f).onComplete = () =>
                    {
                        Destroy(deskCard);
                        Gizmos_CardControl control = deskCard.GetComponent<Gizmos_CardControl>();
                        GameObject newCard = CreateACard(control.cardBean);
                        newCard.transform.SetParent(layer_activeShow, false);
                        newCard.transform.position = deskCard.transform.position;
                        newCard.transform.eulerAngles = new Vector3(0, 60, 0);
                        Gizmos_CardControl newControl = newCard.GetComponent<Gizmos_CardControl>();
                        newControl.cardFrom = 3;
                        newControl.showCardIndex = cardIndex;
                        cards3_show[cardIndex] = newCard;
                        DOTween.Sequence().Append(newCard.transform.DORotate(Vector3.zero, 0.5f)).Join(newCard.transform.DOMove(transform_card3_show[cardIndex].position, 1f));
                    };

                    if (cards3.Count > 0)
                    {
                        GameObject possibleCard = cards3[cards3.Count - 1];
                        Vector3 originPos = possibleCard.transform.localPosition;
                        originPos.y += 6;
                        possibleCard.transform.localPosition = originPos;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Moves each showBalls entry from ballIndex onward to the slot matching its list position over
    /// 0.8 s. It then pops the last value of boxBallsData into a new ball at the next free slot,
    /// growing from scale 0 over 1 s. boxBallsData must not be empty, and transform_balls needs an
    /// index showBalls.Count; with 5 balls shown, the new ball goes to slot 5.
    /// </summary>
    void AddABall(int ballIndex)
    {
        GameObject targetBall = null;
        Vector3 targetPos = Vector3.zero;

        for (int i = ballIndex; i < showBalls.Count; i++)
        {
            targetBall = showBalls[i];
            targetPos = transform_balls[i].position;

            targetBall.transform.DOMove(targetPos, 0.8f);
        }

        int data = boxBallsData[boxBallsData.Count - 1];
        boxBallsData.RemoveAt(boxBallsData.Count - 1);

        targetBall = CreateABall(data, true);
        targetBall.transform.SetParent(layer_activeShow, false);
        targetBall.transform.position = transform_balls[showBalls.Count].position;
        targetBall.transform.localScale = Vector3.zero;
        targetBall.transform.DOScale(1, 1f);
        showBalls.Add(targetBall);
    }

    /// <summary>
    /// Rebuilds the face-up cards of one row without animation, with slot i taking cardBeans[i]. A
    /// cardFrom outside 1–3 creates nothing.
    /// </summary>
    void RecoverShowCards(int cardFrom, List<Gizmos_CardBean> cardBeans)
    {
        for (int i = 0; i < cardBeans.Count; i++)
        {
            Gizmos_CardBean cardBean = cardBeans[i];
            if (cardBean == null)
            {
                // An empty slot is skipped, and the slots after it are still rebuilt.
                continue;
            }

            switch (cardFrom)
            {
                case 1:
                    GameObject card = CreateACard(cardBean);
                    card.transform.SetParent(layer_activeShow, false);
                    card.transform.position = transform_card1_show[i].transform.position;
                    Gizmos_CardControl control = card.GetComponent<Gizmos_CardControl>();
                    control.cardFrom = cardFrom;
                    control.showCardIndex = i;
                    cards1_show[i] = card;
                    break;
                case 2:
                    card = CreateACard(cardBean);
                    card.transform.SetParent(layer_activeShow, false);
                    card.transform.position = transform_card2_show[i].transform.position;
                    control = card.GetComponent<Gizmos_CardControl>();
                    control.cardFrom = cardFrom;
                    control.showCardIndex = i;
                    cards2_show[i] = card;
                    break;
                case 3:
                    card = CreateACard(cardBean);
                    card.transform.SetParent(layer_activeShow, false);
                    card.transform.position = transform_card3_show[i].transform.position;
                    control = card.GetComponent<Gizmos_CardControl>();
                    control.cardFrom = cardFrom;
                    control.showCardIndex = i;
                    cards3_show[i] = card;
                    break;
            }
        }
    }

    /// <summary>
    /// Recreates shown balls in list order, each at the next free slot. Because it appends, any
    /// balls already in showBalls keep the first slots.
    /// </summary>
    void RecoverShowBalls(List<int> balls)
    {
        foreach (int data in balls)
        {
            GameObject ball = CreateABall(data, true);
            Gizmos_BallControl control = ball.GetComponent<Gizmos_BallControl>();
            ball.transform.SetParent(layer_activeShow, false);
            ball.transform.position = transform_balls[showBalls.Count].position;
            showBalls.Add(ball);
        }
    }
    #endregion

    #region 玩家事件响应
    //发起始牌
    void SendStartCards(List<Gizmos_CardBean> starts)
    {
        // Start card i goes to seat i, so starts must not be longer than playerControls. The bean
        // records the card at once, but the skill box and data refresh wait until the card has
        // flown from the ball box to the panel and shrunk to half size over 0.8 s.
        for (int i = 0; i < starts.Count; i++)
        {
            Gizmos_CardBean cardBean = starts[i];
            GameObject card = CreateACard(cardBean);
            card.transform.SetParent(layer_activeShow, false);
            card.transform.position = transform_ballBox.position;
            Gizmos_PlayerControl playerControl = playerControls[i];
            playerControl.playerBean.BuildACard(cardBean);
            // The seat is found again with IndexOf when the tween ends, which gives the same i as
            // the loop.
            DOTween.Sequence().Append(card.transform.DOMove(playerControl.image_card_num1.transform.position, 0.8f)).Join(card.transform.DOScale(0.5f, 0.8f)).onComplete = () => { Destroy(card); RefreshPlayerSkillBox(playerControls.IndexOf(playerControl)); RefreshPlayerData(playerControls.IndexOf(playerControl)); };
        }
    }

    /// <summary>
    /// Redraws a seat's panel. For the local seat it also sets the digit sprites for reserved
    /// cards, each ball colour, the total and the limit.
    /// </summary>
    void RefreshPlayerData(int seatNum)
    {
        Gizmos_PlayerControl playerControl = playerControls[seatNum];
        Gizmos_PlayerBean playerBean = playerControl.playerBean;

        playerControl.RefreshPlayerGameShowInfo();
        
        if (seatNum == meSeat)
        {
            // These are single sprite lookups, so wantCards.Count and orderMaxNum must be valid
            // numSprites indexes.
            image_orderCard_num1.sprite = numSprites[playerBean.wantCards.Count];
            image_orderCard_num2.sprite = numSprites[playerBean.orderMaxNum];
            // Counts above 9 are split into tens and units, so black 12 gives sprites 1 and 2. A
            // count of 100 or more would need a tens index of 10 or more.
            if (playerBean.black > 9)
            {
                image_blackBall_num2.gameObject.SetActive(true);
                int num1 = playerBean.black / 10;
                int num2 = playerBean.black % 10;
                image_blackBall_num1.sprite = numSprites[num1];
                image_blackBall_num2.sprite = numSprites[num2];
            }
            else
            {
                image_blackBall_num2.gameObject.SetActive(false);
                image_blackBall_num1.sprite = numSprites[playerBean.black];
            }
            if (playerBean.blue > 9)
            {
                image_blueBall_num2.gameObject.SetActive(true);
                int num1 = playerBean.blue / 10;
                int num2 = playerBean.blue % 10;
                image_blueBall_num1.sprite = numSprites[num1];
                image_blueBall_num2.sprite = numSprites[num2];
            }
            else
            {
                image_blueBall_num2.gameObject.SetActive(false);
                image_blueBall_num1.sprite = numSprites[playerBean.blue];
            }
            if (playerBean.yellow > 9)
            {
                image_yellowBall_num2.gameObject.SetActive(true);
                int num1 = playerBean.yellow / 10;
                int num2 = playerBean.yellow % 10;
                image_yellowBall_num1.sprite = numSprites[num1];
                image_yellowBall_num2.sprite = numSprites[num2];
            }
            else
            {
                image_yellowBall_num2.gameObject.SetActive(false);
                image_yellowBall_num1.sprite = numSprites[playerBean.yellow];
            }
            if (playerBean.red > 9)
            {
                image_redBall_num2.gameObject.SetActive(true);
                int num1 = playerBean.red / 10;
                int num2 = playerBean.red % 10;
                image_redBall_num1.sprite = numSprites[num1];
                image_redBall_num2.sprite = numSprites[num2];
            }
            else
            {
                image_redBall_num2.gameObject.SetActive(false);
                image_redBall_num1.sprite = numSprites[playerBean.red];
            }
            // For the total, the tens image is num1 and is hidden under 10, while the units always
            // sit on num2. For ballMaxNum, the tens go on num3, and num4 is hidden when the single
            // digit is shown on num3.
            if (playerBean.BallNum > 9)
            {
                image_allBall_num1.gameObject.SetActive(true);
                int num1 = playerBean.BallNum / 10;
                int num2 = playerBean.BallNum % 10;
                image_allBall_num1.sprite = numSprites[num1];
                image_allBall_num2.sprite = numSprites[num2];
            }
            else
            {
                image_allBall_num1.gameObject.SetActive(false);
                image_allBall_num2.sprite = numSprites[playerBean.BallNum];
            }
            if (playerBean.ballMaxNum > 9)
            {
                image_allBall_num4.gameObject.SetActive(true);
                int num1 = playerBean.ballMaxNum / 10;
                int num2 = playerBean.ballMaxNum % 10;
                image_allBall_num3.sprite = numSprites[num1];
                image_allBall_num4.sprite = numSprites[num2];
            }
            else
            {
                image_allBall_num4.gameObject.SetActive(false);
                image_allBall_num3.sprite = numSprites[playerBean.ballMaxNum];
            }
        }

        // This is set for whichever seat was refreshed, so it reflects the last seat passed in.
        // Btn_PullBall_Click and the deck search both read it.
        isNeedPullBall = playerBean.BallNum > playerBean.ballMaxNum;
    }

    /// <summary>
    /// Shows the buffs and remaining counts of the seat whose turn it is, or shows zeros and hides
    /// them all when isHide is true. Highlighting uses meSeat and happens only during the local
    /// active phase: normal builds take priority over free builds, and otherwise all highlights are
    /// cleared.
    /// </summary>
    void RefreshPlayerActionNum(bool isHide)
    {
        //禁用、增益、减益buff
        Gizmos_PlayerBean playerBean = playerControls[turnSeat].playerBean;
        RefreshFlagShow(buff_forbidSearch, !isHide && playerBean.forbidSearch);
        RefreshFlagShow(buff_forbidOrder, !isHide && playerBean.forbidOrder);
        RefreshFlagAndTextNum(buff_buildCard2Minus1Ball, image_buildCard2Minus1Ball, isHide ? 0 : playerBean.enableBuildCard2Minus1BallNum);
        RefreshFlagAndTextNum(buff_buildOrderCardMinus1Ball, image_buildOrderCardMinus1Ball, isHide ? 0 : playerBean.enableBuildOrderCardMinus1BallNum);
        RefreshFlagAndTextNum(buff_buildSearchCardMinus1Ball, image_buildSearchCardMinus1Ball, isHide ? 0 : playerBean.enableBuildSearchCardMinus1BallNum);
        RefreshFlagAndTextNum(buff_freeBuildCard1Num, image_freeBuildCard1Num, isHide ? 0 : playerBean.enableFreeBuildCard1Num);
        //可操作次数
        RefreshFlagAndTextNum(flag_chooseNum, image_canChooseNum, isHide ? 0 : playerBean.enableChooseBallNum, 2);
        RefreshFlagAndTextNum(flag_orderNum, image_canOrderNum, isHide ? 0 : playerBean.enableOrderNum, 2);
        RefreshFlagAndTextNum(flag_searchNum, image_canSearchNum, isHide ? 0 : playerBean.enableSearchNum, 2);


        // When a normal build is left, highlighting passes false; when only a free build remains,
        // it passes true.
        if (playerActionState == 1 && !isHide)
        {
            if (playerBean.enableBuildCardNum > 0)
            {
                HighlightBuildCards(meSeat, false);
            }
            else if (playerBean.enableFreeBuildCard1Num > 0)
            {
                HighlightBuildCards(meSeat, true);
            }
            else
            {
                CancelHightlightAllCards();
            }
        }
        else
        {
            CancelHightlightAllCards();
        }
    }
    #endregion
}
