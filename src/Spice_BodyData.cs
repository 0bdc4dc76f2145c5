/*
 * String key names for the fields of game messages. Each constant's value is identical to its
 * name, so code that reads or writes a message body can use a compile-time constant instead of a
 * literal.
 */
using UnityEngine;

/// <summary>
/// Holds only const strings. Changing a value here changes the key string that every user of the
/// constant reads or writes.
/// </summary>
public class Spice_BodyData
{
    //MsgOutlineData固定属性的Code
    public const string code = "code";

    //MsgOutlineData固定属性的Body
    public const string body = "body";

    //登录整个MsgOutline的时间
    public const string timeout = "timeout";

    //每一轮的编号
    public const string roundnum = "roundnum";

    //执行动作的玩家id
    public const string userid = "userid";

    //送还香料的时候选择的香料
    public const string beforeSendBackSpice = "beforeSendBackSpice";

    //玩家执行的动作
    public const string actionData = "actionData";

    //玩家获得的香料id
    public const string spiceGroup = "spiceGroup";

    //玩家拿起的交易卡的id
    public const string cardid = "cardid";

    //玩家弃置交易卡的Ids
    public const string cardids = "cardids";

    //游戏是否结束
    public const string gameOver = "gameOver";

    //服务器初始化的玩家数据
    public const string playerDatas = "playerDatas";

    //服务器初始化的坑位数据 
    public const string tableData = "tableData";

    //游戏正在进行中的data数据
    public const string gameRecoverData = "gameRecoverData";

    //玩家选择的机关人数量
    public const string robotNum = "robotNum";

    //本轮选中的机关人的实际数据
    public const string selectRobotItems = "selectRobotItems";

    //玩家认输失败 
    public const string failedStatusCode = "failedStatusCode";

    /// <summary>
    /// Key for the id of the player who surrendered, next to the surrender failure key above.
    /// </summary>
    public const string surrenderPlayerId = "surrenderPlayerId";

    //本轮倒计时剩余时间
    public const string leftTime = "leftTime";


    //数据发送的出处  是来自服务器（fromserver =1） 还是来自客户端（fromserver = 0）
    public const string fromserver = "fromserver";

    //数据发送包含是否有错误 （error =1） 还是 （error = 0）没有错误
    public const string dataError = "dataError";
}
