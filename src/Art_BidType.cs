/// <summary>
/// Values 1 to 5 are the auction ways that GameRecoverData.currentAuctionWay carries.
/// </summary>
public class Art_BidType {
    /// <summary>
    /// 公开竞价
    /// </summary> 
    public const int BID_TYPE_PRICE_PUBLIC = 1;

    /// <summary>
    /// 一轮制
    /// </summary>
    public const int BID_TYPE_ROUND_ONE = 2;

    /// <summary>
    /// 暗价
    /// </summary>
    public const int BID_TYPE_PRICE_DARK = 3;

    /// <summary>
    /// 定价竞牌
    /// </summary>
    public const int BID_TYPE_PRICE_FIXED = 4;

    /// <summary>
    /// 联合竞拍
    /// </summary>
    public const int BID_TYPE_PRICE_UNION = 5;

    /// <summary>
    /// 定价竞拍 
    /// </summary>
    public const int FIXED_PRICE = 6;
}
