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
    // 服务器下发的消息号
    const int START = 1300;                 //游戏开始 身份
    const int SPEAK_START = 1301;           //轮到玩家发言
    const int TEAMMAKE_START = 1303;        //队长开始组队
    const int TEAMVOTE_START = 1305;        //组队投票开始
    const int TEAMVOTE_RESULT = 1307;       //组队投票结果
    const int ACTIONVOTE_START = 1308;      //任务投票开始
    const int ACTIONVOTE_RESULT = 1310;     //任务结果
    const int SPEAKTURN_START = 1311;       //询问发言顺序
    const int KILLMEILIN_START = 1315;      //刺客刺杀梅林
    const int KILLMEILIN_RESULT = 1317;     //刺杀结果
    const int RECOVER = 1322;               //断线重连数据
    const int TIMENUM = 1390;               //倒计时
    const int STOPTIME = 1392;              //结束倒计时
    const int GAME_OVER = 1399;             //游戏结束

    // 消息队列,当接收到服务器下发的消息的，将消息存入队列
    // 每个消息处理结束之时，执行MessageEndCallback出队
    Queue<MessageBaseBean> messageQueue = new Queue<MessageBaseBean>();

    bool bmessageIsExecutting = false;

    public NetRecvMsgAvalon() : base() { }

    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        if (msg.code < 1300 || msg.code > 1399)
        {
            return;
        }
        if (msg.code == TIMENUM)
        {
            Recv_TIMENUM(msg);
            return;
        }
        if (msg.code == STOPTIME)
        {
            Avalon_GameRootControl.Instance().StartCountDown(0, NetManager.Instance().userData.userid);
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
        bmessageIsExecutting = true;
        // Before the scene is up there is no table to show the message on.
        if (Avalon_GameRootControl.Instance() == null)
        {
            MessageEndCallback();
            return;
        }
        JsonData data = JsonMapper.ToObject(msg.body);
        switch (msg.code)
        {
            case START: Recv_START(data); break;
            case RECOVER: Recv_START(data); break;
            case SPEAK_START: Recv_SPEAK_START(data); break;
            case TEAMMAKE_START: Recv_TEAMMAKE_START(data); break;
            case TEAMVOTE_START: Recv_TEAMVOTE_START(data); break;
            case TEAMVOTE_RESULT: Recv_TEAMVOTE_RESULT(data); break;
            case ACTIONVOTE_START: Recv_ACTIONVOTE_START(data); break;
            case ACTIONVOTE_RESULT: Recv_ACTIONVOTE_RESULT(data); break;
            case SPEAKTURN_START: Recv_SPEAKTURN_START(data); break;
            case KILLMEILIN_START: Recv_KILLMEILIN_START(data); break;
            case KILLMEILIN_RESULT: Recv_KILLMEILIN_RESULT(data); break;
            case GAME_OVER: Recv_GAME_OVER(data); break;
            // Unknown codes still finish through the callback, so the queue keeps draining.
            default: MessageEndCallback(); break;
        }
    }

    bool IsMe(int index)
    {
        return Avalon_Data.Instance().runMode == RunMode.Online && index == Avalon_Data.Instance().myIndex;
    }

    // 开始：身份
    void Recv_START(JsonData data)
    {
        Avalon_Data avalonData = Avalon_Data.Instance();
        avalonData.playerCount = NetManager.Instance().userData.roomMemberDataList.Count;
        avalonData.myIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid);
        avalonData.playerroles = JsonMapper.ToObject<List<int>>(data["playerroles"].ToJson());
        avalonData.myRole = avalonData.myIndex >= 0 && avalonData.myIndex < avalonData.playerroles.Count ? avalonData.playerroles[avalonData.myIndex] : 0;
        if (data.Keys.Contains("round")) avalonData.round = (int)data["round"];
        if (data.Keys.Contains("state")) avalonData.state = (int)data["state"];

        Avalon_GameRootControl root = Avalon_GameRootControl.Instance();
        root.InitMainUI(avalonData.playerCount);
        root.ConfirmRoles(avalonData.playerroles, avalonData.myRole, avalonData.myIndex);
        MessageEndCallback();
    }

    // 轮到玩家发言
    void Recv_SPEAK_START(JsonData data)
    {
        int index = (int)data["index"];
        Avalon_Data.Instance().state = (int)Avalon_Data.GameStatus.Speak;
        Avalon_GameRootControl root = Avalon_GameRootControl.Instance();
        root.ShowPlayerSpeakIcon(index);
        root.ActiveInput(IsMe(index));
        MessageEndCallback();
    }

    // 队长组队
    void Recv_TEAMMAKE_START(JsonData data)
    {
        Avalon_Data avalonData = Avalon_Data.Instance();
        avalonData.makerId = (int)data["makerindex"];
        avalonData.round = (int)data["round"];
        avalonData.state = (int)Avalon_Data.GameStatus.ChooseTeamMember;
        Avalon_GameRootControl root = Avalon_GameRootControl.Instance();
        root.ShowMakerIcon();
        if (IsMe(avalonData.makerId))
        {
            root.LeaderChooseMember();
        }
        MessageEndCallback();
    }

    // 组队投票
    void Recv_TEAMVOTE_START(JsonData data)
    {
        Avalon_Data.Instance().state = (int)Avalon_Data.GameStatus.Vote;
        List<int> members = JsonMapper.ToObject<List<int>>(data["teammembers"].ToJson());
        if (Avalon_Data.Instance().runMode == RunMode.Online)
        {
            Avalon_GameRootControl.Instance().ShowPanelVote(Avalon_Data.Instance().makerId, members);
        }
        MessageEndCallback();
    }

    void Recv_TEAMVOTE_RESULT(JsonData data)
    {
        int result = (int)data["result"];
        List<int> members = JsonMapper.ToObject<List<int>>(data["teammembers"].ToJson());
        List<int> agreeList = JsonMapper.ToObject<List<int>>(data["agreelist"].ToJson());
        List<int> disagreeList = JsonMapper.ToObject<List<int>>(data["disagreelist"].ToJson());
        Avalon_GameRootControl.Instance().ShowPanelVoteResult(result, Avalon_Data.Instance().makerId, members, agreeList, disagreeList, MessageEndCallback);
    }

    // 任务投票：只有队员投票
    void Recv_ACTIONVOTE_START(JsonData data)
    {
        Avalon_Data.Instance().state = (int)Avalon_Data.GameStatus.Task;
        List<int> members = JsonMapper.ToObject<List<int>>(data["teammembers"].ToJson());
        if (members.Exists(IsMe))
        {
            Avalon_GameRootControl.Instance().ShowPanelActionVote();
        }
        MessageEndCallback();
    }

    void Recv_ACTIONVOTE_RESULT(JsonData data)
    {
        Avalon_Data avalonData = Avalon_Data.Instance();
        avalonData.state = (int)Avalon_Data.GameStatus.TaskEnd;
        ActionResult actionResult = new ActionResult();
        actionResult.round = avalonData.round;
        actionResult.issucess = (int)data["result"];
        actionResult.makerIndex = avalonData.makerId;
        actionResult.agreeCount = (int)data["agreecount"];
        actionResult.disagreeCount = (int)data["disagreecount"];
        actionResult.membersIndex = JsonMapper.ToObject<List<int>>(data["teammembers"].ToJson());
        avalonData.actionresults.Add(actionResult);
        Avalon_GameRootControl.Instance().ShowActionVoteResult(actionResult.issucess, actionResult.makerIndex, actionResult.membersIndex,
            actionResult.agreeCount, actionResult.disagreeCount, () =>
            {
                Avalon_GameRootControl.Instance().ShowActionResult();
                MessageEndCallback();
            });
    }

    // 询问队长发言顺序
    void Recv_SPEAKTURN_START(JsonData data)
    {
        if (IsMe((int)data["index"]))
        {
            Avalon_GameRootControl.Instance().ShowPanelSpeakTurn();
        }
        MessageEndCallback();
    }

    // 刺客刺杀梅林
    void Recv_KILLMEILIN_START(JsonData data)
    {
        Avalon_GameRootControl root = Avalon_GameRootControl.Instance();
        root.ChangeTitle("刺客正在刺杀梅林");
        if (IsMe((int)data["index"]))
        {
            root.KillMeiLin();
        }
        MessageEndCallback();
    }

    void Recv_KILLMEILIN_RESULT(JsonData data)
    {
        bool isSuccess = (int)data["result"] == 1;
        Avalon_GameRootControl.Instance().ShowAssassinResult(isSuccess, (int)data["index"], (int)data["toindex"], MessageEndCallback);
    }

    void Recv_GAME_OVER(JsonData data)
    {
        Avalon_Data.Instance().state = (int)Avalon_Data.GameStatus.Finish;
        messageQueue.Clear();
        Avalon_GameRootControl.Instance().ShowGameResult(data, () =>
        {
            bmessageIsExecutting = false;
        });
    }

    void Recv_TIMENUM(MessageBaseBean msg)
    {
        // Only timer messages that came from the server are honoured.
        if (!msg.fromserver || Avalon_GameRootControl.Instance() == null)
        {
            return;
        }
        JsonData d = JsonMapper.ToObject(msg.body);
        Avalon_GameRootControl.Instance().StartCountDown((int)d["timenum"], (int)d["userid"]);
    }

    /// <summary>
    /// A reconnect asks the server for the whole table again; it comes back as RECOVER.
    /// </summary>
    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        messageQueue.Clear();
        bmessageIsExecutting = false;
        NetManager.Instance().netSendMsg.avalon.Send_RequestRecover();
    }

    public override void RefreshMembersInRoom()
    {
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
        if (Avalon_GameRootControl.Instance())
        {
            Avalon_GameRootControl.Instance().InitGameMode();
        }
    }
}
