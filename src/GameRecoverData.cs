using System.Collections.Generic;

/// <summary>
/// State needed to rebuild an auction in progress after a reconnect.
/// </summary>
public class GameRecoverData
{
	public int currentPlayerId;//当前出牌的玩家
	public int[] currentCardNo;//当前牌编号
	public List<Art_PlayerInfo> players;//玩家列表



	public List<TableCardInfo> artRanking;//历史艺术排行
	public bool isUnion;//是否联合竞拍

	//1：快速竞拍牌 2：一轮制 3：暗价竞牌 4：定价竞牌 5：联合竞拍（中拍竞拍）
	public int currentAuctionWay;//'当前玩法',
	public int currentPrice;//'当前价格',
	public int currentAuctionSeason;//'当前竞拍第几器'
	public int playerId;//出价的玩家编号
	public int timeLeft;//给出出价的玩家倒计时，暂时不用
	/// <summary>
	/// Keys are strings, so player IDs have to be turned into text to look up a bid.
	/// </summary>
	public Dictionary<string,int> biddingMap;//出价map
	public int unionInitiator;//联合竞拍发起人
	public int auctionInitiator;//竞拍发起人
	public bool isMovie; //是否回放
}
