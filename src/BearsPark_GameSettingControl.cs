/// <summary>
/// Holds one shared set of game settings, created on the first Instance() call. The public fields
/// can be changed, and every caller sees the same values: Online mode and 2 players by default.
/// </summary>
public class BearsPark_GameSettingControl
{
    public GameMode mode = GameMode.Online;
    public int playerNum = 2;
    public string title;
    public int timeout;

    private static BearsPark_GameSettingControl settingControl;

    public static BearsPark_GameSettingControl Instance()
    {
        if(settingControl == null)
        {
            settingControl = new BearsPark_GameSettingControl();
        }
        return settingControl;
    }
}
