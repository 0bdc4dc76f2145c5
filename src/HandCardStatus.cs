/// <summary>
/// What a click on a hand card does: nothing (not this player's turn), play it, discard it, or
/// pick the card to play twice (throne room).
/// </summary>
public enum HandCardStatus
{
    OutTurn,
    DaPai,//打牌
    QiPai,//弃牌
    WangZuo//王座厅
}
