/*
 * Turns the server's Dominion room messages into table state and animations, one message at a
 * time. RecvMessageInGame keeps codes 700 to 799 and either queues them or runs them through
 * ExecuteMessage. Each handler parses the body, copies the table into Dominion_Data through
 * RefreshAllGameData and, when the scene's Dominion_Animation exists, plays its animation. The
 * handler then calls MessageEndCallback, which starts the next queued message. When the scene is
 * missing, handlers only update the data and end at once. DataSync rebuilds the table from a full
 * message, and the replay helpers set the run mode and the wait between recorded messages.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Room messages of Dominion (codes 700 to 799). Messages run one at a time: each handler ends by
/// calling MessageEndCallback, which starts the next queued one.
/// </summary>
public class NetRecvMsgDominion : NetRecvMsgBase
{
    /// <summary>
    /// Messages that arrive while another is still animating wait here in arrival order.
    /// </summary>
    private Queue<MessageBaseBean> messageQueue = new Queue<MessageBaseBean>();

    //消息是否正在执行中，执行完毕后需要调用回调MessageEndCallback
    private bool bmessageIsExecutting;

    public NetRecvMsgDominion() : base() { }

    /// <summary>
    /// Unlike Avalon, no code skips the queue; every game message waits its turn.
    /// </summary>
    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        //只处理该游戏相关的消息
        if (msg.code < 700 || msg.code > 799)
        {
            return;
        }
        //游戏正在处理消息时，将消息放入队列
        if (bmessageIsExecutting)
        {
            messageQueue.Enqueue(msg);
        }
        else
        {
            ExecuteMessage(msg);
        }
    }

    /// <summary>
    /// Drops everything pending and unblocks the queue; DataSync calls it before rebuilding the
    /// table.
    /// </summary>
    public void Reset()
    {
        messageQueue.Clear();
        bmessageIsExecutting = false;
    }

    //消息执行完毕后的回调
    public void MessageEndCallback()
    {
        // Cleared before the dequeue so that ExecuteMessage can set it again for the next message.
        bmessageIsExecutting = false;
        if (messageQueue.Count != 0)
        {
            MessageBaseBean msg = messageQueue.Dequeue();
            ExecuteMessage(msg);
        }
    }

    //消息由消息队列转向执行
    private void ExecuteMessage(MessageBaseBean msg)
    {
        // Set before dispatch so that messages arriving during the handler's animations are
        // queued.
        bmessageIsExecutting = true;
        switch (msg.code)
        {
            // A live start; DataSync passes true for a reconnect.
            case 700: Recv_START(msg, false); break;   //开始
            case 702: Recv_DAPAI(msg); break;          //打牌
            case 703: Recv_MAIPAI(msg); break;         //买牌
            case 706: Recv_ZiDongDaChuQianBi(msg); break; //自动打出钱币
            case 708: Recv_ZHIXING(msg); break;        //执行卡牌效果
            case 712: Recv_OVERTURN(msg); break;       //回合结束
            case 799: Recv_GAMEOVER(msg); break;       //游戏结束
            // Unhandled codes still release the queue so that later messages run.
            default: MessageEndCallback(); break;
        }
    }

    /// <summary>
    /// Takes the table from a message body: the supply piles, the players' piles and the state of
    /// the turn. Keys that are absent leave the data as it was.
    /// </summary>
    private void RefreshAllGameData(JsonData data)
    {
        Dominion_Data d = Dominion_Data.Instance();
        // Each key is optional, so a message that carries only part of the table, such as the turn
        // counters, updates just those fields.
        if (data.Keys.Contains("actioncards")) d.actioncards = JsonMapper.ToObject<List<int>>(data["actioncards"].ToJson());
        if (data.Keys.Contains("actioncardsnum")) d.actioncardsnum = JsonMapper.ToObject<List<int>>(data["actioncardsnum"].ToJson());
        if (data.Keys.Contains("goldcards")) d.goldcards = JsonMapper.ToObject<List<int>>(data["goldcards"].ToJson());
        if (data.Keys.Contains("goldcardsnum")) d.goldcardsnum = JsonMapper.ToObject<List<int>>(data["goldcardsnum"].ToJson());
        if (data.Keys.Contains("pointcards")) d.pointcards = JsonMapper.ToObject<List<int>>(data["pointcards"].ToJson());
        if (data.Keys.Contains("pointcardsnum")) d.pointcardsnum = JsonMapper.ToObject<List<int>>(data["pointcardsnum"].ToJson());
        if (data.Keys.Contains("players")) d.allPlayerData = JsonMapper.ToObject<List<PlayerData>>(data["players"].ToJson());
        if (data.Keys.Contains("nowactionuserid")) d.NowActionUserid = (int)data["nowactionuserid"];
        if (data.Keys.Contains("actionnum")) d.actionNum = (int)data["actionnum"];
        if (data.Keys.Contains("buynum")) d.buyNum = (int)data["buynum"];
        if (data.Keys.Contains("goldnum")) d.goldNum = (int)data["goldnum"];
        // Every refresh clears the end-of-action and timeout flags, so a new message always
        // reopens the turn's state.
        d.isEndAction = false;
        d.TimeoutFlag = false;
        // Only the player whose turn it is acts, and only when seated (not watching or replaying).
        d.isOpenInteraction = NetManager.Instance().CheckIsSelf(d.NowActionUserid)
            && (Dominion_Data.runMode == Dominion_RunMode.Play || Dominion_Data.runMode == Dominion_RunMode.AI);
    }

    //初始化
    private void Recv_START(MessageBaseBean msg, bool isRecoverGame)
    {
        JsonData data = JsonMapper.ToObject(msg.body);
        RefreshAllGameData(data);
        Dominion_Data.Instance().isRecoverGame = isRecoverGame;

        // GameObject.Find returns null when no active Canvas exists, which is the case before the
        // game scene is up.
        GameObject canvas = GameObject.Find("Canvas");
        Dominion_GameProcedure procedure = canvas != null ? canvas.GetComponent<Dominion_GameProcedure>() : null;
        bool isPlayVideo = Dominion_Data.runMode == Dominion_RunMode.PlayVideo;
        // A reconnect rebuilds the table at once and calls nothing back, so its message ends
        // here; without the scene, InitUI rebuilds it from the data when the scene is up.
        if (isRecoverGame)
        {
            if (procedure != null)
            {
                // A null callback, because the message is ended on the next line.
                procedure.Recv_InitGameData(null, true, isPlayVideo);
            }
            MessageEndCallback();
            return;
        }
        // Before the scene is up the data waits for Dominion_GameProcedure.InitUI, which then
        // deals and ends the message.
        if (procedure == null)
        {
            // bmessageIsExecutting stays true, so every message arriving before InitUI ends this
            // one is queued.
            return;
        }
        // The deal animation ends the start message through this callback.
        procedure.Recv_InitGameData(MessageEndCallback, false, isPlayVideo);
    }

    /// <summary>
    /// Null before the scene is up; handlers then refresh only the data and end the message.
    /// </summary>
    private Dominion_Animation GetAnimation()
    {
        GameObject canvas = GameObject.Find("Canvas");
        return canvas != null ? canvas.GetComponent<Dominion_Animation>() : null;
    }

    /// <summary>
    /// After a play or a buy: the new table, the pile counts, the scores, and the buttons of the
    /// player whose turn it is.
    /// </summary>
    private void RefreshTable(JsonData data, Dominion_Animation anim)
    {
        // The data is taken first because the counts, scores and buttons below read from it.
        RefreshAllGameData(data);
        anim.RefreshGameCardsNum();
        Dominion_UIRootController uiRoot = anim.transUIRoot.GetComponent<Dominion_UIRootController>();
        uiRoot.UI_RefreshPlayerData();
        // isOpenInteraction has just been recomputed, so only the acting seated player gets the
        // play state and the action buttons.
        if (Dominion_Data.Instance().isOpenInteraction)
        {
            anim.handCtrl.HandCardStatus = HandCardStatus.DaPai;
            uiRoot.ShowActionButton(Dominion_Data.Instance().NowActionPlayerData);
        }
    }

    //打牌：自己的牌从手牌打出，别人的从其座位打出
    private void Recv_DAPAI(MessageBaseBean msg)
    {
        JsonData data = JsonMapper.ToObject(msg.body);
        Dominion_Animation anim = GetAnimation();
        if (anim == null)
        {
            RefreshAllGameData(data);
            MessageEndCallback();
            return;
        }
        int userid = (int)data["userid"];
        int cardcode = (int)data["cardcode"];
        // The final step of every path: refresh the table, then release the queue.
        Action end = () =>
        {
            RefreshTable(data, anim);
            MessageEndCallback();
        };
        // The cards the played card draws (choupaicards) go to the hand shown, after the play.
        if (data.Keys.Contains("choupaicards") && IsShownUser(userid))
        {
            List<int> drawn = JsonMapper.ToObject<List<int>>(data["choupaicards"].ToJson());
            // The old action is kept in its own variable because the new lambda assigned to end
            // would otherwise call itself and never finish.
            Action afterPlay = end;
            end = () => anim.ChouPai(drawn, afterPlay, null, userid);
        }
        // Only a seated local player's play leaves the hand; for spectators and other players the
        // card comes from the seat.
        if (NetManager.Instance().CheckIsSelf(userid) && Dominion_Data.runMode != Dominion_RunMode.Watch)
        {
            anim.DaPai(cardcode, end, Dominion_Data.Instance().isjiachenplay);
        }
        else
        {
            anim.DaPaiWatch(cardcode, userid, end);
        }
    }

    /// <summary>
    /// The user whose hand is on the table: the local player, or the seat watched.
    /// </summary>
    private bool IsShownUser(int userid)
    {
        // A spectator or replay shows the watched seat's hand, not the local user's.
        if (Dominion_Data.runMode == Dominion_RunMode.Watch || Dominion_Data.runMode == Dominion_RunMode.PlayVideo)
        {
            return userid == Dominion_Data.Instance().watchUserid;
        }
        return NetManager.Instance().CheckIsSelf(userid);
    }

    /// <summary>
    /// 执行卡牌效果. The server asks the player named by userid to choose for the card whose effect
    /// runs (cardcode): the actor, or an attacked player for an attack. The answer goes back as a
    /// 708 of the card (negative for an attacked player's answer). With isover the effect is done:
    /// the cards still out go to their piles and the new table is shown.
    /// </summary>
    private void Recv_ZHIXING(MessageBaseBean msg)
    {
        JsonData data = JsonMapper.ToObject(msg.body);
        Dominion_Animation anim = GetAnimation();
        Dominion_Data d = Dominion_Data.Instance();
        if (anim == null)
        {
            RefreshAllGameData(data);
            MessageEndCallback();
            return;
        }
        Dominion_UIRootController uiRoot = anim.transUIRoot.GetComponent<Dominion_UIRootController>();
        Dominion_HarbingerController harCtrl = anim.transHarbingerRoot.GetComponent<Dominion_HarbingerController>();
        // A message with isover closes the effect; one without it asks for a choice.
        if (data.Keys.Contains("isover"))
        {
            // -1 when the key is absent.
            int cardindex = data.Keys.Contains("cardindex") ? (int)data["cardindex"] : -1;
            // 哨兵留下的牌放回牌库顶，其余的回弃牌堆；先驱者选中的牌先回牌库顶
            Transform endPosition = d.zhixingCardCode == 124 ? anim.transReadyRoot : anim.transAbandonRoot;
            // 王座厅打出的卡执行完后才结束
            if ((int)data["cardcode"] == 116)
            {
                d.iswangzuo = false;
            }
            // endPosition was chosen from zhixingCardCode above, so that choice has to come before
            // this reset to 0.
            d.zhixingCardCode = 0;
            d.cardAddGoldNum = 0;
            d.canSelectCardNum = 0;
            uiRoot.ChangeHandAndTempMaskImgActive(false);
            // The steps chain: temp cards go to the discard pile, then the revealed cards are
            // hidden towards endPosition, then an optional draw, then the table refresh and the
            // end.
            anim.transTempRoot.GetComponent<Dominion_TempController>().RemoveTempCard(anim.transAbandonRoot, () =>
            {
                harCtrl.HideHarbingerCards(cardindex, () =>
                {
                    Action end = () =>
                    {
                        RefreshTable(data, anim);
                        // RefreshTable gives the acting player the play state; everyone else is
                        // set back to out of turn.
                        if (!d.isOpenInteraction)
                        {
                            anim.handCtrl.HandCardStatus = HandCardStatus.OutTurn;
                        }
                        MessageEndCallback();
                    };
                    // 获得到手牌的卡（矿山、工匠）
                    if (data.Keys.Contains("choupaicards") && IsShownUser((int)data["userid"]))
                    {
                        // The draw animation ends the message through end.
                        anim.ChouPai(JsonMapper.ToObject<List<int>>(data["choupaicards"].ToJson()), end, null, (int)data["userid"]);
                        return;
                    }
                    end();
                }, endPosition);
            });
            return;
        }
        // The choice branch takes the table first, so the player data read below is current.
        RefreshAllGameData(data);
        int userid = (int)data["userid"];
        int cardcode = (int)data["cardcode"];
        // Kept until the closing isover message, which uses it to choose where the revealed cards
        // go.
        d.zhixingCardCode = cardcode;
        // Only the player asked chooses, and only when seated.
        if (!NetManager.Instance().CheckIsSelf(userid) || (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI))
        {
            // Everyone not asked only sees a 1.5 second notice, and their queue moves on at once.
            d.isOpenInteraction = false;
            CommonFunc.ShowMessage("等待其他玩家执行" + Dominion_Func.GetCardName(cardcode), 1.5f);
            MessageEndCallback();
            return;
        }
        // Opened only for the asked, seated player.
        d.isOpenInteraction = true;
        PlayerData player = d.GetPlayerDataWithUserid(userid);
        switch (cardcode)
        {
            case 104:
                // 先驱者：弃牌堆中选一张放到牌库顶，或不放
                harCtrl.ShowHarbingerCards(player.abandonCardList, () =>
                {
                    // These steps run inside the callback, after the discard cards have been laid
                    // out.
                    SetHarbingerCardsSelectable(anim);
                    uiRoot.ChangeButtons(Buttons.QueRenXuanZe, Buttons.BuFangPaiKuDing);
                    uiRoot.ChangeHandAndTempMaskImgActive(true);
                });
                break;
            case 124:
                // 哨兵：翻开牌库顶的牌，先选移除的，再选弃掉的，余下的排好顺序放回
                d.sentryList.Clear();
                // The per-card sentry choices start from nothing for each new reveal.
                d.sentryHandledCount = 0;
                // The revealed cards come from the message's fanpaicards, not from the local pile
                // data.
                harCtrl.ShowHarbingerCards(JsonMapper.ToObject<List<int>>(data["fanpaicards"].ToJson()), () =>
                {
                    SetHarbingerCardsSelectable(anim);
                    uiRoot.ChangeButtons(Buttons.QueRenYiChu);
                    uiRoot.ChangeHandAndTempMaskImgActive(true);
                });
                break;
            case 121:
                // 图书馆：从牌库一张张翻到手牌8张，行动牌可以跳过；选完后消息才结束
                d.libraryReadyCardList = new List<int>(player.readyCardList);
                d.libraryCardList.Clear();
                d.libraryKeepCardCount = 0;
                // The callback is stored and the case returns instead of breaking, so this message
                // stays open until the library picks are done.
                d.libraryMessageCallback = MessageEndCallback;
                anim.LibraryGetCard();
                return;
            case 101:
                // 地窖：弃掉任意张手牌，再摸同样多张
                AskHandCards(anim, uiRoot, player.handCardList.Count, Buttons.QueRenQiDiao);
                // The whole hand may be discarded, so the limit is the hand size.
                break;
            case 113:
                // 偷猎者：每有一堆空的供应堆弃一张手牌
                AskHandCards(anim, uiRoot, (int)data["qipainum"], Buttons.QueRenQiDiao);
                // The server supplies the count in qipainum.
                break;
            case 102:
                // 礼拜堂：移除至多4张手牌
                AskHandCards(anim, uiRoot, 4, Buttons.QueRenYiChu);
                // The limit is 4; fewer may be chosen before confirming.
                break;
            case 112:
            case 114:
            case 123:
                // 放债人移除一张铜币；改建、矿山移除一张手牌，再获得一张更贵的卡
                AskHandCards(anim, uiRoot, 1, Buttons.QueRenYiChu);
                break;
            case 108:
            case 126:
                // 工场、工匠：获得一张费用至多4（工匠5）的卡
                d.cardAddGoldNum = cardcode == 108 ? 4 : 5;
                // The hand is locked so that the pick comes from the supply, limited by
                // cardAddGoldNum: 4 for 108 and 5 for 126.
                anim.handCtrl.HandCardStatus = HandCardStatus.OutTurn;
                anim.RefreshBuyCardForRemodel();
                break;
            case 106:
                // 封臣：翻开牌库顶的牌，是行动牌时可以打出
                harCtrl.ShowVassalCard((int)data["fanpaicardcode"], 1, () =>
                {
                    // The buttons appear only after the revealed card is shown.
                    uiRoot.ChangeButtons(Buttons.DaChuXingDongKa, Buttons.BuDaChu);
                });
                break;
            case 116:
                // 王座厅：选一张行动牌打出两次，或不打
                d.iswangzuo = true;
                // The hand switches to a state in which clicking picks the action card to play
                // twice.
                anim.handCtrl.HandCardStatus = HandCardStatus.WangZuo;
                uiRoot.ChangeButtons(Buttons.BuFaDongJiNeng);
                break;
            case 109:
            case 111:
            case 117:
            case 125:
                // 官僚、民兵、强盗、女巫攻击：手里有护城河时先问是否发动
                anim.handCtrl.HandCardStatus = HandCardStatus.OutTurn;
                // With card 103 in hand, only the two use-or-not buttons appear and no cards are
                // asked for here; 117 and 125 ask for nothing here; for 111 the limit is the hand
                // size minus 3, so a 5-card hand asks for 2.
                if (player.handCardList.Contains(103))
                {
                    uiRoot.ChangeButtons(Buttons.FaDongJiNeng, Buttons.BuFaDongJiNeng);
                }
                else if (cardcode == 111)
                {
                    // 民兵：弃到剩3张
                    AskHandCards(anim, uiRoot, player.handCardList.Count - 3, Buttons.QueRenQiDiao);
                }
                else if (cardcode == 109)
                {
                    // 官僚：一张分数牌放到牌库顶
                    AskHandCards(anim, uiRoot, 1, Buttons.QueRenXuanZe);
                }
                break;
            // Cards that need no choice fall through to ending the message.
            default:
                break;
        }
        // The cases that break end the message now; the player's choice is answered later through
        // the buttons.
        MessageEndCallback();
    }

    /// <summary>
    /// Hand cards clicked go to the temp row, up to count of them, until the button confirms.
    /// </summary>
    private void AskHandCards(Dominion_Animation anim, Dominion_UIRootController uiRoot, int count, Buttons button)
    {
        // The cap on how many cards may be moved before confirming.
        Dominion_Data.Instance().canSelectCardNum = count;
        // The temp row's counter starts again from 0 for each new question.
        anim.transTempRoot.GetComponent<Dominion_TempController>().tempCardCount = 0;
        // Both the general and the current hand state are set, so the hand stays in discard mode.
        anim.handCtrl.generalHandCardStatus = HandCardStatus.QiPai;
        anim.handCtrl.HandCardStatus = HandCardStatus.QiPai;
        uiRoot.ChangeButtons(button);
        uiRoot.ChangeHandAndTempMaskImgActive(true);
    }

    /// <summary>
    /// The revealed cards answer a click: the one clicked is picked.
    /// </summary>
    private void SetHarbingerCardsSelectable(Dominion_Animation anim)
    {
        // Enumerating a Transform visits its direct children, one per revealed card.
        foreach (Transform card in anim.transHarbingerRoot)
        {
            card.GetComponentInChildren<Dominion_Card>().SetHarCardBCanBeSelected(true, Color.yellow);
        }
    }

    //买牌：买到的牌从供应区飞到弃牌堆
    private void Recv_MAIPAI(MessageBaseBean msg)
    {
        JsonData data = JsonMapper.ToObject(msg.body);
        Dominion_Animation anim = GetAnimation();
        if (anim == null)
        {
            RefreshAllGameData(data);
            MessageEndCallback();
            return;
        }
        int cardcode = (int)data["cardcode"];
        // With no pile to fly from, the table is simply refreshed and the message ends.
        Transform pile = anim.GetCardTrans(cardcode);
        if (pile == null)
        {
            RefreshTable(data, anim);
            MessageEndCallback();
            return;
        }
        anim.LinearMoveCard(pile, anim.transAbandonRoot, false, true, 0.5f, () =>
        {
            RefreshTable(data, anim);
            // The discard pile's top then shows the buyer's pile.
            anim.ChangeAbandonCardWithUserid((int)data["userid"]);
            MessageEndCallback();
        });
    }

    //自动打出手中的钱币
    private void Recv_ZiDongDaChuQianBi(MessageBaseBean msg)
    {
        JsonData data = JsonMapper.ToObject(msg.body);
        Dominion_Animation anim = GetAnimation();
        if (anim == null)
        {
            RefreshAllGameData(data);
            MessageEndCallback();
            return;
        }
        // Only a seated local player sees the coins leave the hand; for others the refresh alone
        // shows the new gold.
        if (NetManager.Instance().CheckIsSelf((int)data["userid"]) && Dominion_Data.runMode != Dominion_RunMode.Watch)
        {
            anim.PlayAllCoins(() =>
            {
                RefreshTable(data, anim);
                MessageEndCallback();
            });
            return;
        }
        RefreshTable(data, anim);
        MessageEndCallback();
    }

    //回合结束，轮到下一个玩家：打出的牌进弃牌堆；显示的座位（自己或观战的）结束回合或换了视角时，手牌也进弃牌堆，再发新的手牌
    private void Recv_OVERTURN(MessageBaseBean msg)
    {
        JsonData data = JsonMapper.ToObject(msg.body);
        Dominion_Animation anim = GetAnimation();
        // Read before RefreshAllGameData overwrites NowActionUserid with the next player.
        int overUserid = Dominion_Data.Instance().NowActionUserid;
        // A new hand is dealt when the shown seat ends its turn, or when a spectator's next
        // watched seat differs, for example a move from user 5 to user 8.
        bool newHand = IsShownUser(overUserid) || (Dominion_Data.runMode == Dominion_RunMode.Watch && Dominion_Data.Instance().nextwatchUserid != Dominion_Data.Instance().watchUserid);
        // Runs after the shown cards, and the hand when needed, have gone to the discard pile.
        Action turn = () =>
        {
            RefreshAllGameData(data);
            // A spectator follows the player picked for the next turn.
            if (Dominion_Data.runMode == Dominion_RunMode.Watch)
            {
                // Switched after newHand was computed, so the deal below shows the new seat's
                // hand.
                Dominion_Data.Instance().watchUserid = Dominion_Data.Instance().nextwatchUserid;
            }
            if (anim == null)
            {
                MessageEndCallback();
                return;
            }
            // The discard pile and its top image still show the player whose turn ended.
            anim.ChangeAbandonCardWithUserid(overUserid);
            anim.transAbandonRoot.GetComponent<Dominion_AbandonController>().ChangeTopImage(overUserid);
            Dominion_UIRootController uiRoot = anim.transUIRoot.GetComponent<Dominion_UIRootController>();
            Action end = () =>
            {
                uiRoot.ChangeTurn(Dominion_Data.Instance().NowActionUserid);
                uiRoot.UI_RefreshPlayerData();
                // Only the player now acting gets the play state.
                anim.handCtrl.HandCardStatus = Dominion_Data.Instance().isOpenInteraction ? HandCardStatus.DaPai : HandCardStatus.OutTurn;
                uiRoot.ShowActionButton(Dominion_Data.Instance().NowActionPlayerData);
                MessageEndCallback();
            };
            if (newHand)
            {
                // The deal animation ends the message through end.
                anim.pro.DealCards(end);
                return;
            }
            end();
        };
        if (anim == null)
        {
            turn();
            return;
        }
        // A lambda has no type of its own, so it is cast to Action to match turn in the
        // conditional.
        anim.ClearShownCard(anim.transAbandonRoot, newHand ? (Action)(() => anim.ClearHandCard(turn)) : turn);
    }

    //游戏结束
    private void Recv_GAMEOVER(MessageBaseBean msg)
    {
        JsonData data = JsonMapper.ToObject(msg.body);
        // The game is over; pending messages are dropped, and the flag is cleared here since
        // MessageEndCallback is not called.
        messageQueue.Clear();
        bmessageIsExecutting = false;

        string userID = NetManager.Instance().userData.userid.ToString();
        // Spectators and replays judge the win from the watched seat.
        if (Dominion_Data.runMode == Dominion_RunMode.Watch || Dominion_Data.runMode == Dominion_RunMode.PlayVideo)
        {
            userID = Dominion_Data.Instance().watchUserid.ToString();
        }
        List<int> userSortList = JsonMapper.ToObject<List<int>>(data["usersort"].ToJson());
        // The first user id in usersort counts as the winner; an empty list plays the failure
        // music.
        if (userSortList.Count > 0 && userSortList[0].ToString() == userID)
        {
            Dominion_AudioManager.Instance().PlayVectoryMusic();
        }
        else
        {
            Dominion_AudioManager.Instance().PlayFailureMusic();
        }

        // Without the scene only the music plays.
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas == null)
        {
            return;
        }
        Transform gameEnd = canvas.transform.Find("GameEnd");
        gameEnd.gameObject.SetActive(true);
        gameEnd.GetComponent<Dominion_GameEndController>().RefreshScore(data);
    }

    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        Reset();
        // Set again after Reset, so messages arriving during recovery are queued until Recv_START
        // ends the rebuild.
        bmessageIsExecutting = true;
        Recv_START(msg, true);
    }

    public override void RefreshMembersInRoom()
    {
        // No scene, or no procedure on it, means no seats to mark offline.
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas == null)
        {
            return;
        }
        Dominion_GameProcedure procedure = canvas.GetComponent<Dominion_GameProcedure>();
        if (procedure != null)
        {
            procedure.RefreshAllMembersOffLine();
        }
    }

    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }
        // The path finds UIRoot under the Canvas; without it the gift is dropped.
        GameObject uiRoot = GameObject.Find("Canvas/UIRoot");
        if (uiRoot == null)
        {
            return;
        }
        Dominion_UIRootController uiRootCtrl = uiRoot.GetComponent<Dominion_UIRootController>();
        // A gift from the local user plays the send animation; gifts from others play the receive
        // one.
        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            uiRootCtrl.StartDominionSendGiftAnim(receiveGiftData);
        }
        else
        {
            uiRootCtrl.PlayDominionGiftAnim(receiveGiftData);
        }
    }

    public override void GameSceneLoadComplete()
    {
    }

    #region 录像相关
    public static void ResetBeforeLoadDominion(Dominion_RunMode runMode)
    {
        // Static, so it can be set before any receiver or scene exists, and it decides
        // isOpenInteraction for every later message.
        Dominion_Data.runMode = runMode;
    }

    /// <summary>
    /// The replay wait after each message, in seconds: longest for the start, while the table is
    /// dealt, and 0 for an empty message.
    /// </summary>
    public float GetReplayMessageDelayTime(string msg)
    {
        float delayTime = 0f;
        if (string.IsNullOrEmpty(msg)) { return delayTime; }
        // The recorded line is parsed only to read its code; for example, 702 gives 1.5 seconds.
        MessageBaseBean msgObj = JsonMapper.ToObject<MessageBaseBean>(msg);
        switch (msgObj.code)
        {
            case 700://开始
                delayTime = 5f;
                break;
            case 799://结束
                delayTime = 0f;
                break;
            default:
                delayTime = 1.5f;
                break;
        }
        return delayTime;
    }
    #endregion
}
