/// <summary>
/// GiftItemData lists a gift's text, icon and three integer amounts, while ReceiveGiftData links a
/// userid, a targetuserid and a giftid.
/// </summary>
public class GiftItemData
{
	public int id;
	public string title;
	public string info;
	public string iconUrl;
	public int meili;
	public int diamond;
	public int gold;
}

public class ReceiveGiftData
{
	public int userid;
	public int targetuserid;
	public int giftid;
}
