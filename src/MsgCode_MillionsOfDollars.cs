/*
 * Defines the integer message codes for the MillionsOfDollars game in the 1700 block. They cover
 * round start, role choice, discussion, deals, threats, actions, declarations and robbing. A
 * request and its reply usually form a _SEND/_RECV pair, so both ends of the connection must agree
 * on each number.
 */
using UnityEngine;
public class MsgCode_MillionsOfDollars
{
    public const int START = 1700;                      //游戏开始 发送角色卡牌
    public const int START_NEW_ROUND = 1701;            //开始下一轮
    public const int CHOOSE_ROLE_START = 1702;          //开始选择身份
    public const int CHOOSE_ROLE = 1703;                //选择身份
    public const int CHOOSE_ROLE_RESULT = 1704;         //返回选择身份的结果
    public const int DISCUSS_START = 1705;              //开始讨论
    public const int DISCUSS_END = 1706;                //结束讨论
    /// <summary>
    /// In each _SEND/_RECV pair the receive code is one higher than the send code, for example 1707
    /// then 1708, or 1714 then 1715.
    /// </summary>
    public const int DEAL_SEND = 1707;                  //发起交易
    public const int DEAL_RECV = 1708;                  //接收交易发起
    public const int THREATEN_SEND = 1709;              //发起威胁
    public const int THREATEN_RECV = 1710;              //接收威胁发起
    public const int ACTION_SEND = 1711;                //上报舞弊/正直/出卖的结果
    public const int ACTION_RECV = 1712;                //返回舞弊/正直/出卖的结果
    public const int ROUNDRESULT = 1713;                //返回本轮结果
    public const int DECLARE_ROLE_SEND = 1714;          //上报宣称角色信息
    public const int DECLARE_ROLE_RECV = 1715;          //返回宣称角色信息
    public const int DECLARE_ATTITUDE_SEND = 1716;      //上报宣称角色态度信息
    public const int DECLARE_ATTITUDE_RECV = 1717;      //返回宣称角色态度结果
    public const int ROB_GAOMIZHE_SEND = 1718;          //上报抢夺告密者结果
    public const int ROB_GAOMIZHE_RECV = 1719;          //返回抢夺告密者结果
    /// <summary>
    /// ROB_GAOMIZHE has three codes, with this one following its _SEND/_RECV pair at 1720.
    /// </summary>
    public const int ROB_GAOMIZHE_RESULT = 1720;        //返回抢夺告密者信息
    public const int ROB_SEND = 1721;                   //发起抢夺
    public const int ROB_RECV = 1722;                   //接收抢别人游戏币发起

    /// <summary>
    /// The timer and info codes jump to 1790, which leaves 1723–1789 free for new game steps.
    /// </summary>
    public const int TIMENUM = 1790;                    //返回倒计时
    public const int GAME_INFO = 1791;                  //返回游戏讯息
    public const int STOPTIME = 1792;                   //通知结束倒计时


}
