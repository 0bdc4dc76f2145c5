/// <summary>
/// The follow-up a turn asks of the player (action.actionType of a card result).
/// </summary>
public enum NetRespPlayerActionType
{
    None = 0,
    Develop = 1,     //研究开发：选择发展标记
    Eliminate = 2,   //摧毁对手的卡牌
    Abandon = 3      //从弃牌中建造
}
