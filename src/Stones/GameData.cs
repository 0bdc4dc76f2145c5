/*
 * Snapshot of the table contents carried in SynData.game: the draw decks for each level in two
 * sets (the plain lists and the East lists), the noble, city and skill cards, the face-up cards,
 * the shared chip pool and the rule rows for each player count.
 */
using System;
using System.Collections.Generic;

namespace Stones{
	
	[Serializable]
	public class GameData{
		public CardsData cardList;
		public List<NobleCardBean> nobleList;
		public GameRulesData gameRule;
		public List<CardBean> frontCard;
		public StonesBean chips;
		// add 2.09.2017
		public List<CityCardBean> cityList;
		public List<SkillCardBean> skillList;
	}

	[Serializable]
	public class CardsData{
		public List<CardBean> levelOne;
		public List<CardBean> levelTwo;
		public List<CardBean> levelThree;

		public List<CardBean> levelOneEast;
		public List<CardBean> levelTwoEast;
		public List<CardBean> levelThreeEast;
	}

	[Serializable]
	public class GameRulesData{
		public GameRuleItem player2;
		public GameRuleItem player3;
		public GameRuleItem player4;
	}

}
