/// <summary>
/// Per-player score record: a total plus three further score values.
/// </summary>
public class Cita_PlayerScores{

	public int playerId;
	public int score;
	public int score1;
	public int score2;
	public int score3;
}
