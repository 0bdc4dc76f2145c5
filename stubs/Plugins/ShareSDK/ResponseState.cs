// Stand-in for the ShareSDK social-share SDK (Mob.com, cn.sharesdk.unity3d): no WeChat or QQ client here, so sharing and sign-in answer that they are not available.
namespace cn.sharesdk.unity3d
{
    public enum ResponseState
    {
        Success = 1,
        Fail = 2,
        Cancel = 3
    }
}
