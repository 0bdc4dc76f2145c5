namespace Stones
{
    /// <summary>
    /// 发送给房间的消息编号
    /// </summary>
    public enum EGameMsgId
    {
        CirclePlaying = 9 //玩家操作
    }
}
