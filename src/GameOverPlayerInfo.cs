/// <summary>
/// One player's result at game over.
/// </summary>
public class GameOverPlayerInfo {
        
    //分数
    public int score;
    //增加侠士币
    public int addGold;
    //增加积分
    public int addStanding;
    //推进经验
    public int addExp;
    //玩家编号
    public int playerId;
    //头像地址
    public string avatarUrl;
    //昵称
    public string nickname;
}
