//资讯数据项
public sealed class  InfoItemData
{
	public int id;
	public string infoTitle;
	public string infoTitleImageUrl;
	public string infoUrl;
	public int infoOwnerId;
	public string infoOwner;
	/// <summary>
	/// infoCreateDate is a plain string rather than a date type, and nothing in this class parses
	/// or checks it.
	/// </summary>
	public string infoCreateDate;
	public int commentNum;
	public int infoType;
	public int gameid;
}
