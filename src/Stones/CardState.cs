namespace Stones
{
    /// <summary>
    /// 卡牌状态: IsShowing on the table, IsOrder reserved by a player, None for a card just drawn
    /// from a deck to be reserved.
    /// </summary>
    public enum CardState
    {
        IsShowing,
        IsOrder,
        None
    }
}
