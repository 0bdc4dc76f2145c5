/*
 * Skill-use request and result payloads. Ids default to -1 rather than 0, since 0 is the valid
 * skill Hero_Kill, and the lists start empty.
 */
using System.Collections.Generic;

public class Cita_SkillData{


	public int	skillid = -1;

	public int targetUserid = -1;//目标用户
	
	public int	targetHeroid = -1;

	public List<int> cards = new List<int>();

	//Hero_ResetCards  abandonCards
	//Hero_ExchangeCards  cards
	//Hero_Tax_King ~ Hero_Trade  destroyCard

	public int destroyCardid = -1;

	public List<int> abandonCards = new List<int>();



	public Cita_SkillData() {}

	public Cita_SkillData(int skillid) {
		this.skillid = skillid;
	}
}

public class Cita_SkillResult{
	public int coin;//奖励金币
	public List<int> cards = new List<int>();
}
