/// <summary>
/// 时代卡类型
/// </summary>
public class Duel_EraCardType
{
    /// <summary>
    /// 商业卡：弃牌时每张多得1金币
    /// </summary>
    public const int Academy = PlayerCardColor.Yellow;
}
