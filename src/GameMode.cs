//游戏模式
public enum GameMode
{
    Online,
    Guide,
    Single,
    History,
    AI,
    // 单机 under the names some games use for it
    PvE = Single,
    SinglePlay = Single,
    SinglePlayer = Single,
    Hint = Single,
}
