/// <summary>
/// Carries one player's end-of-game result: gold, standing and experience gains, identity, win
/// flag, sort order, and a score breakdown that starts non-null.
/// </summary>
public class Cita_GameOverPlayerResult {

	public int addGold;
	public int addStanding;
	public int addExp;
	public int playerId;
	public string avatarUrl;
	public string nickname;
	public int iswin;
	public int sortnum;
	public Cita_GameOverPlayerResult.ScoreSet scoreSet = new Cita_GameOverPlayerResult.ScoreSet();



	public class ScoreSet{
		public int buildScore;
		public int fiveTypeScore;
		public int firstFinishScore;
		public int otherFinishScore;
		public int specialScore;
		public int totalScore;
		public int lastHeroid;
	}


}
