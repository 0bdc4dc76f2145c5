/*
 * Holds the recommended report currently being watched, with the comments and likes that come with
 * it. Reset returns every field to its empty value between viewings.
 */
using System.Collections.Generic;

//正在观看的推荐战报：录像地址、弹幕和点赞
public class RecommendRecordInfo
{
	public int userid;
	public int gameid;
	public int recordid;
	public string gameReport;
	public long createTime;
	public List<Comment> commentList = new List<Comment>();
	public List<Support> supportList = new List<Support>();

	/// <summary>
	/// 退出回放时清空，recordid为0表示不是推荐战报
	/// </summary>
	public void Reset()
	{
		userid = 0;
		gameid = 0;
		recordid = 0;
		gameReport = null;
		createTime = 0;
		// The lists are cleared in place rather than replaced, so any code still holding a
		// reference to them also sees them empty.
		commentList.Clear();
		supportList.Clear();
	}

	//弹幕
	public class Comment
	{
		public int id;
		public bool bVIP;
		public int userid;
		public int recordid;
		public int step;
		public string comment;
		public long createTime;
		public string nickname;
	}

	//点赞
	public class Support
	{
		public int id;
		public int userid;
		public int recordid;
		public int step;
		public long createTime;
	}
}
