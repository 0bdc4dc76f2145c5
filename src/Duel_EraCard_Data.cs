/*
 * Holds one era card's data: its type, age and name, what it needs to be built and what it yields.
 * Need groups the cost and Worth groups the gains. The two reward classes describe gold or score
 * granted per element of the given types. ToString writes every field on one line.
 */
using UnityEngine;

public class Duel_EraCard_Data
{
	public int ID;

	public int type;

	public int eraAge;

	public string name;

	public string description;

	public Duel_EraCard_Data.Need need = new Duel_EraCard_Data.Need();

	public Duel_EraCard_Data.Worth worth = new Duel_EraCard_Data.Worth();

	/// <summary>
	/// Arrays go through Duel_Data.ArrayToString, so null or empty arrays print as "null". Null
	/// reward objects also print as "null" instead of being dereferenced.
	/// </summary>
	public override string ToString()
	{
		return string.Concat(new object[]
		{
			"ID:",
			this.ID,
			" type:",
			this.type,
			" eraAge:",
			this.eraAge,
			" name:",
			this.name,
			" need.resources:",
			Duel_Data.ArrayToString(this.need.resources),
			" need.gold:",
			this.need.gold,
			" need.chainEraCardID:",
			this.need.chainEraCardID,
			" worth.gold:",
			this.worth.gold,
			" worth.chainEraCardID:",
			this.worth.chainEraCardID,
			" worth.score:",
			this.worth.score,
			" worth.scienceID:",
			this.worth.scienceID,
			" worth.conflict:",
			this.worth.conflict,
			" worth.resources:",
			Duel_Data.ArrayToString(this.worth.resources),
			" worth.orResources:",
			Duel_Data.ArrayToString(this.worth.orResources),
			" worth.oneResources:",
			Duel_Data.ArrayToString(this.worth.oneResources),
			" worth.reward:{",
			(this.worth.reward != null) ? string.Concat(new object[]
			{
				"elementType:",
				this.worth.reward.elementType,
				" eachWinGold:",
				this.worth.reward.eachWinGold
			}) : "null",
			"} worth.advReward:{",
			(this.worth.advReward != null) ? string.Concat(new object[]
			{
				"elementTypes:",
				Duel_Data.ArrayToString(this.worth.advReward.elementTypes),
				" eachWinGold:",
				this.worth.advReward.eachWinGold,
				" eachWinScore:",
				this.worth.advReward.eachWinScore
			}) : "null",
			"}"
		});
	}

	/// <summary>
	/// resources lists one Duel_Resource code per unit needed, in the same 1 to 5 range that
	/// Duel_ResourceBean counts.
	/// </summary>
	public class Need
	{
		public int[] resources;

		public int gold;

		public int chainEraCardID;
	}

	public class Worth
	{
		public int gold;

		public int chainEraCardID;

		public int score;

		public int scienceID;

		public int conflict;

		public int[] resources;

		public int[] orResources;

		public int[] oneResources;

		public Duel_EraCard_Data.SameTypeReward reward;

		public Duel_EraCard_Data.AdvancedSameTypeReward advReward;
	}

	public class SameTypeReward
	{
		public int elementType;

		public int eachWinGold;
	}

	public class AdvancedSameTypeReward
	{
		public int[] elementTypes;

		public int eachWinGold;

		public int eachWinScore;
	}
}
