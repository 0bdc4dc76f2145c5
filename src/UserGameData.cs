//用户游戏相关的数据
public class UserGameData
{
	public int gameid; //哪一款游戏的成绩数据
	/// <summary>
	/// Paired with gameid, this identifies whose results for which game are held.
	/// PersonalData.gamedatas carries an array of these.
	/// </summary>
	public int userid;
	public string gamename;
	public string gameiconurl;
	public int score;
	public int exp;
	public int level;
	/// <summary>
	/// The four bout counters are stored independently, and nothing here keeps them summing to or
	/// matching one another.
	/// </summary>
	public int totalbout;
	public int winbout;
	public int losebout;
	public int escapebout;
	public int standings;
	public bool unlocked;
}

/// <summary>
/// One goods entry, also used by PersonalData.goods. Gold and diamond amounts are separate int
/// fields, and nothing here checks their range.
/// </summary>
public class GoodsData
{
	public int id;
	public int classid; //在商品列表中的分组（头像、玩具等）
	public string goodsname;
	public string goodsdec;
	public int goodstype;
	public string iconurl;
	public string userurl;
	public string gameurl;
	public int goldnum;
	public int diamondNum;
	public int sex;
	public bool canbuy;
	public bool issingle;
	public int keepdays;
	public int goodsnum;
	public bool isweared;
}

/// <summary>
/// Identifies one room looker by userid, icon URL and nickname only.
/// </summary>
public class RoomLookerData
{
	public int userid;
	public string iconurl;
	public string nickname;
}

public class RankItemData
{
	public int userid;
	public string nickname;
	public string iconUrl;
	/// <summary>
	/// Carries the ranked figure as a single int with no unit recorded here.
	/// </summary>
	public int value;
}

/// <summary>
/// One player's result row for a recorded game; the per-field meanings are given by the inline
/// comments.
/// </summary>
public class RecordPlayerData
{
	public int userid;
	public string nickname;
	public int sortnum; //表示该玩家在游戏中的号码牌（如：德国心脏病先出的是几号）
	public int gold; //该局游戏赚取的金币
	public int exp; //该局游戏赚取的经验
	public int score; //玩家的绝对积分
	public int standings; //玩家的名次
	public bool isescape; //玩家是否逃跑
	public bool iswin; //玩家是否是胜利者
}
//聊天消息项数据
public class ChatItemData
{
	public bool bPlayed;
	public string userName;
	public string content;
}
