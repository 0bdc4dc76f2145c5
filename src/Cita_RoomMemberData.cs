/*
 * Room member lobby data plus that member's per-game stats record. Its flags default to not ready,
 * online and not speaking, with an empty title.
 */
using System.Collections.Generic;


public class Cita_RoomMemberData {

	public string	nickName;
	public int		userid;
	public string	iconUrl;
	public List<string> skinUrlList;					//皮肤贴图url列表
	public int		seatNum;
	public int		level;
	public bool		readyStatus = false;
	public bool		offLine = false;			
	public bool		speakStatus = false;			//是否正在说话
	public bool		isvip;//是否是vip
	public string title = string.Empty;//称号

	/// <summary>
	/// -1 stands for no voice id assigned yet.
	/// </summary>
	public int voiceMemberID = -1;//语音ID, 默认-1

	public Cita_UserGameData userGameData;
}


public class Cita_UserGameData {
	
	public int		gameid;
	public int		userid;
	public string	gamename;
	public string	gameiconurl;
	public int		score;                     //积分
	public int		exp;
	public int		level;                       //大段位
	public int		totalbout;                       //总场数
	public int		winbout;                      //总胜场数
	public int		losebout;                    //总负场数
	public int		escapebout;                  //总逃场数
	public int		standings;
	/// <summary>
	/// Starts false, so a new stats record counts as locked until it is set.
	/// </summary>
	public bool 	unlocked=false;//是否解锁

	public Cita_UserGameData() {
	}
}
