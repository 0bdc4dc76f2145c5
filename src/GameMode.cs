//游戏模式
public enum GameMode
{
    Online,
    Guide,
    Single,
    History,
    PvE,
    AI,
    SinglePlay,
    SinglePlayer,
    Hint,
}
