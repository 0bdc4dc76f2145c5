/*
 * Drives the game hall panel, which pages through the room list and sends the player into rooms,
 * AI games, rules, competition or replays. OnEnable resets paging and schedules a refresh of
 * either the normal or the competition room list. Start then reads one-shot flags on the
 * NetManager singleton to pick at most one entry action. Paged room data arrives asynchronously
 * and is pushed into the loop scroll view by RefreshRooms. The page and canBeLoadMore fields are
 * shared by the drag callbacks, SendFreshRoomList and RefreshRooms. HallFitScreen separately
 * resizes hall, room and other panels for tall screens.
 */
using System;
using System.Collections.Generic;
using LitJson;
using SG;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// 大厅界面的脚本，处理界面元件数据和逻辑

[RequireComponent(typeof(LoopScrollRect))]
[DisallowMultipleComponent]
public class HallDlg : MonoBehaviour
{
    // 分页
    private int page;

    // 2017.8.19加滑动刷新
    private bool canBeLoadMore;

    // 点击的房间ID
    public int clickedRoomID;

    // 规则说明页面URL
    private string ruleUrl;

    // 规则说明UI模板
    [SerializeField]
    private GameObject ruleIntroducePrefab;

    // 滑动列表
    [SerializeField]
    private GameObject scrollView;

    // 冷却时间（点一次按钮产生时间）
    public float lastClickTime;

    // 房间的游戏模式名称
    private List<string> gameModeNameList;

    // 游戏模式对应值
    private List<int> gameModeList;

    private void OnEnable()
    {
        // Runs every time the panel is shown, so each showing starts again from the first page.
        page = 1;
        canBeLoadMore = true;

        // Invoke looks methods up by name, so renaming either refresh method silently stops the
        // delayed refresh.
        if (NetManager.Instance().userData.competitionMode)
        {
            // 竞技
            Invoke("RefreshCompetitionRoomList", 0.25f);
        }
        else
        {
            Invoke("RefreshRoomList", 0.25f);
        }

        bool hallLouderReady = NetManager.Instance().netLoudspeaker.HallLouderReady;
        bool roomLouderReady = NetManager.Instance().netLoudspeaker.RoomLouderReady;
        // Both loudspeaker parts must report ready before playback starts.
        if (hallLouderReady && roomLouderReady)
        {
            NetManager.Instance().netLoudspeaker.PlayLouder();
        }
    }

    private void Start()
    {
        Canvas.ForceUpdateCanvases();

        NetManager.Instance().netRecvMsg.ResetAllRecv();
        // 关闭轮询的用户状态信息接口
        WebSendMessage.Instance().StopCheckUserSuspended(); //20180524

        // Title, right-side buttons, rule URL and game config are prepared before any branch below
        // may hide this panel.
        RefreshGameName();
        RefreshRightSide();
        SendGetBoardGameInnerRequest(NetManager.Instance().userData.gameid);

        UpdateGameConfig();

        // 竞技
        if (NetManager.Instance().userData.competitionMode)
        {
            // Cleared here so the quick-join branch below never runs in competition mode.
            NetManager.Instance().joinRoomMode = false;

            // 刷新
            DragScrollView dragScrollView =scrollView.GetComponent<DragScrollView>();
            // Both drag directions are wired to the competition refresh, which always asks for
            // page 0 instead of using the page field.
            dragScrollView.ResetCallback();
            dragScrollView._dragUpEndCallback.AddListener(RefreshCompetitionRoomList);
            dragScrollView._dragDownEndCallback.AddListener(RefreshCompetitionRoomList);
        }

        #region 练习模式

        // Only the first matching branch runs; each mode flag is cleared before acting so it
        // cannot fire again when the hall is recreated.
        if (NetManager.Instance().userData.bIsPlaying)
        {
            OnClick_Quick();
        }
        else if (NetManager.Instance().jumpMode)
        {
            // 返回跳转部分
            NetManager.Instance().jumpMode = false;
            RequestEnterRoomByJump();
        }
        else if (NetManager.Instance().enterRecordMode)
        {
            // 个人界面进入回放
            NetManager.Instance().enterRecordMode = false;
            ShowRecordDlg();
        }
        else if (NetManager.Instance().joinRoomMode)
        {
            // 一键入座
            NetManager.Instance().joinRoomMode = false;
            OnClick_Quick();
        }
        else if (NetManager.Instance().userData.curRoomData.roomid > 0)
        {
            NetManager.Instance().userData.ClearOffLineRoomMember();
            EnterRoom();
            GameObject room = GameObject.Find("Canvas/Room");
            RoomDlg roomDlg = room.GetComponent<RoomDlg>();
            // EnterRoom has already refreshed this RoomDlg; the second refresh runs after
            // ClearOffLineRoomMember's effect and EnterRoom's title update.
            roomDlg.RefreshRoom();
        }

        #endregion
    }

