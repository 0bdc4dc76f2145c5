using System.Collections.Generic;

namespace Saboteur
{
    /// <summary>
    /// The state of a Saboteur game as the server last sent it.
    /// </summary>
    public class Saboteur_GameData
    {
        private static Saboteur_GameData instance = null;

        public RunMode runMode = RunMode.Online;
        public int bigRound;//大回合
        public int gameRound;//回合
        public int myIndex;//我的位置
        public int cardStackCount;//牌堆剩余
        public List<PlayerData> PlayerDataList = new List<PlayerData>();
        public List<PlayerScores> playerScoresList = new List<PlayerScores>();
        public List<int> myHandCardList = new List<int>();//我的手牌
        /// <summary>
        /// 地图：位置 -> 卡牌id
        /// </summary>
        public Dictionary<string, int> mapInfo = new Dictionary<string, int>();
        /// <summary>
        /// 手牌id -> 可以摆放的位置 [位置, 正向是否可放, 反向是否可放]
        /// </summary>
        public Dictionary<string, List<List<int>>> availableDict = new Dictionary<string, List<List<int>>>();
        public List<int> treasureShownList = new List<int>();//已翻开的宝藏

        public static Saboteur_GameData Instance()
        {
            if (instance == null)
            {
                instance = new Saboteur_GameData();
            }
            return instance;
        }

        /// <summary>
        /// 清空数据，离开游戏时调用；运行模式保留
        /// </summary>
        public void ResetData()
        {
            RunMode mode = runMode;
            instance = new Saboteur_GameData();
            instance.runMode = mode;
        }
    }
}
