/*
 * Queues broadcast messages that arrive as JSON and plays them one at a time as tween animations
 * on whichever notification panel is active in the Login or Hall scene. When no player message is
 * waiting, the system text is played instead. RecvMessage parses each message and pushes it to the
 * chat list and the in-game display; outside game scenes it also appends it to the play queue and
 * the history. Messages without a data key are match results instead, and they drive the match
 * dialog and the room data. PlayLouder clears a ready flag when it starts a panel, and setting
 * that flag back to true calls PlayLouder again for the next item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NetLoudspeaker
{
    /// <summary>
    /// History of formatted messages, kept index-aligned with roomInfoList: RecvMessage adds to
    /// both in the same step, and CutRecords removes the same range from both.
    /// </summary>
    public List<string> louderRecords = new List<string>();
    public List<string> roomInfoList = new List<string>();
    /// <summary>
    /// FIFO play queue: new messages go on the end, and ReFreshEnableLouder or
    /// GetNextMsgInGameScene take them from index 0.
    /// </summary>
    private List<string> louderMsgs = new List<string>();

    /// <summary>
    /// Text picked for the current play by ReFreshEnableLouder; when the queue is empty and
    /// sysLouder is null or empty, PlayLouder returns without playing anything.
    /// </summary>
    private string strEnableLouder;
    public string sysLouder;
    public int maxMsgsCount = 10;
    public int maxRecordsCount = 20;

    /// <summary>
    /// Static, so every instance shares one active tween and the type of the message it is showing.
    /// </summary>
    public static Tweener playingTweener = null;
    public static LouderType playingLouderType;

    /// <summary>
    /// Each flag is true while its panel is free to start a new message; PlayLouder sets the
    /// matching flag to false when it starts one.
    /// </summary>
    private bool bEnLouderReady = true;
    private bool bFiLouderReady = true;
    private bool bHallLouderReady = true;
    private bool bRoomLouderReady = true;
    private bool bGameLouderReady = true;
    /// <summary>
    /// Only a false-to-true change triggers playback, and only if FiLouderReady is also true. For
    /// example, with both false, setting this to true does nothing; setting FiLouderReady to true
    /// afterwards calls PlayLouder.
    /// </summary>
    public bool EnLouderReady
    {
        get
        {
            return bEnLouderReady;
        }
        set
        {
            if (!bEnLouderReady && value)
            {
                bEnLouderReady = value;

                if (bEnLouderReady && bFiLouderReady)
                {
                    PlayLouder();
                }
            }
            else
            {
                bEnLouderReady = value;
            }
        }
    }
    /// <summary>
    /// Mirror of EnLouderReady: a false-to-true change plays the next message only when
    /// EnLouderReady is already true.
    /// </summary>
    public bool FiLouderReady
    {
        get
        {
            return bFiLouderReady;
        }
        set
        {
            if (!bFiLouderReady && value)
            {
                bFiLouderReady = value;

                if (bEnLouderReady && bFiLouderReady)
                {
                    PlayLouder();
                }
            }
            else
            {
                bFiLouderReady = value;
            }
        }
    }
    /// <summary>
    /// Unlike the two properties above, a false-to-true change here calls PlayLouder with no other
    /// flag checked; setting true when already true does nothing.
    /// </summary>
    public bool HallLouderReady
    {
        get
        {
            return bHallLouderReady;
        }
        set
        {
            if (!bHallLouderReady && value)
            {
                bHallLouderReady = value;

                PlayLouder();
            }
            else
            {
                bHallLouderReady = value;
            }
        }
    }
    public bool RoomLouderReady
    {
        get
        {
            return bRoomLouderReady;
        }
        set
        {
            if (!bRoomLouderReady && value)
            {
                bRoomLouderReady = value;

                PlayLouder();
            }
            else
            {
                bRoomLouderReady = value;
            }
        }
    }
    public bool GameLouderReady
    {
        get
        {
            return bGameLouderReady;
        }
        set
        {
            if (!GameLouderReady && value)
            {
                bGameLouderReady = value;

                PlayLouder();
            }
            else
            {
                bGameLouderReady = value;
            }
        }
    }

    public NetLoudspeaker()
    {
        // This scene-unload handler is what resets playback state when the player moves between
        // scenes.
        SceneManager.sceneUnloaded += new UnityEngine.Events.UnityAction<Scene>(resetPlayingTweenerOnSceneChanged);
    }

	private void resetPlayingTweenerOnSceneChanged(Scene arg0)
	{
		// Unloading Login or Hall ends the running animation, because its panel goes away with the
		// scene.
		if (arg0.name == "Login" || arg0.name == "Hall")
		{
			if (playingTweener != null)
			{
				// Complete(true) jumps the tween to its end and fires its callbacks before the
				// reference is dropped.
				playingTweener.Complete(true);
				playingTweener = null;
			}
            // Writes the backing fields directly rather than using the setters, so nothing is
            // played from here.
            ResetReadyStatus();
		}
        else
        {
            //非登录和大厅场景清空大厅喇叭（大厅和登录之间不清空）
            CutMsgs();
        }
	}

    public void ResetReadyStatus()
    {
        bEnLouderReady = true;
        bFiLouderReady = true;
        bHallLouderReady = true;
        bRoomLouderReady = true;
        bGameLouderReady = true;
    }

    public void RecvMessage(string message)
    {
        if (string.IsNullOrEmpty(message))
            return;
        // The outer object either has a data key holding a broadcast, or no data key, in which
        // case it is treated as a match notification.
        JsonData jsonData = JsonMapper.ToObject(message);

        if (!jsonData.Keys.Contains("data"))
        {
            ParseMatchData(jsonData);
            return;
        }

        if (jsonData["data"] == null)
        {
            return;
        }

        // The text of the data value is parsed again as its own JSON object, which must contain
        // string nickname and msg fields; a missing roominfo key or a null one leaves the room
        // info empty.
        string data = jsonData["data"].ToString();
        JsonData jsData = JsonMapper.ToObject(data);

        string strName = (string)jsData["nickname"];
        string strMsg = (string)jsData["msg"];

        string strRoomInfo = string.Empty;
        if (jsData.Keys.Contains("roominfo") && jsData["roominfo"] != null)
        {
            strRoomInfo = (string)jsData["roominfo"];
        }

        // For example, nickname "Bob" and msg "hi" give "[Bob]hi", which is the form that is
        // queued and stored in the history.
        string strSnapMsg = string.Format("[{0}]{1}", strName, strMsg);

        RefreshLoudspeakerInChatDlg(strName, strMsg);

        CommonFunc.ShowLoudspeakerInGame(strSnapMsg, strRoomInfo);

        //非游戏场景收到消息缓存
        if (!CommonFunc.IsInGameScene())
        {
            // The three lists grow together, so the history and the room info stay matched by
            // index.
            louderRecords.Add(strSnapMsg);
            louderMsgs.Add(strSnapMsg);
            roomInfoList.Add(strRoomInfo);

            string sceneName = SceneManager.GetActiveScene().name;
            switch (sceneName)
            {
                case "Login":
                    {
                        Transform trans = UIRootManager.Instance.transPopWindow.Find("NotificationDlg");
                        if (trans)
                        {
                            trans.GetComponent<NotificationDlg>().RefreshLoudspeaker();
                        }
                    }
                    break;
                case "Hall":
                    {
                        GameObject obj = GameObject.Find("/Canvas/NotificationDlg");
                        if (obj)
                        {
                            obj.GetComponent<NotificationDlg>().RefreshLoudspeaker();
                        }
                    }
                    break;
            }
            
            // 播放动画中收到新喇叭
            if (playingTweener != null && playingTweener.IsPlaying())
            {
                if (playingLouderType == LouderType.normalPlayer)
                {
                    // A timeScale of 2 runs the remaining animation at twice normal speed.
                    playingTweener.timeScale = 2f;
                }
                else
                {
                    playingTweener.Complete(true);
                }
            }
        }
    }

    public void PlayLouder()
    {
        // Only the Login and Hall scenes are handled; in any other scene this call does nothing.
        string sceneName = SceneManager.GetActiveScene().name;

        switch (sceneName)
        {
            case "Login":
                {
                    Transform trans = UIRootManager.Instance.transMainPanel.Find("UpPanel");
                    Transform encyclopedia = trans.Find("Encyclopedia");
                    // Assumes the panel has a NotificationAnimation child, active or not; a missing
                    // one throws here.
                    Transform Notification = encyclopedia.GetComponentInChildren<NotificationAnimation>(true).transform;
                    if (Notification.gameObject.activeInHierarchy)
                    {
                        NotificationAnimation noticeAni = Notification.GetComponent<NotificationAnimation>();

                        // Dequeues before the emptiness check, so the Count used below reflects
                        // the messages still waiting after this one.
                        playingLouderType = ReFreshEnableLouder();
                        if (string.IsNullOrEmpty(strEnableLouder))
                            return;

                        // Setting to false only stores the value, so this does not recurse into
                        // PlayLouder.
                        EnLouderReady = false;

                        // Passes 1 when no player messages remain queued, otherwise 2.
                        playingTweener = noticeAni.ShowMsg(strEnableLouder, louderMsgs.Count == 0 ? 1 : 2);
                    }
                    else
                    {
                        // Falls back to the PK panel when the Encyclopedia notification is
                        // inactive; its ready flag is FiLouderReady rather than EnLouderReady.
                        Transform PK = trans.Find("PK");
                        Notification = PK.GetComponentInChildren<NotificationAnimation>().transform;
                        if (Notification.gameObject.activeInHierarchy)
                        {
                            NotificationAnimation noticeAni = Notification.GetComponent<NotificationAnimation>();

                            playingLouderType = ReFreshEnableLouder();
                            if (string.IsNullOrEmpty(strEnableLouder))
                                return;

                            FiLouderReady = false;

                            playingTweener = noticeAni.ShowMsg(strEnableLouder, louderMsgs.Count == 0 ? 1 : 2);
                        }
                    }
                }
                break;
            case "Hall":
                {
                    Transform canvasTrans = GameObject.Find("Canvas").transform;
                    // Tries the hall banner first and then the room banner; each uses its own
                    // ready flag.
                    Transform hallTrans = canvasTrans.Find("Hall/Top/ImageBG/ImageTrump/NotificationHall");
                    if (hallTrans.gameObject.activeInHierarchy)
                    {
                        playingLouderType = ReFreshEnableLouder();
                        if (string.IsNullOrEmpty(strEnableLouder))
                            return;

                        HallLouderReady = false;

                        NotificationAnimation noticeAni = hallTrans.GetComponent<NotificationAnimation>();
                        playingTweener = noticeAni.ShowMsg(strEnableLouder, louderMsgs.Count==0?1:2);
                    }
                    else
                    {
                        hallTrans = canvasTrans.Find("Room/ImageTop/ImageTrump/NotificationRoom");
                        if (hallTrans.gameObject.activeInHierarchy)
                        {
                            playingLouderType = ReFreshEnableLouder();
                            if (string.IsNullOrEmpty(strEnableLouder))
                                return;

                            RoomLouderReady = false;

                            NotificationAnimation noticeAni = hallTrans.GetComponent<NotificationAnimation>();
                            playingTweener = noticeAni.ShowMsg(strEnableLouder, louderMsgs.Count == 0 ? 1 : 2);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 如果接收到玩家喇叭则播放，如没有则播系统喇叭
    /// </summary>
    private LouderType ReFreshEnableLouder()
    {
        // Player messages take priority. The system text is returned only when the queue is empty,
        // and it is not removed, so it can repeat.
        if (louderMsgs.Count > 0)
        {
            strEnableLouder = louderMsgs.First();
            louderMsgs.RemoveAt(0);

            return LouderType.normalPlayer;
        }
        else
        {
            strEnableLouder = sysLouder;

            return LouderType.system;
        }
    }

    //播放游戏中喇叭
    private string GetNextMsgInGameScene()
    {
        // Same dequeue as ReFreshEnableLouder, but it returns an empty string when the queue is
        // empty and has no system fallback.
        if (louderMsgs.Count > 0)
        {
            string  retMsg = louderMsgs.First();
            louderMsgs.RemoveAt(0);

            return retMsg;
        }
        else
        {
            return string.Empty;
        }
    }
    

    internal void CutMsgs()
    {
        // Drops the oldest entries and keeps the newest maxMsgsCount. For example, 14 queued with
        // a max of 10 removes indices 0 to 3.
        if (louderMsgs.Count > this.maxMsgsCount)
        {
            louderMsgs.RemoveRange(0, louderMsgs.Count - this.maxMsgsCount);
        }
    }

    internal void CutRecords()
    {
        // Removal starts at index 1, so entry 0 is kept. For example, 23 records with a max of 20
        // removes indices 1 to 3 from both lists.
        if (louderRecords.Count > maxRecordsCount)
        {
            int delCount = louderRecords.Count - maxRecordsCount;
            louderRecords.RemoveRange(1, delCount);
            roomInfoList.RemoveRange(1, delCount);
        }
    }

    void RefreshLoudspeakerInChatDlg(string strName, string strMsg)
    {
        // Messages from the system sender name are not added to the chat list.
        if (strName == "系统")
            return;

        ChatItemData itemData = new ChatItemData();
        itemData.bPlayed = false;
        itemData.userName = strName;
        itemData.content = strMsg;

        NetManager.Instance().userData.loudspeakerItemDataList.Add(itemData);
        // Caps the stored list at 20 items: the 21st add removes the oldest one.
        if (NetManager.Instance().userData.loudspeakerItemDataList.Count > 20)
        {
            NetManager.Instance().userData.loudspeakerItemDataList.RemoveAt(0);
        }

        string strChatPanelPath = CommonFunc.GetChatFullPathInScene();
        GameObject objChat = GameObject.Find(strChatPanelPath);
        // The chat dialog is updated only if it exists and is itself active; otherwise the item
        // stays only in the stored list.
        if (objChat != null && objChat.activeSelf)
        {
            objChat.GetComponent<ChatDlg>().AddNewLoudspeakerItem(itemData);
        }
    }

    private void ParseMatchData(JsonData jsonData)
    {
        if (!jsonData.Keys.Contains("code"))
            return;

        // Code 2 is ignored, codes 3 to 5 show a message and update the match dialog, and any
        // other code is a successful match carrying players, room info and a countdown.
        int code = (int)jsonData["code"];
        switch (code)
        {
            case 2:
                break;
            case 3:
                CommonFunc.ShowMessage("匹配超时", 0f, null);
                break;
            case 4:
                {
                    GameObject dlgObj = GameObject.Find("/Canvas/UIRoot/ReUseUI/Match");
                    if (dlgObj != null)
                    {
                        CommonFunc.ShowMessage("您未就绪，匹配失败", 0f, null);
                        dlgObj.GetComponent<MatchGameDlg>().CancelMatch();
                    }
                }
                break;
            case 5:
                {
                    NetManager.Instance().RequestLeaveRoom();
                    GameObject dlgObj = GameObject.Find("/Canvas/UIRoot/ReUseUI/Match");
                    if (dlgObj != null)
                    {
                        CommonFunc.ShowMessage("有人未就绪，重新开始匹配", 0f, null);
                        dlgObj.GetComponent<MatchGameDlg>().ShowMatching();
                    }
                }
                break;
            default:
                {
                    NetManager.Instance().RequestLeaveRoom();
                    // Reuses the existing list by clearing it, so previous match players never
                    // linger.
                    if (playersInMatchList == null)
                        playersInMatchList = new List<PlayerDataInMatch>();
                    else
                        playersInMatchList.Clear();
                    JsonData playersJson = jsonData["players"];
                    for (int i = 0; i < playersJson.Count; ++i)
                    {
                        JsonData jsonRoom = playersJson[i];
                        PlayerDataInMatch playerData = new PlayerDataInMatch();
                        playerData.userId = (int)jsonRoom["userId"];
                        playerData.gameId = (int)jsonRoom["gameId"];
                        playerData.standings = (int)jsonRoom["standings"];
                        playerData.startMatchTime = (long)jsonRoom["startMatchTime"];
                        playerData.iconurl = (string)jsonRoom["iconurl"];
                        playerData.rivalLevel = (int)jsonRoom["rivalLevel"];
                        playerData.gameBountyLevel = (int)jsonRoom["gameBountyLevel"];
                        // endMatchTime can arrive as a long or an int; for any other JSON type it
                        // is left at the default value.
                        if (jsonRoom["endMatchTime"].GetJsonType() == JsonType.Long)
                        {
                            playerData.endMatchTime = (long)jsonRoom["endMatchTime"];
                        }
                        else if(jsonRoom["endMatchTime"].GetJsonType() == JsonType.Int)
                        {
                            playerData.endMatchTime = (int)jsonRoom["endMatchTime"];
                        }
                        playerData.robot = (bool)jsonRoom["robot"];
                        playersInMatchList.Add(playerData);
                    }
                    JsonData roomJson = jsonData["roomInfo"];
                    ParseRoomInfo(roomJson);

                    // The countdown is handed to the match dialog only when the dialog path exists
                    // under Canvas.
                    int countDown = (int)jsonData["countDown"];

                    GameObject objPanel = GameObject.Find("/Canvas");
                    if (objPanel != null)
                    {
                        Transform tranMatch = objPanel.transform.Find("UIRoot/ReUseUI/Match");
                        if (tranMatch != null)
                        {
                            tranMatch.GetComponent<MatchGameDlg>().ShowMatched(countDown);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Parses the room info.解析匹配到的游戏数据
    /// </summary>
    /// <param name="jsData">Js data.</param>
    private void ParseRoomInfo(JsonData jsData)
    {
        // Every key except password and bountyid must be present, or a cast or lookup fails before
        // the remaining fields are set.
        RoomData roomData = NetManager.Instance().userData.curRoomData;
        roomData.gameid = (int)jsData["gameid"];
        roomData.roomid = (int)jsData["roomid"];
        roomData.title = jsData["title"].ToString();
        roomData.nowNum = (int)jsData["nownum"];
        roomData.maxNum = (int)jsData["maxnum"];
        roomData.timeOut = (int)jsData["timeout"];
        roomData.gameMode = (int)jsData["gamemode"];
        roomData.teamMode = (int)jsData["teammode"];
        roomData.status = (int)jsData["status"];
        roomData.chatid = jsData["chatid"].ToString();
        roomData.host = jsData["host"].ToString();
        roomData.port = (int)jsData["port"];
        roomData.domain = jsData["domain"].ToString();
        roomData.nickName = jsData["nickname"].ToString();
        roomData.chatService = jsData["chatservice"].ToString();
        // A null password leaves the previous value in place.
        if (jsData["password"] != null)
            roomData.password = jsData["password"].ToString();
        // A missing or null bountyid is stored as -1.
        if (((IDictionary)jsData).Contains("bountyid") && jsData["bountyid"] != null)
            roomData.bountyID = (int)jsData["bountyid"];
        else
            roomData.bountyID = -1;
    }
    /// <summary>
    /// 匹配面板解析
    /// </summary>
    /// <param name="jsonData"></param>
    public void ParseGameAndBounty(JsonData jsonData)
    {
        // Clears and refills both lists on each call, so each holds only the latest response.
        if (gameInfoInMatchList == null)
            gameInfoInMatchList = new List<GameInfoInMatch>();
        else
            gameInfoInMatchList.Clear();
        if (bountyInfoInMatchList == null)
            bountyInfoInMatchList = new List<BountyInfoInMatch>();
        else
            bountyInfoInMatchList.Clear();

        JsonData jsonGameInfo = jsonData["gameInfoWithUnlocks"];
        for (int i = 0; i < jsonGameInfo.Count; ++i)
        {
            JsonData node = jsonGameInfo[i];
            GameInfoInMatch gameInfo = new GameInfoInMatch();
            gameInfo.goldprice = (int)node["goldprice"];
            gameInfo.stoneprice = (int)node["stoneprice"];
            gameInfo.gameid = (int)node["id"];
            gameInfo.iconurl = (string)node["iconurl"];
            gameInfo.unlock = (bool)node["unlock"];
            gameInfoInMatchList.Add(gameInfo);
        }

        JsonData jsonBountyInfo = jsonData["bountyInfo"];
        for (int i = 0; i < jsonBountyInfo.Count; i++)
        {
            JsonData node = jsonBountyInfo[i];
            BountyInfoInMatch bountyInfo = new BountyInfoInMatch();
            bountyInfo.level = (int)node["level"];
            bountyInfo.maxreward = (int)node["maxreward"];
            bountyInfo.unlock = (bool)node["unlock"];
            bountyInfoInMatchList.Add(bountyInfo);
        }
    }

    /// <summary>
    /// These lists stay null until their parse method first runs, so readers must handle null.
    /// </summary>
    public List<GameInfoInMatch> gameInfoInMatchList = null;
    public List<BountyInfoInMatch> bountyInfoInMatchList = null;
    public List<PlayerDataInMatch> playersInMatchList = null;
}
