// Stand-in for the ShareSDK social-share SDK (Mob.com, cn.sharesdk.unity3d): no WeChat or QQ client here, so sharing and sign-in answer that they are not available.
namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        QZone = 6,
        WeChat = 22,
        WeChatMoments = 23,
        QQ = 24
    }
}
