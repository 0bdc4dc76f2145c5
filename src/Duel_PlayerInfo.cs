/*
 * Tracks one player's duel state: gold, score, resources with their purchase prices, develop
 * cards, sciences, chain flags, wonders and era cards. Resource codes 1 to 5 follow Duel_Resource.
 * Adding or removing resources on one player rewrites prices in the other player's
 * Duel_ResourceBean, so both players' objects change together. AddFixedResources pins a price at
 * 1, which AddResources then leaves alone.
 */
using System.Collections.Generic;
using UnityEngine;

public class Duel_PlayerInfo
{
	public int playerId;

	public string nickname;

	public bool isVip;

	public string avatarurl;

	public int rGold;

	public int score;

	public int forcePoint;

	/// <summary>
	/// Set to {0, 2, 5} by InitData, the same values as Duel_WarData; null before InitData runs.
	/// </summary>
	public int[] militaryGoldPunishment;

	public List<int> chainFlag = new List<int>();

	/// <summary>
	/// resourceNum counts this player's own production. resourcePrice is written from the other
	/// player's counts through AddResources and RemoveResources, or pinned at 1 by
	/// AddFixedResources.
	/// </summary>
	public Duel_ResourceBean resource = new Duel_ResourceBean();

	public Duel_ResourceBean resFixedCost = new Duel_ResourceBean();

	public List<Duel_ResourceBean> tempResource = new List<Duel_ResourceBean>();

	public List<int> ownDevelop = new List<int>();

	/// <summary>
	/// Maps a science ID to its count; key 0 is the special science.
	/// </summary>
	public Dictionary<int, int> ownScience = new Dictionary<int, int>();

	public Dictionary<int, Duel_WonderCardBean> wonders = new Dictionary<int, Duel_WonderCardBean>();

	/// <summary>
	/// Era card IDs grouped by card type.
	/// </summary>
	public Dictionary<int, List<int>> earCards = new Dictionary<int, List<int>>();

	/// <summary>
	/// Sets starting gold to 7 and every resource price to 2, clears all the lists and
	/// dictionaries, and sets the war penalty array.
	/// </summary>
	public void InitData()
	{
		this.rGold = 7;
		this.score = 0;
		this.chainFlag.Clear();
		this.resource.rsChina.resourceNum = 0;
		this.resource.rsChina.resourcePrice = 2;
		this.resource.rsClay.resourceNum = 0;
		this.resource.rsClay.resourcePrice = 2;
		this.resource.rsSilk.resourceNum = 0;
		this.resource.rsSilk.resourcePrice = 2;
		this.resource.rsStone.resourceNum = 0;
		this.resource.rsStone.resourcePrice = 2;
		this.resource.rsWood.resourceNum = 0;
		this.resource.rsWood.resourcePrice = 2;
		// A price of 0 in resFixedCost means no fixed price; AddFixedResources sets it to 1.
		this.resFixedCost.rsChina.resourcePrice = 0;
		this.resFixedCost.rsClay.resourcePrice = 0;
		this.resFixedCost.rsSilk.resourcePrice = 0;
		this.resFixedCost.rsStone.resourcePrice = 0;
		this.resFixedCost.rsWood.resourcePrice = 0;
		this.tempResource.Clear();
		this.ownDevelop.Clear();
		this.ownScience.Clear();
		this.wonders.Clear();
		this.earCards.Clear();
		this.militaryGoldPunishment = new int[]
		{
			0,
			2,
			5
		};
	}

