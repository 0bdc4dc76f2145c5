namespace Stones
{
    /// <summary>
    /// 宝石颜色, numbered as the stone indexes on the table.
    /// </summary>
    public enum Colours
    {
        White = 15,
        Blue = 16,
        Green = 17,
        Red = 18,
        Brown = 19,
        Gold = 20
    }
}
