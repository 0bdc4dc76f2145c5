/*
 * Names the develop skills, plus the ten develop card IDs 401 to 410 with their display names.
 * Duel_PlayerInfo.AddDevelopCard applies four of the skills at once, and Duel_TableGameData checks
 * ID 408 to add an extra conflict point.
 */
using System;

public class Duel_Develop
{
	public enum Skill
	{
		Win6Gold = 0,
		Win4Score = 1,
		Win7Score = 2,
		BuildWonderLessTwoResources = 3,
		OppoGoldForResourceToYou = 4,
		OneSpecialScience = 5,
		BuildBlueCardLessTwoResources = 6,
		GameOverWin3ScorePerScience = 7,
		ConflictExtraOne = 8,
		BuildWonderOnceMore = 9,
		ChainBuildEraCardWin4Gold = 10
	}

	/// <summary>
	/// These numbers are what Duel_PlayerInfo.ownDevelop stores and HasDevelopCard compares
	/// against.
	/// </summary>
	public class ID
	{
		public const int Farm = 401;

		public const int Civil = 402;

		public const int Business = 403;

		public const int Law = 404;

		public const int Craft = 405;

		public const int Math = 406;

		public const int Food = 407;

		public const int Military = 408;

		public const int Religion = 409;

		public const int Capital = 410;
	}

	public class Name
	{
		public const string Farm = "农林";

		public const string Civil = "土木";

		public const string Business = "商业";

		public const string Law = "律法";

		public const string Craft = "工艺";

		public const string Math = "数理";

		public const string Food = "美食";

		public const string Military = "军事";

		public const string Religion = "宗教";

		public const string Capital = "都城";
	}
}
