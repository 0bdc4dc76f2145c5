using System.Collections.Generic;
using LitJson;

namespace Stones
{
    /// <summary>
    /// 静态游戏数据: the card, noble and city decks, the rules per player count and the guide
    /// pages. One instance for the whole process.
    /// </summary>
    public class DataResources
    {
        public List<CardBean> level1CardDatas = new List<CardBean>();
        public List<CardBean> level2CardDatas = new List<CardBean>();
        public List<CardBean> level3CardDatas = new List<CardBean>();
        public List<NobleCardBean> nobleDatas = new List<NobleCardBean>();
        public List<CityCardBean> cityDatas = new List<CityCardBean>();

        // 引导页数据, one sync snapshot per page
        public string[] guideStrings = new string[0];

        // 2人规则: 4 stones of each colour, 5 gold, 3 nobles
        public GameRuleItem player2Mode = new GameRuleItem { num = 2, noble = 3, white = 4, blue = 4, green = 4, red = 4, brown = 4, gold = 5 };

        // 卡牌表: per level, one row a card pattern dealt once for each of the 5 colours (fcolor 1 white,
        // 2 blue, 3 green, 4 red, 5 brown); {score, own, next1, next2, next3, next4} costs, the next
        // colours counted from the card's own colour round the table.
        static readonly int[][][] cardPatterns =
        {
            new[] {
                new[] { 0, 0, 1, 1, 1, 1 }, new[] { 0, 0, 1, 2, 1, 1 }, new[] { 0, 0, 2, 2, 0, 1 }, new[] { 0, 1, 3, 0, 0, 1 },
                new[] { 0, 0, 2, 0, 1, 0 }, new[] { 0, 0, 0, 2, 0, 2 }, new[] { 0, 0, 3, 0, 0, 0 }, new[] { 1, 0, 0, 0, 4, 0 },
            },
            new[] {
                new[] { 1, 0, 2, 2, 3, 0 }, new[] { 1, 2, 3, 0, 3, 0 }, new[] { 2, 0, 0, 1, 4, 2 },
                new[] { 2, 0, 5, 3, 0, 0 }, new[] { 2, 0, 0, 0, 5, 0 }, new[] { 3, 6, 0, 0, 0, 0 },
            },
            new[] {
                new[] { 3, 0, 3, 3, 5, 3 }, new[] { 4, 0, 0, 0, 0, 7 }, new[] { 4, 3, 3, 0, 0, 6 }, new[] { 5, 3, 0, 0, 0, 7 },
            },
        };

        static DataResources resources;
        private DataResources()
        {
            int id = 1;
            List<CardBean>[] levels = { level1CardDatas, level2CardDatas, level3CardDatas };
            for (int level = 0; level < 3; level++)
            {
                foreach (int[] pattern in cardPatterns[level])
                {
                    for (int colour = 1; colour <= 5; colour++)
                    {
                        int[] cost = new int[6];
                        for (int k = 0; k < 5; k++)
                        {
                            cost[(colour - 1 + k) % 5 + 1] = pattern[k + 1];
                        }
                        levels[level].Add(new CardBean { id = id++, level = level + 1, score = pattern[0], fcolor = colour,
                            white = cost[1], blue = cost[2], green = cost[3], red = cost[4], brown = cost[5] });
                    }
                }
            }
            // 贵族: 4 and 4 of two colours side by side, or 3, 3 and 3 of three; 3 points each
            for (int colour = 0; colour < 5; colour++)
            {
                int[] pair = new int[5], three = new int[5];
                pair[colour] = pair[(colour + 1) % 5] = 4;
                three[colour] = three[(colour + 1) % 5] = three[(colour + 2) % 5] = 3;
                foreach (int[] need in new[] { pair, three })
                {
                    nobleDatas.Add(new NobleCardBean { id = nobleDatas.Count + 1, score = 3,
                        white = need[0], blue = need[1], green = need[2], red = need[3], brown = need[4] });
                }
            }
            // 引导: the first table as dealt, then a table near the end where the user (seat 0) holds 11
            // points, 4 white and 3 blue cards: the blue card of level 2 in slot 4 brings the white
            // and blue noble and the win
            guideStrings = new[] { GuideTable(false), GuideTable(true) };
        }

        string GuideTable(bool nearEnd)
        {
            List<CardBean> front = new List<CardBean>();
            front.AddRange(level3CardDatas.GetRange(0, 4));
            front.AddRange(nearEnd ? new List<CardBean> { level2CardDatas[1], level2CardDatas[6], level2CardDatas[7], level2CardDatas[8] } : level2CardDatas.GetRange(1, 4));
            front.AddRange(level1CardDatas.GetRange(5, 4));
            PlayerData user = new PlayerData { userid = 0, seatnum = 0 };
            if (nearEnd)
            {
                user.score = 11;
                foreach (int i in new[] { 20, 25, 30, 35 }) user.white.Add(level1CardDatas[i]);
                foreach (int i in new[] { 21, 26, 31 }) user.blue.Add(level1CardDatas[i]);
                user.chips = new StonesBean { green = 2, red = 2, brown = 3 };
            }
            SynData table = new SynData
            {
                game = new GameData
                {
                    cardList = new CardsData { levelOne = level1CardDatas.GetRange(10, 10), levelTwo = level2CardDatas.GetRange(10, 20), levelThree = level3CardDatas.GetRange(4, 16) },
                    nobleList = nobleDatas.GetRange(0, player2Mode.noble),
                    frontCard = front,
                    chips = new StonesBean { white = 4, blue = 4, green = 4, red = 4, brown = 4, gold = 5 },
                },
                players = new List<PlayerData> { user, new PlayerData { userid = 10001, seatnum = 1, score = nearEnd ? 9 : 0 } },
                player = new PlayerBean { userid = 0 },
            };
            return JsonMapper.ToJson(table);
        }

        public static DataResources instance()
        {
            if (resources == null)
            {
                resources = new DataResources();
            }
            return resources;
        }

        /// <summary>
        /// A shuffled copy; the source deck is left as it is.
        /// </summary>
        public List<CardBean> RandomCardList(List<CardBean> datas)
        {
            return RandomList(datas);
        }

        public List<NobleCardBean> RandomNobleList(List<NobleCardBean> datas)
        {
            return RandomList(datas);
        }

        public List<CityCardBean> RandomCityList(List<CityCardBean> datas)
        {
            return RandomList(datas);
        }

        List<T> RandomList<T>(List<T> datas)
        {
            List<T> list = new List<T>(datas);
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
            return list;
        }
    }
}
