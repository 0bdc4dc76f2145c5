// Stand-in for the XLMiPush plugin (Xiaomi MiPush): registers the device, binds the alias and account the app sets, and hands the pushes the server sends to that account to the app's callback as pass-through messages.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using LitJson;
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

    public delegate void XLMiPushCallback(XLMiPushCMD cmd, XLMiPushResult result, Dictionary<string, object> data);

    // the push service's host; the proxy setting points it at the stand-in server
    private const string PullUrl = "http://api.xmpush.xiaomi.com/mipush/pull?account=";

    private static string alias;
    private static volatile string account;
    private static XLMiPushCallback callback;
    // a new account stops the pull of the one before
    private static int generation;

    /// <summary>Registers the device with the push service; the callback gets REGISTER, SET_ACCOUNT and the pushes on the main thread.</summary>
    public static void registerPush(XLMiPushCallback cb)
    {
        callback = cb;
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["regid"] = SystemInfo.deviceUniqueIdentifier;
        EngineHost.Post(() => Call(XLMiPushCMD.REGISTER, XLMiPushResult.SUCCESS, data));
    }

    public static void setAlias(string value)
    {
        alias = value;
        Debug.Log("[XLMiPush] alias " + value);
    }

    public static void setAccount(string value)
    {
        account = value;
        Debug.Log("[XLMiPush] account " + value);
        int gen = Interlocked.Increment(ref generation);
        Thread thread = new Thread(() => Pull(value, gen)) { IsBackground = true, Name = "mipush " + value };
        thread.Start();
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["account"] = value;
        EngineHost.Post(() => Call(XLMiPushCMD.SET_ACCOUNT, XLMiPushResult.SUCCESS, data));
    }

    /// <summary>Drops the account if it is the one registered.</summary>
    public static void unsetAccount(string value)
    {
        if (account == value)
        {
            account = null;
            Interlocked.Increment(ref generation);
        }
        Debug.Log("[XLMiPush] unset account " + value);
    }

    private static void Call(XLMiPushCMD cmd, XLMiPushResult result, Dictionary<string, object> data)
    {
        if (callback != null)
        {
            callback(cmd, result, data);
        }
    }

    // long pull of the pushes for the account while it stays the registered one
    private static void Pull(string value, int gen)
    {
        while (gen == generation)
        {
            string text;
            try
            {
                using (HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) })
                {
                    text = http.GetStringAsync(PullUrl + Uri.EscapeDataString(value)).Result;
                }
            }
            catch (Exception)
            {
                Thread.Sleep(1000);
                continue;
            }
            // what was pulled is the device's while the account is still the one bound
            if (value != account)
            {
                return;
            }
            JsonData list = JsonMapper.ToObject(text);
            for (int i = 0; i < list.Count; i++)
            {
                Dictionary<string, object> data = new Dictionary<string, object>();
                data["description"] = (string)list[i]["description"];
                Dictionary<string, object> extra = new Dictionary<string, object>();
                foreach (string key in list[i]["extra"].Keys)
                {
                    extra[key] = list[i]["extra"][key].ToString();
                }
                data["extra"] = extra;
                Debug.Log("[XLMiPush] push to " + value + ": " + data["description"]);
                EngineHost.Post(() => Call(XLMiPushCMD.PassThroughMessage, XLMiPushResult.SUCCESS, data));
            }
        }
    }
}
