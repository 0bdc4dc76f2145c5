/// <summary>
/// costMoney is an int, and vipDays is the number of VIP days it buys.
/// </summary>
public class VIPInfoData
{
	public int id;
	public string title;
	public string iconUrl;
	public int costMoney;
	public int vipDays;
}
