//游戏结算时每个玩家的结果
public class PlayerGameResult
{
    public int userid;
    public string nickname;
    public string avatarUrl;
    public int sortnum;
    public int score;
    public int addExp;
    public int addGold;
    public int addStanding;
    /// <summary>
    /// iswin is an int here, while RecommendRecord.CommentPlayer.iswin is a bool.
    /// </summary>
    public int iswin;
}
