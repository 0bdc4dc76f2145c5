/// <summary>
/// 玩家行动类型, as in Gizmos_PlayerActionBean.actionType.
/// </summary>
public enum Gizmos_PlayerActionType
{
    CHOOSE_BALL = 1,//拿球
    BUILD_CARD = 2,//建造
    ORDER_CARD = 3,//预定
    SEARCH = 5,//搜索
    PULL_BALLS = 6,//退球
    PASS = 7//结束行动
}
