/*
 * Runs the login dialog: account and password entry, auto-login from saved credentials, and the
 * user-info result of QQ or WeChat sign-in through ShareSDK. Every path ends in OnClick_Login or a
 * direct SendLoginService call. The account, password and login type wait in pending fields until
 * LoginXMPP writes them to PlayerPrefs. After login, SetupModules connects the loudspeaker XMPP
 * client and starts other services; connectCallback then restores the panel named by transCall and
 * hides the dialog. Login types are 1 for account, 2 for QQ and 3 for WeChat.
 */
using cn.sharesdk.unity3d;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XMPP;

public class LoginDlg : MonoBehaviour
{
    private GlobalListener globalListener;
    private string thirdLogin_nickname;
    private int thirdSex;
    private string thirdLogin_userid;
    /// <summary>
    /// Pending credentials of the current attempt: LoginXMPP and ResetAccountAndPwd save them, and
    /// OnDisable clears them.
    /// </summary>
    private string userAccount;
    private string userPassword;
    private string userLogintype;
    /// <summary>
    /// The object that opened this dialog; its name decides which panel is restored on return or
    /// after connecting.
    /// </summary>
    public Transform transCall;

    void Start()
    {
        globalListener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        ShareSDK sharesdk = globalListener.sharesdk;
        // The third-party buttons are checked only on device builds, and each one is hidden when
        // its app client is not valid.
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (!sharesdk.IsClientValid(PlatformType.QQ))
            {
                transform.Find("LoginPanel/ButtonQQLogin").gameObject.SetActive(false);
            }
            if (!sharesdk.IsClientValid(PlatformType.WeChat))
            {
                transform.Find("LoginPanel/ButtonWeChatLogin").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Saves any non-empty pending values first, then auto-logs in only if all three keys exist;
    /// "defaultValue" marks a missing key. The login type decides what the account field shows, and
    /// the saved string is parsed back to an int for OnClick_Login, with sex 0.
    /// </summary>
    public void ResetAccountAndPwd()
    {
        if (!string.IsNullOrEmpty(userAccount))
        {
            PlayerPrefs.SetString("account", userAccount);
        }
        if (!string.IsNullOrEmpty(userPassword))
        {
            PlayerPrefs.SetString("password", userPassword);
        }
        if (!string.IsNullOrEmpty(userLogintype))
        {
            PlayerPrefs.SetString("logintype", userLogintype);
        }

        string account = PlayerPrefs.GetString("account", "defaultValue");
        string pwd = PlayerPrefs.GetString("password", "defaultValue");
        string logintype = PlayerPrefs.GetString("logintype", "defaultValue");
        if (account != "defaultValue" && pwd != "defaultValue" && logintype != "defaultValue")
        {
            InputField accountInputF = transform.Find("LoginPanel/AccountLine/Account").GetComponent<InputField>();
            InputField pwdInputF = transform.Find("LoginPanel/PasswordLine/Password").GetComponent<InputField>();
            //登录账号改成已保存账号，不使用昵称
            if (logintype.Equals("1"))
            {
                accountInputF.text = account;
            }
            else if (logintype.Equals("3"))
            {
                accountInputF.text = "微信登录";
            }
            else if (logintype.Equals("2"))
            {
                accountInputF.text = "QQ登录";
            }
            pwdInputF.text = pwd;
            // int.Parse throws if the stored type is not a number; the shown code only ever stores
            // integer strings there.
            OnClick_Login(int.Parse(logintype), account, pwd, 0);
        }
    }

    public void OnClick_Login()
    {
        string m_strAccount = transform.Find("LoginPanel/AccountLine/Account").GetComponent<InputField>().text;
        string m_strPassword = transform.Find("LoginPanel/PasswordLine/Password").GetComponent<InputField>().text;
        // Both fields must be non-empty, and manual entry always uses login type 1.
        if (m_strAccount.Length == 0)
        {
            CommonFunc.ShowMessage("用户名不可为空");
            return;

        }
        if (m_strPassword.Length == 0)
        {
            CommonFunc.ShowMessage("密码不可为空");
            return;
        }

        OnClick_Login(1, m_strAccount, m_strPassword, 0);
    }

    public void OnClick_Login(int logintype, string account, string password, int sex)
    {
        // The values are only staged here; they reach PlayerPrefs in LoginXMPP, once the later
        // login flow calls it.
        WebManager.Instance().loginType = logintype.ToString();
        userAccount = account;
        userPassword = password;
        userLogintype = logintype.ToString();
        WebSendMessage.Instance().SendLoginService(userAccount, userPassword, logintype, sex);
    }

    // QQ登录
    public void OnClick_QQLogin()
    {
        CommonFunc.ShowMessage("电脑版本暂不支持QQ登陆！");
    }

    // 微信登录
    public void OnClick_WechatLogin()
    {
        CommonFunc.ShowMessage("电脑版本暂不支持微信登陆！");
    }


    public void OnClick_Register()
    {
        UIRootManager.Instance.CreatRegist(transform);
    }

    public void OnClick_ForgetPassword()
    {
        UIRootManager.Instance.CreatFindPwd();
    }

    //游戏登录界面回退事件
    public void OnClick_Return()
    {
        // With no caller, or a caller name not listed below, the dialog is only hidden. Personal
        // and Gang switch the main panel, PK and Friend show the upper panel child, and
        // NotificationDlg is reactivated.
        if (transCall)
        {
            switch (this.transCall.name)
            {
                case "Personal":
                    MainPanelDlg mainPanelDlg0 = UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>();
                    mainPanelDlg0.ExchangePanel(MainPanelDlg.shown);
                    break;
                case "Gang":
                    MainPanelDlg mainPanelDlg1 = UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>();
                    mainPanelDlg1.ExchangePanel(MainPanelDlg.shown);
                    break;
                case "NotificationDlg":
                    transCall.gameObject.SetActive(true);
                    break;
                case "PK":
                    MainPanelDlg mainPanelDlg2 = UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>();
                    mainPanelDlg2.ShowUpPanelChild(MainPanelDlg.shown);
                    break;
                case "Friend":
                    MainPanelDlg mainPanelDlg3 = UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>();
                    mainPanelDlg3.ShowUpPanelChild(MainPanelDlg.shown);
                    break;
            }
        }
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        // Clearing the fields when disabled keeps the next opening from showing or saving the
        // previous attempt's values.
        InputField accountInputF = transform.Find("LoginPanel/AccountLine/Account").GetComponent<InputField>();
        InputField pwdInputF = transform.Find("LoginPanel/PasswordLine/Password").GetComponent<InputField>();
        accountInputF.text = string.Empty;
        pwdInputF.text = string.Empty;
        userAccount = null;
        userPassword = null;
        userLogintype = null;
        thirdLogin_userid = null;
    }

    /// <summary>
    /// Order matters: LoginXMPP saves the credentials and opens the connection before location,
    /// voice and ads start, and the newbie reward waits half a second.
    /// </summary>
    public void SetupModules()
    {
        LoginXMPP();
        GameObject globalListenerObj = GameObject.Find("/GlobalListener");
        if (globalListenerObj != null)
        {
            globalListenerObj.GetComponent<GlobalListener>().StartCoroutineForLocation();
        }
        GVoiceController.Instance().Setup();

        //visitor begin
        UnityAdsHelper.Init();

        if (NetManager.Instance().userData.bNewbieForGift)
            Invoke("ShowNewbieReward", 0.5f);
        //visitor end
    }

    void ShowNewbieReward()
    {
        CommonFunc.ShowNewbieReward();
    }

    public void LoginXMPP()
    {
        // Credentials are written only when all three pending values are set, so an auto-login
        // with nothing new staged keeps what is stored.
        if (!string.IsNullOrEmpty(userAccount) && !string.IsNullOrEmpty(userPassword) && !string.IsNullOrEmpty(userLogintype))
        {
            //登录成功，就保存下来
            PlayerPrefs.SetString("account", userAccount);
            PlayerPrefs.SetString("password", userPassword);
            PlayerPrefs.SetString("logintype", userLogintype);
        }
        Connect();

        if (UIRootManager.Instance != null)
        {
            // When config has the game closed, the PK page is hidden and the encyclopedia page is
            // shown. Otherwise PK is shown and selected, and its player info is refreshed.
            if (!NetManager.Instance().systemConfigData.isOpenGame)
            {
                UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>().HidePanel(MainPage.PK);
                UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>().ExchangePanel(MainPage.Encyclopedia);
            }
            else//挑战
            {
                UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>().ShowPanel(MainPage.PK);
                UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>().ExchangePanel(MainPage.PK);
                Transform transPK = UIRootManager.Instance.transMainPanel.Find("UpPanel/PK");
                if (transPK != null)
                {
                    transPK.GetComponent<PKGameDlg>().RefreshPlayerInfo();
                }
            }
        }
    }

    public void LoginXMPPFailed()
    {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
    }

    void Connect()
    {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
        // The server and port come from systemConfigData, and connectCallback runs with the client
        // once it is connected.
        NetManager.Instance().XMPPLoudspeakerClientConnect(NetManager.Instance().systemConfigData.trumpetServer, NetManager.Instance().systemConfigData.trumpetPort, connectCallback);
    }

    private void HandleThirdPartyData()
    {
        if(NetManager.Instance().userData.pushData != null)
        {
            // Push data is handled here only outside the Splash scene.
            if (SceneManager.GetActiveScene().name != "Splash")
            {
                SplashCtrl.HandlePushData(NetManager.Instance().userData.pushData);
            }
        }
    }

    /// <summary>
    /// Hands the client to NetManager, handles any pending push data, then restores the caller
    /// panel; PK and Friend also select bottom buttons 2 and 3. If transCall is null, it returns
    /// before hiding the dialog, so the dialog stays active.
    /// </summary>
    void connectCallback(XMPPClient client)
    {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
        NetManager.Instance().LoudspeakerConnectCallback(client);
        HandleThirdPartyData();

        if (transCall == null)
        {
            return;
        }

        switch (this.transCall.name)
        {
            case "GameDetailsDlg":
                transCall.gameObject.SetActive(true);
                break;
            case "Personal":
                MainPanelDlg mainPanelDlg0 = UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>();
                mainPanelDlg0.ExchangePanel(MainPanelDlg.shown);
                break;
            case "PK":
                MainPanelDlg mainPanelDlg1 = UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>();
                mainPanelDlg1.ShowUpPanelChild(MainPanelDlg.shown);
                mainPanelDlg1.ShowBottomBtnByIndex(2);
                break;
            case "NotificationDlg":
                UIRootManager.Instance.transMainPanel.gameObject.SetActive(true);
                transCall.gameObject.SetActive(true);
                break;
            case "Friend":
                MainPanelDlg mainPanelDlg2 = UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>();
                mainPanelDlg2.ShowUpPanelChild(MainPanelDlg.shown);
                mainPanelDlg2.ShowBottomBtnByIndex(3);
                break;
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns a ShareSDK user-info result into a login. WeChat uses unionid as the id and maps sex 1
    /// and 2, with anything else becoming 0; Convert.ToInt32 gives 0 for a missing value. QQ maps
    /// the gender string and reads id and nickname from the auth info on client type 2, or the
    /// nickname from the result and the id from the auth info on type 1. Other platforms are logged
    /// and ignored.
    /// </summary>
    private void OnGetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type,
    Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            if (result != null && result.Count > 0)
            {

                if (type == PlatformType.WeChat)
                {
                    if ((string)result["unionid"] != null)
                    {

                        if ((string)result["unionid"] != null)
                        {
                            thirdLogin_userid = (string)result["unionid"];
                        }
                        string nickname = (string)result["nickname"];
                        if (nickname != null)
                        {
                            thirdLogin_nickname = nickname;
                        }
                        int value = System.Convert.ToInt32(result["sex"]);
                        if (value == 1)
                            thirdSex = 1;
                        else if (value == 2)
                            thirdSex = 2;
                        else
                            thirdSex = 0;
                    }
                }
                else if (type == PlatformType.QQ)
                {
                    Hashtable authResult = globalListener.sharesdk.GetAuthInfo(PlatformType.QQ); //获取授权后才有的账号等信息

                    string gender = (string)result["gender"];           //性别
                    if (gender == "男")
                        thirdSex = 1;
                    else if (gender == "女")
                        thirdSex = 2;
                    else
                        thirdSex = 0; //不明

                    switch (NetDefine.GetClientType())
                    {
                        case 2: //ios
                            if ((string)authResult["userID"] != null)
                            {
                                thirdLogin_userid = (string)authResult["userID"];
                            }
                            string name = (string)authResult["userName"];
                            if (name != null)
                            {
                                thirdLogin_nickname = name;
                            }
                            break;
                        case 1: //android
                            string name1 = (string)result["nickname"];              //昵称
                            if (name1 != null)
                            {
                                thirdLogin_nickname = name1;
                            }
                            if ((string)authResult["uid"] != null)
                            {
                                thirdLogin_userid = (string)authResult["uid"];
                            }
                            break;
                    }

                }
                else
                {
                    print("PlatformType unknown");
                    return;
                }

                // A login is sent only when an id was found, with type 2 for QQ or 3 for WeChat
                // and the id as the account. The login type is saved to PlayerPrefs right away,
                // while the other values are only staged.
                if (thirdLogin_userid != null)
                {
                    int loginType = 0;
                    if (type == PlatformType.QQ)
                        loginType = 2;
                    else if (type == PlatformType.WeChat)
                        loginType = 3;

                    userAccount = thirdLogin_userid;
                    userPassword = "123456";
                    userLogintype = loginType.ToString();
                    PlayerPrefs.SetString("logintype", loginType.ToString());
                    WebSendMessage.Instance().SendLoginService(thirdLogin_userid, "123456", loginType, thirdSex);
                }
            }
            else
            {
                print("authorize success !Platform :" + type);
            }
        }
        else if (state == ResponseState.Fail)
        {
            // The error fields differ by client type: error_code and error_msg on 1, stack and msg
            // on 2.
            switch (NetDefine.GetClientType())
            {
                case 1://android
                    print("fail! error code = " + result["error_code"] +
                    "; error msg = " + result["error_msg"]);
                    break;
                case 2://ios
                    print("fail! throwable stack = " + result["stack"] +
                    "; error msg = " + result["msg"]);
                    break;
            }
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    /// <summary>
    /// Passes the staged credentials and any third-party nickname and sex to the nickname dialog,
    /// and fills in its input when a nickname is known.
    /// </summary>
    public void PopSetNicknameWindow()
    {
        SetNicknameDlg setNickname = UIRootManager.Instance.CreatSetNickname();
        setNickname.userAccount = userAccount;
        setNickname.userPwd = userPassword;
        setNickname.thirdLoginName = thirdLogin_nickname;
        setNickname.logintype = userLogintype;
        setNickname.thirdSex = thirdSex;
        if(!string.IsNullOrEmpty(thirdLogin_nickname))
        {
            setNickname.nicknameInputF.text = thirdLogin_nickname;
        }
    }
}
