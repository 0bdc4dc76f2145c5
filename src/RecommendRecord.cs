/*
 * Holds one entry of the recommended report list: its ids, time, counts and title, plus the
 * players who took part, each kept as a nested CommentPlayer.
 */
using System.Collections.Generic;

//推荐战报列表项
public class RecommendRecord
{
	public int recordid;
	public int gameid;
	public long dateTime;
	public int playCount;
	public int supportCount;
	public int commentCount;
	public string strTitle;
	/// <summary>
	/// Starts as an empty list, so a new record can be iterated before any players are added.
	/// </summary>
	public List<CommentPlayer> commentPlayerList = new List<CommentPlayer>();

	//战报中的玩家
	public class CommentPlayer
	{
		public int userid;
		public string nickname;
		public string iconurl;
		public int sortnum;
		public int gold;
		public int exp;
		public int score;
		public int standings;
		public bool isescape;
		public bool iswin;
		public int recordid;
		public string gamereport;
	}
}
