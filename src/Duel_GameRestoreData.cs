/*
 * Holds a snapshot of a game in progress: which player it is for, whose turn it is, the table
 * state, the pending action and each player's state. Its fields mirror Duel_TableGameData and
 * Duel_PlayerInfo. However, ownScience and earCards use string keys here, where Duel_PlayerInfo
 * uses int keys, so copying them back needs a key conversion.
 */
using System.Collections.Generic;

public class Duel_GameRestoreData
{
	public int playerId;

	public int resumeType;

	public int currentPlayerId;

	public Duel_GameRestoreData.Duel_RestoreTableData data;

	public class Duel_RestoreTableData
	{
		public int earAge;

		public int conflictIndicator;

		public int[] eraGameTable;

		public int[] activeDevelop;

		public int[] abandonDevelop;

		public int[] wonders;

		public int[] develops;

		public int[] abandonEra;

		public int turn;

		/// <summary>
		/// Starts as an empty object rather than null.
		/// </summary>
		public Duel_GameRestoreData.Duel_RestoreAction action = new Duel_GameRestoreData.Duel_RestoreAction();

		public List<Duel_GameRestoreData.Duel_RestorePlayerInfo> players;
	}

	public class Duel_RestorePlayerInfo
	{
		public int playerId;

		public int rGold;

		public int score;

		public int forcePoint;

		public int[] militaryGoldPunishment;

		public List<int> ownChainSign = new List<int>();

		public List<int> ownDevelop = new List<int>();

		public Dictionary<string, int> ownScience = new Dictionary<string, int>();

		public Duel_GameRestoreData.Duel_RestoreResourceBean resource = new Duel_GameRestoreData.Duel_RestoreResourceBean();

		public Duel_GameRestoreData.Duel_RestoreResourceBean resFixedCost = new Duel_GameRestoreData.Duel_RestoreResourceBean();

		public List<Duel_GameRestoreData.Duel_RestoreResourceBean> tempResource = new List<Duel_GameRestoreData.Duel_RestoreResourceBean>();

		public Dictionary<string, List<int>> earCards = new Dictionary<string, List<int>>();

		public List<Duel_WonderCardBean> wonders = new List<Duel_WonderCardBean>();
	}

	public class Duel_RestoreResourceBean
	{
		public int china;

		public int silk;

		public int clay;

		public int wood;

		public int stone;
	}

	/// <summary>
	/// Field names match Duel_BodyData keys such as actionType, from, rivalCards, rivalId and
	/// abandonType.
	/// </summary>
	public class Duel_RestoreAction
	{
		public int actionType;

		public int[] develop;

		public int from;

		public int[] abandonEra;

		public int[] rivalCards;

		public int rivalId;

		public int abandonType;
	}
}
