/*
 * Holds one seated room member: identity, appearance, seat, level, the ready, offline and speaking
 * flags, and a per-game data object.
 */
using System.Collections.Generic;

//房间成员（入座玩家）数据
public class RoomMemberData {

	public string	nickName;
	public int		userid;
	public string	iconUrl;
	/// <summary>
	/// Spice_PanelPlayer takes the skin from the first entry of skinUrlList, not from this field.
	/// </summary>
	public string	skinUrl;
	public List<string> skinUrlList = new List<string>();	//皮肤贴图url列表
	public int		seatNum;
	public int		level;
	public bool		readyStatus = false;
	public bool		offLine = false;
	public bool		speakStatus = false;			//是否正在说话
	public bool		isvip;//是否是vip
	public bool		isRobot;//是否是机器人
	public string title = string.Empty;//称号

	public int voiceMemberID = -1;//语音ID, 默认-1

	public UserGameData userGameData;
}
