/*
 * Describes one develop card: its ID, name, text and the skills it grants. AddSkill appends skills
 * in order, and ToString prints them after the name.
 */
using System.Collections.Generic;

public class Duel_DevelopCard_Data
{
	public int ID;

	public string name;

	public string description;

	public List<Duel_Develop.Skill> developSkill = new List<Duel_Develop.Skill>();

	public Duel_DevelopCard_Data()
	{
	}

	public Duel_DevelopCard_Data(int ID, string name)
	{
		this.ID = ID;
		this.name = name;
	}

	public void SetBaseInfo(int ID, string name)
	{
		this.ID = ID;
		this.name = name;
	}

	public void AddSkill(Duel_Develop.Skill skill)
	{
		this.developSkill.Add(skill);
	}

	/// <summary>
	/// Example: ID 401 with Win6Gold and Win4Score gives "ID:401 name:" followed by the name, then
	/// " Win6Gold Win4Score".
	/// </summary>
	public override string ToString()
	{
		string text = string.Empty;
		foreach (Duel_Develop.Skill skill in this.developSkill)
		{
			text = text + " " + skill.ToString();
		}
		return string.Concat(new object[]
		{
			"ID:",
			this.ID,
			" name:",
			this.name,
			text
		});
	}
}
