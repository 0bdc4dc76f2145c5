/*
 * A computer-controlled player for a card-and-role game, driven by messages from a judge. Init
 * must run first: it stores the shared table data, every player's data and this robot's own entry,
 * which every handler reads. On a hero-selection or action-start message naming this robot, a
 * coroutine waits, makes a choice and sends it back through Cita_SendMessageToRobotJudge. During a
 * turn the robot can use skills, then take coin or ask for cards, then build, then end the turn.
 * The Get/Is helpers only read that shared state to make each choice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class Cita_Robot : MonoBehaviour
{
    public static int ACTION_TIMEOUT_OFFLINE = 10;

    public Cita_TableData tableData;
    //（包括自己）
    public List<Cita_PlayerData> playerDataList;

    private Cita_PlayerData selfPlayerData;

	public Cita_Robot()
	{
		
	}

    /// <summary>
    /// Must be called before any message handler, since all of them dereference selfPlayerData. The
    /// lists are stored as given, so changes made to them elsewhere are seen on the robot's next
    /// decision.
    /// </summary>
    public void Init(Cita_TableData tableData,List<Cita_PlayerData> playerDataList, Cita_PlayerData selfPlayerData)
    {
        this.tableData = tableData;
        this.playerDataList = playerDataList;
        this.selfPlayerData = selfPlayerData;
    }

    /// <summary>
    /// Waits one second, then sends the chosen role. The role is -1 when no unselected role is
    /// left.
    /// </summary>
    private IEnumerator ToSelectHeroRole()
    {
        yield return new WaitForSeconds(1.0f);

        Debug.Log(" ### ToSelectHeroRole 111 ");
        Cita_SendMessageToRobotJudge.Instance().SendSelectHeroRoleComplete(selfPlayerData.userid, GetBestSelectHeroRole());
        Debug.Log(" ### ToSelectHeroRole 222 ");
    }

	public void ToPickCoin()
    {
        Cita_SendMessageToRobotJudge.Instance().SendPlayerActionPickCoin(selfPlayerData.userid);
	}

    public void ToPickCardAskfor()
    {
        Cita_SendMessageToRobotJudge.Instance().SendPlayerActionPickCardAskfor(selfPlayerData.userid);
    }

    /// <summary>
    /// Only the first offered card is kept, so cards must hold at least one entry.
    /// </summary>
    public void ToPickCardComplete(List<int> cards)
    {
        Cita_SendMessageToRobotJudge.Instance().SendPlayerActionPickCardComplete(selfPlayerData.userid,cards[0]);
    }

    public void ToBuildCard(int cardid)
    {
		Cita_SendMessageToRobotJudge.Instance().SendPlayerActionBuildCard(selfPlayerData.userid,cardid);
    }

    public void ToUseSkill(Cita_SkillData skillData)
    {
        Cita_SendMessageToRobotJudge.Instance().SendPlayerActionUseSkill(selfPlayerData.userid, skillData);
	}

    public void ToActionComplete()
    {
        Cita_SendMessageToRobotJudge.Instance().SendHeroActionComplete(selfPlayerData.userid,selfPlayerData.heroid);
    }

    /// <summary>
    /// Runs one whole turn with pauses between messages: 5 s, then each skill 3 s apart, then coin
    /// or cards, then up to buildNum builds, then the turn ends.
    /// </summary>
    private IEnumerator PlayerPlayerAction()
    {
        yield return new WaitForSeconds(5.0f);

        List<Cita_SkillData> skillDataList = GetUseSkillData();

        if (skillDataList != null)
        {
            foreach(Cita_SkillData skillData in skillDataList)
            {
                ToUseSkill(skillData);
                yield return new WaitForSeconds(3.0f);
            }
        }

        // When cards are asked for, the judge's reply arrives through
        // OnRecvPlayerActionPickCardAskfor, which picks the card.
        if(IsPickCoinBetter())
        {
            ToPickCoin();
            yield return new WaitForSeconds(3.0f);
        }
        else
        {
            ToPickCardAskfor();
            yield return new WaitForSeconds(3.0f);
        }

        int buildNum = selfPlayerData.buildNum;

        // A build that finds no affordable card is skipped with no wait. The loop still runs
        // buildNum times.
        for (int i = 0; i < buildNum; i++)
        {
            int bestBuildCardid = GetBestBuildCardid();
            if(bestBuildCardid != -1)
            {
                ToBuildCard(bestBuildCardid);
                yield return new WaitForSeconds(4.0f);
            }
        }

        ToActionComplete();
    }

    /// <summary>
    /// Reacts only when the selecting user is this robot. isLast and timeout only appear in the
    /// log.
    /// </summary>
    public void OnRecvSelectHeroRoleStart(int userid, int timeout, bool isLast)
    {
        Debug.Log("玩家(" + userid + ")开始选择英雄， 是否是最后一个："+ isLast+"，自己userid:"+ selfPlayerData.userid);
        if(userid == selfPlayerData.userid)
        {
			StartCoroutine(ToSelectHeroRole());
        }
    }

    public void OnRecvPlayerActionStart(int heroid,int timeout)
	{
        Debug.Log("英雄(" + heroid + ")开始执行动作， 自己heroid:" + selfPlayerData.heroid + "，自己userid:"+ selfPlayerData.userid);
        // A hero that matches tableData.killheroId gets no turn at all, not even the completion
        // message.
        if (heroid == selfPlayerData.heroid)
        {
            if(selfPlayerData.heroid == tableData.killheroId)
            {
                return;
            }
			StartCoroutine(PlayerPlayerAction());
        }
	}

    public void OnRecvPlayerActionPickCardAskfor(int userid, List<int> cards)
	{
        if(userid == selfPlayerData.userid)
        {
            // With the TuShuGuan building already built, no completion is sent from here.
            if (!selfPlayerData.buildCards.Contains(Cita_UniqueCardID.TuShuGuan))
            {
                ToPickCardComplete(cards);
            }
        }
	}

    /// <summary>
    /// Returns true (take coin) only when coin is below the cost of the most expensive card in
    /// hand. Example: hand costs 5 and 3 with 4 coin gives 4 &lt; 5, so coin is taken. With 5 coin
    /// it returns false and cards are asked for. An empty hand also returns false.
    /// </summary>
    public bool IsPickCoinBetter()
    {
        Dictionary<int, int> pickDataDic = new Dictionary<int, int>();

        foreach (int val in selfPlayerData.cards)
        {
            if (!pickDataDic.ContainsKey(val))
            {
                Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(val);

                pickDataDic.Add(val, cardData.cost);
            }
        }

        // Sorts by cost, highest first, so ElementAt(0) below is the most expensive distinct card.
        pickDataDic = pickDataDic.OrderByDescending(o => o.Value).ToDictionary(p => p.Key, o => o.Value);

        foreach (int key in pickDataDic.Keys)
        {
            Debug.Log(" *** key:" + key + " value:" + pickDataDic[key]);
        }

        if (pickDataDic.Keys.Count > 0)
        {
            Debug.Log(" ****0**** value:" + pickDataDic.ElementAt(0).Value);

            if (selfPlayerData.coin >= pickDataDic.ElementAt(0).Value)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Scores each unselected role by how many of this robot's cards match its type. It then falls
    /// back through a fixed order of roles and finally picks one at random. It returns -1 only when
    /// every role is already selected.
    /// </summary>
    public int GetBestSelectHeroRole()
    {
        Debug.Log(" ### GetBestSelectHeroRole 111 ");
        int heroRole = -1;
        List<int> unselectheroRoles = new List<int>();
        foreach (int val in tableData.heroRoles)
        {
            if (!tableData.selectedHeroRoles.Contains(val))
            {
                unselectheroRoles.Add(val);
            }
        }

        Debug.Log(" ### GetBestSelectHeroRole 222 unselectheroRoles.Count:"+ unselectheroRoles.Count);

        // The scoring below runs only when the hand is not empty. With an empty hand, built cards
        // are not counted either.
        if (selfPlayerData.cards.Count >= 1)
        {
            Dictionary<int, int> selectDataDic = new Dictionary<int, int>();

            foreach (int val in selfPlayerData.cards)
            {
                Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(val);

                // Only card types 0 to 3 map to a role: 0 to 5, 1 to 8, 2 to 4, 3 to 6. Other
                // types add nothing.
                if(cardData.type >= 4)
                {
                    continue;
                }

                int heroRoleTemp = -1;
                switch (cardData.type)
                {
                    case 0:
                        heroRoleTemp = 5;
                        break;
                    case 1:
                        heroRoleTemp = 8;
                        break;
                    case 2:
                        heroRoleTemp = 4;
                        break;
                    case 3:
                        heroRoleTemp = 6;
                        break;
                }

                // A hand card counts only if it could be paid with two coins more than now. Each
                // role gets at most 1 from the hand, however many matching cards there are.
                if (selfPlayerData.coin + 2 >= cardData.cost && unselectheroRoles.Contains(heroRoleTemp))
                {
                    if(!selectDataDic.ContainsKey(heroRoleTemp))
                    {
                        selectDataDic.Add(heroRoleTemp, 1);
                    }
                }
            }

            foreach (int val in selfPlayerData.buildCards)
            {
                Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(val);

                if (cardData.type >= 4)
                {
                    continue;
                }

                int heroRoleTemp = -1;
                switch (cardData.type)
                {
                    case 0:
                        heroRoleTemp = 5;
                        break;
                    case 1:
                        heroRoleTemp = 8;
                        break;
                    case 2:
                        heroRoleTemp = 4;
                        break;
                    case 3:
                        heroRoleTemp = 6;
                        break;
                }

                // Each matching built card adds 1 with no cost check, so built cards can outweigh
                // the hand.
                if (unselectheroRoles.Contains(heroRoleTemp))
                {
                    if (selectDataDic.ContainsKey(heroRoleTemp))
                    {
                        selectDataDic[heroRoleTemp] = selectDataDic[heroRoleTemp] + 1;
                    }
                    else
                    {
                        selectDataDic.Add(heroRoleTemp, 1);
                    }
                }
            }

            // Role 6 gets one extra point whenever it is still free. Example: coin 3, a type-1
            // card in hand costing 4 and one built type-1 card give role 8 a score of 2. Role 6
            // scores 1, so role 8 wins.
            if (unselectheroRoles.Contains(6))
            {
                if (selectDataDic.ContainsKey(6))
                {
                    selectDataDic[6] = selectDataDic[6] + 1;
                }
                else
                {
                    selectDataDic.Add(6, 1);
                }
            }

            // OrderByDescending is stable, so among equal scores the role added first comes first.
            selectDataDic = selectDataDic.OrderByDescending(o => o.Value).ToDictionary(p => p.Key, o => o.Value);

            if (selectDataDic.Count > 0)
            {
                heroRole = selectDataDic.ElementAt(0).Key;
            }
        }

        // With no scored role, the first free role in the order 7, 3, 4, 2, 1, 8 is taken.
        if(heroRole == -1 && unselectheroRoles.Contains(7))
        {
            heroRole = 7;
        }

        if (heroRole == -1 && unselectheroRoles.Contains(3))
        {
            heroRole = 3;
        }

        if (heroRole == -1 && unselectheroRoles.Contains(4))
        {
            heroRole = 4;
        }

        if (heroRole == -1 && unselectheroRoles.Contains(2))
        {
            heroRole = 2;
        }

        if (heroRole == -1 && unselectheroRoles.Contains(1))
        {
            heroRole = 1;
        }

        if (heroRole == -1 && unselectheroRoles.Contains(8))
        {
            heroRole = 8;
        }

        if(heroRole == -1)
        {
            int randomNum = Cita_Tools.Random(0, unselectheroRoles.Count);

            // This guard leaves heroRole at -1 when the list is empty or the random value falls
            // outside it.
            if(randomNum < unselectheroRoles.Count)
            {
                heroRole = unselectheroRoles[randomNum];
            }
        }

        return heroRole;
    }

    /// <summary>
    /// Returns the most expensive hand card this robot can afford, or -1 if none. It only reads
    /// selfPlayerData and deducts nothing. Example: coin 4 and costs 5, 4, 2 return the cost-4
    /// card.
    /// </summary>
    public int GetBestBuildCardid()
    {
        int bestCardid = -1;
        Dictionary<int, int> buildDataDic = new Dictionary<int, int>();

        foreach (int val in selfPlayerData.cards)
        {
            // selfPlayerData.buildCards.Contains(27) 圣骸所： 能重复建造
            if (!selfPlayerData.buildCards.Contains(val) || selfPlayerData.buildCards.Contains(27))
            {
                if (!buildDataDic.ContainsKey(val))
                {
                    Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(val);
                    // selfPlayerData.buildCards.Contains(23) 造币厂： 类型为4的牌费用减1
                    if (cardData.type == Cita_CardType.Special && selfPlayerData.buildCards.Contains(23))
                    {
                        buildDataDic.Add(val, cardData.cost - 1);
                    }
                    else
                    {
                        buildDataDic.Add(val, cardData.cost);
                    }
                }
            }
        }

        buildDataDic = buildDataDic.OrderByDescending(o => o.Value).ToDictionary(p => p.Key, o => o.Value);

        foreach (int key in buildDataDic.Keys)
        {
            Debug.Log(" *** key:" + key + " value:" + buildDataDic[key]);
        }

        // The keys are in descending cost order, so the first one within coin is the most
        // expensive affordable card.
        foreach(int cardid in buildDataDic.Keys)
        {
            {
                if (selfPlayerData.coin >= buildDataDic[cardid])
                {
                    bestCardid = cardid;
                    break;
                }
            }
        }

        return bestCardid;
    }

    /// <summary>
    /// Builds the skill list for this robot's hero. Every hero in the switch adds one entry; the
    /// General may add a second. Any other hero gets an empty list.
    /// </summary>
    public List<Cita_SkillData> GetUseSkillData()
    {
        List<Cita_SkillData> skillDatas = new List<Cita_SkillData>();

        Cita_SkillData skillData = null;

        Cita_PlayerData targetPlayerData = null;

        List<int> heroRolesTemp = new List<int>();

        int randomNum = 0;

        switch (selfPlayerData.heroid)
        {
            case Cita_HeroRole.Killer:
                skillData = new Cita_SkillData();
                // The Killer picks a random already-selected role other than its own as its
                // target.
                foreach(int val in tableData.selectedHeroRoles)
                {
                    if(val != Cita_HeroRole.Killer)
                    {
                        heroRolesTemp.Add(val);
                    }
                }
                randomNum = Cita_Tools.Random(0, heroRolesTemp.Count);
                if(randomNum < heroRolesTemp.Count)
                {
                    skillData.skillid = 0;
                    skillData.targetHeroid = heroRolesTemp[randomNum];
                }
                skillDatas.Add(skillData);
                break;
            case Cita_HeroRole.Thief:
                skillData = new Cita_SkillData();

                foreach (int val in tableData.selectedHeroRoles)
                {
                    // The Thief also leaves out the Killer and the hero that was killed.
                    if (val != Cita_HeroRole.Killer && val != Cita_HeroRole.Thief && val != tableData.killheroId)
                    {
                        heroRolesTemp.Add(val);
                    }
                }
                randomNum = Cita_Tools.Random(0, heroRolesTemp.Count);
                if (randomNum < heroRolesTemp.Count)
                {
                    skillData.skillid = 1;
                    skillData.targetHeroid = heroRolesTemp[randomNum];
                }
                skillDatas.Add(skillData);
                break;
            case Cita_HeroRole.Magician:
                skillData = new Cita_SkillData();
                // Finds the player with the most cards, this robot included; on a tie the earlier
                // player in the list stays. If that player has strictly more cards than this
                // robot, skill 3 targets them. Otherwise skill 2 is sent with a copy of this
                // robot's own hand.
                foreach (Cita_PlayerData val in playerDataList)
                {
                    if (targetPlayerData == null)
                    {
                        targetPlayerData = val;
                    }
                    else if (val.cards.Count > targetPlayerData.cards.Count)
                    {
                        targetPlayerData = val;
                    }
                }
                if (targetPlayerData.userid != selfPlayerData.userid && targetPlayerData.cards.Count > selfPlayerData.cards.Count)
                {
                    skillData.skillid = 3;
                    skillData.targetUserid = targetPlayerData.userid;
                }
                else
                {
                    skillData.skillid = 2;
                    skillData.cards = Cita_Tools.Clone<List<int>>(selfPlayerData.cards);
                }
                skillDatas.Add(skillData);
                break;
            case Cita_HeroRole.King:
                skillData = new Cita_SkillData();
                skillData.skillid = 4;
                skillDatas.Add(skillData);
                break;
            case Cita_HeroRole.Monk:
                skillData = new Cita_SkillData();
                skillData.skillid = 6;
                skillDatas.Add(skillData);
                break;
            case Cita_HeroRole.Businessman:
                skillData = new Cita_SkillData();
                skillData.skillid = 8;
                skillDatas.Add(skillData);
                break;
            case Cita_HeroRole.Architect:
                skillData = new Cita_SkillData();
                skillData.skillid = 10;
                skillDatas.Add(skillData);
                break;
            case Cita_HeroRole.General:
                skillData = new Cita_SkillData();
                skillData.skillid = 12;
                skillDatas.Add(skillData);

                // Maps each other player's userid to the first cost-1 card they have built.
                // Players with 7 buildings or whose hero is the Monk are left out.
                Dictionary<int, int> destoryCards = new Dictionary<int, int>();
                foreach (Cita_PlayerData val in playerDataList)
                {
                    if (val.userid != selfPlayerData.userid && val.buildCards.Count != 7 && val.heroid != Cita_HeroRole.Monk)
                    {
                        foreach (int cardid in val.buildCards)
                        {
                            Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(cardid);
                            if(cardData.cost == 1)
                            {
                                destoryCards.Add(val.userid, cardid);
                                break;
                            }
                        }
                    }
                }

                // Sorts targets by score, highest first, so skill 13 destroys a cost-1 card of the
                // leading player.
                destoryCards = destoryCards.OrderByDescending(o => GetPlayerDataByUserid(o.Key).score).ToDictionary(p => p.Key, o => o.Value);
                if (destoryCards != null && destoryCards.Count > 0)
                {
                    skillData = new Cita_SkillData();
                    skillData.skillid = 13;
                    skillData.targetUserid = destoryCards.ElementAt(0).Key;
                    skillData.destroyCardid = destoryCards.ElementAt(0).Value;
                    skillDatas.Add(skillData);
                }
                break;
        }
        return skillDatas;
    }

    /// <summary>
    /// Linear search by userid. Returns null when the list is null, empty, or has no match.
    /// </summary>
    public Cita_PlayerData GetPlayerDataByUserid(int userid)
    {
        if (playerDataList == null || playerDataList.Count <= 0)
        {
            return null;
        }

        foreach (Cita_PlayerData val in playerDataList)
        {
            if (val.userid == userid)
            {
                return val;
            }
        }
        return null;
    }

    /// <summary>
    /// A player's buildings are protected when their hero is a Monk that was not killed, or when
    /// they have 7 buildings. It returns false for an unknown user or with no table data.
    /// </summary>
    public bool IsDestroyCardByUserid(int userid)
    {
        if (tableData != null && GetPlayerDataByUserid(userid) != null)
        {
            if (GetPlayerDataByUserid(userid).heroid != tableData.killheroId && GetPlayerDataByUserid(userid).heroid == Cita_HeroRole.Monk)
            {
                return false;
            }

            if (GetPlayerDataByUserid(userid).buildCards.Count == 7)
            {
                return false;
            }

            return true;
        }
        return false;
    }

    public Cita_TableData GetTableData()
    {
        return tableData;
    }

    public void DebugLog(string msg)
    {
        Debug.Log(msg);
    }


}