    /// <summary>
    /// 游戏结束后返回新手场大厅，更新游戏回合规则
    /// </summary>
    private void UpdateGameConfig()
    {
        LoadingTips loadingTips = NetManager.Instance().userData.GetGameTipsByGameID(NetManager.Instance().userData.gameid);
        // Game config is requested only when no loading tips are cached for the current game.
        if (loadingTips == null)
        {
            WebSendMessage.Instance().SendGetGameConfigService();
        }
    }

    /// <summary>
    /// 发送获取游戏介绍url请求
    /// </summary>
    private void SendGetBoardGameInnerRequest(int gameid)
    {
        // Ids outside 1..20, or beyond the cached list length, are ignored; id 1 maps to index 0
        // of gameRuleUrlList.
        if (gameid <= 0 || gameid >= 21 || gameid > NetManager.Instance().userData.gameRuleUrlList.Count)
        {
            return;
        }

        string url = NetManager.Instance().userData.gameRuleUrlList[gameid - 1];
        // An empty cache entry triggers a web request whose reply is handled by
        // GetBoardGameInnerRequestSuccess.
        if (string.IsNullOrEmpty(url))
        {
            WWWForm form = new WWWForm();
            form.AddField("version", Application.version);
            form.AddField("boardGameId", gameid);
            StartCoroutine(WebManager.Instance().SendBoardWebRequest(form, "encyclopaedia/GetBoardGameInner", null));
        }
        else
        {
            ruleUrl = url;
        }
    }

    /// <summary>
    /// 获取游戏内部的入门详细规则的URL请求回调
    /// </summary>
    /// <param name="data"></param>
    public void GetBoardGameInnerRequestSuccess(JsonData data)
    {
        ruleUrl = (string)data["data"]["gameRuleUrl"];
        int gameid = NetManager.Instance().userData.gameid;
        // The entry is stored under the current gameid, not an id read from the response, so it
        // assumes the game has not changed since the request.
        NetManager.Instance().userData.gameRuleUrlList[gameid - 1] = ruleUrl;
    }

    /// <summary>
    /// 竞技大厅刷新
    /// </summary>
    private void RefreshCompetitionRoomList()
    {
        // These run 0.25 s after OnEnable and do nothing if the panel was hidden in the meantime.
        if (gameObject.activeSelf)
        {
            WebSendMessage.Instance().SendGetRaceRoomListService(0);
        }
    }

    /// <summary>
    /// 普通大厅刷新
    /// </summary>
    private void RefreshRoomList()
    {
        if (gameObject.activeSelf)
        {
            SendFreshRoomList(true);
        }
    }

    /// <summary>
    /// 发送请求列表服务请求
    /// </summary>
    public void SendFreshRoomList(bool isClear)
    {
        // A reset goes back to page 1 and re-enables loading, so a pull-down always sends a
        // request even after the last page.
        if (isClear)
        {
            page = 1;
            canBeLoadMore = true;
        }

        if (!canBeLoadMore)
        {
            CommonFunc.ShowMessage("没有更多房间了");
            return;
        }
        RefreshRoomRequest();
    }

    /// <summary>
    /// 刷新房间列表请求
    /// </summary>
    public void RefreshRoomRequest()
    {
        WebSendMessage.Instance().SendGetRoomListService(page);
    }

