//中途新加入参与游戏的人抽牌推送信息体

using System.Collections.Generic;

/// <summary>
/// Pairs a player number with the hand cards dealt to that player.
/// </summary>
public class SeasonAddHandCard {
    //玩家编号
    public int playerId;
    //手牌
    public List<int> handCard;
}
