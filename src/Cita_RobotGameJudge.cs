/*
 * Acts as the local judge for a game against robot players. It deals cards and hero roles, then
 * runs each round as a chain of delayed Unity Invoke calls that alternate between OnRecv handlers
 * and SendMessageDelay methods. The OnRecv handlers update the shared table and player data, and
 * the SendMessageDelay methods pick the next player or hero. Hero selection goes seat by seat from
 * the crown holder, and hero actions then go by ascending hero id, skipping shown roles.
 * completePlayerNum counts finished players in whichever phase is running and is reset between
 * phases. When a round ends with someone holding seven built cards, scores are computed; otherwise
 * a new round is set up.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;
using System.Linq;

// 游戏本地机器人裁判,（模拟Servlet）
public class Cita_RobotGameJudge : MonoBehaviour
{
	/// <summary>
	/// Returned by GetPlayerActionTimeout for every player. Because it is public and static, any
	/// change applies to all later turns.
	/// </summary>
	public static int ACTION_TIMEOUT = 45;
	/// <summary>
	/// Cached lazily by Instance(); it stays null until the scene has an object named
	/// "RobotGameJudge".
	/// </summary>
	private static Cita_RobotGameJudge instance;

	/// <summary>
	/// When the selectable pool is rebuilt, hero ids run from 1 up to this value.
	/// </summary>
	private const int HERO_NUM = 8; //总共8张英雄牌

	/// <summary>
	/// Created anew in InitGame before heroes and players are set up, because both read from it.
	/// Later rounds clear and refill its lists rather than replace it.
	/// </summary>
	private Cita_TableData tableData;
	private int totalPlayerNum = 2; // 玩家数量
	private List<Cita_PlayerData> playerDataList;
	private List<Cita_Robot> robotList;

	/// <summary>
	/// -1 means no current player; GetNextSelectHeroUserid treats -1 as the start of a selection
	/// phase.
	/// </summary>
	private int nowActionPlayerID = -1; // 当前行动的玩家
	/// <summary>
	/// -1 makes GetNextActionHeroid start from hero 1.
	/// </summary>
	private int nowActionHeroID = -1; // 当前执行的英雄ID
	/// <summary>
	/// Shared by the hero-selection phase and the hero-action phase. Each phase ends when this
	/// reaches totalPlayerNum and then resets it to 0.
	/// </summary>
	private int completePlayerNum = 0; // 指示当前阶段已完成操作的玩家数量
	/// <summary>
	/// Set on the first selection to the seat-0 player, then to whoever holds the King.
	/// InitNewRound does not reset it, so it decides who picks first next round.
	/// </summary>
	private int currentCrownPlayerID = -1; // 当前拥有王冠的玩家ID
    /// <summary>
    /// Set once, to the first player seen with seven or more built cards. It is worth 4 points in
    /// CalulatePlayerScore and is never reset by InitNewRound.
    /// </summary>
    private int firstFinishPlayerID = -1; // 当前第一个建造完7张牌的玩家ID
	private int roundNum = 1;
	private List<Cita_GameOverPlayerResult> playerResultList;

	
	/// <summary>
	/// Holds the two cards offered by OnRecvPlayerActionPickCardAskfor until
	/// OnRecvPlayerActionPickCardComplete resolves them, so those two calls must alternate for one
	/// player at a time.
	/// </summary>
	private List<int> forPickCardList;
	
	public static Cita_RobotGameJudge Instance()
	{
		// Looks the component up by object name only while nothing is cached, and returns null if
		// no such object exists.
		if (instance == null && GameObject.Find("RobotGameJudge") != null)
		{
			instance = GameObject.Find("RobotGameJudge").GetComponent<Cita_RobotGameJudge>();
		}
		return instance;
	}
	
	// 初始化游戏，生成卡牌数据，生成玩家数据
	public void InitGame(int maxnum)
	{
		totalPlayerNum = maxnum;

		// Cards must be initialized and tableData created before InitTableHeroData and
		// InitGamePlayerDatas run. Those methods fill its hero lists and draw starting hands from
		// freeCards.
		Cita_CardHelper.Instance().InitCards();
		tableData = new Cita_TableData();
		tableData.freeCards = Cita_CardHelper.Instance().InitGameFreeCardids();
		tableData.abandonCards.Clear();
		
		InitTableHeroData();
		InitGamePlayerDatas();
		
		// 选择英雄，选择英雄动作完成后，重置剩余英雄牌及选中英雄牌。
		// 开始执行英雄动作，按照英雄牌编号顺序执行动作，
		// 如果有玩家建造了7张牌游戏结束，否则进入下一回合。

		completePlayerNum = 0;
		nowActionPlayerID = -1;
		nowActionHeroID = -1;
		currentCrownPlayerID = -1;
		firstFinishPlayerID = -1;
		roundNum = 1;
		
		// Both message helpers are wired up before OnRecvInitGameInfo, which sends through them
		// and schedules the first selection.
		Cita_SendMessageToRobotJudge.Instance().Init(this); // 设置本地模拟裁判后台
		Cita_SendMessageToRobotPlayer.Instance().Init(robotList); // 设置本地模拟机器人
		
		OnRecvInitGameInfo(playerDataList, tableData);
	}

	public void InitNewRound()
	{
		// Only per-round hero state and counters reset here; the crown holder and first finisher
		// carry over.
		InitTableHeroData();
		if (playerDataList != null)
		{
			for (int i = 0; i < playerDataList.Count; i++)
			{
				playerDataList[i].ResetHeroInfo(0, false);
			}
		}
		completePlayerNum = 0;
		nowActionPlayerID = -1;
		nowActionHeroID = -1;
		roundNum++;
	}
	
	// 初始化桌面英雄牌（暗牌，可选择）
	public void InitTableHeroData()
    {
    	InitTableHeroRolesByNum(totalPlayerNum);

		// Kill and steal targets last for one round only.
		tableData.killheroId = -1;
		tableData.stealheroId = -1;
    }
	
	// 根据玩家人数随机确定暗置和明置英雄牌， 8 - 暗置牌 - 明置牌 - (人数*1) = 可选英雄牌
	public void InitTableHeroRolesByNum(int playerNum)
	{
		// heroRoles = 8
		tableData.hideHeroRoles.Clear();
		tableData.showHeroRoles.Clear();
		tableData.selectedHeroRoles.Clear(); //每轮需要初始化
		tableData.heroRoles.Clear();
		
		// 暗置牌随机一张
		tableData.hideHeroRoles.Add(Cita_Tools.Random(1, 9));
		int cardid = 0;
		switch (playerNum)
		{
			case 4:
				for (int i = 0; i < 2; i++) //4人游戏 明置牌2张
				{
					cardid = Cita_Tools.Random(1, 9);
					// Redraws until the id is new and isn't 4, so hero 4 is never shown.
					while (tableData.hideHeroRoles.Contains(cardid)
						   || tableData.showHeroRoles.Contains(cardid)
						   || cardid == 4
						  )
					{
						cardid = Cita_Tools.Random(1, 9);
					}
					tableData.showHeroRoles.Add(cardid);
				}
				break;
			case 5: // 5人游戏 明置牌？的话，就只有英雄4了
				cardid = Cita_Tools.Random(1, 9);
				while (tableData.hideHeroRoles.Contains(cardid)
					   || cardid == 4
					  )
				{
					cardid = Cita_Tools.Random(1, 9);
				}
				tableData.showHeroRoles.Add(cardid);
				break;
		}
		
		// 剩余英雄放入桌面可选英雄牌
		for (int i = 1; i <= HERO_NUM; i++)
		{
			// Example: with 3 hidden and 2 and 6 shown, the selectable pool is 1, 4, 5, 7, 8.
			if ( ! (tableData.hideHeroRoles.Contains(i) || tableData.showHeroRoles.Contains(i)))
			{
				tableData.heroRoles.Add(i);
			}
		}
	}
	
    // 根据玩家人数产生玩家的cards,英雄牌
	public void InitGamePlayerDatas()
	{
		playerDataList = new List<Cita_PlayerData>();
		robotList = new List<Cita_Robot>();
		for (int i = 0; i < totalPlayerNum; i++)
		{
			Cita_PlayerData playerData = new Cita_PlayerData();
			if (i == 0) // 本方玩家
			{
				// Seat 0 is always the local user, taken from NetManager's user data; seats 1 and
				// up become robots.
				playerData.userid = NetManager.Instance().userData.userid;
				playerData.nickName = NetManager.Instance().userData.nickname;
				playerData.seatNum = i;
				playerData.skinUrlList = NetManager.Instance().userData.wearedUrlList;
			}
			else // 模拟机器人
			{
				playerData.userid = 100000 + 1 + i;
				playerData.nickName = "机器人" + i + "号";
				playerData.seatNum = i;
	            playerData.skinUrlList = new List<string>();
	            playerData.skinUrlList.Add("http://skins.example/wao/skin/base.png");
				
				Transform canvasObj = GameObject.Find("Canvas").transform;
				// Each robot is instantiated from a prefab under the Canvas. It is handed
				// tableData and playerDataList while the list is still being filled, so at this
				// moment the list holds only earlier seats.
				GameObject robotObj = Object.Instantiate(Cita_Game.Instance().resourceRoot.prefab_Cita_Robot);
				robotObj.transform.SetParent(canvasObj);
				Cita_Robot robot = robotObj.GetComponent<Cita_Robot>();
				robot.Init(tableData, playerDataList, playerData);
				
				robotList.Add(robot);
			}
			
			// Every player starts with 2 coins, 0 score and four cards removed from the free pile.
			playerData.coin = 2;
            playerData.score = 0;
			playerData.cards.AddRange(GetRandomCardsFromTable(4));
			playerDataList.Add(playerData);
			playerData.ResetHeroInfo(0, false);
		}
	}

	// 所有模拟玩家根据收到的消息执行，2S后发送下一消息
	// 副本1-裁判后台 副本-robot回应
	public void OnRecvInitGameInfo(List<Cita_PlayerData> list, Cita_TableData tableData)
	{
		Debug.Log("#### 初始化游戏数据 ####");
        float sendCardTime = 0;
        float sendCardOnceTime = 0.2f;
        foreach (var item in playerDataList)
        {
            sendCardTime += item.cards.Count * sendCardOnceTime;
        }
		float showHeroTime = 1.8f * 2;
		// sendCardTime 。每个玩家的发牌时间之和（根据发牌动画使用时间确定，发牌动画使用时间 + 发牌使用时间建议控制在 2-3s），
		// 明置牌时间（所有玩家明置牌动画使用时间之和）+ 每张暗置/明置牌 500ms。
        Cita_SendMessageToRobotPlayer.Instance().SendInitGameInfo(playerDataList, tableData);
        // Delay example: two players with 4 cards each give 8 × 0.2 = 1.6 s, plus 3.6 s, plus 0.5
        // × 1 table role, for 5.7 s before selection starts. Invoke looks the target up by its
        // name string, so renaming the method silently breaks the chain.
        Invoke("SendMessageDelay_SelectHeroRoleStart", sendCardTime + showHeroTime + 0.5f * (tableData.hideHeroRoles.Count + tableData.showHeroRoles.Count));
    }

    public void OnRecvInitNewRound(Cita_TableData tableData)
    {
        Cita_SendMessageToRobotPlayer.Instance().SendInitNewRound(tableData);
		// Example: with four players, one hidden and two shown roles give 3 × 3.6 = 10.8 s.
		Invoke("SendMessageDelay_SelectHeroRoleStart", 3.6f * (tableData.hideHeroRoles.Count + tableData.showHeroRoles.Count));
    }
	
    // 职业动画
	public void OnRecvSelectHeroRoleStart(int userid, int timeout, bool isLast)
	{
		Debug.Log("#### 玩家(" + userid + ")开始选择英雄 ####");

		nowActionPlayerID = userid;
		nowActionHeroID = GetPlayerDataByUserid(userid).heroid;
		// With seven players, the face-down role is moved into the selectable pool for the last
		// picker.
		if (playerDataList.Count == 7 && IsLastActionPlayer()) // 7人时，最后选择的玩家可见暗置的1张
		{
			tableData.heroRoles.AddRange(tableData.hideHeroRoles);
			tableData.hideHeroRoles.Clear();
		}

		Cita_SendMessageToRobotPlayer.Instance().SendSelectHeroRoleStart( userid,  timeout,  isLast);
    }

	public void OnRecvSelectHeroRoleComplete(int userid, int heroid)
    {
        Debug.Log("#### 玩家(" + userid + ")选择英雄(" + heroid + ")完成 ####");

		Cita_PlayerData playerData = GetPlayerDataByUserid(userid);

		// Each pick counts once; when the count reaches totalPlayerNum, the phase switches to hero
		// actions.
		completePlayerNum++;
		tableData.selectedHeroRoles.Add(heroid);
		playerData.ResetHeroInfo(heroid, false);
		
		if (completePlayerNum != totalPlayerNum) // 选择英雄动作未全部执行
		{
			// 通知其他玩家
			Cita_SendMessageToRobotPlayer.Instance().SendSelectHeroRoleComplete(userid, heroid, false);
			Invoke("SendMessageDelay_SelectHeroRoleStart", 1.5f);
		}
		else // 开始执行英雄动作
		{
			completePlayerNum = 0;
			nowActionPlayerID = -1;
			nowActionHeroID = -1;
			
			// Unpicked roles are added to hideHeroRoles. heroRoles itself is left as it is until
			// the next InitTableHeroData.
			foreach (var id in tableData.heroRoles) // 剩余可选英雄牌放入hide中
			{
				if ( ! tableData.selectedHeroRoles.Contains(id))
				{
					tableData.hideHeroRoles.Add(id);
				}
			}
			
			// 通知其他玩家
			Cita_SendMessageToRobotPlayer.Instance().SendSelectHeroRoleComplete(userid, heroid, true);
			// Because nowActionHeroID was just set to -1, the first action goes to hero 1.
			Invoke("SendMessageDelay_HeroActionStart", 1.5f);
 		}
    }

	public void OnRecvHeroActionStart(int heroid, int timeout)
    {
        Debug.Log("#### 英雄(" + heroid + ")开始执行动作 ####");
		// The crown moves as soon as the King's turn begins, before the kill check, so a killed
		// King still takes it.
		if (heroid == Cita_HeroRole.King && GetPlayerDataByHeroid(heroid) != null)
		{
			currentCrownPlayerID = GetPlayerDataByHeroid(heroid).userid;
		}
        
        nowActionPlayerID = GetPlayerDataByHeroid(heroid) != null ? GetPlayerDataByHeroid(heroid).userid : -1;
		nowActionHeroID = heroid;

		// A role nobody picked, or a killed one, still gets a start message. The chain then jumps
		// to the next hero without OnRecvHeroActionComplete, so no completion is counted here.
		if (GetPlayerDataByHeroid(heroid) == null)
        {
            Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionStart(heroid, timeout);
            // 执行下一英雄动作
            Invoke("SendMessageDelay_HeroActionStart", 1.5f);
            return;
        }
		if (heroid == tableData.killheroId)
		{
			Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionStart(heroid, timeout);
			// 执行下一英雄动作
			Invoke("SendMessageDelay_HeroActionStart", 1.5f);
			return;
		}
		Cita_PlayerData heroPlayerData = GetPlayerDataByHeroid(heroid);
        heroPlayerData.isHeroAppear = true;
		// The theft resolves when the robbed hero's turn begins. The thief takes every coin the
		// target holds at that moment, and the mark is cleared.
		if (heroid == tableData.stealheroId) // 被大盗偷了
		{
			Cita_PlayerData thiefPD = GetPlayerDataByHeroid(Cita_HeroRole.Thief);
			if (thiefPD != null && heroPlayerData != null)
			{
				thiefPD.coin += heroPlayerData.coin; // 偷取玩家金币
				heroPlayerData.coin = 0;
			}
			tableData.stealheroId = -1;
		}
		// This extra coin lands before the player acts, so it is available for that turn.
		if (heroid == Cita_HeroRole.Businessman) // 商贾额外得1枚金币
		{
			heroPlayerData.coin++;
		}

		Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionStart(heroid, timeout);
    }

	public void OnRecvHeroActionComplete(int userid, int heroid)
    {
        Debug.Log("#### 玩家(" + userid + ")-英雄(" + heroid + ")执行动作结束 ####");

		Cita_PlayerData player = GetPlayerDataByUserid(userid);

		completePlayerNum++;
        // Only the first player seen with seven built cards is recorded; later finishers leave
        // firstFinishPlayerID unchanged.
        if (player != null && player.buildCards.Count >= 7 && firstFinishPlayerID == -1)
        {
            firstFinishPlayerID = player.userid;
        }

		// The next hero is scheduled after 1 s until every player's turn is accounted for,
		// including killed heroes counted by skill 0.
		if (completePlayerNum != totalPlayerNum) // 英雄动作未全部执行
        {
			Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionComplete(userid, heroid);
			Invoke("SendMessageDelay_HeroActionStart", 1);
		}
		else
        {
			bool is_game_end = false;

			// The King holder keeps the crown for next round. The loop stops at the first player
			// with seven builds, so players after that one are not checked for the King.
			foreach (var pd in playerDataList)
			{
				if (pd != null && pd.heroid == Cita_HeroRole.King)
				{
					currentCrownPlayerID = pd.userid;
				}

				if (pd.buildCards.Count >= 7)
				{
					is_game_end = true;
					break;
				}
			}

			if ( ! is_game_end) // 游戏继续
			{
   				Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionComplete(userid, heroid);

				completePlayerNum = 0;
				// InitNewRound runs now, so the table is already reset when
				// SendMessageDelay_InitNewRound fires 2 s later.
				InitNewRound();
				
				Invoke("SendMessageDelay_InitNewRound", 2);
			}
			else // 游戏结束
			{
				Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionComplete(userid, heroid);

                // Fills playerResultList, which the next line sends, so the order of these two
                // calls matters.
                GetGameOverPlayerScores();
				Cita_SendMessageToRobotPlayer.Instance().SendGameOver(playerResultList);
			}
		}
    }

    public void OnRecvPlayerActionPickCoin(int userid)
    {
        Debug.Log("#### 玩家(" + userid + ")拿2枚金币 ####");
        // player 加金币动画
        GetPlayerDataByUserid(userid).coin += 2;
        GetPlayerDataByUserid(userid).pickNum--;
        Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionPickCoin(userid);
    }

	public void OnRecvPlayerActionPickCardAskfor(int userid)
	{
		Debug.Log("#### 玩家(" + userid + ")请求拿1张卡牌 ####");

        // Each request removes two cards from the free pile.
        forPickCardList = GetRandomCardsFromTable(2);
        // A player who owns card 30 keeps both offered cards in hand. The same two ids stay in
        // forPickCardList, and the pick that follows adds nothing more to the hand or discard pile.
        if (GetPlayerDataByUserid(userid).buildCards.Contains(30))//石匠工艺坊
        {
            foreach (var cardId in forPickCardList)
            {
                GetPlayerDataByUserid(userid).cards.Add(cardId);
            }
        }
		
    	// The pick count drops when the cards are requested, not when one is chosen.
    	GetPlayerDataByUserid(userid).pickNum--;
    	
    	Debug.Log("#### 玩家(" + userid + ")请求拿1张卡牌 #### 222 forPickCardList:" + forPickCardList.Count);
        
		Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionPickCardAskfor(userid, forPickCardList);
	}

	public void OnRecvPlayerActionPickCardComplete(int userid, int cardid)
    {
        Debug.Log("#### 玩家(" + userid + ")拿卡牌(" + cardid + ")完成 ####");
        
		// keptBoth must match the card-30 check in the request step, because that step already put
		// both cards in the hand.
		bool keptBoth = GetPlayerDataByUserid(userid).buildCards.Contains(30); //石匠工艺坊
		if ( ! keptBoth)
		{
			GetPlayerDataByUserid(userid).cards.Add(cardid);
		}
		// 将剩余发送的卡牌放入弃牌堆
		if (forPickCardList != null && ! keptBoth)
		{
			foreach (var cardidAct in forPickCardList)
			{
				if (cardidAct != cardid)
				{
					if (tableData != null)
					{
						tableData.abandonCards.Add(cardidAct);
					}
				}
			}
		}
		
		Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionPickCardComplete(userid, cardid);
    }

	public void OnRecvPlayerActionBuildCard(int userid, int cardid)
    {
        Debug.Log("#### 玩家(" + userid + ")建造卡牌(" + cardid + ")完成 ####");
	    
	    Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(cardid);
	    Cita_PlayerData playerData = GetPlayerDataByUserid(userid);
	    
        // Dictionary.Add throws if the key is already present, so each of these build skills can
        // be registered once per player.
        switch (cardid) //处理带有建造技能的建筑牌
        {
            case 22://市场
                playerData.cardSkill.Add("" + 100, false);
                break;
            case 25://兵营
                playerData.cardSkill.Add("" + 101, false);
                break;
        }
        
        // Example: a type-4 card costing 3 costs 2 coins when card 23 is already built, yet the
        // score still gains the full 3.
        if (cardData.type == 4 && playerData.buildCards.Contains(23)) //当前建造的是宗教卡，且已建造了教堂，则需要查询玩家是否持有教堂卡，持有则宗教卡打9折
        {
            playerData.coin -= cardData.cost - 1;//扣除建造金币
        }
        else
        {
            playerData.coin -= cardData.cost;//扣除建造金币
        }
        
        playerData.score += cardData.cost; // 成就分
	    playerData.cards.Remove(cardid);
		playerData.buildCards.Add(cardid);
		// Counts down the builds the player has left.
		playerData.buildNum--; // 在基础上加建造的建筑卡数量
		
		Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionBuildCard(userid, cardid);
    }

    public void OnRecvPlayerActionUseSkill(int userid, Cita_SkillData skillData)
    {
        Debug.Log("#### 玩家(" + userid + ")使用技能(" + skillData.skillid + ") ####");
        Cita_PlayerData playerData = GetPlayerDataByUserid(userid);
        Cita_SkillResult result = new Cita_SkillResult();

        switch (skillData.skillid)
        {
            case 0:
                // Marks a hero as killed for this round. If a player picked that hero, one
                // completion is counted now, because the skipped turn never reports one.
                tableData.killheroId = skillData.targetHeroid;
				if (tableData.selectedHeroRoles.Contains(skillData.targetHeroid)) // 整轮去掉该动作
				{
					completePlayerNum++;
				}
                break;
            case 1://大盗
                // The coins are taken later, in OnRecvHeroActionStart, when the target's turn
                // begins.
                tableData.stealheroId = skillData.targetHeroid;
                break;
            case 2://巫师
                List<int> userCards = playerData.cards;
                List<int> newCards = skillData.cards;
                // Each returned card leaves the hand and is discarded before the same number is
                // drawn. Discarding first lets these cards come back if the free pile runs out
                // mid-draw.
                foreach (var cardId in newCards)
                {
                    userCards.Remove(cardId);
                    tableData.abandonCards.Add(cardId);
                }
                List<int> addCards = GetRandomCardsFromTable(newCards.Count);
                userCards.AddRange(addCards);

                result.cards = addCards; // 赋值默认为null，寓意：技能执行后，发生了哪些改变
                break;
            case 3://国王 - 玩家手牌交换
                int targetUserid = skillData.targetUserid;
                List<int> tempCards = playerData.cards;
                List<int> targetCards = GetPlayerDataByUserid(targetUserid).cards;

                // Swaps the two list references, so each player now owns the other's list object.
                playerData.cards = targetCards;
                GetPlayerDataByUserid(targetUserid).cards = tempCards;
                break;
            case 4://皇帝 - 从商城中抽取 另一个已建造的商城
                // Income is the number of built cards of the given type, plus 1 if card 28 is
                // built.
                result.coin = GetBuildCardNumByCardType(playerData, 2);
                playerData.coin += result.coin;
                break;
            case 5://刺客
                break;
            case 6://商贾 - 从商城中抽取 另一个已建造的商城
                result.coin = GetBuildCardNumByCardType(playerData, 0);
                playerData.coin += result.coin;
                break;
            case 7://苦行僧
                break;
            case 8://教皇 - 从商城中抽取 另一个已建造的商城
                result.coin = GetBuildCardNumByCardType(playerData, 3);
                playerData.coin += result.coin;
                break;
            case 9://将军 - 一个+1金币的技能
                playerData.coin += 1;
                break;
            case 10://武僧
                List<int> addCards1 = GetRandomCardsFromTable(2);
                playerData.cards.AddRange(addCards1);

                result.cards = addCards1;
                break;
            case 11://玩家(2036)使用技能(11) #### 这个技能存在
                break;
            case 12://军阀 UnityEngine: 玩家(2037)使用技能(12)
                result.coin = GetBuildCardNumByCardType(playerData, 1);
                playerData.coin += result.coin;
                break;
            case 13: //玩家(2038)使用技能(13)
                // 技能发动者，拿掉指定玩家的建筑牌
                GetPlayerDataByUserid(skillData.targetUserid).buildCards.Remove(skillData.destroyCardid);
                // 技能发动者，扣指定玩家的建造分，扣除建造金币
                GetPlayerDataByUserid(skillData.targetUserid).score -= Cita_CardHelper.Instance().GetCardDataByID(skillData.destroyCardid).cost;
                // Example: destroying a building that cost 4 takes 4 score from the target and 3
                // coins from the user, and the card goes to the discard pile.
                playerData.coin -= Cita_CardHelper.Instance().GetCardDataByID(skillData.destroyCardid).cost - 1;
                // 将拆掉的建筑卡牌放入弃牌堆
                tableData.abandonCards.Add(skillData.destroyCardid);
                break;
			case 100://市场建造技能 //有奖励的 1-花费2枚金币-抽取3张牌-选择其中2张牌加入手牌，剩余1张牌丢弃
				if (playerData.cardSkill.ContainsKey("" + 100)) // 移除技能
				{
					// The flag is set to true; the entry stays in the dictionary.
					playerData.cardSkill["" + 100] = true;
				}
				//技能使用者掏钱
				playerData.coin -= 2;
                List<int> addCards2 = GetRandomCardsFromTable(3);
                playerData.cards.AddRange(addCards2);

                result.cards = addCards2;
                result.coin = -2;
                break;
			case 101://兵营建造技能 //牺牲卡牌 减去弃置的牌数量-获得等同建造价值的金币，2金币
				if (playerData.cardSkill.ContainsKey("" + 101)) // 移除技能
				{
					playerData.cardSkill["" + 101] = true;
				}
				// Sacrificed cards only leave the hand. The reward is a flat 2 coins, however many
				// cards were given up.
				foreach(var cardId in skillData.abandonCards)
				{
					playerData.cards.Remove(cardId);
				}
                playerData.coin += 2;
                result.coin = 2;
                break; 
        }
        // After any skill, a registered hero skill whose flag is still false is switched to true.
        if (playerData.skill.ContainsKey("" + skillData.skillid) && ! playerData.skill["" + skillData.skillid]) // 移除技能
		{
			playerData.skill["" + skillData.skillid] = true;
		}

		Cita_SendMessageToRobotPlayer.Instance().SendPlayerActionUseSkill(userid, skillData, result);
    }
    
    public void OnGameOver()
    {
        Debug.Log("#### 收到游戏结束消息 ####");
        GameDestroy();
    }

    // 发送初始化牌桌数据 - 必须，后端人员执行Thread.Sleep(1500) 后发送selectheroStart
    public void SendMessageDelay_InitNewRound()
    {
        OnRecvInitNewRound(tableData);//开局简易，剩下的信息由机器人自行处理
    }
    
	public void SendMessageDelay_SelectHeroRoleStart()
	{
	    Debug.Log("#### 延时发消息 - 选择英雄开始 #### 111 nowActionPlayerID:" + nowActionPlayerID);
        // When no next player is found, the chain of selection messages ends here.
        if (GetNextSelectHeroUserid(nowActionPlayerID) != null)
        {
            Debug.Log("#### 延时发消息 - 选择英雄开始 #### 222");
            int userid = GetNextSelectHeroUserid(nowActionPlayerID).userid;
            int timeout = GetPlayerActionTimeout(userid);
            // isLast is computed before this player's pick is counted, so it is true when every
            // other player has already picked.
            bool isLast = IsLastActionPlayer();

            OnRecvSelectHeroRoleStart(userid, timeout, isLast);
        }
	}

	public void SendMessageDelay_HeroActionStart()
	{
		int nextHeroid = GetNextActionHeroid(nowActionHeroID);
	    // timeout stays 0 for a hero nobody holds.
	    int timeout = 0;
	    Cita_PlayerData playerDate = GetPlayerDataByHeroid(nextHeroid);
	    if (playerDate != null)
	    {
	        timeout = GetPlayerActionTimeout(playerDate.userid);
	    }
		
		OnRecvHeroActionStart(nextHeroid, timeout);
	}

	// 计算玩家分数
	public List<Cita_PlayerScores> GetGameOverPlayerScores()
	{
		playerResultList = new List<Cita_GameOverPlayerResult>();
		List<Cita_PlayerScores> playerScoresList = new List<Cita_PlayerScores>();
		foreach (var p in playerDataList)
		{
			Cita_GameOverPlayerResult.ScoreSet scoreSet = CalulatePlayerScore(p);

			Cita_PlayerScores playerScores = new Cita_PlayerScores();
			playerScores.playerId = p.userid;
			playerScores.score = scoreSet.totalScore;
			playerScores.score1 = p.heroid;
			playerScoresList.Add(playerScores);

			Cita_GameOverPlayerResult playerResult = new Cita_GameOverPlayerResult();
			playerResult.playerId = p.userid;
			playerResult.nickname = p.nickName;
            if (p.skinUrlList != null && p.skinUrlList.Count > 0)
            {
                playerResult.avatarUrl = p.skinUrlList[0];
            }
			playerResult.scoreSet = scoreSet;
			playerResultList.Add(playerResult);
		}

		// Sorted with the highest score first, and ties go to the higher last hero id. Example:
		// two players on 20 with heroes 3 and 7 put hero 7 first.
		playerResultList.Sort((Cita_GameOverPlayerResult x, Cita_GameOverPlayerResult y) =>
		{ 
			if((-x.scoreSet.totalScore.CompareTo(y.scoreSet.totalScore )) != 0)
			{
				return -x.scoreSet.totalScore.CompareTo(y.scoreSet.totalScore);
			}
			return -x.scoreSet.lastHeroid.CompareTo(y.scoreSet.lastHeroid);
		});
		// The returned list keeps seat order; only playerResultList is sorted.
		return playerScoresList;
	}
		
	public Cita_GameOverPlayerResult.ScoreSet CalulatePlayerScore(Cita_PlayerData playerData)
	{
		Cita_GameOverPlayerResult.ScoreSet scoreSet = new Cita_GameOverPlayerResult.ScoreSet();
		if (playerData != null)
		{
			foreach (var cardid in playerData.buildCards)
			{
				Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(cardid);
				scoreSet.buildScore += cardData.cost;
			}

			// Distinct types are collected, and each card 18 counts as one extra type. Example:
			// four distinct types plus one card 18 reach 5, which earns 3 points.
			List<int> cardNumList = new List<int>();
			int anyCardNum = 0; // 任意类型的建筑牌
			foreach (var cardid in playerData.buildCards)
			{
				Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(cardid);
				if (cardData.ID == 18)
				{
					anyCardNum++; // 任意类型
					continue;
				}
				if ( ! cardNumList.Contains(cardData.type))
				{
					cardNumList.Add(cardData.type);
				}
			}

			if (cardNumList.Count + anyCardNum >= 5)
			{
				scoreSet.fiveTypeScore += 3;
			}

			// 第一个完成7张牌建造
			if (playerData.userid == firstFinishPlayerID)
			{
				scoreSet.firstFinishScore += 4;
			}
            // 第一个完成7张牌建造，额外得分（这里应该是意指：除了第一个完成的人外的其他玩家）
            if (playerData.buildCards.Count >= 7 && playerData.userid != firstFinishPlayerID)
            {
                scoreSet.otherFinishScore += 2;
            }

            // Card 20 pays only when its owner holds the crown at scoring time.
            if (playerData.buildCards.Contains(20) && playerData.userid == currentCrownPlayerID)
            {
                scoreSet.specialScore += 5; //王座（摄政王可以选，且没有采用）
            }
			if (playerData.buildCards.Contains(Cita_UniqueCardID.XuYuanJing))
			{
				foreach (var cardid in playerData.buildCards)
				{
					Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(cardid);
					if (cardData.type == Cita_CardType.Special)
					{
						scoreSet.specialScore += 1;
					}
				}
			}
			if (playerData.buildCards.Contains(Cita_UniqueCardID.CaiBaoKu))
			{
				// This card adds the coins left at the end of the game; the next one adds the hand
				// size.
				scoreSet.specialScore += playerData.coin;
			}
			if (playerData.buildCards.Contains(Cita_UniqueCardID.DiTuShi))
			{
				scoreSet.specialScore += playerData.cards.Count;
			}
			if (playerData.buildCards.Contains(Cita_UniqueCardID.LongMen))
			{
				scoreSet.specialScore += 2;
			}

			scoreSet.totalScore = scoreSet.buildScore + scoreSet.fiveTypeScore + scoreSet.firstFinishScore + scoreSet.otherFinishScore + scoreSet.specialScore;
            // lastHeroid is the tie-breaker used by the sort in GetGameOverPlayerScores.
            scoreSet.lastHeroid = playerData.heroid;
		}

		return scoreSet;
	}

	/// <summary>
	/// Linear search that returns null when there is no list or no match. Most callers use the
	/// result directly, so the userid must belong to a seated player.
	/// </summary>
	public Cita_PlayerData GetPlayerDataByUserid(int userid)
	{
		if (playerDataList != null)
		{
			foreach (var pd in playerDataList)
			{
				if (pd.userid == userid)
				{
					return pd;
				}
			}
		}
		
		return null;
	}

	/// <summary>
	/// Returns the first player whose heroid matches, or null for a role nobody picked.
	/// </summary>
	public Cita_PlayerData GetPlayerDataByHeroid(int heroid)
	{
		if (playerDataList != null)
		{
			foreach (var pd in playerDataList)
			{
				if (pd.heroid == heroid)
				{
					return pd;
				}
			}
		}

		return null;
	}



	public int GetNextActionHeroid(int heroid)
	{
		int nextHeroid = 1;
		// Any id outside 1..8, including -1, restarts at hero 1. Example: after hero 3, with hero
		// 4 shown, the next hero is 5.
		if (heroid >= 1 && heroid <= 8) // 不是第一回合
		{
			nextHeroid = heroid + 1;
		} // else 是第一回合执行的第一个英雄动作

		// 直接跳过明置英雄牌
		while (tableData != null && tableData.showHeroRoles != null && tableData.showHeroRoles.Contains(nextHeroid))
		{
			nextHeroid++;
		}
		
		return nextHeroid;
	}

	public Cita_PlayerData GetNextSelectHeroUserid(int userid)
	{
		// With no current player, the crown holder picks first; on the very first selection, seat
		// 0 becomes the crown holder.
		if (userid == -1 && playerDataList != null && playerDataList.Count > 0) // 第一回合 以座位为0（先上座的玩家为起始选英雄牌玩家）
		{
			foreach (var pd in playerDataList)
			{
				if (currentCrownPlayerID == -1) // 第一回合时，才通过座位号计算首位玩家
				{
					if (pd.seatNum == 0)
					{
						currentCrownPlayerID = pd.userid;
						return pd;
					}
				}
				else // 之后由拥有王冠的玩家首先选择
				{
					return GetPlayerDataByUserid(currentCrownPlayerID);
				}
			}
		}
		
		int actSeatNum = GetPlayerDataByUserid(userid).seatNum;
		// Seats wrap around: with three players, seat 2 is followed by seat 0.
		int nextSeatNum = actSeatNum + 1;
		if (nextSeatNum >= playerDataList.Count)
		{
			nextSeatNum = 0;
		}
		foreach (var pd in playerDataList)
		{
			if (pd.seatNum == nextSeatNum)
			{
				return pd;
			}
		}
		
		return GetPlayerDataByUserid(userid);
	}
	
	
	
	
	private int GetBuildCardNumByCardType(Cita_PlayerData playerData, int cardType)
	{
		int numByCardType = 0;
		foreach(var cardid in playerData.buildCards)
		{
			Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(cardid);
			if (cardData.type == cardType)
			{
				numByCardType++;
			}
		}
		
		// Card 28 adds one to any type's count. Example: two type-2 buildings plus card 28 give 3.
		if (playerData.buildCards.Contains(28)) // 拥有的卡包含鬼才图书馆
		{
			numByCardType++;
		}
		
		return numByCardType;
	}

	public List<int> GetRandomCardsFromTable(int num) // 每回合从桌面卡牌区获取指定数量卡牌加入玩家手牌区
	{
		List<int> cards = new List<int>();
		for (int i = 0; i < num; i++)
		{
            // Discards are recycled only once the free pile is empty, so a multi-card draw can
            // straddle the refill.
            if (tableData.freeCards.Count == 0) // 当前服务端没有可用的卡牌数据
            {
                tableData.freeCards.AddRange(tableData.abandonCards); // 将桌面弃牌区的卡牌放入桌面卡牌区
                tableData.abandonCards.Clear(); // 清除桌面弃牌区的缓存
            }
            
			// Each drawn index is removed at once, so one call never returns the same pile entry
			// twice.
			int randomInt = Cita_Tools.Random(0, tableData.freeCards.Count);
			cards.Add(tableData.freeCards[randomInt]);
			tableData.freeCards.RemoveAt(randomInt);
		}
        return cards;
    }

	public int GetNowActionPlayerID()
	{
		return nowActionPlayerID;
	}

    public int GetNowActionHeroID()
    {
        return nowActionHeroID;
    }
	
	public bool IsLastActionPlayer()
	{
		// Example: with four players and three already done, the current actor is the last.
		return (completePlayerNum + 1 == totalPlayerNum);
	}

    public int GetPlayerActionTimeout(int userid)
    {
        return ACTION_TIMEOUT;
    }

    // 游戏销毁，程序中不会调用，只有在退出游戏时（销毁游戏时）调用
    public void GameDestroy()
    {
        Debug.Log("GameJudgeDestroy游戏销毁");
    }

}
/// <summary>
/// Runs one callback after a delay on a System.Threading.Timer. Timer callbacks run on thread-pool
/// threads, so the callback cannot safely use Unity APIs that require the main thread.
/// </summary>
internal class Cita_TimeDelayer
{
    public delegate void MyCallback(object state);
    private Timer timer;

    MyCallback callback;

    public void DelayInvoke(MyCallback callback, float time)
    {
        this.callback = callback;

        // Starting a new delay disposes any pending timer, so only the latest callback fires.
        if (timer != null)
        {
            timer.Dispose();
        }
        // The due time is in milliseconds; the 100000 ms period matters only if the callback fails
        // to dispose the timer first.
        timer = new Timer(OnTimerCallback, null, (long)(time * 1000), 100000);
    }

    public void OnTimerCallback(object o)
    {
        // Disposing before invoking stops the periodic repeat, which makes the timer fire once.
        if (timer != null)
        {
            timer.Dispose();
            timer = null;
        }

        callback.Invoke(o);
    }
}
