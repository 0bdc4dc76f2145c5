/*
 * Base controller for a turn-based multiplayer game scene: it prepares the UI for the current run
 * mode and routes game messages to subclasses. Start scales the canvases, wires the buttons and
 * calls InitGame. InitGame branches on the static mode to run tutorial guide pages, a local
 * single-player game driven by a master object, or online, watch and replay seats filled from the
 * room member list. ReceiveMessage handles recovery and surrender replies itself and queues
 * everything else, so subclasses act on messages one at a time through ActAMessage, each released
 * by CompleteMessage. Update counts down the turn timer, and ShowToast animates a sized pop-up
 * notice.
 */
using System; //Math.Ceiling
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public abstract class AlvaraBaseGameControl : AlvaraBaseControl
{
    /// <summary>
    /// Static, so these values live outside any scene instance; InitGame reads mode, and confirming
    /// exit resets it to None.
    /// </summary>
    public static RunMode mode = RunMode.None; //游戏模式
    public static string title; //房间名
    public static int playerNum = 2; //游戏玩家数
    public static int timeout; //游戏超时时间

    //玩家操作状态
    public const int PlayerActionState_Wait = 0;
    public const int PlayerActionState_Turn = 1;

    //界面元素
    public GameObject toast;
    /// <summary>
    /// Each scaler is adjusted once in Start by FitCanvasScaler; each root transform is shrunk by
    /// FitFullScreen.
    /// </summary>
    public List<CanvasScaler> canvasScalers;
    public List<Transform> canvasRootTransforms;
    public Transform layer_activeShow;
    public GameObject btn_mic;
    public GameObject btn_voice;
    public Sprite sprite_micOn;
    public Sprite sprite_micOff;
    public Sprite sprite_voiceOn;
    public Sprite sprite_voiceOff;
    public GameObject watcherPoint;
    public GameObject btn_showChat;
    public GameObject alertView_exit;
    public GameObject btn_eixtGame;
    public GameObject btn_cancelEixtGame;
    public GameObject btn_sureEixtGame;
    public GameObject alertView_surrender;
    public GameObject btn_surrenderGame;
    public GameObject btn_cancelSurrenderGame;
    public GameObject btn_sureSurrenderGame;
    public GameObject btn_jumpGuid;

    public AlvaraAudioPlayer audioPlayer;
    public AudioClip sound_btn;
    public AudioClip sound_exit;
    public AudioClip sound_start;
    public AudioClip sound_turn;
    public AudioClip sound_alert5;
    public AudioClip sound_alert10;
    public AudioClip sound_fail;
    public AudioClip sound_win;

    [HideInInspector]
    public int meSeat = -1; //需要初始化
    [HideInInspector]
    public int startSeat = -1; //需要初始化
    [HideInInspector]
    public float timeAction = 0f;
    [HideInInspector]
    public float timeLeft = 0f;
    [HideInInspector]
    public int turnSeat = 0;
    /// <summary>
    /// Only created in Single mode; SendMsg forwards messages to it and exiting destroys it.
    /// </summary>
    AlvaraBaseMaster master;

    [HideInInspector]
    public int playerActionState;

    //Tips
    public GameObject guideView;//需要初始化赋值引用

    [HideInInspector]
    public string[] guideDatas;//需要初始化//引导页数据，通过InitGuideData函数

    [HideInInspector]
    public int guideIndex = -1;//引导页ID
    [HideInInspector]
    public int guideStep = -1; //引导页步骤
    [HideInInspector]
    public GameObject ParentGameObjec;//父节点
    [HideInInspector]
    public GameObject ChildGameObjec;//子节点


    #region 
    //信息集合
    List<string> messagesHolder = new List<string>();
    /// <summary>
    /// False while a message is being acted on; only CompleteMessage and ResetMessagesHolder set it
    /// back to true.
    /// </summary>
    bool currentMessageComplete = true;
    #endregion
    #region toast
    /// <summary>
    /// Kept so a new toast can force the running animation to its end before starting its own.
    /// </summary>
    Sequence toastSequence;
    #endregion

    /// <summary>
    /// InitPlayerControls must run before ChangePlayerControlsSeatIndex and before any
    /// GetPlayerControl call, which is the order InitGame keeps in every mode.
    /// </summary>
    public abstract void InitPlayerControls();
    public abstract void ChangePlayerControlsSeatIndex();
    /// <summary>
    /// Must return a control for every seat 0 to playerNum-1 and for every room member's seatNum,
    /// since several loops here dereference the result directly.
    /// </summary>
    public abstract AlvaraBasePlayerControl GetPlayerControl(int seat);
    public abstract AlvaraBaseMaster CreateSingleGameMaster();
    public abstract void ResetTheGame();
    public abstract void InitGuideData();
    public abstract void HighlightTurnPlayer(bool toLight);
    public abstract void CancelSelfAction();
    public abstract void RecoverGame(string message);
    /// <summary>
    /// Handling a message must eventually lead to CompleteMessage, usually through
    /// InvokeCompleteMessage, or the queue never advances.
    /// </summary>
    public abstract void ActAMessage(string message);
    public abstract string GetGiftViewPath();
    /// <summary>
    /// Vector3.zero is treated by the gift methods as "no position for this user".
    /// </summary>
    public abstract Vector3 GetAimPisitionFromUserId(int userId);

    /// <summary>
    /// Order matters: canvases are fitted and buttons bound before InitGame turns buttons on and
    /// off; overrides should call this base version.
    /// </summary>
    public virtual void Start()
    {
        foreach (CanvasScaler item in canvasScalers)
        {
            FitCanvasScaler(item);
        }

        foreach (Transform item in canvasRootTransforms)
        {
            FitFullScreen(item);
        }

        BindBtns();
        InitGame();
    }

    void BindBtns()
    {
        btn_showChat.GetComponent<Button>().onClick.AddListener(Btn_Chat_Click);
        btn_voice.GetComponent<Button>().onClick.AddListener(Btn_Listen_Click);
        btn_mic.GetComponent<Button>().onClick.AddListener(Btn_begSpeak_click);
        btn_jumpGuid.GetComponent<Button>().onClick.AddListener(Btn_Continue_Click);
        btn_eixtGame.GetComponent<Button>().onClick.AddListener(Btn_ExitGame_Click);
        btn_cancelEixtGame.GetComponent<Button>().onClick.AddListener(Btn_AlertExit_Cancel_Click);
        btn_sureEixtGame.GetComponent<Button>().onClick.AddListener(Btn_AlertExit_Sure_Click);
        btn_surrenderGame.GetComponent<Button>().onClick.AddListener(Btn_SurrenderGame_Click);
        btn_cancelSurrenderGame.GetComponent<Button>().onClick.AddListener(Btn_AlertSurrender_Cancel_Click);
        btn_sureSurrenderGame.GetComponent<Button>().onClick.AddListener(Btn_AlertSurrender_Sure_Click);
    }

    /// <summary>
    /// Every mode-dependent button is hidden first, then each case enables its own set; an
    /// unmatched mode such as None leaves them all hidden and creates no player controls.
    /// </summary>
    public void InitGame()
    {
        btn_showChat.SetActive(false);
        btn_eixtGame.SetActive(false);
        btn_surrenderGame.SetActive(false);
        btn_jumpGuid.SetActive(false);

        btn_showChat.SetActive(false);
        btn_mic.SetActive(false);
        btn_voice.SetActive(false);

        switch (mode)
        {
            case RunMode.Tutorial:
                btn_jumpGuid.SetActive(true);
                InitPlayerControls();
                ChangePlayerControlsSeatIndex();
                StartGuide();
            break;
            case RunMode.Single:
                btn_eixtGame.SetActive(true);
                InitPlayerControls();
                StartSingleGame();
            break;
            case RunMode.Online:
                btn_showChat.SetActive(true);

                btn_mic.SetActive(true);
                btn_voice.SetActive(true);

                // Registers RefreshSpeakerStatus so speaking flags update when the voice
                // controller reports changes.
                GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);

                // Finds the local user's seat by matching user id; if no member matches, meSeat
                // keeps its previous value.
                foreach (RoomMemberData item in NetManager.Instance().userData.roomMemberDataList)
                {
                    if (item.userid == NetManager.Instance().userData.userid)
                    {
                        
                        this.meSeat = item.seatNum;
                        break;
                    }
                }

                // A seated player gets mic and speaker icons that mirror the current voice state,
                // and surrender is only offered in two-player games.
                if (meSeat != -1)
                {
                    if (GVoiceController.Instance().GetMicStatus() == true)
                    {
                        btn_mic.GetComponent<Image>().sprite = sprite_micOn;
                    }
                    else
                    {
                        btn_mic.GetComponent<Image>().sprite = sprite_micOff;
                    }

                    if (GVoiceController.Instance().GetSpeakerStatus() == true)
                    {
                        btn_voice.GetComponent<Image>().sprite = sprite_voiceOn;
                    }
                    else
                    {
                        btn_voice.GetComponent<Image>().sprite = sprite_voiceOff;
                    }
                    if (playerNum == 2)
                    {
                        btn_surrenderGame.SetActive(true);
                    }
                    
                }
                else
                {
                   
                    // Without a seat the user gets the exit button instead of surrender and cannot
                    // use the mic.
                    btn_eixtGame.SetActive(true);
                    btn_mic.GetComponent<Image>().sprite = sprite_micOff;
                    btn_mic.GetComponent<Button>().enabled = false;
                }
                InitPlayerControls();
                ChangePlayerControlsSeatIndex();
                RefreshOnlineGamePlayers();
            break;
            case RunMode.Watch:
                btn_eixtGame.SetActive(true);
                btn_showChat.SetActive(true);
                
                btn_mic.SetActive(true);
                btn_voice.SetActive(true);

                // Watchers may listen but not talk: an open mic is switched off and the mic button
                // is disabled.
                if (GVoiceController.Instance().GetMicStatus() == true)
                {
                    GVoiceController.Instance().SwitchMic();
                }
                btn_mic.GetComponent<Image>().sprite = sprite_micOff;
                btn_mic.GetComponent<Button>().enabled = false;

                GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
                InitPlayerControls();
                ChangePlayerControlsSeatIndex();
                RefreshOnlineGamePlayers();
            break;
            case RunMode.Replay:
                // Replay looks up the local seat the same way as Online but sets up no voice or
                // chat buttons.
                foreach (RoomMemberData item in NetManager.Instance().userData.roomMemberDataList)
                {
                    if (item.userid == NetManager.Instance().userData.userid)
                    {
                        this.meSeat = item.seatNum;
                        break;
                    }
                }
                InitPlayerControls();
                ChangePlayerControlsSeatIndex();
                RefreshOnlineGamePlayers();
                break;
        }
    }

    /// <summary>
    /// Copies each room member into a player bean and pushes it to the control at that member's
    /// seat.
    /// </summary>
    public void RefreshOnlineGamePlayers()
    {
        foreach (RoomMemberData item in NetManager.Instance().userData.roomMemberDataList)
        {
            AlvaraBasePlayerBean playerData = new AlvaraBasePlayerBean(){
                playerId = item.userid, 
                nickname = item.nickName, 
                iconUrl = item.iconUrl, 
                seatNum = item.seatNum,
                offLine = item.offLine,
                skinUrlList = item.skinUrlList,
                isVip = item.isvip
            };
            RefreshPlayerControl(playerData);
        }
    }

    /// <summary>
    /// Also installs the head-click callback, so clicking a player's head can open the gift dialog.
    /// </summary>
    void RefreshPlayerControl(AlvaraBasePlayerBean playerData)
    {
        GetPlayerControl(playerData.seatNum).RefreshPlayerInfo(playerData);
        GetPlayerControl(playerData.seatNum).callBack_ClickHead = ClickPlayerCallBack;
    }

    /// <summary>
    /// Builds one entry per seat, refreshing each control as a side effect. The local user sits at
    /// meSeat and robots fill the rest with playerId equal to the seat; e.g. playerNum 3 and meSeat
    /// 1 give robots with ids 0 and 2 named "机器人1号" and "机器人3号". If meSeat is outside 0 to
    /// playerNum-1, every seat is a robot.
    /// </summary>
    List<AlvaraBasePlayerBean> CreatePlayersData()
    {
        List<AlvaraBasePlayerBean> returnDatas = new List<AlvaraBasePlayerBean>();
        for (int i = 0; i < playerNum; i++)
        {
            if(i == meSeat)
            {
                AlvaraBasePlayerBean newData = new AlvaraBasePlayerBean{
                    playerId = NetManager.Instance().userData.userid,
                    nickname = NetManager.Instance().userData.nickname,
                    seatNum = i,
                    isVip = NetManager.Instance().userData.isvip,
                    skinUrlList = NetManager.Instance().userData.wearedUrlList,
                    iconUrl = NetManager.Instance().userData.iconurl
                };
                RefreshPlayerControl(newData);
                returnDatas.Add(newData);
            }
            else
            {
                AlvaraBasePlayerBean newData = new AlvaraBasePlayerBean{
                    isrobot = true,
                    playerId = i,
                    nickname = "机器人" + (i + 1) + "号",
                    seatNum = i,
                    skinUrlList = new List<string>{"http://cdn.example/game/skin/base.png"},
                    iconUrl = "http://cdn.example/game/icon/base.png"
                };
                RefreshPlayerControl(newData);
                returnDatas.Add(newData);
            }
        }
        return returnDatas;
    }

    /// <summary>
    /// Random.Range with int bounds excludes the maximum, so the local seat is 0 to playerNum-1; it
    /// is picked before ChangePlayerControlsSeatIndex and CreatePlayersData because both read
    /// meSeat.
    /// </summary>
    void StartSingleGame()
    {
        startSeat = -1;
        this.meSeat = UnityEngine.Random.Range(0, playerNum);
        ChangePlayerControlsSeatIndex();

        master = CreateSingleGameMaster();
        master.mode = 1;
        // Messages from the local master go through ReceiveMessage, the same path as network
        // messages.
        master.callback_SendMsg = ReceiveMessage;
        master.StartMaster(CreatePlayersData());
    }

    /// <summary>
    /// The subclass reset runs first, then the timer, turn and seat are cleared; callers must
    /// assign meSeat again afterwards, as StartSingleGame and ShowGuidePage do.
    /// </summary>
    public void ResetGame()
    {
        ResetTheGame();
        timeLeft = 0f;
        turnSeat = 0;
        meSeat = -1;
    }

    //引导
    void StartGuide()
    {
        InitGuideData();
        guideView.SetActive(true);
        ShowGuidePage();
    }

    //下一页
    public void ShowGuidePage()
    {
        // Every page after the first resets the previous page's game before the next is built.
        if (guideIndex > -1)
        {
            ResetGame();
        }
        meSeat = 0;
        // Rebuilds seat data, which refreshes every control with the local user at seat 0 and
        // robots in the other seats.
        CreatePlayersData()[meSeat].playerId = -1000;

        // The index advances before lookup, so guideView needs a child and guideDatas an entry for
        // each index reached; calls must stop at the last page.
        guideIndex += 1;

        if (ParentGameObjec != null)
        {
            ParentGameObjec.SetActive(false);
        }

        ParentGameObjec = guideView.transform.GetChild(guideIndex).gameObject;
        ParentGameObjec.SetActive(true);
        ShowGuideSence(guideDatas[guideIndex]);
    }

    void ShowGuideSence(string data)
    {
        // The page's board comes from its guide data via RecoverGame; steps restart at -1 so
        // ShowGuideStep shows step 0.
        RecoverGame(data);

        guideStep = -1;
        ShowGuideStep();
    }

    //显示StepItem
    public void ShowGuideStep()
    {
        // Hides the current step before advancing. Past the last step it steps back and shows
        // nothing; e.g. with 3 steps at guideStep 2, the step is hidden, 3 equals the count,
        // guideStep returns to 2 and no step is visible.
        HideGuideStep();

        guideStep += 1;

        if (guideStep == ParentGameObjec.transform.childCount)
        {
            guideStep -= 1;
            return;
        }
        ChildGameObjec = ParentGameObjec.transform.GetChild(guideStep).gameObject;
        ChildGameObjec.SetActive(true);
    }

    //隐藏StepItem
    public void HideGuideStep()
    {
        if (ChildGameObjec != null)
        {
            ChildGameObjec.SetActive(false);
        }
    }

    //时间显示
    public virtual void Update()
    {
        // The countdown only runs while timeLeft is positive, so setting it to 0 stops the timer.
        if (timeLeft > 0f)
        {
            // A threshold counts as crossed when this frame's deltaTime carries timeLeft from
            // above it to at or below it, so each alert fires once per turn and only on the local
            // player's turn; e.g. 10.02 minus 0.033 gives 9.987 and triggers the 10-second toast.
            if (timeLeft > 10f && timeLeft - Time.deltaTime <= 10f)
            {
                if (turnSeat == meSeat)
                {
                    audioPlayer.playSound(sound_alert5);
                    ShowToast("只剩10秒执行时间了!");
                }
            }
            else if (timeLeft > 5f && timeLeft - Time.deltaTime <= 5f)
            {
                if (turnSeat == meSeat)
                {
                    audioPlayer.playSound(sound_alert5);
                    ShowToast("只剩5秒执行时间了!");
                }
            }

            // Ceiling gives the whole seconds shown; comparing before and after the decrement
            // flags a change of display, e.g. 3.01 shows 4 and after 0.02 the value 2.99 shows 3,
            // so the flag is true.
            int secBeforeTime = (int)Math.Ceiling(timeLeft);

            timeLeft = timeLeft - Time.deltaTime;

            int secAfterTime = (int)Math.Ceiling(timeLeft);

            GetPlayerControl(turnSeat).RefreshPlayerActionTime(timeLeft / timeAction, (secAfterTime != secBeforeTime), secAfterTime);

            // Clamped to 0 so the countdown stops next frame; on the local turn the subclass then
            // cancels the player's pending action.
            if (timeLeft <= 0f)
            {
                timeLeft = 0f;

                if (turnSeat == meSeat)
                {
                    CancelSelfAction();
                }
            }

        }
    }

    /// <summary>
    /// Both values start equal, so the fraction passed to the player control begins at 1; with
    /// aTime 30 it reaches 0.5 after 15 seconds.
    /// </summary>
    public void CountActionTime(int aTime)
    {
        this.timeAction = aTime;
        this.timeLeft = aTime;
    }

    /// <summary>
    /// Builds the seat order starting at startSeat by rotating left startSeat times, then covers
    /// seats in that order up to and including seatNum. With playerNum 4 and startSeat 2 the order
    /// is 2,3,0,1, and seatNum 0 covers seats 2, 3 and 0. A seatNum that never appears covers every
    /// seat.
    /// </summary>
    public void CoverForPlayerFinished(int seatNum)
    {
        List<int> realSeatInfoList = new List<int>();
        for (int i = 0; i < playerNum; i++)
        {
            realSeatInfoList.Add(i);
        }

        for (int i = 0; i < startSeat;i ++)
        {
            int seat = realSeatInfoList[0];
            realSeatInfoList.Remove(seat);
            realSeatInfoList.Add(seat);
        }

        foreach (int item in realSeatInfoList)
        {
            GetPlayerControl(item).flag_cover.SetActive(true);

            if(item == seatNum)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Removes the cover from every seat from 0 to playerNum-1.
    /// </summary>
    public void CancelCoverPlayers()
    {
        for (int i = 0; i < playerNum;i ++)
        {
            GetPlayerControl(i).flag_cover.SetActive(false);
        }
    }

    void Btn_ExitGame_Click()
    {
        audioPlayer.playSound(sound_btn);
        alertView_exit.SetActive(true);
    }

    void Btn_AlertExit_Cancel_Click()
    {
        audioPlayer.playSound(sound_btn);
        alertView_exit.SetActive(false);
    }

    /// <summary>
    /// The queue is cleared first so pending messages are dropped. Each mode leaves its own way,
    /// Single destroying the master before loading the hall, and mode resets to None only after the
    /// switch has read it.
    /// </summary>
    void Btn_AlertExit_Sure_Click()
    {
        audioPlayer.playSound(sound_exit);
        alertView_exit.SetActive(false);

        ResetMessagesHolder();
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        switch (mode)
        {
            case RunMode.Tutorial:
                SceneManager.LoadScene("Hall");
            break;
            case RunMode.Single:
                if (master != null)
                {
                    master.DestroyMater();
                    master = null;
                }
                SceneManager.LoadScene("Hall");
            break;
            case RunMode.Online:
                CommonFunc.FinishGame();
            break;
            case RunMode.Watch:
                NetManager.Instance().RequestLeaveRoom();
                CommonFunc.FinishGame();
            break;
            case RunMode.Replay:
                CommonFunc.ReturnSceneFromReplay();
                break;
        }
        mode = RunMode.None;
    }

    void Btn_SurrenderGame_Click()
    {
        audioPlayer.playSound(sound_btn);
        alertView_surrender.SetActive(true);
    }

    void Btn_AlertSurrender_Cancel_Click()
    {
        audioPlayer.playSound(sound_btn);
        alertView_surrender.SetActive(false);
    }

    /// <summary>
    /// Sends code 126 with the user id as body through the room; the reply arrives as code 127 in
    /// ReceiveMessage.
    /// </summary>
    void Btn_AlertSurrender_Sure_Click()
    {
        audioPlayer.playSound(sound_btn);
        alertView_surrender.SetActive(false);
        Dictionary<string, object> sendJsonDic = new Dictionary<string, object>();
        sendJsonDic.Add("code", 126);
        sendJsonDic.Add("body", NetManager.Instance().userData.userid.ToString());
        NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(sendJsonDic));
    }

    void Btn_Chat_Click()
    {
        audioPlayer.playSound(sound_btn);
        string parentPath = CommonFunc.GetChatParentPathInScene ();
        CommonFunc.ShowChatDlg (parentPath);
    }

    /// <summary>
    /// In Single mode this starts a fresh local game with a new random seat; every other mode
    /// behaves like confirming exit.
    /// </summary>
    public void Btn_Continue_Click()
    {
        audioPlayer.playSound(sound_btn);
        switch (mode)
        {
            default:
                Btn_AlertExit_Sure_Click();
            break;
            case RunMode.Single:
                ResetGame();
                StartSingleGame();
            break;
        }
    }

    //引导
    public void Btn_CreateGuideData()
    {
        AlvaraBaseMessageBean obj = new AlvaraBaseMessageBean(){
            code = 302,
            body = NetManager.Instance().userData.userid.ToString()
        };
        SendMsg(JsonMapper.ToJson(obj));
    }

    /// <summary>
    /// Receives both network and local-master messages and filters them in order: non-JSON text,
    /// unparsable text and anything not marked fromserver are dropped before any code is handled.
    /// </summary>
    public void ReceiveMessage(string message)
    {
        Debug.Log("=============>" + message);

        //过滤非JSON
        if (!message.StartsWith("{", StringComparison.Ordinal)
            || !message.EndsWith("}", StringComparison.Ordinal))
        {
            return;
        }

        AlvaraBaseMessageBean obj = JsonUtility.FromJson<AlvaraBaseMessageBean>(message);
        if (obj == null)
        {
            return;
        }
        //过滤非服务器消息
        if (!obj.fromserver)
        {
            return;
        }

        //服务器通知恢复游戏
        if (obj.code == 500 && int.Parse(obj.body) == NetManager.Instance().userData.userid)
        {
            NetManager.Instance().RecoverGame();
        }

        // Only the sync addressed to this player is applied, and RecoverGame receives the whole
        // message, not just its body.
        if (obj.code == (int)MessageCode.DataSync)
        {
            AlvaraBaseRecoverBean cbrb = JsonUtility.FromJson<AlvaraBaseRecoverBean>(obj.body);
            if (cbrb.playerId == NetManager.Instance().userData.userid)
            {
                RecoverGame(message);
            }
            return;
        }

        if (obj.code == 127)
        {
            AlvaraSurrenderResultBean surrenderResult = JsonMapper.ToObject<AlvaraSurrenderResultBean>(obj.body);
            // Status 1 shows a toast to everyone; status 2 shows the remaining wait only to the
            // surrendering user; any other status does nothing.
            switch (surrenderResult.failedStatusCode)
            {
                case 1:
                    ShowToast("该模式不支持投降");
                    break;
                case 2:
                    if (surrenderResult.surrenderPlayerId == NetManager.Instance().userData.userid)
                    {
                        // Formats leftTime seconds and skips zero units: 3725 gives 1小时, then 125
                        // left gives 2分, then 5秒. Starting from null is fine because string
                        // concatenation treats null as empty.
                        string leftTimeStr = null;
                        int totalSecond = surrenderResult.leftTime;
                        int tempValue = totalSecond / 3600;
                        if (tempValue > 0)
                        {
                            leftTimeStr += tempValue + "小时";
                            totalSecond %= 3600;
                        }
                        tempValue = totalSecond / 60;
                        if (tempValue > 0)
                        {
                            leftTimeStr += tempValue + "分";
                            totalSecond %= 60;
                        }
                        tempValue = totalSecond;
                        if (tempValue > 0)
                        {
                            leftTimeStr += tempValue + "秒";
                        }
                        ShowToast(leftTimeStr + "后才允许认输");
                    }
                    break;
            }
            return;
        }
        
        // Any other server message is queued for ActAMessage.
        HoldAMessage(message);
    }

    #region 多线程动画接口集合
    /// <summary>
    /// The consumer coroutine starts only when idle and this is the only queued message; otherwise
    /// the running coroutine picks the message up after the current one completes.
    /// </summary>
    void HoldAMessage(string message)
    {
        messagesHolder.Add(message);

        if (currentMessageComplete && messagesHolder.Count == 1)
        {
            StartCoroutine(CompleteAMessage());
        } 
    }

    /// <summary>
    /// Takes the head, marks the queue busy and acts on it, waits until the completion flag is set,
    /// then starts itself again if more messages are queued.
    /// </summary>
    public IEnumerator CompleteAMessage()
    {
        if (messagesHolder.Count > 0)
        {
            currentMessageComplete = false;
            string msg = messagesHolder[0];
            messagesHolder.RemoveAt(0);
            ActAMessage(msg);
        }
        yield return new WaitUntil(()=> currentMessageComplete);

        if (messagesHolder.Count > 0)
        {
            StartCoroutine(CompleteAMessage());
        }
    }
    
    /// <summary>
    /// 用于录像 
    /// </summary>
    public void InvokeRunNextReplayMsg()
    {
        CommonFunc.RunReplayMsg(2f);
    }

    /// <summary>
    /// Unity's Invoke finds the target by name, so the string must stay equal to the
    /// CompleteMessage method name.
    /// </summary>
    public void InvokeCompleteMessage(float afterTime)
    {
        Invoke("CompleteMessage", afterTime);
    }

    void CompleteMessage()
    {
        currentMessageComplete = true;
    }

    /// <summary>
    /// Drops queued messages and marks the queue idle, so a waiting coroutine resumes, finds no
    /// work and ends.
    /// </summary>
    public void ResetMessagesHolder()
    {
        currentMessageComplete = true;
        messagesHolder = new List<string>();
    }
    
    #endregion

    /// <summary>
    /// Messages go to the local master in Single mode and to the room in Online mode; other modes
    /// send nothing.
    /// </summary>
    public void SendMsg(string msg)
    {
        if (mode == RunMode.Single) 
        {
            master.ReceiveMessage(msg);
        } 
        else if (mode == RunMode.Online) 
        {
            NetManager.Instance().SendMsgByRoom(msg);
        }
    }

    /// <summary>
    /// Shows each member's speaking flag at that member's seat.
    /// </summary>
    void RefreshSpeakerStatus()
    {
        List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;

        foreach (var member in roomMemberDataList)
        {
            this.GetPlayerControl(member.seatNum).flag_speaking.SetActive(member.speakStatus);
        }
    }

    public void Btn_begSpeak_click()
    {
        // The icon follows the state SwitchMic returns after toggling.
        if (GVoiceController.Instance().SwitchMic())
        {
            btn_mic.GetComponent<Image>().sprite = sprite_micOn;
        }
        else
        {
            btn_mic.GetComponent<Image>().sprite = sprite_micOff;
        }
    }

    public void Btn_Listen_Click()
    {
        if (GVoiceController.Instance().SwitchSpeaker())
        {
            btn_voice.GetComponent<Image>().sprite = sprite_voiceOn;
        }
        else
        {
            btn_voice.GetComponent<Image>().sprite = sprite_voiceOff;
        }
    }

    //点击用户
    public void ClickPlayerCallBack(int playerId)
    {
        // The gift dialog is offered only in online and watch games.
        if (mode != RunMode.Online && mode != RunMode.Watch)
        {
            return;
        }

        CommonFunc.ShowGiftDlg(GetGiftViewPath (), playerId);
    }

    /// <summary>
    /// 播放互动道具动画
    /// </summary>
    /// <param name="receiveGiftData"></param>
    public void PlaySendGift(ReceiveGiftData receiveGiftData)
    {
        // Does nothing when the gift view has no ImageGift object or the target has no position.
        GameObject imageGiftObj = GameObject.Find(string.Format("{0}/{1}", GetGiftViewPath (), "ImageGift"));
        if(imageGiftObj != null)
        {
            GiftDlg giftDlg = imageGiftObj.GetComponent<GiftDlg>();
            Vector3 targetPos = GetAimPisitionFromUserId(receiveGiftData.targetuserid);
            if(targetPos != Vector3.zero)
            {
                giftDlg.StartCatanSendGiftAnim(targetPos, receiveGiftData.giftid);
            }
        }     
    }

    /// <summary>
    /// 播放道具动画
    /// </summary>
    /// <param name="receiveGiftData">发送者Id、目标用户Id与道具Id</param>
    public void PlayCatanGiftAnim (ReceiveGiftData receiveGiftData)
    {
        Vector3 originPos = GetAimPisitionFromUserId(receiveGiftData.userid);
        Vector3 targetPos = GetAimPisitionFromUserId(receiveGiftData.targetuserid);

        if (originPos != Vector3.zero && targetPos != Vector3.zero)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim (originPos, targetPos, receiveGiftData.giftid);
        }
        
        // A sender without a position, such as a watcher, animates from watcherPoint; a target
        // without a position plays nothing.
        if (originPos == Vector3.zero && targetPos != Vector3.zero)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim (watcherPoint.transform.position, targetPos, receiveGiftData.giftid);
        }
    }

    //============================================================================================toast========================================

    public void ShowToast(string msg)
    {
        ShowToast(msg, 1f);
    }

    public void ShowToast(string msg, float showTime)
    {
        // Moved to the last sibling so it draws above the rest of its parent.
        toast.transform.SetAsLastSibling();

        GameObject textGo = toast.transform.Find("Text").gameObject;
        Text textI = textGo.GetComponent<Text>();

        float tipSizeWidth = 500f;
        float tipSizeHeight = 80f;

        // Glyphs are requested first so GetCharacterInfo can read their advances; the summed
        // advances estimate the text's width.
        textI.font.RequestCharactersInTexture(msg, textI.fontSize, FontStyle.Normal);
        
        float textWidth = 0f;
        for (int i = 0; i < msg.Length; i++)
        {
            CharacterInfo chaInfo;
            textI.font.GetCharacterInfo(msg[i], out chaInfo, textI.fontSize);
            textWidth += chaInfo.advance;
        }

        // Short text sizes the box to the text plus 120 at height 80; longer text keeps width 500
        // and adds 40 height per 380-unit line, e.g. a width of 900 needs 3 lines and a height of
        // 160.
        if (textWidth < 380f)
        {
            tipSizeWidth = textWidth + 120f;
        }
        else
        {
            tipSizeHeight = 40f * Mathf.Ceil(textWidth / 380f) + 40f;
        }
        
        toast.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(tipSizeWidth, tipSizeHeight);
        // Starts just above the top edge, half the screen height plus half the toast height,
        // slides in to y 200, holds for showTime, then slides back out.
        toast.transform.localPosition = new Vector3(0f, Screen.height / 2 + tipSizeHeight / 2f, 0f);
        // Completing the previous sequence runs its onComplete, which hides the toast, so this
        // must happen before SetActive(true) shows the new one.
        if (toastSequence != null)
        {
            toastSequence.Complete();
        }
        toast.SetActive(true);
        textI.text = msg;
        toastSequence = DOTween.Sequence();
        toastSequence.Append(toast.transform.DOLocalMove(new Vector3(0f, 200f, 0), 0.3f, false).SetEase(Ease.OutBack));
        toastSequence.AppendInterval(showTime);
        toastSequence.Append(toast.transform.DOLocalMove(new Vector3(0f, Screen.height / 2 + tipSizeHeight / 2f, 0), 0.2f, false));
        toastSequence.onComplete = ()=> {
            toast.SetActive(false);
        };
    }

    /// <summary>
    /// The longer screen side is treated as width in either orientation; a short-to-long ratio
    /// above 750/1334 matches width (e.g. 1024x768, 0.75), otherwise height (e.g. 2436x1125, about
    /// 0.46).
    /// </summary>
    void FitCanvasScaler(CanvasScaler scaler)
    {
        int width = 0;
        int height = 0;
        if (Screen.width > Screen.height)
        {
            width = Screen.width;
            height = Screen.height;
        }
        else
        {
            width = Screen.height;
            height = Screen.width;
        }

        if ((float)height / (float)width > (750f / 1334f))
        {
            scaler.matchWidthOrHeight = 0f;
        }
        else
        {
            scaler.matchWidthOrHeight = 1f;
        }
    }

    void FitFullScreen(Transform aimTransform)
    {
        if(CommonFunc.IsiPhoneX())
        {
            // Multiplies the current scale, so a repeat call would shrink it again; Start calls
            // this once per root.
            aimTransform.transform.localScale *= 0.92f;
        }
    }
}
