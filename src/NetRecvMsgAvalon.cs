/*
 * Turns the server's Avalon room messages into game state and table actions, one message at a
 * time. RecvMessageInGame drops codes outside the game's range and runs timer messages at once.
 * Every other message is queued while one is still running, or passed to ExecuteMessage, which
 * parses the body and dispatches on the code. Each handler writes Avalon_Data and drives
 * Avalon_GameRootControl. It ends by calling MessageEndCallback, either directly or by handing it
 * to a panel, which clears bmessageIsExecutting and starts the next queued message. DataSync
 * resets the queue and asks the server for the whole table again.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Avalon;

/// <summary>
/// Room messages of Avalon (codes 1300 to 1399). Messages run one at a time: each handler ends by
/// calling MessageEndCallback, which starts the next queued one. Timer messages skip the queue.
/// </summary>
public class NetRecvMsgAvalon : NetRecvMsgBase
{
    // 消息队列,当接收到服务器下发的消息的，将消息存入队列
    // 每个消息处理结束之时，执行MessageEndCallback出队
    Queue<MessageBaseBean> messageQueue = new Queue<MessageBaseBean>();

    /// <summary>
    /// True from the moment ExecuteMessage starts a message until MessageEndCallback runs; while it
    /// is true, arriving messages wait in messageQueue.
    /// </summary>
    bool bmessageIsExecutting = false;

    public NetRecvMsgAvalon() : base() { }

    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        // Anything outside START..GAME_OVER belongs to another game or the room and is ignored
        // here.
        if (msg.code < MsgCode_Avalon.START || msg.code > MsgCode_Avalon.GAME_OVER)
        {
            return;
        }
        if (msg.code == MsgCode_Avalon.TIMENUM)
        {
            // Countdown updates do not wait behind a panel still on screen, so the timer keeps
            // running during long animations.
            Recv_TIMENUM(msg);
            return;
        }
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
    /// Public because panels receive it as their done-callback; a handler that never calls it,
    /// directly or through a panel, leaves every later message stuck in the queue.
    /// </summary>
    public void MessageEndCallback()
    {
        bmessageIsExecutting = false;
        if (messageQueue.Count != 0)
        {
            MessageBaseBean msg = messageQueue.Dequeue();
            ExecuteMessage(msg);
        }
    }

    void ExecuteMessage(MessageBaseBean msg)
    {
        // Set before dispatch so that a message arriving while this handler runs goes to the
        // queue.
        bmessageIsExecutting = true;
        // Before the scene is up there is no table to show the message on.
        if (Avalon_GameRootControl.Instance() == null)
        {
            // Ending at once also dequeues the next message, which meets the same null check, so
            // the whole queue drains without anything being shown.
            MessageEndCallback();
            return;
        }
        // The body is parsed once here and each handler reads only its own keys.
        JsonData data = JsonMapper.ToObject(msg.body);
        switch (msg.code)
        {
            case MsgCode_Avalon.START: Recv_START(data); break;
            case MsgCode_Avalon.GAMEINFO: Recv_GAMEINFO(data); break;
            case MsgCode_Avalon.STARTSPEAK: Recv_STARTSPEAK(data); break;
            case MsgCode_Avalon.STARTTEAMMAKE: Recv_STARTTEAMMAKE(data); break;
            case MsgCode_Avalon.STARTTEAMVOTE: Recv_STARTTEAMVOTE(data); break;
            case MsgCode_Avalon.TEAMVOTERESULT: Recv_TEAMVOTERESULT(data); break;
            case MsgCode_Avalon.STARTACTIONVOTE: Recv_STARTACTIONVOTE(data); break;
            case MsgCode_Avalon.ACTIONVOTERESULT: Recv_ACTIONVOTERESULT(data); break;
            case MsgCode_Avalon.ACTIONRESULT: Recv_ACTIONRESULT(data); break;
            case MsgCode_Avalon.STARTNEXTACTION: Recv_STARTNEXTACTION(data); break;
            case MsgCode_Avalon.GAMEMSG: Recv_GAMEMSG(data); break;
            case MsgCode_Avalon.KILLMEILIN: Recv_KILLMEILIN(data); break;
            case MsgCode_Avalon.KILLMEILINRESULT: Recv_KILLMEILINRESULT(data); break;
            case MsgCode_Avalon.GAME_OVER: Recv_GAME_OVER(data); break;
            // Unknown codes (the echoes of the players' own sends among them) still finish
            // through the callback, so the queue keeps draining.
            default: MessageEndCallback(); break;
        }
    }

    bool IsMe(int index)
    {
        // Never true in Watch mode, so spectators get no vote or speak-order panels.
        return Avalon_Data.Instance().runMode == RunMode.Online && index == Avalon_Data.Instance().myIndex;
    }

    /// <summary>
    /// The team maker is known by user id (makerId), the seats by their index in the room list.
    /// </summary>
    int MakerIndex()
    {
        // The seat index is what the title shows, after adding one.
        return NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(Avalon_Data.Instance().makerId);
    }

    // 开始：身份
    void Recv_START(JsonData data)
    {
        Avalon_Data avalonData = Avalon_Data.Instance();
        // The player count comes from the room list rather than the message, so seats follow the
        // room order.
        avalonData.playerCount = NetManager.Instance().userData.roomMemberDataList.Count;
        avalonData.myIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid);
        avalonData.playerroles = JsonMapper.ToObject<List<int>>(data["playerroles"].ToJson());
        // An index outside the roles list, for example a negative one for a user not in the room,
        // gives myRole 0 instead of throwing.
        avalonData.myRole = avalonData.myIndex >= 0 && avalonData.myIndex < avalonData.playerroles.Count ? avalonData.playerroles[avalonData.myIndex] : 0;
        avalonData.round = 1;
        avalonData.state = (int)Avalon_Data.GameStatus.Comfirm;
        // A new game starts with round 1, the confirm state and no mission results.
        avalonData.actionresults.Clear();

        Avalon_GameRootControl root = Avalon_GameRootControl.Instance();
        // The player root is initialised before the main UI is built for playerCount seats, and
        // roles are confirmed last.
        root.playerRoot.GetComponent<Avalon_PlayerRootControl>().Init();
        root.InitMainUI(avalonData.playerCount);
        root.ConfirmRoles(avalonData.playerroles, avalonData.myRole, avalonData.myIndex);
        MessageEndCallback();
    }

    // 断线重连：整桌数据
    void Recv_GAMEINFO(JsonData data)
    {
        Recv_START(data);
        Avalon_Data avalonData = Avalon_Data.Instance();
        // Recv_START has already set up the seats and roles and ended the message; these lines
        // then replace its round, state and empty results with the table's values.
        avalonData.round = (int)data["round"];
        avalonData.state = (int)data["state"];
        avalonData.makerId = (int)data["makerId"];
        avalonData.actionresults = JsonMapper.ToObject<List<ActionResult>>(data["actionresults"].ToJson());
        // The maker icon and the mission bar are drawn from the data just restored.
        Avalon_GameRootControl.Instance().ShowMakerIcon();
        Avalon_GameRootControl.Instance().ShowActionResult();
    }

    // 轮到玩家发言
    void Recv_STARTSPEAK(JsonData data)
    {
        int index = (int)data["index"];
        Avalon_Data.Instance().state = (int)Avalon_Data.GameStatus.Speak;
        Avalon_GameRootControl root = Avalon_GameRootControl.Instance();
        root.ShowPlayerSpeakIcon(index);
        // Seats are zero-based, so index 0 reads as player 1.
        root.ChangeTitle(string.Format("{0}号玩家正在发言", index + 1));
        MessageEndCallback();
    }

    // 队长组队
    void Recv_STARTTEAMMAKE(JsonData data)
    {
        Avalon_Data avalonData = Avalon_Data.Instance();
        avalonData.makerId = (int)data["makerId"];
        avalonData.round = (int)data["round"];
        avalonData.state = (int)Avalon_Data.GameStatus.ChooseTeamMember;
        Avalon_GameRootControl root = Avalon_GameRootControl.Instance();
        // Passes -1, which names no seat, when team making begins.
        root.ShowPlayerSpeakIcon(-1);
        root.ShowMakerIcon();
        // The maker is matched by user id, not by seat; only that user gets the choose-members UI
        // and everyone else sees the title.
        if (avalonData.runMode == RunMode.Online && avalonData.makerId == NetManager.Instance().userData.userid)
        {
            root.LeaderChooseMember();
        }
        else
        {
            root.ChangeTitle(string.Format("{0}号玩家正在组队", MakerIndex() + 1));
        }
        MessageEndCallback();
    }

    // 组队投票：所有玩家投票
    void Recv_STARTTEAMVOTE(JsonData data)
    {
        Avalon_Data.Instance().state = (int)Avalon_Data.GameStatus.Vote;
        List<int> members = JsonMapper.ToObject<List<int>>(data["teammembers"].ToJson());
        // Spectators get no vote panel; only the state changes.
        if (Avalon_Data.Instance().runMode == RunMode.Online)
        {
            Avalon_GameRootControl.Instance().ShowPanelVote(Avalon_Data.Instance().makerId, members);
        }
        MessageEndCallback();
    }

    void Recv_TEAMVOTERESULT(JsonData data)
    {
        int result = (int)data["result"];
        List<int> members = JsonMapper.ToObject<List<int>>(data["teammembers"].ToJson());
        List<int> agreeList = JsonMapper.ToObject<List<int>>(data["agreelist"].ToJson());
        List<int> disagreeList = JsonMapper.ToObject<List<int>>(data["disagreelist"].ToJson());
        // The result panel is handed MessageEndCallback, so queued messages wait until it calls
        // back.
        Avalon_GameRootControl.Instance().ShowPanelVoteResult(result, MakerIndex(), members, agreeList, disagreeList, MessageEndCallback);
    }

    // 任务投票：只有队员投票
    void Recv_STARTACTIONVOTE(JsonData data)
    {
        Avalon_Data.Instance().state = (int)Avalon_Data.GameStatus.Task;
        List<int> members = JsonMapper.ToObject<List<int>>(data["teammembers"].ToJson());
        // Exists calls IsMe for each member seat, so the mission vote panel opens only for an
        // online player on the team.
        if (members.Exists(IsMe))
        {
            Avalon_GameRootControl.Instance().ShowPanelActionVote();
        }
        MessageEndCallback();
    }

    // 任务投票结果：只有票数，不显示谁投了什么
    void Recv_ACTIONVOTERESULT(JsonData data)
    {
        Avalon_Data avalonData = Avalon_Data.Instance();
        avalonData.state = (int)Avalon_Data.GameStatus.TaskEnd;
        // The whole body maps onto ActionResult, so its field names must match the body's keys.
        ActionResult actionResult = JsonMapper.ToObject<ActionResult>(data.ToJson());
        // Appending here keeps actionresults in step with what ShowActionResult later draws.
        avalonData.actionresults.Add(actionResult);
        // The member list is copied, so the panel gets its own list rather than the stored
        // result's.
        Avalon_GameRootControl.Instance().ShowActionVoteResult(actionResult.issucess, actionResult.makerIndex, new List<int>(actionResult.membersIndex),
            actionResult.agreeCount, actionResult.disagreeCount, MessageEndCallback);
    }

    // 任务结果：任务栏着色
    void Recv_ACTIONRESULT(JsonData data)
    {
        // The bar is redrawn from actionresults, which the previous vote result has already filled
        // in.
        Avalon_GameRootControl.Instance().ShowActionResult();
        MessageEndCallback();
    }

    // 开始下一轮：询问队长发言顺序
    void Recv_STARTNEXTACTION(JsonData data)
    {
        // Only the seat named by index is asked for the speaking order.
        if (IsMe((int)data["index"]))
        {
            Avalon_GameRootControl.Instance().ShowPanelSpeakTurn();
        }
        MessageEndCallback();
    }

    void Recv_GAMEMSG(JsonData data)
    {
        // The server's text goes to the title as it is.
        Avalon_GameRootControl.Instance().ChangeTitle((string)data["msg"]);
        MessageEndCallback();
    }

    // 刺客刺杀梅林：坏人开麦，刺客选人
    void Recv_KILLMEILIN(JsonData data)
    {
        Avalon_GameRootControl root = Avalon_GameRootControl.Instance();
        Avalon_Data.Instance().state = (int)Avalon_Data.GameStatus.Task;
        root.ChangeTitle("刺客正在刺杀梅林");
        if (Avalon_Data.Instance().runMode == RunMode.Online)
        {
            // Only online players get the assassination UI; spectators see just the title.
            root.KillMeiLin();
        }
        MessageEndCallback();
    }

    void Recv_KILLMEILINRESULT(JsonData data)
    {
        // A result of 1 means success; any other value counts as failure.
        bool isSuccess = (int)data["result"] == 1;
        Avalon_GameRootControl.Instance().ShowAssassinResult(isSuccess, (int)data["index"], (int)data["toindex"], MessageEndCallback);
    }

    void Recv_GAME_OVER(JsonData data)
    {
        Avalon_Data.Instance().state = (int)Avalon_Data.GameStatus.Finish;
        // Messages still queued after the game has ended are dropped before the result is shown.
        messageQueue.Clear();
        Avalon_GameRootControl.Instance().ShowGameResult(data, null);
        MessageEndCallback();
    }

    void Recv_TIMENUM(MessageBaseBean msg)
    {
        // Only timer messages that came from the server are honoured.
        if (!msg.fromserver || Avalon_GameRootControl.Instance() == null)
        {
            return;
        }
        JsonData d = JsonMapper.ToObject(msg.body);
        // Both values come from the body; userid names whose countdown runs.
        Avalon_GameRootControl.Instance().StartCountDown((int)d["timenum"], (int)d["userid"]);
    }

    /// <summary>
    /// A reconnect asks the server for the whole table again (GETGAMEINFO); it comes back as
    /// GAMEINFO.
    /// </summary>
    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        // Stale queued messages are dropped and the flag is cleared, so the GAMEINFO answer runs
        // as soon as it arrives.
        messageQueue.Clear();
        bmessageIsExecutting = false;
        NetManager.Instance().netSendMsg.avalon.Send_RequestRecover();
    }

    public override void RefreshMembersInRoom()
    {
        // Without the game root in the scene there is nothing to mark offline.
        if (Avalon_GameRootControl.Instance())
        {
            Avalon_GameRootControl.Instance().RefreshOffline();
        }
    }

    /// <summary>
    /// The local user's own gift plays the sending animation; gifts from anyone else play the
    /// receiving one. A null payload is ignored.
    /// </summary>
    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        // Gifts that arrive before the scene is up are dropped.
        if (receiveGiftData == null || !Avalon_GameRootControl.Instance())
        {
            return;
        }
        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            Avalon_GameRootControl.Instance().StartAvalonSendGiftAnim(receiveGiftData);
        }
        else
        {
            Avalon_GameRootControl.Instance().PlayAvalonGiftAnim(receiveGiftData);
        }
    }

    public override void GameSceneLoadComplete()
    {
    }

    /// <summary>
    /// Sets the run mode before loading: Watch when the member list is null, empty, or does not
    /// contain this user, and Online otherwise.
    /// </summary>
    public static void ResetBeforeLoadAvalon()
    {
        List<RoomMemberData> roomMemberList = NetManager.Instance().userData.roomMemberDataList;
        if (roomMemberList == null || roomMemberList.FindIndex(d => d.userid == NetManager.Instance().userData.userid) == -1)
        {
            Avalon_Data.Instance().runMode = RunMode.Watch;
        }
        else
        {
            Avalon_Data.Instance().runMode = RunMode.Online;
        }
        // If the scene is already up, its mode is refreshed to match; otherwise it starts with the
        // mode set here.
        if (Avalon_GameRootControl.Instance())
        {
            Avalon_GameRootControl.Instance().InitGameMode();
        }
    }
}
