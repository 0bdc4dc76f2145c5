using System.Collections.Generic;

namespace CatanIsland
{
    /// <summary>
    /// Network message records for the island game, filled by LitJson from server bodies.
    /// </summary>
    public class MessageBean
    { 
        /// <summary>
        /// body holds the payload for the given code; timestamp type is long to hold millisecond
        /// times.
        /// </summary>
        public int code;
        public string body;
        public bool fromserver;
        public long timestamp;
    }
    public class MapBean
    {
        public List<PiceBean> resourceAndIndex;
    }
    public class PiceBean
    { 
        public int hexagonIndex;
        public int hexagonResource;
        public int diceResourceNum;
    }

    public class PlayerBean
    {
        public bool isvip;
        public bool isonline;
        public int playerId;
        public string nickname;
        public string iconurl;
        public int seatNum;
        public List<string> skinUrlList;
        public int score;
        public int roadLength;
        public int usedKnight;
        public List<int> road;
        /// <summary>
        /// resource and other int lists hold ids whose meaning the server defines by index.
        /// </summary>
        public List<int> resource;
        public List<CardBean> cards;
        public List<int> village;
        public List<int> cities;
        public List<int> reachPorts;
    }

    public class CardBean
    { 
        public int cardType;
        //卡牌状态。只在卡在手中的时候有意义
        public bool canUse;
    }


    /// <summary>
    /// 建筑数据
    /// </summary>
    public class BuildBean {
        /// <summary>
        /// 建筑等级"level": 0     这里是村庄 (roadData.json文件对应) 0
        /// </summary>
        public int level;
        /// <summary>
        /// 建筑位置"location": 20, 包括 角点，边界点（road.json文件对应）
        /// </summary>
        public int location = -1;

        public BuildBean()
        {
        }
    }

    public class ServerPlayerActionBean
    {
        /// <summary>
        /// 下个操作的 玩家id
        /// </summary>
        public int nextPlayerId;
        /// <summary>
        /// 下个操作的 玩家座位号
        /// </summary>
        public int nextSeatNum;
        /// <summary>
        /// 行为类型：
        ///1：开始游戏
        ///2: 扔骰子
        ///3: 建造村庄
        ///4: 建造城市
        ///5: 建造一段路
        ///6: 流通交易
        ///7: 抢夺
        ///8: 看消息 (消息弹出窗口)
        ///9: 丢牌
        ///10: 用卡牌 (吃卡通卡片)
        ///11: 移动强盗
        ///12: End
        ///13: 玩家offline
        ///14: 玩家online
        ///15: 掷骰子超时 托管
        /// 子步骤操作超时
        /// </summary>
        public int actionType;
        /// <summary>
        /// 倒数时间
        /// </summary>
        public int leftTime;
    }

    public class PlayerActionBean
    {
        public bool hasPost;
        /// <summary>
        /// 是不是机器人
        /// </summary>
        public bool isRobot;
        public int playerId;
        public int seatNum;
        /// <summary>
        /// 行为类型：
        /// 3: 建造村庄
        /// 4: 建造城市
        /// 5: 建造一段路
        /// 6: 流通交易
        /// 7: 抢夺
        /// 8: 看消息 (消息弹出窗口)
        /// 9: 丢牌
        /// 10: 用卡牌 (吃卡通卡片)
        /// 11: 移动强盗
        /// </summary>
        public int actionType;
        public List<int> dices;
        public int position;
        public int robPlayerId;
        public int robPlayerSeat;
        public List<int> castoff;//抢来或被抢的物品 对应id
        /// <summary>
        /// 10: 用卡牌 (吃卡通卡片) value
        /// </summary>
        public List<int> resource;//主要用于放结果解析
        /// <summary>
        /// Despite the name, this carries the card type rather than a hand position.
        /// </summary>
        public int cardIndex;//是实际上的 cardType
    }

    public class SurrenderBean
    {
        public int playerId;
        public int leftTime;
    }
    /// <summary>
    /// 恢复游戏记录
    /// </summary>
    public class RecoverBean
    {
        /// <summary>
        /// 当前玩家id
        /// </summary>
        public int playerId;
        /// <summary>
        /// 当前玩家座位号
        /// </summary>
        public int seatNum;
        /// <summary>
        /// 下次操作玩家id
        /// </summary>
        public int currentPlayerId;
        /// <summary>
        /// 下次操作玩家座位号
        /// </summary>
        public int currentSeatNum;
        /// <summary>
        /// 行为类型：
        ///1：开始游戏
        ///2: 扔骰子
        ///3: 建造村庄
        ///4: 建造城市
        ///5: 建造一段路
        ///6: 流通交易
        ///7: 抢夺
        ///8: 看消息 (消息弹出窗口)
        ///9: 丢牌
        ///10: 用卡牌 (吃卡通卡片)
        ///11: 移动强盗
        ///12: End
        ///13: 玩家offline
        ///14: 玩家online
        /// </summary>
        public int actionType;
        /// <summary>
        /// seatNum 最新增加的卡片编号，用于gameoption的结构描述（keep.json）中的BM2~BM113
        /// </summary>
        public int currentCardNo;
        /// <summary>
        /// 倒数时间
        /// </summary>
        public int leftTime;
        /// <summary>
        /// robberStay 强盗停留的资源块编号
        /// </summary>
        public int robberStay;
        /// <summary>
        /// 道路卡剩余的数量
        /// </summary>
        public int roadCardNum;

        public List<PiceBean> hexagonInfo;
        public List<PlayerBean> playerTableInfos;
        /// <summary>
        /// 当前潜力最长道路的座位号 无潜力为 -1
        /// </summary>
        public int longestRoadSeatNum = -1;
        /// <summary>
        /// 当前最多骑士的座位号 无潜力为 -1
        /// </summary>
        public int mostRiderSeatNum = -1;

        /// <summary>
        /// 卡片数量
        /// </summary>
        public int cardsNum;
    }
    /// <summary>
    /// 游戏结束
    /// </summary>
    public class GameOverBean
    {
        /// <summary>
        /// 投降人id 大于0 有投降人
        /// </summary>
        public int surrenderPlayerId;
        /// <summary>
        /// 获胜玩家id
        /// </summary>
        public int winnerId;
        /// <summary>
        /// 游戏消耗时间
        /// </summary>
        public int gamecosttime;
        /// <summary>
        /// 游戏回合
        /// </summary>
        public int gameround;
        public List<GameOverPlayerBean> playerlist;
    }
    public class GameOverPlayerBean
    {
        /// <summary>
        /// 玩家id
        /// </summary>
        public int playerId;
        /// <summary>
        /// 获得积分
        /// </summary>
        public int score;
        /// <summary>
        /// 获得金币
        /// </summary>
        public int addGold;
        /// <summary>
        /// 获得声望
        /// </summary>
        public int addStanding;
        /// <summary>
        /// 获得经验
        /// </summary>
        public int addExp;
    }
}
