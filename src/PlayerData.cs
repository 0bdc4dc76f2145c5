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
