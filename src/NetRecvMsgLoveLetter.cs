/*
 * Receives in-game network messages for a card game and turns their JSON bodies into updates of
 * the shared LLData state. It then drives the LLGame scene objects to animate those updates. Codes
 * 1000–1099 enter through RecvMessageInGame: table text (1013) and countdowns (1014) are handled
 * at once, and every other code runs one at a time. ExecuteMessage marks a message as running, and
 * the last step of the handler's animation chain calls MessageEndCallback, which starts the next
 * queued message. Most handlers first merge the body into LLData through RefreshAllGameData and
 * then choose animations from that updated state. A backlog of more than twenty queued messages
 * wipes everything and reloads the scene.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Owns the per-game message queue and a busy flag. ExecuteMessage sets the flag;
/// MessageEndCallback, Reset, RequestRecoverData and Recv_GAMEOVER clear it. Incoming queued-type
/// messages wait in the queue only while the flag is set.
/// </summary>
public class NetRecvMsgLoveLetter : NetRecvMsgBase
{
    /// <summary>
    /// Messages that arrived while another one was still animating, kept in arrival order. They
    /// leave the queue one at a time through MessageEndCallback, or all at once when the queue is
    /// cleared.
    /// </summary>
    private Queue<MessageBaseBean> messageQueue = new Queue<MessageBaseBean>();

    //消息是否正在执行中，执行完毕后需要调用回调MessageEndCallback
    private bool bmessageIsExecutting;

    /// <summary>
    /// Adds no setup of its own; the queue starts empty and the busy flag starts false.
    /// </summary>
    public NetRecvMsgLoveLetter() : base() { }

    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        //只处理该游戏相关的消息
        if (msg.code < 1000 || msg.code > 1099)
        {
            // Codes outside 1000–1099 are dropped here. For example, 999 and 1100 both return
            // without effect.
            return;
        }

        // Codes 1013 and 1014 bypass the queue, so a table message or a countdown runs at once
        // even in the middle of a long card animation. Every other code is serialized behind the
        // busy flag.
        switch (msg.code)
        {
            case 1013: Recv_GAMEMESSAGE(msg); break;  //桌面消息
            case 1014: Recv_TIMENUM(msg); break;  //倒计时通知
            default:
                //游戏正在处理消息时，将消息放入队列
                if (bmessageIsExecutting)
                {
                    messageQueue.Enqueue(msg);
                    // The check follows the enqueue, so recovery starts when the 21st message
                    // waits: 20 queued plus one more gives Count 21 > 20. In replay mode
                    // RequestRecoverData returns early, so the queue can keep growing there.
                    if (messageQueue.Count > 20)
                    {
                        RequestRecoverData();
                    }
                }
                else
                {
                    // Nothing is running, so the message starts now. ExecuteMessage sets the busy
                    // flag before the handler runs.
                    ExecuteMessage(msg);
                }
                break;
        }
    }

    public void Reset()
    {
        // Drops pending messages without running them and clears the busy flag. The next message
        // received therefore starts immediately instead of waiting for an end callback from an
        // earlier message.
        messageQueue.Clear();
        bmessageIsExecutting = false;
    }

    //消息执行完毕后的回调
    public void MessageEndCallback()
    {
        // The flag is cleared before dequeuing because ExecuteMessage sets it again. A handler
        // that ends synchronously calls back into here from inside ExecuteMessage, so a run of
        // instant messages is drained by nested calls rather than by a loop.
        bmessageIsExecutting = false;
        // With an empty queue the flag simply stays false, and the next RecvMessageInGame call
        // executes its message directly.
        if (messageQueue.Count != 0)
        {
            MessageBaseBean msg = messageQueue.Dequeue();
            ExecuteMessage(msg);
        }
    }

    //消息由消息队列转向执行
    private void ExecuteMessage(MessageBaseBean msg)
    {
        // Every handler below receives MessageEndCallback and must call it on each path, early
        // exits included. Otherwise the flag stays set, later messages pile up, and the 20-message
        // limit forces recovery.
        bmessageIsExecutting = true;
        switch (msg.code)
        {
            case 1000: Recv_START(msg, MessageEndCallback); break;
            case 1001: Recv_CHUJU(msg, MessageEndCallback); break;
            // Recv_DAPAI and Recv_KANPAI only call the callback, so codes 1002 and 1003 finish at
            // once and keep the queue moving.
            case 1002: Recv_DAPAI(msg, MessageEndCallback); break;
            case 1003: Recv_KANPAI(msg, MessageEndCallback); break;
            case 1004: Recv_QIPAI(msg, MessageEndCallback); break;
            case 1005: Recv_GUOPAI(msg, MessageEndCallback); break;
            case 1006: Recv_ZHIXING(msg, MessageEndCallback); break;
            case 1007: Recv_READYACTION(msg, MessageEndCallback); break;
            case 1011: Recv_GAMEKEYINFO(msg, MessageEndCallback); break;
            case 1015: Recv_COMPAREBEFOREEND(msg, MessageEndCallback); break;
            case 1012: Recv_OVERTURN(msg, MessageEndCallback); break;
            case 1099:
                // Game over never calls MessageEndCallback. Recv_GAMEOVER clears the flag and the
                // queue itself, so messages queued behind it are discarded; a client-side 1099
                // just ends normally.
                if (msg.fromserver) { Recv_GAMEOVER(msg); }
                else { MessageEndCallback(); }
                break;
            // Codes in range but not listed, such as 1009, end immediately so nothing stalls
            // behind them.
            default: MessageEndCallback(); break;
        }
    }

    private void RequestRecoverData()
    {
        // During replay the queue and data are left as they are and no reload happens.
        if (LLData.runMode == LLRunMode.PlayVideo)
        {
            return;
        }
        // The queue and the shared data are wiped before the scene reload, so no stale message
        // runs against the new scene. The mode is forced back to Net.
        bmessageIsExecutting = false;
        messageQueue.Clear();
        LLData.Instance().ResetData();
        LLData.runMode = LLRunMode.Net;

        NetManager.Instance().ResendRequest();
        // Reloading the LoveLetter scene replaces the objects that the handlers look up through
        // LLGame.GetLLGameScript and GameObject.Find.
        SceneManager.LoadScene("LoveLetter");
    }

    //初始化
    private void Recv_START(MessageBaseBean msg, Action messageEndCallback)
    {
        // Messages not marked fromserver are finished without effect. The same guard opens most
        // handlers below, and each of them still calls the end callback.
        if (!msg.fromserver)
        {
            messageEndCallback();
            return;
        }

        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.Overturn);

        // The player list is rebuilt from scratch: ResetData first, then one LLPlayerData per room
        // member in room-list order. Positional arrays in later bodies are matched against this
        // order.
        LLData.Instance().ResetData();

        JsonData data = JsonMapper.ToObject(msg.body);

        //房间内所有玩家Id
        foreach (RoomMemberData rmd in NetManager.Instance().userData.roomMemberDataList)
        {
            LLPlayerData playerData = new LLPlayerData();
            playerData.userid = rmd.userid;
            LLData.Instance().allPlayerData.Add(playerData);
        }

        //如果只有一个玩家，加入机器人
        if (NetManager.Instance().userData.roomMemberDataList.Count == 1)
        {
            // A lone member gets a second seat with userid 0, so a one-person room still holds two
            // entries. For example, members [42] give players [42, 0].
            LLPlayerData playerRobot = new LLPlayerData();
            playerRobot.userid = 0;
            LLData.Instance().allPlayerData.Add(playerRobot);
        }

        // Runs only after the player list exists, because hand cards are matched to players by
        // userid and the per-player arrays by list index.
        RefreshAllGameData(data);

        GameObject canvas = GameObject.Find("Canvas");
        // Without a Canvas or an LLGame script, the data above is still updated but no UI is
        // built, and the message ends at once.
        if (canvas == null)
        {
            messageEndCallback();
            return;
        }

        LLGame llGame = LLGame.GetLLGameScript();
        if (llGame == null)
        {
            messageEndCallback();
            return;
        }

        //更新场次数(第几轮)
        if (data.Contains("gamenum"))
        {
            int gamenum = (int)data["gamenum"];
            llGame.RefreshRound(gamenum);
        }

        bool showStartCard = false;
        // The false initial value makes this depend on runMode alone, so the start card is shown
        // only during replay.
        showStartCard = showStartCard || LLData.runMode == LLRunMode.PlayVideo;
        // The end callback is handed to Recv_InitGameData, so the next queued message waits until
        // the table setup it drives has finished.
        llGame.Recv_InitGameData(messageEndCallback, false, showStartCard);
    }

    //出局
    private void Recv_CHUJU(MessageBaseBean msg, Action messageEndCallback)
    {
        if (!msg.fromserver)
        {
            messageEndCallback();
            return;
        }

        GameObject canvas = GameObject.Find("Canvas");
        if (canvas == null)
        {
            messageEndCallback();
            return;
        }

        JsonData data = JsonMapper.ToObject(msg.body);

        // A body without outuserid changes nothing and only ends the message.
        if (data.Contains("outuserid"))
        {
            int outuserid = (int)data["outuserid"];
            // The out player's view is the playerRoot child named by that player's index as text.
            // For example, index 2 finds child "2".
            int playerIndex = LLData.GetPlayerIndex(outuserid);

            LLGame llGame = LLGame.GetLLGameScript();
            if (llGame == null)
            {
                messageEndCallback();
                return;
            }

            LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.beOut);

            // The looked-up child must exist and carry an LLPlayer. Its look switches to out
            // before the message ends.
            LLPlayer llPlayer = llGame.playerRoot.Find(playerIndex.ToString()).GetComponent<LLPlayer>();
            llPlayer.ChangePlayerToOut();
            messageEndCallback();
        }
        else
        {
            messageEndCallback();
        }
    }

    //出牌
    private void Recv_DAPAI(MessageBaseBean msg, Action messageEndCallback)
    {
        messageEndCallback();
    }

    //查看牌
    private void Recv_KANPAI(MessageBaseBean msg, Action messageEndCallback)
    {
        messageEndCallback();
    }

    //弃牌
    private void Recv_QIPAI(MessageBaseBean msg, Action messageEndCallback)
    {
        if (!msg.fromserver)
        {
            messageEndCallback();
            return;
        }

        JsonData data = JsonMapper.ToObject(msg.body);
        RefreshAllGameData(data);

        // cardcode is read without a Contains check, so a discard body must carry it. Hands and
        // piles have already been merged by this point.
        int cardcode = (int)data["cardcode"];
        //王妃弃牌 立即结束游戏时，客户端没有播放弃牌语音，特殊补播
        if (cardcode == (int)eLLCardType.Princess)
        {
            // Only a discarded Princess plays a card sound here; other discards play no audio in
            // this handler.
            LLAudioManager.Instance().PlayCardSound(cardcode);
        }

        messageEndCallback();
    }

    //摸牌
    private void Recv_GUOPAI(MessageBaseBean msg, Action messageEndCallback)
    {
        if (!msg.fromserver)
        {
            messageEndCallback();
            return;
        }

        JsonData data = JsonMapper.ToObject(msg.body);
        RefreshAllGameData(data);

        int userid = (int)data["userid"];
        int cardCode = (int)data["cardcode"];

        LLGame llGame = LLGame.GetLLGameScript();
        if (llGame == null)
        {
            messageEndCallback();
            return;
        }

        //发牌没结束，不播此动画
        if (!llGame.isInit)
        {
            // The hand data was merged above, so skipping here only skips the draw animation while
            // isInit is false.
            messageEndCallback();
            return;
        }

        // Choupai receives the end callback, so the queue advances only after the drawn-card
        // animation completes.
        llGame.readyCardRoot.GetComponent<LLReadyCardRootController>().Choupai(userid, cardCode, messageEndCallback);
    }

    //操作牌
    public void Recv_ZHIXING(MessageBaseBean msg, Action callback)
    {
        // Resolves a played card in three steps: merge the body, locate the Transform of the
        // played card, then run a per-card animation chain whose last step calls the wrapped
        // callback.
        if (!msg.fromserver)
        {
            callback();
            return;
        }

        JsonData data = JsonMapper.ToObject(msg.body);
        RefreshAllGameData(data);

        int userid = (int)data["userid"];
        int cardcode = (int)data["cardcode"];

        LLPlayerData playerData = LLData.Instance().GetPlayerDataWithUserid(userid);
        LLPlayerData toPlayerData = null;
        bool containsToUser = data.Contains("touserid");
        // When the body has no touserid, -2 stays as the target and is still passed to CheckIsSelf
        // below. toPlayerData then stays null, and every branch that reads it sits under
        // containsToUser.
        int touserid = -2;
        if (containsToUser)
        {
            touserid = (int)data["touserid"];
            toPlayerData = LLData.Instance().GetPlayerDataWithUserid(touserid);
        }

        LLGame llGame = LLGame.GetLLGameScript();
        if (llGame == null)
        {
            callback();
            return;
        }

        //自己发送消息才为true，通过GAMEROOT存在的时间判断的话，点击打出牌一瞬间其实牌已经结束，再次点击时报错
        bool isSelf = false || (NetManager.Instance().CheckIsSelf(userid));
        bool isSelfIsToUser = false || (NetManager.Instance().CheckIsSelf(touserid));

        Transform playOutCard = llGame.handCardRoot.GetComponent<LLHandCardRoot>().PlayOutCardTrans;
        // Wraps the caller's callback so that every exit of this method clears the captured
        // playOutCard local before control returns to the queue.
        Action messageEndCallback = () =>
        {
            playOutCard = null;
            callback();
        };

        // A card already stored in LLHandCardRoot.PlayOutCardTrans is used as is. Otherwise the
        // card is searched by cardcode, in the local hand for self or among the other player's
        // PlayerCard children, and the first match is stored back there.
        if (null == playOutCard)
        {
            if (isSelf)
            {
                foreach (Transform go in llGame.handCardRoot)
                {
                    if (go.GetComponent<LLCard>().cardCode == cardcode)
                    {
                        playOutCard = go;
                        llGame.handCardRoot.GetComponent<LLHandCardRoot>().PlayOutCardTrans = playOutCard;
                        break;
                    }
                }
            }
            else
            {
                int playerIndex = LLData.GetPlayerIndex(userid);
                Transform playerCardRoot = llGame.playerRoot.GetChild(playerIndex).Find("PlayerCard");
                // An opponent area holding fewer than two card objects is not searched, and the
                // message ends without sound or animation.
                if (playerCardRoot.childCount < 2)
                {
                    messageEndCallback();
                    return;
                }
                else
                {
                    foreach (Transform go in playerCardRoot)
                    {
                        if (go.GetComponent<LLCard>().cardCode == cardcode)
                        {
                            playOutCard = go;
                            llGame.handCardRoot.GetComponent<LLHandCardRoot>().PlayOutCardTrans = playOutCard;
                            break;
                        }
                    }
                }
            }
        }

        // If no child matches, for example when cardcode is not among the searched cards, the
        // message ends before any sound or animation.
        if (playOutCard == null)
        {
            messageEndCallback();
            return;
        }

        LLGame.GetLLGameScript().AddLayer(playOutCard);

        LLAudioManager.Instance().PlayCardSound(cardcode);

        LLHandCardRoot handCardRoot = llGame.handCardRoot.GetComponent<LLHandCardRoot>();
        LLPlayerRoot playerRoot = llGame.playerRoot.GetComponent<LLPlayerRoot>();
        LLAbandonCardController abandonCardController = llGame.abandonCardRoot.GetComponent<LLAbandonCardController>();

        // Each case decides between two flows. For self, the played card moves straight to the
        // discard pile; for others, it is first shown through PlayEndShowCard or ShowPlayOutCard.
        // Every path ends in messageEndCallback. Hands were replaced by the refresh above, so
        // checks here see the state after the play.
        switch ((eLLCardType)cardcode)
        {
            case eLLCardType.Guard:
                if (isSelf)
                {
                    //隐藏猜牌UI
                    LLGuardGuessPanel guardGuessPanel = llGame.guardGuessRoot.GetComponent<LLGuardGuessPanel>();
                    if (guardGuessPanel.CheckGuessPanelIsShow())
                    {
                        guardGuessPanel.HideGuessPanel();
                    }

                    //播放动画
                    if (containsToUser)
                    {
                        playerRoot.PlayEndShowCard(eLLCardType.Guard, data, 1f, () =>
                        {
                            // This self branch reads tocardcode unchecked, so a Guard body with a
                            // target must include it.
                            int tocardcode = (int)data["tocardcode"];

                            abandonCardController.ChangeAbandonTopImageWithCardCode(cardcode);
                            // A guess counts as right when the guessed code is in the target's
                            // refreshed hand. For example, guessing 3 against hand [3] plays show3
                            // and moves the target's card to the pile, while hand [5] only plays
                            // showWrong.
                            if (toPlayerData.playerhandcard.Contains(tocardcode))
                            {
                                //猜对了
                                LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.show3);
                                playerRoot.ShowPlayerCardAndMoveToAbandon(touserid, 1f, () =>
                                {
                                    handCardRoot.RefreshHandCardLayout();
                                    abandonCardController.ChangeAbandonTopImage();
                                    messageEndCallback();
                                });
                            }
                            else
                            {
                                //猜错了
                                LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.showWrong);
                                handCardRoot.RefreshHandCardLayout();
                                abandonCardController.ChangeAbandonTopImage();
                                messageEndCallback();
                            }
                        });
                    }
                    else
                    {
                        playerRoot.MoveCardToAbandon(playOutCard, playOutCard.GetComponent<Canvas>(), null, null, () =>
                        {
                            handCardRoot.RefreshHandCardLayout();
                            abandonCardController.ChangeAbandonTopImage();
                            messageEndCallback();
                        });
                    }
                }
                else
                {
                    //播放动画
                    playerRoot.PlayEndShowCard(eLLCardType.Guard, data, 1f, () =>
                    {
                        abandonCardController.ChangeAbandonTopImageWithCardCode(cardcode);

                        //更新其他人手牌
                        if (containsToUser)
                        {
                            if (data.Contains("tocardcode"))
                            {
                                int tocardcode = (int)data["tocardcode"];
                                if (toPlayerData.playerhandcard.Contains(tocardcode))
                                {
                                    // When the correctly guessed target is the local player, the
                                    // own hand is revealed and discarded, and showWrong is played
                                    // instead of show3.
                                    if (isSelfIsToUser)
                                    {
                                        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.showWrong);
                                        handCardRoot.ShowHandCardAndMoveToAbandon(() =>
                                        {
                                            abandonCardController.ChangeAbandonTopImage();
                                            messageEndCallback();
                                        });
                                    }
                                    else
                                    {
                                        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.show3);
                                        //猜对了
                                        playerRoot.ShowPlayerCardAndMoveToAbandon(touserid, 1f, () =>
                                        {
                                            abandonCardController.ChangeAbandonTopImage();
                                            messageEndCallback();
                                        });
                                    }
                                }
                                else
                                {
                                    LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.showWrong);
                                    //猜错了
                                    messageEndCallback();
                                }
                            }
                            else
                            {
                                // A target without tocardcode ends the message without refreshing
                                // the pile top.
                                messageEndCallback();
                            }
                        }
                        else
                        {
                            abandonCardController.ChangeAbandonTopImage();
                            messageEndCallback();
                        }
                    });
                }
                break;
            case eLLCardType.Priest:
                //打出牌
                //更新自己手牌
                if (isSelf)
                {
                    if (containsToUser)
                    {
                        // Own Priest with a target: after the card reaches the pile, the target's
                        // card is shown on their seat, then the hand layout is refreshed before
                        // ending.
                        playerRoot.MoveCardToAbandon(playOutCard, playOutCard.GetComponent<Canvas>(), null, null, () =>
                        {
                            abandonCardController.ChangeAbandonTopImage();
                            playerRoot.ShowCardOnPlayer(touserid, 1f, true, () =>
                            {
                                handCardRoot.RefreshHandCardLayout();
                                messageEndCallback();
                            });
                        });
                    }
                    else
                    {
                        playerRoot.MoveCardToAbandon(playOutCard, playOutCard.GetComponent<Canvas>(), null, null, () =>
                        {
                            handCardRoot.RefreshHandCardLayout();
                            abandonCardController.ChangeAbandonTopImage();
                            messageEndCallback();
                        });
                    }
                }
                else
                {
                    playerRoot.PlayEndShowCard(eLLCardType.Priest, data, 1f, () =>
                    {
                        abandonCardController.ChangeAbandonTopImage();
                        messageEndCallback();
                    });
                }
                break;
            case eLLCardType.Baron:
                // The Baron chain is built once and either run directly for self, or after
                // ShowPlayOutCard reveals an opponent's card. Both sides therefore share the same
                // pile move and compare step.
                Action playCardCallback = () =>
                {
                    playerRoot.MoveCardToAbandon(playOutCard, playOutCard.GetComponent<Canvas>(), null, null, () =>
                    {
                        if (containsToUser)
                        {
                            abandonCardController.ChangeAbandonTopImageWithCardCode(cardcode);
                            playerRoot.PlayEndShowCard(eLLCardType.Baron, data, 1f, () =>
                            {
                                abandonCardController.ChangeAbandonTopImage();
                                messageEndCallback();
                            });
                        }
                        else
                        {
                            handCardRoot.RefreshHandCardLayout();
                            messageEndCallback();
                        }
                    });
                };
                if (isSelf)
                {
                    playCardCallback();
                }
                else
                {
                    playerRoot.ShowPlayOutCard(playOutCard, 1f, playCardCallback);
                }
                break;
            case eLLCardType.Handmaid:
                if (isSelf)
                {
                    //自己打出女仆
                    playerRoot.MoveCardToAbandon(playOutCard, playOutCard.GetComponent<Canvas>(), null, null, () =>
                    {
                        handCardRoot.RefreshHandCardLayout();
                        // Handmaid refreshes the guarded marker on the seat of the player who
                        // played it, found by index under playerRoot.
                        int playerIndex = LLData.GetPlayerIndex(userid);
                        GameObject otherPlayerGameObj = llGame.playerRoot.GetChild(playerIndex).gameObject;
                        otherPlayerGameObj.GetComponent<LLPlayer>().RefreshPlayerIsGuarded();
                        //更新牌顶牌
                        abandonCardController.ChangeAbandonTopImage();
                        messageEndCallback();
                    });
                }
                else
                {
                    playerRoot.PlayEndShowCard(eLLCardType.Handmaid, data, 1f, () =>
                    {
                        //更新玩家UI
                        int playerIndex = LLData.GetPlayerIndex(userid);
                        GameObject otherPlayerGameObj = llGame.playerRoot.GetChild(playerIndex).gameObject;
                        otherPlayerGameObj.GetComponent<LLPlayer>().RefreshPlayerIsGuarded();
                        //更新牌顶牌
                        abandonCardController.ChangeAbandonTopImage();
                        messageEndCallback();
                    });
                }
                break;
            case eLLCardType.Prince:
                if (isSelf)
                {
                    //如果自己对自己出牌
                    if (isSelfIsToUser)
                    {
                        // Prince on oneself: the card goes to the pile and is shown on top. The
                        // remaining own hand is then revealed and discarded, and only afterwards
                        // is the normal pile top restored.
                        playerRoot.MoveCardToAbandon(playOutCard, playOutCard.GetComponent<Canvas>(), null, null, () =>
                        {
                            abandonCardController.ChangeAbandonTopImageWithCardCode(cardcode);
                            handCardRoot.RefreshHandCardLayout();
                            //更新自己手牌 放牌动画播放
                            handCardRoot.ShowHandCardAndMoveToAbandon(() =>
                            {
                                abandonCardController.ChangeAbandonTopImage();
                                messageEndCallback();
                            });
                        });
                    }
                    else//自己打牌对其他人
                    {
                        //播放动画
                        playerRoot.PlayEndShowCard(eLLCardType.Prince, data, 1f, () =>
                        {
                            abandonCardController.ChangeAbandonTopImageWithCardCode(cardcode);
                            playerRoot.ShowPlayerCardAndMoveToAbandon(touserid, 1f, () =>
                            {
                                handCardRoot.RefreshHandCardLayout();
                                abandonCardController.ChangeAbandonTopImage();
                                messageEndCallback();
                            });
                        });
                    }
                }
                else //其他人打牌
                {
                    playerRoot.PlayEndShowCard(eLLCardType.Prince, data, 1f, () =>
                    {
                        // For an opponent's Prince, the played card's code is shown on the pile
                        // first. The discarded target hand then comes from the local hand or from
                        // the target's seat.
                        abandonCardController.ChangeAbandonTopImageWithCardCode(cardcode);
                        //如果被目标是自己
                        if (isSelfIsToUser)
                        {
                            handCardRoot.ShowHandCardAndMoveToAbandon(() =>
                            {
                                abandonCardController.ChangeAbandonTopImage();
                                messageEndCallback();
                            });
                        }
                        else
                        {
                            playerRoot.ShowPlayerCardAndMoveToAbandon(touserid, 1f, () =>
                            {
                                abandonCardController.ChangeAbandonTopImage();
                                messageEndCallback();
                            });
                        }
                    });
                }
                break;
            case eLLCardType.King:
                Action kingCallback = () =>
                {
                    playerRoot.MoveCardToAbandon(playOutCard, playOutCard.GetComponent<Canvas>(), null, null, () =>
                    {
                        abandonCardController.ChangeAbandonTopImage();

                        if (containsToUser)
                        {
                            // King swaps using index 0 of both refreshed hands, so each of the two
                            // hands must hold at least one card after the play.
                            playerRoot.ExchangeCard(userid, touserid,
                                playerData.playerhandcard[0], toPlayerData.playerhandcard[0],
                                () =>
                                {
                                    handCardRoot.RefreshHandCardLayout();
                                    messageEndCallback();
                                });
                        }
                        else
                        {
                            handCardRoot.RefreshHandCardLayout();
                            messageEndCallback();
                        }
                    });
                };
                if (isSelf)
                {
                    kingCallback();
                }
                else
                {
                    playerRoot.ShowPlayOutCard(playOutCard, 1f, kingCallback);
                }
                break;
            case eLLCardType.Countess:
                //打出牌
                //更新自己手牌
                if (isSelf)
                {
                    playerRoot.MoveCardToAbandon(playOutCard, playOutCard.GetComponent<Canvas>(), null, null, () =>
                    {
                        handCardRoot.RefreshHandCardLayout();
                        abandonCardController.ChangeAbandonTopImage();
                        messageEndCallback();
                    });
                }
                else
                {
                    playerRoot.PlayEndShowCard(eLLCardType.Countess, data, 1f, () =>
                    {
                        abandonCardController.ChangeAbandonTopImage();
                        messageEndCallback();
                    });
                }
                break;
            case eLLCardType.Princess:
                //打出牌
                //更新自己手牌
                handCardRoot.RefreshHandCardLayout();
                // A played Princess gets no move animation; only the layout and the pile top are
                // refreshed.
                abandonCardController.ChangeAbandonTopImage();
                messageEndCallback();
                break;
        }
    }

    //主角显示
    private void Recv_READYACTION(MessageBaseBean msg, Action messageEndCallback)
    {
        if (!msg.fromserver)
        {
            messageEndCallback();
            return;
        }

        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.Overturn);

        JsonData data = JsonMapper.ToObject(msg.body);
        RefreshAllGameData(data);

        // Only bodies that name the acting player update the round, the seat UI and the turn
        // animation. The message then ends immediately, because none of these steps takes the
        // callback.
        if (data.Contains("nowactionuserid"))
        {
            int nowactionuserid = (int)data["nowactionuserid"];
            LLGame llGame = LLGame.GetLLGameScript();
            if (llGame == null)
            {
                messageEndCallback();
                return;
            }

            if (data.Contains("gamenum"))
            {
                int gamenum = (int)data["gamenum"];
                llGame.RefreshRound(gamenum);
            }

            //刷新玩家状态
            llGame.RefreshAllPlayerGameUI();

            //刷新状态帧动画
            llGame.playerRoot.GetComponent<LLPlayerRoot>().ExchangeFrameAnimaForTurn();

            // The turn prompt appears only when the acting player is local and isOpenInteraction
            // is set; both branches end the message the same way.
            if (NetManager.Instance().CheckIsSelf(nowactionuserid))
            {
                //弹出提示语
                if (LLData.Instance().isOpenInteraction)
                {
                    llGame.ShowTips("你的回合，请出牌");
                }

                messageEndCallback();
            }
            else
            {
                messageEndCallback();
            }
        }
        else
        {
            messageEndCallback();
        }
    }

    //游戏关键信息
    private void Recv_GAMEKEYINFO(MessageBaseBean msg, Action messageEndCallback)
    {
        if (!msg.fromserver)
        {
            messageEndCallback();
            return;
        }

        // Key-info bodies are not parsed; the message only holds its place in the queue order.
        messageEndCallback();
    }

    //比牌之前停牌动画
    private void Recv_COMPAREBEFOREEND(MessageBaseBean msg, Action messageEndCallback)
    {
        if (!msg.fromserver)
        {
            messageEndCallback();
            return;
        }

        JsonData data = JsonMapper.ToObject(msg.body);
        RefreshAllGameData(data);

        GameObject canvas = GameObject.Find("Canvas");
        if (canvas == null)
        {
            messageEndCallback();
            return;
        }

        LLGame llGame = LLGame.GetLLGameScript();
        if (llGame == null)
        {
            messageEndCallback();
            return;
        }

        // count reaches allPlayerData.Count - 1 exactly once, at the last increment. For example,
        // with players A (self, active), B (active) and C (out): C bumps count to 1 during the
        // loop, A's reveal bumps it to 2, and B's reveal sees 2 and ends the message.
        int count = 0;
        foreach (LLPlayerData pData in LLData.Instance().allPlayerData)
        {
            if (pData.playerhandcard.Count > 0 && pData.playerisout == 0)
            {
                if (NetManager.Instance().CheckIsSelf(pData.userid))
                {
                    llGame.handCardRoot.GetComponent<LLHandCardRoot>().ShowHandCardAndMoveToAbandon(() =>
                    {
                        if (count == LLData.Instance().allPlayerData.Count - 1)
                        {
                            messageEndCallback();
                        }
                        ++count;
                    });
                }
                else
                {
                    LLPlayerRoot playerRoot = llGame.playerRoot.GetComponent<LLPlayerRoot>();
                    playerRoot.ShowPlayerCardAndMoveToAbandon(pData.userid, 2, () =>
                    {
                        if (count == LLData.Instance().allPlayerData.Count - 1)
                        {
                            messageEndCallback();
                        }
                        ++count;
                    });
                }
            }
            else
            {
                if (count == LLData.Instance().allPlayerData.Count - 1)
                {
                    messageEndCallback();
                }
                ++count;
            }
        }
    }

    //比牌比大小
    private void Recv_OVERTURN(MessageBaseBean msg, Action messageEndCallback)
    {
        if (!msg.fromserver)
        {
            messageEndCallback();
            return;
        }

        LLGame llGame = LLGame.GetLLGameScript();
        if (llGame == null)
        {
            messageEndCallback();
            return;
        }

        //摊牌动画
        JsonData data = JsonMapper.ToObject(msg.body);
        // iscompare is read unchecked. A value of 1 goes straight to the scoring UI; any other
        // value first reveals and discards every remaining hand.
        int iscompare = (int)data["iscompare"];
        if (iscompare == 1)
        {
            OverTurnHandleGameUI(llGame, data, messageEndCallback);
        }
        else
        {
            // Uses the same counting as the pre-compare reveal, with 1.5 instead of 2 for
            // opponents. The last step to finish runs OverTurnHandleGameUI, which passes the end
            // callback on.
            int count = 0;
            foreach (LLPlayerData pData in LLData.Instance().allPlayerData)
            {
                if (pData.playerhandcard.Count > 0 && pData.playerisout == 0)
                {
                    if (NetManager.Instance().CheckIsSelf(pData.userid))
                    {
                        llGame.handCardRoot.GetComponent<LLHandCardRoot>().ShowHandCardAndMoveToAbandon(() =>
                        {
                            if (count == LLData.Instance().allPlayerData.Count - 1)
                            {
                                OverTurnHandleGameUI(llGame, data, messageEndCallback);
                            }
                            ++count;
                        });
                    }
                    else
                    {
                        LLPlayerRoot playerRoot = llGame.playerRoot.GetComponent<LLPlayerRoot>();
                        playerRoot.ShowPlayerCardAndMoveToAbandon(pData.userid, 1.5f, () =>
                         {
                             if (count == LLData.Instance().allPlayerData.Count - 1)
                             {
                                 OverTurnHandleGameUI(llGame, data, messageEndCallback);
                             }
                             ++count;
                         });
                    }
                }
                else
                {
                    if (count == LLData.Instance().allPlayerData.Count - 1)
                    {
                        OverTurnHandleGameUI(llGame, data, messageEndCallback);
                    }
                    ++count;
                }
            }
        }
    }

    //比大小处理UI
    private void OverTurnHandleGameUI(LLGame llGame, JsonData data, Action messageEndCallback)
    {
        // Data is merged first, so the round, the cleared board and the player UI built from
        // scoreUserIds all read the new values. OverTurnInitGameUI finally receives the end
        // callback.
        RefreshAllGameData(data);

        List<int> scoreUserIds = null;
        if (data.Contains("scoreuserids"))
        {
            // scoreuserids is optional; when it is missing, null is passed to
            // RefreshAllPlayerGameUI.
            scoreUserIds = JsonMapper.ToObject<List<int>>(data["scoreuserids"].ToJson());
        }

        //更新场次数(第几轮)
        if (data.Contains("gamenum"))
        {
            int gamenum = (int)data["gamenum"];
            llGame.RefreshRound(gamenum);
        }

        llGame.OverTurnClearGameUI();
        //刷新所有玩家状态
        llGame.RefreshAllPlayerGameUI(scoreUserIds);

        llGame.OverTurnInitGameUI(messageEndCallback);
    }

    //游戏结束
    public void Recv_GAMEOVER(MessageBaseBean msg)
    {
        if (!msg.fromserver)
        {
            return;
        }
        // Clearing the flag and the queue stands in for the end callback. Anything queued before
        // game over is dropped, and the next message runs at once.
        bmessageIsExecutting = false;
        messageQueue.Clear();
        JsonData data = JsonMapper.ToObject(msg.body);

        LLGameEndController.GameEndData endData = new LLGameEndController.GameEndData();

        if (data.Keys.Contains("time"))
        {
            endData.time = (int)data["time"];
        }

        if (data.Keys.Contains("turnnum"))
        {
            endData.turnnum = (int)data["turnnum"];
        }

        int userid = NetManager.Instance().userData.userid;
        // Per-user values are stored under keys built from the local userid. For example, userid
        // 42 reads exp_42, stand_42 and gold_42; missing keys leave the endData defaults.
        string expKey = string.Format("exp_{0}", userid);
        if (data.Keys.Contains(expKey))
        {
            endData.exp = (int)data[expKey];
        }

        string winNumKey = string.Format("stand_{0}", userid);
        if (data.Keys.Contains(winNumKey))
        {
            endData.stand = (int)data[winNumKey];
        }

        string goldKey = string.Format("gold_{0}", userid);
        if (data.Keys.Contains(goldKey))
        {
            endData.gold = (int)data[goldKey];
        }

        if (data.Keys.Contains("players"))
        {
            endData.PlayerDatas = JsonMapper.ToObject<List<LLGameEndController.PlayerEndData>>(data["players"].ToJson());

            if (data.Keys.Contains("playerscore"))
            {
                List<int> scores = JsonMapper.ToObject<List<int>>(data["playerscore"].ToJson());
                // Scores are matched to players by position, so playerscore must hold at least as
                // many entries as players.
                for (int i = 0; i < endData.PlayerDatas.Count; i++)
                {
                    endData.PlayerDatas[i].playerscore = scores[i];
                }

                foreach (string key in data.Keys)
                {
                    if (key.Contains("sort_"))
                    {
                        int sort = (int)data[key];

                        // Remove(0, 5) drops the five-character prefix, so sort_42 gives user 42.
                        // A userid not found in the list leaves every entry unchanged.
                        int userId = int.Parse(key.Remove(0, 5));
                        int index = endData.PlayerDatas.FindIndex(d => { return d.userid == userId; });
                        if (index != -1)
                        {
                            endData.PlayerDatas[index].sort = sort;
                        }
                    }
                }

            }
            // Orders by sort, smallest first. The sort runs even when no playerscore was sent.
            endData.PlayerDatas.Sort((x, y) => { return x.sort.CompareTo(y.sort); });
        }


        // The end panel is the last step; this path has no end callback to call.
        LLGame.GetLLGameScript().ShowGameEndPanel(endData);
    }

    //倒计时
    private void Recv_TIMENUM(MessageBaseBean msg)
    {
        if (!msg.fromserver)
        {
            return;
        }
        // Runs outside the queue, so the countdown starts even while card animations are playing.
        LLGame llGame = LLGame.GetLLGameScript();
        if (llGame == null)
        {
            return;
        }

        JsonData data = JsonMapper.ToObject(msg.body);

        if (data.Contains("timenum"))
        {
            int timenum = (int)data["timenum"];
            llGame.abandonCardRoot.GetComponent<LLAbandonCardController>().StartCountDown(timenum);
        }
    }

    //桌面消息
    private void Recv_GAMEMESSAGE(MessageBaseBean msg)
    {
        if (!msg.fromserver)
        {
            return;
        }

        JsonData data = JsonMapper.ToObject(msg.body);

        if (data.Contains("content"))
        {
            string content = (string)data["content"];
            //个人消息
            if (data.Contains("userid"))
            {
                int userid = (int)data["userid"];
                // A body with userid is a personal message shown only to that user; without it,
                // every client shows the text.
                if (NetManager.Instance().CheckIsSelf(userid))
                {
                    CommonFunc.ShowMessage(content, 1.5f, null);
                }
            }
            else
            {
                CommonFunc.ShowMessage(content, 1.5f, null);
            }
        }
    }

    private void Recv_TOUXIANG(MessageBaseBean msg)
    {
        // Drops queued messages, finishes the game through CommonFunc, and resets the shared data
        // and the mode to Net.
        messageQueue.Clear();
        CommonFunc.FinishGame();
        LLData.Instance().ResetData();
        LLData.runMode = LLRunMode.Net;
    }

    private void Recv_RecoverData(MessageBaseBean msg)
    {
        if (!msg.fromserver)
        {
            return;
        }

        JsonData data = JsonMapper.ToObject(msg.body);
        // Snapshots addressed to another user are ignored. userid is read unchecked, so the body
        // must carry it.
        if (!NetManager.Instance().CheckIsSelf((int)data["userid"]))
        {
            return;
        }
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.Overturn);

        // Rebuilds the players the same way as the start message, including the userid 0 seat for
        // a lone member, before merging the snapshot.
        LLData.Instance().ResetData();

        //房间内所有玩家Id
        foreach (RoomMemberData rmd in NetManager.Instance().userData.roomMemberDataList)
        {
            LLPlayerData playerData = new LLPlayerData();
            playerData.userid = rmd.userid;
            LLData.Instance().allPlayerData.Add(playerData);
        }

        //如果只有一个玩家，加入机器人
        if (NetManager.Instance().userData.roomMemberDataList.Count == 1)
        {
            LLPlayerData playerRobot = new LLPlayerData();
            playerRobot.userid = 0;
            LLData.Instance().allPlayerData.Add(playerRobot);
        }

        RefreshAllGameData(data);

        LLGame llGame = LLGame.GetLLGameScript();
        if (llGame == null)
        {
            return;
        }

        //更新场次数(第几轮)
        if (data.Contains("gamenum"))
        {
            int gamenum = (int)data["gamenum"];
            llGame.RefreshRound(gamenum);
        }

        //根据数据重新构建界面
        llGame.Recv_InitGameData(
            () =>
            {
                //刷新牌顶牌
                LLAbandonCardController abandonCardController = llGame.abandonCardRoot.GetComponent<LLAbandonCardController>();
                // Runs after Recv_InitGameData finishes. For each player holding two cards, the
                // second card (index 1) is replayed as a draw, and the turn animation switches
                // after that draw or at once.
                abandonCardController.ChangeAbandonTopImage();

                //没回合将桌上的牌放上去     
                foreach (LLPlayerData playerData in LLData.Instance().allPlayerData)
                {
                    if (playerData.playerhandcard.Count > 1)
                    {
                        llGame.readyCardRoot.GetComponent<LLReadyCardRootController>().Choupai(playerData.userid, playerData.playerhandcard[1], () =>
                         {
                             llGame.playerRoot.GetComponent<LLPlayerRoot>().ExchangeFrameAnimaForTurn();
                         });
                    }
                    else
                    {
                        llGame.playerRoot.GetComponent<LLPlayerRoot>().ExchangeFrameAnimaForTurn();
                    }
                }
            },
            true, false);
    }

    //刷新玩家状态（出局，是否被守卫
    private void RefreshPlayerData(JsonData data)
    {
        // Body arrays are positional: entry i belongs to allPlayerData[i], so their order must
        // match the room order used to build the list. For example, playerisout [0,1] marks the
        // second player out.
        for (int i = 0; i < LLData.Instance().allPlayerData.Count; ++i)
        {
            LLPlayerData playerData = LLData.Instance().allPlayerData[i];
            if (data.Contains("playerscore"))
            {
                // The array is parsed again on every pass. Each parsed list must have an entry for
                // every index in allPlayerData.
                List<int> playerscores = JsonMapper.ToObject<List<int>>(data["playerscore"].ToJson());
                playerData.playerscore = playerscores[i];
            }

            if (data.Contains("playerisout"))
            {
                List<int> playerisout = JsonMapper.ToObject<List<int>>(data["playerisout"].ToJson());
                playerData.playerisout = playerisout[i];
            }

            if (data.Contains("playeriswudi"))
            {
                List<int> playeriswudi = JsonMapper.ToObject<List<int>>(data["playeriswudi"].ToJson());
                playerData.playeriswudi = playeriswudi[i];
            }
        }

        if (data.Contains("nowactionuserid"))
        {
            // nowactionuserid is stored only when present; otherwise the previous acting player
            // remains.
            LLData.Instance().NowActionUserid = (int)data["nowactionuserid"];
        }
    }

    //刷新玩家手牌
    private void RefreshAllGameData(JsonData data)
    {
        // Each pile list is replaced, not merged, and only when its key is present. Absent keys
        // keep the previous lists.
        if (data.Contains("paiduicards"))
        {
            LLData.Instance().paiduicards = JsonMapper.ToObject<List<int>>(data["paiduicards"].ToJson());
        }

        if (data.Contains("chupaicards"))
        {
            LLData.Instance().chupaicards = JsonMapper.ToObject<List<int>>(data["chupaicards"].ToJson());
        }

        if (data.Contains("removecard"))
        {
            LLData.Instance().removecard = JsonMapper.ToObject<List<int>>(data["removecard"].ToJson());
        }

        if (data.Contains("removecardfortwo"))
        {
            LLData.Instance().removecardfortwo = JsonMapper.ToObject<List<int>>(data["removecardfortwo"].ToJson());
        }

        if (data.Contains("playerhandcards"))
        {
            // playerhandcards is an object keyed by userid text. For example, {"42":[3,5]} sets
            // player 42's hand to [3,5]. A key with no matching player stops the loop, so keys
            // after it are not applied.
            var en = data["playerhandcards"].Keys.GetEnumerator();
            while (en.MoveNext())
            {
                string key = en.Current;
                List<int> playerHandCard = JsonMapper.ToObject<List<int>>(data["playerhandcards"][key].ToJson());

                LLPlayerData playerData = LLData.Instance().GetPlayerDataWithUserid(int.Parse(key));
                if (playerData == null)
                {
                    break;
                }
                playerData.playerhandcard = playerHandCard;
                playerData.userid = int.Parse(key);
            }
        }

        // Runs after the hands, so scores, out flags, the guarded flags and the acting player all
        // come from the same body.
        RefreshPlayerData(data);
    }

    private void Recv_RefreshMemberStatus()
    {
        RefreshMemberStatus();
    }

    //外部调用刷新房间内成员状态
    public void RefreshMemberStatus()
    {
        // Does nothing when no LLGame is present, so calls made before the scene exists are
        // ignored.
        LLGame llGame = LLGame.GetLLGameScript();
        if (llGame == null)
        {
            return;
        }
        llGame.RefreshAllMembersOffLine();
    }

    //必须实现的方法
    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        // Every DataSync message goes to Recv_RecoverData, which checks fromserver and the target
        // userid itself.
        Recv_RecoverData(msg);
    }

    //必须实现的方法
    public override void RefreshMembersInRoom()
    {
        // Room membership changes only refresh the offline markers through RefreshMemberStatus.
        Recv_RefreshMemberStatus();
    }

    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }
        // Gifts are shown only when Canvas/GameRoot holds an LLGame. A gift whose userid is the
        // local user runs StartLLSendGiftAnim; any other userid runs PlayLLGiftAnim.
        GameObject canvasGO = GameObject.Find("Canvas/GameRoot");
        if (canvasGO != null)
        {
            LLGame llGame = canvasGO.GetComponent<LLGame>();
            if (llGame == null) { return; }
            if (receiveGiftData.userid == NetManager.Instance().userData.userid)
            {
                llGame.StartLLSendGiftAnim(receiveGiftData);
            }
            else
            {
                llGame.PlayLLGiftAnim(receiveGiftData);
            }
        }
    }

    /// <summary>
    /// Has no work here; the table is built by the start and snapshot messages instead.
    /// </summary>
    public override void GameSceneLoadComplete()
    {
    }

    #region 录像相关
    public static void ResetBeforeLoadLoveLetter(LLRunMode runMode)
    {
        // Sets the static mode before the scene loads. Recv_START and RequestRecoverData read it
        // to decide replay behavior.
        LLData.runMode = runMode;
    }
    public float GetReplayMessageDelayTime(string msg)
    {
        float delayTime = 0f;
        if (string.IsNullOrEmpty(msg)) { return delayTime; }
        // Parses the raw message text and maps its code to a pause in seconds. For example, 1006
        // gives 3 and 1000 gives 2; empty text and unlisted codes give 0.
        MessageBaseBean msgObj = JsonMapper.ToObject<MessageBaseBean>(msg);
        switch (msgObj.code)
        {
            case 1000://开始
                delayTime = 2f;
                break;
            case 1001://出局信息
                delayTime = 0.3f;
                break;
            case 1002://打牌
                delayTime = 0f;
                break;
            case 1003://看牌
                delayTime = 0f;
                break;
            case 1004://弃牌
                delayTime = 0f;
                break;
            case 1005://摸牌
                delayTime = 1f;
                break;
            case 1006://操作牌
                delayTime = 3f;
                break;
            case 1007://主角显示
                delayTime = 0f;
                break;
            case 1011://游戏关键信息
                delayTime = 0f;
                break;
            case 1015://比牌之前停牌动画
                delayTime = 2f;
                break;
            case 1012://比大小
                delayTime = 2f;
                break;
            case 1099://游戏结束
                delayTime = 2f;
                break;
            case 1009://webRTC
                delayTime = 0;
                break;
            case 1013://桌面消息
                delayTime = 0;
                break;
            case 1014://倒计时通知
                delayTime = 0;
                break;
            default:
                delayTime = 0f;
                break;
        }
        return delayTime;
    }
    #endregion
}
