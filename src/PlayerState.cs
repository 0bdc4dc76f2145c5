//玩家状态
public enum PlayerState
{
    /// <summary>
    /// None is -1, so default(PlayerState), which is 0, reads as Normal and not as None.
    /// </summary>
    None = -1,
    Normal = 0,     //正常
    Insist = 1,     //坚持
    Quit = 2,       //放弃
    Conflict = 3,   //冲突
}
