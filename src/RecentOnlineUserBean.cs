/*
 * Holds one recent online user's profile values on top of UserGameData, and is wrapped by
 * XPRecentOnlineUserBean for the invite list.
 */
using LitJson;

public class RecentOnlineUserBean : UserGameData
{
    /// <summary>
    /// 金币
    /// </summary>
    public int gold;

    /// <summary>
    /// 石头
    /// </summary>
    public int stone;

    /// <summary>
    /// 魅力
    /// </summary>
    public int meili;

    /// <summary>
    /// 电话号码
    /// </summary>
    public string phonenum;

    /// <summary>
    /// 头像
    /// </summary>
    public string iconurl;

    /// <summary>
    /// 昵称
    /// </summary>
    public string nickname;
}
