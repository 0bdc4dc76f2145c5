/// <summary>
/// Codes for where an OR resource may be used: anywhere, on wonders only, or on blue era cards
/// only.
/// </summary>
public class Duel_ORResourceUsedType
{
	public const int TYPE_ALL = 0;

	public const int TYPE_WONDER = 1;

	public const int TYPE_EraCard_Blue = 2;
}
