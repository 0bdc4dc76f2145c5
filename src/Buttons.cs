/// <summary>
/// The buttons under UIRoot's Actions, in their sibling order (Dominion_UIRootController.ChangeButtons).
/// </summary>
public enum Buttons
{
    ZiDongDaChuQianBi,//自动打出钱币
    QueRenQiDiao,//确认弃掉
    QueRenShunXu,//确认顺序
    QueRenXuanZe,//确认选择
    JieShuXingDong,//结束行动
    JieShuGouMai,//结束购买
    BaoLiu,//保留
    TiaoGuo,//跳过
    QueRenYiChu,//确认移除
    BuFangPaiKuDing,//不放牌库顶
    FaDongJiNeng,//发动技能
    BuFaDongJiNeng,//不发动
    DaChuXingDongKa,//打出行动卡
    BuDaChu//不打出
}
