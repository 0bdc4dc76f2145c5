/// <summary>
/// Holds one game's descriptive, player-count, duration, rating and lock data as public fields that
/// are never validated or derived from one another. The one piece of behaviour is the read-only
/// GameDifficultyCH property, which turns the numeric difficulty index into a display label.
/// </summary>
public class GameItemData
{
	//玩法列表不使用的数据
	public int gameRanking;
	public int recommendStatus; //推荐状态 1(推荐) 0（无所谓） -1（不推荐）
	public int recommendNum; //推荐数量
	public int unRecommendNum; //不推荐数量
	public string gameNameEn;
	public string gameDescription; //游戏描述
	public string gameVideoUrl;
	public string gameRuleUrl;

	//大厅列表使用的数据
	public int id;
	public int gameLaunchId;
	public string gameNameCh;
	public int gameMinPlayer;
	public int gameOptimumPlayer;
	public int gameMaxPlayer;
	public int gameMinDuration;
	public int gameMaxDuration;
	public double gameGrade;
	public int gameDifficultyIndex;
	public int commentNum;
	public string gameIcon;
	public string gameCover;
	public string gameIntro;
	public int gameOnlineNum;
	public int gameBelongType; //1-谁是卧底；2-心脏病
	public bool unLocked;
    public int markType; //0-不展示 1-新出 2-推荐

	public string GameDifficultyCH
	{
		get
		{
			// Indexes 1 to 4 map to fixed labels, so index 3 returns 中度策略. Any other value,
			// including 0 or a negative, reaches the default and returns 未知.
			switch(gameDifficultyIndex)
			{
			case 1:
				return "毛线";
			case 2:
				return "轻度策略";
			case 3:
				return "中度策略";
			case 4:
				return "重度策略";
			default:
				break;
			}

			return "未知";
		}
	}


}
