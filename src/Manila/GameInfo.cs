/*
 * Plain data classes that describe a full game snapshot. GameAllData wraps a GameInfo board state
 * with the player list, the allowed action, the position, the countdown and the local PlayerData.
 * GameInfo nests records for positions, stocks, the harbor master and ships. Each ship holds its
 * step, its arrival, finish and robbery flags, its goods and its position.
 */
using System.Collections.Generic;

namespace Manila
{
    public class GameAllData
    {
        public GameInfo gameinfo;
        public List<PlayerInfoData> playerlist;
        public int userid;                      // 对应的user
        public int action;                      // 当前允许操作类型
        public int position;
        public int timeout;                     // 倒计时
        public PlayerData player;
    }

    public class GameInfo
    {
        public List<GameInfo_Position> positions;
        public List<StockData> stocks;
        public GameInfo_HarborMaster harborMaster;
        public List<GameInfo_Ship> ships;

        public class GameInfo_Position
        {
            public int flag;
            public bool ishold;
            public int price;
            public int profit;
            /// <summary>
            /// Defaults to -1, so a position whose seat is never set can be told apart from seat 0.
            /// </summary>
            public int seatnum = -1;
        }

        public class GameInfo_Goods
        {
            public int flag;
            public int profit;
            public List<GameInfo_Position> positions;
        }

        public class GameInfo_HarborMaster
        {
            public int seatnum;
            public int price;
        }

        public class GameInfo_Ship
        {
            /// <summary>
            /// Ship.RestoreScence reads this: a step above 13 means the ship is in a port. When
            /// isarrive is true, position.flag minus 4 then gives the port index.
            /// </summary>
            public int step;
            public bool isarrive;
            public bool isfinished;
            public bool isrob;
            public GameInfo_Goods goods;
            public GameInfo_Position position;
        }
    }

    public class PlayerData
    {
        public int userid;
        public int seatnum;
        public bool isready;
        public bool isonline;
    }

}
