using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// 模拟服务端 of the single-player game: deals the piles, the start maps and the start cards,
/// keeps every seat's park as the game does (BearsPark_Tool), answers every player action as the
/// room server does (code 5), hands the turn on once the seat has put its card and taken the
/// rewards it covered, plays the robots through BearsPark_AI and ends the game (code 125) after
/// the round in which a park is full.
/// </summary>
public class BearsPark_Master : AlvaraBaseMaster
{
    // 每种一级卡、屋子的张数
    const int CardCopies = 8;
    const int HouseCopies = 4;
    // 计分卡，最上面（最后）一张分数最高
    const int ScoreCardNum = 16;

    List<BearsPark_CardBean> wcCards, playgrounds, foodStreets, rivers, houses_bjx, houses_xm, houses_gbx, houses_wwx, fences;
    List<BearsPark_MapBean> maps1, maps2;
    List<BearsPark_ScoreCardBean> scoreCards;
    List<List<BearsPark_GoldCardBean>> goldCardBeansList;

    List<BearsPark_PlayerBean> playerBeans = new List<BearsPark_PlayerBean>();
    int turnSeat;
    bool hasPutCard;//本回合已贴牌
    bool needPutMap;//选了地图还未放置
    List<int> canChooseResource = new List<int>();//本回合可拿的奖励
    bool lastRound;
    int idleTurns;//连续无法行动的回合数
    bool hasGameOver;
    int useStep;
    float startTime;

    public override void StartMaster(List<AlvaraBasePlayerBean> playerBeans)
    {
        base.StartMaster(playerBeans);
        startTime = UnityEngine.Time.time;
        foreach (AlvaraBasePlayerBean item in playerBeans)
        {
            BearsPark_PlayerBean bean = new BearsPark_PlayerBean();
            bean.RefreshBaseInfo(item);
            this.playerBeans.Add(bean);
        }

        // 游戏开始: the piles, each shuffled; three of the gold card piles are played
        List<BearsPark_MapBean> maps = RandomList(Copy(BearsPark_GameDatas.normalMapList));
        int half = maps.Count / 2;
        wcCards = TypeCards(1, CardCopies);
        playgrounds = TypeCards(2, CardCopies);
        foodStreets = TypeCards(3, CardCopies);
        rivers = TypeCards(4, CardCopies);
        houses_bjx = TypeCards(5, HouseCopies);
        houses_xm = TypeCards(6, HouseCopies);
        houses_gbx = TypeCards(7, HouseCopies);
        houses_wwx = TypeCards(8, HouseCopies);
        fences = RandomList(Copy(BearsPark_GameDatas.cards_fence));
        maps1 = maps.GetRange(0, half);
        maps2 = maps.GetRange(half, maps.Count - half);
        goldCardBeansList = RandomList(Copy(BearsPark_GameDatas.goldList)).GetRange(0, 3);
        foreach (List<BearsPark_GoldCardBean> golds in goldCardBeansList)
        {
            // the highest score is taken first, from the end
            golds.Reverse();
        }
        scoreCards = new List<BearsPark_ScoreCardBean>();
        for (int i = 1; i <= ScoreCardNum; i++)
        {
            scoreCards.Add(new BearsPark_ScoreCardBean { score = i });
        }
        SendMsg(1, JsonMapper.ToJson(new BearsPark_GameBean
        {
            wcCards = wcCards,
            playgrounds = playgrounds,
            foodStreets = foodStreets,
            rivers = rivers,
            houses_bjx = houses_bjx,
            houses_xm = houses_xm,
            houses_gbx = houses_gbx,
            houses_wwx = houses_wwx,
            fences = fences,
            maps1 = maps1,
            maps2 = maps2,
            goldCardBeansList = goldCardBeansList,
            scoreCards = scoreCards
        }));

        // 起始地图, a different one for every seat
        List<int> startMaps = new List<int>();
        for (int i = 0; i < BearsPark_GameDatas.StartMapList.Count; i++)
        {
            startMaps.Add(i + 1);
        }
        startMaps = RandomList(startMaps).GetRange(0, players.Count);
        for (int i = 0; i < startMaps.Count; i++)
        {
            BearsPark_MapBean mapBean = Copy(new List<BearsPark_MapBean> { BearsPark_GameDatas.StartMapList[startMaps[i] - 1] })[0];
            mapBean.placeXy = new int[2];
            BearsPark_Tool.ChangeMapBeanForAddMap(mapBean, new int[] { 0, 0 });
            this.playerBeans[i].finishedMaps.Add(mapBean);
            this.playerBeans[i].allMapPices.AddRange(mapBean.pices);
        }
        SendMsg(2, JsonMapper.ToJson(startMaps));

        // 起始卡牌, one tier-1 card for every seat
        List<int> startCards = new List<int>();
        for (int i = 0; i < players.Count; i++)
        {
            startCards.Add(UnityEngine.Random.Range(1, 5));
            TakeCard(this.playerBeans[i], startCards[i]);
        }
        SendMsg(3, JsonMapper.ToJson(startCards));

        turnSeat = 0;
        AskPlayerAction();
    }

