/*
 * Counts five resource amounts for one card, with a reset to zero and a one-line text dump of all
 * five values.
 */
using UnityEngine;

public class Duel_BuildCardResourece
{
	public int silk;

	public int china;

	public int wood;

	public int clay;

	public int stone;

	public void InitData()
	{
		this.china = 0;
		this.silk = 0;
		this.clay = 0;
		this.stone = 0;
		this.wood = 0;
	}

	/// <summary>
	/// Example: silk 1 and the rest 0 gives "Duel_BuildCardResourece =  silk = 1 china = 0 wood = 0
	/// clay = 0 stone = 0".
	/// </summary>
	public string ToStrig()
	{
		string text = string.Concat(new object[]
		{
			"Duel_BuildCardResourece =  silk = ",
			this.silk,
			" china = ",
			this.china,
			" wood = ",
			this.wood,
			" clay = ",
			this.clay,
			" stone = ",
			this.stone
		});
		return text;
	}
}
