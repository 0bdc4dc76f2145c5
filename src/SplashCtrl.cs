/*
 * Drives the launch screen: Start requests the system configuration, creates the GlobalListener
 * object, makes sure one MobLink object exists and registers PushCallback for push messages. When
 * the configuration succeeds, saved credentials trigger a background login, and both of its
 * outcomes go through DelayLoadLogin to the Login scene after the welcome-image delay. On failure
 * a reload button lets the player request the configuration again. Push messages are parsed into
 * PushData and routed by HandlePushData, which either shows a dialog or parks the data in
 * userData.pushData for a later scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Fabric.Answers;

public class SplashCtrl : MonoBehaviour {

    [SerializeField]
    private GameObject mobLink;

    /// <summary>
    /// Set once push registration succeeds and the device identifier has been used as the alias.
    /// </summary>
    public static bool isRegistMiPush = false;

    void Awake()
    {
        // Turns off Unity's default logger for the whole app, so Debug.Log calls print nothing
        // from here on.
        Debug.unityLogger.logEnabled = false;
    }

	// Use this for initialization
	void Start ()
    {
        GetSystemConfig();
        GameObject prefabGlobal = Resources.Load("Prefabs/UI/GlobalListener") as GameObject;
        GameObject globalDlg = GameObject.Instantiate(prefabGlobal);
        globalDlg.name = "GlobalListener";

        //MobLink
        if (GameObject.Find("MobLink") == null)
        {
            // Created only when no object named MobLink is found, and given that name so the same
            // lookup finds it later.
            GameObject mob = GameObject.Instantiate(mobLink);
            mob.name = "MobLink";
        }
        XLMiPush.registerPush(PushCallback);

        // The key is absent only until this branch writes it, so the Download event with the
        // channel is logged only on a run where nothing is saved yet.
        if (PlayerPrefs.GetString("IsFirstStartApp", "defaultValue") == "defaultValue")
        {
            string channel = CommonFunc.GetChannel();
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("channel", channel);
            Answers.LogCustom("Download", dict);
            PlayerPrefs.SetString("IsFirstStartApp", "FirstStartApp");
        }
    }

    private void GetSystemConfig()
    {
        // The version string is turned into a number and stored before the request is sent.
        int number = CommonFunc.GetVersionNumWithString(Application.version);
        NetManager.Instance().systemConfigData.version = number;

        WebSendMessage.Instance().SendGetSysConfigService();
    }

    public void GetCurrentSystemConfigSuccess()
    {
        AsyncImageDownload controller = GetComponent<AsyncImageDownload>();
        if (!string.IsNullOrEmpty(NetManager.Instance().systemConfigData.welcome_pic_url))
        {
            controller.SetAsyncImage(NetManager.Instance().systemConfigData.welcome_pic_url, GetComponent<Image>());
        }

        //隐藏重试按钮
        transform.Find("ReloadButton").gameObject.SetActive(false);

        //判断是否存储otken.若存储过则自动登录
        string account = PlayerPrefs.GetString("account", "defaultValue");
        string password = PlayerPrefs.GetString("password", "defaultValue");
        string logintype = PlayerPrefs.GetString("logintype", "defaultValue");
        // Auto-login runs only when all three saved values exist; "defaultValue" is what GetString
        // returns here for a missing key.
        if (account != "defaultValue" && password != "defaultValue" && logintype != "defaultValue")
        {
            WebManager.Instance().IsAutoLogin = true;
            WebSendMessage.Instance().SendLoginInBackground();
        }
        else
        {
            DelayLoadLogin();
        }
    }

    public void GetCurrentSystemConfigFailure()
    {
        transform.Find("ReloadButton").gameObject.SetActive(true);
    }

    public void OnClick_ReloadGetSystemConfig()
    {
        GetSystemConfig();
    }

    /// <summary>
    /// Both outcomes of the background login still lead to the Login scene; only this flag tells
    /// the next scene that the login succeeded.
    /// </summary>
    public void AutoLoginSuccess()
    {
        WebManager.Instance().IsAutoLoginSuccess = true;
        DelayLoadLogin();
    }

    public void AutoLoginFailure()
    {
        DelayLoadLogin();
    }

    private void DelayLoadLogin()
    {
        // welcome_pic_delay must hold an integer string; int.Parse throws otherwise.
        float delayTime = int.Parse(NetManager.Instance().systemConfigData.welcome_pic_delay);
         
        // If more than 6 seconds have already passed since launch, the scene loads at once.
        // Otherwise it waits delayTime seconds, e.g. a delay of 3 reached 2 seconds after launch
        // loads at about 5.
        if (Time.realtimeSinceStartup > 6)
        {
            LoadLogin();
        }
        else
        {
            // Invoke finds the method by its name, so renaming LoadLogin breaks this call.
            Invoke("LoadLogin", delayTime);
        }
    }

    private void LoadLogin()
    {
        SceneManager.LoadScene("Login");
    }

    void PushCallback(XLMiPush.XLMiPushCMD cmd, XLMiPush.XLMiPushResult result, Dictionary<string, object> data)
    {
        if (data == null)
        {
            return;
        }

        PushData pushd = new PushData();
        // Only clicked notifications and pass-through messages have their payload copied. Each key
        // is copied only when present, so a missing one leaves that PushData field at its default.
        // Values are cast directly, so each must be a string and extra must be a
        // Dictionary<string, object>.
        if (cmd == XLMiPush.XLMiPushCMD.NotificationClicked || cmd == XLMiPush.XLMiPushCMD.PassThroughMessage)
        {
            if (data.ContainsKey("description"))
            {
                pushd.alert = (string)(data["description"]);
            }

            Dictionary<string, object> extra = null;
            if (data.ContainsKey("extra"))
            {
                extra = (Dictionary<string, object>)(data["extra"]);
            }
            if (extra != null)
            {
                if (extra.ContainsKey("inviteid"))
                {
                    pushd.inviteid = (string)(extra["inviteid"]);
                }
                if (extra.ContainsKey("fromid"))
                {
                    pushd.fromid = (string)(extra["fromid"]);
                }
                if (extra.ContainsKey("fromnick"))
                {
                    pushd.fromnick = (string)(extra["fromnick"]);
                }
                if (extra.ContainsKey("gameid"))
                {
                    pushd.gameid = (string)(extra["gameid"]);
                }
                if (extra.ContainsKey("gamename"))
                {
                    pushd.gamename = (string)(extra["gamename"]);
                }
                if (extra.ContainsKey("invitetype"))
                {
                    pushd.invitetype = (string)(extra["invitetype"]);
                }
                if (extra.ContainsKey("roomid"))
                {
                    pushd.roomid = (string)(extra["roomid"]);
                }
                if (extra.ContainsKey("roomname"))
                {
                    pushd.roomname = (string)(extra["roomname"]);
                }
                if (extra.ContainsKey("pushtype"))
                {
                    pushd.pushtype = (string)(extra["pushtype"]);
                }
                if (extra.ContainsKey("password"))
                {
                    pushd.password = (string)(extra["password"]);
                }
                if (extra.ContainsKey("url"))
                {
                    pushd.url = (string)(extra["url"]);
                }
                if (extra.ContainsKey("title"))
                {
                    pushd.title = (string)(extra["title"]);
                }
                if (extra.ContainsKey("urldesc"))
                {
                    pushd.urldesc = (string)(extra["urldesc"]);
                }
                //背包使用道具广播
                if (extra.ContainsKey("reportTxt"))
                {
                    pushd.reportTxt = (string)(extra["reportTxt"]);
                }
                //系统推送
                if (extra.ContainsKey("content"))
                {
                    pushd.content = (string)(extra["content"]);
                }
            }
        }

        if (cmd == XLMiPush.XLMiPushCMD.NotificationClicked)
        {
            HandlePushData(pushd);
        }
        else if (cmd == XLMiPush.XLMiPushCMD.PassThroughMessage)
        {
            HandlePushData(pushd);
        }
        else if (cmd == XLMiPush.XLMiPushCMD.REGISTER)
        {
            if (result == XLMiPush.XLMiPushResult.FAIL)
            {
            }
            else
            {
                // The device identifier becomes the push alias; an empty identifier skips this and
                // leaves isRegistMiPush false.
                if (!string.IsNullOrEmpty(SystemInfo.deviceUniqueIdentifier))
                {
                    XLMiPush.setAlias(SystemInfo.deviceUniqueIdentifier);
                    isRegistMiPush = true;
                }

                if (PlayerPrefs.GetString("XLMiPushAccount" )!= "defaultValue")
                {
                    // Unsets the account that an earlier SET_ACCOUNT success saved, before the
                    // current user is set.
                    XLMiPush.unsetAccount(PlayerPrefs.GetString("XLMiPushAccount"));
                }

                // userid -1 means no one is logged in, so no account is set.
                if (NetManager.Instance().userData.userid != -1)
                {
                    XLMiPush.setAccount(NetManager.Instance().userData.userid.ToString());
                }

            }
        }
        else if (cmd == XLMiPush.XLMiPushCMD.SET_ACCOUNT)
        {
            if (result == XLMiPush.XLMiPushResult.SUCCESS)
            {
                // The user id saved here is what the REGISTER branch reads back and unsets next
                // time.
                PlayerPrefs.SetString("XLMiPushAccount", NetManager.Instance().userData.userid.ToString());
            }
        }
    }

    public static void HandlePushData(PushData pushdata)
    {
        // pushtype selects the handling. A missing type drops the message, and any other value
        // must be an integer string for int.Parse.
        if (!string.IsNullOrEmpty(pushdata.pushtype))
        {
            int type = int.Parse(pushdata.pushtype);

            if (type == (int)PushDataType.InvitationType)
            {
                PopUpInviteDlg(pushdata);
            }
            else if(type == (int)PushDataType.BroadcastType)
            {
                // Broadcasts and reports are only shown outside a game; reports also need a
                // logged-in user.
                bool isPlayingGame = CommonFunc.IsPlayingGame();
                if (!isPlayingGame)
                {
                    ConfirmDlg.CreatePushConfirmDlg(pushdata);
                }
            }
            else if (type == (int)PushDataType.ConnectType)
            {
                bool isPlayingGame = CommonFunc.IsPlayingGame();
                if (!isPlayingGame)
                {
                }
            }
            else if (type == (int)PushDataType.ReportType)
            {
                bool isPlayingGame = CommonFunc.IsPlayingGame();
                if (!isPlayingGame && NetManager.Instance().userData.userid != -1)
                {
                    ConfirmDlg.CreatePushReportConfirmDlg(pushdata);
                }
            }
        }
    }

    private static void PopUpInviteDlg(PushData data)
    {
        //程序启动第1,2个scene，推送消息数据存NetManager.Instance().userData.pushData，在loading时会处理
        if (SceneManager.GetActiveScene().name == "Splash")
        {
            NetManager.Instance().userData.pushData = data;
        }//登录界面，userid为-1，推送消息数据存NetManager.Instance().userData.pushData，在玩家登录成功时处理
        else if (NetManager.Instance().userData.userid == -1)
        {
            NetManager.Instance().userData.pushData = data;            
        }
        else
        {
            // When a user is logged in, the invitation is shown only outside a game, and pushData
            // is cleared whether or not a dialog appears.
            bool isPlayingGame = CommonFunc.IsPlayingGame();
            if (!isPlayingGame)
            {
                //在登录界面弹出邀请对话框
                if (SceneManager.GetActiveScene().name == "Login")
                {
                    // gameid, roomid and inviteid must be integer strings; int.Parse throws on
                    // missing or non-numeric values.
                    UIRootManager.Instance.CreatReceiveInviteDlg(data.alert, data.password, int.Parse(data.gameid), int.Parse(data.roomid), int.Parse(data.inviteid));
                }
                //在斗地主大厅弹出邀请对话框
                else
                {
                    // Outside the Login scene the dialog prefab is loaded from Resources and shown
                    // through ReceiveInviteDlg rather than UIRootManager.
                    GameObject prefab = Resources.Load("Prefabs/UI/ReceiveInviteDlg") as GameObject;
                    ReceiveInviteDlg.CreatHallReceiveInviteDlg(prefab, data.alert, data.password, int.Parse(data.gameid), int.Parse(data.roomid), int.Parse(data.inviteid));
                }
            }
            NetManager.Instance().userData.pushData = null;
        }
    }

   
}
