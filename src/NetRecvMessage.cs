/*
 * Dispatches JSON messages from the server, first handling room-level codes itself and then
 * passing the rest to a per-game handler held in gameRecvMsg. RecvMessageInGame parses the
 * envelope, filters it by origin, game and recovery state, and routes known codes to the Recv_
 * methods, which update the shared data in NetManager.Instance().userData and refresh whichever
 * dialog the active scene has. A start message points SwitchScene at the game's scene and hooks
 * ResetBeforeLoadGameScene and PrepareAfterLoadComplete into it; Init, run after the switch,
 * builds the handler for the current gameid. A message that arrives while no handler exists sets a
 * cache flag, and Init answers it by resetting game state and asking the server for the room
 * status. The ResetBeforeLoad methods select per-game static resets for live play, spectating,
 * recovery and replay.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds no game logic of its own; the only state is the current handler and two flags that
/// together decide whether Init must re-query the room after a scene switch.
/// </summary>
public class NetRecvMessage {

    #region 游戏里接收

    /// <summary>
    /// The per-game handler; it is null until Init picks one for the current gameid, is null again
    /// after ResetAllRecv, and stays null for any gameid that Init's switch does not list.
    /// </summary>
    public NetRecvMsgBase gameRecvMsg;

    /// <summary>
    /// 是否有待处理的消息缓存
    /// </summary>
    private bool bMessageCache = false;

    /// <summary>
    /// 游戏中开始忽略 由于网络环境波动重传的消息
    /// </summary>
    private bool startIgnoreRecover = false;

    /// <summary>
    /// 接收服务器发送的消息
    /// </summary>
    /// <param name="message"></param>
    public void RecvMessageInGame(string message) {
        // Nothing here catches parse errors, so a malformed envelope throws out of this method
        // before any routing.
        MessageBaseBean msg = JsonMapper.ToObject<MessageBaseBean>(message);

        // Client-relayed messages (fromserver false) are dropped unless they are room chat or a
        // voice member ID update, or the current game is MrJack, where every relayed message goes
        // on to the routing below.
        if (!msg.fromserver) {
            if (msg.code == (int)MessageCode.ChatInRoom || msg.code == (int)MessageCode.VoiceMemberIDChange) {
                // room起作用
            } else {
                if (NetManager.Instance().userData.gameid != (int)GameType.MrJack) {
                    return;
                }
            }
        }

        // Destroy and CancelGame are checked before the body is looked at, so they are handled
        // even when the body is empty or not JSON.
        if (msg.code == (int)MessageCode.Destroy) {
            Recv_Destroy();
            return;
        }

        if (msg.code == (int)MessageCode.CancelGame) {
            Recv_CancelGame();
            return;
        }

        if (!string.IsNullOrEmpty(msg.body)) {
            // Only bodies that look like JSON objects or arrays are parsed; for example
            // "{\"userid\":5}" is parsed, while a bare word skips the switch and falls through to
            // the start, recovery and handler steps below.
            if (msg.body.IndexOf(':') >= 0 || msg.body.IndexOf('[') >= 0) {
                JsonData jsonData = JsonMapper.ToObject(msg.body);
                // Each listed code returns here, so the game handler never sees it; if such a code
                // arrives with a non-JSON body, it skips this switch and can still reach the
                // handler.
                switch (msg.code) {
                    // These codes are consumed and dropped without any action.
                    case (int)MessageCode.LastRecord:
                    case 110:
                    case 112:
                    case (int)MessageCode.SpeakCount:
                    case (int)MessageCode.DoubleSex:
                    case (int)MessageCode.Reenter:
                        return;
                    case (int)MessageCode.DataSync:
                        Recv_DataSync(message, msg, jsonData);
                        return;
                    case (int)MessageCode.FlushRoomPlayers:  // 刷新玩家在房间状态
                        Recv_FlushRoomPlayers(jsonData);
                        return;
                    case (int)MessageCode.ReadyService:
                        Recv_ReadyService(jsonData);
                        return;
                    case (int)MessageCode.Kick:
                        Recv_Kick(jsonData);
                        return;
                    case (int)MessageCode.SendGift:
                        Recv_SendGift(jsonData);
                        return;
                    case (int)MessageCode.ShowServerMsg:
                        Recv_ShowServerMsg(jsonData);
                        return;
                    case (int)MessageCode.CheckRoomStatus:
                        Recv_CheckRoomStatus(jsonData);
                        return;
                    case (int)MessageCode.VoiceMemberIDChange:
                        Recv_VoiceMemberIDChange(jsonData);
                        return;
                    case (int)MessageCode.ChatInRoom:
                        Recv_ChatInRoom(jsonData);
                        return;
                    case (int)MessageCode.CompetitionScore:
                        Recv_CompetitionScore(jsonData);
                        return;
                    case (int)MessageCode.SeatGoldShort:
                        Recv_SeatGoldShort(jsonData);
                        return;
                }
            }
        }

        // Start is tested before the recovery filter, so a start message is never dropped while a
        // recovery is in progress.
        if (msg.code == (int)MessageCode.Start) {
            Recv_GameStart();
            return;
        }

        // During recovery, messages that reach this point are dropped for every gameid except 1
        // until Recv_DataSync clears isInRecoverStatus.
        if (NetManager.Instance().userData.gameid != 1 &&
            NetManager.Instance().isInRecoverStatus) {
            return;
        }

        if (gameRecvMsg != null) {
            gameRecvMsg.RecvMessageInGame(message, msg);
        } else {
            // With no handler yet, the message itself is lost; only the flag survives, and Init
            // uses it to re-query the room status after the handler exists.
            SetMessageCache(true);
        }
    }

    #region 消息缓存
    /// <summary>
    /// Writes are ignored once Recv_GameStart has set startIgnoreRecover. Messages that arrive
    /// between a start and the next Init therefore never schedule the re-query; ResetAllRecv lifts
    /// this block again.
    /// </summary>
    public void SetMessageCache(bool b) {
        if (!startIgnoreRecover) {
            bMessageCache = b;
        }
    }
    #endregion

    #endregion

    #region 游戏外接收

    /// <summary>
    /// 切换到游戏场景后 模拟游戏中断后重连 
    /// </summary>
    public void Init() {
        // This must run first: it clears startIgnoreRecover and the old handler before the new one
        // is chosen, while bMessageCache keeps whatever value it had.
        ResetAllRecv();
        // The cast maps the stored int gameid onto GameType, and each case builds a fresh handler;
        // a gameid with no case leaves gameRecvMsg null.
        switch ((GameType)NetManager.Instance().userData.gameid) {
            case GameType.Carcassonne:
                gameRecvMsg = new NetRecvMsgCarcassonne();
                break;
            case GameType.Manila:
                gameRecvMsg = new NetRecvMsgManila();
                break;
            case GameType.Stones:
                gameRecvMsg = new NetRecvMsgStones();
                break;
            case GameType.Bricks:
                gameRecvMsg = new NetRecvMsgBricks();
                break;
            case GameType.CatanIsland:
                gameRecvMsg = new NetRecvMsgCatan();
                break;
            case GameType.BearsPark:
                gameRecvMsg = new NetRecvMsgBearsPark();
                break;
            case GameType.MrJack:
                gameRecvMsg = new NetRecvMsgMrJack();
                break;
            case GameType.Dominion:
                gameRecvMsg = new NetRecvMsgDominion();
                break;
            case GameType.Duel:
                gameRecvMsg = new NetRecvMsgDuel();
                break;
            case GameType.Art:
                gameRecvMsg = new NetRecvMsgArt();
                break;
            case GameType.Citadels:
                gameRecvMsg = new NetRecvMsgCitadels();
                break;
            case GameType.Avalon:
                gameRecvMsg = new NetRecvMsgAvalon();
                break;
            case GameType.Santorini:
                gameRecvMsg = new NetRecvMsgSantorini();
                break;
            case GameType.LoveLetter:
                gameRecvMsg = new NetRecvMsgLoveLetter();
                break;
            case GameType.Uno:
                gameRecvMsg = new NetRecvMsgUno();
                break;
            case GameType.MillionsOfDollars:
                gameRecvMsg = new NetRecvMsgMillionsOfDollars();
                break;
            case GameType.Saboteur:
                gameRecvMsg = new NetRecvMsgSaboteur();
                break;
            case GameType.Gizmos:
                gameRecvMsg = new NetRecvMsgGizmos();
                break;
            case GameType.SpiceRoad:
                gameRecvMsg = new NetRecvMsgSpiceRoad();
                break;
        }

        // When a message was dropped for lack of a handler, the flag is cleared, the game's static
        // state is reset, and the server is asked for the room status. Recv_CheckRoomStatus then
        // decides whether to resend or go back to the hall. Clearing completeAction keeps
        // PrepareAfterLoadComplete from also running as a scene-switch hook.
        if (bMessageCache) {
            Debug.Log("Deal message Cache ");
            bMessageCache = false;
            ResetBeforeLoadGameScene();
            NetManager.Instance().netSendMsg.Send_CheckRoomStatus();

            SwitchScene.completeAction = null;
        }
    }

    /// <summary>
    /// 重置接收状态
    /// </summary>
    public void ResetAllRecv() {
        // Lets SetMessageCache write again and detaches the handler, so RecvMessageInGame caches
        // instead of forwarding until Init runs.
        startIgnoreRecover = false;
        gameRecvMsg = null;
    }

    /// <summary>
    /// 游戏开始消息
    /// </summary>
    private void Recv_GameStart() {
        // From here until the next ResetAllRecv, incoming messages without a handler no longer set
        // the cache flag.
        startIgnoreRecover = true;

        // 检测是否能进入房间
        if (NetManager.Instance().userData.gameid == (int)GameType.MrJack) {
            // A null lookup for the local user means the local user is not a room member (a
            // spectator); for MrJack that case shows a message, leaves the room and loads the hall
            // instead of switching scenes.
            RoomMemberData roomMemberData = NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid);
            if (roomMemberData == null) {
                CommonFunc.ShowMessage("杰克先生暂不支持观战，已退回到大厅", 0f, null);
                NetManager.Instance().room.leave();
                SceneManager.LoadScene(SceneName.Hall);
                return;
            }
        }

        // The voice room is joined only when the start arrives on the Login scene with the Match
        // dialog active.
        if (SceneManager.GetActiveScene().name == "Login") {
            GameObject matchObj = GameObject.Find("/Canvas/UIRoot/ReUseUI/Match");
            if (matchObj != null && matchObj.gameObject.activeSelf) {
                NetManager.Instance().JoinVoiceRoom();
            }
        }

        // The target scene is the enum member's name, so gameid for GameType.Manila gives
        // "Manila"; each game's scene must carry exactly that name.
        string sceneName = ((GameType)NetManager.Instance().userData.gameid).ToString();
        SwitchScene.nextSceneName = sceneName;
        // Both hooks are stored on SwitchScene before the Switch scene is loaded, so they must be
        // in place before LoadScene is called.
        SwitchScene.beforeLoadAction = ResetBeforeLoadGameScene;
        SwitchScene.completeAction = PrepareAfterLoadComplete;
        SceneManager.LoadScene(SceneName.Switch);
    }

    private void Recv_DataSync(string message, MessageBaseBean msg, JsonData jsonData) {
        // The user id may arrive as a string (for example "123", parsed to 123), as a number under
        // "userid", or as a number under "playerId"; -1 marks that none was found.
        int userid = -1;
        if (jsonData.Keys.Contains("userid")) {
            if (jsonData["userid"].GetJsonType() == JsonType.String) {
                userid = int.Parse((string)jsonData["userid"]);
            }else {
                userid = (int)jsonData["userid"];
            }
        } else if (jsonData.Keys.Contains("playerId")) {
            userid = (int)jsonData["playerId"];
        }

        // Only a sync addressed to the local user is applied; any other sync, or one without an
        // id, is ignored.
        if (userid == -1 || userid != NetManager.Instance().userData.userid) {
            return;
        }

        // Static game state is reset before the handler applies the synced data, and recovery mode
        // ends only after the handler has run.
        ResetAfterRecvSyncData(userid);
        gameRecvMsg.DataSync(message, msg, jsonData);
        NetManager.Instance().isInRecoverStatus = false;
    }

    private void Recv_FlushRoomPlayers(JsonData jsonData) {
        // tmpList is the same list object held in userData, so clearing it here empties the shared
        // member list before it is rebuilt from the message.
        List<RoomMemberData> tmpList = NetManager.Instance().userData.roomMemberDataList;
        // The count is taken before the clear, so the join sound below can compare the old size
        // with the rebuilt one.
        int lastCount = tmpList.Count;

        tmpList.Clear(); // 清掉重新构造
        JsonData playerlist = jsonData["playerlist"];
        for (int i = 0; i < playerlist.Count; i++) {
            RoomMemberData tmpData = new RoomMemberData();
            tmpData.userid = (int)playerlist[i]["userid"];
            tmpData.nickName = (string)playerlist[i]["nickname"];
            tmpData.iconUrl = (string)playerlist[i]["iconurl"];
            tmpData.seatNum = (int)playerlist[i]["seatnum"];
            tmpData.readyStatus = (bool)playerlist[i]["isready"];
            // The server sends an online flag, and it is stored inverted as offLine.
            tmpData.offLine = !(bool)playerlist[i]["isonline"];

            // Optional fields are copied only when the key exists and is not null; otherwise the
            // RoomMemberData default stays.
            if (playerlist[i].Keys.Contains("memberid")) {
                if (playerlist[i]["memberid"] != null) {
                    tmpData.voiceMemberID = (int)playerlist[i]["memberid"];
                }
            }

            if (playerlist[i].Keys.Contains("title")) {
                if (playerlist[i]["title"] != null) {
                    tmpData.title = (string)playerlist[i]["title"];
                }
            }

            if (playerlist[i].Keys.Contains("isvip")) {
                if (playerlist[i]["isvip"] != null) {
                    tmpData.isvip = (bool)playerlist[i]["isvip"];
                }
            }

            if (playerlist[i].Keys.Contains("isrobot")) {
                if (playerlist[i]["isrobot"] != null) {
                    tmpData.isRobot = (bool)playerlist[i]["isrobot"];
                }
            }

            if (playerlist[i].Keys.Contains("skinurl")) {
                if (playerlist[i]["skinurl"] != null) {
                    JsonData skinUrlList = playerlist[i]["skinurl"];
                    for (int skinList = 0; skinList < skinUrlList.Count; skinList++) {
                        string skinUrl = (string)skinUrlList[skinList];
                        // Duplicate skin URLs within one message are added only once.
                        if (!tmpData.skinUrlList.Contains(skinUrl)) {
                            tmpData.skinUrlList.Add(skinUrl);
                        }
                    }
                }
            }

            // 解析并存储游戏数据
            if (tmpData.userid == NetManager.Instance().userData.userid) {
                tmpData.userGameData = NetManager.Instance().userData.GetCurUserGameData();
                if (tmpData.userGameData == null) { // 由于兼容，这个地方运行不到
                    UserGameData tmpUserGameData = new UserGameData();
                    tmpUserGameData.gameid = NetManager.Instance().userData.gameid;
                    tmpUserGameData.gamename = CommonFunc.GetCurGameChineseName();
                    tmpData.userGameData = tmpUserGameData;

                    // corner case
                    NetManager.Instance().userData.gamedataList.Add(tmpUserGameData);
                }
            } else {
                tmpData.userGameData = new UserGameData();
            }

            if (playerlist[i].Keys.Contains("level")) {
                if (playerlist[i]["level"] != null) {
                    tmpData.userGameData.level = (int)playerlist[i]["level"];
                }
            }

            if (playerlist[i].Keys.Contains("exp")) {
                if (playerlist[i]["exp"] != null) {
                    tmpData.userGameData.exp = (int)playerlist[i]["exp"];
                }
            }

            if (playerlist[i].Keys.Contains("standings")) {
                if (playerlist[i]["standings"] != null) {
                    tmpData.userGameData.standings = (int)playerlist[i]["standings"];
                }
            }

            // Entries are handed to UpdateRoomMemberData one at a time; the list size after the
            // loop is whatever that method leaves in the cleared list.
            NetManager.Instance().userData.UpdateRoomMemberData(tmpData);
        }

        // In a game scene, the handler refreshes its own player display; elsewhere, only the room
        // dialog, if present, is refreshed.
        if (CommonFunc.IsInGameScene()) {
            gameRecvMsg.RefreshMembersInRoom();
        } else {
            GameObject roomObj = GameObject.Find("/Canvas/Room");
            if (roomObj != null) {
                RoomDlg roomDlg = roomObj.GetComponent<RoomDlg>();
                roomDlg.RefreshRoom();
            }

            // The join sound plays only when the list grew from a non-empty state; for example, 2
            // members growing to 3 plays it, while the first fill from 0 does not.
            if (lastCount > 0 && lastCount < tmpList.Count) {
                if (roomObj != null) {
                    RoomDlg roomDlg = roomObj.GetComponent<RoomDlg>();
                    roomDlg.PlayJoinRoomAudio();
                }
            }
        }
    }

    private void Recv_ReadyService(JsonData jsonData) {
        // The loading dialog is closed for every ready message, whatever the scene.
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
        int userid = (int)jsonData["userid"];
        bool isready = (bool)jsonData["isready"];
        string sceneName = SceneManager.GetActiveScene().name;
        // In the hall, the ready flag is stored on the room member and the room dialog is redrawn;
        // on Login, the flag goes to the first matching player in the match list. Other scenes
        // ignore the ready state.
        if (sceneName == SceneName.Hall) {
            RoomMemberData roomMemberData = NetManager.Instance().userData.GetRoomMemberDataByUserID(userid);
            if (roomMemberData != null) {
                roomMemberData.readyStatus = isready;
            }

            GameObject roomObj = GameObject.Find("/Canvas/Room");
            if (roomObj != null) {
                RoomDlg roomDlg = roomObj.GetComponent<RoomDlg>();
                roomDlg.RefreshRoom();
            }
        } else if (sceneName == SceneName.Login) {
            List<PlayerDataInMatch> tmpMatchList = NetManager.Instance().netLoudspeaker.playersInMatchList;
            for (int i = 0; i < tmpMatchList.Count; i++) {
                if (tmpMatchList[i].userId == userid) {
                    tmpMatchList[i].ready = isready;
                    break;
                }
            }

            // 重置显示状态
            GameObject matchDlg = GameObject.Find("/Canvas/UIRoot/ReUseUI/Match");
            if (matchDlg != null) {
                matchDlg.GetComponent<MatchGameDlg>().RefreshHead();
            }
        }
    }

    private void Recv_Kick(JsonData jsonData) {
        int userid = (int)jsonData["userid"];
        // Kicks aimed at other users are ignored.
        if (userid == NetManager.Instance().userData.userid) {
            GameObject roomObj = GameObject.Find("Canvas/Room");
            if (roomObj != null) {
                // When a room dialog with RoomDlg is found, its own return handler does the
                // leaving and the idle-kick message below is skipped.
                RoomDlg tmpRoom = roomObj.GetComponent<RoomDlg>();
                if (tmpRoom != null) {
                    CommonFunc.ShowMessage("您已经被踢出房间", 0f, null);
                    tmpRoom.OnClick_Return();
                    return;
                }
            }

            // The leave request and the load of Login run only when the message's callback is
            // invoked.
            CommonFunc.ShowMessage("系统检测到你长时间未操作，将你踢出了房间", 0f, ()=> {
                NetManager.Instance().RequestLeaveRoom();
                SceneManager.LoadScene(SceneName.Login);
            });
        }
    }

    private void Recv_SendGift(JsonData jsonData) {
        if (jsonData != null) {
            // The JsonData is serialised back to text and mapped onto the typed ReceiveGiftData.
            ReceiveGiftData receiveGiftData = JsonMapper.ToObject<ReceiveGiftData>(jsonData.ToJson());
            // Gifts go to the game handler in a game scene and to the room dialog in the hall; in
            // any other scene they are ignored.
            if (CommonFunc.IsInGameScene()) {
                gameRecvMsg.ReceiveGift(receiveGiftData);
            }else if (SceneManager.GetActiveScene().name == SceneName.Hall) {
                ReceiveGift_Hall(receiveGiftData);
            }
        }
    }

    private void Recv_ShowServerMsg(JsonData jsonData) {
        string str = (string)jsonData["content"];
        // A null or empty content shows nothing.
        if (string.IsNullOrEmpty(str)) {
            return;
        }

        CommonFunc.ShowMessage(str, 0f, null);
    }

    /// <summary>
    /// 服务器查询房间状态到这里
    /// </summary>
    /// <param name="jsonData"></param>
    private void Recv_CheckRoomStatus(JsonData jsonData) {
        int playerid = (int)jsonData["playerid"];
        // Non-positive ids and ids for other users are ignored before any status is read.
        if (playerid <= 0) {
            return;
        }

        if (playerid != NetManager.Instance().userData.userid) {
            return;
        }

        int roomstatus = (int)jsonData["roomstatus"];
        // Status 1 resends the pending request unless the server says the room is still loading; a
        // message without the isloading key always resends.
        if (roomstatus == 1) {
            if (jsonData.Keys.Contains("isloading")) {
                if (jsonData["isloading"] != null) {
                    bool isLoading = (bool)jsonData["isloading"];
                    if (!isLoading) {
                        NetManager.Instance().ResendRequest();
                    }
                }
            } else { // 增加isloading字段之前
                NetManager.Instance().ResendRequest();
            }
        } else {
            // Any status other than 1 shows the game-over message and returns to the hall; only
            // status 2 also marks the game as ended and leaves the room first.
            if (roomstatus == 2) {
                // 游戏已结束
                NetManager.Instance().userData.bIsGameEnd = true;
                NetManager.Instance().RequestLeaveRoom();
            }
            CommonFunc.ShowMessage("游戏已结束", 0f, () => {
                SceneManager.LoadScene(SceneName.Hall);
            });
        }
    }

    /// <summary>
    /// 发送userid和voiceMemberID的对应关系
    /// </summary>
    /// <param name="jsonData"></param>
    private void Recv_VoiceMemberIDChange(JsonData jsonData) {
        int userid = (int)jsonData["userid"];
        int voiceMemberID = (int)jsonData["memberid"];

        // The id is checked only after both fields are read, and only the first member with a
        // matching userid is updated. Unknown users are ignored.
        if (userid <= 0) {
            return;
        }

        List<RoomMemberData> memberDataList = NetManager.Instance().userData.roomMemberDataList;
        for (int i = 0; i < memberDataList.Count; i++) {
            if (memberDataList[i].userid == userid) {
                memberDataList[i].voiceMemberID = voiceMemberID;
                Debug.LogFormat("Recv_VoiceMemberIDChange : {0}, {1}", memberDataList[i].nickName, voiceMemberID);
                break;
            }
        }
    }

    private void Recv_ChatInRoom(JsonData jsonData) {
        string userName = (string)jsonData["username"];
        // Chat with an empty user name or empty content is dropped before it is stored.
        if (string.IsNullOrEmpty(userName)) {
            return;
        }

        string content = (string)jsonData["content"];
        if (string.IsNullOrEmpty(content)) {
            return;
        }
        // 接收文字聊天
        ChatItemData chatItemData = new ChatItemData();
        chatItemData.userName = userName;
        chatItemData.content = content;
        NetManager.Instance().userData.chatItemDataList.Add(chatItemData);
        // The history is capped at 20: adding the 21st item removes index 0, so the newest 20
        // remain.
        if (NetManager.Instance().userData.chatItemDataList.Count > 20) {
            NetManager.Instance().userData.chatItemDataList.RemoveAt(0);
        }

        // 添加聊天内容到ChatDlg
        string chatFullPath = CommonFunc.GetChatFullPathInScene();
        GameObject chatObj = GameObject.Find(chatFullPath);
        // If the chat dialog is absent or hidden, the alert marker is shown instead, so the
        // message is still recorded in history.
        if (chatObj != null && chatObj.activeSelf) {
            chatObj.GetComponent<ChatDlg>().AddNewChatItem(chatItemData);
        } else {
            CommonFunc.SetChatAlertVisible(true);
        }

        // 展示弹幕内容
        chatFullPath = string.Format("{0}/Barrage", CommonFunc.GetChatParentPathInScene());
        GameObject barrageObj = GameObject.Find(chatFullPath);
        // When the barrage object does not exist yet, it is created under the chat parent and
        // looked up again; if that lookup still fails, no barrage is shown.
        if (barrageObj == null) {
            string parentPath = CommonFunc.GetChatParentPathInScene();
            CommonFunc.ShowBarrageDlg(parentPath);
            barrageObj = GameObject.Find(chatFullPath);
        }

        if (barrageObj != null) {
            string barrageText = string.Format("<color=#ffff00ff>{0}：</color>{1}", chatItemData.userName, chatItemData.content);
            barrageObj.GetComponent<BarrageDlg>().FlyOneComment(barrageText, false, false);
        }

        // Only for gameid 4 is the Replay component under the other-player root asked to run its
        // replay message later.
        if (NetManager.Instance().userData.gameid == 4) {
            string replayParentPath = CommonFunc.GetOtherPlayerRootPath(true);
            GameObject replayParentObj = GameObject.Find(replayParentPath);
            if (replayParentObj != null) {
                Transform replayTransform = replayParentObj.transform.Find("Replay");
                if (replayTransform != null) {
                    replayTransform.GetComponent<ReplayDlg>().LaterRunReplayMsg();
                }
            }
        }
    }

    private void Recv_CompetitionScore(JsonData jsonData) {
        int userid = (int)jsonData["userid"];
        if (userid != NetManager.Instance().userData.userid) {
            return;
        }
        
        CompetitionScores competitionScores = NetManager.Instance().userData.competitionScores;
        // The score list is rebuilt from scratch on each message for the local user; messages for
        // other users leave it untouched.
        competitionScores.raceScoreList.Clear();

        JsonData results = jsonData["results"];
        for (int i = 0; i < results.Count; i++) {
            CompetitionScores.RaceScore tmpRaceScore = new CompetitionScores.RaceScore();
            tmpRaceScore.userid = (int)results[i]["userid"];
            tmpRaceScore.nickName = (string)results[i]["nickname"];
            tmpRaceScore.maxracecount = (int)results[i]["maxracecount"];
            tmpRaceScore.needwincount = (int)results[i]["needwincount"];
            tmpRaceScore.wincount = (int)results[i]["wincount"];
            tmpRaceScore.losscount = (int)results[i]["losscount"];
            competitionScores.raceScoreList.Add(tmpRaceScore);
        }

        // The stored scores are refreshed on screen only in the hall; other scenes keep the data
        // for later.
        if (SceneManager.GetActiveScene().name == SceneName.Hall) {
            GameObject roomObj = GameObject.Find("/Canvas/Room");
            if (roomObj != null) {
                RoomDlg roomDlg = roomObj.GetComponent<RoomDlg>();
                if (roomDlg != null) {
                    roomDlg.RefreshCompetitionScores();
                }
            }
        }
    }

    private void Recv_SeatGoldShort(JsonData jsonData) {
        int userid = (int)jsonData["userid"];
        if (userid != NetManager.Instance().userData.userid) {
            return;
        }

        // The short-gold tip is animated only in the hall with a room dialog; otherwise the
        // message has no effect.
        if (SceneManager.GetActiveScene().name == SceneName.Hall) {
            GameObject roomObj = GameObject.Find("/Canvas/Room");
            if (roomObj != null) {
                Debug.Log("Recv_SeatGoldShort");
                RoomDlg roomDlg = roomObj.GetComponent<RoomDlg>();
                if (roomDlg != null) {
                    roomDlg.AnimBubbleTip();
                }
            }
        }
    }

    private void Recv_CancelGame() {
        Debug.LogFormat("Recv_CancelGame: name[{0}], isloaded[{1}]", SceneManager.GetActiveScene().name, SceneManager.GetActiveScene().isLoaded);
        // On a loaded Switch scene, the switch controller handles the return to the hall and the
        // rest is skipped. If the Switch scene is not yet loaded, the general path below runs.
        if (SceneManager.GetActiveScene().isLoaded) {
            string scenename = SceneManager.GetActiveScene().name;
            if (scenename == SceneName.Switch) {
                GameObject obj = GameObject.Find("Main Camera");
                if (obj != null) {
                    SwitchCanvasController canvasController = obj.GetComponent<SwitchCanvasController>();
                    if (canvasController != null) {
                        canvasController.ReturnHall();
                    }
                }
                return;
            }
        }

        // Ready flags are cleared before the message, and the hall loads from the message's
        // callback.
        NetManager.Instance().userData.ResetRoomMemberReadyStatus();
        CommonFunc.ShowMessage("游戏异常，已终止", 1f, () => {
            SceneManager.LoadScene(SceneName.Hall);
        });
    }

    /// <summary>
    /// Plays the gift animation on the room dialog, if one is found; a null gift does nothing.
    /// </summary>
    private void ReceiveGift_Hall(ReceiveGiftData receiveGiftData) {
        if (receiveGiftData == null) {
            return;
        }
        GameObject roomObj = GameObject.Find("Canvas/Room");
        if (roomObj != null) {
            RoomDlg roomDlg = roomObj.GetComponent<RoomDlg>();
            if (roomDlg != null) {
                roomDlg.PlayGiftAnim(receiveGiftData);
            }
        }
    }

    private void Recv_Destroy() {
    }
    #endregion

    #region 重连
    /// <summary>
    /// 详细见:Note "游戏重连" "读档" section
    /// </summary>
    public void ResetBeforeLoadRecover() {
        // Only these five games have a recovery reset, and all of them use GameMode.Online; any
        // other gameid does nothing here.
        switch ((GameType)NetManager.Instance().userData.gameid) {
            case GameType.Stones:
                NetRecvMsgStones.ResetBeforeLoadStones(GameMode.Online);
                break;
            case GameType.Bricks:
                NetRecvMsgBricks.ResetBeforeLoadBricks(GameMode.Online);
                break;
            case GameType.CatanIsland:
                NetRecvMsgCatan.ResetBeforeLoadCatan(GameMode.Online);
                break;
            case GameType.BearsPark:
                NetRecvMsgBearsPark.ResetBeforeLoadBearsPark(GameMode.Online);
                break;
            case GameType.Santorini:
                NetRecvMsgSantorini.ResetBeforeLoadSantorini(GameMode.Online);
                break;
        }
    }

    /// <summary>
    /// 详细见:Note "在线对战" section
    /// </summary>
    public void ResetBeforeLoadGameScene() {
        // Starts from Online and switches to Watch when the local user is not a room member, which
        // is the spectator case.
        RunMode runMode = RunMode.Online;
        if (NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid) == null) { // 观战
            runMode = RunMode.Watch;
        }

        // Not every game uses runMode: Stones, Bricks, Catan, BearsPark and Santorini always get
        // GameMode.Online, Dominion and LoveLetter get their own net modes, Saboteur always gets
        // RunMode.None, and Carcassonne and MrJack have no reset here.
        switch ((GameType)NetManager.Instance().userData.gameid) {
            case GameType.Carcassonne:
                break;
            case GameType.Manila:
                NetRecvMsgManila.ResetBeforeLoadManila(runMode);
                break;
            case GameType.Stones:
                NetRecvMsgStones.ResetBeforeLoadStones(GameMode.Online);
                break;
            case GameType.Bricks:
                NetRecvMsgBricks.ResetBeforeLoadBricks(GameMode.Online);
                break;
            case GameType.CatanIsland:
                NetRecvMsgCatan.ResetBeforeLoadCatan(GameMode.Online);
                break;
            case GameType.BearsPark:
                NetRecvMsgBearsPark.ResetBeforeLoadBearsPark(GameMode.Online);
                break;
            case GameType.MrJack:
                break;
            case GameType.Duel:
                NetRecvMsgDuel.ResetBeforeLoadDuel(runMode);
                break;
            case GameType.Dominion:
                NetRecvMsgDominion.ResetBeforeLoadDominion(Dominion_RunMode.Net);
                break;
            case GameType.Art:
                NetRecvMsgArt.ResetBeforeLoadArt(runMode);
                break;
            case GameType.Citadels:
                NetRecvMsgCitadels.ResetBeforeLoadCitadels(runMode);
                break;
            case GameType.Santorini:
                NetRecvMsgSantorini.ResetBeforeLoadSantorini(GameMode.Online);
                break;
            case GameType.LoveLetter:
                NetRecvMsgLoveLetter.ResetBeforeLoadLoveLetter(LLRunMode.Net);
                break;
            case GameType.Avalon:
                NetRecvMsgAvalon.ResetBeforeLoadAvalon();
                break;
            case GameType.Uno:
                NetRecvMsgUno.ResetBeforeLoadUno(runMode);
                break;
            case GameType.MillionsOfDollars:
                NetRecvMsgMillionsOfDollars.ResetBeforeLoadMOD();
                break;
            case GameType.Saboteur:
                NetRecvMsgSaboteur.ResetBeforeLoadSaboteur(RunMode.None);
                break;
            case GameType.Gizmos:
                NetRecvMsgGizmos.ResetBeforeLoadScence(runMode);
                break;
            case GameType.SpiceRoad:
                NetRecvMsgSpiceRoad.ResetBeforeLoadSpiceRoad(runMode);
                break;
        }
    }

    /// <summary>
    /// Called by Recv_DataSync before the handler applies the sync. A member of the room gets the
    /// same reset as a normal game start, and anyone else gets the watch variant of each game's
    /// reset.
    /// </summary>
    public void ResetAfterRecvSyncData(int userid) {
        Debug.Log("ResetAfterRecvSyncData");
        RoomMemberData roomMemberData = NetManager.Instance().userData.GetRoomMemberDataByUserID(userid);
        if (roomMemberData != null) {
            ResetBeforeLoadGameScene();
        } else {
            switch ((GameType)NetManager.Instance().userData.gameid) {
                case GameType.Carcassonne:
                    // Carcassonne has no reset method here; its mode is set directly on CCS_Data
                    // instead.
                    CCS_Data.runMode = RunMode.Watch;
                    break;
                case GameType.Manila:
                    NetRecvMsgManila.ResetBeforeLoadManila(RunMode.Watch);
                    break;
                case GameType.Stones:
                    NetRecvMsgStones.ResetBeforeLoadStones(GameMode.Online);
                    break;
                case GameType.Bricks:
                    NetRecvMsgBricks.ResetBeforeLoadBricks(GameMode.Online);
                    break;
                case GameType.CatanIsland:
                    NetRecvMsgCatan.ResetBeforeLoadCatan(GameMode.Online);
                    break;
                case GameType.BearsPark:
                    NetRecvMsgBearsPark.ResetBeforeLoadBearsPark(GameMode.Online);
                    break;
                case GameType.MrJack:
                    break;
                case GameType.Duel:
                    NetRecvMsgDuel.ResetBeforeLoadDuel(RunMode.Watch);
                    break;
                case GameType.Dominion:
                    NetRecvMsgDominion.ResetBeforeLoadDominion(Dominion_RunMode.Watch);
                    break;
                case GameType.Art:
                    NetRecvMsgArt.ResetBeforeLoadArt(RunMode.Watch);
                    break;
                case GameType.Citadels:
                    NetRecvMsgCitadels.ResetBeforeLoadCitadels(RunMode.Watch);
                    break;
                case GameType.Avalon:
                    NetRecvMsgAvalon.ResetBeforeLoadAvalon();
                    break;
                case GameType.Uno:
                    NetRecvMsgUno.ResetBeforeLoadUno(RunMode.Watch);
                    break;
                case GameType.MillionsOfDollars:
                    NetRecvMsgMillionsOfDollars.ResetBeforeLoadMOD();
                    break;
                case GameType.Saboteur:
                    NetRecvMsgSaboteur.ResetBeforeLoadSaboteur(RunMode.None);
                    break;
                case GameType.Gizmos:
                    NetRecvMsgGizmos.ResetBeforeLoadScence(RunMode.Watch);
                    break;
                case GameType.SpiceRoad:
                    NetRecvMsgSpiceRoad.ResetBeforeLoadSpiceRoad(RunMode.Watch);
                    break;
            }
        }
    }

    #endregion

    #region Replay
    /// <summary>
    /// Selects the replay variant of each game's reset: RunMode.Replay, GameMode.History or the
    /// games' own playback modes. Carcassonne and MrJack do nothing, and games without a case, such
    /// as Avalon, are left unreset.
    /// </summary>
    public void ResetBeforeLoadReplay() {
        switch ((GameType)NetManager.Instance().userData.gameid) {
            case GameType.Carcassonne:
                break;
            case GameType.Manila:
                NetRecvMsgManila.ResetBeforeLoadManila(RunMode.Replay);
                break;
            case GameType.Stones:
                NetRecvMsgStones.ResetBeforeLoadStones(GameMode.History);
                break;
            case GameType.Bricks:
                NetRecvMsgBricks.ResetBeforeLoadBricks(GameMode.History);
                break;
            case GameType.CatanIsland:
                NetRecvMsgCatan.ResetBeforeLoadCatan(GameMode.History);
                break;
            case GameType.BearsPark:
                NetRecvMsgBearsPark.ResetBeforeLoadBearsPark(GameMode.History);
                break;
            case GameType.MrJack:
                break;
            case GameType.Duel:
                NetRecvMsgDuel.ResetBeforeLoadDuel(RunMode.Replay);
                break;
            case GameType.Dominion:
                NetRecvMsgDominion.ResetBeforeLoadDominion(Dominion_RunMode.PlayVideo);
                break;
            case GameType.Art:
                NetRecvMsgArt.ResetBeforeLoadArt(RunMode.Replay);
                break;
            case GameType.Santorini:
                NetRecvMsgSantorini.ResetBeforeLoadSantorini(GameMode.History);
                break;
            case GameType.LoveLetter:
                NetRecvMsgLoveLetter.ResetBeforeLoadLoveLetter(LLRunMode.PlayVideo);
                break;
            case GameType.Citadels:
                NetRecvMsgCitadels.ResetBeforeLoadCitadels(RunMode.Replay);
                break;
            case GameType.Uno:
                NetRecvMsgUno.ResetBeforeLoadUno(RunMode.Replay);
                break;
            case GameType.Saboteur:
                NetRecvMsgSaboteur.ResetBeforeLoadSaboteur(RunMode.Replay);
                break;
            case GameType.Gizmos:
                NetRecvMsgGizmos.ResetBeforeLoadScence(RunMode.Replay);
                break;
            case GameType.SpiceRoad:
                NetRecvMsgSpiceRoad.ResetBeforeLoadSpiceRoad(RunMode.Replay);
                break;
        }
    }
    #endregion

    #region 通用步骤

    /// <summary>
    /// crossScene 在目标场景Prepare之后的后续操作
    /// </summary>
    private void PrepareAfterLoadComplete() {
        // Runs as the SwitchScene completion hook set by Recv_GameStart, so gameRecvMsg must
        // already have been created by Init when it fires.
        gameRecvMsg.GameSceneLoadComplete();
        // Only a room member reports that it is in the game; a spectator sends nothing.
        if (NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid) != null) {
            NetManager.Instance().netSendMsg.Send_AlreadyInGame();
        }
    }

    #endregion
}

/// <summary>
/// The contract for each per-game handler. NetRecvMessage calls DataSync after a matching sync and
/// reset, RefreshMembersInRoom after a member list update in a game scene, ReceiveGift for gifts in
/// a game scene, GameSceneLoadComplete after the scene switch, and RecvMessageInGame for every
/// message that passes the filters.
/// </summary>
public abstract class NetRecvMsgBase {
    public abstract void DataSync(string message, MessageBaseBean msg, JsonData jsonData);
    // 在游戏中刷新玩家状态
    public abstract void RefreshMembersInRoom();
    public abstract void ReceiveGift(ReceiveGiftData receiveGiftData);
    public abstract void GameSceneLoadComplete();
    /// <summary>
    /// Gets both the raw JSON string and the parsed envelope, so a handler can parse the body in
    /// its own way.
    /// </summary>
    public abstract void RecvMessageInGame(string message, MessageBaseBean msg);
}
