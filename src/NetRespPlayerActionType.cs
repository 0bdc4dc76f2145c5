/// <summary>
/// The follow-up a turn asks of the player (action.actionType of a card result); the restore data
/// names the same actions by the same numbers.
/// </summary>
public enum NetRespPlayerActionType
{
    None = 0,
    Eliminate = 1,   //摧毁对手的卡牌
    Develop = 2,     //研究开发：选择发展标记
    Abandon = 4      //从弃牌中建造
}
