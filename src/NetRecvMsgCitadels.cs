/*
 * Turns in-game messages into typed calls on an INetRecvMsgCitadelsCallback, normally the
 * Cita_Game component found on the Game object when this receiver is built. Each code picks the
 * JSON fields to read, and nested objects are serialised back with ToJson and mapped onto data
 * classes. The static gameScenceFine flag gates everything: until the scene reports loaded, only
 * UpdateScene gets through. ResetBeforeLoadCitadels clears that flag before loading, or sets it at
 * once for replays, and picks the run mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class NetRecvMsgCitadels : NetRecvMsgBase
{
    /// <summary>
    /// Set by the constructor or later through setNetRecvMessageCallback. DataSync skips its work
    /// while this is null.
    /// </summary>
    public INetRecvMsgCitadelsCallback recvMessageCallback;

    /// <summary>
    /// If Game or Cita_Game isn't in the scene yet, the callback stays unset until
    /// setNetRecvMessageCallback is called.
    /// </summary>
    public NetRecvMsgCitadels()
    {
        GameObject go = GameObject.Find("Game");
        if (go != null)
        {
            var citadelsGame = go.GetComponent<Cita_Game>();
            if (citadelsGame != null)
            {
                setNetRecvMessageCallback(citadelsGame);
            }
        }
    }

    public void setNetRecvMessageCallback(INetRecvMsgCitadelsCallback recvMessageCallback)
    {
        this.recvMessageCallback = recvMessageCallback;
    }

    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        Debug.Log("NetRecvMsgCitadels RecvMessageInGame");
        // Until the scene is ready only UpdateScene passes. UpdateScene itself has no case below,
        // so it is parsed and then ends in default.
        if (!Cita_Game.gameScenceFine && msg.code != (int)Citadels_NetMsgDefine.recvMsgCode.UpdateScene)
        {
            return;
        }

        var jsondata = LitJson.JsonMapper.ToObject(msg.body);

        switch (msg.code)
        {
            case (int)Citadels_NetMsgDefine.recvMsgCode.GameReady:
                // Nested objects are written back to JSON text and mapped onto the typed player
                // and table classes.
                recvMessageCallback.OnRecvInitGameInfo(
                    LitJson.JsonMapper.ToObject<List<Cita_PlayerData>>(jsondata["playerDatas"].ToJson()),
                    LitJson.JsonMapper.ToObject<Cita_TableData>(jsondata["tableData"].ToJson()));
                break;

            case (int)Citadels_NetMsgDefine.recvMsgCode.GameInitNewRound:
                recvMessageCallback.OnRecvInitNewRound(LitJson.JsonMapper.ToObject<Cita_TableData>(jsondata["tableData"].ToJson()));
                break;

            case (int)Citadels_NetMsgDefine.recvMsgCode.SelectRoleStart:
                recvMessageCallback.OnRecvSelectHeroRoleStart((int)jsondata["userid"], (int)jsondata["timeout"], (bool)jsondata["isLast"]);
                break;

            case (int)Citadels_NetMsgDefine.recvMsgCode.SelectRoleComplete:
                recvMessageCallback.OnRecvSelectHeroRoleComplete((int)jsondata["userid"], (int)jsondata["heroid"], (bool)jsondata["isLast"]);
                break;

            case (int)Citadels_NetMsgDefine.recvMsgCode.PlayerActionStart:
                recvMessageCallback.OnRecvPlayerActionStart((int)jsondata["heroid"], (int)jsondata["timeout"]);
                break;

            case (int)Citadels_NetMsgDefine.recvMsgCode.PlayerActionComplete:
                recvMessageCallback.OnRecvPlayerActionComplete((int)jsondata["userid"], (int)jsondata["heroid"]);
                break;

            case (int)Citadels_NetMsgDefine.recvMsgCode.PlayerActionPickCoin:
                recvMessageCallback.OnRecvPlayerActionPickCoin((int)jsondata["userid"]);
                break;

            // The cards array is mapped to a list of int ids before the callback.
            case (int)Citadels_NetMsgDefine.recvMsgCode.PlayerActionPickCardAskfor:
                recvMessageCallback.OnRecvPlayerActionPickCardAskfor((int)jsondata["userid"],
                    LitJson.JsonMapper.ToObject<List<int>>(jsondata["cards"].ToJson()));
                break;

            case (int)Citadels_NetMsgDefine.recvMsgCode.PlayerActionPickCardComplete:
                recvMessageCallback.OnRecvPlayerActionPickCardComplete((int)jsondata["userid"],
                    (int)jsondata["cardid"]);
                break;

            case (int)Citadels_NetMsgDefine.recvMsgCode.PlayerActionBuildCard:
                recvMessageCallback.OnRecvPlayerActionBuildCard(
                    (int)jsondata["userid"], (int)jsondata["cardid"]);
                break;

            // Skill data and its result are separate objects, each mapped to its own class.
            case (int)Citadels_NetMsgDefine.recvMsgCode.PlayerActionUseSkill:
                recvMessageCallback.OnRecvPlayerActionUseSkill((int)jsondata["userid"],
                    LitJson.JsonMapper.ToObject<Cita_SkillData>(jsondata["skilldata"].ToJson()),
                    LitJson.JsonMapper.ToObject<Cita_SkillResult>(jsondata["skillresult"].ToJson()));

                break;

            case (int)Citadels_NetMsgDefine.recvMsgCode.scoreData:
                recvMessageCallback.OnRecvGameOver(LitJson.JsonMapper.ToObject<List<Cita_GameOverPlayerResult>>(jsondata["gameOver"].ToJson()));
                break;

            case (int)Citadels_NetMsgDefine.recvMsgCode.DataErrorMessage:
                recvMessageCallback.OnRecvPlayerDataError((int)jsondata["userid"], (string)jsondata["dataError"]);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Parses msg.body itself instead of using the passed jsonData, then hands the user id and the
    /// whole recovery object to the callback.
    /// </summary>
    public override void DataSync(string message, MessageBaseBean msg, LitJson.JsonData jsonData)
    {
        if (recvMessageCallback != null)
        {
            LitJson.JsonData dataJson = LitJson.JsonMapper.ToObject(msg.body);

            recvMessageCallback.OnRecvGameDataSyn((int)dataJson["userid"],
                LitJson.JsonMapper.ToObject<Cita_GameRecoverData>(dataJson["gameRecoverData"].ToJson()));
        }
    }

    /// <summary>
    /// Opens the gate in RecvMessageInGame once the scene has loaded.
    /// </summary>
    public override void GameSceneLoadComplete()
    {
        Cita_Game.gameScenceFine = true;
    }

    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }

        // Gifts are dropped while no Cita_Game instance exists.
        if (Cita_Game.Instance() == null)
        {
            return;
        }

        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            //自己发送礼物
            Cita_Game.Instance().PlaySendGiftAnim(receiveGiftData);
        }
        else
        {
            //接收到礼物
            Cita_Game.Instance().PlayReceiveGiftAnim(receiveGiftData);
        }
    }

    /// <summary>
    /// Replays open the gate at once and run as Watch. Otherwise the gate stays closed until
    /// GameSceneLoadComplete: a room with maxNum 1 runs Single, a local user found among the
    /// members plays Online, and anyone else watches.
    /// </summary>
    public static void ResetBeforeLoadCitadels(RunMode mode)
    {
        Cita_Game.gameScenceFine = false;

        if (mode == RunMode.Replay)
        {
            Cita_Game.gameScenceFine = true;
            Cita_Game.SetRunMode(RunMode.Watch);
            return;
        }

        var userdata = NetManager.Instance().userData;

        if (userdata.curRoomData.maxNum == 1)//单机
        {
            Cita_Game.SetRunMode(RunMode.Single);
        }
        else if (userdata.GetIndexOfRoomMemberDataByUserID(userdata.userid)>=0)
        {
            Cita_Game.SetRunMode(RunMode.Online);
        }
        else
        {
            Cita_Game.SetRunMode(RunMode.Watch);
        }
    }

    public override void RefreshMembersInRoom()
    {
        Cita_Game.Instance().OnRecvFlushRoomPlayers();
    }
}
