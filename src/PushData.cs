//推送处理业务通用数据结构
public class PushData
{
	//邀请
	public string inviteid;
	public string alert;
	/// <summary>
	/// Every field is a string, including ids such as fromid, gameid and roomid, so numeric use
	/// needs parsing first.
	/// </summary>
	public string fromid;
	public string fromnick;
	public string gameid;
	public string gamename;
	public string invitetype;
	public string roomid;
	public string roomname;
	public string password;

	//资讯分享
	public string pushtype;
	public string url;
	public string title;
	public string urldesc;

	/// <summary>
	/// reportTxt and content belong to neither commented group.
	/// </summary>
	public string reportTxt;
    public string content;
}
