using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace CatanIsland
{
    /// <summary>
    /// 模拟服务端 of the single game and the guide: deals the board (MapBean, 200) and the card
    /// pile, asks each seat for its action (201: 3 a village and 5 a road in the two start rounds,
    /// then 2 the dice, 6 a build, trade, card or the end (12); 9 a discard, 11 the robber, 7 whom
    /// it robs, 5 a free road of the road card), answers every player action that the rules allow
    /// as the room server does (202), counts the score and ends the game (125) when the seat in
    /// turn has ten points. What the rules refuse is not answered. The robots are played through
    /// AIControl.
    /// </summary>
    public class GameMaster : AlvaraBaseMaster
    {
        public const int WinScore = 10;

        public MapBean map;
        public int robberStay;
        public List<int> cards;//卡牌堆，最后一张在上
        public List<PlayerBean> playerBeans = new List<PlayerBean>();

        /// <summary>
        /// The seat asked and the action asked of it (ServerPlayerActionBean).
        /// </summary>
        public int actionSeat;
        public int actionType;
        public int turnSeat;
        public bool isStartRound;//开局的两轮摆放
        public int lastVillage = -1;//开局刚建的村庄，路要挨着它
        public int freeRoads;//道路卡的免费路
        public bool hasUsedCard;//本回合已用卡
        public int tradeCount;//本回合交易次数
        public int longestRoadSeat = -1;
        public int mostRiderSeat = -1;

        List<int> startOrder = new List<int>();
        List<int> discardSeats = new List<int>();
        bool hasRolled;
        bool hasGameOver;
        int gameRound = 1;
        float startTime;

        public override void StartMaster(List<AlvaraBasePlayerBean> playerBeans)
        {
            base.StartMaster(playerBeans);
            startTime = UnityEngine.Time.time;
            GameControl.InitMapShape();
            foreach (AlvaraBasePlayerBean item in playerBeans)
            {
                this.playerBeans.Add(new PlayerBean
                {
                    playerId = item.playerId,
                    nickname = item.nickname,
                    iconurl = item.iconUrl,
                    seatNum = item.seatNum,
                    isvip = item.isVip,
                    isonline = true,
                    skinUrlList = item.skinUrlList,
                    road = new List<int>(),
                    resource = new List<int> { 0, 0, 0, 0, 0 },
                    cards = new List<CardBean>(),
                    village = new List<int>(),
                    cities = new List<int>(),
                    reachPorts = new List<int>()
                });
            }

            // 地图: 4 wood, 3 brick, 4 sheep, 4 rice, 3 stone and the desert (0), where the robber starts
            List<int> resources = RandomList(new List<int> { 1, 1, 1, 1, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 0 });
            List<int> numbers = RandomList(new List<int> { 2, 3, 3, 4, 4, 5, 5, 6, 6, 8, 8, 9, 9, 10, 10, 11, 11, 12 });
            map = new MapBean { resourceAndIndex = new List<PiceBean>() };
            for (int i = 0; i < GameControl.hexagonCorners.Count; i++)
            {
                PiceBean pice = new PiceBean { hexagonIndex = i, hexagonResource = resources[i] };
                if (resources[i] == 0)
                {
                    robberStay = i;
                }
                else
                {
                    pice.diceResourceNum = numbers[0];
                    numbers.RemoveAt(0);
                }
                map.resourceAndIndex.Add(pice);
            }
            cards = new List<int>();
            int[] cardCopies = { 0, 14, 2, 2, 2, 5 };
            for (int type = GameControl.Card_Knight; type <= GameControl.Card_VictoryPoint; type++)
            {
                cards.AddRange(Enumerable.Repeat(type, cardCopies[type]));
            }
            cards = RandomList(cards);

            // 开局: each seat puts a village and a road, then once more in the reverse order
            for (int i = 0; i < this.playerBeans.Count; i++)
            {
                startOrder.Add(i);
            }
            for (int i = this.playerBeans.Count - 1; i >= 0; i--)
            {
                startOrder.Add(i);
            }
            isStartRound = true;
            turnSeat = startOrder[0];
            SendMsg(200, JsonMapper.ToJson(map));
            AskPlayerAction(turnSeat, 3);
        }

        /// <summary>
        /// A player's action (code 301) is played when the rules allow it, else dropped.
        /// </summary>
        public override void ReceiveMessage(string message)
        {
            MessageBean messageBean = JsonMapper.ToObject<MessageBean>(message);
            if (messageBean.code != 301 || hasGameOver)
            {
                return;
            }
            PlayerActionBean actionBean = JsonMapper.ToObject<PlayerActionBean>(messageBean.body);
            if (actionBean.seatNum != actionSeat)
            {
                return;
            }
            // a robot whose action is refused ends its turn
            if (!PlayAction(actionBean) && actionBean.isRobot && actionType == 6)
            {
                EndTurn();
            }
        }

        bool PlayAction(PlayerActionBean actionBean)
        {
            PlayerBean playerBean = playerBeans[actionSeat];
            bool inTurn = actionType == 6;
            switch (actionBean.actionType)
            {
                case 2://扔骰子
                    if (actionType != 2)
                    {
                        return false;
                    }
                    RollDice(actionBean);
                    return true;
                case 3://建造村庄
                    if (isStartRound && actionType == 3 && CanPutVillage(actionBean.position))
                    {
                        PutVillage(playerBean, actionBean);
                        return true;
                    }
                    if (!inTurn || !CanBuildVillage(actionSeat, actionBean.position) || !CanPay(playerBean, GameControl.VillageCost))
                    {
                        return false;
                    }
                    Pay(playerBean, GameControl.VillageCost);
                    PutVillage(playerBean, actionBean);
                    return true;
                case 4://建造城市
                    if (!inTurn || !playerBean.village.Contains(actionBean.position) || playerBean.cities.Count >= 4 || !CanPay(playerBean, GameControl.CityCost))
                    {
                        return false;
                    }
                    Pay(playerBean, GameControl.CityCost);
                    playerBean.village.Remove(actionBean.position);
                    playerBean.cities.Add(actionBean.position);
                    SendAction(actionBean);
                    CountScore();
                    AskPlayerAction(actionSeat, 6);
                    return true;
                case 5://建造一段路
                    if (isStartRound && actionType == 5 && lastVillage != -1 && GameControl.cornerSides[lastVillage].Contains(actionBean.position) && IsFreeSide(actionBean.position))
                    {
                        PutRoad(playerBean, actionBean);
                        return true;
                    }
                    bool free = actionType == 5 && freeRoads > 0;
                    if (!(inTurn || free) || !CanBuildRoad(actionSeat, actionBean.position) || !free && !CanPay(playerBean, GameControl.RoadCost))
                    {
                        return false;
                    }
                    if (free)
                    {
                        freeRoads--;
                    }
                    else
                    {
                        Pay(playerBean, GameControl.RoadCost);
                    }
                    PutRoad(playerBean, actionBean);
                    return true;
                case 6://流通交易
                    if (!inTurn || !CanTrade(actionSeat, actionBean.castoff, actionBean.resource))
                    {
                        return false;
                    }
                    tradeCount++;
                    Pay(playerBean, actionBean.castoff);
                    Gain(playerBean, actionBean.resource);
                    SendAction(actionBean);
                    AskPlayerAction(actionSeat, 6);
                    return true;
                case 9://丢牌
                    if (actionType != 9 || actionBean.castoff == null || actionBean.castoff.Count != playerBean.resource.Sum() / 2 || !CanPay(playerBean, actionBean.castoff))
                    {
                        return false;
                    }
                    Pay(playerBean, actionBean.castoff);
                    SendAction(actionBean);
                    discardSeats.Remove(actionSeat);
                    AskDiscardOrRobber();
                    return true;
                case 10://用卡牌
                    return PlayCard(playerBean, actionBean);
                case 11://移动强盗
                    if (actionType != 11 || actionBean.position < 0 || actionBean.position >= GameControl.hexagonCorners.Count || actionBean.position == robberStay)
                    {
                        return false;
                    }
                    robberStay = actionBean.position;
                    SendAction(actionBean);
                    AskPlayerAction(turnSeat, RobbableSeats(turnSeat, robberStay).Count > 0 ? 7 : TurnActionType());
                    return true;
                case 7://抢夺
                    if (actionType != 7 || !RobbableSeats(turnSeat, robberStay).Contains(actionBean.robPlayerSeat))
                    {
                        return false;
                    }
                    Rob(actionBean);
                    return true;
                case 12://End
                    if (!inTurn)
                    {
                        return false;
                    }
                    EndTurn();
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The server waits for this seat; a robot answers at once.
        /// </summary>
        void AskPlayerAction(int seat, int type)
        {
            if (hasGameOver)
            {
                return;
            }
            actionSeat = seat;
            actionType = type;
            SendMsg(201, JsonMapper.ToJson(new ServerPlayerActionBean { nextPlayerId = playerBeans[seat].playerId, nextSeatNum = seat, actionType = type }));
            if (this.players[seat].isrobot)
            {
                PlayerActionBean actionBean = AIControl.ComputeAction(this, playerBeans[seat]);
                actionBean.isRobot = true;
                actionBean.hasPost = true;
                actionBean.playerId = playerBeans[seat].playerId;
                actionBean.seatNum = seat;
                ReceiveMessage(JsonMapper.ToJson(new MessageBean { code = 301, body = JsonMapper.ToJson(actionBean) }));
            }
        }

        void SendAction(PlayerActionBean actionBean)
        {
            actionBean.hasPost = false;
            actionBean.playerId = playerBeans[actionBean.seatNum].playerId;
            SendMsg(202, JsonMapper.ToJson(actionBean));
        }

        /// <summary>
        /// 扔骰子: a seven has every hand of more than seven cards halved and the robber moved;
        /// any other number gives each village on a hexagon of that number one card of its
        /// resource and each city two, unless the robber stays there.
        /// </summary>
        void RollDice(PlayerActionBean actionBean)
        {
            hasRolled = true;
            actionBean.dices = new List<int> { UnityEngine.Random.Range(1, 7), UnityEngine.Random.Range(1, 7) };
            SendAction(actionBean);
            int sum = actionBean.dices.Sum();
            if (sum == 7)
            {
                discardSeats = playerBeans.Where(p => p.resource.Sum() > 7).Select(p => p.seatNum).ToList();
                AskDiscardOrRobber();
                return;
            }
            foreach (PiceBean pice in map.resourceAndIndex)
            {
                if (pice.diceResourceNum != sum || pice.hexagonIndex == robberStay)
                {
                    continue;
                }
                foreach (PlayerBean playerBean in playerBeans)
                {
                    int num = GameControl.hexagonCorners[pice.hexagonIndex].Count(c => playerBean.village.Contains(c)) + 2 * GameControl.hexagonCorners[pice.hexagonIndex].Count(c => playerBean.cities.Contains(c));
                    playerBean.resource[pice.hexagonResource - 1] += num;
                }
            }
            AskPlayerAction(turnSeat, 6);
        }

        /// <summary>
        /// What the seat in turn is asked when a robber, a rob or a card is done: the dice, or
        /// after them the rest of the turn.
        /// </summary>
        int TurnActionType()
        {
            return hasRolled ? 6 : 2;
        }

        void AskDiscardOrRobber()
        {
            if (discardSeats.Count > 0)
            {
                AskPlayerAction(discardSeats[0], 9);
            }
            else
            {
                AskPlayerAction(turnSeat, 11);
            }
        }

        /// <summary>
        /// 抢夺 one card at random of a seat that builds by the robber (castoff: the card taken).
        /// </summary>
        void Rob(PlayerActionBean actionBean)
        {
            PlayerBean robbed = playerBeans[actionBean.robPlayerSeat];
            List<int> hand = new List<int>();
            for (int type = 1; type <= 5; type++)
            {
                hand.AddRange(Enumerable.Repeat(type, robbed.resource[type - 1]));
            }
            int card = hand[UnityEngine.Random.Range(0, hand.Count)];
            robbed.resource[card - 1]--;
            playerBeans[actionSeat].resource[card - 1]++;
            actionBean.robPlayerId = robbed.playerId;
            actionBean.castoff = new List<int> { card };
            SendAction(actionBean);
            AskPlayerAction(turnSeat, TurnActionType());
        }

        /// <summary>
        /// 用卡牌: cardIndex 0 buys the top card of the pile after the dice (answered with its type
        /// in cardIndex and the price in castoff); a card in hand (canUse: not bought in this
        /// turn) is played once a turn, before the dice or after: the knight moves the robber, the
        /// monopoly takes every card of one resource (resource[0]) from the others, the harvest
        /// gives two (resource), the road card two free roads. Point cards count without being
        /// played.
        /// </summary>
        bool PlayCard(PlayerBean playerBean, PlayerActionBean actionBean)
        {
            if (actionType != 2 && actionType != 6)
            {
                return false;
            }
            if (actionBean.cardIndex == 0)
            {
                if (actionType != 6 || cards.Count == 0 || !CanPay(playerBean, GameControl.CardCost))
                {
                    return false;
                }
                Pay(playerBean, GameControl.CardCost);
                actionBean.cardIndex = cards[cards.Count - 1];
                cards.RemoveAt(cards.Count - 1);
                actionBean.castoff = GameControl.CardCost;
                playerBean.cards.Add(new CardBean { cardType = actionBean.cardIndex, canUse = false });
                SendAction(actionBean);
                CountScore();
                AskPlayerAction(actionSeat, 6);
                return true;
            }
            CardBean card = playerBean.cards.Find(c => c.cardType == actionBean.cardIndex && c.canUse);
            if (card == null || hasUsedCard || card.cardType == GameControl.Card_VictoryPoint)
            {
                return false;
            }
            if (card.cardType == GameControl.Card_Monopoly && (actionBean.resource == null || actionBean.resource.Count != 1)
                || card.cardType == GameControl.Card_Harvest && (actionBean.resource == null || actionBean.resource.Count != 2)
                || actionBean.resource != null && actionBean.resource.Exists(type => type < 1 || type > 5))
            {
                return false;
            }
            hasUsedCard = true;
            playerBean.cards.Remove(card);
            switch (card.cardType)
            {
                case GameControl.Card_Knight:
                    playerBean.usedKnight++;
                    SendAction(actionBean);
                    CountScore();
                    AskPlayerAction(actionSeat, 11);
                    return true;
                case GameControl.Card_Monopoly:
                    int type = actionBean.resource[0];
                    foreach (PlayerBean other in playerBeans.Where(p => p != playerBean))
                    {
                        playerBean.resource[type - 1] += other.resource[type - 1];
                        other.resource[type - 1] = 0;
                    }
                    break;
                case GameControl.Card_Harvest:
                    Gain(playerBean, actionBean.resource);
                    break;
                case GameControl.Card_RoadBuilding:
                    freeRoads = CanBuildAnyRoad(actionSeat) ? 2 : 0;
                    break;
            }
            SendAction(actionBean);
            AskPlayerAction(actionSeat, freeRoads > 0 ? 5 : TurnActionType());
            return true;
        }

        void PutVillage(PlayerBean playerBean, PlayerActionBean actionBean)
        {
            playerBean.village.Add(actionBean.position);
            int port;
            if (GameControl.portCorners.TryGetValue(actionBean.position, out port) && !playerBean.reachPorts.Contains(port))
            {
                playerBean.reachPorts.Add(port);
            }
            if (isStartRound)
            {
                lastVillage = actionBean.position;
                // 第二个村庄 gives a card of each resource around it
                if (playerBean.village.Count == 2)
                {
                    actionBean.resource = GameControl.cornerHexagons[actionBean.position].Select(h => map.resourceAndIndex[h].hexagonResource).Where(r => r > 0).ToList();
                    Gain(playerBean, actionBean.resource);
                }
            }
            SendAction(actionBean);
            CountScore();
            AskPlayerAction(actionSeat, isStartRound ? 5 : 6);
        }

        void PutRoad(PlayerBean playerBean, PlayerActionBean actionBean)
        {
            playerBean.road.Add(actionBean.position);
            SendAction(actionBean);
            CountScore();
            if (!CanBuildAnyRoad(actionSeat))
            {
                // 无处可建 the free roads left are lost
                freeRoads = 0;
            }
            if (!isStartRound)
            {
                AskPlayerAction(actionSeat, freeRoads > 0 ? 5 : TurnActionType());
                return;
            }
            startOrder.RemoveAt(0);
            lastVillage = -1;
            if (startOrder.Count > 0)
            {
                turnSeat = startOrder[0];
                AskPlayerAction(turnSeat, 3);
                return;
            }
            isStartRound = false;
            turnSeat = 0;
            AskPlayerAction(turnSeat, 2);
        }

        /// <summary>
        /// The cards bought in the turn can be played from the next one.
        /// </summary>
        void EndTurn()
        {
            playerBeans[turnSeat].cards.ForEach(card => card.canUse = true);
            turnSeat = (turnSeat + 1) % playerBeans.Count;
            if (turnSeat == 0)
            {
                gameRound++;
            }
            hasRolled = false;
            hasUsedCard = false;
            freeRoads = 0;
            tradeCount = 0;
            // ten points taken in another's turn win at the start of his own
            CountScore();
            AskPlayerAction(turnSeat, 2);
        }

        /// <summary>
        /// 计分: 1 a village, 2 a city, 1 a point card, 2 the longest road (5 at least, kept until
        /// another is longer) and 2 the most knights (3 at least, the same); the seat in turn wins
        /// at ten.
        /// </summary>
        void CountScore()
        {
            foreach (PlayerBean playerBean in playerBeans)
            {
                playerBean.roadLength = RoadLength(playerBean.seatNum);
            }
            longestRoadSeat = Leader(longestRoadSeat, p => p.roadLength, 5);
            mostRiderSeat = Leader(mostRiderSeat, p => p.usedKnight, 3);
            foreach (PlayerBean playerBean in playerBeans)
            {
                playerBean.score = playerBean.village.Count + 2 * playerBean.cities.Count + playerBean.cards.Count(c => c.cardType == GameControl.Card_VictoryPoint)
                    + (longestRoadSeat == playerBean.seatNum ? 2 : 0) + (mostRiderSeat == playerBean.seatNum ? 2 : 0);
            }
            if (!isStartRound && playerBeans[turnSeat].score >= WinScore)
            {
                GameOver();
            }
        }

        int Leader(int holder, System.Func<PlayerBean, int> count, int least)
        {
            int best = playerBeans.Max(count);
            if (holder >= 0 && count(playerBeans[holder]) == best && best >= least)
            {
                return holder;
            }
            List<PlayerBean> leaders = playerBeans.FindAll(p => count(p) == best);
            // a tie for the lead with none keeping it leaves the title to nobody
            return best >= least && leaders.Count == 1 ? leaders[0].seatNum : -1;
        }

        void GameOver()
        {
            hasGameOver = true;
            PlayerBean winner = playerBeans[turnSeat];
            SendMsg(125, JsonMapper.ToJson(new GameOverBean
            {
                winnerId = winner.playerId,
                gamecosttime = (int)(UnityEngine.Time.time - startTime),
                gameround = gameRound,
                playerlist = playerBeans.Select(p => new GameOverPlayerBean { playerId = p.playerId, score = p.score }).ToList()
            }));
        }

        /// <summary>
        /// 最长道路: the most roads of the seat joined end to end, each road once, not through a
        /// corner another seat builds on.
        /// </summary>
        public int RoadLength(int seat)
        {
            int longest = 0;
            foreach (int side in playerBeans[seat].road)
            {
                foreach (int corner in GameControl.sideCorners[side])
                {
                    longest = System.Math.Max(longest, RoadLengthFrom(seat, corner, new List<int> { side }));
                }
            }
            return longest;
        }

        int RoadLengthFrom(int seat, int corner, List<int> usedSides)
        {
            int longest = usedSides.Count;
            if (OwnerOf(corner) >= 0 && OwnerOf(corner) != seat)
            {
                return longest;
            }
            foreach (int side in GameControl.cornerSides[corner])
            {
                if (!playerBeans[seat].road.Contains(side) || usedSides.Contains(side))
                {
                    continue;
                }
                int next = GameControl.sideCorners[side][0] == corner ? GameControl.sideCorners[side][1] : GameControl.sideCorners[side][0];
                longest = System.Math.Max(longest, RoadLengthFrom(seat, next, new List<int>(usedSides) { side }));
            }
            return longest;
        }

        /// <summary>
        /// The seat that builds on the corner, -1 when none does.
        /// </summary>
        public int OwnerOf(int corner)
        {
            PlayerBean owner = playerBeans.Find(p => p.village.Contains(corner) || p.cities.Contains(corner));
            return owner == null ? -1 : owner.seatNum;
        }

        /// <summary>
        /// 距离规则: a free corner with no building on a neighbouring corner.
        /// </summary>
        public bool CanPutVillage(int corner)
        {
            return corner >= 0 && corner < GameControl.cornerSides.Count && OwnerOf(corner) == -1 && GameControl.cornerSides[corner].TrueForAll(side => OwnerOf(GameControl.sideCorners[side][0]) == -1 && OwnerOf(GameControl.sideCorners[side][1]) == -1);
        }

        /// <summary>
        /// After the start, a village stands where the distance rule allows, at the end of one of
        /// the seat's roads, five at most.
        /// </summary>
        public bool CanBuildVillage(int seat, int corner)
        {
            return CanPutVillage(corner) && playerBeans[seat].village.Count < 5 && GameControl.cornerSides[corner].Exists(side => playerBeans[seat].road.Contains(side));
        }

        public bool IsFreeSide(int side)
        {
            return side >= 0 && side < GameControl.sideCorners.Count && !playerBeans.Exists(p => p.road.Contains(side));
        }

        /// <summary>
        /// A road, fifteen at most, joins the seat's building or its road at a corner that no
        /// other seat builds on.
        /// </summary>
        public bool CanBuildRoad(int seat, int side)
        {
            if (!IsFreeSide(side) || playerBeans[seat].road.Count >= 15)
            {
                return false;
            }
            foreach (int corner in GameControl.sideCorners[side])
            {
                int owner = OwnerOf(corner);
                if (owner == seat || owner == -1 && GameControl.cornerSides[corner].Exists(s => playerBeans[seat].road.Contains(s)))
                {
                    return true;
                }
            }
            return false;
        }

        public bool CanBuildAnyRoad(int seat)
        {
            return Enumerable.Range(0, GameControl.sideCorners.Count).Any(side => CanBuildRoad(seat, side));
        }

        /// <summary>
        /// 银行交易: the cards of one resource at the seat's rate (2 at its port, 3 at a common
        /// port, else 4) for one card of another.
        /// </summary>
        public bool CanTrade(int seat, List<int> castoff, List<int> resource)
        {
            if (castoff == null || resource == null || resource.Count != 1 || castoff.Count == 0 || resource[0] < 1 || resource[0] > 5)
            {
                return false;
            }
            int payType = castoff[0];
            return payType != resource[0] && castoff.TrueForAll(type => type == payType) && castoff.Count == TradeRate(seat, payType) && CanPay(playerBeans[seat], castoff);
        }

        public int TradeRate(int seat, int resourceType)
        {
            List<int> ports = playerBeans[seat].reachPorts;
            return ports.Contains(resourceType) ? 2 : (ports.Contains(6) ? 3 : 4);
        }

        /// <summary>
        /// The other seats that build on the hexagon and have cards.
        /// </summary>
        public List<int> RobbableSeats(int seat, int hexagon)
        {
            return GameControl.hexagonCorners[hexagon].Select(c => OwnerOf(c)).Where(s => s >= 0 && s != seat && playerBeans[s].resource.Sum() > 0).Distinct().ToList();
        }

        public static bool CanPay(PlayerBean playerBean, List<int> cost)
        {
            return cost != null && cost.All(type => type >= 1 && type <= 5 && playerBean.resource[type - 1] >= cost.Count(t => t == type));
        }

        static void Pay(PlayerBean playerBean, List<int> cost)
        {
            cost.ForEach(type => playerBean.resource[type - 1]--);
        }

        static void Gain(PlayerBean playerBean, List<int> resources)
        {
            resources.ForEach(type => playerBean.resource[type - 1]++);
        }
    }
}
