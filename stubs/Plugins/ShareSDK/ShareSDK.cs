// Stand-in for the ShareSDK social-share SDK (Mob.com, cn.sharesdk.unity3d): the phone has a WeChat client but nothing leaves this
// machine: a share is reported (what would be shared, on the error output) and answers that it failed (a test may play a shared
// post); sign-in is not available.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    /// <summary>
    /// The SDK's component. WeChat is installed, QQ is not. A share is reported and kept in
    /// SharedContents, then answers its handler with Fail (Success when a test plays a shared post);
    /// a user-info request answers Fail ("not available here").
    /// </summary>
    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler shareHandler;
        public EventHandler showUserHandler;

        /// <summary>Set only by a test playing the platforms: a share is posted (answers Success).</summary>
        public static bool SharedByTest;

        private int reqID;

        /// <summary>What was handed to the SDK to share: the platform and the content's parameters.</summary>
        public static readonly List<KeyValuePair<PlatformType, Hashtable>> SharedContents = new List<KeyValuePair<PlatformType, Hashtable>>();

        public void InitSDK(string appKey, string appSecret)
        {
        }

        public bool IsClientValid(PlatformType type)
        {
            return type == PlatformType.WeChat || type == PlatformType.WeChatMoments;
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
            Report(type, content);
            return SharedByTest ? Shared(type) : Answer(shareHandler, type, type + ": nothing is sent from here");
        }

        /// <summary>The user picks the first platform of the list.</summary>
        public int ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
        {
            PlatformType type = platforms != null && platforms.Length > 0 ? platforms[0] : PlatformType.WeChat;
            Report(type, content);
            return SharedByTest ? Shared(type) : Answer(shareHandler, type, type + ": nothing is sent from here");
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

        private static void Report(PlatformType type, ShareContent content)
        {
            SharedContents.Add(new KeyValuePair<PlatformType, Hashtable>(type, content.shareParams));
            Console.Error.WriteLine("[ShareSDK] would share to " + type + ": " + string.Join(" | ",
                new[] { "title", "text", "url", "titleUrl", "imageUrl", "imagePath", "comment" }
                    .Where(k => content.shareParams.ContainsKey(k)).Select(k => k + "=" + content.shareParams[k])));
        }

        private int Answer(EventHandler handler, PlatformType type, string message = null)
        {
            reqID++;
            message = message ?? type + " is not available here";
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
