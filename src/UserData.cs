/*
 * Holds the logged-in user's profile and the client-side copies of the room, shop, ranking, record
 * and news lists, with lookups and upserts over them. Lookups return null, or -1 for indexes, when
 * nothing matches. The Update methods replace the first entry with the same key in place or append
 * a new one. ResetData clears the per-user state at logout and keeps the catalogue lists and local
 * settings.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 当前登录用户的数据，以及大厅、房间里用到的各种列表
/// </summary>
public class UserData
{
    //用户信息
    public int userid = -1; //-1表示未登录
    public string nickname;
    public string iconurl;
    public string title;
    public string phonenum;
    public string promotioncode;
    public string invitationcode;
    public int gold;
    public int diamond;
    public int meili;
    public int integral;
    public bool isvip;
    public long vipoverdate;
    public bool bNewbieForGift; //是否可以领取新手礼包
    public bool bIsGameOpen;
    public bool bIsPlaying; //是否在游戏中的房间里
    public bool bIsGameEnd;
    /// <summary>
    /// Holds one entry per game; GetCurUserGameData picks the one whose gameid matches the current
    /// gameid.
    /// </summary>
    public List<UserGameData> gamedataList = new List<UserGameData>();
    public List<string> wearedUrlList = new List<string>(); //穿戴的皮肤

    //当前游戏和房间
    public int gameid;
    public string gameIcon;
    public GameItemData DescribeData = new GameItemData();
    public RoomData curRoomData = new RoomData();
    public List<RoomMemberData> roomMemberDataList = new List<RoomMemberData>(); //入座的玩家
    public List<RoomItemData> roomItemDataList = new List<RoomItemData>();
    public List<ChatItemData> chatItemDataList = new List<ChatItemData>();
    public List<ChatItemData> loudspeakerItemDataList = new List<ChatItemData>();
    public float callRoomMemberCoolDownTime;
    public float callRoomMemberRealTime;
    public List<string> replayNetMsgList = new List<string>();

    //比赛
    public bool competitionMode;
    public int competitionGameID;
    /// <summary>
    /// This object is reset by clearing its raceScoreList rather than by replacing the object.
    /// </summary>
    public CompetitionScores competitionScores = new CompetitionScores();
    public List<CompetitionInfo> competitionInfoList = new List<CompetitionInfo>();
    public List<CompetitionGroupInfo> competitionGroupInfoList = new List<CompetitionGroupInfo>();

    //商城
    public List<GoodsData> shopGoods = new List<GoodsData>();
    public List<GoodsData> myGoodsDataList = new List<GoodsData>();
    public GoodsData roomCardData = new GoodsData();
    public int roomCardNum;
    public List<GiftItemData> giftItemDataList = new List<GiftItemData>();
    public List<ChargeInfoData> chargeInfoDataList = new List<ChargeInfoData>();
    public List<VIPInfoData> vipInfoDataList = new List<VIPInfoData>();

    //称号、成就、排行
    public List<TitleItemData> titleItemDataList = new List<TitleItemData>();
    public List<AchievementItemData> achievementItemDataList = new List<AchievementItemData>();
    public List<RankItemData> meiliRankItemDataList = new List<RankItemData>();
    public List<RankItemData> scoreRankItemDataList = new List<RankItemData>();
    public List<RankItemData> battleInfoRankItemDataList = new List<RankItemData>();

    //战绩、录像
    public List<RecordItemData> recordItemDataList = new List<RecordItemData>();
    public List<RecommendRecord> recommendRecordList = new List<RecommendRecord>();
    public RecommendRecordInfo curRecommendRecordInfo = new RecommendRecordInfo();
    public int buyRecordDiamondCost;
    public int onListRecordDiamondCost;

    //百科、资讯、广告
    public List<GameItemData> fightList = new List<GameItemData>();
    public List<GameItemData> encyclopediaList = new List<GameItemData>();
    /// <summary>
    /// Unlike the lists above, this one starts null, so it can be null when read.
    /// </summary>
    public List<GameItemData> searchGameList;
    public JsonData encyclopediaJsonData;
    public List<InfoItemData> infoList = new List<InfoItemData>();
    public List<InfoItemData> searchInfoList;
    public JsonData infoJsonData;
    public List<AdItemData> adList = new List<AdItemData>();
    /// <summary>
    /// Starts with 20 null slots, so an index can be set without Add: gameid 1 goes to slot 0 and
    /// gameid 20 to slot 19.
    /// </summary>
    public List<string> gameRuleUrlList = new List<string>(new string[20]); //按gameid-1存放
    public List<LoadingTips> gameTipsList = new List<LoadingTips>();
    public List<BountyInfos> bountyInfoList = new List<BountyInfos>();
    public List<XPRecentOnlineUserBean> recentOnlineUsersList = new List<XPRecentOnlineUserBean>();

    //看广告
    public int adStonecount;
    public int adStonecountlimit;
    public int adStandingscount;
    public int adStandingscountlimit;
    public int adGoldcount;
    public int adGoldcountlimit;
    public int adFreeGoldcount;
    public int adFreeGoldcountlimit;

    //红点
    public int friendMsgValue;
    public int recommendRecordValue;

    //本地设置
    public bool audioSwitcher = true;
    public bool musicSwitcher = true;
    public bool pushSetting = true;
    public bool rtmpSpeaking;
    public bool isGangToFriend;
    public PushData pushData;

    public RoomMemberData GetRoomMemberDataByUserID(int userid)
    {
        // List.Find returns null when no seated member has this userid.
        return roomMemberDataList.Find(p => p.userid == userid);
    }

    public int GetIndexOfRoomMemberDataByUserID(int userid)
    {
        // FindIndex returns -1 when the member is absent; UpdateRoomMemberData relies on that to
        // choose between replacing and adding.
        return roomMemberDataList.FindIndex(p => p.userid == userid);
    }

    public RoomMemberData GetCurRoomMemberData()
    {
        // Uses this user's own userid field, so it finds the current player's seat entry.
        return GetRoomMemberDataByUserID(userid);
    }

    public string GetNickNameByUserid(int userid)
    {
        RoomMemberData data = GetRoomMemberDataByUserID(userid);
        // Users who are not seated give an empty string rather than null.
        return data == null ? string.Empty : data.nickName;
    }

    public string GetAvatarUrlByUserid(int userid)
    {
        RoomMemberData data = GetRoomMemberDataByUserID(userid);
        return data == null ? string.Empty : data.iconUrl;
    }

    public UserGameData GetCurUserGameData()
    {
        // Keyed by the gameid field rather than a parameter, so it follows the currently selected
        // game.
        return gamedataList.Find(p => p.gameid == gameid);
    }

    public RoomItemData GetRoomItemDataByID(int roomid)
    {
        return roomItemDataList.Find(p => p.roomid == roomid);
    }

    public BountyInfos GetBountyInfoByGameID(int gameid)
    {
        return bountyInfoList.Find(p => p.gameid == gameid);
    }

    public LoadingTips GetGameTipsByGameID(int gameid)
    {
        // The tips list is keyed by tipsGameID; SwitchCanvasController shows a blank tip when this
        // returns null.
        return gameTipsList.Find(p => p.tipsGameID == gameid);
    }

    public GoodsData GetMyGoodsDataByid(int id)
    {
        return myGoodsDataList.Find(p => p.id == id);
    }

    public AchievementItemData GetAchievementItemDataByid(int id)
    {
        // the achievement row keeps its series as its id
        return achievementItemDataList.Find(p => p.series == id);
    }

    //有则替换，无则添加
    public void UpdateRoomMemberData(RoomMemberData data)
    {
        // Replacing keeps the member's position in the list, while a new userid is appended. With
        // members 5 and 9, updating 9 overwrites index 1 and updating 12 adds index 2.
        int index = GetIndexOfRoomMemberDataByUserID(data.userid);
        if (index >= 0)
            roomMemberDataList[index] = data;
        else
            roomMemberDataList.Add(data);
    }

    public void UpdateRoomItemDataInRoomList(RoomItemData data)
    {
        int index = roomItemDataList.FindIndex(p => p.roomid == data.roomid);
        if (index >= 0)
            roomItemDataList[index] = data;
        else
            roomItemDataList.Add(data);
    }

    public void UpdateGoodsData(GoodsData data)
    {
        int index = shopGoods.FindIndex(p => p.id == data.id);
        if (index >= 0)
            shopGoods[index] = data;
        else
            shopGoods.Add(data);
    }

    public void UpdateMyGoodsData(GoodsData data)
    {
        int index = myGoodsDataList.FindIndex(p => p.id == data.id);
        if (index >= 0)
            myGoodsDataList[index] = data;
        else
            myGoodsDataList.Add(data);
    }

    public void UpdateGiftItemData(GiftItemData data)
    {
        int index = giftItemDataList.FindIndex(p => p.id == data.id);
        if (index >= 0)
            giftItemDataList[index] = data;
        else
            giftItemDataList.Add(data);
    }

    public void UpdateChargeInfoData(ChargeInfoData data)
    {
        int index = chargeInfoDataList.FindIndex(p => p.id == data.id);
        if (index >= 0)
            chargeInfoDataList[index] = data;
        else
            chargeInfoDataList.Add(data);
    }

    public void UpdateVipInfoData(VIPInfoData data)
    {
        int index = vipInfoDataList.FindIndex(p => p.id == data.id);
        if (index >= 0)
            vipInfoDataList[index] = data;
        else
            vipInfoDataList.Add(data);
    }

    public void UpdateGameItemData(GameItemData data)
    {
        // Encyclopedia entries are matched by id; fight-list entries go through
        // UpdateFightGameItemData instead.
        int index = encyclopediaList.FindIndex(p => p.id == data.id);
        if (index >= 0)
            encyclopediaList[index] = data;
        else
            encyclopediaList.Add(data);
    }

    public void UpdateFightGameItemData(GameItemData data)
    {
        int index = fightList.FindIndex(p => p.id == data.id);
        if (index >= 0)
            fightList[index] = data;
        else
            fightList.Add(data);
    }

    public void UpdateInfoItemData(InfoItemData data)
    {
        int index = infoList.FindIndex(p => p.id == data.id);
        if (index >= 0)
            infoList[index] = data;
        else
            infoList.Add(data);
    }

    /// <summary>
    /// The caller picks which rank list to update and rows are matched by userid, so one method
    /// serves the meili, score and battle-info lists.
    /// </summary>
    public void UpdateRankItemData(RankItemData data, List<RankItemData> target)
    {
        int index = target.FindIndex(p => p.userid == data.userid);
        if (index >= 0)
            target[index] = data;
        else
            target.Add(data);
    }

    public void UpdateRecentOnlineUsersData(XPRecentOnlineUserBean data)
    {
        // Entries are matched on the userid inside the bean wrapper.
        int index = recentOnlineUsersList.FindIndex(p => p.bean.userid == data.bean.userid);
        if (index >= 0)
            recentOnlineUsersList[index] = data;
        else
            recentOnlineUsersList.Add(data);
    }

    //清除掉线的玩家
    public void ClearOffLineRoomMember()
    {
        // Removes every member flagged offLine in one pass, wherever they sit in the list.
        roomMemberDataList.RemoveAll(p => p.offLine);
    }

    public void ResetRoomMemberReadyStatus()
    {
        foreach (RoomMemberData data in roomMemberDataList)
        {
            // Entries are changed in place, so any other reference to the same RoomMemberData also
            // sees readyStatus false.
            data.readyStatus = false;
        }
    }

    public void ResetAllMyGoodsDataWearedStatus()
    {
        foreach (GoodsData data in myGoodsDataList)
        {
            data.isweared = false;
        }
    }

    public void ResetCompetitionData()
    {
        competitionMode = false;
        competitionGameID = 0;
        // Clears the score list inside the existing object, so anything holding competitionScores
        // sees it empty.
        competitionScores.raceScoreList.Clear();
    }

    //退出登录时重置
    public void ResetData()
    {
        userid = -1;
        nickname = null;
        iconurl = null;
        title = null;
        phonenum = null;
        promotioncode = null;
        invitationcode = null;
        gold = 0;
        diamond = 0;
        meili = 0;
        integral = 0;
        isvip = false;
        vipoverdate = 0;
        bNewbieForGift = false;
        bIsGameOpen = false;
        bIsPlaying = false;
        bIsGameEnd = false;
        gamedataList.Clear();
        wearedUrlList.Clear();

        gameid = 0;
        // A new RoomData replaces the old one, and anything still holding the old reference keeps
        // its contents.
        curRoomData = new RoomData();
        roomMemberDataList.Clear();
        roomItemDataList.Clear();
        chatItemDataList.Clear();
        // Competition mode, game id and race scores are cleared through the shared reset.
        ResetCompetitionData();

        // Only the user's own goods are cleared. The shop, gift, charge and VIP lists, rankings,
        // news, ads, tips and local switches stay for the next login.
        myGoodsDataList.Clear();
        roomCardNum = 0;
        titleItemDataList.Clear();
        achievementItemDataList.Clear();
        recordItemDataList.Clear();
        recentOnlineUsersList.Clear();
        friendMsgValue = 0;
        recommendRecordValue = 0;
        // pushData goes back to null, which is its starting value.
        pushData = null;
    }
}
