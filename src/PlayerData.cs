//联赛对战内部小玩家对象
public class PlayerDataInMatch
{

    public int userId;
    public int gameId;
    public int standings;
    public long startMatchTime;   //开始战斗时间
    public string iconurl;          //头像URL
    public int rivalLevel;     // 操作水平
    public int gameBountyLevel;  //对局百元赛
    /// <summary>
    /// Stored as long like startMatchTime; keep both in the same unit when working out a match's
    /// duration.
    /// </summary>
    public long endMatchTime; //结束时间
    public bool robot;
    public bool ready;
}

public class GameInfoInMatch
{
    public int goldprice; //金币价格
    public int stoneprice; //钻石价格
    public string iconurl;  //头像URL
    public int gameid;
    public bool unlock;  //能否解锁

}

public class BountyInfoInMatch
{
    public int level;          //百元赛等级
    public int maxreward;      //最大奖励
    public bool unlock;       //能否解锁
}

/// <summary>
/// A seat's data as the game server sends it. Dominion fills the card piles and score;
/// MillionsOfDollars (NetRecvMsgMillionsOfDollars) the role, dollars and states.
/// </summary>
public class PlayerData
{
    public int userid;
    public int seatNum;

    // Dominion
    public System.Collections.Generic.List<int> handCardList = new System.Collections.Generic.List<int>();//手牌
    public System.Collections.Generic.List<int> readyCardList = new System.Collections.Generic.List<int>();//牌库
    public System.Collections.Generic.List<int> abandonCardList = new System.Collections.Generic.List<int>();//弃牌堆
    public System.Collections.Generic.List<int> shownCardList = new System.Collections.Generic.List<int>();//打出区
    public System.Collections.Generic.List<int> allCardList = new System.Collections.Generic.List<int>();//全部卡牌
    public int pointNum;//得分

    // MillionsOfDollars
    public int role;//角色
    public bool chooseRole;//是否已选角色
    public int dollars;//银票
    public int deltaDollars;//本轮银票变化
    public int playerState;//玩家状态
    public bool isOut;//是否出局
    public int threatenCardCount;//威胁卡数量
    public System.Collections.Generic.List<int> threatenList = new System.Collections.Generic.List<int>();//威胁过的玩家
    public int declareRole;//声明的角色
    public int declareAttitude;//声明的态度
}
