/// <summary>
/// 表情类型
/// </summary>
public enum Art_EmojiType
{
    SELL_SUCCESS,
    BUY_SUCCESS,
    BUY_FAIL,
    CARD_UNION
}
