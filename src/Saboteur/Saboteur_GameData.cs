/*
 * Keeps one shared Saboteur game state, reached through Instance(), which creates it on the first
 * call. The local player's position and hand are not stored separately; each read finds them by
 * searching PlayerDataList for the local id, which is -1 in tutorial mode and the logged-in user
 * id otherwise. ResetData swaps in a fresh object and carries only runMode across.
 */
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
        /// <summary>
        /// 我的位置：自己在玩家列表中的序号（引导中自己的id是-1，观战时没有位置为-1）
        /// </summary>
        public int myIndex
        {
            get
            {
                // FindIndex returns -1 when no entry matches, for example for a spectator, and the
                // search is repeated on every read.
                int myId = runMode == RunMode.Tutorial ? -1 : NetManager.Instance().userData.userid;
                return PlayerDataList.FindIndex(d => d.userid == myId);
            }
        }
        public int cardStackCount;//牌堆剩余
        public List<PlayerData> PlayerDataList = new List<PlayerData>();
        public List<PlayerScores> playerScoresList = new List<PlayerScores>();
        /// <summary>
        /// 我的手牌：自己那一项的手牌
        /// </summary>
        public List<int> myHandCardList
        {
            get
            {
                int index = myIndex;
                // If the player is not seated or has no hand list, a new empty list is returned.
                // Adding to that list changes nothing stored, so a hand must be written through
                // the setter.
                return index >= 0 && PlayerDataList[index].handCardList != null ? PlayerDataList[index].handCardList : new List<int>();
            }
            set
            {
                // The value is dropped when the player is not seated. myIndex is evaluated twice
                // here, each time as a fresh linear search.
                if (myIndex >= 0)
                {
                    PlayerDataList[myIndex].handCardList = value;
                }
            }
        }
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
            // The static instance is replaced rather than cleared, so a reference kept from an
            // earlier Instance() call still points at the old data; callers must call Instance()
            // again after a reset.
            instance = new Saboteur_GameData();
            instance.runMode = mode;
        }
    }
}
