/*
 * Holds one wonder card as ParseCardData fills it: the resource codes needed to build it and the
 * gains listed in Worth. ToString prints the ID, the name and every Worth field, but leaves out
 * need.resources and the description.
 */
using UnityEngine;

public class Duel_WonderCard_Data
{
	public int ID;

	public string name;

	public string description;

	public Duel_WonderCard_Data.Need need = new Duel_WonderCard_Data.Need();

	public Duel_WonderCard_Data.Worth worth = new Duel_WonderCard_Data.Worth();

	public override string ToString()
	{
		return string.Concat(new object[]
		{
			"ID:",
			this.ID,
			" name:",
			this.name,
			" worth.gold:",
			this.worth.gold,
			" worth.oppoLoseGold:",
			this.worth.oppoLoseGold,
			" worth.score:",
			this.worth.score,
			" worth.conflict:",
			this.worth.conflict,
			" worth.oneAbandonDevelopSignIn3:",
			this.worth.oneAbandonDevelopSignIn3,
			" worth.orResources:",
			Duel_Data.ArrayToString(this.worth.orResources),
			" worth.onceMore:",
			this.worth.onceMore,
			" worth.oppoLoseOneElement:",
			this.worth.oppoLoseOneElement,
			" worth.oneAbandonCard:",
			this.worth.oneAbandonCard
		});
	}

	public class Need
	{
		public int[] resources;
	}

	public class Worth
	{
		public int gold;

		public int oppoLoseGold;

		public int score;

		public int conflict;

		public int oneAbandonDevelopSignIn3;

		/// <summary>
		/// Null when the table row leaves this field empty.
		/// </summary>
		public int[] orResources;

		public int onceMore;

		public int oppoLoseOneElement;

		public int oneAbandonCard;
	}
}
