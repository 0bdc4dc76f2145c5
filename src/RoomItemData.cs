//房间列表项数据
public class RoomItemData
{
	/// <summary>
	/// These are plain fields with no defaults, so unlike RoomData.roomid an unset roomid here is
	/// 0, not -1.
	/// </summary>
	public int roomid;
	public string title;
	public int nowNum;
	public int maxNum;
	public int timeOut;
	public int status;
	public int gameMode;
	public int teamMode;
	public string password;
	public int bountyID;
	public int gold;	//奖励项的最高奖励
}
