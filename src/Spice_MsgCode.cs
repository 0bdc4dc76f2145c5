/*
 * Integer constants shared across messages. The codes tell what kind of message it is, and the
 * action numbers tell which move a player made.
 */
using UnityEngine;


/// <summary>
/// The codes do not form one range: most sit between 301 and 320, while game over, surrender
/// failure, data sync and player data error use 125, 127, 100 and 500.
/// </summary>
public class Spice_MsgCode
{
    //初始化玩家数据
    public  const int CODE_INIT_PLAYERS_DATA = 301;

    //玩家操作开始
    public  const int CODE_PLAYER_ACTION_START = 302;

    //玩家操作完成
    public  const int CODE_PLAYER_ACTION_COMPLETE = 303;

    //玩家送还香料开始
    public const int CODE_PLAYER_SEND_BACK_SPICE_START = 304;

    //玩家送还香料完成
    public const int CODE_PLAYER_SEND_BACK_SPICE_COMPLETE 
                            = 305;

    //玩家选择机关人开始
    public const int CODE_SELECT_ROBOT_START = 310;

    //玩家选择机关人结束
    public const int CODE_SELECT_ROBOT_COMPLETE = 311;

    //服务器提醒的认输推送（客户端在玩家第一次执行操作的时候，按自己的逻辑自动调用）
    public const int CODE_PLAYER_ADMIT_DEFEAT_TO_JUDGE = 312;

    //游戏结束
    public const int CODE_GAME_OVER = 125;

    //玩家认输失败 
    public const int CODE_PLAYER_ADMIT_DEFEAT_FAILED= 127;

    //数据同步开始
    public const int CODE_DATA_SYNC_START = 320;

    ///数据同步
    public const int CODE_DATA_SYNC = 100;

    //玩家数据出现异常
    public const int CODE_PLAYER_DATA_ERROR = 500;


}








/// <summary>
/// Action numbers run from 0 to 4 with no gaps.
/// </summary>
public class Spice_MsgAction
{
    //玩家弃置丢在TraderCardStorage里的卡牌
    public const int ACTION_DISCARD_TRADER_CARD = 0;

    //玩家拿起TraderCardStorage里的卡牌
    public const int ACTION_PICK_TRADER_CARD = 1;

    //把商队卡放在商队卡虚拟回收区， 表示玩家不想要这张卡
    public const int ACTION_RECYCLE_TRADER_CARD = 2;

    //玩家拿起得分卡
    public const int ACTION_PICK_SCORE_CARD = 3;

    //玩家选择把手牌中的香料换到TradeStorage中的五张香料
    public const int ACTION_SEND_BACK_SPICE = 4;
}
