/*
 * Receives server messages for the MillionsOfDollars game room and plays them out one at a time on
 * the game's data singleton, its GameRootControl UI and its voice controller. RecvMessageInGame
 * applies countdown messages at once; any other message either runs through ExecuteMessage or is
 * queued while another one is still running. ExecuteMessage sets a busy flag and dispatches on the
 * message code to a handler, which updates MillionsOfDollars_Data and the UI, often through
 * chained animation or audio callbacks. The handler then calls MessageEndCallback, which clears
 * the flag and starts the next queued message. DataSync rebuilds the whole state from a reconnect
 * snapshot, and ResetBeforeLoadMOD picks Watch or Online mode from the room member list;
 * RecoverData and GAME_OVER read that mode later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;
using MillionsOfDollars;
using DG.Tweening;

/// <summary>
/// A handler that never reaches MessageEndCallback, directly or through a completion callback,
/// leaves the busy flag set, so every later queued message waits behind it.
/// </summary>
public class NetRecvMsgMillionsOfDollars : NetRecvMsgBase
{
    // 消息队列,当接收到服务器下发的消息的，将消息存入队列
    // 每个消息处理结束之时，执行MessageEndCallback出队
    Queue<MessageBaseBean> messageQueue = new Queue<MessageBaseBean>();

    /// <summary>
    /// Stored voice controller; it is written only through the MODVoiceCtrl setter.
    /// </summary>
    MillionsOfDollars_GVoiceControl modVoiceCtrl;
    MillionsOfDollars_GVoiceControl MODVoiceCtrl
    {
        get
        {
            if (this.modVoiceCtrl != null)
                return this.modVoiceCtrl;
            // Without a stored controller, the getter searches Canvas/GameRoot on every read and
            // does not keep what it finds.
            return GameObject.Find("Canvas/GameRoot").GetComponent<MillionsOfDollars_GVoiceControl>();
        }
        set
        {
            modVoiceCtrl = value;
        }
    }
    /// <summary>
    /// A reconnect snapshot goes straight to RecoverData, bypassing the queue. Messages still
    /// queued are dropped first, since the snapshot already holds their effect. RecoverData ends by
    /// calling MessageEndCallback, which clears the busy flag.
    /// </summary>
    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        if (this.MODVoiceCtrl == null)
            MODVoiceCtrl = GameObject.Find("Canvas/GameRoot").GetComponent<MillionsOfDollars_GVoiceControl>();
        messageQueue.Clear();
        RecoverData(msg, false);
    }

    public override void GameSceneLoadComplete()
    {

    }

    /// <summary>
    /// Gifts are shown at once and do not pass through the message queue or the busy flag.
    /// </summary>
    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
            return;

        // When the gift's userid is the local user's, StartModSendGiftAnim runs; any other userid
        // gets PlayModGiftAnim.
        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            MillionsOfDollars_GameRootControl.Instance().StartModSendGiftAnim(receiveGiftData);
        }
        else
        {
            MillionsOfDollars_GameRootControl.Instance().PlayModGiftAnim(receiveGiftData);
        }
    }

    // 收到 服务器发来的消息
    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        if (this.MODVoiceCtrl == null)
            MODVoiceCtrl = GameObject.Find("Canvas/GameRoot").GetComponent<MillionsOfDollars_GVoiceControl>();
        // Timer messages skip both the queue and the busy flag, so countdowns still start or stop
        // while an animation is holding back the other messages.
        if (msg.code == (int)MessageBaseBean.MessageCode.TIMENUM)
        {
            this.TIMENUM(msg);
            return;
        }
        if (msg.code == (int)MessageBaseBean.MessageCode.STOPTIME)
        {
            this.STOPTIME();
            return;
        }


        if (bmessageIsExecutting == false)
        {
            // 服务器此时没有其他消息发过来,可以直接进行处理
            ExecuteMessage(msg);
        }
        else
        {
            // 已有其他消息正在处理,消息入队,等待前一个消息处理完毕回调以后按序处理
            messageQueue.Enqueue(msg);
            // From the ninth waiting message on, RequestRecoverData is called after each further
            // enqueue; the message itself stays in the queue.
            if (messageQueue.Count > 8)
            {
                RequestRecoverData();
            }
        }
    }

    /// <summary>
    /// Because ExecuteMessage can call back here synchronously, a run of handlers that finish at
    /// once drains the queue through nested calls. A handler that waits on a callback stops the
    /// drain until that callback fires.
    /// </summary>
    public void MessageEndCallback()
    {
        Debug.Log("end "+code);
        // 设置当前消息处理完成
        bmessageIsExecutting = false;
        if (messageQueue.Count > 0)
        {
            // 从消息队列出队一个并执行
            MessageBaseBean msg = messageQueue.Dequeue();
            ExecuteMessage(msg);
        }
    }

    void RequestRecoverData()
    {
    }

    // 处理消息
    bool bmessageIsExecutting = false;
    /// <summary>
    /// Code of the message most recently started by ExecuteMessage; MessageEndCallback only logs
    /// it, and the field is not reset when a message ends.
    /// </summary>
    int code;
    /// <summary>
    /// Meant to be entered only when no other message is running: it sets the busy flag
    /// unconditionally, and the handler it picks has to clear the flag through MessageEndCallback.
    /// </summary>
    public void ExecuteMessage(MessageBaseBean msg)
    {
        code = msg.code;
        Debug.Log("start " + code);
        bmessageIsExecutting = true;
        switch ((MessageBaseBean.MessageCode)msg.code)
        {
            case MessageBaseBean.MessageCode.START: START(msg); break;
            // NEWROUND is handled exactly like START; START tells the first round from later ones
            // by the round number in the body.
            case MessageBaseBean.MessageCode.NEWROUND: START(msg); break;            
            case MessageBaseBean.MessageCode.CHOOSE_ROLE_START: CHOOSE_ROLE_START(msg); break;
            case MessageBaseBean.MessageCode.CHOOSE_ROLE_RESULT: CHOOSE_ROLE_RESULT(msg); break;
            case MessageBaseBean.MessageCode.GAME_DISCUSS_START: DISCUSS_START(msg); break;
            case MessageBaseBean.MessageCode.DEAL_RECV: DEAL_RECV(msg); break;
            case MessageBaseBean.MessageCode.THREATEN_RECV: THREATEN_RECV(msg); break;
            case MessageBaseBean.MessageCode.ACTION_RECV: ACTION_RECV(msg); break;
            case MessageBaseBean.MessageCode.ROUNDRESULT: ROUNDRESULT(msg); break;
            case MessageBaseBean.MessageCode.DECLARE_ROLE_RECV: DECLARE_ROLE_RECV(msg); break;
            case MessageBaseBean.MessageCode.DECLARE_ATTITUDE_RECV: DECLARE_ATTITUDE_RECV(msg); break;
            case MessageBaseBean.MessageCode.ROB_GAOMIZHE_RECV: ROB_GAOMIZHE_RECV(msg); break;
            case MessageBaseBean.MessageCode.ROB_GAOMIZHE_RESULT: ROB_GAOMIZHE_RESULT(msg); break;
            case MessageBaseBean.MessageCode.ROB_RECV: ROB_RECV(msg); break;
            case MessageBaseBean.MessageCode.GAME_OVER: GAME_OVER(msg); break;
            // Unknown codes finish at once, so they do not leave the busy flag set and hold up the
            // queue.
            default: MessageEndCallback(); break;
        }
    }

    /// <summary>
    /// 断线重连,根据服务器下发的数据恢复本地游戏状态
    /// </summary>
    /// <param name="msg"></param>
    void RecoverData(MessageBaseBean msg, bool isPlayAudio = true)
    {
        Debug.Log("<color=#ff0000ff>断线重连</color>");
        // Nested structures such as roundtarget and playerdatalist arrive as JSON strings inside
        // the body and are parsed a second time with JsonMapper; the other handlers read them the
        // same way.
        JsonData jsonData = JsonMapper.ToObject(msg.body);

        MillionsOfDollars_Data.Instance().gameRound = (int)jsonData["round"];
        MillionsOfDollars_Data.Instance().roundTargetData = JsonMapper.ToObject<RoundTargetData>((string)jsonData["roundtarget"]);
        List<PlayerData> playerDataList = MillionsOfDollars_Data.Instance().playerDataList = JsonMapper.ToObject<List<PlayerData>>((string)jsonData["playerdatalist"]);
        MillionsOfDollars_Data.Instance().playerCount = MillionsOfDollars_Data.Instance().playerDataList.Count;
        // FindIndex gives -1 when the local user has no seat in playerdatalist;
        // playerDataList[index] is only read further down, after the early return for modes other
        // than Online.
        int index = MillionsOfDollars_Data.Instance().myIndex = MillionsOfDollars_Data.Instance().playerDataList.FindIndex(
            p =>
            {
                return p.userid == NetManager.Instance().userData.userid;
            });
        int state = MillionsOfDollars_Data.Instance().gameState = (int)jsonData["state"];
        // Init and UpdateUI run after the data singleton has been refilled, so they see the
        // snapshot's round, players and seat.
        MillionsOfDollars_GameRootControl.Instance().playerRoot.GetComponent<MillionsOfDollars_PlayerRootControl>().Init();

        // randomroles is optional; without it the earlier list stays in place, and the KICK case
        // below passes that list to the kick panel.
        if (jsonData.Keys.Contains("randomroles"))
        {
            MillionsOfDollars_Data.Instance().randomRoles = JsonMapper.ToObject<List<int>>((string)jsonData["randomroles"]);//公布的告密者和反派列表
        }

        MillionsOfDollars_GameRootControl.Instance().UpdateUI();


        // In any mode other than Online, only the speaker is opened; the role, kick and microphone
        // steps below are skipped.
        if (MillionsOfDollars_Data.Instance().runMode != RunMode.Online)
        {
            MODVoiceCtrl.OpenSpeaker();
            MessageEndCallback();
            return;
        }

        switch (state)
        {
            case MillionsOfDollars_Data.StateFlow.CHOOSE_ROLE:
                bool chooserole = (bool)jsonData["chooserole"];
                bool ischooserole = playerDataList[index].chooseRole;
                // The choose panel reopens only if the server still allows choosing and this seat
                // has not chosen yet; otherwise the title asks the player to wait for the others.
                if (!ischooserole && chooserole)
                {
                    List<int> enableRoleList = MillionsOfDollars_Data.Instance().enableRoleList = JsonMapper.ToObject<List<int>>((string)jsonData["enablerolelist"]);//可选的角色列表
                    MillionsOfDollars_GameRootControl.Instance().ShowChooseRolePanel(enableRoleList);
                    MillionsOfDollars_GameRootControl.Instance().ChangeTitle("请选择任务角色");
                }
                else
                {
                    MillionsOfDollars_GameRootControl.Instance().ChangeTitle("请等待其他玩家选择任务角色");
                }
                break;
            case MillionsOfDollars_Data.StateFlow.SPEAK:
                break;
            case MillionsOfDollars_Data.StateFlow.KICK:
                bool kickrole = (bool)jsonData["kickrole"];
                PlayerData playerData = playerDataList[index];
                // The kick panel is restored only when the server says kicking is pending and this
                // seat holds ROLE_GAOMIZHE and is still in play.
                if (kickrole && playerData.role == MillionsOfDollars_Data.Roles.ROLE_GAOMIZHE && !playerData.isOut)
                {
                    MillionsOfDollars_GameRootControl.Instance().ShowChooseKickPanel(MillionsOfDollars_Data.Instance().randomRoles);
                }
                break;
            case MillionsOfDollars_Data.StateFlow.ROB:
                break;
        }

        // The microphone opens only in SPEAK, and only for a seat whose state is STATE_NORMAL or
        // STATE_DINGZHANG; any other state or phase closes it, while the speaker is opened in all
        // cases.
        int state2 = playerDataList[index].playerState;
        if (MillionsOfDollars_Data.Instance().gameState == MillionsOfDollars_Data.StateFlow.SPEAK)
        {
            if (state2 == MillionsOfDollars_Data.PlayerState.STATE_NORMAL || state2 == MillionsOfDollars_Data.PlayerState.STATE_DINGZHANG)
            {
                MODVoiceCtrl.OpenMic();
            }
            else
            {
                MODVoiceCtrl.CloseMic();
            }
        }
        else
        {
            MODVoiceCtrl.CloseMic();
        }
        MODVoiceCtrl.OpenSpeaker();

        MessageEndCallback();
        return;
    }

    /// <summary>
    /// Refills round, target, players and seat from the body, then redraws the board. Round 1
    /// redraws at once and starts the background music; any later round first stops the music and
    /// runs the turn-over effect.
    /// </summary>
    void START(MessageBaseBean msg, bool isPlayAudio = true)
    {
        JsonData jsonData = JsonMapper.ToObject(msg.body);
        MillionsOfDollars_Data.Instance().gameRound = (int)jsonData["round"];
        MillionsOfDollars_Data.Instance().roundTargetData = JsonMapper.ToObject<RoundTargetData>((string)jsonData["roundtarget"]);
        MillionsOfDollars_Data.Instance().playerDataList = JsonMapper.ToObject<List<PlayerData>>((string)jsonData["playerdatalist"]);
        // enablerolelist is optional here; if it is missing, the list from an earlier message is
        // kept.
        if (jsonData.Keys.Contains("enablerolelist"))
        {
            MillionsOfDollars_Data.Instance().enableRoleList = JsonMapper.ToObject<List<int>>((string)jsonData["enablerolelist"]);//可选的角色列表
        }
        MillionsOfDollars_Data.Instance().playerCount = MillionsOfDollars_Data.Instance().playerDataList.Count;
        MillionsOfDollars_Data.Instance().myIndex = MillionsOfDollars_Data.Instance().playerDataList.FindIndex(
            p =>
            {
                return p.userid == NetManager.Instance().userData.userid;
            });
        MillionsOfDollars_Data.Instance().gameState = (int)jsonData["state"];

        if (MillionsOfDollars_Data.Instance().gameRound != 1)
        {
            MODVoiceCtrl.StopBgAudio();
            MODVoiceCtrl.PlayProcessAudio(processAudioType.StartNewRound);
            // StartOverTurnEffect gets two callbacks: the first rebuilds the player views and UI,
            // and the second sets the title, plays the start audio and releases the queue, so the
            // next message waits for the second one.
            OverTurnEffect.StartOverTurnEffect(() =>
            {
                MillionsOfDollars_GameRootControl.Instance().playerRoot.GetComponent<MillionsOfDollars_PlayerRootControl>().Init();
                MillionsOfDollars_GameRootControl.Instance().UpdateUI();
            }, () =>
            {
                MillionsOfDollars_GameRootControl.Instance().ChangeTitle("生辰纲已出现，请各路势力确认生辰纲信息");
                MODVoiceCtrl.PlayProcessAudio(processAudioType.Start);
                MessageEndCallback();
            });
        }
        else
        {
            MillionsOfDollars_GameRootControl.Instance().playerRoot.GetComponent<MillionsOfDollars_PlayerRootControl>().Init();
            MillionsOfDollars_GameRootControl.Instance().UpdateUI();
            MillionsOfDollars_GameRootControl.Instance().ChangeTitle("生辰纲已出现，请各路势力确认生辰纲信息");
            MODVoiceCtrl.PlayProcessAudio(processAudioType.Start);
            MODVoiceCtrl.PlayerBgAudio(bgAudioType.Start);
            MessageEndCallback();
        }
    }

    // 选角色
    void CHOOSE_ROLE_START(MessageBaseBean msg)
    {
        MillionsOfDollars_GameRootControl.Instance().ActiveInput(true);
        MillionsOfDollars_GameRootControl.Instance().StopCountDown();
        MillionsOfDollars_GameRootControl.Instance().ChangeTitle("请各方势力选择己方要上场的好汉");
        MODVoiceCtrl.PlayProcessAudio(processAudioType.ChooseRole);
        // Only a room member gets the choose panel; a user not found in the member list (-1) sees
        // just the title and hears the audio. The queue is released at once, without waiting for a
        // choice.
        if (NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid) != -1)
        {
            JsonData jsonData = JsonMapper.ToObject(msg.body);
            List<int> enableRoleList = MillionsOfDollars_Data.Instance().enableRoleList = JsonMapper.ToObject<List<int>>((string)jsonData["enablerolelist"]);//可选的角色列表
            MillionsOfDollars_GameRootControl.Instance().ShowChooseRolePanel(enableRoleList);
        }
        MessageEndCallback();
    }

    void CHOOSE_ROLE_RESULT(MessageBaseBean msg)
    {
        JsonData jsonData = JsonMapper.ToObject(msg.body);
        bool isAutoAction = (bool)jsonData["isautoaction"];
        int index = (int)jsonData["index"];
        if (isAutoAction)//自动选角
        {
            // An automatic pick closes the local choose panel no matter which seat the message is
            // for.
            MillionsOfDollars_GameRootControl.Instance().HideChooseRolePanel();
        }
        // The role is read and stored only for the local seat; other seats get only the result
        // animation, and the queue resumes when that animation's callback runs.
        if (index == MillionsOfDollars_Data.Instance().myIndex)
        {
            int role = (int)jsonData["role"];
            MillionsOfDollars_Data.Instance().playerDataList[index].role = role;
            MillionsOfDollars_GameRootControl.Instance().AnimUpdatePlayerRole(index, role);
        }
        MillionsOfDollars_GameRootControl.Instance().ShowChooseRoleResult(index, () =>
        {
            MessageEndCallback();
        });
    }

    /// <summary>
    /// Runs as a chain: the random-roles animation, then the StartSpeak audio. Only when that audio
    /// ends are the dollars and ticket shown, the music stopped, voice opened for room members and
    /// the queue released.
    /// </summary>
    void DISCUSS_START(MessageBaseBean msg)
    {
        MillionsOfDollars_GameRootControl.Instance().ActiveInput(true);

        JsonData jsonData = JsonMapper.ToObject(msg.body);
        MillionsOfDollars_Data.Instance().gameState = (int)jsonData["state"];
        // playerdollars and ticket are parsed now but applied only inside the audio callback.
        List<int> playerdollars = JsonMapper.ToObject<List<int>>((string)jsonData["playerdollars"]);
        List<int> randomroles = JsonMapper.ToObject<List<int>>((string)jsonData["randomroles"]);
        int ticket = (int)jsonData["ticket"];
        MillionsOfDollars_Data.Instance().randomRoles = randomroles;
        MillionsOfDollars_GameRootControl.Instance().AnimShowRandomRoles(()=> {
            MillionsOfDollars_GameRootControl.Instance().ChangeTitle("谈判阶段，请各方势力在限定时间内进行谈判");
            MODVoiceCtrl.PlayProcessAudio(processAudioType.StartSpeak, () => {
                MillionsOfDollars_GameRootControl.Instance().UpdateAllPlayerDollars(playerdollars, ticket);
                MODVoiceCtrl.StopBgAudio();
                if (NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid) != -1)
                {
                    MODVoiceCtrl.OpenMic();
                    MODVoiceCtrl.OpenSpeaker();
                }
                MillionsOfDollars_GameRootControl.Instance().UpdateButtons();
                MessageEndCallback();
            });
        });
    }

    void DEAL_RECV(MessageBaseBean msg)
    {
        JsonData jsonData = JsonMapper.ToObject(msg.body);
        int toIndex = (int)jsonData["toindex"];
        int index = (int)jsonData["index"];
        int dealnum = (int)jsonData["dealnum"];
        List<int> playerDollarsList = JsonMapper.ToObject<List<int>>((string)jsonData["playerdollarslist"]);
        // The dollar update, and the notice and audio for the toindex seat, happen only when
        // DealAnim calls back.
        MillionsOfDollars_GameRootControl.Instance().DealAnim(index, toIndex, () => {
            MillionsOfDollars_GameRootControl.Instance().UpdateAllPlayerDollars(playerDollarsList, dealnum);
            if (MillionsOfDollars_Data.Instance().myIndex == toIndex)
            {
                MillionsOfDollars_GameRootControl.Instance().ShowRecvDeal(index, dealnum);
                MODVoiceCtrl.PlayProcessAudio(processAudioType.Deal);
            }                
        });

        // The queue is released right after DealAnim starts, without waiting for its callback, so
        // the next message can run while the deal is still animating.
        MessageEndCallback();
    }

    void THREATEN_RECV(MessageBaseBean msg)
    {

        JsonData body = JsonMapper.ToObject(msg.body);

        bool issuccess = (bool)body["issuccess"];

        // index is the seat that used the threaten card and toindex the seat it was used on; the
        // messages show these plus one, so index 2 appears as player 3.
        int threatenIndex = (int)body["index"];

        if (issuccess)
        {
            int byThreatenIndex = (int)body["toindex"];
            // One success gives three views: the target is told its hidden card was looked at, the
            // threatening seat sees the target's role, and everyone else sees who looked at whom.
            if (MillionsOfDollars_Data.Instance().myIndex == byThreatenIndex)
            {
                CommonFunc.ShowMessage(string.Format("{0}号玩家偷看了你的底牌", threatenIndex + 1), 1.0f);
                MODVoiceCtrl.PlayProcessAudio(processAudioType.Threaten);
            }
            else if (MillionsOfDollars_Data.Instance().myIndex == threatenIndex)
            {
                // role is read only in this branch, for the threatening seat.
                int role = (int)body["role"];
                MillionsOfDollars_GameRootControl.Instance().ShowThreatenResult(byThreatenIndex, role);
                MODVoiceCtrl.PlayProcessAudio(processAudioType.Threaten);
            }
            else
            {
                CommonFunc.ShowMessage(string.Format("{0}号玩家偷看{1}号玩家的底牌", threatenIndex + 1, byThreatenIndex + 1), 1.0f);
            }

            // The threatening seat's card count is updated only on success.
            int threatenCardCount = (int)body["threatenCardCount"];
            MillionsOfDollars_GameRootControl.Instance().UpdatePlayerThreatenCardCount(threatenIndex, threatenCardCount);
        }
        else
        {
            // A failed threat is shown only to the seat that tried it.
            if (MillionsOfDollars_Data.Instance().myIndex == threatenIndex)
                CommonFunc.ShowMessage("你的威胁卡不足", 1.0f);
        }

        MessageEndCallback();
    }

    void ACTION_RECV(MessageBaseBean msg)
    {
        JsonData json = JsonMapper.ToObject(msg.body);

        int index = (int)json["index"];
        int playerstate = (int)json["playerstate"];
        int ticket = (int)json["ticket"];
        // The new state is stored before UpdateButtons and UpdatePlayerState run. STATE_QUIT also
        // marks the seat out, and nothing here sets isOut back to false.
        MillionsOfDollars_Data.Instance().playerDataList[index].playerState = playerstate;
        if (playerstate == MillionsOfDollars_Data.PlayerState.STATE_QUIT)
        {
            MillionsOfDollars_Data.Instance().playerDataList[index].isOut = true;
        }
        MillionsOfDollars_GameRootControl.Instance().UpdateButtons();
        MillionsOfDollars_GameRootControl.Instance().UpdatePlayerState(index, playerstate);
        bool isrestoreticket = (bool)json["restoreticket"];
        if (isrestoreticket)//是否需要回复生辰纲
        {
            int dollars = (int)json["dollars"];
            MillionsOfDollars_GameRootControl.Instance().UpdateOnePlayerDollars(index, ticket, dollars, true);
        }

        // Click audio plays only for the local seat's own quit or STATE_DINGZHANG action.
        if (index == MillionsOfDollars_Data.Instance().myIndex)
        {
            if (playerstate == MillionsOfDollars_Data.PlayerState.STATE_QUIT)
            {
                MODVoiceCtrl.PlayClickAudio(clickAudioType.Quit);
            }
            else if (playerstate == MillionsOfDollars_Data.PlayerState.STATE_DINGZHANG)
            {
                MODVoiceCtrl.PlayClickAudio(clickAudioType.Insisit);
            }
        }

        MessageEndCallback();
    }

    /// <summary>
    /// Passes the declared role straight to the UI and finishes at once; nothing is stored in
    /// MillionsOfDollars_Data.
    /// </summary>
    void DECLARE_ROLE_RECV(MessageBaseBean msg)
    {
        JsonData body = JsonMapper.ToObject(msg.body);
        int index = (int)body["index"];
        int role = (int)body["role"];
        MillionsOfDollars_GameRootControl.Instance().UpdateDeclareRole(index, role);
        MessageEndCallback();
    }

    /// <summary>
    /// Passes the declared attitude straight to the UI and finishes at once, like
    /// DECLARE_ROLE_RECV.
    /// </summary>
    void DECLARE_ATTITUDE_RECV(MessageBaseBean msg)
    {
        JsonData body = JsonMapper.ToObject(msg.body);
        int index = (int)body["index"];
        int attitude = (int)body["attitude"];
        MillionsOfDollars_GameRootControl.Instance().UpdateDeclareAttitude(index, attitude);
        MessageEndCallback();
    }

    void ROB_GAOMIZHE_RECV(MessageBaseBean msg)
    {
        MillionsOfDollars_GameRootControl.Instance().ActiveInput(true);
        //1  生辰纲获得超过90w或者黑吃黑结束，进入告密者踢人环节
        //2  到这里衙差跳过，白日鼠抢劫
        JsonData body = JsonMapper.ToObject(msg.body);
        bool needKick = (bool)body["needkick"];
        MillionsOfDollars_Data.Instance().gameState = (int)body["state"];
        // Room members leave the speaking phase here: microphone and speaker are closed, the UI is
        // reset for the rob phase, and the end-of-speech audio plays.
        if (NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid) != -1)
        {
            MODVoiceCtrl.CloseMic();
            MODVoiceCtrl.CloseSpeaker();
            MillionsOfDollars_GameRootControl.Instance().ResetUIForStartRob();
            MillionsOfDollars_GameRootControl.Instance().UpdateButtons();
            MODVoiceCtrl.PlayProcessAudio(processAudioType.EndSpeak);
        }
        // gaomizhe is a list of seat indexes; when needkick is set, element 0 is read without a
        // check, so the list must not be empty then.
        List<int> gaomizheIndexs = JsonMapper.ToObject<List<int>>((string)body["gaomizhe"]);
        if (needKick)
        {
            // Only the first listed seat gets the kick panel, and the queue waits for that panel's
            // callback; every other client shows a wait title and releases the queue at once.
            if (gaomizheIndexs[0] == MillionsOfDollars_Data.Instance().myIndex)
            {
                List<int> randomroles = JsonMapper.ToObject<List<int>>((string)body["randomroles"]);

                MillionsOfDollars_GameRootControl.Instance().ShowChooseKickPanel(randomroles, () => {
                    MessageEndCallback();
                });
            }
            else
            {
                MillionsOfDollars_GameRootControl.Instance().ChangeTitle("等待告密者踢人");
                MessageEndCallback();
            }
        }
        else
        {
            // With no kick pending, the listed seats are removed by KickPlayer with the final flag
            // false; an empty list finishes at once.
            if (gaomizheIndexs.Count > 0)
            {
                MillionsOfDollars_GameRootControl.Instance().KickPlayer(gaomizheIndexs, MillionsOfDollars_Data.Roles.ROLE_GAOMIZHE, () => {
                    MessageEndCallback();
                }, false);
            }
            else
            {
                MessageEndCallback();
            }
        }
    }

    void ROB_GAOMIZHE_RESULT(MessageBaseBean msg)
    {
        MillionsOfDollars_GameRootControl.Instance().ActiveInput(true);
        JsonData body = JsonMapper.ToObject(msg.body);
        int role = (int)body["role"];
        List<int> kicklist = JsonMapper.ToObject<List<int>>((string)body["kicklist"]);
        // The kick panel is closed on each client that receives the result, including the one that
        // made the choice.
        MillionsOfDollars_GameRootControl.Instance().HideChooseKickPanel();
        // The last KickPlayer argument is true exactly when kicklist is empty; ROB_RECV passes the
        // negation of each of its kick flags in the same position.
        MillionsOfDollars_GameRootControl.Instance().KickPlayer(kicklist, role, () => {
            MessageEndCallback();
        },kicklist.Count == 0 ? true : false);
    }

    /// <summary>
    /// Reveals the rob outcome in a fixed order. Baotu, siji, egun and moushi kicks run one after
    /// another, each KickPlayer starting the next from its completion callback. Role reveals, the
    /// result title and a delay follow before the queue is released.
    /// </summary>
    void ROB_RECV(MessageBaseBean msg)
    {
        JsonData data = JsonMapper.ToObject(msg.body);
        bool kickbaotu = (bool)data["kickbaotu"];
        List<int> baotulist = JsonMapper.ToObject<List<int>>((string)data["baotulist"]);
        // baotulist and baotudollars are parallel: entry i of baotudollars goes to seat
        // baotulist[i], so baotudollars needs at least as many entries as baotulist.
        if (kickbaotu)
        {
            int ticket = (int)data["ticket"];
            List<int> baotudollars = JsonMapper.ToObject<List<int>>((string)data["baotudollars"]);
            for (int i = 0; i < baotulist.Count; i++)
            {
                MillionsOfDollars_GameRootControl.Instance().UpdateOnePlayerDollars(baotulist[i], ticket, baotudollars[i], true);
            }
        }
        MillionsOfDollars_GameRootControl.Instance().KickPlayer(baotulist, MillionsOfDollars_Data.Roles.ROLE_BAOTU, () => {
        // Each kick flag is read when its step starts, from the body captured by the closures.
        bool kicksiji = (bool)data["kicksiji"];
            List<int> sijilist = JsonMapper.ToObject<List<int>>((string)data["sijilist"]);
            MillionsOfDollars_GameRootControl.Instance().KickPlayer(sijilist, MillionsOfDollars_Data.Roles.ROLE_SIJI, () =>
            {
                bool kickegun = (bool)data["kickegun"];
                List<int> egunlist = JsonMapper.ToObject<List<int>>((string)data["egunlist"]);
                MillionsOfDollars_GameRootControl.Instance().KickPlayer(egunlist, MillionsOfDollars_Data.Roles.ROLE_EGUN, () =>
                {
                    bool kickmoushi = (bool)data["kickmoushi"];
                    List<int> moushilist = JsonMapper.ToObject<List<int>>((string)data["moushilist"]);
                    MillionsOfDollars_GameRootControl.Instance().KickPlayer(moushilist, MillionsOfDollars_Data.Roles.ROLE_MOUSHI, () =>
                    {
                        List<PlayerData> roblist = JsonMapper.ToObject<List<PlayerData>>((string)data["roblist"]);
                        if (roblist.Count > 0)
                        {
                            for (int i = 0; i < roblist.Count; i++)
                            {
                                // The local seat is skipped; its role was already set for it by
                                // CHOOSE_ROLE_RESULT.
                                if (roblist[i].seatNum != MillionsOfDollars_Data.Instance().myIndex)
                                {
                                    MillionsOfDollars_GameRootControl.Instance().AnimUpdatePlayerRole(roblist[i].seatNum, roblist[i].role);
                                }
                            }
                        }

                        // quitlist gets the same reveal as roblist, again skipping the local seat.
                        List<PlayerData> quitlist = JsonMapper.ToObject<List<PlayerData>>((string)data["quitlist"]);
                        if (quitlist.Count > 0)
                        {
                            for (int i = 0; i < quitlist.Count; i++)
                            {
                                if (quitlist[i].seatNum != MillionsOfDollars_Data.Instance().myIndex)
                                {
                                    MillionsOfDollars_GameRootControl.Instance().AnimUpdatePlayerRole(quitlist[i].seatNum, quitlist[i].role);
                                }
                            }
                        }
                        int success = (int)data["success"];
                        switch (success)//0,抢劫失败 1,黑吃黑白日鼠胜利 2,进入抢劫阶段
                        {
                            case 0:
                                MillionsOfDollars_GameRootControl.Instance().ChangeTitle("抢劫人数不足,抢劫失败");
                                MODVoiceCtrl.PlayProcessAudio(processAudioType.RobFail);
                                break;
                            case 1:
                                // Case 1 uses roblist[0], so it needs at least one entry; that
                                // entry's deltaDollars and dollars go in as the second and third
                                // UpdateOnePlayerDollars arguments.
                                PlayerData blackEatBlack = roblist[0];
                                int roleBlack = blackEatBlack.dollars;
                                int deltaDollarsBlack = blackEatBlack.deltaDollars;
                                int seatNumBlack = blackEatBlack.seatNum;
                                MillionsOfDollars_GameRootControl.Instance().UpdateOnePlayerDollars(seatNumBlack, deltaDollarsBlack, roleBlack, true);
                                MillionsOfDollars_GameRootControl.Instance().ChangeTitle("当前场面只留下白日鼠，白日鼠损失300万");
                                MODVoiceCtrl.PlayProcessAudio(processAudioType.RobFail);
                                break;
                            case 2:
                                // Starting from null works because string concatenation treats
                                // null as empty; seats 0 and 3 give "1 4 ", with a trailing space,
                                // before formatting.
                                string baiRizhuIndexString = null;
                                foreach (PlayerData p in roblist)
                                {
                                    baiRizhuIndexString += (p.seatNum + 1) + " ";
                                }
                                MillionsOfDollars_GameRootControl.Instance().ChangeTitle(string.Format("{0}号玩家进行抢劫", baiRizhuIndexString));
                                break;
                        }
                        // The next message also waits for this delay, since the queue is released
                        // only when Delayfinish calls back.
                        MillionsOfDollars_GameRootControl.Instance().Delayfinish(() =>
                        {
                            MessageEndCallback();
                        });
                    },!kickmoushi);
                },!kickegun);
            },!kicksiji);
        },!kickbaotu);
    }

    void ROUNDRESULT(MessageBaseBean msg)
    {
        JsonData body = JsonMapper.ToObject(msg.body);
        MillionsOfDollars_GameRootControl.Instance().ChangeTitle("开始分赃");
        // The whole parsed body goes to RoundEnd, and the queue resumes only through its callback.
        MillionsOfDollars_GameRootControl.Instance().RoundEnd(body,()=> {
            MessageEndCallback();
        } );
    }

    void FLUSH_PLAYER(MessageBaseBean msg)
    {

    }

    void GAME_OVER(MessageBaseBean msg)
    {
        MODVoiceCtrl.CloseMic();
        MODVoiceCtrl.CloseSpeaker();
        MillionsOfDollars_GameRootControl.Instance().ChangeTitle("游戏结束");
        // Unlike in the other handlers, the body here is itself the JSON array of results, not an
        // object with named fields.
        List<PlayerGameResult> playerGameResults = JsonMapper.ToObject<List<PlayerGameResult>>(msg.body);

        PlayerGameResult playerGameResult = playerGameResults.Find(r => r.userid == NetManager.Instance().userData.userid);
        // If no result is found for the local user, the win music plays; otherwise iswin 1 picks
        // win and any other value picks lose.
        if (playerGameResult == null)
        {
            MODVoiceCtrl.PlayerBgAudio(bgAudioType.Win);
        }
        else if (playerGameResult.iswin == 1)
        {
            MODVoiceCtrl.PlayerBgAudio(bgAudioType.Win);
        }
        else
        {
            MODVoiceCtrl.PlayerBgAudio(bgAudioType.Lose);
        }

        bool online = MillionsOfDollars_Data.Instance().runMode == RunMode.Online;
        int round = MillionsOfDollars_Data.Instance().gameRound;
        // No MessageEndCallback follows, so the busy flag stays set and any later non-timer
        // message is only queued.
        CommonFunc.ShowGameOverDlg("Canvas/GameRoot", online, round, playerGameResults, 0);
    }

    void GAMEMSG(MessageBaseBean msg)
    {
        MessageEndCallback();
    }

    void TIMENUM(MessageBaseBean msg)
    {
        // Only timer messages sent by the server are used; any other is ignored.
        if (!msg.fromserver)
            return;

        JsonData d = JsonMapper.ToObject(msg.body);
        int timeNum = (int)d["timenum"];
        int mUserid = (int)d["userid"];
        // Ids above 1 that belong to someone else are ignored; the local user's id and values of 1
        // or less go on.
        if (mUserid > 1 && mUserid != NetManager.Instance().userData.userid)
            return;
        // Any running countdown is stopped first, except for the ALL value, which starts a
        // countdown without stopping one.
        if (mUserid != (int)MessageBaseBean.Userid.ALL)
            MillionsOfDollars_GameRootControl.Instance().StopCountDown();
        // NONE and HIDDEN start the countdown under the local user's id; the local id and ALL are
        // passed through unchanged.
        if (mUserid != (int)MessageBaseBean.Userid.NONE && mUserid != (int)MessageBaseBean.Userid.HIDDEN)
        {
            MillionsOfDollars_GameRootControl.Instance().StartCountDown(timeNum, mUserid);
        }
        else
        {
            MillionsOfDollars_GameRootControl.Instance().StartCountDown(timeNum, NetManager.Instance().userData.userid);
        }
    }

    void STOPTIME()
    {
        // Like TIMENUM, this bypasses the queue, so a stop takes effect even while a handler is
        // still waiting.
        MillionsOfDollars_GameRootControl.Instance().StopCountDown();
    }

    public override void RefreshMembersInRoom()
    {
        MillionsOfDollars_GameRootControl.Instance().RefreshOffline();
    }

    /// <summary>
    /// Chooses the run mode from the room member list: Watch when the list is null or empty or has
    /// no entry for the local user, Online otherwise. RecoverData and GAME_OVER read this mode
    /// later.
    /// </summary>
    internal static void ResetBeforeLoadMOD()
    {
        List<RoomMemberData> roomMemberList = NetManager.Instance().userData.roomMemberDataList;
        //权限
        if (roomMemberList == null || roomMemberList.Count == 0)
        {
            MillionsOfDollars_Data.Instance().runMode = RunMode.Watch;
        }
        else
        {
            if (roomMemberList.FindIndex(d => d.userid == NetManager.Instance().userData.userid) == -1)
            {
                MillionsOfDollars_Data.Instance().runMode = RunMode.Watch;
            }
            else
            {
                MillionsOfDollars_Data.Instance().runMode = RunMode.Online;
            }
        }
        // The Unity object test skips InitGameMode when no GameRootControl instance exists; the
        // run mode is still stored for later use.
        if (MillionsOfDollars_GameRootControl.Instance())
            MillionsOfDollars_GameRootControl.Instance().InitGameMode();
    }

}
