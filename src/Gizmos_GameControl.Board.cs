/*
 * Drives the board side of the game: it rebuilds the table from a recovery message, creates card
 * and ball objects, lays out the three draw piles, keeps the local player's skill box in step with
 * their card lists, and turns clicks on balls, searched cards and builds into code-301 action
 * messages for the server. The shared lists cards1–cards3, the three show rows, showBalls and
 * wantedCards are filled by RecoverGame and ShowCards and emptied by ResetTheGame. That reset
 * gives the show rows four, three and two null slots. Each local action updates the player's
 * counters through ChangeEnableActionNum as it sends, and ClickTheBall and the search and build
 * paths also apply the change on screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public partial class Gizmos_GameControl : AlvaraBaseGameControl
{

    /// <summary>
    /// Builds a fixed two-player result and shows it. Seat 0 gets the logged-in user's id and a
    /// score of 27, and seat 1 gets 26. It reads playerControls[0] and [1], so at least two
    /// controls must exist. The fields are copied into new beans, so the live playerBean scores are
    /// not changed, though skinUrlList is the same list reference.
    /// </summary>
    private void ShowGuideGameOver()
    {
        List<Gizmos_PlayerBean> pListTmp = new List<Gizmos_PlayerBean>();
        for (int i = 0; i < 2; i++)
        {
            Gizmos_PlayerBean pBean = playerControls[i].playerBean;
            Gizmos_PlayerBean pBeantTmp = new Gizmos_PlayerBean
            {
                playerId = pBean.playerId,
                nickname = pBean.nickname,
                iconUrl = pBean.iconUrl,
                isVip = pBean.isVip,
                skinUrlList = pBean.skinUrlList
            };
            if (i == 0)
            {
                pBeantTmp.playerId = NetManager.Instance().userData.userid;
                pBeantTmp.score = 27;
            }
            else
            {
                pBeantTmp.score = 26;
            }
            pListTmp.Add(pBeantTmp);
        }
        // Time and step counts are zero, so only the players' scores vary in this result.
        Gizmos_GameOverBean overBean = new Gizmos_GameOverBean
        {
            useTime = 0,
            useStep = 0,
            players = pListTmp
        };
        ShowGameOver(overBean);
    }

    //管理玩家数量的动态增减
    public override void InitPlayerControls()
    {
        // The count is read once before the loop because Count shrinks as surplus controls are
        // destroyed. Each surplus pass removes whatever is last at that moment. With 4 controls
        // and playerNum 2, passes i=2 and i=3 remove indices 3 and then 2, which leaves controls 0
        // and 1.
        int activeNum = playerControls.Count;
        for (int i = 0; i < activeNum; i++)
        {
            Gizmos_PlayerControl pControl = null;
            if (i < playerNum)
            {
                pControl = playerControls[i];
                pControl.gameObject.SetActive(true);
                // A player control's order-cards callback opens the card board, and its card-board
                // callback opens the skills box for that player.
                pControl.callback_ShowOrderCards = ShowPlayerCardBoard;
                pControl.callback_ShowCardBoard = ShowPlayerSkillsBox;
            }
            else
            {
                pControl = playerControls[playerControls.Count - 1];
                playerControls.Remove(pControl);
                Destroy(pControl.gameObject);
            }
        }
    }

    /// <summary>
    /// Seats are not rearranged. The rest of this class indexes playerControls directly by seat
    /// number (for example playerControls[meSeat]), so list index and seat stay the same.
    /// </summary>
    public override void ChangePlayerControlsSeatIndex()
    {
    }

    /// <summary>
    /// The envelope is parsed first and its body string is parsed a second time into the recovery
    /// data. The restore runs in this order: piles, show rows, available balls, per-player data,
    /// then time, turn and any pending phase. playersData[i] is paired with playerControls[i], so
    /// the server list must not be longer than the control list.
    /// </summary>
    public override void RecoverGame(string message)
    {
        AlvaraBaseMessageBean rootBean = JsonMapper.ToObject<AlvaraBaseMessageBean>(message);
        Gizmos_RecoverDataBean dataBean = JsonMapper.ToObject<Gizmos_RecoverDataBean>(rootBean.body);
        startSeat = dataBean.startSeat;

        //展示桌牌
        boxBallsData = dataBean.boxBalls;
        // Recovered piles are built with animated false, so the cards are visible at once and
        // InvokeShowDeskCards is not needed.
        ShowCards(5, dataBean.cards1, false);
        ShowCards(6, dataBean.cards2, false);
        ShowCards(7, dataBean.cards3, false);

        //展示显示牌
        RecoverShowCards(1, dataBean.cards1_show);
        RecoverShowCards(2, dataBean.cards2_show);
        RecoverShowCards(3, dataBean.cards3_show);

        //展示可用球
        boxBallsData = dataBean.boxBalls;
        RecoverShowBalls(dataBean.showBalls);

        //展示玩家数据
        for (int i = 0; i < dataBean.playersData.Count; i++)
        {
            Gizmos_PlayerBean pBean = dataBean.playersData[i];
            Gizmos_PlayerControl pControl = playerControls[i];
            if (mode == RunMode.Tutorial && i == meSeat)
            {
                // the tutorial's data leaves the user's seat unnamed: it carries the user's nickname, as the single game's does
                pBean.nickname = NetManager.Instance().userData.nickname;
            }

            pControl.playerBean = pBean;
            // Any player whose last turn is finished marks the whole game as over and gets the
            // cover flag. The check runs for every seat, not only the local one.
            if (pBean.hasFinishLastTurn == true)
            {
                hasGameOver = true;
                pControl.flag_cover.SetActive(true);
            }
            // Only the local seat gets its full data panel and skill box redrawn and its wanted
            // cards rebuilt. Other seats refresh just their summary info.
            if (i == meSeat)
            {
                RefreshPlayerData(meSeat);
                RefreshPlayerSkillBox(meSeat);

                // Every wanted card starts at the same anchor and is shifted 20 units left for
                // each card already in wantedCards. The third card (two already added) therefore
                // sits at x−40. cardFrom 4 tags these objects as wanted cards, and the sibling
                // order is refreshed after each add.
                Vector3 posTmp = transform_wantCards.position;
                foreach (Gizmos_CardBean cBean in pBean.wantCards)
                {
                    Vector3 pos = layer_activeShow.transform.InverseTransformPoint(posTmp);
                    GameObject cObj = CreateACard(cBean);
                    Gizmos_CardControl cControl = cObj.GetComponent<Gizmos_CardControl>();
                    cControl.cardFrom = 4;
                    cObj.transform.SetParent(layer_activeShow, false);
                    cObj.transform.localScale = new Vector3(0.325f, 0.325f, 1);
                    pos.x -= wantedCards.Count * 20;
                    cObj.transform.localPosition = pos;
                    wantedCards.Add(cObj);
                    RefreshSiblingIndexs(wantedCards);
                }
            }
            else
            {
                pControl.RefreshPlayerGameShowInfo();
            }
        }

        //剩余时间和当前操作玩家
        timeLeft = dataBean.leftTime;
        turnSeat = dataBean.currentSeatNum;
        HighlightTurnPlayer(true);

        //处理特定阶段
        isNeedPullBall = dataBean.isNeedPullBall;
        isFirstAct = dataBean.isFirstAct;
        nowSearchCardFrom = dataBean.nowSearchCardFrom;
        // On the local player's turn, the action state and finish button are restored. If
        // nowSearchCardFrom is non-zero (a pile code 5–7), the search view is reopened. If a ball
        // return is pending, the return flags are shown.
        if (turnSeat == meSeat)
        {
            HighlightFlag(true);
            playerActionState = dataBean.currentActionState;
            Btn_FinishAction.SetActive(true);
            if (nowSearchCardFrom != 0)//搜索牌
            {
                ShowSearchCards(nowSearchCardFrom);
            }
            if (isNeedPullBall)
            {
                ShowToast("请退球");
                RefreshPullBallFlags();
            }
        }
        else
        {
            HighlightFlag(false);
            if (isNeedPullBall)
            {
                // The seat is shown 1-based, so turnSeat 2 displays as player 3.
                ShowToast("等待" + (turnSeat + 1) + "号玩家退球");
            }
        }
        RefreshPlayerActionNum(false);
    }

    //展示一个玩家的卡牌技能情况
    private void ShowPlayerSkillsBox(int seatNum)
    {
        // Opens the read-only skill panel for any seat. RefreshPlayerSkillBox redraws it later
        // only while it stays open on that same seat.
        showPlayerSillControl.gameObject.SetActive(true);
        showPlayerSillControl.ShowPlayerSkills(this, seatNum);
    }

    //调出自己的技能卡盒
    public void Btn_ShowSelfSkillsBox()
    {
        // Reruns the skill box refresh for the local seat with skillBoxOpen as it is now.
        RefreshPlayerSkillBox(meSeat);
    }

    //刷新一个玩家的技能卡盒
    private void RefreshPlayerSkillBox(int seatNum)
    {
        // Only the local seat draws into transform_skills. For any seat, the other-player panel at
        // the end is redrawn if it is open on that seat.
        Gizmos_PlayerBean pBean = playerControls[seatNum].playerBean;
        if (seatNum == meSeat)
        {
            // There are five rows. Slots 0–5 of each row are always active, and slots 6 and up are
            // active only while the box is expanded.
            for (int i = 0; i < 5; i++)
            {
                int activeNum = transform_skills[i].childCount;
                for (int j = 0; j < activeNum; j++)
                {
                    if (j < 6)
                    {
                        transform_skills[i].GetChild(j).gameObject.SetActive(true);
                    }
                    else
                    {
                        transform_skills[i].GetChild(j).gameObject.SetActive(skillBoxOpen);
                    }
                }
            }
            // Row 0 holds build cards, 1 exchange, 2 append, 3 choose and 4 order. cardTypes lists
            // each distinct skill type in the order it first appears, and its position is the slot
            // index. The first card of a type sets the counter to 1, or 0 if it has been used.
            // Each later unused card of that type adds 1, and a later used one changes nothing.
            // Example: types [3,3,7], all unused, give slot 0 = type 3 with 2 and slot 1 = type 7
            // with 1.
            for (int i = 0; i < 5; i++)
            {
                List<int> cardTypes = new List<int>();
                List<Gizmos_CardBean> cardBeans = null;
                switch (i)
                {
                    case 0:
                        cardBeans = pBean.buildCards;
                        break;
                    case 1:
                        cardBeans = pBean.exchangeCards;
                        break;
                    case 2:
                        cardBeans = pBean.appendCards;
                        break;
                    case 3:
                        cardBeans = pBean.chooseCards;
                        break;
                    case 4:
                        cardBeans = pBean.orderCards;
                        break;
                }
                foreach (Gizmos_CardBean cBean in cardBeans)
                {
                    if (cardTypes.Contains(cBean.skillType))
                    {
                        if (cBean.hasUse == false)
                        {
                            Transform skillTransFrom = transform_skills[i].GetChild(cardTypes.IndexOf(cBean.skillType));
                            Gizmos_SkillControl skillControl = skillTransFrom.GetComponent<Gizmos_SkillControl>();
                            skillControl.num++;
                            skillControl.numImage.sprite = numSprites[skillControl.num];
                        }
                    }
                    else
                    {
                        // A seventh distinct type shows the expand button. When expanded, the
                        // arrow points right and drawing continues into slot 6. When collapsed,
                        // the arrow points left and the break leaves this row's foreach, so the
                        // rest of that row is not drawn while the next row still runs.
                        if (cardTypes.Count == 6)
                        {
                            btn_skillBox.gameObject.SetActive(true);
                            if (skillBoxOpen)
                            {
                                btn_skillBox.transform.GetChild(0).GetComponent<Image>().sprite = btn_rightArrow;
                            }
                            else
                            {
                                btn_skillBox.transform.GetChild(0).GetComponent<Image>().sprite = btn_leftArrow;
                                break;
                            }
                        }
                        Transform skillTransFrom = transform_skills[i].GetChild(cardTypes.Count);
                        skillTransFrom.GetChild(1).gameObject.SetActive(true);
                        skillTransFrom.GetChild(1).GetComponent<Image>().sprite = cardSkillSprites[cBean.skillType];
                        Gizmos_SkillControl skillControl = skillTransFrom.GetComponent<Gizmos_SkillControl>();
                        skillControl.gameObject_num.SetActive(true);
                        if (cBean.hasUse)
                        {
                            skillControl.num = 0;
                            skillControl.numImage.sprite = numSprites[0];
                        }
                        else
                        {
                            skillControl.num = 1;
                            skillControl.numImage.sprite = numSprites[1];
                        }
                        cardTypes.Add(cBean.skillType);
                    }
                }
            }
        }

        if (showPlayerSillControl.gameObject.activeInHierarchy && seatNum == showPlayerSillControl.theSeatNum)
        {
            showPlayerSillControl.ShowPlayerSkills(this, seatNum);
        }
    }

    //技能盒开启和关闭(自己)
    public void Btn_SkillBox_Click()
    {
        // Opening moves the box's left edge 460 units further left, and closing moves it back by
        // the same amount. The old slots are then cleared and redrawn, because slot visibility
        // depends on skillBoxOpen.
        audioPlayer.playSound(sound_openView);
        skillBoxOpen = !skillBoxOpen;
        if (skillBoxOpen)
        {
            transform_skillBox.GetComponent<RectTransform>().offsetMin -= new Vector2(460, 0);
        }
        else
        {
            transform_skillBox.GetComponent<RectTransform>().offsetMin += new Vector2(460, 0);
        }
        CleanSkillBox();
        RefreshPlayerSkillBox(meSeat);
    }

    //清理遗留的技能展示信息
    private void CleanSkillBox()
    {
        // Hides slots 6 and up, plus every slot's icon (child 1) and counter, and hides the expand
        // button. Counter values are left alone because RefreshPlayerSkillBox sets them on each
        // type's first card.
        for (int i = 0; i < 5; i++)
        {
            int activeNum = transform_skills[i].childCount;
            for (int j = 0; j < activeNum; j++)
            {
                Transform skillTransFrom = transform_skills[i].GetChild(j);
                if (j > 5)
                {
                    skillTransFrom.gameObject.SetActive(false);
                }
                skillTransFrom.GetChild(1).gameObject.SetActive(false);
                Gizmos_SkillControl skillControl = skillTransFrom.GetComponent<Gizmos_SkillControl>();
                skillControl.gameObject_num.SetActive(false);
            }
        }
        btn_skillBox.gameObject.SetActive(false);
    }

    //判断是否能免支付兑换一张卡，有则执行兑换操作并发送服务器
    private bool JudgePlayerDerectBuildCard(Gizmos_CardBean theCard, Gizmos_PlayerBean thePlayer, int cardFrom, int chooseIndex, bool isSearch = false)
    {
        // Decides whether the card can be built without opening the pay view, and if so sends the
        // build at once. It sorts the player's exchange cards into two lists per colour (index =
        // colour − 1): cards that turn one colour into another plain colour, and cards that
        // produce colour 5 (the universal colour). It then picks the pay colour, tests the rules
        // below, applies discounts and sends action type 2. It returns true only when the message
        // was sent, and callers open the pay view on false.
        int payColorTmp = theCard.payColor;
        //取出玩家技能，判断颜色之间是否能直接转换（无视耗球数）,填充到两个列表中
        List<List<Gizmos_CardBean>> exchangeCardList_05norm = new List<List<Gizmos_CardBean>>() { new List<Gizmos_CardBean>(), new List<Gizmos_CardBean>(), new List<Gizmos_CardBean>(), new List<Gizmos_CardBean>() };
        List<List<Gizmos_CardBean>> exchangeList_all_norm = new List<List<Gizmos_CardBean>>() { new List<Gizmos_CardBean>(), new List<Gizmos_CardBean>(), new List<Gizmos_CardBean>(), new List<Gizmos_CardBean>() };
        foreach (Gizmos_CardBean cardTmp in thePlayer.exchangeCards)
        {
            Gizmos_ExchangeCardSkillBean exCardBean = cardTmp.exchangeCardSkillBean;
            foreach (Gizmos_ExchangeBallBean ballTmp in exCardBean.exchangeList)
            {
                // A card that exchanges from colour 5 counts as a universal source for all four
                // colours.
                if (ballTmp.fromColor == 5)
                {
                    exchangeList_all_norm[0].Add(cardTmp);
                    exchangeList_all_norm[1].Add(cardTmp);
                    exchangeList_all_norm[2].Add(cardTmp);
                    exchangeList_all_norm[3].Add(cardTmp);
                }
                else
                {
                    int fromIndex = ballTmp.fromColor - 1;
                    // Lists of cards that produce the universal colour are kept cheapest first. A
                    // toNum-2 card walks from the end, skipping mixed (fromColor 5) entries, and
                    // is inserted before the last non-mixed entry, or at index 0 if it reaches the
                    // front.
                    if (ballTmp.toColor == 5)//兑换通用卡
                    {
                        if (exchangeList_all_norm[fromIndex].Count == 0)
                        {
                            exchangeList_all_norm[fromIndex].Add(cardTmp);
                        }
                        else
                        {
                            if (ballTmp.toNum == 2)
                            {
                                for (int i = exchangeList_all_norm[fromIndex].Count - 1; i > -1; i--)
                                {
                                    Gizmos_CardBean cbTmp = exchangeList_all_norm[fromIndex][i];
                                    if (cbTmp.exchangeCardSkillBean.exchangeList[0].fromColor == 5 && i != 0)
                                    {
                                        continue;//混色兑换的花费耗球数始终要高于 从一种颜色兑换为同类颜色
                                    }
                                    else
                                    {
                                        exchangeList_all_norm[fromIndex].Insert(i, cardTmp);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Two-entry cards walk back the same way, also skipping toNum-2
                                // entries. Single-entry cards go straight to the front as the
                                // cheapest.
                                if (cardTmp.exchangeCardSkillBean.exchangeList.Count == 2)
                                {
                                    for (int i = exchangeList_all_norm[fromIndex].Count - 1; i > -1; i--)
                                    {
                                        Gizmos_CardBean cbTmp = exchangeList_all_norm[fromIndex][i];
                                        if ((cbTmp.exchangeCardSkillBean.exchangeList[0].toNum == 2 || cbTmp.exchangeCardSkillBean.exchangeList[0].fromColor == 5) && i != 0)
                                        {
                                            continue;//混色兑换的花费耗球数始终要高于 从一种颜色兑换为同类颜色 || 从一种颜色兑换为同类颜色高于通用卡支付通用色
                                        }
                                        else
                                        {
                                            exchangeList_all_norm[fromIndex].Insert(i, cardTmp);
                                            break;
                                        }
                                    }
                                }
                                else//兑换为通用卡的单一兑换最便宜
                                {
                                    exchangeList_all_norm[fromIndex].Insert(0, cardTmp);
                                }
                            }
                        }
                    }
                    else//只兑换单色
                    {
                        // For plain-colour exchanges, two-entry cards are appended and
                        // single-entry cards are put at the front.
                        if (cardTmp.exchangeCardSkillBean.exchangeList.Count == 2)
                        {
                            exchangeCardList_05norm[fromIndex].Add(cardTmp);
                        }
                        else
                        {
                            exchangeCardList_05norm[fromIndex].Insert(0, cardTmp);
                        }
                    }
                }
            }
        }

        //通用球不足时通过判定自己球最多的颜色计算
        if (payColorTmp == 5)
        {
            // Each colour's total is its own balls, plus its single-colour exchange cards, plus
            // the universal-producing cards of the other three colours.
            int blackTmp = thePlayer.black + exchangeCardList_05norm[0].Count + exchangeList_all_norm[1].Count + exchangeList_all_norm[2].Count + exchangeList_all_norm[3].Count;
            int blueTmp = thePlayer.blue + exchangeCardList_05norm[1].Count + exchangeList_all_norm[0].Count + exchangeList_all_norm[2].Count + exchangeList_all_norm[3].Count;
            int yellowTmp = thePlayer.yellow + exchangeCardList_05norm[2].Count + exchangeList_all_norm[0].Count + exchangeList_all_norm[1].Count + exchangeList_all_norm[3].Count;
            int redTmp = thePlayer.red + exchangeCardList_05norm[3].Count + exchangeList_all_norm[0].Count + exchangeList_all_norm[1].Count + exchangeList_all_norm[2].Count;
            payColorTmp = 1;
            // Ties go to the lower colour number: blue needs strictly more than black but only
            // equal to yellow and red, and red must beat all three. Example: black 2, blue 3,
            // yellow 3, red 1 gives blue (2).
            if (blueTmp > blackTmp && blueTmp >= yellowTmp && blueTmp >= redTmp)//优先顺序倒序判定颜色
            {
                payColorTmp = 2;
            }
            else if (yellowTmp > blackTmp && yellowTmp > blueTmp && yellowTmp >= redTmp)
            {
                payColorTmp = 3;
            }
            else if (redTmp > blackTmp && redTmp > blueTmp && redTmp > yellowTmp)
            {
                payColorTmp = 4;
            }
        }

        //可以直接兑换的条件：1.玩家耗球颜色没有单色兑换技能卡 && 玩家耗球颜色的库存 + 其他三个颜色的所拥有的通用卡技能卡数 > 三个其他颜色单色兑换卡数
        bool canPayDerect = true;

        if (exchangeCardList_05norm[payColorTmp - 1].Count > 0)//玩家耗球颜色存在单色兑换卡牌，不符合条件1
        {
            canPayDerect = false;
        }
        else
        {
            // Only the other three colours are tested. A single failing colour ends the loop.
            List<int> tmpList = new List<int> { 1, 2, 3, 4 };//移除玩家耗球颜色，只看其他颜色
            tmpList.Remove(payColorTmp);
            foreach (int num in tmpList)
            {
                switch (num)
                {
                    case 1:
                        // && binds tighter than ||. The test fails if the player holds this colour
                        // and has a universal-producing card from it, or if they have a
                        // single-colour card from it and more than two universal-producing cards
                        // from it.
                        if (thePlayer.black > 0 && exchangeList_all_norm[0].Count > 0 || exchangeCardList_05norm[0].Count > 0 && exchangeList_all_norm[0].Count > 2)
                        {//要兑换的颜色球的玩家的球库存数 > 0 且该玩家的通用兑换卡数 > 0 || 该玩家的单色兑换卡数 > 0 且该玩家的通用兑换卡数 > 2
                            canPayDerect = false;
                        }
                        break;
                    case 2:
                        if (thePlayer.blue > 0 && exchangeList_all_norm[1].Count > 0 || exchangeCardList_05norm[1].Count > 0 && exchangeList_all_norm[1].Count > 2)
                        {
                            canPayDerect = false;
                        }
                        break;
                    case 3:
                        if (thePlayer.yellow > 0 && exchangeList_all_norm[2].Count > 0 || exchangeCardList_05norm[2].Count > 0 && exchangeList_all_norm[2].Count > 2)
                        {
                            canPayDerect = false;
                        }
                        break;
                    case 4:
                        if (thePlayer.red > 0 && exchangeList_all_norm[3].Count > 0 || exchangeCardList_05norm[3].Count > 0 && exchangeList_all_norm[3].Count > 2)
                        {
                            canPayDerect = false;
                        }
                        break;
                }
                if (!canPayDerect)
                {
                    break;
                }
            }
        }

        //发送free购卡的数据
        if (canPayDerect)
        {
            //1级卡免费建设
            int payNum = theCard.payNum;
            // Discounts apply in this order: a free level-1 build, then the search, wanted-card
            // and level-2 reductions. Each reduction zeroes the price if it is larger than what
            // remains and otherwise subtracts. Example: price 3 with search 1 and wanted 1 gives
            // 3→2→1. A reduction equal to the price also ends at 0.
            if (theCard.level == 1 && thePlayer.enableFreeBuildCard1Num > 0)
            {
                payNum = 0;
            }
            //搜索卡-1的球
            if (payNum > 0 && isSearch == true)
            {
                if (thePlayer.enableBuildSearchCardMinus1BallNum > payNum)
                {
                    payNum = 0;
                }
                else
                {
                    payNum -= thePlayer.enableBuildSearchCardMinus1BallNum;
                }
            }
            //预约卡-1的球
            if (payNum > 0 && thePlayer.wantCards.Contains(theCard))
            {
                if (thePlayer.enableBuildOrderCardMinus1BallNum > payNum)
                {
                    payNum = 0;
                }
                else
                {
                    payNum -= thePlayer.enableBuildOrderCardMinus1BallNum;
                }
            }
            //发展级卡-1的球
            if (payNum > 0 && theCard.level == 2)
            {
                if (thePlayer.enableBuildCard2Minus1BallNum > payNum)
                {
                    payNum = 0;
                }
                else
                {
                    payNum -= thePlayer.enableBuildCard2Minus1BallNum;
                }
            }

            // The payment is payNum balls, all of the chosen colour. At 0 the list is empty.
            List<int> prePayBallTmp = new List<int>();
            for (int i = 0; i < payNum; i++)
            {
                prePayBallTmp.Add(payColorTmp);
            }
            Gizmos_PayBallActionBean payBallActionBean = new Gizmos_PayBallActionBean
            {
                payBalls = prePayBallTmp,
                useCardActions = new List<Gizmos_PayBallCardActionBean>() { }
            };
            Gizmos_PlayerActionBean pActionBean = new Gizmos_PlayerActionBean
            {
                playerId = NetManager.Instance().userData.userid,
                playerSeat = meSeat,
                actionType = 2,
                cardFrom = cardFrom,
                cardIndex = chooseIndex,
                payBalls = payBallActionBean
            };

            AlvaraBaseMessageBean messageBean = new AlvaraBaseMessageBean
            {
                code = 301,
                body = JsonMapper.ToJson(pActionBean)
            };
            SendMsg(JsonMapper.ToJson(messageBean));
            // A search build passes 7 and a normal build passes 2, matching the values the paid
            // search-build path uses.
            ChangeEnableActionNum(thePlayer, isSearch ? 7 : 2, theCard, null);
            ShowPlayerBuidACard(pActionBean, thePlayer);
        }

        return canPayDerect;
    }

    //展示搜索来源的牌堆并等待搜索玩家操作
    private void ShowSearchCards(int cardFrom)
    {
        // Offers up to searchMaxNum cards from the end of the pile's list, last card first.
        // Example: a pile of 4 with max 3 offers indices 3, 2 and 1. A smaller pile offers only
        // what it has.
        searchCardsControl.gameObject.SetActive(true);
        Gizmos_PlayerBean pBean = playerControls[meSeat].playerBean;
        List<GameObject> sCardObjs = new List<GameObject>();
        List<GameObject> cardsTmp = null;
        switch (cardFrom)
        {
            case 5:
                cardsTmp = cards1;
                break;
            case 6:
                cardsTmp = cards2;
                break;
            case 7:
                cardsTmp = cards3;
                break;
        }
        for (int i = 0; i < playerControls[meSeat].playerBean.searchMaxNum; i++)
        {
            if (cardsTmp.Count - 1 - i >= 0)
            {
                sCardObjs.Add(cardsTmp[cardsTmp.Count - 1 - i]);
            }
        }
        searchCardsControl.ShowCard(this, sCardObjs,
            (int chooseIndex) =>
            {//取一张牌
                // Taking a card sends action type 3 and applies it locally through
                // PlayerOrderCard.
                ChangeEnableActionNum(pBean, 6, null, null);
                string jsonTmp = JsonMapper.ToJson(new AlvaraBaseMessageBean()
                {
                    code = 301,
                    body = JsonMapper.ToJson(new Gizmos_PlayerActionBean
                    {
                        playerId = NetManager.Instance().userData.userid,
                        playerSeat = meSeat,
                        actionType = 3,
                        cardFrom = cardFrom,
                        cardIndex = chooseIndex
                    })
                });
                SendMsg(jsonTmp);
                PlayerOrderCard(meSeat, cardFrom, chooseIndex);
                return;
            },
            (int chooseIndex) =>
            {//花球取牌
                // Paying for a searched card first tries the direct build with isSearch true. Only
                // if that returns false does the pay view open. There, confirm sends action type 2
                // with the chosen balls, and cancel sends type 8, the same as leaving the view.
                Gizmos_CardBean theCardBean = GetTheCardBean(pBean, cardFrom, chooseIndex);
                if (JudgePlayerDerectBuildCard(theCardBean, pBean, cardFrom, chooseIndex, true))
                {
                    return;
                }
                payBallsControl.gameObject.SetActive(true);
                payBallsControl.ShowPayView(this, GetTheCardBean(pBean, cardFrom, chooseIndex), true, (Gizmos_PayBallActionBean obj) =>
                {
                    ChangeEnableActionNum(pBean, 7, GetTheCardBean(pBean, cardFrom, chooseIndex), null);
                    Gizmos_PlayerActionBean pActionBean = new Gizmos_PlayerActionBean
                    {
                        playerId = NetManager.Instance().userData.userid,
                        playerSeat = meSeat,
                        actionType = 2,
                        cardFrom = cardFrom,
                        cardIndex = chooseIndex,
                        payBalls = obj
                    };
                    AlvaraBaseMessageBean messageBean = new AlvaraBaseMessageBean
                    {
                        code = 301,
                        body = JsonMapper.ToJson(pActionBean)
                    };
                    SendMsg(JsonMapper.ToJson(messageBean));
                    ShowPlayerBuidACard(pActionBean, pBean);
                }, () =>
                {
                    string jsonTmp = JsonMapper.ToJson(new AlvaraBaseMessageBean()
                    {
                        code = 301,
                        body = JsonMapper.ToJson(new Gizmos_PlayerActionBean
                        {
                            playerId = NetManager.Instance().userData.userid,
                            playerSeat = meSeat,
                            actionType = 8
                        })
                    });
                    SendMsg(jsonTmp);
                    ChangeEnableActionNum(pBean, 8, null, null);
                    return;
                });
            },
            () =>
            {//离开视图
                // Leaving the search view sends action type 8 and updates the counter with the
                // same code.
                string jsonTmp = JsonMapper.ToJson(new AlvaraBaseMessageBean()
                {
                    code = 301,
                    body = JsonMapper.ToJson(new Gizmos_PlayerActionBean
                    {
                        playerId = NetManager.Instance().userData.userid,
                        playerSeat = meSeat,
                        actionType = 8
                    })
                });
                SendMsg(jsonTmp);
                ChangeEnableActionNum(pBean, 8, null, null);
                return;
            });
    }

    //销毁所有牌和球
    public override void ResetTheGame()
    {
        // Both side panels are closed before the objects they may show are destroyed. The show
        // rows can hold null slots, so only they need null checks before Destroy.
        showPlayerSillControl.CloseView();
        showCardsBoardControl.CloseView();

        foreach (GameObject obj in cards1)
        {
            Destroy(obj);
        }
        foreach (GameObject obj in cards2)
        {
            Destroy(obj);
        }
        foreach (GameObject obj in cards3)
        {
            Destroy(obj);
        }
        foreach (GameObject obj in cards1_show)
        {
            if (obj != null)
            {
                Destroy(obj);
            }
        }
        foreach (GameObject obj in cards2_show)
        {
            if (obj != null)
            {
                Destroy(obj);
            }
        }
        foreach (GameObject obj in cards3_show)
        {
            if (obj != null)
            {
                Destroy(obj);
            }
        }
        foreach (GameObject obj in showBalls)
        {
            Destroy(obj);
        }
        foreach (GameObject obj in wantedCards)
        {
            Destroy(obj);
        }
        cards1.Clear();
        cards2.Clear();
        cards3.Clear();
        // The rows are recreated with fixed sizes of 4, 3 and 2 empty slots.
        cards1_show = new List<GameObject>() { null, null, null, null };
        cards2_show = new List<GameObject>() { null, null, null };
        cards3_show = new List<GameObject>() { null, null };
        showBalls.Clear();
        boxBallsData = null;
        wantedCards.Clear();

        //玩家视图重置
        foreach (Gizmos_PlayerControl pControl in playerControls)
        {
            pControl.ResetPlayerControl();
        }
        // meSeat −1 means no local seat, so there is no own data panel to refresh.
        if (meSeat != -1)
        {
            RefreshPlayerData(meSeat);
        }

        isNeedPullBall = false;
        hasGameOver = false;

        buff_forbidOrder.SetActive(false);
        buff_forbidSearch.SetActive(false);
        buff_freeBuildCard1Num.SetActive(false);
        buff_buildCard2Minus1Ball.SetActive(false);
        buff_buildOrderCardMinus1Ball.SetActive(false);
        buff_buildSearchCardMinus1Ball.SetActive(false);
        flag_orderNum.SetActive(false);
        flag_chooseNum.SetActive(false);
        flag_searchNum.SetActive(false);

        // The 460-unit offset is reversed only if the box was expanded, so the rect always returns
        // to its collapsed size.
        if (skillBoxOpen == true)
        {
            skillBoxOpen = false;
            transform_skillBox.GetComponent<RectTransform>().offsetMin += new Vector2(460, 0);
        }
        CleanSkillBox();

        ResetMessagesHolder();
    }

    //重置当前玩家的当前回合的操作
    private void ResetNowPlayerAction()
    {
        // Undoes the current turn's choices: the ball return, the chosen balls, the seat's card
        // and action counters, and then its skill box. Nothing happens when turnSeat is −1.
        if (turnSeat != -1)
        {
            isNeedPullBall = false;
            pullBalls.Clear();
            playerControls[turnSeat].playerBean.ResetCards();
            playerControls[turnSeat].playerBean.ResetActionNum();
            RefreshPlayerSkillBox(turnSeat);
        }
    }

    //桌牌展示
    private void ShowCards(int cardFrom, List<Gizmos_CardBean> cardBeans, bool animated)
    {
        Sequence mySequence = DOTween.Sequence();
        for (int i = 0; i < cardBeans.Count; i++)
        {
            GameObject cardObjTmp = UnityEngine.Object.Instantiate(Prefab_DeskCard);
            Gizmos_CardControl cardControl = cardObjTmp.GetComponent<Gizmos_CardControl>();
            cardControl.callback_click = ClickTheCard;
            // The back sprite index is cardFrom − 5, so piles 5, 6 and 7 use backs 0, 1 and 2.
            cardControl.cardImage.sprite = cardBackSprites[cardFrom - 4 - 1];
            cardControl.cardFrom = cardFrom;
            cardControl.cardBean = cardBeans[i];

            Vector3 basePos = Vector3.zero;
            switch (cardFrom)
            {
                case 5:
                    basePos = transform_deskCard1.position;
                    cards1.Add(cardObjTmp);
                    break;
                case 6:
                    basePos = transform_deskCard2.position;
                    cards2.Add(cardObjTmp);
                    break;
                case 7:
                    basePos = transform_deskCard3.position;
                    cards3.Add(cardObjTmp);
                    break;
            }
            cardObjTmp.transform.SetParent(layer_activeShow, false);
            cardObjTmp.transform.position = basePos;

            // Cards are offset 3 units each for the first five, and all later cards sit at +12.
            // The last card is raised 6. Example: with 7 cards the x offsets are 0, 3, 6, 9, 12,
            // 12, 12.
            Vector3 cardPosTmp = cardObjTmp.transform.localPosition;
            if (i < 5)
            {
                cardPosTmp.x += i * 3;
            }
            else
            {
                cardPosTmp.x += 12;
            }
            if (i == cardBeans.Count - 1)
            {
                cardPosTmp.y += 6;
            }
            cardObjTmp.transform.localPosition = cardPosTmp;

            // Animated cards start hidden so that InvokeShowDeskCards can reveal them in turn.
            if (animated)
            {
                cardObjTmp.SetActive(false);
            }
            else
            {
                cardObjTmp.SetActive(true);
            }
        }
    }

    //牌堆延时展开调用函数
    private void InvokeShowDeskCards()
    {
        // Reveals one card from each pile per call and schedules itself again 0.01 s later until
        // cards1 runs out, then resets the index. The same index is read from cards2 and cards3,
        // so they need at least as many cards as cards1.
        audioPlayer.playSound(sound_initCards);
        cards1[invokeShowNum].SetActive(true);
        cards2[invokeShowNum].SetActive(true);
        cards3[invokeShowNum].SetActive(true);
        invokeShowNum++;
        if (invokeShowNum < cards1.Count)
        {
            Invoke("InvokeShowDeskCards", 0.01f);
        }
        else
        {
            invokeShowNum = 0;
        }
    }

    //单卡创建
    public GameObject CreateACard(Gizmos_CardBean cardBean)
    {
        // Colours 1–4 take a per-colour face chosen by level − 1, and colour 5 takes the
        // full-colour face plus star slot 8. A colour of 0 or less gets the start-card face and no
        // type icon. One star is lit per score point, and the price number appears only when
        // payNum is above 0.
        GameObject cardObjTmp = UnityEngine.Object.Instantiate(Prefab_Card);
        Gizmos_CardControl cardControl = cardObjTmp.GetComponent<Gizmos_CardControl>();
        cardControl.callback_click = ClickTheCard;//设置点击监听
        cardControl.cardBean = cardBean;//绑定数据
        if (cardBean.color > 0)
        {
            switch (cardBean.color)
            {
                case 1:
                    cardControl.cardImage.sprite = blackCardSprites[cardBean.level - 1];
                    break;
                case 2:
                    cardControl.cardImage.sprite = blueCardSprites[cardBean.level - 1];
                    break;
                case 3:
                    cardControl.cardImage.sprite = yellowCardSprites[cardBean.level - 1];
                    break;
                case 4:
                    cardControl.cardImage.sprite = redCardSprites[cardBean.level - 1];
                    break;
                case 5:
                    cardControl.cardImage.sprite = fullColorCardSprite;
                    cardControl.stars[8].SetActive(true);
                    break;
            }
            switch (cardBean.type)
            {
                case 1:
                    cardControl.typeImage.sprite = cardTypeSprites_append[cardBean.color - 1];
                    break;
                case 2:
                    cardControl.typeImage.sprite = cardTypeSprites_exchange[cardBean.color - 1];
                    break;
                case 3:
                    cardControl.typeImage.sprite = cardTypeSprites_order[cardBean.color - 1];
                    break;
                case 4:
                    cardControl.typeImage.sprite = cardTypeSprites_choose[cardBean.color - 1];
                    break;
                case 5:
                    cardControl.typeImage.sprite = cardTypeSprites_build[cardBean.color - 1];
                    break;
            }
        }
        else
        {
            cardControl.cardImage.sprite = startCardSprite;
        }
        cardControl.skillImage.sprite = cardSkillSprites[cardBean.skillType];
        for (int j = 0; j < cardBean.score; j++)//分数
        {
            cardControl.stars[j].SetActive(true);
        }
        if (cardBean.payNum > 0)//价格
        {

            cardControl.numImage.gameObject.SetActive(true);
            cardControl.numImage.sprite = numSprites[cardBean.payNum];
        }
        return cardObjTmp;
    }

    //创建球
    private GameObject CreateABall(int ball, bool clickAble)
    {
        // The sprite index is ball − 1. Balls made with clickAble false get no click callback, so
        // clicks on them are ignored.
        GameObject ballObj = UnityEngine.Object.Instantiate(Prefab_Ball);
        Gizmos_BallControl ballControl = ballObj.GetComponent<Gizmos_BallControl>();
        ballControl.ball = ball;
        if (clickAble)
        {
            ballControl.callback_click = ClickTheBall;
        }
        ballControl.ballImage.sprite = ballSprites[ball - 1];
        return ballObj;
    }

    //点击了球（选择沙盒中的球）
    void ClickTheBall(Gizmos_BallControl ball)
    {
        // Clicks are ignored during isBooming or outside action state 1. In the tutorial they are
        // accepted only at guide 0, step 3, which also hides that step.
        if (isBooming || playerActionState != 1)
        {
            return;
        }
        if (AlvaraBaseGameControl.mode == RunMode.Tutorial)
        {
            if (guideIndex == 0 && guideStep == 3)
            {
                HideGuideStep();
            }
            else
            {
                return;
            }
        }
        Gizmos_PlayerBean myselfPlayerBean = playerControls[meSeat].playerBean;
        // A pick needs enableChooseBallNum above 0. The ball's index in showBalls is sent and also
        // applied locally, and the local update runs before the message is sent.
        if (playerActionState == 1 && myselfPlayerBean.enableChooseBallNum > 0)
        {
            switch (ball.ball)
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
            ChangeEnableActionNum(myselfPlayerBean, 1, null, null);
            string jsonTmp = JsonMapper.ToJson(new AlvaraBaseMessageBean()
            {
                code = 301,
                body = JsonMapper.ToJson(new Gizmos_PlayerActionBean
                {
                    playerId = NetManager.Instance().userData.userid,
                    playerSeat = meSeat,
                    actionType = 1,
                    chooseBallIndex = showBalls.IndexOf(ball.gameObject)
                })
            });
            PlayerChooseBall(meSeat, showBalls.IndexOf(ball.gameObject));
            SendMsg(jsonTmp);
        }
    }
}