    /// <summary>
    /// 规则说明按钮
    /// </summary>
    public void OnClick_Rule()
    {
        AudioManager.Instance().PlayBtnClick();
        if (string.IsNullOrEmpty(ruleUrl))
        {
            CommonFunc.ShowMessage("未获取到链接，请退出重试");
            return;
        }

        // Any existing panel named RuleIntroduce is removed first, so the name lookup only ever
        // finds one instance.
        Transform canvasTrans = GameObject.Find("Canvas").transform;

        Transform ruleTransform = canvasTrans.Find("RuleIntroduce");
        if (ruleTransform != null)
        {
            // DestroyImmediate removes the old panel in this frame, before the new one takes the
            // same name.
            DestroyImmediate(ruleTransform.gameObject);
        }
        GameObject ruleObj = GameObject.Instantiate(ruleIntroducePrefab);
        ruleObj.name = "RuleIntroduce";
        ruleObj.GetComponent<WebViewDlg_New>().Url = ruleUrl;
        // The web view gets this hall's transform as transCall, and the hall then hides itself.
        ruleObj.GetComponent<WebViewDlg_New>().transCall = this.transform;
        ruleObj.transform.SetParent(canvasTrans, false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 分享按钮
    /// </summary>
    public void OnClick_Share()
    {
        AudioManager.Instance().PlayBtnClick();
        GlobalListener gl = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        gl.ShareSDK_Invite(false);
    }

    /// <summary>
    /// 显示比赛面板
    /// </summary>
    public void OnClick_Competition()
    {
        AudioManager.Instance().PlayBtnClick();
        Transform canvasTrans = GameObject.Find("Canvas").transform;
        Transform hallBottomTransform = canvasTrans.Find("HallBottom");
        hallBottomTransform.gameObject.SetActive(false);
        canvasTrans.Find("Background").gameObject.SetActive(false);
        this.transform.gameObject.SetActive(false);
        Transform competitionTransform = canvasTrans.Find("Competition");
        competitionTransform.gameObject.SetActive(true);
    }

    /// <summary>
    /// 显示创建房间面板
    /// </summary>
    public void OnClick_CreatRoom()
    {
        AudioManager.Instance().PlayBtnClick();
        Transform canvasTrans = GameObject.Find("Canvas").transform;
        Transform createRoomTransform = canvasTrans.Find("CreateRoom");
        createRoomTransform.gameObject.SetActive(true);
    }

    /// <summary>
    /// 显示机器房创建房间面板
    /// </summary>
    public void OnClick_AIGame()
    {
        AudioManager.Instance().PlayBtnClick();
        // this is some kind of hack to avoid magic string
        // ATTENTION: this hack relys on enum name matching game name
        switch ((GameType)Enum.ToObject(typeof(GameType), NetManager.Instance().userData.gameid))
        {
            case GameType.Carcassonne:
                // Carcassonne sets up its single-player state in beforeLoadAction and starts the
                // game in completeAction, both run around the Switch scene load.
                SwitchScene.nextSceneName = "Carcassonne";
                SwitchScene.beforeLoadAction = CarcassonneBeforeLoad;
                SwitchScene.completeAction = CarcassonneLoadComplete;
                SceneManager.LoadScene("Switch");
                break;
            case GameType.Manila:
                //Manila
                break;
            case GameType.Stones:
                // These cases write single-player settings into static or singleton game state
                // before the Switch scene loads nextSceneName.
                Stones.GameRuleSetting.instance().mode = GameMode.Single;
                Stones.GameRuleSetting.instance().gameRule = Stones.DataResources.instance().player2Mode;
                SwitchScene.nextSceneName = GameType.Stones.ToString();
                SceneManager.LoadScene("Switch");
                break;
            case GameType.Bricks:
                Bricks.GameSettingControl.Instance().mode = GameMode.Single;
                Bricks.GameSettingControl.Instance().playerNum = 2;
                SwitchScene.nextSceneName = GameType.Bricks.ToString();
                SceneManager.LoadScene("Switch");
                break;
            case GameType.CatanIsland:
                CatanIsland.GameSettingControl.Instance().mode = GameMode.Single;
                CatanIsland.GameSettingControl.Instance().playerNum = 3;
                SwitchScene.nextSceneName = GameType.CatanIsland.ToString();
                SceneManager.LoadScene("Switch");
                break;
            case GameType.BearsPark:
                BearsPark_GameSettingControl.Instance().mode = GameMode.Single;
                BearsPark_GameSettingControl.Instance().playerNum = 2;
                SwitchScene.nextSceneName = GameType.BearsPark.ToString();
                SceneManager.LoadScene("Switch");
                break;
            case GameType.MrJack:
                // These games go through the server instead: each sends a create-room request and
                // loads no scene here.
                RequestMrJackAIGame();
                break;
            case GameType.Duel:
                RequestDuelAIGame();
                break;
            case GameType.Santorini:
                RequestSantoriniAIGame();
                break;
            case GameType.Dominion:
                RequestDominionAIGame();
                break;
            case GameType.LoveLetter:
                RequestLoveLetterAIGame();
                break;
            case GameType.Citadels:
                Cita_Game.runMode = RunMode.Single;

                SwitchScene.nextSceneName = GameType.Citadels.ToString();
                SceneManager.LoadScene("Switch");
                break;
            case GameType.Uno:
                Uno_GameController.runMode = RunMode.Single;

                SwitchScene.nextSceneName = GameType.Uno.ToString();
                SceneManager.LoadScene("Switch");
                break;
            case GameType.Gizmos:
                AlvaraBaseGameControl.mode = RunMode.Single;
                AlvaraBaseGameControl.playerNum = 2;
                SwitchScene.nextSceneName = GameType.Gizmos.ToString();
                SceneManager.LoadScene("Switch");
                break;
            case GameType.SpiceRoad:
                RequestSpiceAIGame();
                break;
            default:
                break;
        }
    }

    private void CarcassonneBeforeLoad()
    {
        CCS_Data.runMode = RunMode.Single;
        CCS_Data.Instance().netControllClickable = true;
    }
    private void CarcassonneLoadComplete()
    {
        NetRecvMsgCarcassonne netMsgCA = null;
        // RootGameStart is called only when the active receive handler is the Carcassonne one;
        // otherwise nothing happens.
        if (((object)NetManager.Instance().netRecvMsg.gameRecvMsg) is NetRecvMsgCarcassonne)
        {
            netMsgCA = (NetRecvMsgCarcassonne)NetManager.Instance().netRecvMsg.gameRecvMsg;
        }
        if (netMsgCA != null)
        {
            netMsgCA.RootGameStart();
        }
    }

    private void StonesBeforeLoad()
    {
        // Sets the same Stones values that the Stones case in OnClick_AIGame sets inline.
        Stones.GameRuleSetting.instance().mode = GameMode.Single;
        Stones.GameRuleSetting.instance().gameRule = Stones.DataResources.instance().player2Mode;
    }

    /// <summary>
    /// 发送机器房获取影狼游戏信息请求
    /// </summary>
    private void RequestMrJackAIGame()
    {
        // The robot-room requests differ only in their sixth argument: 0 here, 90 for Dominion, 45
        // for the others.
        WebSendMessage.Instance().SendCreateRoomService("机器房", 0, -1, 0, 1, 0, string.Empty);
    }

    /// <summary>
    /// 发送机器房获取决斗游戏信息请求
    /// </summary>
    private void RequestDuelAIGame()
    {
        WebSendMessage.Instance().SendCreateRoomService("机器房", 0, -1, 0, 1, 45, string.Empty);
    }

    /// <summary>
    /// 发送机器房获取国家度假村游戏信息请求
    /// </summary>
    private void RequestDominionAIGame()
    {
        WebSendMessage.Instance().SendCreateRoomService("机器房", 0, -1, 0, 1, 90, string.Empty);
    }

    /// <summary>
    /// 发送机器房获取寻找新知游戏信息请求
    /// </summary>
    private void RequestLoveLetterAIGame()
    {
        WebSendMessage.Instance().SendCreateRoomService("机器房", 0, -1, 0, 1, 45, string.Empty);
    }

    /// <summary>
    /// 发送机器房获取桑托里尼游戏信息请求
    /// </summary>
    private void RequestSantoriniAIGame()
    {
        WebSendMessage.Instance().SendCreateRoomService("机器房", 0, -1, 0, 1, 45, string.Empty);
    }

    /// <summary>
    /// 发送机器房获取香料之路的游戏信息请求
    /// </summary>
    private void RequestSpiceAIGame()
    {
        WebSendMessage.Instance().SendCreateRoomService("机器房", 0, -1, 0, 1, 45, string.Empty);
    }

    /// <summary>
    /// 一键开始游戏按钮
    /// </summary>
    public void OnClick_Quick()
    {
        AudioManager.Instance().PlayBtnClick();
        WebSendMessage.Instance().SendFastJoinRoomService();
    }

    /// <summary>
    /// 发送请求加入房间服务请求
    /// </summary>
    /// <param name="roomid"></param>
    /// <param name="pwd"></param>
    public void SendCanJoinService(int roomid, string pwd)
    {
        WebSendMessage.Instance().SendJoinRoomService(roomid, pwd);
    }

    /// <summary>
    /// 关闭密码输入框
    /// </summary>
    public void OnClick_CloseAskInputPwd()
    {
        transform.Find("AskInputPwd").gameObject.SetActive(false);
    }

    /// <summary>
    /// 输入密码进入加密房间按钮
    /// </summary>
    public void OnClick_EnterPwdRoom()
    {
        // The dialog closes before the check, so a wrong password needs the dialog to be opened
        // again.
        OnClick_CloseAskInputPwd();

        // The password is read from the input field's displayed Text child.
        Transform editText = transform.Find("AskInputPwd/ImageBG/InputField/Text");
        string pwd = editText.GetComponent<Text>().text;

        RoomItemData data = NetManager.Instance().userData.GetRoomItemDataByID(clickedRoomID);
        // A null result means the clicked room is no longer in the cached room list.
        if(data == null)
        {
            CommonFunc.ShowMessage("此房间已销毁，无法加入");
            return;
        }

        // The password is compared with the locally cached room data before anything is sent.
        if (data.password == pwd)
        {
            SendCanJoinService(clickedRoomID, pwd);
        }
        else
        {
            CommonFunc.ShowMessage("密码错误");
        }
    }

    /// <summary>
    /// 返回对局确认按钮
    /// </summary>
    public void OnClick_ConfirmReturnGame()
    {
        AudioManager.Instance().PlayBtnClick();
        GameObject obj = GameObject.Find("Canvas/Hall/AskReturnGame");
        obj.SetActive(false);
    }

    /// <summary>
    /// 返回对局取消按钮
    /// </summary>
    public void OnClick_CancelReturnGame()
    {
        AudioManager.Instance().PlayBtnClick();
        GameObject obj = GameObject.Find("Canvas/Hall/AskReturnGame");
        obj.SetActive(false);
    }

    /// <summary>
    /// 延迟返回提示离开战局按钮
    /// </summary>
    public void OnClick_ReturnNews()
    {
        // Leaves the room first, then returns to the competition panel or reloads the Login scene.
        NetManager.Instance().RequestLeaveRoom();

        if (NetManager.Instance().userData.competitionMode)
        {
            NetManager.Instance().userData.ResetCompetitionData();
            OnClick_Competition();
        }
        else
        {
            SceneManager.LoadScene("Login");
        }
    }

    /// <summary>
    /// 点击珍宝图标，打开游戏大厅特殊公告界面
    /// </summary>
    public void OnClick_ImageTrump()
    {
        Transform canvasTransform2 = GameObject.Find("Canvas").transform;
        Transform notifyTransform2 = canvasTransform2.Find("NotificationDlg");
        notifyTransform2.gameObject.SetActive(true);
    }

    /// <summary>
    /// 加入房间
    /// </summary>
    public void EnterRoom()
    {
        Transform canvasTransform = GameObject.Find("Canvas").transform;
        Transform hallBottomTransform = canvasTransform.Find("HallBottom");
        hallBottomTransform.gameObject.SetActive(false);
        // Hides the hall and bottom bar before showing Room, then refreshes it and sets its title
        // from curRoomData.
        this.transform.gameObject.SetActive(false);
        Transform roomTransform = canvasTransform.Find("Room");
        roomTransform.gameObject.SetActive(true);

        RoomDlg roomDlg = roomTransform.GetComponent<RoomDlg>();
        roomDlg.RefreshRoom();

        // set title
        RoomData data = NetManager.Instance().userData.curRoomData;
        RoomDlg scriptRoomDlg = roomTransform.GetComponent<RoomDlg>();
        scriptRoomDlg.RefreshRoomTitle(data.title);
    }

    /// <summary>
    /// 是否机器房
    /// </summary>
    /// <returns></returns>
    public bool IsOnlineAIGame()
    {
        // Each listed game keeps its own AI flag; any game not listed, or with the flag unset,
        // returns false.
        switch ((GameType)NetManager.Instance().userData.gameid)
        {
            case GameType.MrJack:
                if (MrJack_GameDefaultManager.Instance.isRobotRoom)
                {
                    return true;
                }
                break;
            case GameType.Duel:
                if (Duel_Game.runMode == RunMode.Single)
                {
                    return true;
                }
                break;
            case GameType.Dominion:
                if (Dominion_Data.runMode == Dominion_RunMode.AI)
                {
                    return true;
                }
                break;
            case GameType.LoveLetter:
                if (LLData.runMode == LLRunMode.AI)
                {
                    return true;
                }
                break;
            case GameType.Santorini:
                if (Santorini.GameSettingControl.Instance().mode == GameMode.AI)
                {
                    return true;
                }
                break;
            case GameType.Citadels:
                if (Cita_Game.runMode == RunMode.Single)
                {
                    return true;
                }
                break;
            case GameType.SpiceRoad:
                if (Spice_Game.runMode == RunMode.Single)
                {
                    return true;
                }
                break;
            default:
                break;
        }
        return false;
    }

    /// <summary>
    /// 准备在线机器放游戏中所需数据
    /// </summary>
    public bool PrepareOnlineAIGameData()
    {
        // Sends a ready request for the current room only for online AI games, and returns whether
        // it was sent.
        if (IsOnlineAIGame())
        {
            WebSendMessage.Instance().SendReadyService(NetManager.Instance().userData.curRoomData.roomid);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 把房间数据扔到滑动面板上
    /// </summary>
    public void RefreshRooms(int totalPage)
    {
        List<RoomItemData> list = NetManager.Instance().userData.roomItemDataList;

        // Page 1 always re-enables loading, so a fresh list can grow again after an earlier
        // end-of-list.
        if (page == 1)
        {
            canBeLoadMore = true;
        }

        // Past the last page, loading stops and the view is not refilled; for example, totalPage 2
        // with page 3 returns here.
        if (totalPage < page)
        {
            canBeLoadMore = false;
            return;
        }

        if (list.Count >= 0)
        {
            // The next page comes from the number of rooms loaded: 36 rooms give 36 / 18 + 1 = 3.
            page = list.Count / 18 + 1;
        }
        else
        {
            page = 1;
        }

        InitGameMode();

        // The loop scroll view is told the full item count and rebuilt from the cached list.
        scrollView.GetComponent<LoopVerticalScrollRect>().totalCount = list.Count;
        scrollView.GetComponent<InitOnStart>().Refill();
    }

    /// <summary>
    /// 初始化游戏模式
    /// </summary>
    private void InitGameMode()
    {
        // 游戏模式list，只会执行一次
        if (gameModeNameList == null || gameModeList == null)
        {
            // Only the two mode lists are kept; the counters filled by SetCreateRoomInfo are
            // dropped after this call.
            int count_0 = 0; //详细玩法个数
            int[] count_1 = new int[2]; //玩家个数、机器人个数
            int[] count_2 = new int[3]; //时间设置
            gameModeNameList = new List<string>();
            gameModeList = new List<int>();
            CommonFunc.SetCreateRoomInfo(ref count_0, ref count_1, ref count_2, ref gameModeList, ref gameModeNameList);
        }
    }

    /// <summary>
    /// 获取房间游戏模式名称
    /// </summary>
    /// <param name="gameMode"></param>
    /// <returns></returns>
    public string GetGameModeName(int gameMode)
    {
        // Returns empty before InitGameMode has run, when the two lists differ in length, or when
        // no mode matches; the first match wins.
        if (gameModeNameList == null || gameModeList == null)
        {
            return string.Empty;
        }

        if (gameModeList.Count != gameModeNameList.Count)
        {
            return string.Empty;
        }

        for (int i = 0; i < gameModeList.Count; i++)
        {
            int mode = gameModeList[i];
            if (mode == gameMode)
            {
                return gameModeNameList[i];
            }
        }

        return string.Empty;
    }

    //刷新左上角游戏标题
    private void RefreshGameName()
    {
        GameObject p_titleRes = GameObject.Find("/Canvas/GameTitleCache");
        // If no GameTitleCache object exists the title image keeps its current sprite.
        if (p_titleRes != null)
        {
            Sprite sprite_res = p_titleRes.GetComponent<GameTitleCache>().GetGameTitle(NetManager.Instance().userData.gameid);
            Transform title_temp = this.transform.Find("Top/ImageBG/ImageTitle");
            title_temp.GetComponent<Image>().sprite = sprite_res;
        }
    }

    /// <summary>
    /// 游戏房间对局按钮屏蔽和高亮
    /// </summary>
    private void RefreshRightSide()
    {
        GameType curGame = (GameType)NetManager.Instance().userData.gameid;
        // The AI game button is hidden for these games and is never shown again by this class.
        if (curGame == GameType.Avalon
            || curGame == GameType.Manila
            || curGame == GameType.Art
            || curGame == GameType.MillionsOfDollars
            || curGame == GameType.Saboteur)
        {
            Transform button = this.transform.Find("RightSide/ButtonAIGame");
            button.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 返回房间跳转
    /// </summary>
    private void RequestEnterRoomByJump()
    {
        // Rejoins the remembered room with its stored password through the normal join request.
        int roomid = NetManager.Instance().userData.curRoomData.roomid;
        string pwd = NetManager.Instance().userData.curRoomData.password;
        SendCanJoinService(roomid, pwd);
    }

    /// <summary>
    /// 显示对局回放战局信息页面
    /// </summary>
    private void ShowRecordDlg()
    {
        gameObject.SetActive(false);
        Transform canvasTransform = GameObject.Find("/Canvas").transform;
        Transform hallBottomTransform = canvasTransform.Find("HallBottom");
        // The bottom bar is switched to the personal page while Personal itself is hidden and
        // RecordInfo shown.
        hallBottomTransform.GetComponent<HallBottomDlg>().ShowingPage = HallPageEnum.personal;
        Transform personalDlg = canvasTransform.Find("Personal");
        personalDlg.gameObject.SetActive(false);
        Transform ristInfo = canvasTransform.Find("RecordInfo");
        ristInfo.gameObject.SetActive(true);
    }

    /// <summary>
    /// 上拉加载更多回调
    /// </summary>
    public void OnDragUpEnd()
    {
        // Pull-up keeps the current page to load more; pull-down in OnDragDownEnd resets to page
        // 1.
        SendFreshRoomList(false);
    }

    public void OnDragDownEnd()
    {
        SendFreshRoomList(true);
    }

    private void OnDestroy()
    {
		// Destroying the hall also destroys the ResourceManager's GameObject.
		CanvasController.DestoryObjImmediate(ResourceManager.Instance.gameObject);
    }
}

/// <summary>
/// 全面屏适配
/// </summary>
public class HallFitScreen
{
    /// <summary>
    /// 适配大厅UI
    /// </summary>
    /// <param name="transform"></param>
    public static void FitiPhoneX(Transform transform)
    {
        // Each path must exist under the given transform; a missing child makes Find return null
        // and the next access throws.
        Transform hallBottomTransform = transform.Find("HallBottom");
        // Size values are set outright, so they are the same after repeated calls.
        hallBottomTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 138);

        Transform hallTopTransform = transform.Find("Hall/Top/ImageBG");
        hallTopTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);

        Transform hallScrollTransform = transform.Find("Hall/ScrollView");
        // anchorMax changes are added to the current value, so each extra call moves these views
        // down again.
        hallScrollTransform.GetComponent<RectTransform>().anchorMax += Vector2.down * 0.042f;

        Transform roomTopTransform = transform.Find("Room/ImageTop");
        roomTopTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);

        Transform roomScrollTransform = transform.Find("Room/PlayerInfoRoot");
        roomScrollTransform.GetComponent<RectTransform>().offsetMax = new Vector2(0, -332);


        Transform personalRectTransform = transform.Find("Personal/Top");
        personalRectTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);

        Transform personalScrollTransform = transform.Find("Personal/Scroll View");
        personalScrollTransform.GetComponent<RectTransform>().anchorMax += Vector2.down * 0.01f;

        Transform ranRectTransform = transform.Find("Rank/ImageTop");
        ranRectTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);


        Transform recordRectTransform = transform.Find("RecordInfo/ImageBG");
        recordRectTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);


        Transform achieveRectTransform = transform.Find("Achievement/Top");
        achieveRectTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);

        Transform achieveScrollTransform = transform.Find("Achievement/ImageBg");
        RectTransform achievementBgTransform = achieveScrollTransform.GetComponent<RectTransform>();
        achievementBgTransform.offsetMax = new Vector2(achievementBgTransform.offsetMax.x, -170);


        Transform competitionRectTransform = transform.Find("Competition/ImageTitleBg");
        competitionRectTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);

        Transform competitionScrollTransform = transform.Find("Competition/Loop Vertical Scroll Rect");
        competitionScrollTransform.GetComponent<RectTransform>().anchorMax += Vector2.down * 0.04f;

        Transform competitionDetailScrollTransform = transform.Find("Competition/Detail Scroll View");
        competitionDetailScrollTransform.GetComponent<RectTransform>().anchorMax += Vector2.down * 0.04f;

        Transform competitionScheduleScrollTransform = transform.Find("Competition/Schedule");
        competitionScheduleScrollTransform.GetComponent<RectTransform>().anchorMax += Vector2.down * 0.04f;
    }
}
