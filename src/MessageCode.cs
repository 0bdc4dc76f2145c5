/// <summary>
/// 房间内的公共消息号（游戏外），各游戏自己的消息号见各自的MsgCode
/// </summary>
public enum MessageCode
{
    /// <summary>
    /// NetManager sends DataSync with the user id as body to request game data for any game that
    /// has no recover request of its own.
    /// </summary>
    DataSync = 100,             //数据同步
    Start = 101,                //游戏开始
    ReadyService = 102,         //准备
    Kick = 103,                 //踢人
    SendGift = 104,             //送礼物
    ShowServerMsg = 105,        //服务器提示
    CheckRoomStatus = 106,      //查询房间状态
    VoiceMemberIDChange = 107,  //语音ID变化
    ChatInRoom = 108,           //房间聊天
    CompetitionScore = 109,     //比赛积分
    /// <summary>
    /// Numbering skips 110 and 112, so the members are not a contiguous range.
    /// </summary>
    SeatGoldShort = 111,        //入座金币不足
    CancelGame = 113,           //游戏取消
    Destroy = 114,              //房间销毁
    LastRecord = 115,
    SpeakCount = 116,
    DoubleSex = 117,
    Reenter = 118,
    AlreadyInGame = 119,        //已进入游戏场景
    FlushRoomPlayers = 120,     //刷新房间玩家
}