    /// <summary>
    /// A player's action (code 301) is taken into the park and goes back to the game as a server
    /// action; the turn passes once the card is put and the rewards taken.
    /// </summary>
    public override void ReceiveMessage(string message)
    {
        BearsPark_MessageBean messageBean = JsonMapper.ToObject<BearsPark_MessageBean>(message);
        if (messageBean.code != 301 || hasGameOver)
        {
            return;
        }
        BearsPark_ActionBean actionBean = JsonMapper.ToObject<BearsPark_ActionBean>(messageBean.body);
        if (actionBean.seatNum != turnSeat)
        {
            return;
        }
        BearsPark_PlayerBean playerBean = playerBeans[turnSeat];
        useStep += 1;
        SendMsg(5, messageBean.body);
        switch (actionBean.actionType)
        {
            case 1://选地图
                canChooseResource.Remove(4);
                List<BearsPark_MapBean> mapPile = actionBean.mapIndex == 1 ? maps1 : maps2;
                playerBean.maps.Add(mapPile[mapPile.Count - 1]);
                mapPile.RemoveAt(mapPile.Count - 1);
                needPutMap = true;
                break;
            case 2://选卡: as the turn's action a tier-1 card, else a reward
                if (!hasPutCard)
                {
                    hasPutCard = true;
                }
                else
                {
                    int needCode = actionBean.cardType < 5 ? 1 : (actionBean.cardType < 9 ? 2 : 3);
                    int useCode = canChooseResource.Where(code => code != 4 && code >= needCode).DefaultIfEmpty(0).Min();
                    canChooseResource.Remove(useCode);
                }
                TakeCard(playerBean, actionBean.cardType);
                break;
            case (int)BEARSPARK_ACTION_TYPE.OPERATE_MAP:
                BearsPark_MapBean map = playerBean.maps.Find(m => m.type == actionBean.mapType);
                playerBean.maps.Remove(map);
                map.placeXy = actionBean.xy;
                playerBean.finishedMaps.Add(map);
                BearsPark_Tool.ChangeMapBeanForAddMap(map, actionBean.xy);
                playerBean.allMapPices.AddRange(map.pices);
                needPutMap = false;
                break;
            case (int)BEARSPARK_ACTION_TYPE.OPERATE_CARD:
                PutACard(playerBean, actionBean);
                break;
        }

        if (hasPutCard && canChooseResource.Count == 0 && !needPutMap)
        {
            FinishTurn(playerBean);
        }
        else if (playerBean.isrobot)
        {
            RobotAction(playerBean);
        }
    }

    void AskPlayerAction()
    {
        hasPutCard = false;
        needPutMap = false;
        canChooseResource = new List<int>();
        SendMsg(4, JsonMapper.ToJson(new Dictionary<string, object> { { "code", 1 }, { "seatNum", turnSeat } }));
        BearsPark_PlayerBean playerBean = playerBeans[turnSeat];
        if (playerBean.isrobot)
        {
            RobotAction(playerBean);
        }
    }

