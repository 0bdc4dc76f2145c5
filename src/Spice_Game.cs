/*
 * Runs the game screen for one table. It receives server messages through the
 * INetRecvMsgSpiceRoadCallback callbacks, keeps the table data and the player list, and passes
 * them to the scene panels. At game start the player panels are filled at once, but the table is
 * drawn only when the start animation finishes. On each turn the action-start message marks the
 * acting player. The action-complete message starts an animation, and that animation's finish
 * callbacks apply the card and spice changes to the player data and panels. The shared state is
 * tableData, playerDataList, currentUserid, masterUserid and the static runMode. After a
 * reconnect, OnRecvGameDataSyn rebuilds all of this state; at game over, score animations run one
 * player at a time before the result dialog opens.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using UnityEngine.SceneManagement;


/// <summary>
/// 游戏界面
/// </summary>
public class Spice_Game : MonoBehaviour, INetRecvMsgSpiceRoadCallback
{
    /// <summary>
    /// Cached component, filled lazily by Instance() from the scene object named "Game".
    /// </summary>
    private static Spice_Game instance = null;

    /// <summary>
    /// Scene panels this class drives. The shown code reads them but never assigns them, so they
    /// must already be set before Start calls panelTop.Init().
    /// </summary>
    public Spice_PanelTop panelTop = null;
    public Spice_PanelTable panelTable = null;
    public Spice_PanelActionCard panelActionCard = null;
    public Spice_PanelSpiceUpgrade panelSpiceUpgrade = null;
    public Spice_PanelSpiceOverflow panelSpiceOverflow = null;
    public Spice_PanelPlayerAcitonHint panelPlayerAcitonHint = null;
    public Spice_PanelDiscardCard panelDiscardCard = null;
    public Spice_PanelVoice panelVoice = null;
    public Spice_PanelSelectRobot panelSelectRobot = null;
    public Spice_PanelAdmitDefeat panelAdmitDefeat = null;
    /// <summary>
    /// Seat panels, matched by index to playerDataList after sorting, so index 0 shows the
    /// logged-in player. InitPanelPlayerInfo removes unused entries from this list itself, so the
    /// removals last for the life of this component.
    /// </summary>
    public List<Spice_PanelPlayer> panelPlayerList = null;
    /// <summary>
    /// Start point of the gift animation when the sender has no seat panel.
    /// </summary>
    public Transform watchPosition = null;

    /// <summary>
    /// Countdown seconds that GetCountDownTime gives a player marked offline, instead of the room
    /// timeout.
    /// </summary>
    public static int ACTION_TIMEOUT_OFFLINE = 10; //离线后的操作时间

    /// <summary>
    /// Swapped for the server's copy (actionData.tableData) after trader-card and score-card picks;
    /// the handlers here never edit it in place.
    /// </summary>
    private Spice_TableData tableData = null; //桌面数据
    private List<Spice_PlayerData> playerDataList = null; //玩家列表数据
    /// <summary>
    /// Set only by CreateAnimSendbackSpice. While it is null, a send-back completion applies its
    /// result at once, with no animation.
    /// </summary>
    private Spice_AnimSendbackSpice animSendbackSpice = null; //还回物品动画序列帧

    /// <summary>
    /// Static flag. OnApplicationPause clears it in Online/Watch mode when the app pauses, or when
    /// it resumes after game over. OnRecvGameDataSyn sets it again after applying a sync for the
    /// local user.
    /// </summary>
    public static bool gameScenceFine = false; //游戏运行是否正常
    /// <summary>
    /// Static, so it keeps its value across scene loads. SingleGameOverContinue resets it to Online
    /// before loading the hall.
    /// </summary>
    public static RunMode runMode = RunMode.Online;

    /// <summary>
    /// -1 means no one is acting. Game start resets it to -1, and action-start, send-back-start and
    /// sync messages set it.
    /// </summary>
    private int currentUserid = -1; //当前操作玩家的UserID
    /// <summary>
    /// Compared with currentUserid to decide whose turn belongs to the local screen.
    /// InitPanelPlayerInfo sets it to the local userid, or to the first incoming player when the
    /// local user is not a room member.
    /// </summary>
    private int masterUserid = -1; //当前登录玩家的UserID
    private bool isGameOver = false; //当前游戏是否结束
    /// <summary>
    /// Starts at 1 for each new game, then takes the server's round number. It is passed to the
    /// game-over dialog.
    /// </summary>
    public int roundNum = 1; //轮次


    /**********************************/
    /***           公共函数         ***/
    /**********************************/
    public static Spice_Game Instance()
    {
        // GameObject.Find runs again on every call while nothing is cached. The result is null
        // when no object named "Game" exists.
        if (null == instance && GameObject.Find("Game") != null)
        {
            instance = GameObject.Find("Game").GetComponent<Spice_Game>();
        }
        return instance;
    }


    void Awake()
    {
        // Keeps the app running while unfocused, so server messages are still handled.
        Application.runInBackground = true;
        isGameOver = false;
        // Card definitions are loaded here, before Start, so the animation callbacks can turn card
        // IDs into data through GetCardDataByID.
        Spice_CardHelper.Instance().InitCards();
    }


    void OnApplicationPause(bool isPause)
    {
        // Only networked modes react to pause. Single mode ignores it.
        if (IsRunMode(RunMode.Online, RunMode.Watch))
        {
            // If the app resumes before game over, NetManager asks for recovery, and the answer
            // comes back through OnRecvGameDataSyn. A pause, or a resume after game over, only
            // marks the scene as not fine.
            if (!isPause && !isGameOver)
            {
                NetManager.Instance().RecoverGame();
            }
            else
            {
                gameScenceFine = false;
            }
        }
    }


    /// <summary>
    /// 初始化
    /// </summary>
    void Start()
    {
        panelTop.Init();
        InitPreforeGamePanel();
        // Invoke finds the method by its string name, so renaming PlayGameBgMusic without changing
        // this string silently stops the music. The delay is one second.
        Invoke("PlayGameBgMusic", 1.0f);
        panelVoice.UpdateVoiceStates();
    }


    /// <summary>
    /// 播放游戏背景音乐
    /// </summary>
    void PlayGameBgMusic()
    {
        Spice_AudioManager.Instance.PlayBackGroundSound();
    }


    /// <summary>
    /// 初始化游戏开始之前的界面
    /// </summary>
    void InitPreforeGamePanel()
    {
        // The pre-game state shows only in Online and Single modes, on the first seat panel, using
        // the current room member data. Watch mode skips it.
        if (IsRunMode(RunMode.Online, RunMode.Single) && panelPlayerList != null && panelPlayerList.Count > 0)
        {
            panelPlayerList[0].InitPreforeGame(NetManager.Instance().userData.GetCurRoomMemberData());
        }
    }


    /// <summary>
    /// 开始游戏
    /// </summary>
    public void OnRecvInitGameInfo(List<Spice_PlayerData> playerList, Spice_TableData tableData)
    {
        Spice_AudioManager.Instance.PlayGame1AudioSource("music_game_start");
        // Round and acting player are reset, so values left from an earlier game are not reused.
        roundNum = 1;
        currentUserid = -1;
        if (IsRunMode(RunMode.Single))
        {
            panelTop.ShowBtnAdmitDefeat();
        }
        // Player panels are set up at once. The table is drawn only when the start animation calls
        // OnAnimGameStart, so until then tableData keeps its previous value.
        InitPanelPlayerInfo(playerList);
        new Spice_AnimGameStart(this, tableData, OnAnimGameStart).Play();
    }


    /// <summary>
    /// 游戏开始动画播放完毕
    /// </summary>
    /// <param name="tableData"></param>
    void OnAnimGameStart(Spice_TableData tableData)
    {
        InitPanelTable(tableData);
    }


    /// <summary>
    /// 初始化桌面界面
    /// </summary>
    /// <param name="tableData"></param>
    public void InitPanelTable(Spice_TableData tableData)
    {
        // Stores the table and redraws it. The card state is passed false here and on action
        // complete, and true only in OnRecvPlayerActionStart.
        this.tableData = tableData;
        panelTable.UpdateTableUI(tableData);
        panelTable.UpdateCardState(tableData, false);
    }


    /// <summary>
    /// 初始化玩家界面
    /// </summary>
    /// <param name="playerList"></param>
    public void InitPanelPlayerInfo(List<Spice_PlayerData> playerList)
    {
        // The field holds the caller's list until SortPlayersByActionNo replaces it with a sorted
        // copy. A null or empty list returns before any panel is touched.
        playerDataList = playerList;
        if (playerDataList == null || playerDataList.Count <= 0)
        {
            return;
        }

        //如果玩家人数小于规定的数量，则隐藏没有玩家的Panel
        if (playerDataList.Count < panelPlayerList.Count)
        {
            if (playerDataList.Count < 5)
            {
                panelPlayerList[4].Dismiss();
                panelPlayerList.RemoveAt(4);
            }
            if (playerDataList.Count < 4)
            {
                panelPlayerList[3].Dismiss();
                panelPlayerList.RemoveAt(3);
            }
            if (playerDataList.Count < 3)
            {
                panelPlayerList[2].Dismiss();
                panelPlayerList.RemoveAt(2);
            }
        }

        //把房间玩家头像、昵称和座位信息， 添加到PlayerData
        foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            foreach (Spice_PlayerData playerData in playerDataList)
            {
                if (playerData.userid == roomMemberData.userid)
                {
                    if (roomMemberData.skinUrlList.Count > 0)
                    {
                        playerData.skinUrlList = new List<string>();
                        playerData.skinUrlList.AddRange(roomMemberData.skinUrlList);
                    }
                    playerData.nickName = roomMemberData.nickName;
                    playerData.seatNum = roomMemberData.seatNum;
                    playerData.iconUrl = roomMemberData.iconUrl;
                    playerData.isvip = roomMemberData.isvip;
                    break;
                }
            }
        }

        //比赛类型房间， 由于没有退出房间功能，所以PlayerDataList和RoomMemberData中的数据顺序不能保证一致
        //如果登录用户的数据不在RoomMemberData中， 认为该房间是比赛类型房间
        UserData userData = NetManager.Instance().userData;
        // Example: the local user 1001 is in the room list, so master is 1001. In a room without
        // the local user, master becomes playerDataList[0].userid. Single mode always uses the
        // local userid.
        int masterUserid = (userData.GetIndexOfRoomMemberDataByUserID(userData.userid) >= 0 || IsRunMode(RunMode.Single))
            ? userData.userid : playerDataList[0].userid;
        SetMasterUserid(masterUserid);

        // Must run after SetMasterUserid, because the sort moves the master's data to the front.
        SortPlayersByActionNo(); //按ActionNo对玩家列表进行排序

        //根据玩家列表人数，初始化并显示Panel
        for (int idx = 0; idx < panelPlayerList.Count; ++idx)
        {
            if (idx < playerDataList.Count)
            {
                panelPlayerList[idx].Init(playerDataList[idx]);
                panelPlayerList[idx].Show();
            }
            else
            {
                panelPlayerList[idx].Dismiss();
            }
            panelPlayerList[idx].UpdateSpeakStatus(false);
        }
        OnRecvFlushRoomPlayers(); //检查玩家是否离线
    }


    /// <summary>
    /// 通知玩家准备做动作
    /// </summary>
    public void OnRecvPlayerActionStart(int userid, int timeout, int roundnum)
    {
        // Each player's panel gets the acting userid and the timeout, and decides for itself how
        // to show the turn. Only the local player's turn plays the turn sound and shows a message;
        // other turns show the hint panel.
        roundNum = roundnum;
        DismissPanelDialog();
        currentUserid = userid;
        panelTable.UpdateCardState(tableData, true);
        foreach(Spice_PlayerData playerData in playerDataList)
        {
            GetPanelPlayerByUserid(playerData.userid).UpdatePanelToStartAction(userid, timeout);
        }

        if (userid == masterUserid)
        {
            Spice_AudioManager.Instance.PlayGame1AudioSource("music_your_turn");
            CommonFunc.ShowMessage(GetPlayerDataByUserid(userid).nickName + " 请执行动作", 0);
        }
        else
        {
            panelPlayerAcitonHint.ShowAction(GetPlayerDataByUserid(userid).nickName, "正在执行动作");
        }
    }


    /// <summary>
    /// 收到玩家完成做动作的消息
    /// </summary>
    public void OnRecvPlayerActionComplete(int userid, Spice_ActionData actionData)
    {
        // A null action is ignored completely, so dialogs stay open and panels stay unchanged.
        if (actionData == null)
        {
            return;
        }

        DismissPanelDialog();
        panelTable.UpdateCardState(tableData, false);

        foreach(Spice_PlayerData playerData in playerDataList)
        {
            GetPanelPlayerByUserid(playerData.userid).UpdatePanelToCompleteAction(userid);
        }
        
        // This switch only starts the animation for the action. The player and table data change
        // later, in the finish callbacks. Action ids other than 0 to 3 play nothing.
        switch(actionData.actionid)
        {
            case 0: //收礼物
                new Spice_AnimActionSpice(this, userid, actionData, OnAnimActionSpiceFinish).Play();
                break;
            case 1: //抽取卡片
                // The slot index is read from the current table before OnAnimPickTraderCardFinish2
                // swaps in the new one. It is -1 if the card is not on the table.
                int placeIndex = tableData.traderCards.FindIndex((Spice_TableTraderCardData a) => { return a.ID == actionData.cardid; });
                new Spice_AnimPickTraderCard(this, userid, actionData, placeIndex, null, OnAnimPickTraderCardFinish2)
                    .Play();
                break;
            case 2: //回收卡片
                new Spice_AnimRecycleTraderCard(this, userid, actionData, OnAnimRecycleTraderCard).Play();
                break;
            case 3: //抢得分卡， 进行两阶段动画， 使损耗物品与得分卡片的动画同时结束
                int index = tableData.scoreCards.FindIndex((int p) => { return p==actionData.cardid; });
                new Spice_AnimPickScoreCard(this, userid, actionData, index, OnAnimPickScoreCardFinish1, OnAnimPickScoreCardFinish2).Play();
                break;
        }

        // Gift and recycle actions redraw the table at once with the unchanged tableData. Trader
        // and score picks redraw it later, through the move animations in their callbacks.
        switch(actionData.actionid)
        {
            case 0: //收礼物
            case 2: //回收卡片
                panelTable.UpdateTableUI(tableData);
                break;
        }
    }


    /// <summary>
    /// 抽取卡片动画播放完成 - 玩家手里的贸易卡片动画
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="actionData"></param>
    public void OnAnimPickTraderCardFinish2(int userid, Spice_ActionData actionData, int placeIndex)
    {
        Spice_PlayerData playerData = GetPlayerDataByUserid(userid);
        Spice_PanelPlayer panelPlayer = GetPanelPlayerByUserid(userid);
        // The card joins the hand first. Then the server table replaces the local one, and the
        // remaining trader cards slide into the gap at placeIndex.
        playerData.traderCards.Add(actionData.cardid);
        panelPlayer.UpdateHandTraderCards();
        tableData = actionData.tableData; //抽取卡片后， 补充的卡片和更新的卡堆占位信息都在TableData中
        panelTable.PlayAnimTraderCardsMove(placeIndex, tableData);
    }


    /// <summary>
    /// 抢得分卡动画播放完成 - 玩家手里物品动画
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="actionData"></param>
    public void OnAnimPickScoreCardFinish1(int userid, Spice_ActionData actionData)
    {
        Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(actionData.cardid);
        Spice_PlayerData playerData = GetPlayerDataByUserid(userid);
        Spice_PanelPlayer panelPlayer = GetPanelPlayerByUserid(userid);
        // The score card's content1 is its spice cost, subtracted color by color. For example, a
        // cost of 2 yellow and 1 red turns 5 yellow and 2 red into 3 yellow and 1 red. Nothing
        // here stops a count from going below zero.
        Spice_SpiceGroup consumeSpice = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
        playerData.spiceGroup.yellow_num -= consumeSpice.yellow_num;
        playerData.spiceGroup.red_num -= consumeSpice.red_num;
        playerData.spiceGroup.green_num -= consumeSpice.green_num;
        playerData.spiceGroup.brown_num -= consumeSpice.brown_num;
        panelPlayer.UpdateSpices(true);
    }


    /// <summary>
    /// 抢得分卡动画播放完成 - 得分卡片动画
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="actionData"></param>
    public void OnAnimPickScoreCardFinish2(int userid, Spice_ActionData actionData)
    {
        Spice_AudioManager.Instance.PlayGame1AudioSource("music_get_score");
        Spice_AudioManager.Instance.PlayCartoonGetScoreCardAudio();
        // The slot is found in the old table, before the replacement at the end of this method.
        int placeIndex = tableData.scoreCards.FindIndex((int a) => { return a == actionData.cardid; });
        Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(actionData.cardid);
        Spice_PlayerData playerData = GetPlayerDataByUserid(userid);
        Spice_PanelPlayer panelPlayer = GetPanelPlayerByUserid(userid); 
        playerData.scoreCards.Add(actionData.cardid);
        // int.Parse throws if the card's content2 is not a plain integer.
        playerData.score += int.Parse(cardData.content2); //动画播放完成， 不用再从actionData读取最终得分
        panelPlayer.UpdateScoreInfo();
        panelPlayer.UpdateFinishedState();
        tableData = actionData.tableData; //抽取卡片后， 空位信息都在TableData中
        panelTable.PlayAnimScoreCardsMove(placeIndex, tableData);
    }


    /// <summary>
    /// 动画播放完毕 - 收礼物
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="actionData"></param>
    public void OnAnimActionSpiceFinish(int userid, Spice_ActionData actionData)
    {
        Spice_PanelPlayer panelPlayer = GetPanelPlayerByUserid(userid);
        Spice_PlayerData playerData = GetPlayerDataByUserid(userid);

        // The content1 group is parsed before the switch and is used as the gain for type-0 cards.
        Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(actionData.cardid);
        Spice_SpiceGroup spiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
        
        // Only action id 0 changes anything, and it is the only action that registers this
        // callback.
        switch (actionData.actionid)
        {
        case 0: //收礼物
            {
                    cardData = Spice_CardHelper.Instance().GetCardDataByID(actionData.cardid);
                    switch (cardData.type)
                    {
                    // Type 0 adds the card's content1 spices to the player.
                    case 0: //收礼物卡
                        {
                            playerData.spiceGroup.yellow_num += spiceGroup.yellow_num;
                            playerData.spiceGroup.red_num += spiceGroup.red_num;
                            playerData.spiceGroup.green_num += spiceGroup.green_num;
                            playerData.spiceGroup.brown_num += spiceGroup.brown_num;
                            break;
                        }
                    // Type 2 removes the content1 spices and adds the content2 spices, each
                    // multiplied by the number of conversions.
                    case 2: //换礼物卡
                        {
                            Spice_SpiceGroup group1 = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
                            Spice_SpiceGroup group2 = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content2);
                            int transformTimes = actionData.transformTimes > 0 ? actionData.transformTimes : 1; //两张带箭头的卡可一起使用， 一起使用时服务器会发送一个动作消息， transformTimes值就会大于1
                            // Example: a card converting 2 yellow to 1 red, used twice, changes
                            // yellow by -4 and red by +2.
                            playerData.spiceGroup.yellow_num -= group1.yellow_num * transformTimes;
                            playerData.spiceGroup.red_num -= group1.red_num * transformTimes;
                            playerData.spiceGroup.green_num -= group1.green_num * transformTimes;
                            playerData.spiceGroup.brown_num -= group1.brown_num * transformTimes;
                            playerData.spiceGroup.yellow_num += group2.yellow_num * transformTimes;
                            playerData.spiceGroup.red_num += group2.red_num * transformTimes;
                            playerData.spiceGroup.green_num += group2.green_num * transformTimes;
                            playerData.spiceGroup.brown_num += group2.brown_num * transformTimes;
                            break;
                        }
                    // Type 1 applies each upgrade entry as one unit, taken from its source color
                    // and added to its target color. Color indexes are 0 yellow, 1 red, 2 green, 3
                    // brown. An index outside 0 to 3 changes nothing on that side.
                    case 1: //升级卡
                        {
                            List<Spice_UpgradeSpice> upgradeList = actionData.upgradeSpiceGroup;
                            foreach (Spice_UpgradeSpice spice in upgradeList)
                            {
                                switch (spice.fromSpiceType)
                                {
                                case 0: playerData.spiceGroup.yellow_num -= 1; break;
                                case 1: playerData.spiceGroup.red_num -= 1; break;
                                case 2: playerData.spiceGroup.green_num -= 1; break;
                                case 3: playerData.spiceGroup.brown_num -= 1; break;
                                }
                                switch (spice.toSpiceType)
                                {
                                case 0: playerData.spiceGroup.yellow_num += 1; break;
                                case 1: playerData.spiceGroup.red_num += 1; break;
                                case 2: playerData.spiceGroup.green_num += 1; break;
                                case 3: playerData.spiceGroup.brown_num += 1; break;
                                }
                            }
                            break;
                        }
                    }
                    // The panel is redrawn once, after whichever card type ran.
                    panelPlayer.UpdateSpices(true);
                    break;
            }
        }
    }


    /// <summary>
    /// 动画播放 - 返回贸易卡回收区
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="actionData"></param>
    public void OnAnimRecycleTraderCard(int userid, Spice_ActionData actionData)
    {
        Spice_PlayerData playerData = GetPlayerDataByUserid(userid);
        Spice_PanelPlayer panelPlayer = GetPanelPlayerByUserid(userid);
        // All used trader cards return to the end of the hand in their current order, and the used
        // pile is emptied. Then both areas are redrawn.
        playerData.traderCards.AddRange(playerData.usedTraderCards);
        playerData.usedTraderCards.Clear();
        panelPlayer.UpdateHandTraderCards();
        panelPlayer.UpdateUsedTraderCards();
    }


    /// <summary>
    /// 通知玩家执行还回礼物操作
    /// </summary>
    public void OnRecvPlayerSendbackSpiceStart(int userid, Spice_SpiceGroup beforeSendBackSpice, int timeout)
    {
        DismissPanelDialog();
        foreach (Spice_PlayerData playerData in playerDataList)
        {
            // Panels are notified before currentUserid changes, but they receive the userid
            // directly.
            GetPanelPlayerByUserid(playerData.userid).UpdatePanelToStartSendbackSpice(userid, timeout);
        }

        currentUserid = userid;
        if (userid == masterUserid)
        {
            // Only the local player gets the overflow panel, loaded with the spices held before
            // returning any.
            panelSpiceOverflow.Show(beforeSendBackSpice);
        }
        else
        {
            panelPlayerAcitonHint.ShowAction(GetPlayerDataByUserid(userid).nickName, "正在退还礼物");
        }
    }


    /// <summary>
    /// 还回物品动画结束
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="spiceGroup"></param>
    public void OnAnimSendbackSpiceFinish(int userid, Spice_SpiceGroup spiceGroup)
    {
        Spice_PlayerData playerData = GetPlayerDataByUserid(userid);
        // The whole spice group object is replaced by the server's final result, not adjusted
        // count by count.
        playerData.spiceGroup = spiceGroup;
        Spice_PanelPlayer panelPlayer = GetPanelPlayerByUserid(userid);
        panelPlayer.UpdatePlayerInfo();
    }


    /// <summary>
    /// 玩家完成还回物品操作
    /// </summary>
    public void OnRecvPlayerSendbackSpiceComplete(int userid, Spice_SpiceGroup spiceGroup)
    {
        DismissPanelDialog();
        foreach (Spice_PlayerData playerData in playerDataList)
        {
            GetPanelPlayerByUserid(playerData.userid).UpdatePanelToCompleteSendbackSpice(userid);
        }

        if (animSendbackSpice != null)
        {
            // The animation calls OnAnimSendbackSpiceFinish when it ends. Both branches therefore
            // finish through the same method.
            animSendbackSpice.Play(this, userid, spiceGroup, OnAnimSendbackSpiceFinish);
        }
        else
        {
            OnAnimSendbackSpiceFinish(userid, spiceGroup);
        }
    }


    /// <summary>
    /// 游戏结束
    /// </summary>
    public void OnRecvGameOver(List<Spice_PlayerResultClient> playerResultList)
    {
        // Empty results do not mark the game as over.
        if (playerResultList == null || playerResultList.Count <= 0)
        {
            return;
        }

        // With this flag set, OnApplicationPause no longer asks for recovery.
        isGameOver = true;
        DismissPanelDialog();
        StopAllPlayersCountDown();

        List<PlayerGameResult> gameResultList = new List<PlayerGameResult>();

        //用PlayerDataList中的昵称和头像URL信息，覆盖PlayerResultClient中的昵称和URL头像信息，
        if (playerDataList != null)
        {
            // Each result's nickname is replaced with the player's nickname, and its avatar with
            // the first skin URL when one exists. Results with no matching player keep the server
            // values.
            foreach (Spice_PlayerData playerData in playerDataList)
            {
                foreach (Spice_PlayerResultClient result in playerResultList)
                {
                    if (result.userid == playerData.userid)
                    {
                        result.nickname = playerData.nickName;
                        if (playerData.skinUrlList.Count > 0)
                        {
                            result.avatarUrl = playerData.skinUrlList[0];
                        }
                        break;
                    }
                }
            }
        }

        // Every result is copied into the shared PlayerGameResult type that the game-over dialog
        // takes.
        foreach (Spice_PlayerResultClient result in playerResultList)
        {
            PlayerGameResult gameResult = new PlayerGameResult();
            gameResult.userid = result.userid;
            gameResult.addGold = result.addGold;
            gameResult.addStanding = result.addStanding;
            gameResult.addExp = result.addExp;
            gameResult.avatarUrl = result.avatarUrl;
            gameResult.nickname = result.nickname;
            gameResult.score = result.score;
            gameResult.iswin = result.iswin;
            gameResultList.Add(gameResult);
        }

        // The dialog buttons are clickable only in Online mode.
        bool btnClickable = IsRunMode(RunMode.Online);
        StartCoroutine(PlayAnimAddScoreFromSpice(btnClickable, gameResultList));
    }


    /// <summary>
    /// 在结算对话框出现之前， 待每个玩家将货物转化为得分后， 弹出结算对话框
    /// </summary>
    /// <param name="btnClickable"></param>
    /// <param name="gameResultList"></param>
    /// <returns></returns>
    public IEnumerator PlayAnimAddScoreFromSpice(bool btnClickable, List<PlayerGameResult> gameResultList)
    {
        // Players are animated one at a time in actionNo order, from 0 to count-1. Each step
        // yields whatever AnimAddScoreFromSpiceStart returns, so the next player waits when that
        // value is a coroutine or yield instruction. An actionNo with no matching panel gives a
        // null panel.
        for (int actionNo = 0; actionNo < playerDataList.Count; ++actionNo)
        {
            Spice_PanelPlayer panelPlayer = GetPanelPlayerByActionNo(actionNo);
            yield return panelPlayer.AnimAddScoreFromSpiceStart();
        }

        foreach (PlayerGameResult result in gameResultList)
        {
            if (result.userid == masterUserid)
            {
                // An iswin of 1 or 2 plays the win sound for the local player; any other value
                // plays the lose sound.
                Spice_AudioManager.Instance.PlayGame1AudioSource((result.iswin == 1 || result.iswin == 2) ? "music_win" : "music_lose");
            }
        }

        //增加分数动画播放完毕后才显示结算对话框
        if (runMode == RunMode.Single)
        {
            // Only Single mode gets a continue callback, which leaves for the hall.
            CommonFunc.ShowGameOverDlg("/Canvas", btnClickable, roundNum, gameResultList, 0, SingleGameOverContinue);
        }
        else
        {
            CommonFunc.ShowGameOverDlg("/Canvas", btnClickable, roundNum, gameResultList, 0, null);
        }
        yield return null;
    }


    /// <summary>
    /// 游戏结束对话框继续按钮点击
    /// </summary>
    public void SingleGameOverContinue()
    {
        runMode = RunMode.Online; //如果是单机模式，切换到“开始匹配”界面后，将runMode设置为RunMode.Online
        // The room is left before the hall scene loads.
        NetManager.Instance().RequestLeaveRoom();
        SceneManager.LoadScene("Hall");
    }


    /// <summary>
    /// 游戏同步数据
    /// </summary>
    public void OnRecvGameDataSyn(int userid, Spice_GameRecoverData recoverData)
    {
        // A sync missing its table or its player list is ignored completely.
        if (recoverData == null || recoverData.tableData == null || recoverData.playerDataList == null)
        {
            return;
        }
        // The game-over flag is set, but the screen state is still rebuilt from the sync.
        if (recoverData.nowMsgCode == Spice_MsgCode.CODE_GAME_OVER) //游戏已结束
        {
            isGameOver = true;
        }

        panelTop.Init();
        DismissPanelDialog();

        // Only a sync for the local user rebuilds the state and sets gameScenceFine. For anyone
        // else, only the top panel is reset and the dialogs are closed.
        if (userid == NetManager.Instance().userData.userid)
        {
            currentUserid = recoverData.currentPlayerId;
            tableData = recoverData.tableData;
            // The current round is kept when the server sends 0 or less.
            if (recoverData.roundNum > 0)
            {
                roundNum = recoverData.roundNum;
            }
            // Players must be set up before the table. Every countdown is then stopped before the
            // pending phase restarts with the server's remaining time.
            InitPanelPlayerInfo(recoverData.playerDataList);
            InitPanelTable(recoverData.tableData);

            foreach (Spice_PlayerData playerData in playerDataList)
            {
                GetPanelPlayerByUserid(playerData.userid).StopCountDown();
            }

            switch (recoverData.nowMsgCode)
            {
            case Spice_MsgCode.CODE_PLAYER_ACTION_START: //收到玩家开始做动作消息
                OnRecvPlayerActionStart(recoverData.currentPlayerId, recoverData.timeLeft, recoverData.roundNum);
                break;
            case Spice_MsgCode.CODE_PLAYER_SEND_BACK_SPICE_START: //收到玩家开始还回礼物的消息
                // currentUserid was just set from the sync, so this gives the acting player's
                // current spices as the amount held before returning.
                Spice_PlayerData playerData = GetPlayerDataByUserid(currentUserid);
                OnRecvPlayerSendbackSpiceStart(recoverData.currentPlayerId, playerData.spiceGroup, recoverData.timeLeft);
                break;
            }
            gameScenceFine = true;
        }
    }


    /// <summary>
    /// 玩家数据错误
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="dataError"></param>
    public void OnRecvPlayerDataError(int userid, string dataError)
    {
        if (userid == NetManager.Instance().userData.userid)
        {
            // A data error for the local player triggers a recovery request, which is answered
            // through OnRecvGameDataSyn.
            NetManager.Instance().netSendMsg.spiceRoad.Send_RequestRecover();
        }
    }


    /// <summary>
    /// 收到通知选择机器人数量的消息
    /// </summary>
    /// <param name="list"></param>
    public void OnRecvSelectRobotStart(List<Spice_SelectRobotItem> list)
    {
        if (panelSelectRobot != null)
        {
            panelSelectRobot.Show(list);
        }
    }


    /// <summary>
    /// 收到选择机器人数量完成消息
    /// </summary>
    /// <param name="robotNum"></param>
    public void OnRecvSelectRobotComplete(int robotNum)
    {
        if (panelSelectRobot != null)
        {
            panelSelectRobot.Dismiss();
        }
    }


    /// <summary>
    /// 收到发送投降失败的消息
    /// </summary>
    /// <param name="failedStatusCode"></param>
    public void OnRecvPlayerAdmitDefeatFailed(int failedStatusCode, int surrenderPlayerId, int leftTime)
    {
        if (NetManager.Instance().userData.userid == surrenderPlayerId)
        {
            // Only the player who tried to surrender sees these messages. Status codes other than
            // 1 and 2 show nothing.
            switch (failedStatusCode)
            {
            case 1: //房间类型不支持投降
                CommonFunc.ShowMessage("对不起，此房间类型不支持投降");
                break;
            case 2: //未到可投降时间
                CommonFunc.ShowMessage("对不起，游戏开始5分钟后才可以投降，还剩" + leftTime + "秒");
                break;
            }
        }
    }


    /// <summary>
    /// Closes the four dialog panels. Called at each phase change, so a dialog from an earlier
    /// phase does not stay open.
    /// </summary>
    void DismissPanelDialog()
    {
        panelActionCard.Dismiss();
        panelSpiceUpgrade.Dismiss();
        panelSpiceOverflow.Dismiss();
        panelPlayerAcitonHint.Dismiss();
    }


    /// <summary>
    /// 根据userid获取玩家数据
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public Spice_PlayerData GetPlayerDataByUserid(int userid)
    {
        // Linear search. Returns null when the list is empty or when the id is not in it.
        if (playerDataList == null || playerDataList.Count <= 0)
        {
            return null;
        }

        foreach (Spice_PlayerData playerData in playerDataList)
        {
            if (playerData.userid == userid)
            {
                return playerData;
            }
        }
        return null;
    }


    /// <summary>
    /// 根据userid获取对应玩家的Panel
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public Spice_PanelPlayer GetPanelPlayerByUserid(int userid)
    {
        // Finds the panel through the data it was given in Init. Returns null when no panel holds
        // that userid, and callers here often use the result without checking.
        foreach (Spice_PanelPlayer panelPlayer in panelPlayerList)
        {
            if (panelPlayer.GetPlayerData() != null && panelPlayer.GetPlayerData().userid == userid)
            {
                return panelPlayer;
            }
        }
        return null;
    }


    /// <summary>
    /// 根据actionNo获取对应玩家的Panel
    /// </summary>
    /// <param name="actionNo"></param>
    /// <returns></returns>
    public Spice_PanelPlayer GetPanelPlayerByActionNo(int actionNo)
    {
        // Returns the first panel whose data has this actionNo, or null.
        foreach (Spice_PanelPlayer panelPlayer in panelPlayerList)
        {
            if (panelPlayer.GetPlayerData() != null && panelPlayer.GetPlayerData().actionNo == actionNo)
            {
                return panelPlayer;
            }
        }
        return null;
    }


    /// <summary>
    /// 设置登录玩家的UserID
    /// </summary>
    /// <param name="masterUserid"></param>
    public void SetMasterUserid(int masterUserid)
    {
        this.masterUserid = masterUserid;
    }


    /// <summary>
    /// 获取当前登录玩家的UserID
    /// </summary>
    /// <returns></returns>
    public int GetMasterUserid()
    {
        return masterUserid;
    }


    /// <summary>
    /// 设置当前执行操作的玩家UserID
    /// </summary>
    /// <param name="currentUserid"></param>
    public void SetCurrentUserid(int currentUserid)
    {
        this.currentUserid = currentUserid;
    }


    /// <summary>
    /// 获取当前执行操作的玩家UserID
    /// </summary>
    /// <returns></returns>
    public int GetCurrentUserid()
    {
        return currentUserid;
    }


    /// <summary>
    /// 获取桌面数据
    /// </summary>
    /// <returns></returns>
    public Spice_TableData GetTableData()
    {
        return tableData;
    }


    /// <summary>
    /// 获取玩家列表数据
    /// </summary>
    /// <returns></returns>
    public List<Spice_PlayerData> GetPlayerDataList()
    {
        return playerDataList;
    }


    /// <summary>
    /// 是否是登录玩家本人在操作
    /// </summary>
    /// <returns></returns>
    public bool IsMasterAction()
    {
        // Before InitPanelPlayerInfo runs, both ids are -1, so this returns true.
        return masterUserid == currentUserid;
    }


    /// <summary>
    /// 是否是最后一轮游戏
    /// </summary>
    /// <returns></returns>
    public bool IsLastRound()
    {
        bool isLastRound = false;
        int playerNum = GetPlayerDataList().Count;
        // The player's score-card count must equal the target exactly. For example, with 4 players
        // the target is 5, so one player holding 5 makes it the last round.
        int scoreCardNum = (playerNum == 2 || playerNum == 3) ? 6 : 5; //2、3人局需要6张得分卡，其余需要5张
        foreach (Spice_PlayerData playerData in playerDataList)
        {
            if (playerData.scoreCards.Count == scoreCardNum)
            {
                isLastRound = true;
            }
        }
        return isLastRound;
    }


    /// <summary>
    /// 获取当前游戏是否结束
    /// </summary>
    /// <returns></returns>
    public bool IsGameOver()
    {
        return isGameOver;
    }


    /// <summary>
    /// 获取当前操作玩家的ActionNo值
    /// </summary>
    /// <returns></returns>
    public int GetCurrentActionNo()
    {
        // Returns -1 when no player is acting, or when the acting player is not in the list.
        int actionNo = -1;
        Spice_PlayerData playerData = GetPlayerDataByUserid(currentUserid);
        if (playerData != null)
        {
            actionNo = playerData.actionNo;
        }
        return actionNo;
    }


    public void DebugLog(string msg)
    { 
    }

    private void SortPlayersByActionNo()
    {
        // Makes a copy sorted by ascending actionNo, then moves the master to the front while the
        // others keep their order. Example: actionNos 0, 1, 2 with the master at 2 give the order
        // master, 0, 1.
        List<Spice_PlayerData> tempList = new List<Spice_PlayerData>(playerDataList);
        if (playerDataList != null && playerDataList.Count > 0)
        {
            tempList.Sort(delegate(Spice_PlayerData a, Spice_PlayerData b) {
                return a.actionNo.CompareTo(b.actionNo);
            });

            Spice_PlayerData masterData = GetPlayerDataByUserid(masterUserid);
            tempList.Remove(masterData);
            tempList.Insert(0, masterData);
        }
        playerDataList = tempList;
    }

    /// <summary>
    /// Returns true if the current static mode equals any argument. An empty call returns false.
    /// </summary>
    public bool IsRunMode(params RunMode[] modes)
    {
        foreach (RunMode item in modes)
        {
            if (Spice_Game.runMode == item)
            {
                return true;
            }
        }
        return false;
    }

    public static void SetRunMode(RunMode mode)
    {
        Spice_Game.runMode = mode;
    }

    public void OnClick_Chat()
    {
        // The click sound plays in every mode, even when the chat stays closed.
        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_common");

        if (!IsRunMode(RunMode.Online, RunMode.Watch))
        {
            return;
        }

        string chatParentPath = CommonFunc.GetChatParentPathInScene();
        CommonFunc.ShowChatDlg(chatParentPath);
    }
    public void PlayReceiveGiftAnim(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }

        // Nothing plays unless the receiver has a seat panel.
        if (GetPanelPlayerByUserid(receiveGiftData.targetuserid) == null)
        {
            return;
        }

        Transform config_source_trans = null;

        // A sender without a seat panel animates from watchPosition; a seated sender animates from
        // their skin image.
        if (GetPanelPlayerByUserid(receiveGiftData.userid) == null)
        {
            config_source_trans = watchPosition;
        }
        else
        {
            config_source_trans = GetPanelPlayerByUserid(receiveGiftData.userid).imageSkin.transform;
        }

        Transform target_trans = GetPanelPlayerByUserid(receiveGiftData.targetuserid).imageSkin.transform;
        
        if(config_source_trans!=null && target_trans!=null)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(config_source_trans.position,target_trans.position,receiveGiftData.giftid);
        }
    }
    public void PlaySendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }

        if (GetPanelPlayerByUserid(receiveGiftData.targetuserid) == null)
        {
            return;
        }

        // Looks up the gift dialog by scene path. The animation is skipped if the object or its
        // GiftDlg component is missing.
        GameObject gameObjectGift = GameObject.Find("Canvas/ImageGift");

        if(gameObjectGift!=null)
        {
            GiftDlg giftDlg = gameObjectGift.GetComponent<GiftDlg>();
            if (giftDlg != null)
            {
                giftDlg.StartArtSendGiftAnim(GetPanelPlayerByUserid(receiveGiftData.targetuserid).imageSkin.transform, receiveGiftData.giftid);
            }
        }
    }
    public void OnRecvFlushRoomPlayers()
    {
        // Room members without a seat panel are skipped.
        foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
             Spice_PanelPlayer panelPlayer = GetPanelPlayerByUserid(roomMemberData.userid);
            if (panelPlayer != null)
            {
                panelPlayer.UpdatePlayerOfflineStatus(roomMemberData.offLine);
            }
        }
    }

    /// <summary>
    /// Example: an offline member gets 10 seconds, an online member gets the room timeout, and a
    /// userid not in the room gets 0.
    /// </summary>
    private int GetCountDownTime(int playerId)
    {
        int countDownTime = 0;
        foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            if (playerId == roomMemberData.userid)
            {
                if (roomMemberData.offLine)
                {
                    countDownTime = ACTION_TIMEOUT_OFFLINE;
                }
                else
                {
                    countDownTime = NetManager.Instance().userData.curRoomData.timeOut;
                }
                break;
            }
        }
        return countDownTime;
    }

    public void StopAllPlayersCountDown()
    {
        // Stops countdowns on every panel still in the list, including dismissed ones.
        foreach (Spice_PanelPlayer panelPlayer in panelPlayerList)
        {
            if (panelPlayer != null)
            {
                panelPlayer.StopCountDown();
            }
        }
    }

    /// <summary>
    /// Replaces any earlier animation. From now on, send-back completions play this animation
    /// instead of applying the result at once.
    /// </summary>
    public void CreateAnimSendbackSpice(int userid, List<Spice_AnimSpiceObject> allObjectSpiceList)
    {
        animSendbackSpice = new Spice_AnimSendbackSpice(allObjectSpiceList);
    }
}
