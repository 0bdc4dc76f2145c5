/// <summary>
/// 时代卡颜色，即Duel_EraCard_Data.type
/// </summary>
public class PlayerCardColor
{
    /// <summary>
    /// Values run 1 to 7 with no 0, so a card type of 0 matches none of these colors.
    /// </summary>
    public const int Gray = 1;      //灰色：加工品
    public const int Brown = 2;     //棕色：原材料
    public const int Yellow = 3;    //黄色：商业
    public const int Red = 4;       //红色：军事
    public const int Green = 5;     //绿色：科技
    public const int Blue = 6;      //蓝色：市政
    public const int Purple = 7;    //紫色：公会
}
