/// <summary>
/// Science IDs 0 to 6, counted by Duel_PlayerInfo.AddScience; ID 0 comes from the OneSpecialScience
/// skill.
/// </summary>
public class Duel_Science
{
	public class ID
	{
		public const int Special = 0;

		public const int University = 1;

		public const int Luban = 2;

		public const int Tianwen = 3;

		public const int Wheel = 4;

		public const int Rigui = 5;

		public const int Danlu = 6;
	}
}
