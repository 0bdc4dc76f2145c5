/// <summary>
/// One player's result at the end of a game: identity, seat, score, an int win flag, and the gold,
/// standing and experience added.
/// </summary>
public class Spice_PlayerResultClient
{
    public int userid;
    public string nickname;
    public string avatarUrl;
    public int seatnum;
    public int score;
    public int iswin;
    public int addGold;
    public int addStanding;
    public int addExp;
}
