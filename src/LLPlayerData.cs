/*
 * Per-seat state for the LL game: seat, hand cards, score, and two int flags where 1 means set.
 */
using System.Collections.Generic;

//情书玩家数据
public class LLPlayerData
{
    public int userid;
    public int seatnum;
    public List<int> playerhandcard = new List<int>();  //手牌
    public int playerscore;     //得分（红心数）
    public int playerisout;     //1 出局
    public int playeriswudi;    //1 被侍女保护
}
