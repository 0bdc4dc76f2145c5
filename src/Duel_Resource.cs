/// <summary>
/// Resource codes matched by the switch statements in Duel_PlayerInfo and Duel_ResourceBean.
/// </summary>
public class Duel_Resource
{
	public const int STONE = 1;

	public const int CLAY = 2;

	public const int WOOD = 3;

	public const int CHINA = 4;

	public const int SILK = 5;
}
