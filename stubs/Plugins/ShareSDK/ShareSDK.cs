// Stand-in for the ShareSDK social-share SDK (Mob.com, cn.sharesdk.unity3d): no WeChat or QQ client here, so sharing and sign-in answer that they are not available (a test may play a shared post).
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    /// <summary>
    /// The SDK's component. No platform client is installed here: IsClientValid is false, and a
    /// share or a user-info request answers its handler with Fail ("not available here").
    /// </summary>
    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler shareHandler;
        public EventHandler showUserHandler;

        /// <summary>Set only by a test playing the platforms: a share is posted (answers Success).</summary>
        public static bool SharedByTest;

        private int reqID;

        public void InitSDK(string appKey, string appSecret)
        {
        }

        public bool IsClientValid(PlatformType type)
        {
            return false;
        }

        public int GetUserInfo(PlatformType type)
        {
            return Answer(showUserHandler, type);
        }

        public Hashtable GetAuthInfo(PlatformType type)
        {
            return new Hashtable();
        }

        public int ShareContent(PlatformType type, ShareContent content)
        {
            return SharedByTest ? Shared(type) : Answer(shareHandler, type);
        }

        public int ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
        {
            PlatformType type = platforms != null && platforms.Length > 0 ? platforms[0] : PlatformType.WeChat;
            return SharedByTest ? Shared(type) : Answer(shareHandler, type);
        }

        private int Shared(PlatformType type)
        {
            reqID++;
            Debug.Log("[ShareSDK] shared to " + type);
            if (shareHandler != null)
            {
                shareHandler(reqID, ResponseState.Success, type, new Hashtable());
            }
            return reqID;
        }

        private int Answer(EventHandler handler, PlatformType type)
        {
            reqID++;
            string message = type + " is not available here";
            Debug.Log("[ShareSDK] " + message);
            if (handler != null)
            {
                Hashtable error = new Hashtable();
                error["error_code"] = -1;
                error["error_msg"] = message;
                error["msg"] = message;
                error["stack"] = "";
                handler(reqID, ResponseState.Fail, type, error);
            }
            return reqID;
        }
    }
}
