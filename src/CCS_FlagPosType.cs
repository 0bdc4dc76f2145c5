//旗子可放置的区域类型，数值即 FlagPosInfo.type
public enum CCS_FlagPosType
{
    /// <summary>
    /// Values start at 1, so 0 names no area type.
    /// </summary>
    Temple = 1,     //寺庙
    Grass = 2,      //草地
    Road = 3,       //道路
    City = 4        //城市
}
