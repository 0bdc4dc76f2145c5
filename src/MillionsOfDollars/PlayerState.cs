/*
 * Casting an int state from the data class gives the matching member; Conflict (3) has no constant
 * there.
 */
namespace MillionsOfDollars
{
    /// <summary>
    /// 玩家状态，与MillionsOfDollars_Data.PlayerState的值相同
    /// </summary>
    public enum PlayerState
    {
        Normal = MillionsOfDollars_Data.PlayerState.STATE_NORMAL,
        Insist = MillionsOfDollars_Data.PlayerState.STATE_DINGZHANG,
        Quit = MillionsOfDollars_Data.PlayerState.STATE_QUIT,
        Conflict = 3
    }
}
