using System.Collections.Generic;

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

        static DataResources resources;
        private DataResources()
        {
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
