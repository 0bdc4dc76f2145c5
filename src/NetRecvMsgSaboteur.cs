/*
 * Drives the Saboteur client from server messages, keeping turn, map and score state in
 * Saboteur_GameData and showing it through Saboteur_GameRootControl. Countdown messages are
 * handled at once, and all others run one at a time. ExecuteMessage sets a busy flag, and each
 * handler ends by calling MessageEndCallback directly or by passing it as the completion callback
 * of an animation. That callback clears the flag and starts the next queued message. A data sync
 * rebuilds the whole view from one snapshot, without animation and outside the queue.
 */
using Saboteur;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using System.Linq;
using System;

public class NetRecvMsgSaboteur : NetRecvMsgBase
{
    /// <summary>
    /// Messages held while another one is still running, drained in arrival order by
    /// MessageEndCallback.
    /// </summary>
    private Queue<MessageBaseBean> messageQueue = new Queue<MessageBaseBean>();
    private Saboteur_GVoiceControl sabVoiceCtrl;
    /// <summary>
    /// Returns the cached controller if set; otherwise it looks the controller up under
    /// Canvas/GameRoot on each access without storing it, so only an explicit assignment fills the
    /// cache.
    /// </summary>
    private Saboteur_GVoiceControl SABVoiceCtrl
    {
        get
        {
            if (sabVoiceCtrl != null)
                return sabVoiceCtrl;

            return GameObject.Find("Canvas/GameRoot").GetComponent<Saboteur_GVoiceControl>();
        }
        set
        {
            sabVoiceCtrl = value;
        }
    }
    /// <summary>
    /// True from ExecuteMessage until MessageEndCallback; while it is set, new messages are queued
    /// instead of run.
    /// </summary>
    private bool bmessageIsExecutting;
    /// <summary>
    /// Code of the message last started, used only in the start and end log lines.
    /// </summary>
    private int code;

