public class MrJack_Model {
	
}

/// <summary>
/// Field names match the room JSON keys from the server, so renaming one breaks parsing.
/// </summary>
public class RoomModel
{
	public string gameid;
	public int gametype;
	public int roomtime;
	public int nownum;
	public int roomid;
	public string roomtitle;
	public int issystem ;//房间是否是机器人
	public int roomstatus;//房间状态
}

public class HallData
{
	public int result;//返回码
	public string message ; //返回信息
	public int page ;//当前页数
	public int total ;//房间总数量
	public int totalPage ;//总页数
	/// <summary>
	/// The room list is kept as raw JsonData and is not mapped to RoomModel here.
	/// </summary>
	public LitJson.JsonData data ;//roomlist 的json数据
}

public class UserModel
{
	public string userid;		//用户ID	
	public string username;		//登录名	
	public string nickname;		//昵称	
	public string avatarurl;	//头像				
	public int level;			//最后登录的等级
	public int exp;				//最后经验
	public int total_game_number;	//总局数
	public int win_game_jack;		//赢的杰克局数		
	public int lose_game_jack;		//输的杰克局数		
	public int win_game_police;		//赢的警察局数		
	public int lose_game_police;	//输的警察局数	
	/// <summary>
	/// userid starts empty rather than null, so code can compare it before a login has filled it
	/// in.
	/// </summary>
	public UserModel( )
	{ 
		userid=string.Empty;
	}
}

public class CardLocation{
	
	public int chess_num;
	public int map_num;
}

public class Choosed_card{
	public int card;
	public int isjack;
}
