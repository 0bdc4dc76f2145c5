//推送类型，对应PushData.pushtype
public enum PushDataType
{
    /// <summary>
    /// Values start at 1, so default(PushDataType), which is 0, matches no named push type.
    /// </summary>
    InvitationType = 1, //邀请
    BroadcastType = 2,  //广播
    ConnectType = 3,    //连接
    ReportType = 4,     //战报
}
