/// <summary>
/// 游戏状态 of the table in Stones and Bricks.
/// </summary>
public enum GameState
{
    Idle,
    Start,
    Wait,
    PlayerTurn,
    SelfChoosing,
    ChooseNoble,
    ChooseExtStone,
    PullStones,
    PutFortress,
    End
}
