/// <summary>
/// Plain data holder for a version number, several URLs, flags and message texts.
/// </summary>
public class SystemConfig
{
	public int version ; 
	public string updateurl;
	public string ruleintroduceurl;
	public int istest;
	public int forceupdate;
	public string updatemessage;
	public string shareurl;
	public string notification;
	public string shareimgurl;
}
