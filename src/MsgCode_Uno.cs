/*
 * Lists the integer message codes for the Uno game in the 301–320 range. They run from dealing the
 * opening seven cards, through turn actions, to a win and a data resync after a client refresh.
 */
using UnityEngine;
public class MsgCode_Uno
{
    public const int FIRST_DRAW_7_CARDS_DATA = 301;     //一开始第一回合的7张牌数据

    public const int PLAYER_ACTION_START = 302;         //开始执行玩家操做

    /// <summary>
    /// Each REQ code is odd and its ACK reply is the next value, giving five pairs from 303 to 312.
    /// </summary>
    public const int REQ_CAST = 303;                    //玩家在出牌阶段出牌
    public const int ACK_CAST = 304;                    //出牌的返回结果

    public const int REQ_DRAW = 305;                    //要求玩家摸牌
    public const int ACK_DRAW = 306;                    //返回玩家摸牌数据（可出的牌，不可出的牌）

    public const int REQ_CHOOSECOLOR = 307;             //玩家着色（打出黑牌的时候执行）
    public const int ACK_CHOOSECOLOR = 308;             //着色后返回数据

    public const int REQ_DOUBT = 309;                   //玩家怀疑对方在摸牌的时候放弃出牌
    public const int ACK_DOUBT = 310;                   //玩家怀疑后返回数据（计算对方是否该罚摸牌）

    public const int REQ_UNO = 311;                     //玩家在剩余手牌为1张的时候执行UNO动作
    public const int ACK_UNO = 312;                     //返回玩家的Uno动作

    public const int PLAYER_WIN = 313;                  //玩家胜利

    /// <summary>
    /// Set apart at 320, after the 301–313 turn codes.
    /// </summary>
    public const int REQ_DATA_SYNC = 320;               //客户端刷新后要求同步数据
}
