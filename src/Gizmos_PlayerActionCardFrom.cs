/// <summary>
/// 卡牌来源, as in Gizmos_PlayerActionBean.cardFrom: the three shown rows, the reserved cards and
/// the three decks.
/// </summary>
public enum Gizmos_PlayerActionCardFrom
{
    BOZ_CARD = 1,//一级卡面
    LV2_CARD = 2,//二级卡面
    LV3_CARD = 3,//三级卡面
    BOZ_WANT = 4,//预定的卡
    DOUBLE5 = 5,//一级牌堆
    DOUBLE4 = 6,//二级牌堆
    DOUBLE3 = 7//三级牌堆
}
