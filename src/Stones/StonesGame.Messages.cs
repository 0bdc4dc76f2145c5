/*
 * Applies the game server's messages to the board and UI for a partial StonesGame. Each message is
 * a JSON envelope with a timestamp, a code and a body string. The switch on the code parses the
 * body in that case's own format. The cases share fields such as isReady, state, players, me,
 * index_turn, img_turn, firstSeat, the card and stone beans, and the timeNow/timeAll countdown.
 * DEALCARD or DATASYN must come first: until one of them sets isReady, turn and move messages are
 * completed with 0 and ignored. Moves are replayed as DOTween tweens and delayed Invoke calls, and
 * the message is completed through InvokeCompleteMessage with a delay.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Stones
{
    public partial class StonesGame : AlvaraGameControl
    {
        /// <summary>
        /// Applies one server message by its code. Handlers end by calling InvokeCompleteMessage
        /// with a delay value. The RecoverGame branches return without calling it.
        /// </summary>
        public override void ReceiveAMessage(string message)
        {
            // The envelope is read with Unity's JsonUtility, and so is DEALCARD's GameData. Most
            // other bodies go through LitJson's JsonMapper. rb.body is itself a string that each
            // case parses again: as JSON for most codes, and as a bare userid for the noble,
            // stone-return, fortress and award-round prompts.
            ReceiveMessageBean rb = JsonUtility.FromJson<ReceiveMessageBean>(message);
            // Messages older than the last one applied are dropped, but still completed with 0 so
            // processing moves on. Equal timestamps are accepted.
            if (rb.timestamp < timeStamp)
            {
                InvokeCompleteMessage(0);
                return;
            }
            // timeStamp only moves forward, so a later handler never sees older state.
            timeStamp = rb.timestamp;
            // Each case may change the shared fields that the cases after it read. For example,
            // index_turn set by a turn message is reused in the waiting toasts of the noble,
            // stone-return, fortress, award-round and extra-stone messages, which do not read a
            // seat themselves.
            switch (rb.code)
            {
                case ReceiveMessageType.MessageType_START:
                    // Later messages move state on to PlayerTurn, Wait, PullStones, PutFortress
                    // and ChooseExtStone. This case only marks the start.
                    state = GameState.Start;
                    ShowToast("游戏开始！");
                    // The 1 passed here is the delay before the next message is taken, which
                    // leaves the start toast on screen for that long.
                    InvokeCompleteMessage(1);
                    break;
                case ReceiveMessageType.MessageType_DEALCARD:
                    // isReady is set only here and in DATASYN. Until then, turn and move messages
                    // are completed with 0 and ignored.
                    isReady = true;
                    // GameData carries the three level decks, the bank chips and the noble list.
                    // Depending on the version, it also carries the east decks, cities or skills.
                    // Only the parts the current stoneVersion uses are read below.
                    GameData gameData = JsonUtility.FromJson<GameData>(rb.body);
                    // The deck fields keep the lists parsed from the body. initStoneCards, and the
                    // delayed init calls scheduled below, read these fields when they run, so the
                    // fields must be set before those calls.
                    cardBeans3 = gameData.cardList.levelThree;
                    cardBeans2 = gameData.cardList.levelTwo;
                    cardBeans1 = gameData.cardList.levelOne;
                    // needShowEastCard is set only for the EastDoorExpand version. Later handlers
                    // use it to pick the east stone arrows and the east card group.
                    if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.EastDoorExpand)
                    {
                        cardBeans3_east = gameData.cardList.levelThreeEast;
                        cardBeans2_east = gameData.cardList.levelTwoEast;
                        cardBeans1_east = gameData.cardList.levelOneEast;
                        needShowEastCard = true;
                    }
               
                    // A new StonesBean is built field by field from the dealt chips. initStones,
                    // run 1.5 s later by Invoke, reads stoneBeans as it stands at that time.
                    stoneBeans = new StonesBean()
                    {
                        white = gameData.chips.white,
                        blue = gameData.chips.blue,
                        green = gameData.chips.green,
                        red = gameData.chips.red,
                        brown = gameData.chips.brown,
                        gold = gameData.chips.gold
                    };
                    // An empty noble list shows no nobles. Invoke resolves the method by its
                    // string name, so renaming initShowNobles, initShowCitys or initShowSkills
                    // silently stops these calls.
                    if (gameData.nobleList.Count != 0)
                    {
                        nobleBeans = gameData.nobleList;
                        Invoke("initShowNobles", 2.2f);
                    }
                    // Cities are used only in CityExpand. Unlike the nobles above, there is no
                    // Count check here, so initShowCitys is scheduled whenever the version is
                    // CityExpand.
                    if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.CityExpand)
                    {
                        cityBeans = gameData.cityList;
                        Invoke("initShowCitys", 2.2f);
                    }
                    if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.TradeWayExpand)
                    {
                        // With an empty skill list, initShowSkills is not scheduled, but
                        // showPlayerSkillMark below still runs in TradeWayExpand.
                        if (gameData.skillList.Count != 0)
                        {
                            skillBeans = gameData.skillList;
                            Invoke("initShowSkills", 2.2f);
                        }
                        // showPlayerSkillMark runs at once, not through Invoke, so the skill marks
                        // appear before the skills themselves are dealt at 2.2 s.
                        showPlayerSkillMark();
                    }

                    // animated is true so the init calls below play their dealing animations.
                    // DATASYN sets it to false to rebuild the board instantly.
                    animated = true;
                    // sounds[0] plays once for the deal. The local player's turn and booking
                    // prompts below use sounds[1].
                    audioPlayer.playSound(audioPlayer.sounds[0]);
                    // Dealing is staggered. Cards are laid out now, stones and east cards at 1.5
                    // s, nobles, cities and skills at 2.2 s, and front cards at 2.5 s.
                    initStoneCards();
                    if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.EastDoorExpand)
                    {
                        // In EastDoorExpand the east cards are laid out at 1.5 s, at the same time
                        // as the stones.
                        Invoke("initEastCards", 1.5f);
                    }
                    Invoke("initStones", 1.5f);
                    // The front cards come last, so the shown rows are dealt on top of the already
                    // laid-out decks.
                    Invoke("initShowCards", 2.5f);
                    // InvokeCompleteMessage gets 3 here, the largest value in this method. The
                    // last dealing step above starts at 2.5 s.
                    InvokeCompleteMessage(3);
                    break;
                // The body is a PlayerBean naming the player whose turn starts. Both its userid
                // and its seatnum are used.
                case ReceiveMessageType.MessageType_PRO_PICKCARD://选择宝石卡
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0);
                        return;
                    }
                    // LitJson maps the body to PlayerBean. userid picks the panel to highlight and
                    // the local-player branch, and seatnum sets index_turn.
                    PlayerBean whoturn = LitJson.JsonMapper.ToObject<PlayerBean>(rb.body);
                    // The loop stops at the first panel whose bean.userid matches. With no match,
                    // no panel is raised or highlighted, but the seat-based code below still runs
                    // from seatnum.
                    foreach (GameObject p in players)
                    {
                        Player pss = p.GetComponent<Player>();
                        if (pss.bean.userid == whoturn.userid)
                        {
                            // Moving the panel to last sibling draws it on top of the other player
                            // panels under Unity UI ordering.
                            p.transform.SetAsLastSibling();
                            HighlightTurePlayer(p);
                            break;
                        }
                    }

                    // Both timers restart at the room timeout. timeAll keeps the full length for
                    // this turn, and timeNow holds what is left of it.
                    timeNow = GameRuleSetting.instance().room.timeout;
                    timeAll = GameRuleSetting.instance().room.timeout;
                    // players is indexed by seat number. The first child of a seat holds the Image
                    // stored in img_turn.
                    index_turn = whoturn.seatnum;
                    // players[index_turn] throws if seatnum is outside the players collection.
                    // Seats and panels share one numbering, so seat 0 is players[0].
                    GameObject grey = players[index_turn];
                    GameObject child2 = grey.transform.GetChild(0).gameObject;
                    img_turn = child2.GetComponent<Image>();

                    // firstSeat is recorded only on the first turn seen, with -1 meaning not yet
                    // set. DATASYN overwrites it from the server.
                    if (firstSeat == -1)
                    {
                        firstSeat = index_turn;
                    }
                   
                    // The local user is recognised by comparing userids with NetManager's
                    // userData, not by seat or by the me panel.
                    if (whoturn.userid == NetManager.Instance().userData.userid)
                    {
                        // state becomes PlayerTurn only in Online or History mode; other modes
                        // keep their state. hasPost is cleared so the coming choice can be posted.
                        if(GameRuleSetting.instance().mode== GameMode.Online|| GameRuleSetting.instance().mode == GameMode.History)
                        {
                            state = GameState.PlayerTurn;

                        }
                        me.GetComponent<Player>().actionBean.hasPost = false;
                        ShowToast("该你选了!");
                        // HandleCardHighlight(true) marks the cards for the local player's choice.
                        // The other branch passes false, so highlights from an earlier turn are
                        // cleared while someone else plays.
                        HandleCardHighlight(true);
                        audioPlayer.playSound(audioPlayer.sounds[1]);
                    }
                    else
                    {
                        // For another player's turn, state becomes Wait in every mode, unlike the
                        // local branch, which sets PlayerTurn only in Online or History.
                        state = GameState.Wait;
                        // Seats are shown 1-based, so index_turn 0 appears as player 1.
                        ShowToast("等待" + (index_turn + 1) + "号玩家选!");
                        HandleCardHighlight(false);
                    }
                    // The turn toast and highlight stay for the delay of 1 before the next message
                    // is processed.
                    InvokeCompleteMessage(1);
                    break;
                // The body is a ChooseResult describing a finished move. The move is replayed on
                // the mover's panel by its action code.
                case ReceiveMessageType.MessageType_POST_PICKCARD:
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0);
                        return;
                    }
                    // state is set to Wait before any replay starts. The next prompt message sets
                    // it again.
                    state = GameState.Wait;
                    ChooseResult cResult = LitJson.JsonMapper.ToObject<ChooseResult>(rb.body);

                    // userid decides whose panel the move is replayed on, and whether the
                    // local-user rules below apply.
                    int userid = cResult.userid;
                    // For the local user in Online mode, only results flagged isrobot are replayed
                    // here. A result the local user made themselves completes with 0 and returns
                    // without being animated.
                    if (userid == NetManager.Instance().userData.userid && GameRuleSetting.instance().mode == GameMode.Online)
                    {
                        // userActionBean is read only for hasPost in the robot branch below.
                        UserActionBean userActionBean = me.GetComponent<Player>().actionBean;
                        if (cResult.isrobot)
                        {
                            // A robot result arriving after the local user already posted an
                            // action (hasPost) sends a RecoverGame request. It returns without
                            // calling InvokeCompleteMessage. Otherwise CancelChoose drops the
                            // pending local selection, and the robot's move is animated below like
                            // any other player's.
                            if (userActionBean.hasPost)
                            {
                                me.GetComponent<Player>().actionBean.hasPost = false;
                                NetManager.Instance().RecoverGame();
                                return;

                            }
                            else
                            {
                                CancelChoose();
                            }
                        }
                        else
                        {
                            InvokeCompleteMessage(0f);
                            return;
                        }
                    }



                    // If no seat has this userid, thePlayer stays null and none of the move
                    // handling below runs.
                    GameObject thePlayer = null;
                    foreach (GameObject p in players)
                    {
                        Player pss = p.GetComponent<Player>();
                        if (pss.bean.userid == userid)
                        {
                            thePlayer = p;
                            HighlightTurePlayer(p);
                            break;
                        }
                    }
                    // The check uses Unity's implicit GameObject-to-bool conversion, so a panel
                    // that has been destroyed counts as not found, the same as null.
                    if (thePlayer)
                    {
                        // thatbean is the mover's UserActionBean. The reserve actions 3, 7 and 18
                        // set isWanted on it before their animations start.
                        UserActionBean thatbean = thePlayer.GetComponent<Player>().actionBean;

                        // The mover's panel is drawn above the other panels while its move plays.
                        thePlayer.transform.SetAsLastSibling();
                        // Action codes, as handled below: 1 takes a shown card, 2 and 13 take
                        // stones (main or east), 3 and 7 reserve a card (shown or from the deck),
                        // 4 takes a reserved card, 5, 15 and 17 claim a noble or city, 6 returns
                        // stones, 8 to 10 change fortresses, 11 is the award-round card, 14 an
                        // east card, and 18 reserves from the east deck.
                        switch (cResult.action)
                        {
                            // cardid is the index into showCards of the front card that was taken.
                            // The fortress block at the end of this case reads the same index.
                            case 1:
                                // OpenChooseBox may return null. When it returns a tween, the move
                                // plays after that tween completes. Otherwise it plays at once.
                                // Both branches do the same work.
                                Tweener hideOrange = OpenChooseBox(thePlayer);
                                // A non-null tween means the choose box animates first. The card
                                // move is chained to its onComplete, so the box opens before the
                                // card flies.
                                if (hideOrange != null)
                                {
                                    hideOrange.onComplete = () =>
                                   {
                                       // playerChooseCard returns the card's tween. The front rows
                                       // are reprinted only in its onComplete, after the card has
                                       // reached the player.
                                       Tweener tweenNum = playerChooseCard(thePlayer, cResult.cardid);
                                       tweenNum.onComplete = () =>
                                       {
                                           playerChoosed(thePlayer);
                                           printLevelOneFrontCardData();
                                           printLevelTwoFrontCardData();
                                           // shouldShowTop3 gates the level-three reprint in every
                                           // card case, main and east, so that row is refreshed
                                           // only when it is shown.
                                           if (shouldShowTop3)
                                               printLevelThreeFrontCardData();
                                       };
                                   };
                                }
                                else
                                {
                                    // This branch is the same chain as the one above, started at
                                    // once because there is no choose-box tween to wait for.
                                    Tweener tweenNum = playerChooseCard(thePlayer, cResult.cardid);
                                    tweenNum.onComplete = () =>
                                    {
                                        playerChoosed(thePlayer);
                                        printLevelOneFrontCardData();
                                        printLevelTwoFrontCardData();
                                        if (shouldShowTop3)
                                            printLevelThreeFrontCardData();
                                    };
                                }
                                // Only in HonourExPand does taking a card with fortresses add
                                // their count to the taker's fortressNum.
                                if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.HonourExPand)
                                {
                                    // The count is read from showCards at cardid when this line
                                    // runs. In the tween branch playerChooseCard has not run yet,
                                    // while in the other branch it has already been called.
                                    if (showCards[cResult.cardid].GetComponent<Card>().bean.fortresses.Count > 0)
                                    {
                                        thePlayer.GetComponent<Player>().bean.fortressNum += showCards[cResult.cardid].GetComponent<Card>().bean.fortresses.Count;
                                        ShowPlayerFortressNum(thePlayer);
                                    }
                                }
                                break;
                            // Stones are taken from the main bank. Each colour count comes from
                            // cResult, and each stone is one tween.
                            case 2:
                                Tweener orange1 = OpenChooseBox(thePlayer);
                                if (orange1 != null)
                                {
                                    orange1.onComplete = () =>
                                    {
                                        // The sequence is built inside the callback, so the stones
                                        // start flying only after the choose box has opened.
                                        Sequence theStoneSe1 = DOTween.Sequence();
                                        // Stone indices per colour are white 15, blue 16, green
                                        // 17, red 18, brown 19 and gold 20. Each taken stone is
                                        // appended, so the stones fly one after another. A count
                                        // of 0 appends nothing.
                                        for (int i = 0; i < cResult.white; i++)
                                        {
                                            // playerChooseStone returns a tween for one stone.
                                            // Append puts it after the previous one, in the order
                                            // white, blue, green, red, brown. For example, 2 white
                                            // and 1 red fly as white, white, red.
                                            theStoneSe1.Append(playerChooseStone(thePlayer, (int)Colours.White));
                                        }
                                        for (int i = 0; i < cResult.blue; i++)
                                        {
                                            theStoneSe1.Append(playerChooseStone(thePlayer, (int)Colours.Blue));
                                        }
                                        for (int i = 0; i < cResult.green; i++)
                                        {
                                            theStoneSe1.Append(playerChooseStone(thePlayer, (int)Colours.Green));
                                        }
                                        for (int i = 0; i < cResult.red; i++)
                                        {
                                            theStoneSe1.Append(playerChooseStone(thePlayer, (int)Colours.Red));
                                        }
                                        for (int i = 0; i < cResult.brown; i++)
                                        {
                                            theStoneSe1.Append(playerChooseStone(thePlayer, (int)Colours.Brown));
                                        }
                                        theStoneSe1.onComplete = () =>
                                        {
                                            playerChoosed(thePlayer);
                                            printCapacity();
                                            // printCapacity and printSecondStoneData run only
                                            // after the last stone of the sequence has landed.
                                            printSecondStoneData();
                                        };
                                    };
                                }
                                else
                                {
                                    // This is the same sequence built at once when OpenChooseBox
                                    // gave no tween.
                                    Sequence theStoneSe1 = DOTween.Sequence();
                                    for (int i = 0; i < cResult.white; i++)
                                    {
                                        theStoneSe1.Append(playerChooseStone(thePlayer, (int)Colours.White));
                                    }
                                    for (int i = 0; i < cResult.blue; i++)
                                    {
                                        theStoneSe1.Append(playerChooseStone(thePlayer, (int)Colours.Blue));
                                    }
                                    for (int i = 0; i < cResult.green; i++)
                                    {
                                        theStoneSe1.Append(playerChooseStone(thePlayer, (int)Colours.Green));
                                    }
                                    for (int i = 0; i < cResult.red; i++)
                                    {
                                        theStoneSe1.Append(playerChooseStone(thePlayer, (int)Colours.Red));
                                    }
                                    for (int i = 0; i < cResult.brown; i++)
                                    {
                                        theStoneSe1.Append(playerChooseStone(thePlayer, (int)Colours.Brown));
                                    }
                                    theStoneSe1.onComplete = () =>
                                    {
                                        playerChoosed(thePlayer);
                                        printCapacity();
                                        printSecondStoneData();
                                    };

                                }
                                break;
                            // Reserves a front card. cardid indexes showCards as in case 1. When
                            // cResult.gold is above 0, a gold stone also goes to the reserver.
                            case 3:
                                // isWanted is set at once, before the reserve animation runs.
                                thatbean.isWanted = true;
                                // The choose box is opened after isWanted is set, so isWanted is
                                // already true while the box animates.
                                Tweener orange3 = OpenChooseBox(thePlayer);
                                if (orange3 != null)
                                {
                                    orange3.onComplete = () =>
                                    {

                                        // Only the card tween's onComplete triggers the reprint.
                                        // The gold stone started next has no callback of its own.
                                        Tweener tweenOrder = playerChooseCard(thePlayer, cResult.cardid);
                                        // The gold stone tween is started on its own and runs
                                        // alongside the card tween, not in sequence. It is added
                                        // only when gold is above 0.
                                        if (cResult.gold > 0)
                                        {
                                            playerChooseStone(thePlayer, (int)Colours.Gold);
                                        }
                                        tweenOrder.onComplete = () =>
                                        {
                                            playerChoosed(thePlayer);
                                            printLevelOneFrontCardData();
                                            printLevelTwoFrontCardData();
                                            if (shouldShowTop3)
                                                printLevelThreeFrontCardData();
                                        };
                                    };
                                }
                                else
                                {
                                    // This is the same reserve started at once, without a
                                    // choose-box tween.
                                    Tweener tweenOrder = playerChooseCard(thePlayer, cResult.cardid);
                                    if (cResult.gold > 0)
                                    {
                                        playerChooseStone(thePlayer, (int)Colours.Gold);
                                    }
                                    tweenOrder.onComplete = () =>
                                    {
                                        playerChoosed(thePlayer);
                                        printLevelOneFrontCardData();
                                        printLevelTwoFrontCardData();
                                        if (shouldShowTop3)
                                            printLevelThreeFrontCardData();
                                    };
                                }
                                // Reserving a card that carries fortresses gives them to the
                                // reserver and takes them off the card.
                                if (showCards[cResult.cardid].GetComponent<Card>().bean.fortresses.Count > 0)
                                {
                                    // Unlike case 1, this block is not limited to HonourExPand. It
                                    // runs in every version whenever the reserved card carries
                                    // fortresses.
                                    thePlayer.GetComponent<Player>().bean.fortressNum += showCards[cResult.cardid].GetComponent<Card>().bean.fortresses.Count;
                                    PlayerRemoveFortress(thePlayer, cResult.cardid);
                                    ShowPlayerFortressNum(thePlayer);
                                }
                                break;
                            // Buys a card from the mover's reserved cards. The lookup differs for
                            // the local player and for others.
                            case 4:
                                Player thatplayer = thePlayer.GetComponent<Player>();
                                // pasteColor is only overwritten when ccolor is positive. A 0
                                // keeps the previous value.
                                if (cResult.ccolor > 0)
                                {
                                    thatplayer.actionBean.pasteColor = cResult.ccolor;
                                }
                                Tweener order2 = OpenChooseBox(thePlayer);
                                if (order2 != null)
                                {
                                    order2.onComplete = () =>
                                   {
                                       // tweenOrder2 is assigned in both branches below before its
                                       // onComplete is set.
                                       Tweener tweenOrder2 = null;
                                       // The local player's reserved cards live in cards_order,
                                       // indexed by cardid.
                                       if (thePlayer == me)
                                       {
                                           // The local player's card is passed as the card object
                                           // from cards_order. Other players' cards are passed as
                                           // a CardBean found in their wanteds list.
                                           tweenOrder2 = ChooseOrderCard(thePlayer, cards_order[cResult.cardid]);
                                       }
                                       else
                                       {
                                           // cardBean2 stays null unless the index or the id
                                           // search below finds a card.
                                           CardBean cardBean2 = null;
                                           // For other players, cardid indexes their wanteds list.
                                           // The value 100 means find the card by cResult.id
                                           // instead. If several match, the last one wins, and if
                                           // none match cardBean2 stays null.
                                           if (cResult.cardid != 100)
                                           {
                                               // wanteds[cResult.cardid] throws when cardid is past
                                               // the end of the mover's wanteds list.
                                               cardBean2 = thatplayer.bean.wanteds[cResult.cardid];
                                           }
                                           else
                                           {
                                               foreach (CardBean oppc in thatplayer.bean.wanteds)
                                               {
                                                   if (oppc.id == cResult.id)
                                                   {
                                                       cardBean2 = oppc;
                                                   }
                                               }
                                           }
                                           tweenOrder2 = otherPlayerChooseOrder(thePlayer, cardBean2);
                                       }
                                       tweenOrder2.onComplete = () =>
                                       {
                                           playerChoosed(thePlayer);
                                           printLevelOneFrontCardData();
                                           printLevelTwoFrontCardData();
                                           if (shouldShowTop3)
                                               printLevelThreeFrontCardData();
                                           // After a reserved card is bought, the card highlight
                                           // is switched off, as well as the rows being reprinted.
                                           HandleCardHighlight(false);
                                       };
                                   };
                                }
                                else
                                {
                                    // This is the same purchase started at once, without a
                                    // choose-box tween.
                                    Tweener tweenOrder2 = null;

                                    if (thePlayer == me)
                                    {
                                        tweenOrder2 = ChooseOrderCard(thePlayer, cards_order[cResult.cardid]);
                                    }
                                    else
                                    {
                                        CardBean cardBean2 = null;
                                        if (cResult.cardid != 100)
                                        {
                                            cardBean2 = thatplayer.bean.wanteds[cResult.cardid];
                                        }
                                        else
                                        {
                                            foreach (CardBean oppc in thatplayer.bean.wanteds)
                                            {
                                                if (oppc.id == cResult.id)
                                                {
                                                    cardBean2 = oppc;
                                                }
                                            }
                                        }
                                        tweenOrder2 = otherPlayerChooseOrder(thePlayer, cardBean2);
                                    }
                                    tweenOrder2.onComplete = () =>
                                    {
                                        playerChoosed(thePlayer);
                                        printLevelOneFrontCardData();
                                        printLevelTwoFrontCardData();
                                        if (shouldShowTop3)
                                            printLevelThreeFrontCardData();
                                        HandleCardHighlight(false);
                                    };
                                }
                                // A reserved card's fortresses went to the reserver when it was
                                // reserved (case 3), so buying it adds none.
                                break;
                            // CardsActionType.Noble is 5. The claimed noble or city is found by
                            // cardid in showNobles or showCitys.
                            case (int)CardsActionType.Noble:
                                // CityExpand claims a city, other versions a noble. An open local
                                // chooser is closed first so it does not stay on screen after the
                                // claim.
                                if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.CityExpand)
                                {
                                    if (thePlayer == me && citys_choose != null)
                                    {
                                        FinishChooseCity();
                                    }
                                    // The final argument false is passed in every claim call of
                                    // this method, in DATASYN-free replays alike.
                                    ReceiveCity(thePlayer, showCitys[cResult.cardid], false);
                                }
                                else
                                {
                                    if (thePlayer == me && nobles_choose != null)
                                    {
                                        FinishChooseNoble();
                                    }
                                    ReceiveNoble(thePlayer, showNobles[cResult.cardid], false);
                                }
                                // The completion is called right after the claim call, not from a
                                // tween callback as in the card cases.
                                InvokeCompleteMessage(1f);
                                break;
                            // Returns surplus stones. Each PayStone call moves one stone of the
                            // given colour back, in the order white, blue, green, red, brown,
                            // gold.
                            case 6:
                                // One PayStone call per returned stone, using the same colour
                                // indices as taking stones, with gold at 20.
                                for (int i = 0; i < cResult.white; i++)
                                {
                                    // For example, a result of white 1 and gold 2 makes three
                                    // calls: one with 15 and two with 20.
                                    PayStone(thePlayer, (int)Colours.White);
                                }
                                for (int i = 0; i < cResult.blue; i++)
                                {
                                    PayStone(thePlayer, (int)Colours.Blue);
                                }
                                for (int i = 0; i < cResult.green; i++)
                                {
                                    PayStone(thePlayer, (int)Colours.Green);
                                }
                                for (int i = 0; i < cResult.red; i++)
                                {
                                    PayStone(thePlayer, (int)Colours.Red);
                                }
                                for (int i = 0; i < cResult.brown; i++)
                                {
                                    PayStone(thePlayer, (int)Colours.Brown);
                                }
                                for (int i = 0; i < cResult.gold; i++)
                                {
                                    // Gold is the only colour returned here that cannot be taken
                                    // in case 2 or 13.
                                    PayStone(thePlayer, (int)Colours.Gold);
                                }

                                // The completion is scheduled before the arrow is shown again.
                                // Both happen during this same call.
                                InvokeCompleteMessage(1f);
                                // The return arrow is shown again for the local player after each
                                // return.
                                if (thePlayer == me)
                                {
                                    if (needShowEastCard)
                                    {
                                        showBackStoneArrowEast();
                                    }
                                    else
                                    {
                                        showBackStoneArrow();
                                    }
                                }
                                break;
                            // Reserves from a deck. cardid goes to PlayerOrderInCards, which
                            // returns a Sequence. No showCards fortress block follows, unlike case
                            // 3.
                            case 7:
                                thatbean.isWanted = true;
                                Tweener order3 = OpenChooseBox(thePlayer);
                                if (order3 != null)
                                {
                                    order3.onComplete = () =>
                                    {
                                        // As in case 3, the gold stone runs alongside, and only
                                        // the Sequence's onComplete reprints the rows.
                                        Sequence tweenOrder3 = PlayerOrderInCards(thePlayer, cResult.cardid);
                                        if (cResult.gold > 0)
                                        {
                                            playerChooseStone(thePlayer, (int)Colours.Gold);
                                        }
                                        tweenOrder3.onComplete = () =>
                                       {
                                           playerChoosed(thePlayer);
                                           printLevelOneFrontCardData();
                                           printLevelTwoFrontCardData();
                                           if (shouldShowTop3)
                                               printLevelThreeFrontCardData();
                                       };
                                    };
                                }
                                else
                                {
                                    // This is the same deck reservation started at once, without a
                                    // choose-box tween.
                                    Sequence tweenOrder3 = PlayerOrderInCards(thePlayer, cResult.cardid);
                                    if (cResult.gold > 0)
                                    {
                                        playerChooseStone(thePlayer, (int)Colours.Gold);
                                    }
                                    tweenOrder3.onComplete = () =>
                                    {
                                        playerChoosed(thePlayer);
                                        printLevelOneFrontCardData();
                                        printLevelTwoFrontCardData();
                                        if (shouldShowTop3)
                                            printLevelThreeFrontCardData();
                                    };
                                }
                                break;
                            // Puts one of the mover's fortresses on the card at cardid in
                            // showCards. The mover's fortressNum goes down by one.
                            case 8:
                                // Each fortress action hides the fortress chooser before applying
                                // the server's result.
                                view_chooseFortress.SetActive(false);
                                // playerPutFortress runs before the count changes, so
                                // ShowPlayerFortressNum shows the lowered count afterwards.
                                playerPutFortress(thePlayer, cResult.cardid);
                                thePlayer.GetComponent<Player>().bean.fortressNum--;
                                ShowPlayerFortressNum(thePlayer);
                                InvokeCompleteMessage(0f);
                                break;
                            // Moves a fortress from removefortressid to cardid. The mover's
                            // fortressNum is not changed, because one is taken up and one is put
                            // down.
                            case 9:
                                view_chooseFortress.SetActive(false);
                                // The old fortress is removed before the new one is placed.
                                PlayerRemoveFortress(thePlayer, cResult.removefortressid);
                                // ShowPlayerFortressNum is still called, although the count is the
                                // same as before.
                                playerPutFortress(thePlayer, cResult.cardid);
                                ShowPlayerFortressNum(thePlayer);
                                InvokeCompleteMessage(0f);
                                break;
                            // Removes a fortress from the card at removefortressid. The previous
                            // owner's count goes up, and the mover's count is left as it is.
                            case 10:
                                view_chooseFortress.SetActive(false);
                                // preOwnerObj is found by userid among the fortress owners listed
                                // on that card, before the removal changes the list.
                                GameObject preOwnerObj = null;
                                // The previous owner is the first player whose userid is in that
                                // card's fortress list. The lookup runs before
                                // PlayerRemoveFortress, and the owner gets one fortress back.
                                foreach (GameObject p in players)
                                {
                                    Player pli = p.GetComponent<Player>();
                                    if (showCards[cResult.removefortressid].GetComponent<Card>().bean.fortresses.Contains(pli.bean.userid))
                                    {
                                        preOwnerObj = p;
                                        break;
                                    }
                                }
                                // PlayerRemoveFortress gets the mover as its player argument,
                                // while the fortress returns to preOwnerObj.
                                PlayerRemoveFortress(thePlayer, cResult.removefortressid);
                                preOwnerObj.GetComponent<Player>().bean.fortressNum++;
                                ShowPlayerFortressNum(preOwnerObj);
                                InvokeCompleteMessage(0f);
                                break;
                            // The award-round card. cardid indexes showCards as in case 1. This
                            // case, not the turn prompt, clears isAwardRound when a card is taken.
                            case 11:
                                // A cardid of -1 means the award round was declined.
                                if (cResult.cardid == -1)
                                {
                                    // A decline only shows the toast. isAwardRound and the
                                    // completion are left to other messages.
                                    ShowToast("放弃奖励回合");
                                }
                                else
                                {
                                    // The tween is named tweenOrder but is the choose-box tween,
                                    // as in the other cases.
                                    Tweener tweenOrder = OpenChooseBox(thePlayer);
                                    if (tweenOrder != null)
                                    {
                                        tweenOrder.onComplete = () =>
                                        {
                                            Tweener tweenBuy = playerChooseCard(thePlayer, cResult.cardid);
                                            tweenBuy.onComplete = () =>
                                            {
                                                printLevelOneFrontCardData();
                                                printLevelTwoFrontCardData();
                                                if (shouldShowTop3)
                                                { printLevelThreeFrontCardData(); }
                                                // isAwardRound is cleared, and the message
                                                // completed, only once the card animation has
                                                // finished.
                                                isAwardRound = false;
                                                InvokeCompleteMessage(0f);
                                            };
                                        };
                                    }
                                    else
                                    {
                                        Tweener tweenBuy = playerChooseCard(thePlayer, cResult.cardid);
                                        tweenBuy.onComplete = () =>
                                        {
                                            printLevelOneFrontCardData();
                                            printLevelTwoFrontCardData();
                                            if (shouldShowTop3)
                                            { printLevelThreeFrontCardData(); }
                                            isAwardRound = false;
                                            InvokeCompleteMessage(0f);
                                        };
                                    }
                                    // As in case 1, the card's fortresses are added to the mover's
                                    // count, here in every version, and they are not removed from
                                    // the card as they are in case 3.
                                    if (showCards[cResult.cardid].GetComponent<Card>().bean.fortresses.Count > 0)
                                    {
                                        thePlayer.GetComponent<Player>().bean.fortressNum += showCards[cResult.cardid].GetComponent<Card>().bean.fortresses.Count;
                                        ShowPlayerFortressNum(thePlayer);
                                    }
                                }
                               
                                break;
                            // Takes stones from the east bank with the same per-colour Append
                            // order as case 2. Afterwards the east bank's display is refreshed in
                            // place of the main one.
                            case 13:
                                Tweener order12 = OpenChooseBox(thePlayer);
                                if (order12 != null)
                                {
                                    order12.onComplete = () =>
                                        {
                                            // The sequence is built inside the callback, so the
                                            // stones start only after the choose box has opened.
                                            Sequence theStoneSe1 = DOTween.Sequence();
                                            for (int i = 0; i < cResult.white; i++)
                                            {
                                                theStoneSe1.Append(playerChooseStone(thePlayer, (int)Colours.White));
                                            }
                                            for (int i = 0; i < cResult.blue; i++)
                                            {
                                                theStoneSe1.Append(playerChooseStone(thePlayer, (int)Colours.Blue));
                                            }
                                            for (int i = 0; i < cResult.green; i++)
                                            {
                                                theStoneSe1.Append(playerChooseStone(thePlayer, (int)Colours.Green));
                                            }
                                            for (int i = 0; i < cResult.red; i++)
                                            {
                                                theStoneSe1.Append(playerChooseStone(thePlayer, (int)Colours.Red));
                                            }
                                            for (int i = 0; i < cResult.brown; i++)
                                            {
                                                theStoneSe1.Append(playerChooseStone(thePlayer, (int)Colours.Brown));
                                            }
                                            theStoneSe1.onComplete = () =>
                                            {
                                                playerChoosed(thePlayer);
                                                // printEastCapacity and printSecondEastStoneData are
                                                // the east counterparts of the refresh in case 2.
                                                printEastCapacity();
                                                printSecondEastStoneData();
                                            };
                                        };

                                }
                                else
                                {
                                    // This is the same east-stone sequence started at once. Its
                                    // onComplete calls printEastCapacity only.
                                    Sequence theStoneSe1 = DOTween.Sequence();
                                    for (int i = 0; i < cResult.white; i++)
                                    {
                                        theStoneSe1.Append(playerChooseStone(thePlayer, (int)Colours.White));
                                    }
                                    for (int i = 0; i < cResult.blue; i++)
                                    {
                                        theStoneSe1.Append(playerChooseStone(thePlayer, (int)Colours.Blue));
                                    }
                                    for (int i = 0; i < cResult.green; i++)
                                    {
                                        theStoneSe1.Append(playerChooseStone(thePlayer, (int)Colours.Green));
                                    }
                                    for (int i = 0; i < cResult.red; i++)
                                    {
                                        theStoneSe1.Append(playerChooseStone(thePlayer, (int)Colours.Red));
                                    }
                                    for (int i = 0; i < cResult.brown; i++)
                                    {
                                        theStoneSe1.Append(playerChooseStone(thePlayer, (int)Colours.Brown));
                                    }
                                    theStoneSe1.onComplete = () =>
                                    {
                                        playerChoosed(thePlayer);
                                        printEastCapacity();
                                    };
                                }
                                break;
                            // Takes an east card. Once its tween completes, the east front rows
                            // are reprinted in place of the main ones.
                            case 14:
                                Player eastPlayer = thePlayer.GetComponent<Player>();
                                // In the east card action, pasteColor is always overwritten, even
                                // with 0.
                                eastPlayer.actionBean.pasteColor = cResult.ccolor;
                                // The choose-box tween, when present, runs before the east card
                                // moves.
                                Tweener theObjS1 = OpenChooseBox(thePlayer);
                                if (theObjS1 != null)
                                {
                                    theObjS1.onComplete = () =>
                                    {
                                        // playerChooseEastCard returns the card's tween, and the
                                        // east rows are reprinted in its onComplete.
                                        Tweener tweenOrder3 = playerChooseEastCard(thePlayer, cResult.cardid);
                                        tweenOrder3.onComplete = () =>
                                        {
                                            playerChoosed(thePlayer);
                                            printLevelOneEastFrontCardData();
                                            printLevelTwoEastFrontCardData();
                                            if (shouldShowTop3)
                                                printLevelThreeEastFrontCardData();
                                        };
                                    };
                                }
                                else
                                {
                                    Tweener tweenOrder3 = playerChooseCard(thePlayer, cResult.cardid);
                                    tweenOrder3.onComplete = () =>
                                    {
                                        playerChoosed(thePlayer);
                                        printLevelOneEastFrontCardData();
                                        printLevelTwoEastFrontCardData();
                                        if (shouldShowTop3)
                                            printLevelThreeEastFrontCardData();
                                    };
                                }
                                  break;                          
                                // CardsActionType.ReserveNoble is 15. It books the noble at cardid
                                // in showNobles for the mover through ReceiveOrderNoble, after
                                // closing an open local chooser.
                                case (int)CardsActionType.ReserveNoble:
                                    if (thePlayer == me && nobles_choose != null)
                                    {
                                        FinishChooseNoble();
                                    }
                                    // Booking uses showNobles in every version. There is no city
                                    // branch here as there is in case 5.
                                    ReceiveOrderNoble(thePlayer, showNobles[cResult.cardid]);

                                    InvokeCompleteMessage(0f);
                                    break;

                                
                                // CardsActionType.Gift is 17. It gives the mover a noble booked
                                // earlier, with the same ReceiveNoble call as an ordinary claim.
                                case (int)CardsActionType.Gift:
                                    if (thePlayer == me && nobles_choose != null)
                                    {
                                        FinishChooseNoble();
                                    }
                                    // The noble is looked up by cardid in showNobles, so the
                                    // booked noble is expected to still be in its shown slot.
                                    ReceiveNoble(thePlayer, showNobles[cResult.cardid], false);

                                    InvokeCompleteMessage(0f);
                                    break;
                                // Reserves from the east deck. This is the east counterpart of
                                // case 7, with PlayerOrderInEastCards and the east row reprint.
                                case 18:
                                    thatbean.isWanted = true;
                                    Tweener order4 = OpenChooseBox(thePlayer);
                                    if (order4 != null)
                                    {
                                        order4.onComplete = () =>
                                        {

                                            // The gold stone again runs alongside, and only the
                                            // east Sequence triggers the reprint.
                                            Sequence tweenOrder3 = PlayerOrderInEastCards(thePlayer, cResult.cardid);
                                            if (cResult.gold > 0)
                                            {
                                                playerChooseStone(thePlayer, (int)Colours.Gold);
                                            }
                                            tweenOrder3.onComplete = () =>
                                            {
                                                playerChoosed(thePlayer);
                                                printLevelOneEastFrontCardData();
                                                printLevelTwoEastFrontCardData();
                                                if (shouldShowTop3)
                                                    printLevelThreeEastFrontCardData();
                                            };
                                        };
                                    }
                                    else
                                    {
                                        Sequence tweenOrder3 = PlayerOrderInEastCards(thePlayer, cResult.cardid);
                                        if (cResult.gold > 0)
                                        {
                                            playerChooseStone(thePlayer, (int)Colours.Gold);
                                        }
                                        tweenOrder3.onComplete = () =>
                                        {
                                            playerChoosed(thePlayer);
                                            printLevelOneEastFrontCardData();
                                            printLevelTwoEastFrontCardData();
                                            if (shouldShowTop3)
                                                printLevelThreeEastFrontCardData();
                                        };
                                    }
                                    break;
                            }

                    }
                    // Action codes not listed in the inner switch do nothing, and this case then
                    // ends with no further step.
                    break;
                // The body here is a bare userid string. int.Parse throws if it is not a number.
                case ReceiveMessageType.MessageType_PRO_PICKNOBEL://选择成就卡
                    // As with every prompt, the message is skipped until DEALCARD or DATASYN has
                    // set isReady.
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0);
                        return;
                    }
                    // If no panel matches, whoNoble stays null, which is not me, so the waiting
                    // toast is shown.
                    GameObject whoNoble = null;
                    foreach (GameObject p in players)
                    {
                        Player pss = p.GetComponent<Player>();
                        // int.Parse runs again for every panel checked, each time on the same
                        // body.
                        if (pss.bean.userid == int.Parse(rb.body))
                        {
                            whoNoble = p;
                            HighlightTurePlayer(p);
                            break;
                        }
                    }

                    // The chooser opens only for the local player. Other players' choices arrive
                    // later as action 5 of POST_PICKCARD.
                    if (whoNoble == me)
                    {
                        me.GetComponent<Player>().actionBean.hasPost = false;
                        if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.CityExpand)
                        {
                            // The chooser gets only the cities or nobles that PlayerMatchedCitys
                            // or PlayerMatchedNobles return for this player.
                            ChooseCity(PlayerMatchedCitys(whoNoble));
                        }
                        else
                        {
                            ChooseNoble(PlayerMatchedNobles(whoNoble));
                        }
                    }
                    else
                    {
                        // The seat number in this toast comes from index_turn as last set by a
                        // turn message, not from this body.
                        ShowToast("等待" + (index_turn + 1) + "号玩家选择一张成就卡");
                    }
                    // Unlike the turn message, this prompt does not change state and does not set
                    // index_turn or img_turn.
                    InvokeCompleteMessage(1);
                    // The countdown is reset from the room timeout after completion is scheduled.
                    timeNow = GameRuleSetting.instance().room.timeout;
                    timeAll = GameRuleSetting.instance().room.timeout;

                    break;
                // The body is the bare userid of the player who holds too many stones.
                case ReceiveMessageType.MessageType_PRO_PUllSTONE://多余的宝石
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0);
                        return;
                    }
                    // who stays null if no panel's userid matches, and then the waiting toast is
                    // shown.
                    GameObject who = null;
                    foreach (GameObject p in players)
                    {
                        Player pss = p.GetComponent<Player>();
                        if (pss.bean.userid == int.Parse(rb.body))
                        {
                            who = p;
                            HighlightTurePlayer(p);
                            break;
                        }
                    }

                    // The returns themselves arrive later as action 6 of POST_PICKCARD, which also
                    // shows the arrow again.
                    if (who == me)
                    {
                        // The PullStones state and the arrows are set only in Online mode. Other
                        // modes only get the highlight.
                        if (GameRuleSetting.instance().mode == GameMode.Online)
                        {
                            me.GetComponent<Player>().actionBean.hasPost = false;
                            state = GameState.PullStones;
                            ShowToast("请退还多余的宝石");
                            if(needShowEastCard)
                            {
                                showBackStoneArrowEast();
                            }
                            else
                            {
                                showBackStoneArrow();
                            }
                        }
                    }
                    else
                    {
                        // The seat in this toast is index_turn from the last turn message, as in
                        // the noble prompt.
                        ShowToast("等待" + (index_turn + 1) + "号玩家退还多余的宝石");
                    }
                    // The countdown below is reset after the completion is scheduled, within the
                    // same call.
                    InvokeCompleteMessage(1);

                    timeNow = GameRuleSetting.instance().room.timeout;
                    timeAll = GameRuleSetting.instance().room.timeout;

                    break;
                // Ends the game with the server's result. This case schedules no completion of its
                // own.
                case ReceiveMessageType.MessageType_GAMEOVER:

                    // Zeroing both timers stops the turn countdown.
                    timeNow = 0f;
                    timeAll = 0f;
                    // GameOverData is parsed with LitJson and passed straight to GameOver.
                    GameOverData dataOver = LitJson.JsonMapper.ToObject<GameOverData>(rb.body);
                    GameOver(dataOver);

                    break;
                // A full state resync, for example after reconnecting. The board is rebuilt from
                // the server snapshot without animation.
                case ReceiveMessageType.MessageType_DATASYN:
                    // isReady is set before the snapshot is checked, so it is already true even
                    // when the no-game branch below leaves the room.
                    isReady = true;
                    SynData synData = LitJson.JsonMapper.ToObject<SynData>(rb.body);
                 
                    // msg is an optional server text, shown before anything is rebuilt.
                    if (synData.msg != null)
                    {
                        ShowToast(synData.msg);
                    }
                    // All three of nobleList, chips and frontCard being null is taken to mean
                    // there is no game to resume. The client leaves the room, loads the Login
                    // scene and returns without completing the message.
                    if (synData.game.nobleList == null && synData.game.chips == null && synData.game.frontCard == null)
                    {
                        NetManager.Instance().RequestLeaveRoom();
                        SceneManager.LoadScene("Login");
                        return;
                    }
                    // Nobles and cities are rebuilt with direct calls, not Invoke, so they appear
                    // at once, with no dealing delay.
                    if (synData.game.nobleList != null)
                    {
                        nobleBeans = synData.game.nobleList;
                        initShowNobles();
                    }
                    // Unlike DEALCARD, this also requires cityList to be non-null before showing
                    // cities.
                    if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.CityExpand && synData.game.cityList != null)
                    {
                        cityBeans = synData.game.cityList;
                        initShowCitys();
                    }
                    // The server's firstseat replaces any value recorded by earlier turn messages.
                    firstSeat = synData.firstseat;
                    // Each player's panel is found by seatnum, so the snapshot's seats must match
                    // the players collection.
                    foreach (PlayerData pdta in synData.players)
                    {
                        // Each player's data goes to the panel at its seatnum. The highlight goes
                        // to the player whose turn it is in the snapshot.
                        GameObject thatp = players[pdta.seatnum];
                        if (pdta.userid == synData.player.userid)
                        {
                            HighlightTurePlayer(thatp);
                        }
                        // SynPlayerData fills the panel's bean, including the score read by the
                        // final-round check further down.
                        SynPlayerData(thatp, pdta);
                    }

                    // The deck fields are replaced before initStoneCards and initStones run below.
                    cardBeans3 = synData.game.cardList.levelThree;
                    cardBeans2 = synData.game.cardList.levelTwo;
                    cardBeans1 = synData.game.cardList.levelOne;
                
                // Neither this case nor DEALCARD sets needShowEastCard back to false, so once set
                // it stays set for later syncs.
                if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.EastDoorExpand)
                {
                    cardBeans1_east = synData.game.cardList.levelOneEast;
                    cardBeans2_east = synData.game.cardList.levelTwoEast;
                    cardBeans3_east = synData.game.cardList.levelThreeEast;
                    needShowEastCard = true;
                }
                // Only one card group is active. The east group replaces the main one when
                // needShowEastCard is set.
                if (needShowEastCard)
                {
                    // Exactly one of cardGroup and cardGroup_east is left active after this step.
                    cardGroup_east.SetActive(true);
                    cardGroup.SetActive(false);
                }
                else
                {
                    cardGroup.SetActive(true);
                    cardGroup_east.SetActive(false);
                }
                // The bank counts are copied from the snapshot before initStones and showStonesNum
                // read them.
                stoneBeans = new StonesBean()
                    {
                        white = synData.game.chips.white,
                        blue = synData.game.chips.blue,
                        green = synData.game.chips.green,
                        red = synData.game.chips.red,
                        brown = synData.game.chips.brown,
                        gold = synData.game.chips.gold
                    };
                // newCardIndex keeps the raw server value, including a negative one.
                newCardIndex = synData.newFillCardIndex;
                // A negative newFillCardIndex means there is no new card. Otherwise that index is
                // added to unableCardIndex.
                if (newCardIndex >= 0)
                {
                    // unableCardIndex is added to here and is not reset anywhere in this case.
                    unableCardIndex.Add(synData.newFillCardIndex);
                }
                // Skills are rebuilt at once, and showPlayerSkillMark runs only when a skill list
                // is present, unlike in DEALCARD.
                if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.TradeWayExpand && synData.game.skillList != null)
                {
                    skillBeans = synData.game.skillList;
                    initShowSkills();
                    showPlayerSkillMark();
                }
                // animated must be false before the init calls below, because they check it to
                // decide whether to animate.
                animated = false;
                // initStoneCards and initStones run directly, in place of DEALCARD's 1.5 s Invoke.
                initStoneCards();
                initStones();
                // SynShowCards lays out the front cards from the snapshot, in place of the timed
                // initShowCards of the deal.
                SynShowCards(synData.game.frontCard);

                // The east board uses stone indices 21 to 26, in place of 15 to 20.
                if (needShowEastCard)
                {
                    showStonesNum(21);
                    showStonesNum(22);
                    showStonesNum(23);
                    showStonesNum(24);
                    showStonesNum(25);
                    showStonesNum(26);
                    // initEastCards runs after the east stone counts are shown, directly rather
                    // than through Invoke.
                    initEastCards();                   
                }
                else
                {
                    showStonesNum((int)Colours.White);
                    showStonesNum((int)Colours.Blue);
                    showStonesNum((int)Colours.Green);
                    showStonesNum((int)Colours.Red);
                    showStonesNum((int)Colours.Brown);
                    showStonesNum((int)Colours.Gold);
                }            

                // The turn seat comes from synData.player, the player whose turn the snapshot is
                // in.
                index_turn = synData.player.seatnum;
                GameObject synGrey = players[index_turn];
                GameObject synChild = synGrey.transform.GetChild(0).gameObject;
                img_turn = synChild.GetComponent<Image>();

                // Once any player has 15 or more points, seats are covered to mark the final
                // round. The seat before the current turn is covered unless the turn is already
                // back at firstSeat.
                bool scr17 = false;

                // The loop stops at the first panel found with 15 or more points. One such panel
                // is enough to mark the final round.
                foreach (GameObject p in players)
                {
                    // The scores come from SynPlayerData above, so the panel sync has to run
                    // before this check.
                    if (p.GetComponent<Player>().bean.score >= 15)
                    {
                        scr17 = true;
                        break;
                    }
                }
                if (scr17)
                {
                    // turnp is the current player's panel. It is covered only in the pick-card or
                    // stone-return steps below.
                    GameObject turnp = players[index_turn];
                    // For example, with firstSeat 0 and the turn at seat 2, seat 1 is covered.
                    // With the turn back at seat 0, no earlier seat is covered.
                    if (index_turn != firstSeat)
                    {
                        GameObject first = null;
                        // When the turn is at seat 0, the seat covered is the last one, index
                        // num - 1. With 4 players that is players[3]. Otherwise it is the seat just
                        // before index_turn.
                        if (index_turn == 0)
                        {
                            first = players[GameRuleSetting.instance().gameRule.num - 1];
                        }
                        else
                        {
                            first = players[index_turn - 1];
                        }
                        coverPlayer(true, first);
                    }
                    // During a pick-card (8) or stone-return (11) step, the current player is
                    // covered as well.
                    if (synData.action == 8 || synData.action == 11)
                    {
                        coverPlayer(true, turnp);
                    }

                }

                // The countdown resumes from the server's remaining timeout, not a full room
                // timeout.
                timeNow = synData.timeout;
                timeAll = synData.timeout;
                    // The prompt for the saved step is restored only when the turn belongs to the
                    // local user.
                    if (synData.player.userid == NetManager.Instance().userData.userid)
                    {
                        // These sync action codes are a separate numbering from the cResult.action
                        // codes of POST_PICKCARD. Here 8 is picking a card, 10 picking a noble, 11
                        // returning stones, 16 the fortress step, 17 the award round and 18 the
                        // extra stone choice. Any other value leaves state unchanged.
                        switch (synData.action)
                        {
                            // Sync action 8 restores a normal turn with card highlights, like the
                            // turn message's local branch.
                            case 8://pickCard
                                ShowToast("该你选了");
                                state = GameState.PlayerTurn;
                                HandleCardHighlight(true);
                                break;
                            // Sync action 10 opens the noble chooser with the matched nobles and
                            // leaves state unchanged.
                            case 10://pickNoble
                                ChooseNoble(PlayerMatchedNobles(me));
                                break;
                            case 11://back stone
                                ShowToast("请退还多余的宝石");
                                state = GameState.PullStones;
                                if(needShowEastCard)
                                {
                                    showBackStoneArrowEast();
                                }
                                else
                                {
                                    showBackStoneArrow();
                                }
 
                                break;
                            // Sync action 16 only sets state and the toast. The 15 s fortress
                            // timer of PUTFORTRESS is not used here, since the timers come from
                            // synData.timeout.
                            case 16:
                                state = GameState.PutFortress;
                                ShowToast("请放置或移除要塞");
                                break;
                            // Sync action 17 restores the award round. isAwardRound is cleared
                            // later by action 11 of POST_PICKCARD.
                            case 17:
                                state = GameState.PlayerTurn;
                                isAwardRound = true;
                                HandleAwardCardsHighlight(true);
                                ShowToast("请执行奖励回合");
                                break;
                            // Sync action 18 restores the extra stone choice but does not set
                            // rejectStoneIndex, unlike CHOOSEEXTSTONE.
                            case 18:
                                state = GameState.ChooseExtStone;
                                ShowToast("技能触发,请取宝石");
                                break;
                        }

                    }
                    else
                    {
                        // For another player's turn, the card highlights are cleared and state
                        // keeps its value.
                        HandleCardHighlight(false);
                    }
                    // The completion is scheduled only after the whole rebuild has been done
                    // synchronously.
                    InvokeCompleteMessage(1f);
                    break;
                // The body is a PlayerBean for the player named in the message. RefreshplayerState
                // updates that player's panel.
                case ReceiveMessageType.MessageType_OFFLINE:
                    // The bean is passed whole, so RefreshplayerState reads whichever fields it
                    // needs, such as the online flag.
                    PlayerBean offPlayer = LitJson.JsonMapper.ToObject<PlayerBean>(rb.body);
                    RefreshplayerState(offPlayer);
                    InvokeCompleteMessage(0f);
                    break;
                // The body is a SurrenderBean with the player and the seconds left before
                // surrendering is allowed.
                case ReceiveMessageType.MessageType_SURRENDER:                  
                    // Messages for other players are parsed, but only the completion runs for
                    // them.
                    SurrenderBean surTime = LitJson.JsonMapper.ToObject<SurrenderBean>(rb.body);
                    // Only the local player is told how long until surrendering is allowed.
                    if (surTime.playerId == NetManager.Instance().userData.userid)
                    {
                        // leftTime is in seconds, and zero parts are left out. For example, 3725
                        // gives "1小时2分5秒" and 3600 gives "1小时". A leftTime of 0 leaves sur_all
                        // null, so only the suffix is shown.
                        string sur_all = null;
                        int time = surTime.leftTime;
                        int sur_hour = time / 3600;
                        if (sur_hour > 0)
                        {
                            sur_all += sur_hour + "小时";
                            time %= 3600;
                        }
                        // After the hour step, time holds the remainder below 3600. For 3725 that
                        // is 125, which gives 2 minutes, and 125 % 60 leaves 5 seconds.
                        int sur_minute = time / 60;
                        if (sur_minute > 0)
                        {
                            sur_all += sur_minute + "分";
                            time %= 60;
                        }
                        // Whatever is left after the minute step is below 60 and is shown as
                        // seconds.
                        int sur_second = time;
                        if (sur_second > 0)
                        {
                            sur_all += sur_second + "秒";
                        }

                        // Appending to a null string yields only the suffix, so a leftTime of 0
                        // shows just "才允许认输".
                        ShowToast(sur_all + "才允许认输");
                    }
                    // Every surrender message completes with 0, whichever player it names.
                    InvokeCompleteMessage(0f);
                    break;
                // The body is the bare userid of the player whose fortress step starts.
                case ReceiveMessageType.MessageType_PUTFORTRESS:
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0);
                        return;
                    }
                    // whoFortress stays null if no panel matches, and then the waiting toast is
                    // shown.
                    GameObject whoFortress = null;
                    foreach (GameObject p in players)
                    {
                        Player pss = p.GetComponent<Player>();
                        if (pss.bean.userid == int.Parse(rb.body))
                        {
                            whoFortress = p;
                            HighlightTurePlayer(p);
                            break;
                        }
                    }

                    // The step itself arrives later as action 8, 9 or 10 of POST_PICKCARD.
                    if (whoFortress == me)
                    {
                        if (GameRuleSetting.instance().mode == GameMode.Online)
                        {
                            me.GetComponent<Player>().actionBean.hasPost = false;
                            state = GameState.PutFortress;
                            ShowToast("请放置或移除要塞");
                        }
                    }
                    else
                    {
                        ShowToast("等待" + (index_turn + 1) + "号玩家放置或移除要塞");
                    }
                    // The completion is scheduled first, then the fixed 15 s timer replaces the
                    // room timeout.
                    InvokeCompleteMessage(1f);

                    // Fortress placement uses a fixed 15 s timer. Award rounds, extra stones,
                    // noble booking and free picks use 10 s, not the room timeout.
                    timeNow = 15F;
                    timeAll = 15F;

                    break;
                // The body is the bare userid of the player who gets an award round.
                case ReceiveMessageType.MessageType_AWARDROUND:
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0);
                        return;
                    }
                    GameObject whoAward = null;
                    foreach (GameObject p in players)
                    {
                        Player pss = p.GetComponent<Player>();
                        if (pss.bean.userid == int.Parse(rb.body))
                        {
                            whoAward = p;
                            HighlightTurePlayer(p);
                            break;
                        }
                    }

                    // The award card itself arrives as action 11 of POST_PICKCARD.
                    if (whoAward == me)
                    {
                        if (GameRuleSetting.instance().mode == GameMode.Online)
                        {
                            me.GetComponent<Player>().actionBean.hasPost = false;
                            // isAwardRound stays true until action 11 replays a taken card.
                            isAwardRound = true;
                            state = GameState.PlayerTurn;
                            HandleAwardCardsHighlight(true);
                            ShowToast("请执行奖励回合");
                        }
                    }
                    else
                    {
                        ShowToast("等待" + (index_turn + 1) + "号玩家执行奖励回合");
                    }
                    // The award round uses a 10 s timer in place of the room timeout.
                    InvokeCompleteMessage(1f);

                    timeNow = 10F;
                    timeAll = 10F;

                    break;
                // The body is a ChooseResult naming the player who picks an extra stone, and the
                // colour that may not be taken.
                case ReceiveMessageType.MessageType_CHOOSEEXTSTONE:
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0);
                        return;
                    }

                    // Only userid and reject are read from this ChooseResult.
                    ChooseResult cResulte = LitJson.JsonMapper.ToObject<ChooseResult>(rb.body);
                    int usrId = cResulte.userid;
                    GameObject whoExtChoose = null;
                    foreach (GameObject p in players)
                    {
                        Player pss = p.GetComponent<Player>();
                        if (pss.bean.userid == usrId)
                        {
                            whoExtChoose = p;
                            HighlightTurePlayer(p);
                            break;
                        }
                    }

                    // The extra stone itself arrives later as a stone move of POST_PICKCARD.
                    if (whoExtChoose == me)
                    {
                        if (GameRuleSetting.instance().mode == GameMode.Online)
                        {
                            me.GetComponent<Player>().actionBean.hasPost = false;
                            state = GameState.ChooseExtStone;
                            // reject is shifted by 14 into the stone index range used by
                            // playerChooseStone. For example, reject 1 gives 15 (white) and reject
                            // 5 gives 19 (brown).
                            rejectStoneIndex = cResulte.reject + 14;
                            ShowToast("技能触发,请取宝石");
                        }
                    }
                    else
                    {
                        ShowToast("等待" + (index_turn + 1) + "号玩家使用技能");
                    }

                    // The completion comes first, then the 10 s timer below.
                    InvokeCompleteMessage(1f);

                    timeNow = 10F;
                    timeAll = 10F;

                    break;
                // Booking offers only shown nobles with no owner, meaning bean.userid is below 0.
                // isOrderNoble marks the next noble choice as a booking.
                case ReceiveMessageType.MessageType_PRO_BOOK_NOBLE://预约成就卡
                    // The body is a PlayerBean with the booking player's userid and seatnum.
                    if (!isReady)
                    {
                        InvokeCompleteMessage(0);
                        return;
                    }

                    // As in the turn message, userid drives the highlight and seatnum drives
                    // index_turn.
                    PlayerBean preBook = LitJson.JsonMapper.ToObject<PlayerBean>(rb.body);

                    // The first matching panel is raised and highlighted, and then the loop stops.
                    foreach (GameObject p in players)
                    {
                        Player pss = p.GetComponent<Player>();
                        if (pss.bean.userid == preBook.userid)
                        {
                            p.transform.SetAsLastSibling();
                            HighlightTurePlayer(p);
                            break;
                        }
                    }

                    // Booking uses a 10 s timer, set before the seat fields are moved.
                    timeNow = 10f;
                    timeAll = 10f;
                    // Like a turn message, booking moves index_turn and img_turn to the booker's
                    // seat and may set firstSeat.
                    index_turn = preBook.seatnum;
                    GameObject aPlayer = players[index_turn];
                    GameObject preChild1 = aPlayer.transform.GetChild(0).gameObject;
                    img_turn = preChild1.GetComponent<Image>();

                    if (firstSeat == -1)
                    {
                        firstSeat = index_turn;
                    }
                    
                    // The local branch opens the booking chooser. Other users get Wait and the
                    // waiting toast.
                    if (preBook.userid == NetManager.Instance().userData.userid)
                    {
                    // As for a normal turn, state becomes PlayerTurn only in Online or History
                    // mode.
                    if (GameRuleSetting.instance().mode == GameMode.Online || GameRuleSetting.instance().mode == GameMode.History)
                    {
                        state = GameState.PlayerTurn;
                           
                    }
                    me.GetComponent<Player>().actionBean.hasPost = false;
                        ShowToast("请选择你要预约的成就卡");
                        isOrderNoble = true;
                        // bookList holds only the free nobles, so nobles already owned or booked
                        // cannot be chosen.
                        List<GameObject> bookList = new List<GameObject>();
                        foreach (GameObject n in showNobles)
                        {
                            // The null check skips empty noble slots.
                            if (n != null && n.GetComponent<Noble>().bean.userid < 0)
                            {
                                bookList.Add(n);
                            }
                        }
                        // The chooser may open with an empty list when every shown noble is taken.
                        ChooseNoble(bookList);
                        audioPlayer.playSound(audioPlayer.sounds[1]);
                    }
                    else
                    {
                        state = GameState.Wait;
                        ShowToast("等待" + (index_turn + 1) + "号玩家选择一张成就卡");
                    }
                    // Booking completes with 1, like the turn message.
                    InvokeCompleteMessage(1);
                    break;
                // The body is a ChooseResult whose level field, a string, names the row the free
                // card comes from.
                case ReceiveMessageType.MessageType_PRO_PICKCARD_FREE:
                if (!isReady)
                {
                    InvokeCompleteMessage(0);
                    return;
                }
                // Only userid and level are read from this result.
                ChooseResult freeCResult = LitJson.JsonMapper.ToObject<ChooseResult>(rb.body);
                int freeuserid = freeCResult.userid;

                GameObject freePlayer = null;
                foreach (GameObject p in players)
                {
                    Player pss = p.GetComponent<Player>();
                    if (pss.bean.userid == freeuserid)
                    {
                        freePlayer = p;
                        HighlightTurePlayer(p);
                        break;
                    }
                }

                // The free pick is offered to the local user only in Online mode.
                if (freePlayer == me)
                {
                    if (GameRuleSetting.instance().mode == GameMode.Online)
                    {
                        me.GetComponent<Player>().actionBean.hasPost = false;
                        if (GameRuleSetting.instance().mode == GameMode.Online || GameRuleSetting.instance().mode == GameMode.History)
                        {
                            state = GameState.PlayerTurn;
                            
                        }
                        // isFreePickCard marks the coming card choice as a free pick, and
                        // canClickCardLevel holds the allowed row.
                        isFreePickCard = true;
                        ShowToast("请选择一张宝石卡");
                        // level arrives as a string. Only levels 1 and 2 highlight cards and set
                        // canClickCardLevel. Any other value highlights nothing, and a non-numeric
                        // value makes int.Parse throw.
                        switch (int.Parse(freeCResult.level))
                        {
                            case 1:
                                HandleLevelOneCardsHighlight(true);
                                canClickCardLevel = 1;
                                break;
                            case 2:
                                HandleLevelTwoCardsHighlight(true);
                                canClickCardLevel = 2;
                                break;
                            default:
                                break;
                        }
                    }
                }
                else
                {
                    ShowToast("等待" + (index_turn + 1) + "号玩家选择宝石卡");
                }
                // The free-pick prompt completes with 1, then the 10 s timer is set.
                InvokeCompleteMessage(1);
                // The 10 s timer replaces the room timeout for the free pick.
                timeNow = 10f;
                timeAll = 10f;
                break;
            // The body is a PlayerBean naming the player whose game is to be recovered.
            case ReceiveMessageType.MessageType_RECOVERGAME:
                if (!isReady)
                {
                    InvokeCompleteMessage(0);
                    return;
                }
                // Only the local user acts on this. The RecoverGame request returns without
                // completing the message, and messages for other users complete with 0.
                PlayerBean recoverPlayer = LitJson.JsonMapper.ToObject<PlayerBean>(rb.body);
                // Only a recover for the local userid sends the request, matching the robot-move
                // path in POST_PICKCARD.
                if(recoverPlayer.userid == NetManager.Instance().userData.userid)
                {
                    NetManager.Instance().RecoverGame();
                    return;
                }
                // A recover message for another user completes with 0 and changes nothing.
                InvokeCompleteMessage(0);
                break;
            // Unknown codes are completed with 0 so processing continues.
            default:
                InvokeCompleteMessage(0);
                break;
        }
    }
    }
}
