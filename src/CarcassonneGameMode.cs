//卡卡颂的玩法，数值即房间的 gameMode
public enum CarcassonneGameMode
{
    /// <summary>
    /// Values match the room's gameMode, which CCS_Data.InitNewTilemap casts directly.
    /// </summary>
    GAMEMODE_STANDARD = 0,  //基础版
    GAMEMODE_RIVER = 1      //河流扩展
}
