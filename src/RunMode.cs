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
    Test,
    // single play against the computer, as Uno's card dialogs (Local) and Carcassonne's dialogs (Normal) name it
    Local = Single,
    Normal = Single,
}
