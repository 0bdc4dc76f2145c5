//卡卡颂玩家
public class CCS_Player
{
    public int userid;
    /// <summary>
    /// None until InitPlayers gives a colour by seat order.
    /// </summary>
    public CCS_FlagColor flagColor = CCS_FlagColor.None;
    public int score;
}