    /// <summary>
    /// The robot puts a card where BearsPark_AI finds room (else takes a tier-1 card), then takes
    /// its rewards: a new map put where BearsPark_AI puts it, and the cards of the highest tier
    /// each reward allows.
    /// </summary>
    void RobotAction(BearsPark_PlayerBean playerBean)
    {
        BearsPark_ActionBean actionBean = null;
        if (!hasPutCard)
        {
            actionBean = BearsPark_AI.ComputPutACard(playerBean);
            if (actionBean == null)
            {
                // no card fits: a tier-1 card is taken instead
                List<int> types = new List<int> { 1, 2, 3, 4 }.FindAll(type => PoolOf(type).Count > 0);
                if (types.Count == 0)
                {
                    idleTurns += 1;
                    FinishTurn(playerBean);
                    return;
                }
                actionBean = new BearsPark_ActionBean { actionType = 2, cardType = types[UnityEngine.Random.Range(0, types.Count)] };
            }
        }
        else if (needPutMap)
        {
            actionBean = BearsPark_AI.ComputPutMap(playerBean, playerBean.maps[0].type);
        }
        else if (canChooseResource.Contains(4))
        {
            actionBean = new BearsPark_ActionBean { actionType = 1, mapIndex = maps1.Count > 0 ? 1 : 2 };
        }
        else
        {
            int code = canChooseResource[0];
            List<int> types = new List<int>();
            for (int type = 1; type < 20; type++)
            {
                int tier = type < 5 ? 1 : (type < 9 ? 2 : 3);
                if (tier <= code && PoolOf(type).Exists(card => card.type == type))
                {
                    types.Add(type);
                }
            }
            int best = types.Count > 0 ? types.Max(type => type < 5 ? 1 : (type < 9 ? 2 : 3)) : 0;
            types = types.FindAll(type => (type < 5 ? 1 : (type < 9 ? 2 : 3)) == best);
            if (types.Count == 0)
            {
                canChooseResource.RemoveAt(0);
                if (canChooseResource.Count == 0 && !needPutMap)
                {
                    FinishTurn(playerBean);
                }
                else
                {
                    RobotAction(playerBean);
                }
                return;
            }
            actionBean = new BearsPark_ActionBean { actionType = 2, cardType = types[UnityEngine.Random.Range(0, types.Count)] };
        }
        actionBean.isrobot = true;
        actionBean.playerId = playerBean.playerId;
        actionBean.seatNum = playerBean.seatNum;
        ReceiveMessage(JsonMapper.ToJson(new BearsPark_MessageBean { code = 301, body = JsonMapper.ToJson(actionBean) }));
    }

    /// <summary>
    /// 贴牌: the card goes on the park; each covered square gives its reward while the piles hold
    /// it (else a lower one, as the game counts), the gold cards the park now earns and a score
    /// card for every map it fills.
    /// </summary>
    void PutACard(BearsPark_PlayerBean playerBean, BearsPark_ActionBean actionBean)
    {
        hasPutCard = true;
        List<BearsPark_CardBean> hand = HandOf(playerBean, actionBean.cardType);
        BearsPark_CardBean cardBean = hand.Find(card => card.type == actionBean.cardType);
        hand.Remove(cardBean);
        playerBean.finishedCards.Add(cardBean);
        playerBean.score += cardBean.score;
        BearsPark_Tool.ChangeCardBeanForRotateCard(cardBean, actionBean.cardRotateIndex);
        List<BearsPark_MapPiceBean> finishedPices = BearsPark_Tool.PlayerPutACard(playerBean, cardBean, actionBean.xy);

        int tier1 = wcCards.Count + playgrounds.Count + foodStreets.Count + rivers.Count;
        int tier2 = houses_bjx.Count + houses_xm.Count + houses_gbx.Count + houses_wwx.Count;
        int cardPriceCount = 0;
        int housePriceCount = 0;
        int fencePriceCount = 0;
        foreach (BearsPark_MapPiceBean pice in finishedPices)
        {
            switch (pice.actionType)
            {
                case 1:
                    cardPriceCount += 1;
                    if (tier1 >= cardPriceCount)
                    {
                        canChooseResource.Add(1);
                    }
                    break;
                case 2:
                    housePriceCount += 1;
                    if (tier2 >= housePriceCount)
                    {
                        canChooseResource.Add(2);
                    }
                    else if (tier2 + tier1 >= housePriceCount + cardPriceCount)
                    {
                        canChooseResource.Add(1);
                    }
                    break;
                case 3:
                    fencePriceCount += 1;
                    if (fences.Count >= fencePriceCount)
                    {
                        canChooseResource.Add(3);
                    }
                    else if (fences.Count + tier2 >= fencePriceCount + housePriceCount)
                    {
                        canChooseResource.Add(2);
                    }
                    else if (fences.Count + tier2 + tier1 >= fencePriceCount + housePriceCount + cardPriceCount)
                    {
                        canChooseResource.Add(1);
                    }
                    break;
                case 4:
                    if (playerBean.finishedMaps.Count < 4)
                    {
                        canChooseResource.Add(4);
                    }
                    break;
            }
        }
        BearsPark_Tool.JudgePlayerReceiveAGoldCard(playerBean, goldCardBeansList, (listIndex, cardBeans, mapBeans) =>
        {
            List<BearsPark_GoldCardBean> golds = goldCardBeansList[listIndex];
            BearsPark_GoldCardBean goldCardBean = golds[golds.Count - 1];
            golds.RemoveAt(golds.Count - 1);
            playerBean.goldCards.Add(goldCardBean);
            playerBean.score += goldCardBean.score;
        });
        BearsPark_Tool.JudgePlayerFinishAMap(playerBean, map =>
        {
            if (scoreCards.Count > 0)
            {
                BearsPark_ScoreCardBean scoreCardBean = scoreCards[scoreCards.Count - 1];
                scoreCards.RemoveAt(scoreCards.Count - 1);
                playerBean.scoreCards.Add(scoreCardBean);
                playerBean.score += scoreCardBean.score;
            }
            BearsPark_MapPiceBean endPice = map.pices.Find(pice => pice.actionType == (int)BEARSPARK_ACTION_TYPE.GET_SCORE_CARD);
            if (endPice != null)
            {
                endPice.filled = true;
            }
        });
    }

