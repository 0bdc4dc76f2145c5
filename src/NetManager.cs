/*
 * Keeps the signed-in user's data and two XMPP connections: a room client whose messages go to
 * netRecvMsg.RecvMessageInGame, and a loudspeaker client whose messages go to
 * netLoudspeaker.RecvMessage. Joining a room runs a connect, then a join of userData.curRoomData's
 * chat room, then one of three paths: watch-mode scene loading, the hall's entry flow, or a game
 * recovery. Recovery sets isInRecoverStatus, resets the receive side, reconnects when needed, and
 * sends either the game's own recover request or a DataSync message. Every new connection first
 * closes the previous one of its kind.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using XMPP;

/// <summary>
/// 网络管理：用户数据，房间聊天通道（房间内消息）和喇叭通道（广播、匹配结果）
/// </summary>
public class NetManager
{
    /// <summary>
    /// A plain class, not a MonoBehaviour, so the instance and its data survive scene loads.
    /// </summary>
    private static NetManager instance = null;

    public static NetManager Instance()
    {
        if (instance == null)
        {
            instance = new NetManager();
        }
        return instance;
    }

    public UserData userData = new UserData();
    public SystemConfigData systemConfigData = new SystemConfigData();
    public NetSendMessage netSendMsg = new NetSendMessage();
    public NetRecvMessage netRecvMsg = new NetRecvMessage();
    public NetLoudspeaker netLoudspeaker = new NetLoudspeaker();

    /// <summary>
    /// OnRoomJoined resets it to false once it has used it.
    /// </summary>
    public bool watchModeWhenJoin = false;  // 加入时房间已在游戏中，以观战进入
    /// <summary>
    /// Set only by RecoverGame; nothing in this class clears it.
    /// </summary>
    public bool isInRecoverStatus = false;  // 等待同步数据中
    public bool enterRecordMode = false;    // 进入大厅后打开回放
    public bool joinRoomMode = false;       // 进入大厅后一键入座
    /// <summary>
    /// The jump methods set this after leaving the old room; this class never clears it.
    /// </summary>
    public bool jumpMode = false;           // 进入大厅后加入curRoomData指定的房间

    // 房间通道
    private XMPPClient roomClient;
    /// <summary>
    /// Assigned from JoinRoom once the room client connects. It is null before that and after
    /// CloseRoomClient, and SendMsgByRoom drops messages while it is null.
    /// </summary>
    public XMPPRoom room;

    // 喇叭通道
    private XMPPClient loudspeakerClient;

    #region 房间

    /// <summary>
    /// 连接房间聊天服务器并加入curRoomData的房间
    /// </summary>
    public void XMPPConnect(string host, int port)
    {
        // curRoomData is read when the connection succeeds, not now, so it must hold the target
        // room by then.
        ConnectRoom(host, port, OnRoomJoined);
    }

    private void ConnectRoom(string host, int port, Action<XMPPRoom> onJoined)
    {
        // Closing first keeps at most one room connection and nulls roomClient, so callbacks from
        // the old client are ignored.
        CloseRoomClient();

        roomClient = new XMPPClient(host, port);
        // Set before Connect so that no message arrives without a handler.
        roomClient.onMessage = netRecvMsg.RecvMessageInGame;
        roomClient.Connect(userData.userid, userData.nickname, (XMPPClient client) =>
        {
            // For example, a connect that finishes after a newer ConnectRoom or a RequestLeaveRoom
            // must not join a room.
            if (client != roomClient)
            {
                return;
            }
            RoomData roomData = userData.curRoomData;
            room = client.JoinRoom(roomData.chatid, roomData.nickName, roomData.password, onJoined);
        }, (XMPPClient client) =>
        {
            if (client != roomClient)
            {
                return;
            }
            // There is no retry here; CheckClient reconnects later, but only while
            // curRoomData.roomid is above 0.
            CommonFunc.ShowMessage("连接房间失败");
        });
    }

    /// <summary>
    /// 加入房间成功
    /// </summary>
    private void OnRoomJoined(XMPPRoom joinedRoom)
    {
        if (watchModeWhenJoin)
        {
            // 房间已在游戏中：以观战进入游戏场景，再向服务器请求当前游戏数据
            watchModeWhenJoin = false;
            JoinVoiceRoom();
            // The scene name is the GameType member name for userData.gameid.
            SwitchScene.nextSceneName = ((GameType)userData.gameid).ToString();
            // The receive reset and RecoverGame are handed to SwitchScene, so the recover request
            // is sent from there, not here.
            SwitchScene.beforeLoadAction = netRecvMsg.ResetBeforeLoadGameScene;
            SwitchScene.completeAction = RecoverGame;
            SceneManager.LoadScene(SceneName.Switch);
            return;
        }
        // In any other scene a join from XMPPConnect does nothing more, not even the voice join.
        if (SceneManager.GetActiveScene().name == SceneName.Hall)
        {
            GameObject hallObj = GameObject.Find("/Canvas/Hall");
            if (hallObj != null)
            {
                HallDlg hallDlg = hallObj.GetComponent<HallDlg>();
                if (!hallDlg.PrepareOnlineAIGameData())
                {
                    hallDlg.EnterRoom();
                }
            }
            // Voice joins even when no Canvas/Hall object is found.
            JoinVoiceRoom();
        }
    }

    /// <summary>
    /// 房间通道断开后重连，重连后恢复游戏
    /// </summary>
    private void ReconnectRoom()
    {
        RoomData roomData = userData.curRoomData;
        // There is nothing to rejoin when roomid is 0 or below, as after RequestLeaveRoom, or when
        // no host is stored.
        if (roomData.roomid <= 0 || string.IsNullOrEmpty(roomData.host))
        {
            return;
        }
        // This callback replaces OnRoomJoined, so hall entry and the voice join are not redone;
        // outside a game scene, the rejoin only restores the connection.
        ConnectRoom(roomData.host, roomData.port, (XMPPRoom joinedRoom) =>
        {
            if (CommonFunc.IsInGameScene())
            {
                RecoverGame();
            }
        });
    }

    private void CloseRoomClient()
    {
        if (room != null)
        {
            room.leave();
            room = null;
        }
        if (roomClient != null)
        {
            // The handler is detached before closing, so this client no longer feeds netRecvMsg.
            roomClient.onMessage = null;
            roomClient.Close();
            roomClient = null;
        }
    }

    /// <summary>
    /// 发送房间消息
    /// </summary>
    public void SendMsgByRoom(string json)
    {
        if (room == null)
        {
            return;
        }
        room.SendMessage(json);

        // After every sent message, the web side rechecks suspension, when WebSendMessage exists.
        if (WebSendMessage.Instance() != null)
        {
            WebSendMessage.Instance().CheckUserSuspended();
        }
    }

    /// <summary>
    /// 离开房间，不在房间中时调用也没关系
    /// </summary>
    public void RequestLeaveRoom()
    {
        // Each step tolerates having no room, so repeated calls only reset the data again.
        CloseRoomClient();

        if (GVoiceController.Instance() != null)
        {
            GVoiceController.Instance().QuitRoom();
        }

        // roomid -1 makes CheckClient skip and ReconnectRoom return early.
        userData.curRoomData.roomid = -1;
        userData.roomMemberDataList.Clear();
        userData.chatItemDataList.Clear();
    }

    /// <summary>
    /// 检查房间通道，断开了就重连
    /// </summary>
    public void CheckClient()
    {
        // Also covers a client closed by another path: a null roomClient while roomid is above 0
        // triggers a rejoin of curRoomData.
        if (userData.curRoomData.roomid > 0 && (roomClient == null || !roomClient.IsConnected))
        {
            ReconnectRoom();
        }
    }

    /// <summary>
    /// 重新加入房间（JoinRoomService返回后）
    /// </summary>
    public void HandleRoomJoinNative()
    {
        ReconnectRoom();
    }

    public bool CheckIsSelf(int userid)
    {
        return userid == userData.userid;
    }

    /// <summary>
    /// 恢复游戏：重置游戏后向服务器请求同步数据
    /// </summary>
    public void RecoverGame()
    {
        // Trace when disconnected: RecoverGame sets the flag and resets, ReconnectRoom rejoins,
        // and its callback in a game scene calls RecoverGame again. That second call finds the
        // client connected and sends the request, so the reset runs twice.
        isInRecoverStatus = true;
        netRecvMsg.ResetBeforeLoadRecover();

        if (roomClient == null || !roomClient.IsConnected)
        {
            // If ReconnectRoom returns early, no request is ever sent.
            ReconnectRoom();
            return;
        }
        SendRecoverRequest();
    }

    /// <summary>
    /// 重新请求当前游戏数据
    /// </summary>
    public void ResendRequest()
    {
        // Skips RecoverGame's flag, reset and connection check.
        SendRecoverRequest();
    }

    private void SendRecoverRequest()
    {
        // gameid is cast to GameType; the games listed here use their own recover message.
        switch ((GameType)userData.gameid)
        {
            case GameType.Carcassonne:
                netSendMsg.ccs.Send_RequestRecover();
                break;
            case GameType.Manila:
                netSendMsg.manila.Send_RequestRecover();
                break;
            case GameType.MrJack:
                netSendMsg.mrJack.Send_RequestRecover();
                break;
            case GameType.Duel:
                netSendMsg.duel.Send_RequestRecover();
                break;
            case GameType.Dominion:
                netSendMsg.dominion.Send_RequestRecover();
                break;
            case GameType.Art:
                netSendMsg.art.Send_RequestRecover();
                break;
            case GameType.Avalon:
                netSendMsg.avalon.Send_RequestRecover();
                break;
            case GameType.LoveLetter:
                netSendMsg.loveLetter.Send_RequestRecover();
                break;
            case GameType.MillionsOfDollars:
                netSendMsg.millionsOfDollars.Send_RequestRecover();
                break;
            case GameType.Citadels:
                netSendMsg.cita.Send_RequestRecover();
                break;
            case GameType.Uno:
                netSendMsg.uno.Send_RequestRecover();
                break;
            case GameType.Saboteur:
                netSendMsg.saboteur.Send_RequestRecover();
                break;
            case GameType.SpiceRoad:
                netSendMsg.spiceRoad.Send_RequestRecover();
                break;
            default:
                // 其余游戏：{"code":100,"body":"<userid>"}
                LitJson.JsonData sendData = new LitJson.JsonData();
                sendData["code"] = (int)MessageCode.DataSync;
                sendData["fromserver"] = false;
                // The id goes as a string: user 42 sends body "42", not a number.
                sendData["body"] = userData.userid.ToString();
                SendMsgByRoom(LitJson.JsonMapper.ToJson(sendData));
                break;
        }
    }

    /// <summary>
    /// 加入语音房间
    /// </summary>
    public void JoinVoiceRoom()
    {
        if (GVoiceController.Instance() != null)
        {
            // The voice room id is the room's chat id.
            GVoiceController.Instance().JoinRoom(userData.curRoomData.chatid);
        }
    }

    /// <summary>
    /// 跳转到指定房间（邀请、喇叭、跟随）：回到大厅后加入
    /// </summary>
    public void JumpIntoRoomForNormalMode(int gameid, int roomid, string password)
    {
        // Leaving first sets roomid to -1, so the target values must be written after it.
        RequestLeaveRoom();

        userData.gameid = gameid;
        userData.curRoomData.roomid = roomid;
        userData.curRoomData.password = password;
        jumpMode = true;

        SceneManager.LoadScene(SceneName.Hall);
    }

    /// <summary>
    /// 跳转到比赛房间
    /// </summary>
    public void JumpIntoRoomForCompetition(int gameid, int roomid)
    {
        RequestLeaveRoom();

        // Only this method sets competitionMode here, and nothing in this class clears it.
        userData.competitionMode = true;
        userData.gameid = gameid;
        userData.curRoomData.roomid = roomid;
        userData.curRoomData.password = string.Empty;
        jumpMode = true;

        SceneManager.LoadScene(SceneName.Hall);
    }

    #endregion

    #region 喇叭

    /// <summary>
    /// 连接喇叭服务器，连接成功后回调
    /// </summary>
    public void XMPPLoudspeakerClientConnect(string host, int port, Action<XMPPClient> connectCallback)
    {
        // Replaces any earlier loudspeaker client. The success callback must set onMessage, as
        // LoudspeakerConnectCallback does, because Connect here never sets it.
        CloseLoudspeakerClient();

        loudspeakerClient = new XMPPClient(host, port);
        loudspeakerClient.Connect(userData.userid, userData.nickname, connectCallback, (XMPPClient client) =>
        {
            // On failure, only a LoginDlg present in the scene is told; elsewhere the failure
            // passes silently.
            LoginDlg loginDlg = GameObject.FindObjectOfType<LoginDlg>();
            if (loginDlg != null)
            {
                loginDlg.LoginXMPPFailed();
            }
        });
    }

    public void LoudspeakerConnectCallback(XMPPClient client)
    {
        // Without this callback, no handler from this class is attached to the loudspeaker client.
        loudspeakerClient = client;
        client.onMessage = netLoudspeaker.RecvMessage;
    }

    public bool IsLoudspeakerClientConnected()
    {
        return loudspeakerClient != null && loudspeakerClient.IsConnected;
    }

    /// <summary>
    /// 检查喇叭通道，断开了就重连
    /// </summary>
    public void CheckLoudspeakerClient()
    {
        if (userData.userid == -1 || IsLoudspeakerClientConnected())
        {
            return;
        }
        // Reconnects with systemConfigData's trumpetServer and trumpetPort, through
        // LoudspeakerConnectCallback.
        XMPPLoudspeakerClientConnect(systemConfigData.trumpetServer, systemConfigData.trumpetPort, LoudspeakerConnectCallback);
    }

    private void CloseLoudspeakerClient()
    {
        if (loudspeakerClient != null)
        {
            loudspeakerClient.onMessage = null;
            loudspeakerClient.Close();
            loudspeakerClient = null;
        }
    }

    #endregion

    /// <summary>
    /// 关闭所有连接（退出登录、退出程序）
    /// </summary>
    public void ResetAllClient()
    {
        // Unlike RequestLeaveRoom, it leaves the voice room and curRoomData untouched.
        CloseRoomClient();
        CloseLoudspeakerClient();
    }
}
