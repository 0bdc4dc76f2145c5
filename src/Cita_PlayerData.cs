/*
 * Holds one player's seat, money, score, hero role, skills and cards, and is serializable with a
 * default constructor. ResetHeroInfo rebuilds the per-role state. It clears both skill maps and
 * the key list and resets the build and pick counts to 1. It then adds the role's skills, and
 * special building skills based on the buildCards already present. The skill maps are keyed by the
 * skill id's decimal string, while skillKeys holds the same hero skill ids as ints in insertion
 * order.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// 玩家数据索引
/// </summary>
[System.Serializable]
public class Cita_PlayerData  {

	// Read-only properties rather than constants, so the player data still maps from JSON.
	public static int CARD_SKILL_100 { get { return Cita_Skill.Card_TieJiangPu; } }	//铁匠铺技能
	public static int CARD_SKILL_101 { get { return Cita_Skill.Card_ShiYanShi; } }	//实验室技能

	public string		nickName;                     //昵称
	public int			userid;                       //用户id
	public string		iconUrl;                      //头像
	public List<string> skinUrlList;					//皮肤贴图url列表
	public int			seatNum;                      //座位号

	public bool			isvip;//是否是vip
	public int		coin;									//剩余钱
	public int		score;									//所得分数
	//角色信息
	public int		heroid;									//角色身份
	public bool		isHeroAppear;							//角色是否翻牌
	/// <summary>
	/// Keyed by skill id as a string, e.g. Hero_Kill gives "0"; ResetHeroInfo sets crown, guard,
	/// trade and three-build to true and the rest to false.
	/// </summary>
	public Dictionary<string,bool>	skill = new Dictionary<string,bool>();						//技能集 key =技能编号  bool = 是否可用

	//卡牌信息
	public List<int>	cards = new List<int>();									//手牌
	public List<int>	buildCards = new List<int>();							//建筑牌
	/// <summary>
	/// ResetHeroInfo fills this from buildCards, so a building added after that call has no entry
	/// until the next reset.
	/// </summary>
	public Dictionary<string,bool>	cardSkill = new Dictionary<string,bool>();						//技能集 key =技能编号  bool = 是否可用

	//添加此变量用于储存skill字典的keys值
	public List<int>	skillKeys = new List<int>();
	/// <summary>
	/// Reset to 1 on each ResetHeroInfo; the Architect role raises it to 3.
	/// </summary>
	public int 	buildNum = 1;					//建造建筑牌次数
	public int	pickNum = 1;					//抽取建筑牌次数

	public Cita_PlayerData() {
	}


	/// <summary>
	/// 重置英雄信息
	/// </summary>
	public void ResetHeroInfo(int heroid,bool isHeroAppear){

		this.heroid = heroid;
		this.isHeroAppear = isHeroAppear;

		// Clearing first lets the Add calls below run on every reset; Dictionary.Add throws on a
		// duplicate key, so a second reset would fail without it.
		skill.Clear();
		skillKeys.Clear();
		cardSkill.Clear();
		buildNum = 1;
		pickNum = 1;

		// An id with no case, including None (0), adds no hero skills.
		switch (heroid) {
		case Cita_HeroRole.Killer:
			{		
				skill.Add(Cita_Skill.Hero_Kill.ToString(),false);

				skillKeys.Add(Cita_Skill.Hero_Kill);
				break;
			}
		case Cita_HeroRole.Thief:
			{		
				skill.Add(Cita_Skill.Hero_Steal.ToString(),false);
				skillKeys.Add(Cita_Skill.Hero_Steal);

				break;
			}
		case Cita_HeroRole.Magician:
			{		
				skill.Add(Cita_Skill.Hero_ResetCards.ToString(),false);
				skill.Add(Cita_Skill.Hero_ExchangeCards.ToString(),false);

				skillKeys.Add(Cita_Skill.Hero_ResetCards);
				skillKeys.Add(Cita_Skill.Hero_ExchangeCards);

				break;
			}
		case Cita_HeroRole.King:
			{		
				skill.Add(Cita_Skill.Hero_Tax_King.ToString(),false);
				skill.Add(Cita_Skill.Hero_Crown.ToString(),true);

				skillKeys.Add(Cita_Skill.Hero_Tax_King);
				skillKeys.Add(Cita_Skill.Hero_Crown);

				break;
			}
		case Cita_HeroRole.Monk:
			{		
				skill.Add(Cita_Skill.Hero_Tax_Monk.ToString(),false);
				skill.Add(Cita_Skill.Hero_Guard.ToString(),true);
				skillKeys.Add(Cita_Skill.Hero_Tax_Monk);
				skillKeys.Add(Cita_Skill.Hero_Guard);

				break;
			}
		case Cita_HeroRole.Businessman:
			{		
				skill.Add(Cita_Skill.Hero_Tax_Businessman.ToString(),false);
				skill.Add(Cita_Skill.Hero_Trade.ToString(),true);

				skillKeys.Add(Cita_Skill.Hero_Tax_Businessman);
				skillKeys.Add(Cita_Skill.Hero_Trade);

				break;
			}
		case Cita_HeroRole.Architect:
			{		
				skill.Add(Cita_Skill.Hero_GainCards2.ToString(),false);
				skill.Add(Cita_Skill.Hero_BuildCards3.ToString(),true);

				skillKeys.Add(Cita_Skill.Hero_GainCards2);
				skillKeys.Add(Cita_Skill.Hero_BuildCards3);

				// Architect is the only role that changes a count here; pickNum stays 1 for every
				// role.
				buildNum = 3;
				break;
			}
		case Cita_HeroRole.General:
			{		
				skill.Add(Cita_Skill.Hero_Tax_General.ToString(),false);	
				skill.Add(Cita_Skill.Hero_DestroyCard1.ToString(),false);	
				skillKeys.Add(Cita_Skill.Hero_Tax_General);
				skillKeys.Add(Cita_Skill.Hero_DestroyCard1);

				break;
			}
		}


		//特殊卡牌技能

		if(buildCards.Contains(Cita_UniqueCardID.TieJiangPu)){
			// Reads the building list already on the player, so buildCards must be set before this
			// call; e.g. buildCards [22, 5] adds the key "100" for building 22.
			cardSkill.Add(Cita_Skill.Card_TieJiangPu.ToString(),false);	
		}

		if(buildCards.Contains(Cita_UniqueCardID.ShiYanShi)){
			cardSkill.Add(Cita_Skill.Card_ShiYanShi.ToString(),false);	
		}

	}

}
