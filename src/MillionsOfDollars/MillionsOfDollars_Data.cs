/*
 * Holds a single shared copy of the game's state, created by the first Instance() call; nothing in
 * this class ever resets its fields. gameState takes StateFlow values, player states take the
 * PlayerState constants, and role numbers take the Roles constants.
 */
using System.Collections.Generic;

namespace MillionsOfDollars
{
    /// <summary>
    /// The state of a MillionsOfDollars game as the server last sent it.
    /// </summary>
    public class MillionsOfDollars_Data
    {
        private static MillionsOfDollars_Data instance = null;

        public RunMode runMode = RunMode.Online;
        public int gameRound;//游戏轮次
        /// <summary>
        /// Zero, the default, matches no StateFlow step and equals the GameState enum's Ready.
        /// </summary>
        public int gameState;//游戏状态，StateFlow
        public int playerCount;//玩家数量
        public int myIndex;//我的位置
        /// <summary>
        /// Null until assigned; buffRole inside it uses the Roles numbers, with 0 for none.
        /// </summary>
        public RoundTargetData roundTargetData;//本轮生辰纲
        public List<PlayerData> playerDataList = new List<PlayerData>();
        public List<int> randomRoles = new List<int>();//公布的告密者和反派列表
        public List<int> enableRoleList = new List<int>();//可选的角色列表

        /// <summary>
        /// 游戏流程，即gameState的值
        /// </summary>
        public class StateFlow
        {
            public const int CHOOSE_ROLE = 1;//选角色
            public const int SPEAK = 2;//讨论
            public const int KICK = 3;//告密者踢人
            public const int ROB = 4;//抢生辰纲
        }

        /// <summary>
        /// 可以交易、威胁的阶段，即讨论阶段
        /// </summary>
        public class GameState
        {
            /// <summary>
            /// Inside this class, GameState and PlayerState name these nested classes, not the
            /// namespace enums of the same names.
            /// </summary>
            public const int Act = StateFlow.SPEAK;
        }

        /// <summary>
        /// 玩家状态
        /// </summary>
        public class PlayerState
        {
            /// <summary>
            /// The PlayerState enum copies these values and adds Conflict as 3.
            /// </summary>
            public const int STATE_NORMAL = 0;
            public const int STATE_DINGZHANG = 1;//坚持
            public const int STATE_QUIT = 2;//放弃
        }

        /// <summary>
        /// 角色，0为无角色
        /// </summary>
        public class Roles
        {
            public const int ROLE_GAOMIZHE = 1;//白日鼠
            public const int ROLE_BAOTU = 2;//赤发鬼
            public const int ROLE_SIJI = 3;//入云龙
            public const int ROLE_EGUN = 4;//托塔天王
            public const int ROLE_MOUSHI = 5;//智多星
        }

        public static MillionsOfDollars_Data Instance()
        {
            if (instance == null)
            {
                instance = new MillionsOfDollars_Data();
            }
            return instance;
        }
    }
}
