// Stand-in for the Fabric Answers and Crashlytics SDK: events and reports are only written to the log.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric.Answers
{
    public class Answers
    {
        public static void LogSignUp(string method = null, bool? success = null, Dictionary<string, object> customAttributes = null)
        {
            Debug.Log("[Answers] SignUp " + method + " " + success);
        }

        public static void LogLogin(string method = null, bool? success = null, Dictionary<string, object> customAttributes = null)
        {
            Debug.Log("[Answers] Login " + method + " " + success);
        }

        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
            Debug.Log("[Answers] " + eventName);
        }
    }
}