    /// <summary>
    /// A park of four full maps ends the game; the round is played out, so the game ends before
    /// the first seat would act again. It ends as well when no seat could act for a whole round.
    /// </summary>
    void FinishTurn(BearsPark_PlayerBean playerBean)
    {
        if (playerBean.finishedMaps.Count == 4 && playerBean.finishedMaps.TrueForAll(map => map.isFull))
        {
            lastRound = true;
        }
        if (hasPutCard)
        {
            idleTurns = 0;
        }
        turnSeat = (turnSeat + 1) % players.Count;
        // a round in which nobody could put or take a card ends the game too
        if ((lastRound && turnSeat == 0) || idleTurns >= players.Count)
        {
            GameOver();
            return;
        }
        AskPlayerAction();
    }

    void GameOver()
    {
        hasGameOver = true;
        List<BearsPark_PlayerBean> sorted = playerBeans.OrderByDescending(p => p.score).ToList();
        List<BearsPark_GameOverPlayerBean> results = new List<BearsPark_GameOverPlayerBean>();
        for (int i = 0; i < sorted.Count; i++)
        {
            BearsPark_PlayerBean bean = sorted[i];
            results.Add(new BearsPark_GameOverPlayerBean
            {
                playerId = bean.playerId,
                seatNum = bean.seatNum,
                nickname = bean.nickname,
                iconUrl = bean.iconUrl,
                isVip = bean.isVip,
                skinUrlList = bean.skinUrlList,
                score = bean.score,
                sortnum = i + 1,
                isWin = i == 0 ? 1 : 0
            });
        }
        int useTime = (int)(UnityEngine.Time.time - startTime);
        SendMsg(125, JsonMapper.ToJson(new BearsPark_GameOverBean
        {
            useTimeSeconds = useTime,
            useTime = (useTime / 60) + "分" + (useTime % 60) + "秒",
            useStep = useStep,
            players = results
        }));
    }

    /// <summary>
    /// The last card of cardType in its pile goes to the player's hand, as the game takes it.
    /// </summary>
    void TakeCard(BearsPark_PlayerBean playerBean, int cardType)
    {
        List<BearsPark_CardBean> pool = PoolOf(cardType);
        int index = pool.FindLastIndex(card => card.type == cardType);
        if (index == -1)
        {
            return;
        }
        HandOf(playerBean, cardType).Add(pool[index]);
        pool.RemoveAt(index);
    }

    List<BearsPark_CardBean> PoolOf(int cardType)
    {
        switch (cardType)
        {
            case 1: return wcCards;
            case 2: return playgrounds;
            case 3: return foodStreets;
            case 4: return rivers;
            case 5: return houses_bjx;
            case 6: return houses_xm;
            case 7: return houses_gbx;
            case 8: return houses_wwx;
            default: return fences;
        }
    }

    List<BearsPark_CardBean> HandOf(BearsPark_PlayerBean playerBean, int cardType)
    {
        switch (cardType)
        {
            case 1: return playerBean.cards_wc;
            case 2: return playerBean.cards_playerground;
            case 3: return playerBean.cards_foodStreet;
            case 4: return playerBean.cards_river;
            case 5: return playerBean.cards_bjx;
            case 6: return playerBean.cards_xm;
            case 7: return playerBean.cards_gbx;
            case 8: return playerBean.cards_wwx;
            default: return playerBean.cards_fence;
        }
    }

    List<BearsPark_CardBean> TypeCards(int type, int copies)
    {
        List<BearsPark_CardBean> list = new List<BearsPark_CardBean>();
        for (int i = 0; i < copies; i++)
        {
            list.AddRange(Copy(BearsPark_GameDatas.cards.FindAll(card => card.type == type)));
        }
        return list;
    }

    /// <summary>
    /// The tables are shared: the game changes its own copies of the cards and maps.
    /// </summary>
    List<T> Copy<T>(List<T> datas)
    {
        return JsonMapper.ToObject<List<T>>(JsonMapper.ToJson(datas));
    }
}
