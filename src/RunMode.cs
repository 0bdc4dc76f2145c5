//运行模式，引导，单机，联机，观战，回放
public enum RunMode
{
    None,
    Online,
    Watch,
    Replay,
    Tutorial,
    Single,
    Offline,
    Normal,
    Test,
    // Uno's card and colour dialogs name single play Local
    Local = Single,
}
