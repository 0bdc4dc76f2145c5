namespace Stones
{
    /// <summary>
    /// 扩展版本, numbered as the room's gameMode.
    /// </summary>
    public enum StoneGameVersion
    {
        Normal = 0,
        CityExpand = 1,
        HonourExPand = 2,
        EastDoorExpand = 3,
        TradeWayExpand = 4
    }
}
