/*
 * Drives the client side of a two-player card duel: it receives game events through the
 * INetRecvMsgDuelCallback methods, updates the two Duel_PlayerInfo records and the table state,
 * and starts panels and animations that show each step. Slot 0 of playerInfoArray is the local
 * user (or the first room member for a non-player) and slot 1 the other side; most lookups map a
 * player ID onto these slots and onto the self or opponent panel. Many event handlers start an
 * animation whose finish callback calls Duel_AnimationManager.FinishToContinueMessage, so the next
 * queued message waits for that animation. OnRecvGameDataSyn rebuilds the whole table and both
 * players from a snapshot after a reconnect or resume. Static fields such as runMode and
 * ACTION_TIMEOUT keep their values across scene loads, so they are reset or overwritten on entry
 * and exit.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Duel_Game : MonoBehaviour, INetRecvMsgDuelCallback
{
    /// <summary>
    /// Cached component on the scene object named "Game"; filled lazily by Instance() and cleared
    /// in OnDestroy so a reloaded scene finds its new component.
    /// </summary>
    private static Duel_Game instance;

    /// <summary>
    /// Static, so it survives scene loads; Btn_BackRoom sets it back to Online when leaving, and
    /// InitPlayerInfo reads it to decide how the two player slots are filled.
    /// </summary>
    public static RunMode runMode = RunMode.Online;

    /// <summary>
    /// Turn time limit in seconds for a connected player; InitPlayerInfo overwrites it with the
    /// room's timeOut when room data exists, and GetPlayerActionTimeout returns it.
    /// </summary>
    public static int ACTION_TIMEOUT = 45;
    /// <summary>
    /// Shorter time limit that GetPlayerActionTimeout returns for a player whose room entry is
    /// marked offline.
    /// </summary>
    public static int ACTION_TIMEOUT_OFFLINE = 10;

    public Duel_PanelPlayerInfo panelPlayerOpponentInfo;
    public Duel_PanelPlayerInfo panelPlayerSelfInfo;
    public Duel_PanelSelectWonderCard panelSelectWonderCard;
    public Duel_PanelLeftConflict panelLeftConflict;
    public Duel_PanelRightDevelop panelRightDevelop;
    public Duel_PanelBuildDevelopCard panelBuildDevelopCard;
    public Duel_PanelSelectNewEraPlayerStart panelSelectNewEraPlayerStart;
    public Duel_PanelSeeOrBuildEraCards panelSeeOrBuildEraCards;
    public Duel_PanelGameOver panelGameOver;
    public Duel_PanelSeeOrBuildWonderCard panelSeeOrBuildWonderCard;
    public Duel_PanelGameActionHint panelGameActionHint;
    public Duel_PanelAdmitGameDefeat panelAdmitGameDefeat;
    public Duel_PanelBuildEraCard panelBuildEraCard;
    public Duel_PanelSpeaking panelSpeaking;

    public Duel_AnimPanelCalculate animPanelCalculate;
    public Duel_AnimPanelBuildWonderFinish animPanelBuildWonderFinish;

    public Transform transformSelf;
    public Transform transformOppo;
    public Transform transformWatch;
    public Transform transformBtnBack;
    public Transform transformDefeat;
    public Transform transformBtnAbandon;

    /// <summary>
    /// Wonder card numbers dealt for the draft, in table order; UpdateWonderCardsData sets a taken
    /// card's slot to -1 instead of removing it, so indexes keep matching the panel positions.
    /// </summary>
    private List<int> wonderList;
    private int selfID;
    /// <summary>
    /// ID of the player whose action is awaited; UpdateTableEraCardStatePanelShowOrClose compares
    /// it with selfID to decide whether table cards become clickable again.
    /// </summary>
    private int currentPlayerID;

    /// <summary>
    /// Set false when the app is paused and true once OnRecvGameDataSyn has rebuilt the scene,
    /// marking whether the displayed state matches the latest snapshot.
    /// </summary>
    public static bool gameScenceFine;

    public Duel_ResourceRoot resourceRoot;

    /// <summary>
    /// 玩家数据信息
    /// </summary>
    public Duel_PlayerInfo[] playerInfoArray = new Duel_PlayerInfo[2];

    /// <summary>
    /// 游戏桌面数据
    /// </summary>
    public Duel_TableGameData tableGameData = new Duel_TableGameData();

    /// <summary>
    /// 卡牌（时代卡）桌上的数据
    /// </summary>
    private List<Duel_TableEraCard> tableEraCardList = new List<Duel_TableEraCard>();

    /// <summary>
    /// Unity calls this before Start; the singleton is cached first, then players, table and voice
    /// icons are set up from NetManager's user data.
    /// </summary>
    private void Awake()
    {
        Instance();
        // Keeps the game updating while the window is unfocused, so network messages and
        // countdowns are still processed.
        Application.runInBackground = true;
        InitPlayerInfo();
        InitTableData();
        InitVoiceModule();
    }

    /// <summary>
    /// 获取单例
    /// </summary>
    /// <returns></returns>
    public static Duel_Game Instance()
    {
        // Looks the object up by name each call until found; returns null when no "Game" object
        // exists in the scene.
        if (instance == null && GameObject.Find("Game") != null)
        {
            instance = GameObject.Find("Game").GetComponent<Duel_Game>();
        }

        return instance;
    }

    public SpriteManager GetSpriteManager()
    {
        // Finds the manager by hierarchy path on every call rather than caching it.
        SpriteManager spriteManager = GameObject.Find("Game/SpriteManager").GetComponent<SpriteManager>();
        return spriteManager;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    private void Music()
    {
        Duel_AudioManager.Instance.PlayLongSound("Sound_GameStart");
    }

    /// <summary>
    /// Invoke looks up the method by its string name after one second, so renaming Music breaks the
    /// start sound without a compile error.
    /// </summary>
    public void Start()
    {
        Invoke("Music", 1.0f);
    }

    /// <summary>
    /// Resuming sends a recover request; the server's reply reaches OnRecvGameDataSyn, which
    /// rebuilds the whole table and sets gameScenceFine back to true.
    /// </summary>
    private void OnApplicationPause(bool isPause)
    {
        if (!isPause)
        {//返回
            NetSendMsgDuel netSendMsgDuel = new NetSendMsgDuel();
            netSendMsgDuel.Send_RequestRecover();
        }
        else
        {
            gameScenceFine = false;
        }
    }

    /// <summary>
    /// 初始化语音模块面板显示
    /// </summary>
    public void InitVoiceModule()
    {
        // Only mirrors the microphone and speaker on/off states onto the speaking panel; with no
        // user data the icons keep their scene defaults.
        var userData = NetManager.Instance().userData;
        if (userData != null)
        {
            if(GVoiceController.Instance().GetMicStatus())
            {
                panelSpeaking.SetMicImageOn(true);
            }
            else
            {
                panelSpeaking.SetMicImageOn(false);
            }
            if (GVoiceController.Instance().GetSpeakerStatus())
            {
                panelSpeaking.SetSpeakerImageOn(true);
            }
            else
            {
                panelSpeaking.SetSpeakerImageOn(false);
            }
        }
 
    }
    /// <summary>
    /// 初始化玩家信息
    /// </summary>
    public void InitPlayerInfo()
    {
        // Reads curRoomData and roomMemberDataList from userData without a null check on userData
        // itself, so user data must exist when the scene wakes.
        RoomData roomData = NetManager.Instance().userData.curRoomData;
        if(roomData != null)
        {
            // Replaces the static default turn time with the room's configured value for every
            // later countdown.
            ACTION_TIMEOUT = roomData.timeOut; 
        }
        selfID = NetManager.Instance().userData.userid;
        bool isPlayer = false;
        // The local user counts as a player only if their ID appears in the room member list;
        // otherwise they are treated as an observer.
        foreach(var roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            if(roomMemberData.userid == NetManager.Instance().userData.userid)
            {
                isPlayer = true;
            }
        }
        playerInfoArray[0] = new Duel_PlayerInfo();
        playerInfoArray[1] = new Duel_PlayerInfo();
        if(isPlayer)
        {
            // Single mode fills slot 0 from the local user's room entry and slot 1 with a fixed
            // robot entry whose playerId is 0, a fixed nickname and a fixed avatar URL.
            if (runMode == RunMode.Single)
            {
                foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
                {
                    if (roomMemberData.userid == NetManager.Instance().userData.userid)
                    {
                        playerInfoArray[0].playerId = roomMemberData.userid;
                        playerInfoArray[0].nickname = roomMemberData.nickName;
                        playerInfoArray[0].avatarurl = roomMemberData.iconUrl;
                        playerInfoArray[0].isVip = roomMemberData.isvip;                        
                        playerInfoArray[0].InitData();
                    }
                }
                playerInfoArray[1].playerId = 0;
                playerInfoArray[1].nickname = "机器人";
                playerInfoArray[1].avatarurl = "http://cdn.example/pifu/xiuren/nanpifu1_face.png";
                playerInfoArray[1].isVip = false;
                playerInfoArray[1].InitData();
            }
            else if (runMode == RunMode.Online || runMode == RunMode.Replay)
            {
                // Online and Replay put the local user in slot 0 and every other room member in
                // slot 1; with more than two members the last other member wins slot 1.
                foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
                {
                    if (roomMemberData.userid == NetManager.Instance().userData.userid)
                    {
                        playerInfoArray[0].playerId = roomMemberData.userid;
                        playerInfoArray[0].nickname = roomMemberData.nickName;
                        playerInfoArray[0].avatarurl = roomMemberData.iconUrl ;
                        playerInfoArray[0].isVip = roomMemberData.isvip;
                        playerInfoArray[0].InitData();
                    }
                    else
                    {
                        playerInfoArray[1].playerId = roomMemberData.userid;
                        playerInfoArray[1].nickname = roomMemberData.nickName;
                        playerInfoArray[1].avatarurl = roomMemberData.iconUrl;
                        playerInfoArray[1].isVip = roomMemberData.isvip;
                        playerInfoArray[1].InitData();
                    }
                }
            }
        }
        else
        {
            // An observer only gets both slots filled when the room holds exactly two members, in
            // list order; otherwise both entries keep their freshly constructed defaults.
            List<RoomMemberData> _roomMemberList = NetManager.Instance().userData.roomMemberDataList;
            if(_roomMemberList.Count == 2)
            {
                playerInfoArray[0].playerId = _roomMemberList[0].userid;
                playerInfoArray[0].nickname = _roomMemberList[0].nickName;
                playerInfoArray[0].avatarurl = _roomMemberList[0].iconUrl;
                playerInfoArray[0].isVip = _roomMemberList[0].isvip;
                playerInfoArray[0].InitData();
                playerInfoArray[1].playerId = _roomMemberList[1].userid;
                playerInfoArray[1].nickname = _roomMemberList[1].nickName;
                playerInfoArray[1].avatarurl = _roomMemberList[1].iconUrl;
                playerInfoArray[1].isVip = _roomMemberList[1].isvip;
                playerInfoArray[1].InitData();
            }
        }
        // The conflict track starts centred at 0; game start and restore set the real value later.
        tableGameData.conflictIndicator = 0;

        foreach (Duel_PlayerInfo playerInfo in playerInfoArray)
        {   
            // Panels are resolved by ID, so slot 0 lands on the self panel and slot 1 on the
            // opponent panel.
            GetPanelPlayerInfoById(playerInfo.playerId).InitPanelInfo();
            GetPanelPlayerInfoById(playerInfo.playerId).UpdateAvatarIcon(playerInfo.avatarurl);
            GetPanelPlayerInfoById(playerInfo.playerId).Refresh_ResPanel(playerInfo);
        }

        // Playing modes hide the back button and show the defeat control; observer, replay and
        // tutorial modes do the reverse; the abandon (discard pile) button is shown in all modes.
        switch (runMode)
        {
            case RunMode.Single:
            case RunMode.Online:
                transformBtnBack.gameObject.SetActive(false);
                transformDefeat.gameObject.SetActive(true);
                transformBtnAbandon.gameObject.SetActive(true);
                break;
            case RunMode.Watch:
            case RunMode.Replay:
            case RunMode.Tutorial:
            default:
                transformBtnBack.gameObject.SetActive(true);
                transformDefeat.gameObject.SetActive(false);
                transformBtnAbandon.gameObject.SetActive(true);
                break;
        }

        //Update online status
        this.OnRecvFlushRoomPlayers();
    }

    /// <summary>
    /// 初始化桌面时代牌
    /// </summary>
    public void InitTableData()
    {
        // Resets the era number and destroys every era card object this class tracks, leaving an
        // empty list ready for new cards.
        tableGameData.earAge = 0;
        if (tableEraCardList != null)
        {
            foreach (Duel_TableEraCard tableEraCard in tableEraCardList)
            {
                tableEraCard.CardDestroy();
            }
            tableEraCardList.Clear();
        }
    }

    /// <summary>
    /// 通过牌号获取桌面上的时代卡
    /// </summary>
    /// <param name="cardNo"></param>
    public Duel_TableEraCard GetTableEraCard(int cardNo)
    {
        // Linear search returning the first card whose data ID equals cardNo, skipping cards
        // without data; returns null when none match, so callers check before use.
        foreach (Duel_TableEraCard tableEraCard in tableEraCardList)
        {
            if (tableEraCard.eraCard != null && tableEraCard.eraCard.GetCardData() != null && cardNo == tableEraCard.eraCard.GetCardData().ID)
            {
                return tableEraCard;
            }
        }
        return null;
    }

    /// <summary>
    /// 通过卡牌编号获取卡牌
    /// </summary>
    /// <param name="cardid"></param>
    /// <returns></returns>
    public Duel_EraCard_Data GetCardInfo(int cardid)
    {
        Duel_EraCard_Data eraCardData = Duel_Create_EraCard.GetInstance().GetEraCardData(cardid);
        return eraCardData;
    }

    public int GetSelfID()
    {
        return selfID;
    }

    /// <summary>
    /// 获取对手的玩家信息
    /// </summary>
    /// <returns></returns>
    public Duel_PlayerInfo GetOppoPlayerInfo()
    {
        // Fixed to slot 1, which InitPlayerInfo fills with the other side for a player.
        return playerInfoArray[1];
    }

    /// <summary>
    /// 获取个人的玩家信息
    /// </summary>
    /// <returns></returns>
    public Duel_PlayerInfo GetSelfPlayerInfo()
    {
        return playerInfoArray[0];
    }

    public Duel_PlayerInfo[] GetPlayerInfos()
    {
        return playerInfoArray;
    }

    /// <summary>
    /// 获取游戏桌面的数据
    /// </summary>
    /// <returns></returns>
    public Duel_TableGameData GetTableGameData()
    {
        return tableGameData;
    }

    /// <summary>
    /// 通过玩家ID获取玩家的数据信息
    /// </summary>
    /// <param name="playerId"></param>
    /// <returns></returns>
    public Duel_PlayerInfo GetPlayerInfoById(int playerId)
    {
        // Returns null for an ID that belongs to neither slot; many callers dereference the result
        // directly, so they must pass one of the two player IDs.
        if (playerId == playerInfoArray[0].playerId)
        {
            return playerInfoArray[0];
        }
        else if (playerId == playerInfoArray[1].playerId)
        {
            return playerInfoArray[1];
        }
        return null;
    }

    /// <summary>
    /// 通过玩家ID获取对手的数据信息
    /// </summary>
    /// <param name="playerId"></param>
    /// <returns></returns>
    public Duel_PlayerInfo GetOppoPlayerInfoById(int playerId)
    {        
        // Any ID that does not match slot 0, including an unknown one, is treated as slot 1's
        // player and yields slot 0.
        if (playerId == playerInfoArray[0].playerId)
        {
            return playerInfoArray[1];
        }
        return playerInfoArray[0];
    }

    /// <summary>
    /// 根据玩家ID获取panel
    /// </summary>
    /// <param name="playerId"></param>
    /// <returns></returns>
    public Duel_PanelPlayerInfo GetPanelPlayerInfoById(int playerId)
    {
        // Same slot mapping as GetPlayerInfoById but returning the self or opponent panel; null
        // for an unknown ID.
        if (playerId == playerInfoArray[0].playerId)
        {
            return panelPlayerSelfInfo;
        }
        else if (playerId == playerInfoArray[1].playerId)
        {
            return panelPlayerOpponentInfo;
        }
        return null;
    }

    /// <summary>
    /// 根据玩家ID获取对手panel
    /// </summary>
    /// <param name="playerId"></param>
    /// <returns></returns>
    public Duel_PanelPlayerInfo GetOppoPanelPlayerInfoById(int playerId)
    {
        if (playerId == playerInfoArray[0].playerId)
        {
            return panelPlayerOpponentInfo;
        }
        else if (playerId == playerInfoArray[1].playerId)
        {
            return panelPlayerSelfInfo;
        }
        return null;
    }

    /// <summary>
    /// BuildCard后更新数据
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="cardNo"></param>
    public void BuildCardToUpdatePlayerInfo(int playerId, int cardNo)
    {
        // Applies a built era card's effects to the builder: gold, score, chain flag, resources
        // (priced against the opponent's resources), fixed and alternative resources, science and
        // the card list.
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        Duel_EraCard_Data eraCardData = Duel_Create_EraCard.GetInstance().GetEraCardData(cardNo);
        playerInfo.rGold += eraCardData.worth.gold;
        playerInfo.score += eraCardData.worth.score;
        playerInfo.AddChainFlag(eraCardData.worth.chainEraCardID);
        playerInfo.AddResources(eraCardData.worth.resources, GetOppoPlayerInfoById(playerId).resource);
        playerInfo.AddFixedResources(eraCardData.worth.oneResources);
        playerInfo.AddTempResources(eraCardData.worth.orResources);
        playerInfo.AddScience(eraCardData.worth.scienceID);
        // The card is recorded before rewards are computed, so a reward counting its own type
        // includes this card; e.g. eachWinGold 1 with two earlier cards of that type gives 3 gold.
        playerInfo.AddEarCardInfo(eraCardData.type, eraCardData.ID);
        Duel_EraCard_Data.SameTypeReward sameTypeReward = eraCardData.worth.reward;
        Duel_EraCard_Data.AdvancedSameTypeReward advancedSameTypeReward = eraCardData.worth.advReward;
        if (sameTypeReward != null)
        {
            // A type present in the builder's card dictionary is paid per card of that type; only
            // when it is absent and the type is 8 are the builder's built wonders counted instead,
            // e.g. 2 built wonders at 2 gold each give 4.
            if (playerInfo.earCards.ContainsKey(sameTypeReward.elementType))
            {
                playerInfo.rGold += sameTypeReward.eachWinGold * playerInfo.earCards[sameTypeReward.elementType].Count;
            }else if(sameTypeReward.elementType == 8)
            {
                int nums = 0;
                foreach(var wonder in playerInfo.wonders.Values)
                {
                    if (wonder.isBuilt)
                        nums++;
                }
                playerInfo.rGold += sameTypeReward.eachWinGold * nums;
            }
        }
        // Sums the listed types for both players and pays per card for whichever total is larger;
        // e.g. self 2, opponent 3, eachWinGold 1 gives 3 gold.
        if (advancedSameTypeReward != null)
        {
            int num1 = 0;
            int num2 = 0;
            foreach (int key in advancedSameTypeReward.elementTypes)
            {
                if (playerInfo.earCards.ContainsKey(key))
                {
                    num1 += playerInfo.earCards[key].Count;
                }
                if (GetOppoPlayerInfoById(playerId).earCards.ContainsKey(key))
                {
                    num2 += GetOppoPlayerInfoById(playerId).earCards[key].Count;
                }
            }
            if (num1 >= num2)
            {
                playerInfo.rGold += advancedSameTypeReward.eachWinGold * num1;
            }
            else
            {
                playerInfo.rGold += advancedSameTypeReward.eachWinGold * num2;
            }
        }
        // After military strength changes, the call below only clears punishment flags that the
        // current conflict indicator has reached; its returned amounts are not used here.
        playerInfo.forcePoint += eraCardData.worth.conflict;
        MilitaryGoldByWarFlag();
    }

    /// <summary>
    /// BuildWonder后更新数据
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="wonderCardNo"></param>
    public void BuildWonderToUpdatePlayerInfo(int playerId, int wonderCardNo)
    {
        // Non-positive wonder numbers and negative player IDs are ignored before any lookup.
        if (wonderCardNo <= 0 || playerId <0)
        {
            return;
        }
        Duel_WonderCard_Data wonderCardData = Duel_WonderCardHelper.GetInstance().GetWonderCardData(wonderCardNo);
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        playerInfo.rGold += wonderCardData.worth.gold;
        // The opponent's loss is clamped at zero, e.g. 2 gold minus a loss of 3 leaves 0, not -1.
        GetOppoPlayerInfoById(playerId).rGold -= wonderCardData.worth.oppoLoseGold;
        if (GetOppoPlayerInfoById(playerId).rGold < 0)
        {
            GetOppoPlayerInfoById(playerId).rGold = 0;
        }
        playerInfo.AddTempResources(wonderCardData.worth.orResources);
        playerInfo.score += wonderCardData.worth.score;
        playerInfo.forcePoint += wonderCardData.worth.conflict;
    }

    /// <summary>
    /// Only positive military values move the track; the animation and its finish callback run only
    /// when UpdateConflictIndicator returns a value different from the old one.
    /// </summary>
    private void UpdateWarFireFlag(int playerId, int conflictIndicator, bool isEraCard)
    {
        if (conflictIndicator > 0)
        {
            int oldWarFireFlag = tableGameData.conflictIndicator;
            int newWarFireFlag = tableGameData.UpdateConflictIndicator(playerId, conflictIndicator, isEraCard);
            if (oldWarFireFlag != newWarFireFlag)
            {
                panelLeftConflict.eventAnimFinish = new Duel_PanelLeftConflict.EventAnimFinish(OnWarFireAnimFinish);
                // MilitaryGoldByWarFlag runs after the indicator update, so it sees the new
                // position, and its gold amounts are handed to the animation.
                panelLeftConflict.PlayWarFireAnimation(oldWarFireFlag, newWarFireFlag, MilitaryGoldByWarFlag(), playerId);
            }
        }
    }
    /// <summary>
    /// 军事冲突带来的金币加成
    /// </summary>
    /// <returns></returns>
    private int[] MilitaryGoldByWarFlag()
    {
        // Index 0 holds the 2-gold penalty and index 1 the 5-gold penalty triggered by the current
        // indicator; a positive indicator checks slot 1's flags and a negative one checks slot
        // 0's.
        int[] militaryGolds = new int[2];
        // At 6 or beyond both thresholds apply; each flag is zeroed when taken so the same penalty
        // is reported once. E.g. indicator 7 with both flags intact returns [2, 5]; indicator 4
        // returns [2, 0].
        if (tableGameData.conflictIndicator >= 6)
        {
            if (playerInfoArray[1].militaryGoldPunishment[1] == 2)
            {
                playerInfoArray[1].militaryGoldPunishment[1] = 0;
                militaryGolds[0] = 2;
            }
            if (playerInfoArray[1].militaryGoldPunishment[2] == 5)
            {
                playerInfoArray[1].militaryGoldPunishment[2] = 0;
                militaryGolds[1] = 5;
            }
        }
        else if (tableGameData.conflictIndicator >= 3)
        {
            if (playerInfoArray[1].militaryGoldPunishment[1] == 2)
            {
                playerInfoArray[1].militaryGoldPunishment[1] = 0;
                militaryGolds[0] = 2;
            }
        }
        else if (tableGameData.conflictIndicator <= -3 && tableGameData.conflictIndicator > -6)
        {
            if (playerInfoArray[0].militaryGoldPunishment[1] == 2)
            {
                playerInfoArray[0].militaryGoldPunishment[1] = 0;
                militaryGolds[0] = 2;
            }
        }
        else if (tableGameData.conflictIndicator <= -6)
        {
            if (playerInfoArray[0].militaryGoldPunishment[1] == 2)
            {
                playerInfoArray[0].militaryGoldPunishment[1] = 0;
                militaryGolds[0] = 2;
            }
            if (playerInfoArray[0].militaryGoldPunishment[2] == 5)
            {
                playerInfoArray[0].militaryGoldPunishment[2] = 0;
                militaryGolds[1] = 5;
            }
        }
        return militaryGolds;
    }

    /// <summary>
    /// 战火动画完成
    /// </summary>
    public void OnWarFireAnimFinish()
    {
        // Lets the animation manager move on to the next queued game message.
        Duel_AnimationManager.Instance.FinishToContinueMessage();
    }

    /// <summary>
    /// 播放获得科技时动画
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="scienceID"></param>
    public void PlayGainNewScienceAnimation(int playerId, int scienceID)
    {
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(playerId);
        // The animation reads both the panel and the player data for the given science ID; its
        // finish callback resumes the message queue.
        Duel_AnimGainScience animGainScience = new Duel_AnimGainScience(this, scienceID, panelPlayerInfo, playerInfo);
        animGainScience.eventAnimFinish = new Duel_AnimGainScience.EventAnimFinish(OnGainNewScienceAnimFinish);
        animGainScience.Play();
    }

    public void OnGainNewScienceAnimFinish()
    {
        Duel_AnimationManager.Instance.FinishToContinueMessage();
    }

    /// <summary>
    /// 刷新桌面上点亮模式
    /// </summary>
    /// <param name="info"></param>
    public void RefreshTableEraCards(Duel_PlayerInfo info)
    {
        // Every table card recomputes its highlight against the given player's state; null entries
        // are skipped.
        for (int i = 0; i < tableEraCardList.Count; i++)
        {
            Duel_TableEraCard c = tableEraCardList[i];
            if (c != null)
            {
                c.UpdateHighLightIcon(info);
            }
        }
    }

    /// <summary>
    /// 设置桌子上的时代卡可点击的，即是否可以点击（选择状态）
    /// </summary>
    /// <param name="isClicked"></param>
    private void SetTableEraCardClickedEnable(bool isClicked)
    {
        for (int i = 0; i < tableEraCardList.Count; i++)
        {
            Duel_TableEraCard c = tableEraCardList[i];
            // Uses Unity's object truth test, so destroyed card objects are skipped as well as
            // null entries.
            if (c)
            {
                c.SetClickEnable(isClicked);
            }
        }
    }

    /// <summary>
    /// 控制Table的时代牌能否被选中和PanelSeeOrBuildEraCards的打开和关闭的状态一样
    /// </summary>
    /// <param name="isShow"></param>
    public void UpdateTableEraCardStatePanelShowOrClose(bool isShow)
    {
        // While the see-or-build panel is open no table card is clickable; on close, cards become
        // clickable only if the local user is the current player.
        if (isShow)
        {
            SetTableEraCardClickedEnable(false);
        }
        else
        {
            SetTableEraCardClickedEnable(currentPlayerID == selfID);
        }
    }

    /// <summary>
    /// 设置桌上时代卡能不能被建造奇观
    /// </summary>
    /// <param name="isBuildWonder"></param>
    public void SetBuildWonder(bool isBuildWonder)
    {
        for (int i = 0; i < tableEraCardList.Count; i++)
        {
            Duel_TableEraCard c = tableEraCardList[i];
            if (c)
            {
                c.SetBuildWonder(isBuildWonder);
            }
        }
        // Finds the canvas and its foundation background by name on each call; both must exist in
        // the scene.
        Transform canvasTransform = GameObject.Find("Canvas").transform;
        // Entering wonder-foundation mode shows the prompt, makes all cards clickable and shows
        // the background; leaving it only hides the background and leaves clickability to the
        // caller.
        if (isBuildWonder)
        {
            panelGameActionHint.Show("请选择一张卡牌作为奇观的基石！");
            SetTableEraCardClickedEnable(isBuildWonder);
            canvasTransform.Find("BgBuildFoundationAction").gameObject.SetActive(true);
        }
        else
        {
            canvasTransform.Find("BgBuildFoundationAction").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 翻转桌上的时代卡
    /// </summary>
    public void AnimationTurnEraCards()
    {
        // Flips to face-up only cards that have become selectable while still face-down, typically
        // after a covering card was taken.
        foreach (Duel_TableEraCard tableEraCard in tableEraCardList)
        {
            if (tableEraCard != null) {
                if (tableEraCard.EnableSelected())
                {
                    if (!tableEraCard.IsDisplayFront())
                    {
                        Duel_AnimTurnEraCard animTurnEraCard = new Duel_AnimTurnEraCard(this, tableEraCard);
                        animTurnEraCard.Play();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 初始化游戏数据
    /// </summary>
    /// <param name="wonders"></param>
    /// <param name="develops"></param>
    public void InitGameData(int[] wonders, int[] develops)
    {
        // A null wonders array keeps the previous wonderList, while develops is always passed on
        // to the right panel.
        if (wonders != null)
        {
            wonderList = new List<int>(wonders);
        }
        panelRightDevelop.InitCardInfo(develops);
    }

    /// <summary>
    /// 回调：初始化游戏数据
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="wonders"></param>
    /// <param name="develops"></param>
    /// <param name="turn"></param>
    public void OnRecvInitGameData(int playerId, int[] wonders, int[] develops, int turn)
    {
        // Rejects the whole message unless there are 1 to 8 wonders and 1 to 5 development cards,
        // so nothing on screen changes for bad data.
        if (wonders == null || wonders.Length == 0 || wonders.Length > 8)
        {
            return;
        }
        if (develops == null || develops.Length == 0 || develops.Length > 5)
        {
            return;
        }

        InitGameData(wonders, develops);
        SetSelectedWondersCardStart(playerId, turn);
        // Panel mode 0 is the one used during the wonder draft; game start switches both panels to
        // mode 1.
        panelPlayerSelfInfo.ShowPanelInfo(0);
        panelPlayerOpponentInfo.ShowPanelInfo(0);
    }

    /// <summary>
    /// 回调：玩家自选奇观结束
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="turn"></param>
    /// <param name="confirmId"></param>
    /// <param name="wonderNos"></param>
    public void OnRecvSelectWonderCardComplete(int playerId, int turn, int confirmId, int[] wonderNos)
    {        
        // The timer stops at once; the pick is applied after PlayAnim's optional delay.
        StopCountDownTime();

        StartCoroutine(PlayAnim(playerId, turn, confirmId, wonderNos));
    }

    IEnumerator PlayAnim(int playerId, int turn, int confirmId, int[] wondersCard)
    {
        // Turns 3 and -1 wait 0.8 seconds before the selection panel finishes the pick.
        if (turn == 3 || turn == -1)
        {
            yield return new WaitForSeconds(0.8f);
        }
        panelSelectWonderCard.SelectedWondersFinshed(playerId, turn, confirmId, wondersCard);
    }

    /// <summary>
    /// confirmId is the player who picked, so the cards go to their data and panel; playerId and
    /// turn describe the next pick.
    /// </summary>
    public void PlayAnimSelectedWondersFishedUpdateInfo(int playerId, int turn, int confirmId, int[] wonderNos)
    {
        Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(confirmId);
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(confirmId);
        playerInfo.AddWonderCardsInfo(wonderNos);
        panelPlayerInfo.AddWondersCard(wonderNos);
        // Marks the picked cards as -1 in wonderList before the next selection round reads the
        // list.
        UpdateWonderCardsData(wonderList, wonderNos);

        // Tutorial mode stops after recording the pick and does not start the next round.
        if (runMode == RunMode.Tutorial) {
            return;
        }
        
        if (turn == -1)
        {//选择完成
            panelSelectWonderCard.Dismiss();
        }
        else
        {
            SetSelectedWondersCardStart(playerId, turn);
            if (selfID == playerId)
            {
                // On turns 2 and 5 the local player's choice is made automatically from the
                // remaining cards of that group of four, and the panel is locked against further
                // clicks.
                if (turn == 2)
                {
                    Selected_EndWonderCard(0, turn);
                    panelSelectWonderCard.SetSelectedEnable(false);//选择完成，直接设置 ButtonType为此玩家不能再操作该按钮
                }
                else if (turn == 5)
                {
                    Selected_EndWonderCard(4, turn);
                    panelSelectWonderCard.SetSelectedEnable(false);
                }
            }
        }
    }

    /// <summary>
    /// 当轮到回合结束的时候，选中剩下的第一张奇观牌
    /// </summary>
    /// <param name="startIndex"></param>
    /// <param name="turn"></param>
    private void Selected_EndWonderCard(int startIndex, int turn)
    {
        // GetRange needs at least startIndex + 4 entries in wonderList; only the first card not
        // yet taken is sent, and nothing is sent if all four slots are -1.
        foreach (int wonderNo in wonderList.GetRange(startIndex, 4))
        {
            if (wonderNo != -1)
            {
                NetManager.Instance().netSendMsg.duel.Send_SelectWonderCardComplete(new int[] { wonderNo }, turn);
                break;
            }
        }
    }

    /// <summary>
    /// 获取桌面上卡的位置
    /// </summary>
    /// <param name="cardNo"></param>
    /// <returns></returns>
    public int GetWonderCardPositionIndex(int cardNo)
    {
        // Keeps the last matching index; cards in the second group of four map back to 0-3, e.g.
        // index 5 returns 1 and index 2 returns 2, while a missing card returns -1.
        int index = -1;
        if (wonderList != null && wonderList.Count > 0)
        {
            for (int i = 0; i < wonderList.Count; i++)
            {
                if (cardNo == wonderList[i])
                {
                    index = i;
                }
            }
        }
        index = index > 3 ? index - 4 : index;

        return index;
    }

    /// <summary>
    /// 获取当前桌面上的年代卡
    /// </summary>
    /// <returns></returns>
    public List<Duel_TableEraCard> GetTableEraCardList()
    {
        return tableEraCardList;
    }


    /// <summary>
    /// Turn -1 ends the draft; any other turn sets the acting player, restarts their countdown and
    /// redraws the remaining wonders for that turn.
    /// </summary>
    private void SetSelectedWondersCardStart(int playerId, int turn)
    {
        if (turn == -1)
        {//选择完成
            panelSelectWonderCard.Dismiss();
        }
        else
        {
            currentPlayerID = playerId;
            UpdateCountDownTime(playerId);
            panelSelectWonderCard.InitWonderCardsData(wonderList, turn);
            if (selfID == playerId)
            {
                panelSelectWonderCard.SetSelectedEnable(true);
                CommonFunc.ShowMessage("请开始选择奇观卡", 0, null);
            }
            else
            {
                panelSelectWonderCard.SetSelectedEnable(false);
                panelSelectWonderCard.UpdateTitleHint(GetPlayerInfoById(playerId).nickname + " 正在选择奇观卡！");
            }
        }
    }

    /// <summary>
    /// 更新奇观卡的数据
    /// </summary>
    /// <param name="wonders"></param>
    /// <param name="selectedCard"></param>
    private void UpdateWonderCardsData(List<int> wonders, int[] selectedCard)
    {
        // Each picked card clears only the first matching slot; e.g. [11, 12, 13, 14] with
        // selection [12] becomes [11, -1, 13, 14]. Unknown cards leave the list unchanged.
        if (selectedCard != null && selectedCard.Length > 0)
        {
            foreach (int card in selectedCard)
            {
                for (int i = 0; i < wonders.Count; i++)
                {
                    if (card == wonders[i])
                    {
                        wonders[i] = -1;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 回调：游戏开始
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="eraAge"></param>
    /// <param name="conflictIndicator"></param>
    /// <param name="eraData"></param>
    public void OnRecvGameStart(int playerId, int eraAge, int conflictIndicator, int[] eraData)
    {
        // An empty era layout is ignored before any existing cards are touched.
        if (eraData == null || eraData.Length <= 0)
        {
            return;
        }

        List<Duel_TableEraCard> createEraCards;

        // Old cards are destroyed and the list emptied before anything is created, so for any age
        // other than 1 the method returns with an empty table.
        foreach (Duel_TableEraCard card in tableEraCardList)
        {
            card.CardDestroy();
        }
        tableEraCardList.Clear();

        if (eraAge == 1)
        {
            createEraCards = Duel_Create_EraCard.GetInstance().CreateEraCard_1(eraData);
            tableEraCardList.AddRange(createEraCards);
        }
        else
        {
            return;
        }

        // The server's indicator replaces the local value and the panel is redrawn to match before
        // placement starts.
        tableGameData.conflictIndicator = conflictIndicator;
        panelLeftConflict.RefreshPanel(conflictIndicator);
        panelPlayerSelfInfo.ShowPanelInfo(1);
        panelPlayerOpponentInfo.ShowPanelInfo(1);

        // After all cards are placed, the finish callback hands the turn to playerId for card
        // selection.
        Duel_AnimPlaceEraCards animPlace = new Duel_AnimPlaceEraCards(this, createEraCards, playerId);
        animPlace.eventAnimFinish = new Duel_AnimPlaceEraCards.EventAnimFinish(OnPlaceEraCardsFinishToSelectCard);
        animPlace.Play();
    }

    /// <summary>
    /// 放置时代卡完成
    /// </summary>
    public void OnPlaceEraCardsFinishToSelectCard(int playerId)
    {
        StartSelectedEraCard(playerId);
    }
    public void OnPlaceEraCardsFinishToSelectPlayer(int playerId)
    {
        SetNewEraPlayerStart(playerId);
    }

    /// <summary>
    /// 当建造时代卡完成
    /// </summary>
    public void OnBuildEraCardsFinish(int eraCardId, int playerId)
    {
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        Duel_EraCard_Data eraCardData = Duel_Create_EraCard.GetInstance().GetEraCardData(eraCardId);
        // Only one follow-up is chosen: a military card moves the track, a science card plays the
        // gain animation only for its first copy, otherwise the queue resumes directly.
        if (eraCardData.worth.conflict > 0)
        {
            UpdateWarFireFlag(playerId, eraCardData.worth.conflict, true);
        }
        else if (eraCardData.worth.scienceID > 0)
        {
            // With a science count of 1 the animation runs and resumes the queue itself; with 2
            // the queue resumes immediately; any other count starts nothing here.
            if(playerInfo.ownScience[eraCardData.worth.scienceID] == 1)
            {
                PlayGainNewScienceAnimation(playerId, eraCardData.worth.scienceID);
            }
            else if (playerInfo.ownScience[eraCardData.worth.scienceID] == 2)
            {
                Duel_AnimationManager.Instance.FinishToContinueMessage();
            }
        }
        else
        { 
            Duel_AnimationManager.Instance.FinishToContinueMessage();
        }

        GetPanelPlayerInfoById(playerId).AddEraCard(eraCardId);
        // Passes false so the coroutine does not resume the queue, because the branch above
        // already did or started an animation that will.
        StartCoroutine(PlayGoldAndScoreAnim(eraCardId, playerId, false));

        Refresh_ResPanel();
    }

    /// <summary>
    /// 当建造奇观完成
    /// </summary>
    /// <param name="wonderCard"></param>
    /// <param name="playerId"></param>
    /// <param name="eraCard"></param>
    public void OnBuildWonderCardsFinish(int wonderCard, int playerId, int eraCard)
    {
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(playerId);
        // A wonder with military value moves the track and resumes through that animation's
        // callback; otherwise the queue resumes now.
        Duel_WonderCard_Data wonderCardInfo = Duel_WonderCardHelper.GetInstance().GetWonderCardData(wonderCard);
        if (wonderCardInfo.worth.conflict > 0)
        {
            UpdateWarFireFlag(playerId, wonderCardInfo.worth.conflict, false);
        }
        else
        {
            Duel_AnimationManager.Instance.FinishToContinueMessage();
        }
        // The panel is only told about the finished wonder if the builder's data already holds
        // that wonder number.
        if (playerInfo.wonders.ContainsKey(wonderCard))
        {
            panelPlayerInfo.BuildWonderFinished(playerInfo.wonders[wonderCard]);
        }
        StartCoroutine(PlayGoldAndScoreAnim(wonderCard, playerId, false));

        Refresh_ResPanel();
    }

    /// <summary>
    /// 选择回合开始
    /// </summary>
    /// <param name="playerId"></param>
    public void StartSelectedEraCard(int playerId)
    {
        // Sets the acting player and starts only their countdown; highlights are computed for the
        // player at this screen, which is the opponent of playerId when it is not the local user.
        currentPlayerID = playerId;
        UpdateCountDownTime(playerId);
        if (selfID == playerId)
        {
            RefreshTableEraCards(GetPlayerInfoById(playerId));
            SetTableEraCardClickedEnable(true);
            SetBuildWonder(false);
            CommonFunc.ShowMessage("请开始选择卡牌", 0, null);
            panelSeeOrBuildWonderCard.SetIsBuildEnable(true);
            panelGameActionHint.Dismiss();
        }
        else
        {
            RefreshTableEraCards(GetOppoPlayerInfoById(playerId));
            SetTableEraCardClickedEnable(false);
            SetBuildWonder(false);
            panelGameActionHint.Show(GetPlayerInfoById(playerId).nickname + " 正在选择卡牌！");
            panelSeeOrBuildWonderCard.SetIsBuildEnable(false);
        }        
    }

    /// <summary>
    /// 回调：进入新的时代
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="eraAge"></param>
    /// <param name="startType"></param>
    /// <param name="eraData"></param>
    public void OnRecvNewEraGameStart(int playerId, int eraAge, int startType, int[] eraData)
    {
        if (eraData == null || eraData.Length <= 0)
        {
            return;
        }

        List<Duel_TableEraCard> createEraCards;

        // Only ages 2 and 3 are accepted, each with its own layout and transition sound; any other
        // age returns before cards are added.
        switch (eraAge)
        {
            case 2:
                createEraCards = Duel_Create_EraCard.GetInstance().CreateEraCard_2(eraData);
                Duel_AudioManager.Instance.PlayLongSound("Sound_Age1To2");
                break;
            case 3:
                createEraCards = Duel_Create_EraCard.GetInstance().CreateEraCard_3(eraData);
                Duel_AudioManager.Instance.PlayLongSound("Sound_Age2To3");
                break;
            default:
                return;
        }
        // New cards are appended without clearing the list, so earlier cards stay tracked until
        // InitTableData or a game start destroys them.
        tableEraCardList.AddRange(createEraCards);
        SetTableEraCardClickedEnable(false);

        panelPlayerSelfInfo.ShowPanelInfo(1);
        panelPlayerOpponentInfo.ShowPanelInfo(1);

        Duel_AnimPlaceEraCards animPlace = new Duel_AnimPlaceEraCards(this, createEraCards, playerId);
        // startType 0 goes straight to card selection for playerId; 1 first asks that player to
        // choose who starts the new age; other values set no finish callback.
        if (startType == 0)
        {
            animPlace.eventAnimFinish = new Duel_AnimPlaceEraCards.EventAnimFinish(OnPlaceEraCardsFinishToSelectCard);
        }
        else if (startType == 1)
        {
            animPlace.eventAnimFinish = new Duel_AnimPlaceEraCards.EventAnimFinish(OnPlaceEraCardsFinishToSelectPlayer);
        }
        animPlace.Play();
    }

    /// <summary>
    /// 设置先手玩家开始
    /// </summary>
    /// <param name="playerId"></param>
    private void SetNewEraPlayerStart(int playerId)
    {
        // Negative IDs are ignored so no prompt or countdown starts.
        if (playerId < 0)
        {
            return;
        }

        if (selfID == playerId)
        {
            panelSelectNewEraPlayerStart.Show();
            CommonFunc.ShowMessage("请选择先手玩家！", 0, null);
            panelGameActionHint.Dismiss();
        }
        else
        {
            panelGameActionHint.Show(GetPlayerInfoById(playerId).nickname + " 正在选择先手玩家！");
        }
        UpdateCountDownTime(playerId);
    }

    /// <summary>
    /// 回调：玩家已经选择了成就卡
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="cardNo"></param>
    public void OnRecvSelectedDevelopCardComplete(int playerId, int cardNo)
    {
        // The countdown stops before the card check, so even an ignored card number ends the
        // timer.
        StopCountDownTime();

        if (cardNo <= 0)
        {
            return;
        }

        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        playerInfo.AddDevelopCard(cardNo);
        Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(playerId);
        panelPlayerInfo.Refresh_ResPanel(playerInfo);
        panelRightDevelop.BuildFinished(cardNo);
        panelBuildDevelopCard.Dismiss();
        Duel_AudioManager.Instance.PlayGameSound("Sound_GetDevelop");

        // Card number 404 also plays the science gain animation with science ID 0;
        // OnRecvGameDataSyn adds science 0 for the same card on restore.
        if (cardNo == 404)
        {
            PlayGainNewScienceAnimation(playerId, 0);
        }

        SetTableEraCardClickedEnable(false);
        panelGameActionHint.Dismiss();
    }

    /// <summary>
    /// 回调：先手玩家选择完成
    /// </summary>
    /// <param name="playerId"></param>
    public void OnRecvNewEraPlayerStartAction(int playerId)
    {
        panelSelectNewEraPlayerStart.Dismiss();
        StartSelectedEraCard(playerId);
    }

    /// <summary>
    /// 回调：选择回合的弃牌建造完成
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="eraCard"></param>
    public void OnRecvBuildAbandonCardComplete(int playerId, int eraCard)
    {
        // Building from the discard pile: the choice panel closes and both players' gold and score
        // are snapshotted before the build animation plays.
        StopCountDownTime();
        panelSeeOrBuildEraCards.Dismiss();
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        Duel_PlayerInfo oppoPlayerInfo = GetOppoPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerOpponentInfo = GetPanelPlayerInfoById(oppoPlayerInfo.playerId);
        panelPlayerInfo.SaveOldGoldAndScore(playerInfo);
        panelPlayerOpponentInfo.SaveOldGoldAndScore(oppoPlayerInfo);
        if (GetTableEraCard(eraCard) != null)
        {
            // BuildBy receives true here, whereas a normal build from the table in
            // OnRecvSelectedCardComplete passes false.
            GetTableEraCard(eraCard).BuildBy(playerId, true);
            Duel_AudioManager.Instance.PlayGameSound("Sound_CardBuy");
            Duel_AnimBuildEraCard animBuildEraCard = new Duel_AnimBuildEraCard(this, GetTableEraCard(eraCard), GetPanelPlayerInfoById(playerId), playerId);
            animBuildEraCard.eventAnimFinish = new Duel_AnimBuildEraCard.EventAnimFinish(OnBuildEraCardsFinish);
            animBuildEraCard.Play();
        }
        SetTableEraCardClickedEnable(false);
        panelGameActionHint.Dismiss();
        AnimationTurnEraCards();
        // The built card is taken back out of the discard list.
        AddOrRemoveInAbandonCards(eraCard, false);
    }

    public void OnRecvAbandonOppoHandCardComplete(int playerId, int oppoPlayerId, int cardNo, int cardType)
    {
        panelSeeOrBuildEraCards.Dismiss();
        StopCountDownTime();
        // A card number of -1 means nothing was destroyed, so only the message queue is resumed.
        if (cardNo == -1)
        {
            Duel_AnimationManager.Instance.FinishToContinueMessage();
            return;
        }

        Vector3 targetPosition;
        // The destroy animation flies towards the avatar of the player who loses the card.
        if (oppoPlayerId == GetSelfPlayerInfo().playerId)
        {
            targetPosition = transformSelf.position;
        }
        else
        {
            targetPosition = transformOppo.position;
        }
        Duel_AnimDestroyCard.Instance().PlayDestroyCardAnim(cardNo, targetPosition);
        // Removes the first matching number from the loser's list of that type; the break right
        // after Remove avoids continuing a foreach over a list that was just changed.
        foreach (int earCardNo in GetOppoPlayerInfoById(playerId).earCards[cardType])
        {
            if (earCardNo == cardNo)
            {
                GetOppoPlayerInfoById(playerId).earCards[cardType].Remove(cardNo);
                break;
            }
        }
        // The loser's resources are reduced using the card's own resources, with both players'
        // resource sets passed in.
        GetOppoPlayerInfoById(playerId).RemoveResources(
            Duel_Create_EraCard.GetInstance().GetEraCardData(cardNo).worth.resources,
            GetOppoPlayerInfoById(playerId).resource,
            GetPlayerInfoById(playerId).resource);
        GetPanelPlayerInfoById(oppoPlayerId).AbandonEraCard(cardNo, cardType);//控制PanelPlayer的资源点亮
        Refresh_ResPanel();
        // The destroyed card joins the discard list so it can later be built from there.
        AddOrRemoveInAbandonCards(cardNo, true);
        Duel_AudioManager.Instance.PlayGameSound("Sound_DestroyOppoCard");
    }
    /// <summary>
    /// 回调：选择建造完成
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="eraCard"></param>
    public void OnRecvSelectedCardComplete(int playerId, int eraCard, int wonderCard, int actionType)
    {
        StopCountDownTime();
        panelBuildEraCard.Dismiss();
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        Duel_PlayerInfo oppoPlayerInfo = GetOppoPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerOpponentInfo = GetPanelPlayerInfoById(oppoPlayerInfo.playerId);
        panelPlayerInfo.SaveOldGoldAndScore(playerInfo);
        panelPlayerOpponentInfo.SaveOldGoldAndScore(oppoPlayerInfo);
        // actionType 0 builds the card, 1 discards it for gold, 2 uses it as a wonder foundation;
        // other values only run the common cleanup below.
        switch (actionType)
        {
            case 0://建造卡牌
                if (GetTableEraCard(eraCard) != null)
                {
                    GetTableEraCard(eraCard).BuildBy(playerId, false);
                    Duel_AudioManager.Instance.PlayGameSound("Sound_CardBuy");
                    Duel_AnimBuildEraCard animBuildEraCard = new Duel_AnimBuildEraCard(this, GetTableEraCard(eraCard), GetPanelPlayerInfoById(playerId), playerId);
                    animBuildEraCard.eventAnimFinish = new Duel_AnimBuildEraCard.EventAnimFinish(OnBuildEraCardsFinish);
                    animBuildEraCard.Play();
                }
                break;
            case 1://弃牌获取资源
                if (GetTableEraCard(eraCard) != null)
                {
                    GetTableEraCard(eraCard).AbandonBy(playerId);
                    Duel_AudioManager.Instance.PlayGameSound("Sound_CardSell");
                    // Discarding has no other animation to resume the queue, so true makes the
                    // coroutine call FinishToContinueMessage once the gold animation has waited.
                    StartCoroutine(PlayGoldAndScoreAnim(eraCard, playerId, true));
                    Refresh_ResPanel();
                    AddOrRemoveInAbandonCards(eraCard, true);
                }
                break;
            case 2://建造奇观
                SetBuildWonder(false);
                Duel_AudioManager.Instance.PlayGameSound("Sound_BuildWonderSuccess");
                // The wonder is recorded as built on the chosen era card, and that card is covered
                // rather than moved to a player panel.
                Duel_WonderCardHelper.GetInstance().BuildBy(playerId, eraCard, wonderCard);
                if (GetTableEraCard(eraCard) != null)
                {
                    GetTableEraCard(eraCard).CoverBy(playerId);
                }
                animPanelBuildWonderFinish.eventAnimFinish = new Duel_AnimPanelBuildWonderFinish.EventAnimFinish(OnBuildWonderCardsFinish);
                animPanelBuildWonderFinish.Play(wonderCard, playerId, eraCard);
                break;
        }
        SetTableEraCardClickedEnable(false);
        panelGameActionHint.Dismiss();
        // Each action ends with clicks disabled and newly exposed face-down cards flipped face up.
        AnimationTurnEraCards();
    }



    /// <summary>
    /// 播放得分和金币动画
    /// </summary>
    /// <param name="cardNo"></param>
    /// <param name="playerId"></param>
    /// <returns></returns>
    private IEnumerator PlayGoldAndScoreAnim(int cardNo, int playerId, bool isFinish)
    {
        // Plays gold and score changes on both panels, since an action can change the opponent's
        // gold too, then waits 1.5 seconds before optionally resuming the queue.
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        Duel_PlayerInfo playerInfo_oppo = GetOppoPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerInfo_oppo = GetPanelPlayerInfoById(playerInfo_oppo.playerId);
        panelPlayerInfo.PlayGoldAndScoreAnim(playerInfo);
        panelPlayerInfo_oppo.PlayGoldAndScoreAnim(playerInfo_oppo);
        yield return new WaitForSeconds(1.5f);
        if (isFinish)
        {
            Duel_AnimationManager.Instance.FinishToContinueMessage();
        }
    }

    /// <summary>
    /// 刷新资源面板
    /// </summary>
    private void Refresh_ResPanel()
    {
        panelPlayerSelfInfo.Refresh_ResPanel(GetSelfPlayerInfo());
        panelPlayerOpponentInfo.Refresh_ResPanel(GetOppoPlayerInfo());
    }

    /// <summary>
    /// 回调：轮到某个玩家操作
    /// </summary>
    /// <param name="playerId"></param>
    public void OnRecvGameTurnPlayer(int playerId)
    {
        panelSelectNewEraPlayerStart.Dismiss();
        StartSelectedEraCard(playerId);//轮到开始选择回合，把这个方法放到这里调用这是为了强行弹出重连导致界面没有显示

    }

    /// <summary>
    /// 回调：开始选择成就卡
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="develop"></param>
    /// <param name="from"></param>
    public void OnRecvSelectedDevelopCardStart(int playerId, int[] develop, int from)
    {
        // The acting player and countdown are set for every client; only the local acting player
        // sees the choice after a delay.
        currentPlayerID = playerId;
        UpdateCountDownTime(playerId);
        if (playerId == selfID)
        {
            panelGameActionHint.Dismiss();
            StartCoroutine(SelectedDevelopCardStart(develop, from));
        }
        else
        {
            panelGameActionHint.Show(GetPlayerInfoById(playerId).nickname + " 正在选择成就卡！");
        }
    }

    IEnumerator SelectedDevelopCardStart(int[] develop, int from)
    {
        // Outside the tutorial the choice appears 2.5 seconds later, after other animations on
        // screen have had time to finish.
        if (runMode != RunMode.Tutorial)
        {
            yield return new WaitForSeconds(2.5f);
        }
        // from 1 shows five cards as they are; any other source shows three cards in the middle of
        // five slots padded with -1, e.g. [a, b, c] becomes [-1, a, b, c, -1].
        if (from == 1)
        {
            if (develop.Length != 5)
            {
                yield return null;
            }
            panelBuildDevelopCard.ShowDevelopCard(develop, false);
        }
        else
        {
            animPanelBuildWonderFinish.Dismiss();
            if (develop.Length != 3)
            {
                yield return null;
            }
            // Reads develop[0] to develop[2], so the array must hold at least three entries.
            int[] tempDevelop = new int[5];
            for (int i = 0; i < tempDevelop.Length; i++)
            {
                if (i == 0)
                {
                    tempDevelop[i] = -1;
                }
                else if (i == tempDevelop.Length - 1)
                {
                    tempDevelop[i] = -1;
                }
                else
                {
                    tempDevelop[i] = develop[i - 1];
                }
            }
            panelBuildDevelopCard.ShowDevelopCard(tempDevelop, true);
        }
    }

    /// <summary>
    /// 回调：开始选择弃牌建造
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="abandonEra"></param>
    public void OnRecvBuildAbandonCardStart(int playerId, int[] abandonEra)
    {
        StartCoroutine(BuildAbandonCardStart(playerId, abandonEra));
    }

    /// <summary>
    /// Waits one second before starting the countdown for playerId.
    /// </summary>
    IEnumerator BuildAbandonCardStart(int playerId, int[] abandonEra)
    {
        yield return new WaitForSeconds(1.0f);
        UpdateCountDownTime(playerId);
        animPanelBuildWonderFinish.Dismiss();
        // With an empty discard pile the acting local player answers -1 at once to skip; other
        // clients only wait for the result.
        if (abandonEra == null || abandonEra.Length <= 0)
        {
            if (playerId == selfID)
            {
                NetManager.Instance().netSendMsg.duel.Send_BuildAbandonCard(-1);
            }
        }
        else
        {
            currentPlayerID = playerId;
            if (playerId == selfID)
            {
                panelGameActionHint.Dismiss();
                panelSeeOrBuildEraCards.Show(abandonEra, Duel_PanelSeeOrBuildEraCards.SeeOrBuildType.BuildEraCard);
            }
            else
            {
                panelGameActionHint.Show(GetPlayerInfoById(playerId).nickname + "正在建造弃牌里面的卡牌！");
            }
        }
    }

    /// <summary>
    /// 回调：开始选择摧毁对手卡牌
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="oppoPlayerId"></param>
    /// <param name="eraCards"></param>
    /// <param name="abandonType"></param>
    public void OnRecvAbandonOppoHandCardStart(int playerId, int oppoPlayerId, int[] eraCards, int abandonType)
    {
        StartCoroutine(AbandonOppoHandCardStart(playerId, oppoPlayerId, eraCards, abandonType));
    }

    /// <summary>
    /// Waits one second before starting the countdown for playerId.
    /// </summary>
    IEnumerator AbandonOppoHandCardStart(int playerId, int oppoPlayerId, int[] eraCards, int abandonType)
    {
        yield return new WaitForSeconds(1.0f);
        UpdateCountDownTime(playerId);
        animPanelBuildWonderFinish.Dismiss();
        // With no destroyable cards the acting local player sends -1 for that opponent and type;
        // the reply arrives as OnRecvAbandonOppoHandCardComplete with card -1.
        if (eraCards == null || eraCards.Length <= 0)
        {
            if (playerId == selfID)
            {
                NetManager.Instance().netSendMsg.duel.Send_AbandonOppoHandCard(oppoPlayerId, -1, abandonType);
            }
        }
        else
        {
            currentPlayerID = playerId;
            if (playerId == selfID)
            {                
                panelGameActionHint.Dismiss();
                animPanelBuildWonderFinish.Dismiss();
                panelSeeOrBuildEraCards.Show(eraCards, Duel_PanelSeeOrBuildEraCards.SeeOrBuildType.AbandonOppoCard);
                // The panel must know whose card type is being destroyed before the player
                // confirms.
                panelSeeOrBuildEraCards.SetAbandonCardType(oppoPlayerId, abandonType);                
            }
            else
            {
                panelGameActionHint.Show(GetPlayerInfoById(playerId).nickname + " 正在选择摧毁对手的卡牌！！！");
            }
        }
    }

    /// <summary>
    /// 游戏结束
    /// </summary>
    /// <param name="gameOverData"></param>
    public void OnRecvGameOver(Duel_GameOverData gameOverData)
    {        
        StopCountDownTime();
        // Win types 2, 3 and 4 score immediately and show the result panel; any other type plays
        // the calculation animation first and shows the panel from its finish callback.
        if (gameOverData.winType == 2 || gameOverData.winType == 3 || gameOverData.winType == 4)
        {
            panelGameOver.CalculateScore();
            Refresh_ResPanel();
            panelGameOver.Show(gameOverData);
        }
        else
        {
            animPanelCalculate.eventAnimFinish = new Duel_AnimPanelCalculate.EventAnimFinish(OnAnimCalulateFinish);
            animPanelCalculate.Play(gameOverData);
        }
    }

    public void OnAnimCalulateFinish(Duel_GameOverData gameOverData)
    {
        panelGameOver.Show(gameOverData);
    }

    /// <summary>
    /// 回调：游戏重连
    /// </summary>
    /// <param name="gameRestoreData"></param>
    public void OnRecvGameDataSyn(Duel_GameRestoreData gameRestoreData)
    {
        // Snapshots addressed to another user ID are ignored.
        if (gameRestoreData == null || gameRestoreData.playerId != NetManager.Instance().userData.userid)
        {
            return;
        }       

        // The scene is cleared and both players rebuilt from room data before any snapshot values
        // are applied, so restored values overwrite fresh defaults.
        ResetGameTable();
        InitPlayerInfo();
        InitTableData();
        
        int currentPlayerId = gameRestoreData.currentPlayerId;
        int resumeType = gameRestoreData.resumeType;
        Duel_GameRestoreData.Duel_RestoreAction restoreAction = gameRestoreData.data.action;
        List<Duel_GameRestoreData.Duel_RestorePlayerInfo> restorePlayerInfos = gameRestoreData.data.players;
        int turn = gameRestoreData.data.turn;
        tableGameData.eraGameTable = gameRestoreData.data.eraGameTable;
        tableGameData.earAge = gameRestoreData.data.earAge;
        if (gameRestoreData.data.abandonEra != null)
        {
            tableGameData.abandonEra = new List<int>(gameRestoreData.data.abandonEra);
        }

        // When the snapshot has no develops list, the active development cards are used instead.
        if (gameRestoreData.data.develops != null)
        {
            InitGameData(gameRestoreData.data.wonders, gameRestoreData.data.develops);
        }
        else
        {
            InitGameData(gameRestoreData.data.wonders, gameRestoreData.data.activeDevelop);
        }

        // resumeType 0 is the wonder draft: only drafted wonders are restored to each player and
        // panel, then the draft resumes at the saved turn.
        if (resumeType == 0)
        {
            foreach (Duel_GameRestoreData.Duel_RestorePlayerInfo restorePlayerInfo in restorePlayerInfos)
            {
                Duel_PlayerInfo playerInfo = GetPlayerInfoById(restorePlayerInfo.playerId);
                Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(restorePlayerInfo.playerId);
                for (int i = 0; i < restorePlayerInfo.wonders.Count; i++)
                {
                    playerInfo.wonders.Add(restorePlayerInfo.wonders[i].cardNo, restorePlayerInfo.wonders[i]);
                    panelPlayerInfo.AddWondersCard(new int[] { restorePlayerInfo.wonders[i].cardNo });
                }
                panelPlayerInfo.ShowPanelInfo(0);
            }
            gameScenceFine = true;
            SetSelectedWondersCardStart(currentPlayerId, turn);
            return;
        }

        // Rebuilds the table layout for the saved age; other age values create no table cards.
        switch (tableGameData.earAge)
        {
            case 1:
                tableEraCardList.AddRange(Duel_Create_EraCard.GetInstance().CreateEraCard_1(tableGameData.eraGameTable));
                break;
            case 2:
                tableEraCardList.AddRange(Duel_Create_EraCard.GetInstance().CreateEraCard_2(tableGameData.eraGameTable));
                break;
            case 3:
                tableEraCardList.AddRange(Duel_Create_EraCard.GetInstance().CreateEraCard_3(tableGameData.eraGameTable));
                break;
        }
        // Cards already owned by either player are recreated as built cards and tracked with the
        // table cards.
        foreach (Duel_GameRestoreData.Duel_RestorePlayerInfo restorePlayerInfo in restorePlayerInfos)
        {
            foreach (string key1 in restorePlayerInfo.earCards.Keys)
            {
                List<int> cardNos = restorePlayerInfo.earCards[key1];
                foreach (int cardNo in cardNos)
                {
                    Duel_TableEraCard eraCard = Duel_Create_EraCard.GetInstance().RestoreEraCard(cardNo, Duel_TableEraCard.UseType.Build);
                    tableEraCardList.Add(eraCard);
                }
            }
        }
        // Discarded cards are recreated the same way and added to the tracked list.
        List<Duel_TableEraCard> abandonEraCards = Duel_Create_EraCard.GetInstance().RestoreEraCards(gameRestoreData.data.abandonEra, Duel_TableEraCard.UseType.Abandon);
        tableEraCardList.AddRange(abandonEraCards);

        // Only free cards stay visible, and among them only selectable ones are turned face up;
        // all others are hidden.
        foreach (Duel_TableEraCard tableEraCard in tableEraCardList)
        {
            if (tableEraCard != null) {
                if (tableEraCard.IsFree()) {
                    tableEraCard.gameObject.SetActive(true);
                    if (tableEraCard.EnableSelected())
                    {
                        tableEraCard.SetDisplayFront(true);
                    }
                } else {
                    tableEraCard.gameObject.SetActive(false);
                }
            }
        }
        
        foreach (Duel_GameRestoreData.Duel_RestorePlayerInfo restorePlayerInfo in restorePlayerInfos)
        {            
            Duel_PlayerInfo playerInfo = GetPlayerInfoById(restorePlayerInfo.playerId);
            playerInfo.rGold = restorePlayerInfo.rGold;
            playerInfo.score = restorePlayerInfo.score;
            playerInfo.militaryGoldPunishment = restorePlayerInfo.militaryGoldPunishment;
            playerInfo.chainFlag = restorePlayerInfo.ownChainSign;
            playerInfo.ownDevelop = restorePlayerInfo.ownDevelop;
            playerInfo.forcePoint = restorePlayerInfo.forcePoint;
            // Science keys arrive as strings and are parsed to int; int.Parse throws on a key that
            // is not a number.
            foreach (string key in restorePlayerInfo.ownScience.Keys)
            {
                playerInfo.ownScience.Add(int.Parse(key), restorePlayerInfo.ownScience[key]);
            }

            // Owning development card 404 adds science 0 with count 1, matching the science gain
            // that OnRecvSelectedDevelopCardComplete plays for that card.
            foreach(int cardId in playerInfo.ownDevelop)
            {
                if(cardId == 404 && playerInfo.ownScience != null)
                {
                    playerInfo.ownScience.Add(0, 1);
                    break;
                }
            }
            foreach (string key in restorePlayerInfo.earCards.Keys)
            {
                playerInfo.earCards.Add(int.Parse(key), restorePlayerInfo.earCards[key]);
            }
            playerInfo.resource.rsChina.resourceNum = restorePlayerInfo.resource.china;
            playerInfo.resource.rsClay.resourceNum = restorePlayerInfo.resource.clay;
            playerInfo.resource.rsSilk.resourceNum = restorePlayerInfo.resource.silk;
            playerInfo.resource.rsStone.resourceNum = restorePlayerInfo.resource.stone;
            playerInfo.resource.rsWood.resourceNum = restorePlayerInfo.resource.wood;
            // Each fixed-cost resource price becomes 1 when the player has any of it and 0
            // otherwise; the price calculation below reads this flag.
            playerInfo.resFixedCost.rsChina.resourceNum = restorePlayerInfo.resFixedCost.china;
            playerInfo.resFixedCost.rsChina.resourcePrice = restorePlayerInfo.resFixedCost.china > 0 ? 1 : 0;
            playerInfo.resFixedCost.rsClay.resourceNum = restorePlayerInfo.resFixedCost.clay;
            playerInfo.resFixedCost.rsClay.resourcePrice = restorePlayerInfo.resFixedCost.clay > 0 ? 1 : 0;
            playerInfo.resFixedCost.rsSilk.resourceNum = restorePlayerInfo.resFixedCost.silk;
            playerInfo.resFixedCost.rsSilk.resourcePrice = restorePlayerInfo.resFixedCost.silk > 0 ? 1 : 0;
            playerInfo.resFixedCost.rsStone.resourceNum = restorePlayerInfo.resFixedCost.stone;
            playerInfo.resFixedCost.rsStone.resourcePrice = restorePlayerInfo.resFixedCost.stone > 0 ? 1 : 0;
            playerInfo.resFixedCost.rsWood.resourceNum = restorePlayerInfo.resFixedCost.wood;
            playerInfo.resFixedCost.rsWood.resourcePrice = restorePlayerInfo.resFixedCost.wood > 0 ? 1 : 0;

            // Each alternative resource option from the snapshot becomes a new Duel_ResourceBean
            // with the five counts copied.
            foreach (Duel_GameRestoreData.Duel_RestoreResourceBean restoreResourceBean in restorePlayerInfo.tempResource)
            {
                Duel_ResourceBean tempResource = new Duel_ResourceBean();
                tempResource.rsChina.resourceNum = restoreResourceBean.china;
                tempResource.rsClay.resourceNum = restoreResourceBean.clay;
                tempResource.rsSilk.resourceNum = restoreResourceBean.silk;
                tempResource.rsStone.resourceNum = restoreResourceBean.stone;
                tempResource.rsWood.resourceNum = restoreResourceBean.wood;
                playerInfo.tempResource.Add(tempResource);
            }

            Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(playerInfo.playerId);
            for (int j = 0; j < restorePlayerInfo.wonders.Count; j++)
            {
                playerInfo.wonders.Add(restorePlayerInfo.wonders[j].cardNo, restorePlayerInfo.wonders[j]);
                panelPlayerInfo.AddWondersCard(new int[] { restorePlayerInfo.wonders[j].cardNo });
                // Built wonders are also marked finished on the panel, so unbuilt ones keep their
                // unbuilt display.
                if (restorePlayerInfo.wonders[j].isBuilt)
                {
                    panelPlayerInfo.panelPlayerWondersCard.BuildFinished(restorePlayerInfo.wonders[j]);
                }
            }
            foreach (int key in playerInfo.earCards.Keys)
            {
                foreach (int cardNo in playerInfo.earCards[key])
                {
                    panelPlayerInfo.AddEraCard(cardNo);
                }
            }

        }

        // A resource's buying price is 1 if the fixed-cost flag is set, otherwise the other
        // player's count of it plus 2; e.g. an opponent with 2 stone makes stone cost 4.
        GetSelfPlayerInfo().resource.rsChina.resourcePrice = GetSelfPlayerInfo().resFixedCost.rsChina.resourcePrice > 0 ?
            1 : GetOppoPlayerInfo().resource.rsChina.resourceNum + 2;
        GetSelfPlayerInfo().resource.rsClay.resourcePrice = GetSelfPlayerInfo().resFixedCost.rsClay.resourcePrice > 0 ?
            1 : GetOppoPlayerInfo().resource.rsClay.resourceNum + 2;
        GetSelfPlayerInfo().resource.rsSilk.resourcePrice = GetSelfPlayerInfo().resFixedCost.rsSilk.resourcePrice > 0 ?
            1 : GetOppoPlayerInfo().resource.rsSilk.resourceNum + 2;
        GetSelfPlayerInfo().resource.rsStone.resourcePrice = GetSelfPlayerInfo().resFixedCost.rsStone.resourcePrice > 0 ?
            1 : GetOppoPlayerInfo().resource.rsStone.resourceNum + 2;
        GetSelfPlayerInfo().resource.rsWood.resourcePrice = GetSelfPlayerInfo().resFixedCost.rsWood.resourcePrice > 0 ?
            1 : GetOppoPlayerInfo().resource.rsWood.resourceNum + 2;
        GetOppoPlayerInfo().resource.rsChina.resourcePrice = GetOppoPlayerInfo().resFixedCost.rsChina.resourcePrice > 0 ?
            1 : GetSelfPlayerInfo().resource.rsChina.resourceNum + 2;
        GetOppoPlayerInfo().resource.rsClay.resourcePrice = GetOppoPlayerInfo().resFixedCost.rsClay.resourcePrice > 0 ?
            1 : GetSelfPlayerInfo().resource.rsClay.resourceNum + 2;
        GetOppoPlayerInfo().resource.rsSilk.resourcePrice = GetOppoPlayerInfo().resFixedCost.rsSilk.resourcePrice > 0 ?
            1 : GetSelfPlayerInfo().resource.rsSilk.resourceNum + 2;
        GetOppoPlayerInfo().resource.rsStone.resourcePrice = GetOppoPlayerInfo().resFixedCost.rsStone.resourcePrice > 0 ?
            1 : GetSelfPlayerInfo().resource.rsStone.resourceNum + 2;
        GetOppoPlayerInfo().resource.rsWood.resourcePrice = GetOppoPlayerInfo().resFixedCost.rsWood.resourcePrice > 0 ?
            1 : GetSelfPlayerInfo().resource.rsWood.resourceNum + 2;
        Refresh_ResPanel();
        // The conflict position is restored as self force minus opponent force, so a positive
        // value means the local user is ahead.
        panelLeftConflict.RefreshPanel(GetSelfPlayerInfo().forcePoint - GetOppoPlayerInfo().forcePoint);
        tableGameData.conflictIndicator = (GetSelfPlayerInfo().forcePoint - GetOppoPlayerInfo().forcePoint);
        gameScenceFine = true;
        // resumeType 1 replays the pending action prompt by actionType: 0 normal turn, 1 destroy
        // an opponent card, 2 pick a development card, 4 build from discard; resumeType 2 asks for
        // the new age's starting player.
        switch (resumeType)
        {
            case 1:
                switch (restoreAction.actionType)
                {
                    case 1:
                        OnRecvAbandonOppoHandCardStart(currentPlayerId, restoreAction.rivalId, restoreAction.rivalCards, restoreAction.abandonType);
                        break;
                    case 2:
                        OnRecvSelectedDevelopCardStart(currentPlayerId, restoreAction.develop, restoreAction.from);
                        break;
                    case 4:
                        OnRecvBuildAbandonCardStart(currentPlayerId, restoreAction.abandonEra);
                        break;
                    case 0:
                        OnRecvGameTurnPlayer(currentPlayerId);
                        break;
                }
                break;
            case 2:
                SetNewEraPlayerStart(currentPlayerId);
                break;
        }
    }

    /// <summary>
    /// 重置游戏桌数据
    /// </summary>
    public void ResetGameTable()
    {
        // Destroys every child of the three table containers by path; Unity's Destroy takes effect
        // at the end of the frame.
        for (int i = 1; i <= 3; i++)
        {
            Transform tempTransform = GameObject.Find("/Game/TableEraCard_" + i).transform;
            for (int j = 0; j < tempTransform.childCount; j++)
            {                
                Destroy(tempTransform.GetChild(j).gameObject);
            }
        }
        // Closes every dialog and hint so no stale prompt stays open over the restored table.
        panelSelectWonderCard.Dismiss();
        panelBuildDevelopCard.Dismiss();
        panelSelectNewEraPlayerStart.Dismiss();
        panelSeeOrBuildEraCards.Dismiss();
        panelGameOver.Dismiss();
        panelSeeOrBuildWonderCard.Dismiss();        
        panelGameActionHint.Dismiss();
        panelAdmitGameDefeat.Dismiss();


    }

    public void OnRecvErrorMessage(int playerId, int errorCode)
    {
        // Errors for other players are ignored; error 516 shows a surrender-time message, and
        // every other code requests a full recover so the snapshot replaces local state.
        if (playerId == selfID)
        {
            if (errorCode == 516)
            {
                CommonFunc.ShowMessage("开局五分钟后方可认输！！！", 0f, null);
            }
            else
            {
                NetManager.Instance().netSendMsg.duel.Send_RequestRecover();
            }
        }
    }

    public void Click_Avatar(bool isSelf)
    {
        if (runMode == RunMode.Replay)
        {//回放录像不能赠送
            return;
        }
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
        // isSelf chooses which seat's player receives the gift dialog.
        int targetUserId = isSelf ? GetSelfPlayerInfo().playerId : GetOppoPlayerInfo().playerId;
        // In Single mode the robot has ID 0, so tapping it shows a refusal message instead of the
        // gift dialog.
        if(runMode == RunMode.Single && targetUserId == 0)
        {
            CommonFunc.ShowMessage("对不起，机器人拒绝接受任何礼物。", 0f, null);
            return;
        }
        CommonFunc.ShowGiftDlg("/Canvas", targetUserId);
    }

    public void PlayDuelGiftAnim(ReceiveGiftData receiveGiftData)
    {
        Transform fromTransform = null;
        Transform toTransform = null;
        // A sender that is neither player is drawn from the watch position; a receiver that is
        // neither player gets no animation.
        if (GetSelfPlayerInfo().playerId == receiveGiftData.userid)
        {
            fromTransform = transformSelf;
        }
        else if (GetOppoPlayerInfo().playerId == receiveGiftData.userid)
        {
            fromTransform = transformOppo;
        }
        else
        {
            fromTransform = transformWatch;
        }
        if (GetSelfPlayerInfo().playerId == receiveGiftData.targetuserid)
        {
            toTransform = transformSelf;
        }
        else if (GetOppoPlayerInfo().playerId == receiveGiftData.targetuserid)
        {
            toTransform = transformOppo;
        }

        if (fromTransform != null && toTransform != null)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(fromTransform.position, toTransform.position, receiveGiftData.giftid);            
        }
    }

    public void Btn_BackRoom()
    {
        if (runMode == RunMode.Replay)
        {
            CommonFunc.ReturnSceneFromReplay();
        }
        else
        {
            NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
        }
        // runMode is static, so it is put back to Online for the next scene.
        runMode = RunMode.Online;

        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    /// <summary>
    /// 查看弃牌
    /// </summary>
    public void Btn_Abandon()
    {
        // Opens the discard pile read-only; an empty or missing list shows a message instead.
        if (tableGameData.abandonEra != null && tableGameData.abandonEra.Count > 0)
        {
            panelSeeOrBuildEraCards.Show(tableGameData.abandonEra.ToArray(), Duel_PanelSeeOrBuildEraCards.SeeOrBuildType.SeeEraCard);
        }
        else
        {
            CommonFunc.ShowMessage("对不起，弃牌堆还没有卡牌。", 0f, null);
        }
    }

    /// <summary>
    /// 添加或者删除所有弃牌的数据
    /// </summary>
    /// <param name="eraCardID"></param>
    /// <param name="isAdd">True-添加，False-删除</param>
    public void AddOrRemoveInAbandonCards(int eraCardID, bool isAdd)
    {
        // Does nothing while the discard list is null; adding allows duplicates and removing drops
        // only the first match.
        if (tableGameData != null && tableGameData.abandonEra != null)
        {
            if (isAdd)
            {
                tableGameData.abandonEra.Add(eraCardID);
            }
            else
            {
                if (tableGameData.abandonEra.Contains(eraCardID))
                {
                    tableGameData.abandonEra.Remove(eraCardID);
                }
            }
        }
    }

    public void OnRecvFlushRoomPlayers()
    {
        // Returns at the first room member with no matching panel, leaving later members' offline
        // icons unchanged.
        foreach (var roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            if(GetPanelPlayerInfoById(roomMemberData.userid) == null)
            {
                return;
            }
            GetPanelPlayerInfoById(roomMemberData.userid).UpdateOfflineStatus(roomMemberData.offLine);
        }
    }

    public void SendAdmitGameDefeat()
    {
        if (runMode == RunMode.Replay)
        {//回放录像禁用认输
            return;
        }
        panelAdmitGameDefeat.Show();
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

	public int GetPlayerActionTimeout(int playerId)
	{
        // An offline player gets the shorter limit; an ID not in the room gets the normal limit.
        foreach (var roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            if (playerId == roomMemberData.userid)
            {
                if(roomMemberData.offLine)
                {
                    return ACTION_TIMEOUT_OFFLINE; 
                }
                else
                {
                    return ACTION_TIMEOUT;                     
                }
            }
        }
        return ACTION_TIMEOUT;
    }

    /// <summary>
    /// 更新倒数时间
    /// </summary>
    /// <param name="playerId"></param>
    private void UpdateCountDownTime(int playerId)
    {
        int timeOut = GetPlayerActionTimeout(playerId);
        // Starts the acting player's timer and stops the other one; an ID matching neither slot
        // changes no timer.
        if (playerId == GetSelfPlayerInfo().playerId)
        {
            panelPlayerSelfInfo.StartCountDown(timeOut);
            panelPlayerOpponentInfo.StopCountDown();
        }
        else if (playerId == GetOppoPlayerInfo().playerId)
        {
            panelPlayerOpponentInfo.StartCountDown(timeOut);
            panelPlayerSelfInfo.StopCountDown();
        }
    }
    /// <summary>
    /// 停止倒数时间
    /// </summary>
    private void StopCountDownTime()
    {
        // Null checks allow this to run even if a panel reference is not assigned.
        if (panelPlayerSelfInfo != null)
        {
            panelPlayerSelfInfo.StopCountDown();
        }
        if (panelPlayerOpponentInfo != null)
        {
            panelPlayerOpponentInfo.StopCountDown();
        }
    }

    public bool IsBuildWondersCard()
    {
        int wonderFinishedNumber = 0;

        // Counts built wonders across both players; the result is true once seven or more are
        // built.
        foreach (int key in GetSelfPlayerInfo().wonders.Keys)
        {
            if (GetSelfPlayerInfo().wonders[key].isBuilt) {
                wonderFinishedNumber = wonderFinishedNumber + 1;
            }
        }
        foreach (int key in GetOppoPlayerInfo().wonders.Keys)
        {
            if (GetOppoPlayerInfo().wonders[key].isBuilt)
            {
                wonderFinishedNumber = wonderFinishedNumber + 1;
            }
        }
        return wonderFinishedNumber >= 7;
    }
}
