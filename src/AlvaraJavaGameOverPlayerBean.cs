/// <summary>
/// One player's game-over result, keyed by userid, read by SetAddInfo.
/// </summary>
public class AlvaraJavaGameOverPlayerBean
{
    public int userid;

    public int standings;

    public int exp;

    public int gold;

    public int iswin;

    public bool isescape;

    public int sortnum;
}
