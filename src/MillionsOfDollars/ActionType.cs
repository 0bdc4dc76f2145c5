/*
 * Casting an ActionType to PlayerState yields the state it requests.
 */
namespace MillionsOfDollars
{
    /// <summary>
    /// 坚持或放弃，发送的是玩家的新状态
    /// </summary>
    public enum ActionType
    {
        Insist = PlayerState.Insist,
        Quit = PlayerState.Quit
    }
}
