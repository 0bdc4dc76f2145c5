/*
 * Message codes for this game's room traffic, from start and turn messages through action send and
 * receive, treasure reveal, scoring, timer and game-info messages.
 */
namespace Saboteur
{
	public class MsgCode_Saboteur
	{
		public const int START = 1900;             //游戏开始
		public const int PLAYER_RECV_START_TURN = 1901; //开始某个人回合
		public const int PLAYER_SEND_ACTION = 1902;     //玩家发送操作消息
		public const int PLAYER_RECV_ACTION = 1903;
		public const int SHOW_TREASURE = 1904; //游戏结束展示宝藏
		public const int SCORE =1905;//游戏结算
		public const int TIMENUM=1990;//发现时间

        public const int GAME_INFO = 1991;             //游戏开始的信息
		public const int STOPTIME = 1992;             //停止计时器

	}
}
