//邀请对象
public enum InviteType
{
    /// <summary>
    /// Values start at 1, so default(InviteType), which is 0, matches no member.
    /// </summary>
    kFriend = 1,        //好友
    kRecentUsers = 2,   //最近在线玩家
}
