/*
 * Dispatches duel-game network messages to an INetRecvMsgDuelCallback, normally the Duel_Game
 * component found on the "Game" object at construction. RecvMessageInGame parses each message's
 * JSON body according to its code and calls the matching callback. For several codes, when
 * Duel_AnimationManager reports an animation playing, the whole message is handed to the manager
 * through SetNetStep and dispatch stops there. A single latestMessage slot can be stored and later
 * dispatched again. GetReplayMessageDelayTime maps a serialized message to a fixed delay per code.
 * Messages other than game-data sync are dropped until Duel_Game.gameScenceFine is true, which
 * ResetBeforeLoadDuel sets along with the run mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class NetRecvMsgDuel : NetRecvMsgBase
{
    /// <summary>
    /// Receiver of every decoded message. The constructor sets it when a Duel_Game exists;
    /// otherwise it is set through setNetRecvMessageCallback.
    /// </summary>
    public INetRecvMsgDuelCallback recvMessageCallback;
    /// <summary>
    /// A single slot, not a queue: each SetDelayRecvMessage call overwrites the previous message.
    /// </summary>
    MessageBaseBean latestMessage;

    public NetRecvMsgDuel() : base()
    {
        // Looks up the scene object named "Game" once. If the object or its Duel_Game component is
        // absent, recvMessageCallback stays unset until setNetRecvMessageCallback is called.
        GameObject gameObj = GameObject.Find("Game");
        if (gameObj != null)
        {  //決闘のとき
            Duel_Game duelGameComponent = gameObj.GetComponent<Duel_Game>();
            if (duelGameComponent != null)
            {
                setNetRecvMessageCallback(duelGameComponent);
            }
        }
    }

    public void setNetRecvMessageCallback(INetRecvMsgDuelCallback recvMessageCallback)
    {
        this.recvMessageCallback = recvMessageCallback;
    }

    public void SetDelayRecvMessage(MessageBaseBean msg)
    {
        latestMessage = msg;
    }

    public MessageBaseBean GetLatestMessage()
    {
        return latestMessage;
    }

    /// <summary>
    /// Dispatches the stored message again with an empty message string, and does nothing when none
    /// has been stored. The slot is not cleared, so calling this twice dispatches the same message
    /// twice.
    /// </summary>
    public void RecvMessageInGame()
    {
        if (latestMessage != null)
        {
            RecvMessageInGame(string.Empty, latestMessage);
        }
    }


    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        // Until Duel_Game.gameScenceFine is true, only CODE_SYN_GAME_DATA gets through; every
        // other code is dropped here, not kept.
        if (!Duel_Game.gameScenceFine && msg.code != (int)NetRecvMsgCode.CODE_SYN_GAME_DATA)
        {
            return;
        }

        LitJson.JsonData jsonData = null;

        switch (msg.code)
        {
            case (int)NetRecvMsgCode.CODE_INIT_GAME_DATA:
                // Each case parses msg.body on its own. Int arrays are converted by serializing
                // the JSON node back to text and deserializing that text as int[].
                jsonData = LitJson.JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvInitGameData((int)jsonData["playerId"],
                                                        LitJson.JsonMapper.ToObject<int[]>(jsonData["wonders"].ToJson()),
                                                        LitJson.JsonMapper.ToObject<int[]>(jsonData["develops"].ToJson()),
                                                        (int)jsonData["turn"]);
                break;

            case (int)NetRecvMsgCode.CODE_SELECT_WONDER_CARD_COMPLETE:
                jsonData = LitJson.JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvSelectWonderCardComplete((int)jsonData["playerId"], (int)jsonData["turn"],
                                                                    (int)jsonData["confirmId"], LitJson.JsonMapper.ToObject<int[]>(jsonData["cardNo"].ToJson()));
                break;

            case (int)NetRecvMsgCode.CODE_GAME_START:
                jsonData = LitJson.JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvGameStart((int)jsonData["playerId"], (int)jsonData["eraAge"], (int)jsonData["conflictIndicator"],
                                                    LitJson.JsonMapper.ToObject<int[]>(jsonData["eraData"].ToJson()));
                break;

            case (int)NetRecvMsgCode.CODE_NEW_ERA_GAME_START:
                // While an animation plays, the raw message goes to the animation manager under
                // the NewEra step and the body is not parsed here.
                if (Duel_AnimationManager.Instance.IsPlaying())
                {
                    Duel_AnimationManager.Instance.SetNetStep((int)Duel_AnimationManager.NetStep.NewEra, msg);
                    return;
                }
                jsonData = LitJson.JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvNewEraGameStart((int)jsonData["playerId"], (int)jsonData["eraAge"], (int)jsonData["startType"],
                                                            LitJson.JsonMapper.ToObject<int[]>(jsonData["cards"].ToJson()));
                break;

            case (int)NetRecvMsgCode.CODE_SELECT_DEVELOP_CARD_COMPLETE:
                jsonData = LitJson.JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvSelectedDevelopCardComplete((int)jsonData["playerId"], (int)jsonData["develop"]);
                break;

            case (int)NetRecvMsgCode.CODE_NEW_ERA_PLAYER_START_ACTION:
                jsonData = LitJson.JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvNewEraPlayerStartAction((int)jsonData["playerId"]);
                break;
            
            case (int)NetRecvMsgCode.CODE_BUILD_ABANDON_CARD_COMPLETE:
                {
                    // The complete callback runs before the action check. So if the nested action
                    // is Develop and an animation is playing, the same message is passed to
                    // SetNetStep after OnRecvBuildAbandonCardComplete has already fired.
                    Duel_AnimationManager.Instance.StartToDelayMessage();
                    jsonData = LitJson.JsonMapper.ToObject(msg.body);
                    recvMessageCallback.OnRecvBuildAbandonCardComplete((int)jsonData["playerId"], (int)jsonData["eraCard"]);

                    // The nested action.actionType picks a follow-up. Only Develop has one here;
                    // any other value ends after the complete callback.
                    int actionResult = (int)jsonData["action"]["actionType"];

                    switch (actionResult)
                    {
                        case (int)(NetRespPlayerActionType.Develop):
                            {
                                if (Duel_AnimationManager.Instance.IsPlaying())
                                {
                                    Duel_AnimationManager.Instance.SetNetStep((int)Duel_AnimationManager.NetStep.SelectedDevelopCardStart, msg);
                                    return;
                                }
                                recvMessageCallback.OnRecvSelectedDevelopCardStart((int)jsonData["playerId"], LitJson.JsonMapper.ToObject<int[]>(jsonData["action"]["develop"].ToJson()), (int)jsonData["action"]["from"]);
                            }
                            break;
                        default:
                            break;
                    }
                }
                break;


            case (int)NetRecvMsgCode.CODE_ABANDON_HAND_CARD_COMPLETE:
                jsonData = LitJson.JsonMapper.ToObject(msg.body);
                Duel_AnimationManager.Instance.StartToDelayMessage();
                recvMessageCallback.OnRecvAbandonOppoHandCardComplete((int)jsonData["playerId"], (int)jsonData["rivalId"], (int)jsonData["cardNo"],
                                                                        (int)jsonData["abandonType"]);
                break;

            case (int)NetRecvMsgCode.CODE_GAME_TURN_SELECTED_CARD_COMPLETE:
                {
                    jsonData = LitJson.JsonMapper.ToObject(msg.body);
                    Duel_AnimationManager.Instance.StartToDelayMessage();
                    // Same pattern: the complete callback always fires, then action.actionType
                    // picks one follow-up start callback. For example, actionType Abandon with no
                    // animation playing calls OnRecvBuildAbandonCardStart with action.abandonEra;
                    // while an animation plays, the message goes to SetNetStep under
                    // BuildAbandonCardStart instead.
                    recvMessageCallback.OnRecvSelectedCardComplete((int)jsonData["playerId"], (int)jsonData["eraCard"], (int)jsonData["wonderCard"], (int)jsonData["actionType"]);

                    int actionResult = (int)jsonData["action"]["actionType"];

                    switch (actionResult)
                    {
                        case (int)(NetRespPlayerActionType.Eliminate): //カード削除
                            if (Duel_AnimationManager.Instance.IsPlaying())
                            {
                                Duel_AnimationManager.Instance.SetNetStep((int)Duel_AnimationManager.NetStep.AbandonOppoHandCardStart, msg);
                                return;
                            }
                            recvMessageCallback.OnRecvAbandonOppoHandCardStart((int)jsonData["playerId"], (int)jsonData["action"]["rivalId"],
                                                                                LitJson.JsonMapper.ToObject<int[]>(jsonData["action"]["rivalCards"].ToJson()),
                                                                                (int)jsonData["action"]["abandonType"]);
                            break;
                        case (int)(NetRespPlayerActionType.Develop): //研究開発
                            if (Duel_AnimationManager.Instance.IsPlaying())
                            {
                                Duel_AnimationManager.Instance.SetNetStep((int)Duel_AnimationManager.NetStep.SelectedDevelopCardStart, msg);
                                return;
                            }
                            recvMessageCallback.OnRecvSelectedDevelopCardStart((int)jsonData["playerId"], LitJson.JsonMapper.ToObject<int[]>(jsonData["action"]["develop"].ToJson()), (int)jsonData["action"]["from"]);
                            break;
                        case (int)(NetRespPlayerActionType.Abandon): //建設放棄
                            if (Duel_AnimationManager.Instance.IsPlaying())
                            {
                                Duel_AnimationManager.Instance.SetNetStep((int)Duel_AnimationManager.NetStep.BuildAbandonCardStart, msg);
                                return;
                            }
                            recvMessageCallback.OnRecvBuildAbandonCardStart((int)jsonData["playerId"], LitJson.JsonMapper.ToObject<int[]>(jsonData["action"]["abandonEra"].ToJson()));
                            break;
                        default:
                            break;
                    }
                }
                break;

            case (int)NetRecvMsgCode.CODE_SELECT_GAME_TURN_PLAYER:
                // The animation check comes before parsing, so a deferred message's body is not
                // parsed here.
                if (Duel_AnimationManager.Instance.IsPlaying())
                {
                    Duel_AnimationManager.Instance.SetNetStep((int)Duel_AnimationManager.NetStep.GameTurnPlayer, msg);
                    return;
                }
                jsonData = LitJson.JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvGameTurnPlayer((int)jsonData["playerId"]);
                break;

            case (int)NetRecvMsgCode.CODE_GAME_OVER:
                if (Duel_AnimationManager.Instance.IsPlaying())
                {
                    Duel_AnimationManager.Instance.SetNetStep((int)Duel_AnimationManager.NetStep.GameOver, msg);
                    return;
                }
                jsonData = LitJson.JsonMapper.ToObject(msg.body);
                // The whole body is round-tripped through JSON text into a Duel_GameOverData
                // object.
                recvMessageCallback.OnRecvGameOver(LitJson.JsonMapper.ToObject<Duel_GameOverData>(jsonData.ToJson()));
                break;

            case (int)NetRecvMsgCode.CODE_SYN_GAME_DATA:
                jsonData = LitJson.JsonMapper.ToObject(msg.body);
                // Sync is the one code accepted while gameScenceFine is false; its body becomes a
                // Duel_GameRestoreData.
                recvMessageCallback.OnRecvGameDataSyn(LitJson.JsonMapper.ToObject<Duel_GameRestoreData>(jsonData.ToJson()));
                break;

            case 500:
                jsonData = LitJson.JsonMapper.ToObject(msg.body);
                // Code 500 bodies are forwarded only when they carry a playerId key; the
                // IDictionary cast provides the key test. Bodies without that key are ignored.
                if (((IDictionary)jsonData).Contains("playerId")){
                    recvMessageCallback.OnRecvErrorMessage((int)jsonData["playerId"], (int)jsonData["errorCode"]);
                }
                break;

            default:
                break;
        }
    }

    public void RecvFlushRoomPlayers()
    {
        // Null-checked because the callback may never have been set.
        if (recvMessageCallback != null)
        {
            recvMessageCallback.OnRecvFlushRoomPlayers();
        }
    }

    /// <summary>
    /// Returns 0 for a null or empty string and for codes not listed. It also returns 0 for a
    /// turn-selected message whose action type is not Eliminate, Develop or Abandon. Example:
    /// CODE_GAME_TURN_SELECTED_CARD_COMPLETE with action.actionType Develop yields 7.0.
    /// </summary>
    public float GetReplayMessageDelayTime(string msg){
        float delayTime = 0;
        //パラメータに異常値がある場合
        if (msg == null || msg.Length <= 0)
        {
            return delayTime;
        }
        MessageBaseBean recvMsg = LitJson.JsonMapper.ToObject<MessageBaseBean>(msg);
        //決闘
        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(recvMsg.body);
        switch (recvMsg.code)
        {
            case (int)NetRecvMsgCode.CODE_INIT_GAME_DATA:
                delayTime = 3.0f;
                break;

            case (int)NetRecvMsgCode.CODE_SELECT_WONDER_CARD_COMPLETE:
                delayTime = 3.0f;
                break;

            case (int)NetRecvMsgCode.CODE_GAME_START:
                delayTime = 7.0f;
                break;

            case (int)NetRecvMsgCode.CODE_NEW_ERA_GAME_START:
                delayTime = 10.0f;
                break;

            case (int)NetRecvMsgCode.CODE_SELECT_DEVELOP_CARD_COMPLETE:
                delayTime = 3.0f;
                break;

            case (int)NetRecvMsgCode.CODE_NEW_ERA_PLAYER_START_ACTION:
                delayTime = 3.0f;
                break;

            case (int)NetRecvMsgCode.CODE_BUILD_ABANDON_CARD_COMPLETE:
                delayTime = 4.0f;
                break;

            case (int)NetRecvMsgCode.CODE_ABANDON_HAND_CARD_COMPLETE:
                delayTime = 3.0f;
                break;

            case (int)NetRecvMsgCode.CODE_GAME_TURN_SELECTED_CARD_COMPLETE:
                int actionResult = (int)jsonData["action"]["actionType"];
                switch (actionResult)
                {
                    case (int)(NetRespPlayerActionType.Eliminate): //カード削除
                    case (int)(NetRespPlayerActionType.Develop): //研究開発
                    case (int)(NetRespPlayerActionType.Abandon): //建設放棄
                        delayTime = 7.0f;
                        break;
                    default:
                        delayTime = 0.0f;
                        break;
                }
                break;

            case (int)NetRecvMsgCode.CODE_SELECT_GAME_TURN_PLAYER:
                delayTime = 7.0f;
                break;

            case (int)NetRecvMsgCode.CODE_GAME_OVER:
                delayTime = 15.0f;
                break;

            default:
                break;
        }

        return delayTime;
    }

    public override void DataSync(string message, MessageBaseBean msg, LitJson.JsonData jsonData)
    {
        // Ignores message and jsonData and dispatches msg again, so the same gameScenceFine gate
        // applies.
        RecvMessageInGame(string.Empty, msg);
    }

    public override void RefreshMembersInRoom()
    {
        RecvFlushRoomPlayers();
    }

    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }
        // A gift whose userid matches the local user plays through the GiftDlg on
        // Canvas/ImageGift; any other gift plays on the Duel_Game component. Either path does
        // nothing if the object or component is missing.
        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            GameObject imageGiftObj = GameObject.Find("Canvas/ImageGift");
            if (imageGiftObj != null)
            {
                GiftDlg giftDlg = imageGiftObj.GetComponent<GiftDlg>();
                if (giftDlg != null)
                {
                    giftDlg.StartDuelSendGiftAnim(receiveGiftData);
                }
            }
        }
        else
        {
            GameObject duelGameObj = GameObject.Find("Game");
            if (duelGameObj != null)
            {
                Duel_Game duelGame = duelGameObj.GetComponent<Duel_Game>();
                if (duelGame != null)
                {
                    duelGame.PlayDuelGiftAnim(receiveGiftData);
                }
            }
        }
    }

    public override void GameSceneLoadComplete(){
    }


    /// <summary>
    /// Sets static run state before the duel scene loads. Replay mode is kept as is. Otherwise a
    /// room with maxNum 1 is Single. A larger room is Online when the local user id is found among
    /// the room members (index 0 or higher) and Watch when it is not; for example, index -1 in a
    /// two-seat room gives Watch.
    /// </summary>
    public static void ResetBeforeLoadDuel(RunMode mode)
    {
        // Opening the gate here lets RecvMessageInGame accept all codes from the start of the new
        // duel.
        Duel_Game.gameScenceFine = true;
        if (mode == RunMode.Replay)
        {
            Duel_Game.runMode = RunMode.Replay;
        }
        else
        {
            UserData userData = NetManager.Instance().userData;
            if (userData.curRoomData.maxNum == 1)
            {
                Duel_Game.runMode = RunMode.Single;
            }
            else
            {
                if (userData.GetIndexOfRoomMemberDataByUserID(userData.userid) >= 0)
                {
                    Duel_Game.runMode = RunMode.Online;
                }
                else
                {
                    Duel_Game.runMode = RunMode.Watch;
                }
            }
        }
    }
}
