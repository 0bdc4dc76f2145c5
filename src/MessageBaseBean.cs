/// <summary>
/// 房间消息的通用结构：{"code":int,"body":"json字符串","fromserver":bool}
/// </summary>
public class MessageBaseBean
{
    /// <summary>
    /// Inside this class the bare name MessageCode means the nested enum below, so the room-wide
    /// MessageCode needs global:: here.
    /// </summary>
    public int code;

    /// <summary>
    /// body is JSON text inside the outer JSON, so it has to be parsed a second time.
    /// </summary>
    public string body;

    /// <summary>
    /// NetManager sets this to false on the data-sync request it sends itself.
    /// </summary>
    public bool fromserver;

    /// <summary>
    /// 百万生辰纲的服务器消息号，与MsgCode_MillionsOfDollars一致
    /// </summary>
    public enum MessageCode
    {
        /// <summary>
        /// The numbers leave gaps, for example 1703 and 1706, so they cannot be iterated as a
        /// range.
        /// </summary>
        START = 1700,                   //游戏开始 发送角色卡牌
        NEWROUND = 1701,                //开始下一轮
        CHOOSE_ROLE_START = 1702,       //开始选择身份
        CHOOSE_ROLE_RESULT = 1704,      //返回选择身份的结果
        GAME_DISCUSS_START = 1705,      //开始讨论
        DEAL_RECV = 1708,               //接收交易发起
        THREATEN_RECV = 1710,           //接收威胁发起
        ACTION_RECV = 1712,             //返回舞弊/正直/出卖的结果
        ROUNDRESULT = 1713,             //返回本轮结果
        DECLARE_ROLE_RECV = 1715,       //返回宣称角色信息
        DECLARE_ATTITUDE_RECV = 1717,   //返回宣称角色态度结果
        ROB_GAOMIZHE_RECV = 1719,       //返回抢夺告密者结果
        ROB_GAOMIZHE_RESULT = 1720,     //返回抢夺告密者信息
        ROB_RECV = 1722,                //接收抢别人游戏币发起
        TIMENUM = 1790,                 //返回倒计时
        STOPTIME = 1792,                //通知结束倒计时
        GAME_OVER = 1799,               //游戏结束 返回结果
    }

    /// <summary>
    /// 倒计时消息里userid的特殊值（大于1的是具体玩家）
    /// </summary>
    public enum Userid
    {
        HIDDEN = -1,    //隐藏
        NONE = 0,       //无
        ALL = 1,        //所有人
    }
}
