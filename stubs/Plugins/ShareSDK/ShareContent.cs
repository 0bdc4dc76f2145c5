// Stand-in for the ShareSDK social-share SDK (Mob.com, cn.sharesdk.unity3d): no WeChat or QQ client here, so sharing and sign-in answer that they are not available.
using System.Collections;

namespace cn.sharesdk.unity3d
{
    /// <summary>What is shared: its fields under the SDK's parameter names.</summary>
    public class ShareContent
    {
        internal readonly Hashtable shareParams = new Hashtable();

        public void SetText(string text) { shareParams["text"] = text; }

        public void SetImagePath(string imagePath) { shareParams["imagePath"] = imagePath; }

        public void SetImageUrl(string imageUrl) { shareParams["imageUrl"] = imageUrl; }

        public void SetTitle(string title) { shareParams["title"] = title; }

        public void SetTitleUrl(string titleUrl) { shareParams["titleUrl"] = titleUrl; }

        public void SetUrl(string url) { shareParams["url"] = url; }

        public void SetComment(string comment) { shareParams["comment"] = comment; }

        public void SetShareType(int shareType) { shareParams["type"] = shareType; }
    }
}
