/// <summary>
/// Holds string key constants whose values equal their own names, covering fields such as the code,
/// body, timeout, user and hero ids, card and skill data, skill results, game over, player and
/// table data, hero role lists, recovery data, gold and error flags. Because each value is a
/// literal, renaming a constant leaves its key unchanged.
/// </summary>
public class Cita_BodyData {

	public const string code 					= "code";
	public const string body					= "body";
	public const string timeout					= "timeout";
	public const string userid					= "userid";
	public const string targetUserid			= "targetUserid";
	public const string heroid					= "heroid";
	public const string targetHeroid			= "targetHeroid";
	public const string cardid					= "cardid";
	public const string skillid					= "skillid";
	public const string cards					= "cards";
	public const string skilldata				= "skilldata";
	public const string skillresult				= "skillresult";
	public const string gameOver				= "gameOver";
	public const string playerDatas  			= "playerDatas";
	public const string tableData  				= "tableData";
	public const string heroRoles  				= "heroRoles";
	public const string hideHeroRoles			= "hideHeroRoles";
	public const string showHeroRoles			= "showHeroRoles";
	public const string gameRecoverData			= "gameRecoverData";
	public const string fromserver			    = "fromserver";
	public const string goldnum					= "goldnum";
	public const string cardids					= "cardids";
	public const string isLast					= "isLast";
	public const string dataError				= "dataError";
}
