/*
 * Holds one history entry with its players, which SortList puts into rank order.
 */
using System.Collections.Generic;

//战绩数据项
public class RecordItemData
{
	public int recordID;
	public string recordUrl;
	public long dateTime;
	public bool isOwn;			//是否已收藏
	public int hotSort = -1;	//热榜名次，-1表示未推荐
	public int newSort = -1;	//新榜名次，-1表示未推荐
	public List<RecordPlayerData> recordPlayerList = new List<RecordPlayerData>();

	/// <summary>
	/// 玩家按名次排列
	/// </summary>
	public void SortList()
	{
		// Sorts ascending by sortnum, so sortnum values 3, 1, 2 become 1, 2, 3. List.Sort is not
		// stable, so two players with equal sortnum may swap.
		recordPlayerList.Sort((a, b) => a.sortnum.CompareTo(b.sortnum));
	}
}
