/*
 * Plain data classes passed between the server and the game objects: incoming messages, card
 * definitions, player and room state, turn choices, sync snapshots and the end-of-game summary.
 * Card and chip classes carry one count per colour (white, blue, brown, red, green, and gold where
 * present), and their helper methods just add those counts. PlayerBean extends UserBean, and
 * GameResult ranks players by its score and allCardNum. SynData nests GameData and PlayerData to
 * describe a whole table state.
 */
using System;
using System.Collections.Generic;

namespace Stones{

	#region --- message from server ---
	/// <summary>
	/// Receive message bean.
	/// net manager will add "fromserver" variable to this class from server,
	/// you do not need send a new message like this.
	/// so if offline, you only need send:
	/// {"body":{"userid":100001},"code":20001}
	/// </summary>
	public class ReceiveMessageBean{
		public ReceiveMessageType code;
		/// <summary>
		/// body stays a raw string here; nothing in this class parses it.
		/// </summary>
		public string body;
		public bool fromserver;
		public long timestamp;
	}
	#endregion

	#region --- db bean ---
	//the card in list from DB
	[Serializable]
	public class NobleCardBean{
		public int id;
		public int score;

		public int white;
		public int blue;
		public int brown;
		public int red;
		public int green;

		public int userid;
	}

	[Serializable]
	public class CityCardBean{
		public int id;
		public int score;

		public int white;
		public int blue;
		public int brown;
		public int red;
		public int green;

		public int any;
		public int group;
	}

	[Serializable]
	public class SkillCardBean{
		public int id;
		public int score;

		public int white;
		public int blue;
		public int brown;
		public int red;
		public int green;
		public string name;
	}

	[Serializable]
	public class CardBean{
		public int id;
		public int level;
		public int score;
		public int fcolor;
		
		public int white;
		public int blue;
		public int brown;
		public int red;
		public int green;

		//Add at 2018-3-27
		public bool isspecial = false;
		public int special = 0;
		public int gold = 0;
		public int rcolor = 0;
		public int fnum;

		public List<int> fortresses = new List<int> ();

		/// <summary>
		/// Sum of the five colour costs only; gold is not counted. Example: white 2, blue 1, the
		/// rest 0 gives 3.
		/// </summary>
		public int stonesNeed(){
			return white + blue + green + red + brown;
		}
	}
	#endregion

	#region --- add assist class ---
	[Serializable]
	public class StonesBean{
		public int white;
		public int blue;
		public int green;
		public int red;
		public int brown;
		public int gold;
		/// <summary>
		/// Unlike CardBean.stonesNeed, this total includes gold: white 1, red 2, gold 1 gives 4.
		/// </summary>
		public int allStoneNum(){
			return white + blue + green + red + brown + gold;
		}
	}

	[Serializable]
	public class UserBean{
		public int userid;
		public string nickname;
		public string iconurl;
		public bool isvip;
	}

	[Serializable]
	public class PlayerBean : UserBean{
		public int seatnum;

		/// <summary>
		/// Every new PlayerBean starts at 3 unless incoming data overwrites it.
		/// </summary>
		public int fortressNum = 3;
		public List<int> playerSkillList = new List<int> ();	// 玩家技能列表
		public List<NobleCardBean> orderNoble = new List<NobleCardBean>(); // 玩家未完成的贵族卡

		//player state
		public bool isonline;
		public bool isready;

		//game result
		public int score;
		/// <summary>
		/// These colour lists have no initializer, so they stay null until filled. allCardNum and
		/// the result screen read their Count, so all five must be set before either runs.
		/// </summary>
		public List<CardBean> whiteCards;
		public List<CardBean> blueCards;
		public List<CardBean> greenCards;
		public List<CardBean> redCards;
		public List<CardBean> brownCards;
		public List<CardBean> goldCards; // added at 2018-7-9

		//game logic
		public StonesBean stones;
		public List<CardBean> wanteds;
		public List<NobleCardBean> nobles;

		public int exp;
		public int gold;
		public int standings;

		/// <summary>
		/// Counts the cards in the five colour lists, leaving goldCards out. GameResult uses this
		/// as the tie-break on equal score, ranking the player with fewer cards higher.
		/// </summary>
		public int allCardNum(){
			return whiteCards.Count + blueCards.Count + greenCards.Count + redCards.Count + brownCards.Count;
		}

		public List<CityCardBean> citys;
		public bool isGetCityCard;
	}

	[Serializable]
	public class GameRuleItem{
		public int num;
		public int noble;
		public int white;
		public int blue;
		public int green;
		public int red;
		public int brown;
		public int gold;
	}

	[Serializable]
	public class RoomBean{
		public int roomid;
		public string title;
		public int nownum;
		public int maxnum;
		public int timeout;
		public int status;
		public string chatid;
		//room server
		public string host;
		public int port;
		public string domain; //not used now
	}

	[Serializable]
	public class ChooseResult{
		public int userid;
		public int action;
		public int cardid;

		//it means noble id do sometimes
		//it means wantedcard id do sometimes
		public int id;

		public int white;
		public int blue;
		public int green;
		public int red;
		public int brown;
		public int gold;

		//是不是机器人
		public bool isrobot;

		//Added at 2016-4-9
		public int removefortressid;

		// Added at 2018-3-27
		public int cardIndex_fortress;
		public int reject;
		public int ccolor;
		public string level;
		public bool free;		// 是否免费 added 2020.9.17
	}

	//Added at 2016-4-9
	[Serializable]
	public class SynData{
		public GameData game;
		public List<PlayerData> players;
		public PlayerBean player;

		public int timeout;
		public int action;
		public int firstseat;
		public int userid;//actioned userid

		// add 2018-3-27
		public int newFillCardIndex = -1; // 购买操作时的补充卡牌的索引
		public string msg; //Added at 2019-05-26
	}

	[Serializable]
	public class PlayerData{
		public int userid;
		public int seatnum;
		public int score;
		public int fortresses;

		/// <summary>
		/// Unlike PlayerBean, every list and chips here start empty instead of null, so Count reads
		/// work on a freshly created instance.
		/// </summary>
		public List<CardBean> white = new List<CardBean> ();
		public List<CardBean> blue = new List<CardBean> ();
		public List<CardBean> green = new List<CardBean> ();
		public List<CardBean> red = new List<CardBean> ();
		public List<CardBean> brown = new List<CardBean> ();
		public List<NobleCardBean> nobleList = new List<NobleCardBean> ();

		public StonesBean chips = new StonesBean ();
		public List<CardBean> book = new List<CardBean> ();

		//Added at 2019-05-26
		public List<CityCardBean> cityList = new List<CityCardBean> ();
		public List<int> skillList = new List<int>();
		public List<NobleCardBean> bookNoble = new List<NobleCardBean> ();

		// added at 2018-7-9
		public List<CardBean> goldGroup = new List<CardBean>();
	}

	public class SurrenderBean{
		public int playerId;
		public int leftTime;
	}

	/// <summary>
	/// Added at 2016-4-9.
	/// Game over data. 
	/// </summary>
	[Serializable]
	public class GameOverData{
		public int surrenderPlayerId;
		public List<PlayerBean> playerlist;

		public int gamecosttime;
		public int countor;
	}
	#endregion
}
