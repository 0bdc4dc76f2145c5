/// <summary>
/// 买到的牌类型定义
/// </summary>
public class Art_BuyerType {
    /// <summary>
    /// Card types a player can buy, numbered 1 to 6.
    /// </summary>
    public const int BUYER_TYPE_LEATHER = 1; //皮货商
    public const int BUYER_TYPE_DISH = 2; //赌场
    public const int BUYER_TYPE_COAL = 3; //煤矿
    public const int BUYER_TYPE_AUNTY = 4; //阿姨
    public const int BUYER_TYPE_GOLD = 5; //黄金
    public const int BUYER_TYPE_CITY = 6; //城市
}
