using System;
using UnityEngine;

namespace Bricks
{
    /// <summary>
    /// 砖块游戏 房间信息
    /// </summary>
    [Serializable]
    public class RoomBean
    {
        /// <summary>
        /// 发起者 userid
        /// </summary>
        public string host;
        /// <summary>
        /// 房主 
        /// </summary>
        public string chatid;
        /// <summary>
        /// 人数上线
        /// </summary>
        public int maxnum;
        /// <summary>
        /// 时间
        /// </summary>
        public int timeout;
    }

    /// <summary>
    /// 块缸砖数量信息
    /// </summary>
    public class BrakeBean
    {
        /// <summary>
        /// 砖头数量 用于barke表示X轴 left
        /// </summary>
        public int num;
        /// <summary>
        /// 颜色 用于barke表示Y轴 top
        /// </summary>
        public int tiling = -1;
        /// <summary>
        /// x and y default to -1, meaning no position has been set yet.
        /// </summary>
        public int x = -1;
        public int y = -1;
    }

    /// <summary>
    /// 自己单机版的玩家信息
    /// </summary>
    public class PlayerBean
    {
        /// <summary>
        /// 玩家id
        /// </summary>
        public int userid = -1;
        /// <summary>
        /// 昵称
        /// </summary>
        public string nickname;
        /// <summary>
        /// 头像url
        /// </summary>
        public string iconurl;
        /// <summary>
        /// 在线
        /// </summary>
        public bool isonline;
        /// <summary>
        /// 是否vip邀请
        /// </summary>
        public bool isvip;
        /// <summary>
        /// 在的位置 0南 1东 2北 3西
        /// </summary>
        public int seatnum = -1;
        //分割线
        /// <summary>
        /// 玩家的数据
        /// </summary>
        public PlayerDataBean playerData = new PlayerDataBean();
    }

    #region 砖块游戏玩家数据
    /// <summary>
    /// This holds per-player game state: score, the current round's rows, the collected wall, and
    /// waste.
    /// </summary>
    public class PlayerDataBean
    {
        /// <summary>
        /// 玩家的分数
        /// </summary>
        public int score = 0;
        /// <summary>
        /// 这一局的数据
        /// </summary>
        public PlayerRoundBean roundData = new PlayerRoundBean();
        /// <summary>
        /// 玩家的砖块收集数据
        /// </summary>
        public PlayerCollectBean collectData = new PlayerCollectBean();
        /// <summary>
        /// 废料数据
        /// </summary>
        public PlayerWasteBean wasteData = new PlayerWasteBean();
    }

    public class PlayerRoundBean
    {
        /// <summary>
        /// 线数 从上到下 存放已放置砖的数量和颜色
        /// </summary>
        public BrakeBean[] linesNum = new BrakeBean[5] { new BrakeBean(), new BrakeBean(), new BrakeBean(), new BrakeBean(), new BrakeBean() };
        /// <summary>
        /// 线 从上到下 存放已放置砖的gameobject以备移动
        /// </summary>
        public GameObject[] lineBrakes = new GameObject[15];
    }
    #endregion
}