    public NetRecvMsgSaboteur()
    {
    }

    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        if (SABVoiceCtrl == null)
            SABVoiceCtrl = GameObject.Find("Canvas/GameRoot").GetComponent<Saboteur_GVoiceControl>();
        RecoverData(msg, false);
    }

    public override void GameSceneLoadComplete()
    {
    }

    /// <summary>
    /// Membership decides the mode: a null or empty member list, or one without the local user id,
    /// gives Watch, and anything else gives Online. InitGameMode runs only when the root control
    /// instance exists.
    /// </summary>
    internal static void ResetBeforeLoadSaboteur(RunMode runMode = RunMode.None)
    {

        var room = NetManager.Instance().userData.roomMemberDataList;
        if (null == room || room.Count == 0)
            Saboteur_GameData.Instance().runMode = RunMode.Watch;
        else if (-1 == room.FindIndex(d => d.userid == NetManager.Instance().userData.userid))
            Saboteur_GameData.Instance().runMode = RunMode.Watch;
        else
            Saboteur_GameData.Instance().runMode = RunMode.Online;

        if (Saboteur_GameRootControl.Instance())
            Saboteur_GameRootControl.Instance().InitGameMode();
    }

    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }

        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            Saboteur_GameRootControl.Instance().StartSendGiftAnim(receiveGiftData);
        }
        else
        {
            Saboteur_GameRootControl.Instance().PlayGiftAnim(receiveGiftData);
        }
    }

    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {

        if (SABVoiceCtrl == null)
            SABVoiceCtrl = GameObject.Find("Canvas/GameRoot").GetComponent<Saboteur_GVoiceControl>();

        // Countdown messages bypass the queue, so timers update even while an animation-driven
        // message is still running.
        if (msg.code == MsgCode_Saboteur.TIMENUM) // TIMENUM 倒计时
        {
            TIMENUM(msg);
            return;
        }
        if (msg.code == MsgCode_Saboteur.STOPTIME)
        { // STOPTIME 关闭倒计时
            STOPTIME();
            return;
        }
        // Example: if START is still animating, a following PLAYER_RECV_START_TURN waits in the
        // queue. Once more than 8 messages are waiting, every further enqueue also calls
        // RequestRecoverData.
        if (!bmessageIsExecutting)
        {
            ExecuteMessage(msg);
        }
        else
        {
            messageQueue.Enqueue(msg);
            if (messageQueue.Count > 8)
            {
                RequestRecoverData();
            }
        }
    }

    private void RequestRecoverData()
    {
    }

    /// <summary>
    /// Clears the busy flag and immediately runs the next queued message, which sets the flag
    /// again. Only when nothing is queued and the mode is Tutorial does it tell the guide that a
    /// step has ended.
    /// </summary>
    public void MessageEndCallback()
    {
        Debug.Log("end " + code);
        bmessageIsExecutting = false;
        if (messageQueue.Count != 0)
        {
            MessageBaseBean msg = messageQueue.Dequeue();
            ExecuteMessage(msg);
            return;
        }
        if(messageQueue.Count == 0 && Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
        {
            Saboteur_GameGuide.Instance().StepEndCallback();
        }
    }

    /// <summary>
    /// Every handled case must eventually reach MessageEndCallback, or later messages stay queued.
    /// Unknown codes call it at once so the queue keeps moving.
    /// </summary>
    public void ExecuteMessage(MessageBaseBean msg)
    {
        code = msg.code;
        Debug.Log("start " + code);
        bmessageIsExecutting = true;
        switch (msg.code)
        {
            case MsgCode_Saboteur.START: // 开始
                START(msg);
                break;
            case MsgCode_Saboteur.PLAYER_RECV_START_TURN:	//行动回合
                PLAYER_RECV_START_TURN(msg);
                break;
            case MsgCode_Saboteur.PLAYER_RECV_ACTION:	// 行动结果
                PLAYER_RECV_ACTION(msg);
                break;
            case MsgCode_Saboteur.SHOW_TREASURE:
                SHOW_TREASURE(msg);
                break;
            case MsgCode_Saboteur.SCORE:	// 计分
                SCORE(msg);
                break;
            case 125:	// 游戏结束
                GAME_OVER(msg);
                break;
            default:
                MessageEndCallback();
                break;
        }
    }

    private void START(MessageBaseBean msg)
    {
        Debug.Log("<color=#00ff00ff>开始游戏</color>");
        SABVoiceCtrl.PlayProcessAudio(processAudioType.Start);

        SABVoiceCtrl.PlayerBgAudio();

        // Most fields in the body are themselves JSON text, so each is cast to string and parsed a
        // second time into its typed form; treasureshownlist is read only when present.
        JsonData jsonData = JsonMapper.ToObject(msg.body);
        Saboteur_GameData.Instance().PlayerDataList = JsonMapper.ToObject<List<Saboteur.PlayerData>>((string)jsonData["playerdatalist"]);
        Saboteur_GameData.Instance().mapInfo = JsonMapper.ToObject<Dictionary<string, int>>((string)jsonData["mapinfo"]);
        Saboteur_GameData.Instance().playerScoresList = JsonMapper.ToObject<List<PlayerScores>>((string)jsonData["playerscoreslist"]);
        Saboteur_GameData.Instance().cardStackCount = (int)jsonData["cardstackcount"];
        int bigRound = Saboteur_GameData.Instance().bigRound = (int)jsonData["biground"];
        if (jsonData.Keys.Contains("treasureshownlist"))
        {
            Saboteur_GameData.Instance().treasureShownList = JsonMapper.ToObject<List<int>>((string)jsonData["treasureshownlist"]);
        }

        foreach(var p in Saboteur_GameData.Instance().PlayerDataList)
        {
            Debug.Log("role : " + p.role);
        }

        Saboteur_GameRootControl.Instance().UpdatePlayerUI();
        Saboteur_GameRootControl.Instance().UpdateMaze();
        Saboteur_GameRootControl.Instance().UpdateCardStackCount();
        Saboteur_GameRootControl.Instance().UpdatePlayerScores();
        // Broken tags and roles are reset for each player index, in PlayerDataList order.
        for (int i = 0; i < Saboteur_GameData.Instance().PlayerDataList.Count; i++)
        {
            Saboteur_GameRootControl.Instance().UpdateBrokenTag(i);
            Saboteur_GameRootControl.Instance().ResetRole(i);
        }
        // The queue advances only after both the big-round animation and the start animation have
        // finished.
        Saboteur_GameRootControl.Instance().AnimUpdateBigRound(bigRound, () =>
        {
            Saboteur_GameRootControl.Instance().AnimStart(MessageEndCallback);

		});
    }

    private void PLAYER_RECV_START_TURN(MessageBaseBean msg)
    {
        JsonData jsonData = JsonMapper.ToObject(msg.body);
        int userId = (int)jsonData["userid"];
        int playerIndex = (int)jsonData["playerindex"];

        Debug.Log(Saboteur_GameData.Instance().PlayerDataList.Find(p => p.userid == userId).nickName + " 开始行动回合");

        Saboteur_GameRootControl.Instance().UpdataTurn(playerIndex);

        // Another player's turn ends here at once, except in Tutorial mode, where the local client
        // handles every turn. availabledict is parsed only for a turn this client plays.
        if (userId != NetManager.Instance().userData.userid&&Saboteur_GameData.Instance().runMode != RunMode.Tutorial)
        {   // 不是我的行动回合
            Saboteur_GameRootControl.Instance().EndTurn();
            MessageEndCallback();
            return;
        }

        Saboteur_GameData.Instance().availableDict = JsonMapper.ToObject<Dictionary<string, List<List<int>>>>((string)jsonData["availabledict"]);

        Saboteur_GameRootControl.Instance().StartTurn();

		CommonFunc.ShowMessage("请开始回合",0,null);

        MessageEndCallback();
    }

    private void PLAYER_RECV_ACTION(MessageBaseBean msg)
    {
        JsonData jsonData = JsonMapper.ToObject(msg.body);
        int userId = (int)jsonData["userid"];
        Saboteur_GameData.Instance().gameRound = (int)jsonData["round"];
        Saboteur_GameData.Instance().cardStackCount = (int)jsonData["cardstackcount"];
        Debug.Log(Saboteur_GameData.Instance().PlayerDataList.Find(p => p.userid == userId).nickName + " 的行动结果");

        // RecvAction receives MessageEndCallback and decides when the queue moves on, after the
        // action has been shown.
        Saboteur_GameRootControl.Instance().RecvAction(jsonData, MessageEndCallback);
    }

    private void SHOW_TREASURE(MessageBaseBean msg)
    {
        JsonData jsonData = JsonMapper.ToObject(msg.body);
        if (jsonData.Keys.Contains("treasureshownlist"))
        {
            Saboteur_GameData.Instance().treasureShownList = JsonMapper.ToObject<List<int>>((string)jsonData["treasureshownlist"]);
        }

        // passwaydict is mapped into stacks of ints per key. ShowTreasure gets MessageEndCallback
        // as its completion step.
        Dictionary<string, int> treasureDict = JsonMapper.ToObject<Dictionary<string, int>>((string)jsonData["treasuredict"]);
        Dictionary<string, Stack<int>> passwayDict = JsonMapper.ToObject<Dictionary<string, Stack<int>>>((string)jsonData["passwaydict"]);

        Saboteur_GameRootControl.Instance().ShowTreasure(passwayDict, treasureDict, MessageEndCallback);
    }

    private void SCORE(MessageBaseBean msg)
    {
        JsonData jsonData = JsonMapper.ToObject(msg.body);
        // playerscores is a flat list of ints handed to UpdateAllRole, separate from the stored
        // playerScoresList.
        List<int> playerScores = JsonMapper.ToObject<List<int>>((string)jsonData["playerscores"]);
        Saboteur_GameData.Instance().playerScoresList = JsonMapper.ToObject<List<PlayerScores>>((string)jsonData["playerscoreslist"]);

        Saboteur_GameRootControl.Instance().UpdateAllRole(playerScores, MessageEndCallback);
    }

    private void GAME_OVER(MessageBaseBean msg)
    {
        // Here the body is the result list itself rather than an object with string fields. With
        // no entry for the local user, the client was only watching and plays the win sound.
        List<PlayerGameResult> results = JsonMapper.ToObject<List<PlayerGameResult>>(msg.body);
        PlayerGameResult me = results.Find(r => r.userid == NetManager.Instance().userData.userid);

        SABVoiceCtrl.StopBgAudio();
        if (me == null) // 观战
        {
            SABVoiceCtrl.PlayProcessAudio(processAudioType.Win);
        }
        else if (me.iswin == 1)  // 赢了
        {
            SABVoiceCtrl.PlayProcessAudio(processAudioType.Win);
        }
        else  // 输了
        {
            SABVoiceCtrl.PlayProcessAudio(processAudioType.Lose);
        }
        // The dialog is told whether the game was online and gets the last round stored by
        // PLAYER_RECV_ACTION.
        bool flag = Saboteur_GameData.Instance().runMode == RunMode.Online;
        int gameround=Saboteur_GameData.Instance().gameRound;
        CommonFunc.ShowGameOverDlg("Canvas/GameRoot", flag,gameround, results);
    }

    private void STOPTIME()
	{
		Saboteur_GameRootControl.Instance().StopCountDown();
	}

    private void TIMENUM(MessageBaseBean msg)
    {
        JsonData jsonData = JsonMapper.ToObject(msg.body);
        int count = (int)jsonData["timenum"];
        int userId = (int)jsonData["userid"];
        int isrecover = (int)jsonData["isrecover"];
        // Example: a recovery countdown (isrecover 1) meant for another user is ignored, while one
        // for the local user is shown.
        if (isrecover == 1&&userId!=NetManager.Instance().userData.userid)
        { // 不是断线重连会N发
            return;
        }
        // Any id other than -1000 first stops the running countdown. Ids -1 and -100 then start
        // the new countdown against the local user's id, and any other id against itself. Example:
        // userid 7 with timenum 30 stops the old timer and starts 30 for user 7.
        if (userId != -1000)
            Saboteur_GameRootControl.Instance().StopCountDown();
        if (userId == -1 || userId == -100) // 指挥官没有选择是否破坏
			Saboteur_GameRootControl.Instance().StartCountDown(count,NetManager.Instance().userData.userid); // 指挥官自已显示倒计时,到时explode .由前端自已处理..
		else
			Saboteur_GameRootControl.Instance().StartCountDown(count, userId);
    }

    public override void RefreshMembersInRoom()
    {
        Saboteur_GameRootControl.Instance().RefreshOffline();
    }

    /// <summary>
    /// Rebuilds the full view from a snapshot, like START but also restoring hand cards and roles,
    /// and sets the big round without animation. It does not touch the queue or the busy flag.
    /// </summary>
    private void RecoverData(MessageBaseBean msg, bool v)
    {
        Debug.Log("<color=#ff0000ff>断线重连</color>");
        JsonData jsonData = JsonMapper.ToObject(msg.body);
        Saboteur_GameData.Instance().PlayerDataList = JsonMapper.ToObject<List<Saboteur.PlayerData>>((string)jsonData["playerdatalist"]);
        Saboteur_GameData.Instance().mapInfo = JsonMapper.ToObject<Dictionary<string, int>>((string)jsonData["mapinfo"]);
        Saboteur_GameData.Instance().playerScoresList = JsonMapper.ToObject<List<PlayerScores>>((string)jsonData["playerscoreslist"]);
        Saboteur_GameData.Instance().cardStackCount = (int)jsonData["cardstackcount"];
        int bigRound = Saboteur_GameData.Instance().bigRound = (int)jsonData["biground"];
        if (jsonData.Keys.Contains("treasureshownlist"))
        {
            Saboteur_GameData.Instance().treasureShownList = JsonMapper.ToObject<List<int>>((string)jsonData["treasureshownlist"]);
        }

        Saboteur_GameRootControl.Instance().UpdatePlayerUI();
        Saboteur_GameRootControl.Instance().UpdateMaze();
        Saboteur_GameRootControl.Instance().UpdateHandCard();
        Saboteur_GameRootControl.Instance().UpdateRole();
        Saboteur_GameRootControl.Instance().UpdateCardStackCount();
        Saboteur_GameRootControl.Instance().UpdatePlayerScores();
        Saboteur_GameRootControl.Instance().UpdateBigRound(bigRound);

        int actionIndex = (int)jsonData["nowactionindex"];

        Saboteur_GameRootControl.Instance().UpdataTurn(actionIndex);

        // The turn is reopened with its available moves only when the acting index matches the
        // local player's index; otherwise the turn UI is closed.
        if (actionIndex == Saboteur_GameData.Instance().myIndex)
        {
            Saboteur_GameData.Instance().availableDict = JsonMapper.ToObject<Dictionary<string, List<List<int>>>>((string)jsonData["availabledict"]);
            Saboteur_GameRootControl.Instance().StartTurn();
        }
        else
        {
            Saboteur_GameRootControl.Instance().EndTurn();
        }
    }
}
