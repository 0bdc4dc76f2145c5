/// <summary>
/// Gold amounts 0, 2 and 5, the same values as the militaryGoldPunishment array set by
/// Duel_PlayerInfo.InitData.
/// </summary>
public class Duel_WarData
{
	public const int LOSED_GOLD_ZERO = 0;

	public const int LOSED_GOLD_TWO = 2;

	public const int LOSED_GOLD_FIVE = 5;
}
