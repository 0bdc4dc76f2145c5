/*
 * Holds one shared table state that network handlers fill and the UI reads through Instance().
 * ResetData swaps in a fresh object, so code must call Instance() again rather than keep an old
 * reference. Player lookups go by userid over allPlayerData, while seat numbers come from the room
 * member list in NetManager. The hand checks classify each card code through Dominion_Func.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The Dominion table as the server last sent it, plus the state of the effect being resolved.
/// </summary>
public class Dominion_Data
{
    private static Dominion_Data instance = null;

    /// <summary>
    /// Static, so it survives ResetData, which only replaces the instance.
    /// </summary>
    public static Dominion_RunMode runMode = Dominion_RunMode.Net;

    public bool isRecoverGame;//是否断线重连

    // 供应区
    public List<int> actioncards = new List<int>();
    public List<int> actioncardsnum = new List<int>();
    public List<int> goldcards = new List<int>();
    public List<int> goldcardsnum = new List<int>();
    public List<int> pointcards = new List<int>();
    public List<int> pointcardsnum = new List<int>();

    public List<PlayerData> allPlayerData = new List<PlayerData>();

    public int NowActionUserid;//当前行动的玩家
    public int watchUserid;//观战视角的玩家
    public int nextwatchUserid;//下回合切换到的观战视角

    public int actionNum;//行动数
    public int buyNum;//购买数
    public int goldNum;//钱数
    public bool isEndAction;//行动阶段是否已结束

    public bool isOpenInteraction;//是否可以操作
    public bool TimeoutFlag;//是否已超时

    public int zhixingCardCode;//正在执行效果的卡牌
    public int canSelectCardNum;//可以选择的卡牌数
    public int cardAddGoldNum;//改建、矿山可获得卡牌的费用上限
    public int cardGetCardCode;//改建、矿山、工匠移除或获得的卡牌
    public bool isjiachenplay;//王座厅加成打出
    public bool iswangzuo;//王座厅选择行动卡
    public bool isClickQueRenDaChuWithJiaChenCard;//确认加成打出

    // 图书馆
    public List<int> libraryReadyCardList = new List<int>();
    public List<LibraryCard> libraryCardList = new List<LibraryCard>();
    public int libraryKeepCardCount;
    public Action libraryMessageCallback;

    // 哨兵
    public List<SentryCardBean> sentryList = new List<SentryCardBean>();
    public int sentryHandledCount;

    public static Dominion_Data Instance()
    {
        if (instance == null)
        {
            instance = new Dominion_Data();
        }
        return instance;
    }

    /// <summary>
    /// 清空数据，离开游戏时调用
    /// </summary>
    public void ResetData()
    {
        // Anything still holding the old object keeps its stale lists; the static runMode is
        // untouched.
        instance = new Dominion_Data();
    }

    /// <summary>
    /// The seat of a user in the room, -1 when the user is not in it.
    /// </summary>
    public static int GetPlayerIndex(int userid)
    {
        // Seat order is the order of the room member list, not of allPlayerData.
        List<RoomMemberData> list = NetManager.Instance().userData.roomMemberDataList;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].userid == userid)
            {
                return i;
            }
        }
        return -1;
    }

    public PlayerData GetPlayerDataWithUserid(int userid)
    {
        // Returns null when no player has that userid; with duplicates List.Find gives the first
        // match.
        return allPlayerData.Find(p => p.userid == userid);
    }

    public PlayerData NowActionPlayerData
    {
        get
        {
            // Null when NowActionUserid matches no player, so callers must check.
            return GetPlayerDataWithUserid(NowActionUserid);
        }
    }

    public bool CheckPlayerHasActionCard(int userid)
    {
        return CheckPlayerHasCardOfType(userid, Dominion_Func.CARD_TYPE_ACTION);
    }

    public bool CheckPlayerHasGoldCard(int userid)
    {
        return CheckPlayerHasCardOfType(userid, Dominion_Func.CARD_TYPE_TREASURE);
    }

    public bool CheckPlayerHasScoreCard(int userid)
    {
        return CheckPlayerHasCardOfType(userid, Dominion_Func.CARD_TYPE_VICTORY);
    }

    /// <summary>
    /// Card codes that Dominion_Func does not know get type 0, which equals no CARD_TYPE_* value,
    /// so they never count. Example: a hand of 127 and 130 gives true for TREASURE (127 is type 2)
    /// and VICTORY (130 is type 3), and false for ACTION.
    /// </summary>
    private bool CheckPlayerHasCardOfType(int userid, int cardType)
    {
        PlayerData player = GetPlayerDataWithUserid(userid);
        if (player == null)
        {
            return false;
        }
        return player.handCardList.Exists(code => Dominion_Func.GetCardType(code) == cardType);
    }
}
