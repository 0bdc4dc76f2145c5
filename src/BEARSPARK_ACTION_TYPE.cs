/// <summary>
/// 玩家操作类型, as in an action's actionType; a map square with GET_SCORE_CARD gives a score card.
/// </summary>
public enum BEARSPARK_ACTION_TYPE
{
    OPERATE_MAP = 3,//贴地图
    OPERATE_CARD = 4,//贴牌
    GET_SCORE_CARD = 5//得计分卡
}
