// Stand-in for the XLMiPush plugin (Xiaomi MiPush): records the alias and account the app registers; no push service here.
using UnityEngine;

public class XLMiPush
{
    public enum XLMiPushCMD
    {
        REGISTER,
        SET_ACCOUNT,
        NotificationClicked,
        PassThroughMessage
    }

    public enum XLMiPushResult
    {
        SUCCESS,
        FAIL
    }

    private static string alias;
    private static string account;

    public static void setAlias(string value)
    {
        alias = value;
        Debug.Log("[XLMiPush] alias " + value);
    }

    public static void setAccount(string value)
    {
        account = value;
        Debug.Log("[XLMiPush] account " + value);
    }

    /// <summary>Drops the account if it is the one registered.</summary>
    public static void unsetAccount(string value)
    {
        if (account == value)
        {
            account = null;
        }
        Debug.Log("[XLMiPush] unset account " + value);
    }
}
