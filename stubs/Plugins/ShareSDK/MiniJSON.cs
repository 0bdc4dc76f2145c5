// Stand-in for the ShareSDK social-share SDK (Mob.com, cn.sharesdk.unity3d): no WeChat or QQ client here, so sharing and sign-in answer that they are not available.
using LitJson;

namespace cn.sharesdk.unity3d
{
    /// <summary>The SDK's JSON helper.</summary>
    public static class MiniJSON
    {
        public static string jsonEncode(object json)
        {
            return json == null ? "null" : JsonMapper.ToJson(json);
        }
    }
}
