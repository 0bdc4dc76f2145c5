/// <summary>
/// 艺术品定义
/// </summary>
public class Art_SellerType {
    /// <summary>
    /// Art colour types from 0 to 4; Art_PlayerInfo.buyCardNum keys on exactly these five.
    /// </summary>
    public const int SELLER_TYPE_PURPLE = 0; //雑器(紫)
    public const int SELLER_TYPE_BLUE = 1; //青器(青)
    public const int SELLER_TYPE_WHITE = 2; //玉器(白)
    public const int SELLER_TYPE_YELLOW = 3; //金器(黄)
    public const int SELLER_TYPE_GREEN = 4; //绿器(绿)
}
