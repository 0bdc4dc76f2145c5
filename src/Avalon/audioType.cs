namespace Avalon
{
    /// <summary>
    /// 语音类型
    /// </summary>
    public enum audioType
    {
        LoyalWin,
        LackeyWin
    }
}
