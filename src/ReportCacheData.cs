/// <summary>
/// Pairs a game id with an info URL, with only two public fields and no behaviour.
/// </summary>
public class ReportCacheData
{
	public int gameid;
	public string infourl;
}
