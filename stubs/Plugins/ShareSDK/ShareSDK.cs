// Stand-in for the ShareSDK social-share SDK (Mob.com, cn.sharesdk.unity3d): no WeChat or QQ client here, so sharing and sign-in answer that they are not available.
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
            return Answer(shareHandler, type);
        }

        public int ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
        {
            PlatformType type = platforms != null && platforms.Length > 0 ? platforms[0] : PlatformType.WeChat;
            return Answer(shareHandler, type);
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
