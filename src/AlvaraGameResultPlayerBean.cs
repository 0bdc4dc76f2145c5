/// <summary>
/// A player bean extended with per-game gains, score, and win and escape flags.
/// </summary>
public class AlvaraGameResultPlayerBean : AlvaraBasePlayerBean
{
    public int isWin;

    public int addGold;

    public int addStanding;

    public int addExp;

    public int score;

    public bool isEscape;
}
