/*
 * Serializable snapshot of the whole game state for synchronisation. The table and trays reuse
 * DishBean, and each player record nests design lines, a floor line and wall cells. Every nested
 * class here is marked Serializable, so the entire tree serializes from the root object.
 */
using System;
using System.Collections.Generic;

namespace Bricks
{
    [Serializable]
    public class SynDataBean
    {
        public int playerId;            //服务端控制权方玩家的id
        public List<DishBean> trays;         //场景中陶片
        public DishBean table;          //桌面中陶片
        public int currentPlayerId;     //当前行动玩家id
        public int round;               //当前轮次
        public int timeLeft;            //当前剩余时间
        public List<SynPlayerDataBean> playerDatas;      //玩家数据
    }

    [Serializable]
    public class SynPlayerDataBean
    {
        public List<SynPlayerRoundData> designLines;     //设计线数据
        public List<int> floorLine;         //地板线数据
        /// <summary>
        /// The wall is stored as a list of coordinate-and-colour entries, not as a fixed grid like
        /// PlayerCollectBean's 5 by 5 array.
        /// </summary>
        public List<SynPlayerCollectionData> wall;      //墙壁数据
        public int playerId;            //玩家id
        public int score;               //分数
    }

    [Serializable]
    public class SynPlayerRoundData
    {
        public int tilingLimit;         //线数量
        public int nowNum;              //已添加方块数量
        public int tiling;              //当前放置方块上一格的颜色
    }

    [Serializable]
    public class SynPlayerCollectionData
    {
        public int x;               //收集区域x坐标
        public int y;               //收集区域y坐标
        public int tiling;          //对应空间颜色
    }
}
