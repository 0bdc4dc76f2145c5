/// <summary>
/// Integer codes for element kinds: era card colours 1 to 7, then wonder as 8 and gold as 9.
/// </summary>
public class Duel_Element_Type
{
	public const int EraCard_Gray = 1;

	public const int EraCard_Brown = 2;

	public const int EraCard_Yellow = 3;

	public const int EraCard_Red = 4;

	public const int EraCard_Green = 5;

	public const int EraCard_Blue = 6;

	public const int EraCard_Purple = 7;

	public const int Wonder = 8;

	public const int Gold = 9;
}
