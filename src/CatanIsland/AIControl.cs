/*
 * GameMaster asks for an action by setting actionType. ComputeAction answers prompts 2, 3, 5, 7, 9
 * and 11 directly and treats any other value as the free part of its turn. Corners are ranked by
 * CornerValue, and sides by the best free corner they lead to, so villages, roads and setup all
 * use one score. The helpers only read master and playerBean and build a PlayerActionBean; nothing
 * here changes game state.
 */
using System.Collections.Generic;
using System.Linq;

namespace CatanIsland
{
    /// <summary>
    /// 电脑玩家: answers what GameMaster asks of its seat with an action the rules allow. In its
    /// turn it builds what it can pay for (a city, a village, a road towards a free corner, a
    /// card), else plays a knight, a harvest for the next build's missing cards or trades towards
    /// it (three trades a turn), else ends the turn. A knight is played before the dice when the
    /// robber stands by its own building.
    /// </summary>
    public static class AIControl
    {
        public static PlayerActionBean ComputeAction(GameMaster master, PlayerBean playerBean)
        {
            int seat = playerBean.seatNum;
            // Each case returns, so the build logic below runs only for other prompt values.
            switch (master.actionType)
            {
                case 2:
                    // The robber stands by its own building if any corner of that hexagon is owned
                    // by this seat.
                    bool robbed = GameControl.hexagonCorners[master.robberStay].Any(c => master.OwnerOf(c) == seat);
                    if (robbed && !master.hasUsedCard && playerBean.cards.Exists(c => c.canUse && c.cardType == GameControl.Card_Knight))
                    {
                        return new PlayerActionBean { actionType = 10, cardIndex = GameControl.Card_Knight };
                    }
                    return new PlayerActionBean { actionType = 2 };
                case 3:
                    // The setup village goes on the free corner with the highest score; First()
                    // throws if no corner can take a village.
                    int corner = Enumerable.Range(0, GameControl.cornerSides.Count).Where(master.CanPutVillage).OrderByDescending(c => CornerValue(master, c)).First();
                    return new PlayerActionBean { actionType = 3, position = corner };
                case 5:
                    // In the start round the road leaves the village just placed, heading toward
                    // the best free corner beyond it.
                    if (master.isStartRound)
                    {
                        return new PlayerActionBean { actionType = 5, position = GameControl.cornerSides[master.lastVillage].Where(master.IsFreeSide).OrderByDescending(side => BestCornerValue(master, side)).First() };
                    }
                    return new PlayerActionBean { actionType = 5, position = RoadToBuild(master, seat) };
                case 7:
                    // Robs the player with the most cards in total among those the robber's
                    // hexagon allows.
                    int robSeat = master.RobbableSeats(seat, master.robberStay).OrderByDescending(s => master.playerBeans[s].resource.Sum()).First();
                    return new PlayerActionBean { actionType = 7, robPlayerSeat = robSeat };
                case 9:
                    return new PlayerActionBean { actionType = 9, castoff = ComputeDiscard(playerBean) };
                case 11:
                    return ComputeRobber(master, seat);
            }

            // A city is tried first, on the best-scoring village, while fewer than 4 cities stand.
            if (GameMaster.CanPay(playerBean, GameControl.CityCost) && playerBean.village.Count > 0 && playerBean.cities.Count < 4)
            {
                return new PlayerActionBean { actionType = 4, position = playerBean.village.OrderByDescending(c => CornerValue(master, c)).First() };
            }
            int villageCorner = VillageToBuild(master, seat);
            if (GameMaster.CanPay(playerBean, GameControl.VillageCost) && villageCorner >= 0)
            {
                return new PlayerActionBean { actionType = 3, position = villageCorner };
            }
            // A road is built only when no village corner is open, so resources are saved for a
            // village instead.
            if (GameMaster.CanPay(playerBean, GameControl.RoadCost) && villageCorner < 0 && RoadToBuild(master, seat) >= 0)
            {
                return new PlayerActionBean { actionType = 5, position = RoadToBuild(master, seat) };
            }
            if (GameMaster.CanPay(playerBean, GameControl.CardCost) && master.cards.Count > 0)
            {
                return new PlayerActionBean { actionType = 10, cardIndex = 0 };
            }
            if (!master.hasUsedCard && playerBean.cards.Exists(c => c.canUse && c.cardType == GameControl.Card_Knight))
            {
                return new PlayerActionBean { actionType = 10, cardIndex = GameControl.Card_Knight };
            }
            // Target build: a city when it has a village, fewer than 4 cities and no open village
            // corner; else a village if a corner is open; else a road.
            List<int> want = playerBean.village.Count > 0 && playerBean.cities.Count < 4 && villageCorner < 0 ? GameControl.CityCost
                : (villageCorner >= 0 ? GameControl.VillageCost : GameControl.RoadCost);
            // Lists missing cards by count, e.g. wanting 3, 3, 5 while holding one 3 and two 5s
            // gives [3]; types are 1-based, hence type - 1.
            List<int> missing = want.Distinct().SelectMany(type => Enumerable.Repeat(type, System.Math.Max(0, want.Count(t => t == type) - playerBean.resource[type - 1]))).ToList();
            if (!master.hasUsedCard && missing.Count > 0 && playerBean.cards.Exists(c => c.canUse && c.cardType == GameControl.Card_Harvest))
            {
                // Asks for the first two missing cards, or the one missing card twice.
                return new PlayerActionBean { actionType = 10, cardIndex = GameControl.Card_Harvest, resource = new List<int> { missing[0], missing[missing.Count > 1 ? 1 : 0] } };
            }
            PlayerActionBean trade = ComputeTrade(master, playerBean, want);
            // The trade is computed before the limit is checked; after 3 trades it is dropped and
            // the turn ends.
            if (trade != null && master.tradeCount < 3)
            {
                return trade;
            }
            return new PlayerActionBean { actionType = 12 };
        }

