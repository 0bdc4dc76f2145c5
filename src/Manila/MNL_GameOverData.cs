/*
 * Holds one player's row on the game-over panel: identity, avatar address, seat, final money,
 * experience, gold earned, rank, and a flag for a completed single-player run.
 */
namespace Manila
{
    /// <summary>
    /// 定义游戏结算面板的数据
    /// </summary>
    public class MNL_GameOverData
    {
        public int userid;                              // 玩家的ID
        public string nickname;                         // 玩家的昵称
        public string iconurl;                          // 玩家的头像图片地址
        public int seatnum;                             // 玩家的座位号
        public int money;                               // 左侧面板上玩家最终的货量
        public int exp;                                 // 玩家经验
        public int gold;                                // 玩家获得的金币
        public int standings;								// 玩家的排名
        public bool iscomplete;							// 是否是单机通关
    }
}
