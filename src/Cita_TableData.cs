/*
 * Shared table state: free and discarded cards, role lists, and killed and robbed role ids (-1 for
 * none); also a card's id, type, cost and count.
 */
using System.Collections.Generic;

[System.Serializable]
public class Cita_TableData  {

	public List<int>	freeCards = new List<int>() ;

	public List<int>	abandonCards = new List<int>();

	//当前能选择角色
	public List<int>	heroRoles = new List<int>();
	//已选择角色
	public List<int>	selectedHeroRoles = new List<int>();
	//本回合弃置角色
	public List<int>	hideHeroRoles = new List<int>();
	//本回合翻牌身份
	public List<int>	showHeroRoles = new List<int>();



	public int	killheroId = -1;

	public int	stealheroId = -1;

	public Cita_TableData() {
	}

	/// <summary>
	/// Resets only round state: the role lists and kill and steal ids; the free and abandoned card
	/// lists are kept.
	/// </summary>
	public void InitTableData() {
		heroRoles.Clear();
		selectedHeroRoles.Clear();
		hideHeroRoles.Clear();
		showHeroRoles.Clear();
		killheroId = -1;
		stealheroId = -1;
	}

}

public class Cita_CardData{

	public int		ID;						//卡牌UUID
	public int		type = 0;               //卡牌类型
	public int		cost = 0;												               //卡牌成本
	public int		num = 0;
}
