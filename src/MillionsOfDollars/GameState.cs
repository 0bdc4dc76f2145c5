/*
 * Ready matches a zero gameState; Start equals the SPEAK flow value.
 */
namespace MillionsOfDollars
{
    /// <summary>
    /// 游戏状态：准备（两轮之间），开始（讨论阶段，与StateFlow.SPEAK相同）
    /// </summary>
    public enum GameState
    {
        Ready = 0,
        Start = MillionsOfDollars_Data.StateFlow.SPEAK
    }
}
