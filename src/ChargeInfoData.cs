/// <summary>
/// One charge option: an id, a title, an icon URL, an integer money cost and a diamond count.
/// </summary>
public class ChargeInfoData
{
	public int id;
	public string title;
	public string iconUrl;
	public int costMoney;
	public int diamondNum;
}
