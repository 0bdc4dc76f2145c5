using System.Collections.Generic;

//一个游戏的奖励项
public class BountyInfos
{
	public int gameid;
	/// <summary>
	/// The list starts empty, never null, so callers can add to it at once.
	/// </summary>
	public List<BountyInfoItem> bountyInfoItemList = new List<BountyInfoItem>();
}