        /// <summary>
        /// 骰子点数的机会: 5 for a six or eight down to 1 for a two or twelve
        /// </summary>
        static int CornerValue(GameMaster master, int corner)
        {
            // Hexagons with number 0 or less add nothing, so a corner on a 6, a 9 and an
            // unnumbered hexagon scores 5 + 4 = 9.
            return GameControl.cornerHexagons[corner].Select(h => master.map.resourceAndIndex[h].diceResourceNum).Where(n => n > 0).Sum(n => 6 - System.Math.Abs(7 - n));
        }

        static int BestCornerValue(GameMaster master, int side)
        {
            // Sides whose corners can take no village score 0 instead of failing on Max.
            return GameControl.sideCorners[side].Where(master.CanPutVillage).Select(c => CornerValue(master, c)).DefaultIfEmpty(0).Max();
        }

        static int VillageToBuild(GameMaster master, int seat)
        {
            // Returns -1 when no corner is buildable; ComputeAction tests for it.
            return Enumerable.Range(0, GameControl.cornerSides.Count).Where(c => master.CanBuildVillage(seat, c)).OrderByDescending(c => CornerValue(master, c)).DefaultIfEmpty(-1).First();
        }

        static int RoadToBuild(GameMaster master, int seat)
        {
            return Enumerable.Range(0, GameControl.sideCorners.Count).Where(side => master.CanBuildRoad(seat, side)).OrderByDescending(side => BestCornerValue(master, side)).DefaultIfEmpty(-1).First();
        }

        /// <summary>
        /// 丢牌: half the hand, from the resource it holds most of.
        /// </summary>
        static List<int> ComputeDiscard(PlayerBean playerBean)
        {
            // Works on a copy so the player's own counts are not changed.
            List<int> hand = new List<int>(playerBean.resource);
            List<int> castoff = new List<int>();
            // Discards half the total, rounded down, one card at a time from the largest pile,
            // with ties going to the lower type: hand 4,1,0,3,0 gives [1,1,4,1].
            for (int i = hand.Sum() / 2; i > 0; i--)
            {
                int most = hand.IndexOf(hand.Max());
                hand[most]--;
                castoff.Add(most + 1);
            }
            return castoff;
        }

        /// <summary>
        /// 强盗 to the hexagon with the most of the others' buildings and none of its own.
        /// </summary>
        static PlayerActionBean ComputeRobber(GameMaster master, int seat)
        {
            // Skips the robber's hexagon and any hexagon touching its own buildings, then picks
            // the one with the most owned corners (OwnerOf >= 0). If none remain, it takes the
            // next hexagon index.
            int hexagon = Enumerable.Range(0, GameControl.hexagonCorners.Count).Where(h => h != master.robberStay && !GameControl.hexagonCorners[h].Any(c => master.OwnerOf(c) == seat))
                .OrderByDescending(h => GameControl.hexagonCorners[h].Count(c => master.OwnerOf(c) >= 0)).DefaultIfEmpty((master.robberStay + 1) % GameControl.hexagonCorners.Count).First();
            return new PlayerActionBean { actionType = 11, position = hexagon };
        }

        /// <summary>
        /// 交易 one missing card of the build wanted, paid with a resource it can spare at its
        /// rate.
        /// </summary>
        static PlayerActionBean ComputeTrade(GameMaster master, PlayerBean playerBean, List<int> want)
        {
            // The first wanted type it holds too few of; 0 means nothing is missing, since types
            // start at 1.
            int missing = want.Distinct().FirstOrDefault(type => playerBean.resource[type - 1] < want.Count(t => t == type));
            if (missing == 0)
            {
                return null;
            }
            for (int type = 1; type <= 5; type++)
            {
                int rate = master.TradeRate(playerBean.seatNum, type);
                // Pays only with a type whose surplus beyond the build's own need covers the rate;
                // e.g. rate 4 needs 4 spare.
                if (type != missing && playerBean.resource[type - 1] - want.Count(t => t == type) >= rate)
                {
                    // Gives rate cards of that type for one missing card.
                    return new PlayerActionBean { actionType = 6, castoff = Enumerable.Repeat(type, rate).ToList(), resource = new List<int> { missing } };
                }
            }
            return null;
        }
    }
}
