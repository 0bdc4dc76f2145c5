/// <summary>
/// A profile with a nickname, an icon, three integer balances, and arrays of UserGameData and
/// GoodsData that may be null.
/// </summary>
public class PersonalData
{
	public string nickname;
	public string iconurl;
	public int gold;
	public int stone;
	public int meili;
	public UserGameData[] gamedatas;
	public GoodsData[] goods;
}
