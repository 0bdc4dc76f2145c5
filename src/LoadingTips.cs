/*
 * Pairs a game id with the tip lines shown while that game loads.
 */
using System.Collections.Generic;

//一个游戏加载时的提示语
public class LoadingTips
{
	public int tipsGameID;
	public List<string> loadingTipsList = new List<string>();
}
