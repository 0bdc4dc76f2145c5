/// <summary>
/// What Art_AnimManager runs once the playing animation ends.
/// </summary>
public enum NextActoin_Type
{
    NONE,
    HIT_CARD,
    BID_PRICE,
    HANDOUT_CARD,
    GAMEOVER
}
