/*
 * Reports the running platform as a client type code; editors and desktop builds fall under 0.
 */
using UnityEngine;

public class NetDefine
{
    /// <summary>
    /// 客户端类型：1 android，2 ios，0 其他
    /// </summary>
    public static int GetClientType()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return 1;
            case RuntimePlatform.IPhonePlayer:
                return 2;
            default:
                return 0;
        }
    }
}
