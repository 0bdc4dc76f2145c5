/// <summary>
/// Integer ids for the eight hero roles, 1 to 8, with 0 for none; ResetHeroInfo switches on these
/// to grant skills.
/// </summary>
public class Cita_HeroRole
{
	
	public const int None			 				= 0;
	public const int Killer			                = 1;
	public const int Thief			                = 2;
	public const int Magician						= 3;
	public const int King			                = 4;
	public const int Monk			                = 5;
	public const int Businessman					= 6;
	public const int Architect						= 7;
	public const int General                        = 8;

}
