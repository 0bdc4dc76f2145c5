/*
 * Lists the kinds of server message for the gem game as numbered values.
 */
namespace Stones
{
    /// <summary>
    /// 服务器消息类型
    /// </summary>
    public enum ReceiveMessageType
    {
        /// <summary>
        /// Numbering starts at 1 and each later member adds one, so MessageType_DEALCARD is 2 and
        /// MessageType_RECOVERGAME is 16. Inserting a member shifts every value after it.
        /// </summary>
        MessageType_START = 1,
        MessageType_DEALCARD,
        MessageType_PRO_PICKCARD,//轮到选择宝石卡
        MessageType_POST_PICKCARD,//玩家操作结果
        MessageType_PRO_PICKNOBEL,//选择成就卡
        MessageType_PRO_PUllSTONE,//多余的宝石
        MessageType_GAMEOVER,
        MessageType_DATASYN,//同步数据
        MessageType_OFFLINE,
        MessageType_SURRENDER,
        MessageType_PUTFORTRESS,
        MessageType_AWARDROUND,
        MessageType_CHOOSEEXTSTONE,
        MessageType_PRO_BOOK_NOBLE,//预约成就卡
        MessageType_PRO_PICKCARD_FREE,
        MessageType_RECOVERGAME
    }
}
