/*
 * Carries a finished game's winner, win type and each player's score and rewards. InitData zeroes
 * a player's numbers but keeps playerId.
 */
using System.Collections.Generic;

public class Duel_GameOverData
{
	public List<Duel_GameOverData.Duel_GameOverPlayerInfo> playerlist;

	public int winner;

	public int winType;

	public class Duel_GameOverPlayerInfo
	{
		public int playerId;

		public int score;

		public int addExp;

		public int addGold;

		public int addStanding;

		public void InitData()
		{
			this.score = 0;
			this.addExp = 0;
			this.addGold = 0;
			this.addStanding = 0;
		}
	}
}
