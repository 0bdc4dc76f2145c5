/*
 * Drives the client side of one card-game table. Turn messages arrive through the
 * INetRecvMsgCitadelsCallback methods, update the shared tableData, playerDatas, currentUserid and
 * masterUserid, and are turned into panel updates and animation objects. A normal game runs in
 * this order: game info and the deal animation, hero selection start and complete, action start
 * with a table hero animation, then PlayerActionStart, then picks, builds and skills, action
 * complete, new rounds, and finally the score animation and result dialog. Panels and playerDatas
 * share one index order in which the local player is index 0, and most lookups depend on that.
 * OnRecvGameDataSyn rebuilds the same state from a recovery snapshot instead of replaying the
 * events.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cita_Game : MonoBehaviour, INetRecvMsgCitadelsCallback
{
    public static int ACTION_TIMEOUT_OFFLINE = 10;


    public Cita_PanelTable panelTable;
    public Cita_PanelImplementActionByHero panelImplementActionByHero;
    public Cita_PanelPreviewOrDestroyCard panelPreviewOrDestroyCard;
    public Cita_PanelPlayerAction panelPlayerAction;
    public Cita_PanelPlayerAcitonHint panelPlayerAcitonHint;
    public Cita_PanelSelectCard panelSelectCard;
    public Cita_PanelSelectCoinOrCardAction panelSelectCoinOrCardAction;
    public Cita_UseCardSkillHint panelUseCardSkillHint;
    public Cita_PanelSelectedHero panelSelectedHero;
    public Cita_PanelTop panelTop;
    public Cita_PanelVoice panelVoice;
    /// <summary>
    /// Seat panels in display order. After InitPanelPlayerInfo, entry i shows playerDatas[i].
    /// Panels are removed for 2, 4, 5 and 6 players, so the Count checks against 7 elsewhere mean a
    /// seven-player table.
    /// </summary>
    public List<Cita_PanelPlayer> panelPlayerList;
    public GameObject bgPanelHight;
    [SerializeField]
    private Transform watchPosition;

    /// <summary>
    /// Set at game start and at each new round, and cleared by the first OnRecvSelectHeroRoleStart,
    /// so only the first selector of a round gets the crown.
    /// </summary>
    private bool isFirstSelectHero;     //是否是第一次选择英雄，标志着皇冠的位置
    /// <summary>
    /// Reset to 1 by OnRecvInitGameInfo, incremented by OnRecvInitNewRound, overwritten by a
    /// recovery snapshot only when that value is positive, and passed to the game-over dialog.
    /// </summary>
    public int roundNum = 1;

    private static Cita_Game instance;

    private Cita_TableData tableData;
    private Cita_PlayerData[] playerDatas;

    /// <summary>
    /// Cleared when the app goes to the background in online or watch mode, and set again only
    /// after a snapshot for the local user has been applied in OnRecvGameDataSyn.
    /// </summary>
    public static bool gameScenceFine = false;

    /// <summary>
    /// The user whose turn it is. It starts at 0, is set at selection or action start, and is set
    /// to -1 when a selection or action completes. GetPlayerDataByUserid(-1) returns null.
    /// </summary>
    private int currentUserid = 0;
    /// <summary>
    /// Userid of playerDatas[0] after seat sorting, which is the local player's seat. Comparisons
    /// with currentUserid decide whether controls or only hints are shown.
    /// </summary>
    private int masterUserid = 0;

    /// <summary>
    /// Set when the game ends, either live or from a snapshot. While it is set, returning to the
    /// foreground does not request a recovery.
    /// </summary>
    private bool isGameOver = false;

    public static RunMode runMode = RunMode.Online;

    public Cita_ResourceRoot resourceRoot;

    /// <summary>
    /// Finds the object named "Game" on first use and caches its component. If there is no such
    /// object it returns null and looks again on the next call.
    /// </summary>
    public static Cita_Game Instance()
    {
        if (instance == null && GameObject.Find("Game") != null)
        {
            instance = GameObject.Find("Game").GetComponent<Cita_Game>();
        }
        return instance;
    }

    private void Awake()
    {
        // Lets messages keep being handled while the window is unfocused. The card table is loaded
        // here, before Start, because build and cost lookups call GetCardDataByID.
        Application.runInBackground = true;
        isGameOver = false;
        Cita_CardHelper.Instance().InitCards();
    }

    void OnApplicationPause(bool isPause)
    {
        // Only networked modes react. Resuming during a game asks NetManager to recover. Pausing,
        // or resuming after the game has ended, clears gameScenceFine until the next snapshot
        // arrives.
        if (IsRunMode(RunMode.Online, RunMode.Watch))
        {
            if (!isPause && !isGameOver)
            {
                //回到前台
                NetManager.Instance().RecoverGame();
            }
            else
            {
                //去向后台
                gameScenceFine = false;
            }
        }
    }

    void Start()
    {
        InitGamePanel();

        // Invoke calls the method by its string name after one second, so renaming PlayGameBgMusic
        // would silently stop the music.
        this.Invoke("PlayGameBgMusic", 1);

        panelVoice.UpdateVoiceStates();

        if (runMode == RunMode.Single)
        {
            // Single mode has no server, so the local robot judge is started here, with 4 as its
            // argument.
            Cita_RobotGameJudge.Instance().InitGame(4);
        }
    }

    private void PlayGameBgMusic()
    {
        Cita_AudioManager.Instance.PlayBackGroundSound();
    }

    //每局相关的显示内容初始化
    private void InitGamePanel()
    {
        // Resets the per-game view: closes the action panel, stops the timer, removes highlights
        // and redraws the table. It runs at Start and again whenever a recovery snapshot is
        // applied.
        panelPlayerAction.Dismiss();
        panelTop.StopCountDown();
        SetPanelPlayerHight(false, Cita_ClickPanelType.None);
        panelTable.InitView();
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    /// <param name="playerList">玩家数据</param>
    /// <param name="tableData">牌桌数据</param>
    public void OnRecvInitGameInfo(List<Cita_PlayerData> playerList, Cita_TableData tableData)
    {
        // An empty or null player list is ignored, and nothing else changes. Panels are filled
        // first because the deal animation reads playerDatas. Its finish callback,
        // OnAnimHandoutCardsFinish, then places the heroes for selection.
        if (playerList == null || playerList.Count <= 0)
        {
            return;
        }

        this.tableData = tableData;
        InitPanelPlayerInfo(playerList);

        isFirstSelectHero = true;
        new Cita_AnimHandoutCards(this, playerDatas, OnAnimHandoutCardsFinish).Play();

        roundNum = 1;
        CommonFunc.ShowMessage("第" + roundNum + "轮");
    }

    /// <summary>
    /// 初始化 玩家界面信息包括 金币，建筑，英雄牌
    /// </summary>
    /// <param name="playerList"></param>
    private void InitPanelPlayerInfo(List<Cita_PlayerData> playerList)
    {
        // Trims the seat panels, copies room profile data into the players, sorts them so the
        // local seat comes first, and binds panel i to playerDatas[i].
        if (playerList == null || playerList.Count <= 0)
        {
            return;
        }

        // Trimming only happens while there are more panels than players. After the first trim the
        // counts match, so recovery calls skip it. A count of 3 or 7 has no case, and the loop
        // below simply dismisses any extra panels.
        if(playerList.Count < panelPlayerList.Count)
        {
            switch(playerList.Count)
            {
                case 2:
                    panelPlayerList[6].Dismiss();
                    panelPlayerList[5].Dismiss();
                    panelPlayerList[4].Dismiss();
                    panelPlayerList[2].Dismiss();
                    panelPlayerList[1].Dismiss();

                    // Indices are removed from highest to lowest so that earlier indices stay
                    // valid. For two players, only original panels 0 and 3 remain.
                    panelPlayerList.RemoveAt(6);
                    panelPlayerList.RemoveAt(5);
                    panelPlayerList.RemoveAt(4);
                    panelPlayerList.RemoveAt(2);
                    panelPlayerList.RemoveAt(1);
                    break;
                case 4:
                    panelPlayerList[6].Dismiss();
                    panelPlayerList[4].Dismiss();
                    panelPlayerList[1].Dismiss();

                    // Keeps original panels 0, 2, 3 and 5. Their new indices 1 and 3 (original 2
                    // and 5) are then lowered.
                    panelPlayerList.RemoveAt(6);
                    panelPlayerList.RemoveAt(4);
                    panelPlayerList.RemoveAt(1);

                    MoveDownPanelPlayer(1);
                    MoveDownPanelPlayer(3);
                    break;
                case 5:
                    panelPlayerList[6].Dismiss();
                    panelPlayerList[1].Dismiss();

                    // Keeps original panels 0, 2, 3, 4 and 5, and lowers new indices 1 and 4
                    // (original 2 and 5).
                    panelPlayerList.RemoveAt(6);
                    panelPlayerList.RemoveAt(1);

                    MoveDownPanelPlayer(1);
                    MoveDownPanelPlayer(4);
                    break;
                case 6:
                    panelPlayerList[4].Dismiss();
                    panelPlayerList.RemoveAt(4);
                    break;
            }
        }

        // Profile data is matched by userid. seatNum has to be copied before sorting, because the
        // sort places players by it. The skin list is replaced only when the room member has
        // skins, otherwise the player's existing list is kept.
        foreach (RoomMemberData roomMember in NetManager.Instance().userData.roomMemberDataList)
        {
            foreach (Cita_PlayerData playerData in playerList)
            {
                if (playerData.userid == roomMember.userid)
                {
                    if (roomMember.skinUrlList.Count > 0)
                    {
                        playerData.skinUrlList = new List<string>();
                        playerData.skinUrlList.AddRange(roomMember.skinUrlList);
                    }

                    playerData.nickName = roomMember.nickName;
                    playerData.seatNum = roomMember.seatNum;
                    playerData.iconUrl = roomMember.iconUrl;
                    playerData.isvip = roomMember.isvip;
                    break;
                }
            }
        }
        // After sorting, index 0 is the local user's seat, so its userid becomes masterUserid.
        playerDatas = SortPlayersBySelfSeatnum(playerList);
        if (playerDatas != null && playerDatas.Length > 0)
        {
            SetMasterUserid(playerDatas[0].userid);
        }
        
        Debug.Log("初始化 玩家界面信息！！！");

        for (int i = 0; i < panelPlayerList.Count; i++)
        {
            if (i < playerDatas.Length)
            {
                panelPlayerList[i].Init(playerDatas[i]);
                panelPlayerList[i].UpdateHeroRole();    //更新英雄头像
                panelPlayerList[i].Show();
            }
            else
            {
                panelPlayerList[i].Dismiss();
            }
        }
    }
    /// <summary>
    /// Lowers a seat panel by 100 units of anchored y. The index refers to the list after removals.
    /// </summary>
    private void MoveDownPanelPlayer(int index)
    {
        if (index < 0 || index < panelPlayerList.Count)
        {
            RectTransform rectTransform = panelPlayerList[index].GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y - 100);
        }
    }

    /// <summary>
    /// 收到开始新一轮数据,必须保证服务端重新发牌，并有人牌桌的牌型，否则显示会出问题
    /// </summary>
    /// <param name="tableData">Table data.</param>
    public void OnRecvInitNewRound(Cita_TableData tableData)
    {
        // The crown flag is re-armed even when tableData is null. The old table data is reset
        // before it is replaced. Every player's hero is reset with heroid 0, which assumes
        // panelPlayerList[i] still matches playerDatas[i] from InitPanelPlayerInfo.
        isFirstSelectHero = true;

        if (tableData == null)
        {
            return;
        }
        this.tableData.InitTableData();
        this.tableData = tableData;

        panelTable.ResetTableHero();
        panelTable.InitView();

        DismissPanelDialog();
        panelTop.StopCountDown();
        SetPanelPlayerHight(false, Cita_ClickPanelType.None);

        for (int i = 0; i < playerDatas.Length; i++)
        {
            playerDatas[i].ResetHeroInfo(0, false);
            panelPlayerList[i].UpdatePlayerInfo();
            panelPlayerList[i].UpdateHeroRole();
        }

        roundNum++;
        // Replays the hero-placing animation that starts selection for the new round.
        panelSelectedHero.PlayAnimPlaceHero();

        CommonFunc.ShowMessage("第" + roundNum + "轮");
    }

    //选牌阶段开始
    public void OnRecvSelectHeroRoleStart(int userid, int timeout, bool isLast)
    {
        // The local player hears a different cue. The crown goes to whoever selects first in the
        // round.
        currentUserid = userid;

        panelTop.StartCountDown(timeout);

        if (userid == masterUserid)
        {
            Cita_AudioManager.Instance.PlaySoundGameCommon("music_selecthero_start_self");
        }
        else
        {
            Cita_AudioManager.Instance.PlaySoundGameCommon("music_selecthero_start");
        }

        if (isFirstSelectHero)
        {
            UpdatePlayerCrownFlagByUserid(userid);
            this.isFirstSelectHero = false;
        }

        UpdatPanelPlayerActionFlag();

        panelSelectedHero.ShowPlayerSelectedHero(isLast, userid);

        // On a seven-player table the last selection hides the face-down abandoned hero before
        // selection finishes.
        if (panelPlayerList.Count == 7 && isLast)
        {
            panelTable.HideAbandonHero();
        }
    }

    //选牌阶段完成
    public void OnRecvSelectHeroRoleComplete(int userid, int heroid, bool isLast)
    {
        // The hero id is added to selectedHeroRoles straight away, before the animation runs. That
        // way UpdateAbandonHero, which runs from the animation callback, already excludes it.
        panelTop.StopCountDown();
        panelPlayerAcitonHint.Dismiss();
        currentUserid = -1;

        tableData.selectedHeroRoles.Add(heroid);
		Vector3 fromValue = GetPanelPlayerByUserid(userid).imageHero.transform.position;
		Vector3 toValue = panelSelectedHero.GetSelectedHeroPosition(userid, heroid);

		// PlayAnimSelectedHeroFinished assigns the hero to the player once the card has moved
		// between the player's hero image and the selection slot.
		new Cita_AnimSelectedHero(this, userid, heroid, isLast, toValue, fromValue, PlayAnimSelectedHeroFinished).Play();
    }

    /// <summary>
    /// Every id in heroRoles that was not selected is added to hideHeroRoles. For example, with 8
    /// hero ids and 6 selected, 2 are added. The list is cleared first only on a seven-player
    /// table; otherwise entries are appended to what it already holds.
    /// </summary>
    private void UpdateAbandonHero()
    {
        if (panelPlayerList.Count == 7)
        {
            tableData.hideHeroRoles.Clear();
        }

        //除去 已经被抽去的英雄（被显示的英雄）与unVisbleAbandonHero（不显示的英雄）

        foreach (int hideHeroid in tableData.heroRoles)
        {
            if (!tableData.selectedHeroRoles.Contains(hideHeroid))
            {
                tableData.hideHeroRoles.Add(hideHeroid);
                // When the table still has a hidden abandon slot, the hero is animated from its
                // selection position (userid -1) to that slot; otherwise the table redraws its
                // abandoned heroes directly.
                if ( panelTable.GetUnVisbleAbandonHeroImage() != null)
                {
                    Vector3 fromValue = panelSelectedHero.GetSelectedHeroPosition(-1, hideHeroid);

                    Vector3 toValue = panelTable.GetUnVisbleAbandonHeroImage().transform.position;
                    new Cita_AnimAbandonHero(this, 0, fromValue, toValue, panelTable.GetUnVisbleAbandonHeroImage()).Play();

                }
                else
                {
                    panelTable.UpdateAbandonHero();
                }
            }
        }
    }

    /// <summary>
    /// Gives the player the chosen hero (second argument false) and refreshes the portrait. The
    /// last selection of the round also sweeps the leftover heroes to the table.
    /// </summary>
    private void PlayAnimSelectedHeroFinished(int userid,int heroid,bool islast)
    {
        //添加到玩家身上
        GetPlayerDataByUserid(userid).ResetHeroInfo(heroid, false);
        GetPanelPlayerByUserid(userid).UpdateHeroRole();

        if (islast)
        {
            UpdateAbandonHero();
        }       
    }

    /// <summary>
    /// 英雄执行动作开始
    /// </summary>
    /// <param name="heroid">英雄id</param>
    /// <param name="timeout">倒计时</param>
    public void OnRecvPlayerActionStart(int heroid, int timeout)
    {
        // The acting user is found from the hero id and is -1 when no player holds that hero. The
        // table hero animation then calls PlayAnimTableHeroFinished.
        DismissPanelDialog();

        Cita_AudioManager.Instance.PlaySoundHeroAciton(heroid);

        panelTop.StartCountDown(timeout);
        currentUserid = GetPlayerUseridByHeroid(heroid);

        UpdatPanelPlayerActionFlag();

        panelTable.PlayAnimTableHero(heroid, PlayAnimTableHeroFinished);
    }

    /// <summary>
    /// Turn-start passives: the Businessman's coin animation gets 1, and the King's crown animation
    /// plays. The panel is refreshed afterwards.
    /// </summary>
    private void UpdataPlayerInfoBeforeAction()
    {
        Cita_PlayerData cpd = GetPlayerDataByUserid(currentUserid);
        if (cpd == null)
        {
            return;
        }

        if (cpd.heroid == Cita_HeroRole.Businessman)
        {
            new Cita_AnimCoinGain(this, currentUserid, 1).Play();
        }
        else if (cpd.heroid == Cita_HeroRole.King)
        {
            new Cita_AnimCrown(this, currentUserid).Play();
        }
        
        GetPanelPlayerByUserid(currentUserid).UpdatePlayerInfo();
    }

    /// <summary>
    /// Stops without revealing anything or calling PlayerActionStart when no player holds the hero
    /// or the hero was killed. A stolen hero first runs the second steal animation, which hands
    /// control to OnAnimHeroStealFinish2. All other heroes start acting directly.
    /// </summary>
    void PlayAnimTableHeroFinished(int currentHeroId)
    {
        Debug.Log("执行动作玩家ID currentUserid = " + currentUserid);

        Cita_PlayerData cpd = GetPlayerDataByUserid(currentUserid);
        if (cpd == null)
        {
            return;
        }
        if (cpd.heroid == tableData.killheroId)
        {
            return;
        }

        cpd.isHeroAppear = true;
        GetPanelPlayerByUserid(currentUserid).UpdateHeroRole();

        if (cpd.heroid == tableData.stealheroId)
        {
            panelTable.PlayAnimTableHeroSteal_2(tableData.stealheroId, OnAnimHeroStealFinish2);
        }
        else
        {
            PlayerActionStart();
        }
    }

    /// <summary>
    /// For the local player it enables skills and the action buttons. When pickNum is below 1,
    /// coin/card is disabled and the stop button is enabled; when buildNum is 0 or less, building
    /// is disabled. For example, pickNum 1 and buildNum 1 enable coin/card and build but not stop.
    /// Watch mode hides the panel. Other players only get a hint showing the hero name.
    /// </summary>
    public void PlayerActionStart()
    {
        UpdataPlayerInfoBeforeAction();

        Cita_PlayerData currentPlayer = GetPlayerDataByUserid(currentUserid);
        if (currentUserid == masterUserid)
        {
            CommonFunc.ShowMessage(GetPlayerDataByUserid(currentUserid).nickName + " 请执行动作");
            if (IsRunMode(RunMode.Watch))
            {
                panelPlayerAction.Dismiss();
            }
            else
            {
                panelPlayerAction.Show();
            }
            GetPanelPlayerByUserid(currentUserid).SetSkillClickEnable(true);
            
            panelPlayerAction.SetBtnCoinOrCardClickEnable((currentPlayer.pickNum < 1) ? false : true);           
            panelPlayerAction.SetBtnActionStopClickEnable((currentPlayer.pickNum < 1) ? true : false);
            panelPlayerAction.SetBtnBuildCardClickEnable((currentPlayer.buildNum <= 0) ? false : true);
            Debug.Log("######执行动作##### build enable = " + (currentPlayer.buildNum <= 0));

           
        }
        else
        {
            panelPlayerAcitonHint.ShowAction(GetHeroName(GetPlayerDataByUserid(currentUserid).heroid), GetPlayerDataByUserid(currentUserid).nickName, "正在执行动作");
        }
	}

    /// <summary>
    /// Maps the eight role constants to display names, and returns an empty string for any other
    /// id, including 0.
    /// </summary>
    private string GetHeroName(int heroid)
    {
        string name = string.Empty;
        switch (heroid)
        {
            case Cita_HeroRole.Killer: name = "刺客"; break;
            case Cita_HeroRole.Thief: name = "小偷"; break;
            case Cita_HeroRole.Magician: name = "法师"; break;
            case Cita_HeroRole.King: name = "天子"; break;
            case Cita_HeroRole.Monk: name = "方丈"; break;
            case Cita_HeroRole.Businessman: name = "商贾"; break;
            case Cita_HeroRole.Architect: name = "工匠"; break;
            case Cita_HeroRole.General: name = "将军"; break;
        }
        return name;
    }

    //如果被盗玩家是小偷，则在偷取被禁英雄金币后，之后才执行小偷的英雄动作
    public void OnAnimHeroStealFinish2()
    {
        // All of the victim's coins go to the holder of the Thief role. For example, victim 5 and
        // thief 2 become 0 and 7. Setting stealheroId to -1 makes the transfer happen once.
        // PlayerActionStart runs whether or not a transfer happened.
        Cita_PlayerData cpd = GetPlayerDataByUserid(currentUserid);
        if (cpd.heroid == tableData.stealheroId)
        {
            int userid = GetPlayerUseridByHeroid(Cita_HeroRole.Thief);
            GetPlayerDataByUserid(userid).coin += cpd.coin;
            GetPanelPlayerByUserid(userid).UpdatePlayerInfo();

            cpd.coin = 0;
            GetPanelPlayerByUserid(currentUserid).UpdatePlayerInfo();

            tableData.stealheroId = -1;
        }
        PlayerActionStart();
    }


    public void ClearAllPlayerCrownFlag()
    {
        if (panelPlayerList != null && panelPlayerList.Count > 0)
        {
            foreach (Cita_PanelPlayer pp in panelPlayerList)
            {
                pp.UpdateCrown(false);
            }
        }
    }


    /// <summary>
    /// Exactly the panels whose player matches the userid show the crown; every other panel is
    /// cleared.
    /// </summary>
    public void UpdatePlayerCrownFlagByUserid(int userid)
    {
        if (panelPlayerList != null && panelPlayerList.Count > 0)
        {
            foreach (Cita_PanelPlayer pp in panelPlayerList)
            {
                if (pp.playerData.userid == userid)
                {
                    pp.UpdateCrown(true);
                }
                else
                {
                    pp.UpdateCrown(false);
                }
            }
        }
    }

    //玩家执行完成行动
    public void OnRecvPlayerActionComplete(int userid, int heroid)
    {
        // Clears currentUserid before the action flags are refreshed, and turns off the finished
        // player's skill clicks.
        panelTop.StopCountDown();
        currentUserid = -1;
        panelPlayerAcitonHint.Dismiss();
        DismissPanelDialog();
        GetPanelPlayerByUserid(userid).SetSkillClickEnable(false);

        UpdatPanelPlayerActionFlag();
    }

    /// <summary>
    /// Closes every dialog panel. It is called at action start, action complete, new round and game
    /// over, so stale prompts never carry over.
    /// </summary>
    private void DismissPanelDialog()
    {
        panelImplementActionByHero.Dismiss();
        panelSelectedHero.Dismiss();
        panelSelectCard.Dismiss();
        panelPlayerAction.Dismiss();
        panelPreviewOrDestroyCard.Dismiss();
        panelSelectCoinOrCardAction.Dismiss();
        panelUseCardSkillHint.Dismiss();
    }

    //选取金币动作完成
    public void OnRecvPlayerActionPickCoin(int userid)
    {
        // A coin pick uses up the pick: coin/card is disabled, and the stop button is enabled
        // except in tutorial mode. The coin animation is given 2.
        Debug.Log("玩家选择拿去金币，剩余建造次数 =" + GetPlayerDataByUserid(userid).buildNum);

        panelPlayerAction.SetBtnCoinOrCardClickEnable(false);
        if (!IsRunMode(RunMode.Tutorial))
        {
            panelPlayerAction.SetBtnActionStopClickEnable(true);
        }

        new Cita_AnimCoinGain(this, userid, 2).Play();
    }
    //选择拿去牌（询问对方要卡）
    public void OnRecvPlayerActionPickCardAskfor(int userid, List<int> cards)
    {
        // Null offers are ignored. A player who owns TuShuGuan takes the cards straight into the
        // hand without choosing. Otherwise only the local player in online or single mode gets the
        // choice panel, and watch or tutorial mode shows nothing.
        if (cards == null)
        {
            return;
        }

        Cita_PlayerData cpd = GetPlayerDataByUserid(userid);
        if (cpd != null && cpd.buildCards.Contains(Cita_UniqueCardID.TuShuGuan))
        {
            //图书馆 -- 抽取选牌阶段选取者之外的其它牌
            panelPlayerAction.SetBtnCoinOrCardClickEnable(false);
            panelPlayerAction.SetBtnActionStopClickEnable(true);
            new Cita_AnimCardGain(this, userid, cards, null, Cita_AnimCardGain.AnimType.PICK).Play();
        }
        else if (masterUserid == userid && IsRunMode(RunMode.Online, RunMode.Single))
        {
            panelSelectCard.Show(cards);
        }
    }

    //选取卡牌动作完成
    public void OnRecvPlayerActionPickCardComplete(int userid, int cardid)
    {
        // Closes the choice panel and plays the same pick animation as the TuShuGuan path, with
        // the single card wrapped in a list.
        panelSelectCard.Dismiss();

        panelPlayerAction.SetBtnCoinOrCardClickEnable(false);
        panelPlayerAction.SetBtnActionStopClickEnable(true);
        List<int> list = new List<int>();
        list.Add(cardid);

        new Cita_AnimCardGain(this, userid, list, null, Cita_AnimCardGain.AnimType.PICK).Play();
    }

    //建造牌动作完成（英雄技能相关）--金币或牌
    public void OnRecvPlayerActionBuildCard(int userid, int cardid)
    {
        // TieJiangPu and ShiYanShi register their card skill as unused. Dictionary.Add throws if
        // that key already exists for the player.
        Cita_CardData data = Cita_CardHelper.Instance().GetCardDataByID(cardid);

        Cita_PlayerData pd = GetPlayerDataByUserid(userid);

        switch (cardid)
        {
            case Cita_UniqueCardID.TieJiangPu:
                pd.cardSkill.Add(Cita_PlayerData.CARD_SKILL_100.ToString(), false);
                break;
            case Cita_UniqueCardID.ShiYanShi:
                pd.cardSkill.Add(Cita_PlayerData.CARD_SKILL_101.ToString(), false);
                break;
        }

        // A Special-type card costs one less for a player who owns GongChang, so cost 3 is passed
        // as 2. OnAnimBuildCardFinish adds the building only after the animation ends.
        if (data.type == Cita_CardType.Special && pd.buildCards.Contains(Cita_UniqueCardID.GongChang))
        {
            new Cita_AnimCardBuild(this, userid, cardid, data.cost - 1, OnAnimBuildCardFinish).Play();
        }
        else
        {
            new Cita_AnimCardBuild(this, userid, cardid, data.cost, OnAnimBuildCardFinish).Play();
        }
    }

    /// <summary>
    /// 使用英雄技能完成
    /// </summary>
    /// <param name="userid">使用玩家id</param>
    /// <param name="skillData">使用的技能数据</param>
    /// <param name="skillResult">返回信息（根据技能返回不同信息，请结合技能编号判断）</param>
    public void OnRecvPlayerActionUseSkill(int userid, Cita_SkillData skillData, Cita_SkillResult skillResult)
    {
        // If the player owns the skill, it is marked used. Skills 2 and 3 share the one Magician
        // use, so using either marks both. The panel's skill clicks are refreshed afterwards.
        if (skillData == null)
        {
            return;
        }

        Cita_PlayerData cpd = GetPlayerDataByUserid(userid);
        Cita_PanelPlayer cpp = GetPanelPlayerByUserid(userid);
        if (cpd == null || cpp == null)
        {
            return;
        }

        Cita_AudioManager.Instance.PlaySoundHeroSkill(skillData.skillid);

        if (cpd.skill.ContainsKey(skillData.skillid.ToString()))
        {
            if (skillData.skillid == Cita_SkillHelper.HERO_SKILLID_2 || skillData.skillid == Cita_SkillHelper.HERO_SKILLID_3)
            {//法师技能
                cpd.skill[Cita_SkillHelper.HERO_SKILLID_2.ToString()] = true;
                cpd.skill[Cita_SkillHelper.HERO_SKILLID_3.ToString()] = true;
            }
            else
            {
                cpd.skill[skillData.skillid.ToString()] = true;
            }
            GetPanelPlayerByUserid(userid).SetSkillClickEnable(true);
        }

        switch (skillData.skillid)
        {
            case Cita_SkillHelper.HERO_SKILLID_0://刺客杀某英雄
                // killheroId is recorded before the animation, so when that hero's turn comes
                // PlayAnimTableHeroFinished skips the action.
                tableData.killheroId = skillData.targetHeroid;
                panelTable.PlayAnimTableHeroKill(skillData.targetHeroid, OnAnimHeroKillFinish);
                break;
            case Cita_SkillHelper.HERO_SKILLID_1://小偷偷某英雄
                // stealheroId is read later by PlayAnimTableHeroFinished and consumed by
                // OnAnimHeroStealFinish2.
                tableData.stealheroId = skillData.targetHeroid;
                panelTable.PlayAnimTableHeroSteal_1(skillData.targetHeroid, OnAnimHeroStealFinish1);
                break;
            case Cita_SkillHelper.HERO_SKILLID_2://法师重抽卡片
                if (skillResult != null)
                {
                    Cita_AnimHeroCardReset animHeroCardReset = new Cita_AnimHeroCardReset(this, userid, skillResult.cards, skillData.cards);
                    animHeroCardReset.Play();
                }
                panelPlayerAction.OnClickedResetCancel();
                cpp.SetSkillClickEnable(false);
                break;
            case Cita_SkillHelper.HERO_SKILLID_3://法师换牌;
                {
                    SetPanelPlayerHight(false, Cita_ClickPanelType.None);
                    int targetUserid = skillData.targetUserid;
                    GetPanelPlayerByUserid(targetUserid).DismissSelectedFlag();
                    // The animation receives the current hand lists. Both players' fields are then
                    // pointed at new empty lists, so the animation keeps the old contents while
                    // the data starts empty.
                    Cita_AnimHeroExchange animHeroExchange = new Cita_AnimHeroExchange(this, userid, targetUserid, cpd.cards, GetPlayerDataByUserid(targetUserid).cards);
                    animHeroExchange.Play();
                    panelPlayerAction.OnClickedResetCancel();
                    cpp.SetSkillClickEnable(false);
                    cpd.cards = new List<int>();
                    GetPlayerDataByUserid(targetUserid).cards = new List<int>();
                    GetPanelPlayerByUserid(userid).UpdatePlayerInfo();
                    GetPanelPlayerByUserid(targetUserid).UpdatePlayerInfo();
                }
                break;
            case Cita_SkillHelper.HERO_SKILLID_4://天子摇人头
                // Tax-style skills animate the returned coin amount. ToastSkillTaxNoCoin tells the
                // local acting player when the amount is 0 or less.
                new Cita_AnimCoinGain(this, userid, skillResult.coin, null).Play();
                ToastSkillTaxNoCoin(skillResult.coin);
                break;
            case Cita_SkillHelper.HERO_SKILLID_5://方丈何为精神性建筑
                break;
            case Cita_SkillHelper.HERO_SKILLID_6://商贾摇人头
                new Cita_AnimCoinGain(this, userid, skillResult.coin, null).Play();
                ToastSkillTaxNoCoin(skillResult.coin);
                break;
            case Cita_SkillHelper.HERO_SKILLID_7://工匠执行多次动作
                break;
            case Cita_SkillHelper.HERO_SKILLID_8://将军摇人头
                new Cita_AnimCoinGain(this, userid, skillResult.coin, null).Play();
                ToastSkillTaxNoCoin(skillResult.coin);
                break;
            case Cita_SkillHelper.HERO_SKILLID_9://知晓被禁英雄解除其能力         
                break;
            case Cita_SkillHelper.HERO_SKILLID_10://魔术师要卡--天子
                if (skillResult != null)
                {
                    new Cita_AnimCardGain(this, userid, skillResult.cards, null, Cita_AnimCardGain.AnimType.PICK).Play();
                }
                break;
            case Cita_SkillHelper.HERO_SKILLID_11://刺客军事戒严，让将军的功力不再，从此消亡
                break;
            case Cita_SkillHelper.HERO_SKILLID_12://征税
                new Cita_AnimCoinGain(this, userid, skillResult.coin, null).Play();
                ToastSkillTaxNoCoin(skillResult.coin);
                break;                
            case Cita_SkillHelper.HERO_SKILLID_13://刺客拆卡
                panelPreviewOrDestroyCard.Dismiss();
                GetPanelPlayerByUserid(skillData.targetUserid).DismissSelectedFlag();
                new Cita_AnimHeroDestroy(this, userid, skillData).Play();
                break;
            case Cita_SkillHelper.HERO_SKILLID_100:
                // Marks the TieJiangPu skill used, takes away |coin| coins and adds the returned
                // cards. For example, a result coin of -2 removes 2 coins.
                if (cpd.cardSkill.ContainsKey(Cita_PlayerData.CARD_SKILL_100.ToString()))
                {
                    cpd.cardSkill[Cita_PlayerData.CARD_SKILL_100.ToString()] = true;
                }
                if (skillResult != null)
                {
                    new Cita_AnimCoinAbandon(this, userid, Mathf.Abs(skillResult.coin)).Play();
                    new Cita_AnimCardGain(this, userid, skillResult.cards, null, Cita_AnimCardGain.AnimType.PICK).Play();
                }
                break;
            case Cita_SkillHelper.HERO_SKILLID_101:
                // Marks the ShiYanShi skill used, discards the chosen cards and adds any returned
                // coins.
                if (cpd.cardSkill.ContainsKey(Cita_PlayerData.CARD_SKILL_101.ToString()))
                {
                    cpd.cardSkill[Cita_PlayerData.CARD_SKILL_101.ToString()] = true;
                }
                new Cita_AnimCardAbandon(this, userid, skillData.abandonCards).Play();
                if (skillResult != null)
                {
                    new Cita_AnimCoinGain(this, userid, skillResult.coin).Play();
                }
                break;
        }
        cpp.UpdatePlayerInfo();
    }

    //游戏结束
    public void OnRecvGameOver(List<Cita_GameOverPlayerResult> playerResultList)
    {
        // A null or empty result list is ignored. isGameOver stops later foreground resumes from
        // requesting a recovery.
        if (playerResultList == null || playerResultList.Count <= 0)
        {
            return;
        }
        isGameOver = true;
        DismissPanelDialog();
        new Cita_AnimCalculateSocre(this, playerResultList,PlayAnimCalculateSorceFinish).Play();
    }

    /// <summary>
    /// 总结算动画播放完成
    /// </summary>
    /// <param name="playerResultList"></param>
    private void PlayAnimCalculateSorceFinish(List<Cita_GameOverPlayerResult> playerResultList)
    {
        // Only the local player's result picks the sound: iswin 0 or 1 plays the winner music, and
        // any other value plays the loss music.
        if (playerResultList == null || playerResultList.Count <= 0)
        {
            return;
        }

        Cita_AudioManager.Instance.StopBackGroundSound();
        for (int i = 0; i < playerResultList.Count; i++)
        {
            if (playerResultList[i].playerId == masterUserid)
            {
                if (playerResultList[i].iswin == 0 || playerResultList[i].iswin == 1)
                {
                    Cita_AudioManager.Instance.PlayGameOver("music_game_winner");
                }
                else
                {
                    Cita_AudioManager.Instance.PlayGameOver("music_game_lose");
                }
            }
        }

        List<PlayerGameResult> playerGameResultList = new List<PlayerGameResult>();

        //用玩家皮肤修正结算头像
        if (panelPlayerList != null)
        {
            // A player's first skin URL replaces the avatar that the server sent for that result.
            foreach(Cita_PlayerData playerData in playerDatas)
            {
                foreach (Cita_GameOverPlayerResult gameOverResult in playerResultList)
                {
                    if (playerData.userid == gameOverResult.playerId)
                    {
                        if (playerData.skinUrlList.Count > 0)
                        {
                            gameOverResult.avatarUrl = playerData.skinUrlList[0];
                        }
                        break;
                    }
                }
            }
        }

        foreach(Cita_GameOverPlayerResult gameOverResult in playerResultList)
        {
            PlayerGameResult newItem = new PlayerGameResult();
            newItem.userid = gameOverResult.playerId;
            newItem.addGold = gameOverResult.addGold;
            newItem.addStanding = gameOverResult.addStanding;
            newItem.addExp = gameOverResult.addExp;
            newItem.nickname = gameOverResult.nickname;
            newItem.avatarUrl = gameOverResult.avatarUrl;
            newItem.sortnum = gameOverResult.sortnum;
            newItem.iswin = gameOverResult.iswin;
            newItem.score = gameOverResult.scoreSet.totalScore;

            playerGameResultList.Add(newItem);
        }
		// The first-win flag passed to the dialog is true only in Online mode.
		bool isFirstWinUariBean = IsRunMode (RunMode.Online);
		CommonFunc.ShowGameOverDlg ("/Canvas", isFirstWinUariBean, roundNum, playerGameResultList);
    }

    //收到游戏同步数据
    public void OnRecvGameDataSyn(int userid, Cita_GameRecoverData recoverData)
    {
        // Snapshots missing table or player data are ignored. The countdown resumes only when time
        // remains. The rebuild runs only when the snapshot is for the local user.
        if (recoverData == null || recoverData.tableData == null || recoverData.playerDataList == null)
        {
            return;
        }
        if (recoverData.nowMsgCode == Cita_MsgCode.CODE_GAME_OVER)
        {
            isGameOver = true;
        }

        if (recoverData.timeLeft > 0)
        {
            panelTop.StartCountDown(recoverData.timeLeft);
        }

        if (userid == NetManager.Instance().userData.userid)
        {
            currentUserid = recoverData.currentPlayerId;

            tableData = recoverData.tableData;
            if (recoverData.roundNum > 0)
            {
                roundNum = recoverData.roundNum;
            }

            // Order matters: tableData must be set before the panels are rebuilt, and the panels
            // must be bound before the table markers and the crown are restored.
            InitGamePanel();
            InitPanelPlayerInfo(recoverData.playerDataList);

            panelTable.UpdateKilledHero(recoverData.tableData.killheroId);
            panelTable.UpdateStealedHero(recoverData.tableData.stealheroId);
            panelTable.UpdateAbandonHero();
            panelTable.UpdateCurrentHero(recoverData.currentHeroId);

            UpdatePlayerCrownFlagByUserid(recoverData.currentCrownPlayerID);

            // Restores the local player's controls to match the interrupted step. If an offer was
            // pending, coin/card is disabled and stop is enabled. Other action codes use the same
            // pickNum/buildNum rules as PlayerActionStart.
            if (recoverData.currentPlayerId == masterUserid)
            {
                switch (recoverData.nowMsgCode)
                {
                    case Cita_MsgCode.CODE_PLAYER_ACTION_PICK_CARD_ASKFOR:
                        OnRecvPlayerActionPickCardAskfor(recoverData.currentPlayerId,recoverData.forPickCardList);
                        panelPlayerAction.Show();
                        GetPanelPlayerByUserid(recoverData.currentPlayerId).SetSkillClickEnable(true);

                        panelPlayerAction.SetBtnCoinOrCardClickEnable(false);
                        panelPlayerAction.SetBtnActionStopClickEnable(true);

                        panelPlayerAction.SetBtnBuildCardClickEnable((GetPlayerDataByUserid(recoverData.currentPlayerId).buildNum <= 0) ? false : true);
                        Debug.Log("######断线重连玩家选择拿去卡牌##### build enable = " + (GetPlayerDataByUserid(recoverData.currentPlayerId).buildNum <= 0));

                        panelTable.UpdateCurrentHero(recoverData.currentHeroId);
                        break;
                    case Cita_MsgCode.CODE_PLAYER_ACTION_START:
                    case Cita_MsgCode.CODE_PLAYER_ACTION_PICK_COIN:
                    case Cita_MsgCode.CODE_PLAYER_ACTION_PICK_CARD_COMPLETE:
                    case Cita_MsgCode.CODE_PLAYER_ACTION_BUILD_CARD:
                    case Cita_MsgCode.CODE_PLAYER_ACTION_USE_SKILL:
                        Cita_PlayerData cpd = GetPlayerDataByUserid(recoverData.currentPlayerId);
                        if (IsRunMode(RunMode.Watch))
                        {
                            panelPlayerAction.Dismiss();
                        }
                        else
                        {
                            panelPlayerAction.Show();
                        }
                        GetPanelPlayerByUserid(recoverData.currentPlayerId).SetSkillClickEnable(true);							 

                        panelPlayerAction.SetBtnCoinOrCardClickEnable((cpd.pickNum < 1) ? false : true);
                        panelPlayerAction.SetBtnActionStopClickEnable((cpd.pickNum < 1) ? true : false);
                        panelPlayerAction.SetBtnBuildCardClickEnable((cpd.buildNum <= 0) ? false : true);
                        Debug.Log("######断线重连玩家执行操作##### build enable = " + (GetPlayerDataByUserid(recoverData.currentPlayerId).buildNum <= 0));
                        break;
                }
            }
            else if (recoverData.currentPlayerId > 0)
            {
                //显示提示信息：玩家正在执行动作
                panelPlayerAcitonHint.ShowAction(GetHeroName(GetPlayerDataByUserid(currentUserid).heroid), GetPlayerDataByUserid(currentUserid).nickName,
                    "正在执行动作");
            }

            // A snapshot taken during hero selection replays the selection start. isLast is true
            // when exactly two heroes are left unselected, for example 8 ids with 6 selected.
            if (recoverData.nowMsgCode == Cita_MsgCode.CODE_SELECT_HERO_ROLE_START)
            {
                panelPlayerAcitonHint.Dismiss();
                bool isLast = recoverData.tableData.heroRoles.Count - recoverData.tableData.selectedHeroRoles.Count == 2; 
                OnRecvSelectHeroRoleStart(currentUserid, recoverData.timeLeft, isLast);
            }

            gameScenceFine = true;
        }
    }

    //收到玩家数据异常同步
    public void OnRecvPlayerDataError(int userid, string dataError)
    {
        // A data mismatch for the local user asks the server for a full recovery. Mismatches for
        // other users are ignored.
        if (userid == NetManager.Instance().userData.userid)
        {
            NetManager.Instance().netSendMsg.cita.Send_RequestRecover();
        }
    }

    public void OnAnimHeroKillFinish()
    {
        panelTable.UpdateKilledHero(tableData.killheroId);
    }

    public void OnAnimHandoutCardsFinish()
    {
        panelSelectedHero.PlayAnimPlaceHero();
    }

    public void OnAnimHeroStealFinish1()
    {        
        panelTable.UpdateStealedHero(tableData.stealheroId);
    }

    /// <summary>
    /// For example, buildNum 1 with 6 buildings becomes 7 buildings with buildNum 0. Reaching seven
    /// buildings always forces buildNum to 0, and the build button is updated only for the local
    /// player.
    /// </summary>
    public void OnAnimBuildCardFinish(int userid, int cardid)
    {
        Cita_PlayerData pd = GetPlayerDataByUserid(userid);
        pd.buildCards.Add(cardid);

        //动画执行完成后再更新该玩家的建造次数，否则会出现界面更新错误等问题，比如游戏体验中建造时引导气泡弹出问题
        pd.buildNum--;

        GetPanelPlayerByUserid(userid).UpdatePlayerInfo();

        if (pd.buildCards.Count == 7)
        {
            pd.buildNum = 0;    //如果游戏尾声玩家结算时可以建筑（建筑无论是否成功结束行动，都是可以游戏结束的），那么建造完七张建筑后，重置建造次数为0，否则会出现建筑上限问题

            if (userid == masterUserid)
            {
                CommonFunc.ShowMessage("恭喜您已经建成七个建筑！");
            }
            else
            {
                CommonFunc.ShowMessage("恭喜 " + pd.nickName + " 已经建成七个建筑！");
            }
        }

        if (userid == masterUserid)
        {
            panelPlayerAction.SetBtnBuildCardClickEnable((pd.buildNum <= 0) ? false : true);
        }
    }

    /// <summary>
    /// 获取某种类型牌的个数
    /// </summary>
    /// <param name="playerData"></param>
    /// <param name="cardType"></param>
    /// <returns></returns>
    private int GetCardNumByCardType(Cita_PlayerData playerData, int cardType)
    {
        // Counts buildings of the given type, then adds one more if MoFaXueYuan is built.
        // MoFaXueYuan is counted twice when it matches the type itself.
        int num = 0;
        foreach(int id in playerData.buildCards)
        {
            Cita_CardData data = Cita_CardHelper.Instance().GetCardDataByID(id);
            if(data.type == cardType)
            {
                num++;
            }
        }
        if (playerData.buildCards.Contains(Cita_UniqueCardID.MoFaXueYuan))
        {
            num++;
        }
        return num;
    }

    /// <summary>
    /// Asks every seat panel to redraw its action marker, after currentUserid has changed.
    /// </summary>
    private void UpdatPanelPlayerActionFlag()
    {
        foreach (Cita_PanelPlayer panelPlayer in panelPlayerList)
        {
            panelPlayer.ShowActionFlag();
        }
    }

    /// <summary>
    /// Turns the dim background on or off and sets what each seat panel responds to. Passing false
    /// with None resets both.
    /// </summary>
    public void SetPanelPlayerHight(bool isHight, Cita_ClickPanelType clickPanelType)
	{
		this.bgPanelHight.SetActive (isHight);
        foreach (Cita_PanelPlayer panelPlayer in panelPlayerList)
        {
            panelPlayer.SetPanelClickEnabale(isHight, clickPanelType);
        }
    }

    /// <summary>
    /// Returns true as soon as any built card at the table, including the current player's own, has
    /// cost minus one at or below the current player's coin. For example, 2 coins and a cost-3
    /// building give true, and a cost-1 building gives true with any coin count of zero or more.
    /// </summary>
    public bool IsExistBuildedCard()
    {
        foreach (Cita_PlayerData playerData in playerDatas)
        {
            if (playerData.buildCards.Count > 0)
            {
                foreach (int cardid in playerData.buildCards)
                {
                    Cita_CardData data = Cita_CardHelper.Instance().GetCardDataByID(cardid);
                    int cost = data.cost - 1;
                    if (GetPlayerDataByUserid(currentUserid).coin >= cost)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Shown for half a second, only when the amount is 0 or less and the acting player is the
    /// local player.
    /// </summary>
    public void ToastSkillTaxNoCoin(int coin)
    {
        if (coin <= 0 && currentUserid == masterUserid)
        {
            CommonFunc.ShowMessage("您无相关建筑，征税为零", 0.5f);
        }
    }

    /// <summary>
    /// Returns null when players are not set yet or no player matches, which includes userid -1.
    /// </summary>
    public Cita_PlayerData GetPlayerDataByUserid(int userid)
    {
        if (playerDatas == null || playerDatas.Length <= 0)
        {
            return null;
        }
        foreach (Cita_PlayerData playerData in playerDatas)
        {
            if (playerData.userid == userid)
            {
                return playerData;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first match. After a round reset every player has heroid 0, so looking up 0
    /// gives the first seat.
    /// </summary>
    public Cita_PlayerData GetPlayerDataByHeroid(int heroid)
    {
        foreach (Cita_PlayerData playerData in playerDatas)
        {
            if (playerData.heroid == heroid)
            {
                return playerData;
            }
        }
        return null;
    }

    /// <summary>
    /// Same first-match rule, returning -1 when no player holds the hero. OnRecvPlayerActionStart
    /// relies on that -1.
    /// </summary>
    public int GetPlayerUseridByHeroid(int heroid)
    {
        foreach (Cita_PlayerData playerData in playerDatas)
        {
            if (playerData.heroid == heroid)
            {
                return playerData.userid;
            }
        }
        return -1;
    }

    /// <summary>
    /// Panels without bound player data are skipped, so trimmed or empty seats never match.
    /// </summary>
    public Cita_PanelPlayer GetPanelPlayerByUserid(int userid)
    {
        foreach (Cita_PanelPlayer pp in panelPlayerList)
        {
            if (pp.playerData != null && pp.playerData.userid == userid)
            {
                return pp;
            }
        }
        return null;
    }

    public Cita_PanelPlayer GetPanelPlayerByHeroid(int heroid)
    {
        foreach (Cita_PanelPlayer pp in panelPlayerList)
        {
            if (pp.playerData.heroid == heroid)
            {
                return pp;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns false for a Monk who was not killed, for a player with seven buildings, and when
    /// data is missing. It returns true for everyone else.
    /// </summary>
    public bool IsDestroyCardByUserid(int userid)
    {
        if (tableData != null && GetPlayerDataByUserid(userid) != null)
        {
            //未被刺杀的方丈
            if (GetPlayerDataByUserid(userid).heroid != tableData.killheroId && GetPlayerDataByUserid(userid).heroid == Cita_HeroRole.Monk)
            {
                return false;
            }
            //已经建造7个建筑
            if (GetPlayerDataByUserid(userid).buildCards.Count == 7)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    public void SetMasterUserid(int masterUserid)
    {
        this.masterUserid = masterUserid;
    }

    public int GetMasterUserid()
    {
        return masterUserid;
    }

    public int GetCurrentUserid()
    {
        return currentUserid;
    }

    public Cita_TableData GetTableData()
    {
        return tableData;
    }

    public void DebugLog(string msg)
    {
        UnityEngine.Debug.Log(msg);
    }


    /// <summary>
    /// The player list sort by seatnumber clockwise(顺时针设置玩家次序)
    /// </summary>
    /// <returns>The player list sort by seatnumber.</returns>
    /// <param name="players">Players.</param>
    private Cita_PlayerData[] SortPlayersBySelfSeatnum(List<Cita_PlayerData> players)
    {
        // Rotates seats so the local user comes first: index = (seat - selfSeat) mod count. With 4
        // players and self seat 2, seats 2, 3, 0 and 1 go to indices 0 to 3. Seats are assumed to
        // be exactly 0 to Count-1. selfSeat stays 0 if the local user is not in the room list.
        int selfSeat = 0;
        Cita_PlayerData[] newPlayerDatas = new Cita_PlayerData[players.Count];
        if (players == null || players.Count <= 0)
        {
            return newPlayerDatas;
        }
        else
        {
            foreach(RoomMemberData rmd in NetManager.Instance().userData.roomMemberDataList)
            {
                if (NetManager.Instance().userData.userid == rmd.userid)
                {
                    selfSeat = rmd.seatNum;
                    break;
                }
            }
        }

        for (int i = 0; i < players.Count;i++)
        {
            int index = 0;
            if (players[i].seatNum < selfSeat)
            {
                index = players.Count + players[i].seatNum - selfSeat;
            }
            else if (players[i].seatNum > selfSeat)
            {
                index = players[i].seatNum - selfSeat;
            }
            else if(players[i].seatNum == selfSeat)
            {
                index = 0;
            }
            newPlayerDatas[index] = players[i];
        }
        return newPlayerDatas;
    }


    /// <summary>
    /// True when the current mode equals any of the arguments, and false when called with none.
    /// </summary>
    public bool IsRunMode(params RunMode[] modes)
    {
        foreach (RunMode rm in modes)
        {
            if (runMode == rm)
            {
                return true;
            }
        }
        return false;
    }

    public static void SetRunMode(RunMode mode)
    {
        runMode = mode;
    }

    /// <summary>
    /// Chat opens only in online or watch mode.
    /// </summary>
    public void OnClick_Chat()
    {
        if (IsRunMode(RunMode.Online, RunMode.Watch))
        {
            string nameRoot = CommonFunc.GetChatParentPathInScene();
            CommonFunc.ShowChatDlg(nameRoot);
        }
    }

    /// <summary>
    /// Needs a seat panel for the target. A sender without a panel starts the animation at
    /// watchPosition.
    /// </summary>
    public void PlayReceiveGiftAnim(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null || GetPanelPlayerByUserid(receiveGiftData.targetuserid) == null)
        {
            return;
        }

        Transform fromTransform = null;
        if (GetPanelPlayerByUserid(receiveGiftData.userid) == null)
        {
            fromTransform = this.watchPosition;
        }
        else
        {
            fromTransform = GetPanelPlayerByUserid(receiveGiftData.userid).imageSkin.transform;
        }
        Transform toTransform = GetPanelPlayerByUserid(receiveGiftData.targetuserid).imageSkin.transform;
        if (fromTransform != null && toTransform != null)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(fromTransform.position, toTransform.position, receiveGiftData.giftid);
        }
    }

    /// <summary>
    /// Does nothing if there is no target panel or no gift dialog at "Canvas/ImageGift".
    /// </summary>
    public void PlaySendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null || GetPanelPlayerByUserid(receiveGiftData.targetuserid) == null)
        {
            return;
        }

        GameObject giftDlgObj = GameObject.Find("Canvas/ImageGift");
        if (giftDlgObj != null)
        {
            GiftDlg giftDlg = giftDlgObj.GetComponent<GiftDlg>();
            if (giftDlg != null)
            {
                giftDlg.StartArtSendGiftAnim(GetPanelPlayerByUserid(receiveGiftData.targetuserid).imageSkin.transform, receiveGiftData.giftid);
            }
        }
    }

    /// <summary>
    /// Updates the offline marker only for room members who have a seat panel.
    /// </summary>
    public void OnRecvFlushRoomPlayers()
    {
        //刷新玩家离线状态
        foreach (RoomMemberData roomMember in NetManager.Instance().userData.roomMemberDataList)
        {
            Cita_PanelPlayer panelPlayer = GetPanelPlayerByUserid(roomMember.userid);
            if (panelPlayer != null)
            {
                panelPlayer.UpdatePlayerOfflineStatus(roomMember.offLine);
            }
        }
    }

}
