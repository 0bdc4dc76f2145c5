// Stand-in for the Fabric Answers and Crashlytics SDK: events and reports are only written to the log.
using UnityEngine;

namespace Fabric.Crashlytics
{
    public class Crashlytics
    {
        public static void RecordCustomException(string name, string reason, string stackTraceString)
        {
            Debug.Log("[Crashlytics] " + name + ": " + reason);
        }
    }
}