	/// <summary>
	/// For each code, adds one to this player's count and reprices that resource for the opponent
	/// as 2 plus the new count. Example: with 1 stone, adding {1} gives 2 stone and sets the
	/// opponent's stone price to 4. A price already at 1 or below, as set by AddFixedResources,
	/// becomes 1 instead. Codes outside 1 to 5 are ignored, but oppoResource must be non-null once
	/// a valid code appears.
	/// </summary>
	public void AddResources(int[] cardResources, Duel_ResourceBean oppoResource)
	{
		if (cardResources != null)
		{
			foreach (int num in cardResources)
			{
				switch (num)
				{
				case 1:
					this.resource.rsStone.resourceNum++;
					if (oppoResource.rsStone.resourcePrice <= 1)
					{
						oppoResource.rsStone.resourcePrice = 1;
					}
					else
					{
						oppoResource.rsStone.resourcePrice = 2 + this.resource.rsStone.resourceNum;
					}
					break;
				case 2:
					this.resource.rsClay.resourceNum++;
					if (oppoResource.rsClay.resourcePrice <= 1)
					{
						oppoResource.rsClay.resourcePrice = 1;
					}
					else
					{
						oppoResource.rsClay.resourcePrice = 2 + this.resource.rsClay.resourceNum;
					}
					break;
				case 3:
					this.resource.rsWood.resourceNum++;
					if (oppoResource.rsWood.resourcePrice <= 1)
					{
						oppoResource.rsWood.resourcePrice = 1;
					}
					else
					{
						oppoResource.rsWood.resourcePrice = 2 + this.resource.rsWood.resourceNum;
					}
					break;
				case 4:
					this.resource.rsChina.resourceNum++;
					if (oppoResource.rsChina.resourcePrice <= 1)
					{
						oppoResource.rsChina.resourcePrice = 1;
					}
					else
					{
						oppoResource.rsChina.resourcePrice = 2 + this.resource.rsChina.resourceNum;
					}
					break;
				case 5:
					this.resource.rsSilk.resourceNum++;
					if (oppoResource.rsSilk.resourcePrice <= 1)
					{
						oppoResource.rsSilk.resourcePrice = 1;
					}
					else
					{
						oppoResource.rsSilk.resourcePrice = 2 + this.resource.rsSilk.resourceNum;
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Pins each listed resource's price at 1 for this player, in both resFixedCost and resource.
	/// AddResources keeps prices at or below 1, so later gains by the opponent do not raise it.
	/// </summary>
	public void AddFixedResources(int[] cardFixedResources)
	{
		if (cardFixedResources != null)
		{
			foreach (int num in cardFixedResources)
			{
				switch (num)
				{
				case 1:
					this.resFixedCost.rsStone.resourceNum = 0;
					this.resFixedCost.rsStone.resourcePrice = 1;
					this.resource.rsStone.resourcePrice = 1;
					break;
				case 2:
					this.resFixedCost.rsClay.resourceNum = 0;
					this.resFixedCost.rsClay.resourcePrice = 1;
					this.resource.rsClay.resourcePrice = 1;
					break;
				case 3:
					this.resFixedCost.rsWood.resourceNum = 0;
					this.resFixedCost.rsWood.resourcePrice = 1;
					this.resource.rsWood.resourcePrice = 1;
					break;
				case 4:
					this.resFixedCost.rsChina.resourceNum = 0;
					this.resFixedCost.rsChina.resourcePrice = 1;
					this.resource.rsChina.resourcePrice = 1;
					break;
				case 5:
					this.resFixedCost.rsSilk.resourceNum = 0;
					this.resFixedCost.rsSilk.resourcePrice = 1;
					this.resource.rsSilk.resourcePrice = 1;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Works only on the two beans passed in. For each code, oppoResource loses one unit but never
	/// drops below 0, and resource's price falls by one but never below 2. Example: opponent stone
	/// 2 with price 4 becomes stone 1 with price 3, which matches the 2 plus count rule in
	/// AddResources.
	/// </summary>
	public void RemoveResources(int[] cardResources, Duel_ResourceBean oppoResource, Duel_ResourceBean resource)
	{
		if (cardResources != null)
		{
			foreach (int num in cardResources)
			{
				switch (num)
				{
				case 1:
					if (oppoResource.rsStone.resourceNum >= 1)
					{
						oppoResource.rsStone.resourceNum--;
					}
					if (resource.rsStone.resourcePrice > 2)
					{
						resource.rsStone.resourcePrice--;
					}
					break;
				case 2:
					if (oppoResource.rsClay.resourceNum >= 1)
					{
						oppoResource.rsClay.resourceNum--;
					}
					if (resource.rsClay.resourcePrice > 2)
					{
						resource.rsClay.resourcePrice--;
					}
					break;
				case 3:
					if (oppoResource.rsWood.resourceNum >= 1)
					{
						oppoResource.rsWood.resourceNum--;
					}
					if (resource.rsWood.resourcePrice > 2)
					{
						resource.rsWood.resourcePrice--;
					}
					break;
				case 4:
					if (oppoResource.rsChina.resourceNum >= 1)
					{
						oppoResource.rsChina.resourceNum--;
					}
					if (resource.rsChina.resourcePrice > 2)
					{
						resource.rsChina.resourcePrice--;
					}
					break;
				case 5:
					if (oppoResource.rsSilk.resourceNum >= 1)
					{
						oppoResource.rsSilk.resourceNum--;
					}
					if (resource.rsSilk.resourcePrice > 2)
					{
						resource.rsSilk.resourcePrice--;
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Collects the codes into one new bean with default prices of 2 and appends it. An empty array
	/// still appends an all-zero bean, while null appends nothing.
	/// </summary>
	public void AddTempResources(int[] cardTempResources)
	{
		if (cardTempResources != null)
		{
			Duel_ResourceBean duel_ResourceBean = new Duel_ResourceBean();
			foreach (int num in cardTempResources)
			{
				switch (num)
				{
				case 1:
					duel_ResourceBean.rsStone.resourceNum++;
					break;
				case 2:
					duel_ResourceBean.rsClay.resourceNum++;
					break;
				case 3:
					duel_ResourceBean.rsWood.resourceNum++;
					break;
				case 4:
					duel_ResourceBean.rsChina.resourceNum++;
					break;
				case 5:
					duel_ResourceBean.rsSilk.resourceNum++;
					break;
				}
			}
			this.tempResource.Add(duel_ResourceBean);
		}
	}

	/// <summary>
	/// -1 means no science. An ID seen for the first time gets count 1, and each later call adds
	/// one.
	/// </summary>
	public void AddScience(int scienceID)
	{
		bool flag = scienceID == -1;
		if (!flag)
		{
			if (this.ownScience.ContainsKey(scienceID))
			{
				Dictionary<int, int> dictionary;
				int key;
				(dictionary = this.ownScience)[key = scienceID] = dictionary[key] + 1;
			}
			else
			{
				this.ownScience.Add(scienceID, 1);
			}
		}
	}

	/// <summary>
	/// Records the card, then applies its immediate effects from the develop card data: +4 or +7
	/// score, +6 gold, or science 0. Other skills do nothing here. Dictionary.Add throws if science
	/// 0 is already present.
	/// </summary>
	public void AddDevelopCard(int cardNo)
	{
		if (this.ownDevelop != null)
		{
			this.ownDevelop.Add(cardNo);
			Duel_DevelopCard_Data developCardData = Duel_Create_DevelopCard.Instance().GetDevelopCardData(cardNo);
			foreach (Duel_Develop.Skill skill in developCardData.developSkill)
			{
				switch (skill)
				{
				case Duel_Develop.Skill.Win4Score:
					this.score += 4;
					break;
				case Duel_Develop.Skill.Win7Score:
					this.score += 7;
					break;
				case Duel_Develop.Skill.Win6Gold:
					this.rGold += 6;
					break;
				case Duel_Develop.Skill.OneSpecialScience:
				{
					if (this.ownScience != null)
					{
						this.ownScience.Add(0, 1);
					}
					break;
				}
				}
			}
		}
	}

	/// <summary>
	/// -1 means no chain.
	/// </summary>
	public void AddChainFlag(int chain)
	{
		bool flag = chain == -1;
		if (!flag)
		{
			this.chainFlag.Add(chain);
		}
	}

	/// <summary>
	/// Creates the list the first time a type is used; the same ID can be added more than once.
	/// </summary>
	public void AddEarCardInfo(int cardType, int cardID)
	{
		if (this.earCards.ContainsKey(cardType))
		{
			this.earCards[cardType].Add(cardID);
		}
		else
		{
			List<int> list = new List<int>();
			list.Add(cardID);
			this.earCards.Add(cardType, list);
		}
	}

	/// <summary>
	/// Null or empty input is ignored. Each new number gets an unbuilt entry with foundation -1.
	/// Numbers already present keep their entry, so a wonder that is already built stays built.
	/// </summary>
	public void AddWonderCardsInfo(int[] cardNos)
	{
		bool flag = cardNos == null || cardNos.Length <= 0;
		if (!flag)
		{
			foreach (int num in cardNos)
			{
				if (!this.wonders.ContainsKey(num))
				{
					Duel_WonderCardBean duel_WonderCardBean = new Duel_WonderCardBean();
					duel_WonderCardBean.cardNo = num;
					duel_WonderCardBean.isBuilt = false;
					duel_WonderCardBean.foundation = -1;
					this.wonders.Add(num, duel_WonderCardBean);
				}
			}
		}
	}

	public bool HasDevelopCard(int targetDevelopID)
	{
		if (this.ownDevelop != null)
		{
			foreach (int num in this.ownDevelop)
			{
				if (num == targetDevelopID)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Does nothing unless both numbers are positive and the wonder was registered earlier by
	/// AddWonderCardsInfo.
	/// </summary>
	public void BuildWonderCardFinished(int cardNo, int foundationNo)
	{
		bool flag = cardNo <= 0 || foundationNo <= 0;
		if (!flag)
		{
			if (this.wonders.ContainsKey(cardNo) && this.wonders[cardNo] != null)
			{
				this.wonders[cardNo].cardNo = cardNo;
				this.wonders[cardNo].isBuilt = true;
				this.wonders[cardNo].foundation = foundationNo;
			}
		}
	}
}
