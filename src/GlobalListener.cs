/*
 * A persistent, scene-independent listener for app-wide events. It forwards error logs to
 * Crashlytics, maps the Escape key to closing the topmost panel of the active scene, tracks pause
 * and focus changes, reads invitation data from the clipboard, drives ShareSDK score sharing and
 * invites, and uploads the device location once. Awake must run before any share method, because
 * it fetches the ShareSDK component they all use. Each share entry point re-initialises the SDK
 * and sets its result handler before showing content.
 */
using System.Collections.Generic;
using System.Collections;
using cn.sharesdk.unity3d;
using Fabric.Crashlytics;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GlobalListener : MonoBehaviour {
    float lastPauseRealTime;
    /// <summary>
    /// Seconds of real time; HandlePause compares the gap between pause and resume against this
    /// value.
    /// </summary>
    const float pauseTimeLimit = 10.0f;

    public ShareSDK sharesdk;

    #region Unity
    void Awake() {
        // Keeps this object alive across scene loads, so the Escape, pause and focus handlers work
        // in every scene.
        DontDestroyOnLoad(gameObject);

        // Unity can raise this event from any thread, so ReportCrash only logs and forwards to
        // Crashlytics and does not touch scene objects.
        Application.logMessageReceivedThreaded += ReportCrash;

        sharesdk = gameObject.GetComponent<ShareSDK>();
    }

    void ReportCrash(string condition, string stackTrace, LogType type) {
        // Only exceptions, errors and asserts are reported; plain logs and warnings are ignored.
        if (type == LogType.Exception || type == LogType.Error || type == LogType.Assert) {
            Debug.Log("统计到崩溃信息:" + type + "\n" + condition + "\n" + stackTrace + "------------\n");
            Crashlytics.RecordCustomException(type.ToString(), condition, stackTrace);
        }
    }

    void Update() {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            string sceneName = SceneManager.GetActiveScene().name;

            // Scenes not listed here ignore the Escape key.
            switch (sceneName) {
                case "Login":
                    CloseLoginPanel();
                    break;

                case "Hall":
                    CloseHallPanel();
                    break;

                case "Shop":
                    CloseShopPanel();
                    break;
            }
        }
    }

    void CloseShopPanel() {
        Transform canvasTrans = GameObject.Find("Canvas").transform;
        if (canvasTrans != null) {
            // Stops at i > 0, so child 0 is skipped here and searched by the second loop instead;
            // the first active popwindow found from the top is hidden.
            for (int i = canvasTrans.childCount - 1; i > 0; i--) {
                var prefab = canvasTrans.GetChild(i).gameObject;
                if (prefab.activeInHierarchy && prefab.tag == "popwindow") {
                    prefab.SetActive(false);
                    return;
                }
            }
            // Looks inside child 0; the topmost active child is hidden if it is a popwindow, and
            // otherwise the shop's return action runs.
            for (int i = canvasTrans.GetChild(0).childCount - 1; i > 0; i--) {
                var prefab = canvasTrans.GetChild(0).GetChild(i).gameObject;
                if (prefab.activeInHierarchy) {
                    if (prefab.tag == "popwindow") {
                        prefab.SetActive(false);
                        return;
                    }

                    // Expects a child named Shop with a ShopDlg component under the canvas.
                    canvasTrans.Find("Shop").GetComponent<ShopDlg>().OnClick_Return();
                    return;
                }
            }
        }
    }

    void CloseLoginPanel() {
        Transform popWindow = UIRootManager.Instance.transPopWindow;
        // Checks in three stages, each ending the call once it acts: first the newest active pop
        // window is destroyed, then the newest active reusable dialog gets its own return call,
        // and only then does the main panel ask to quit.
        if (popWindow.gameObject.activeSelf && popWindow.childCount != 0) {
            Transform child = null;
            for (int i = popWindow.childCount - 1; i >= 0; i--) {
                child = popWindow.GetChild(i);
                if (child.gameObject.activeSelf) {
                    Destroy(child.gameObject);
                    return;
                }
            }
        }

        Transform reUseUI = UIRootManager.Instance.transReUseUI;
        if (reUseUI.gameObject.activeSelf && reUseUI.childCount != 0) {
            Transform child = null;
            for (int i = reUseUI.childCount - 1; i >= 0; i--) {
                child = reUseUI.GetChild(i);
                if (child.gameObject.activeSelf) {
                    // Matched by GameObject name, including the "(Clone)" suffix on instantiated
                    // prefabs, so renaming a prefab or dialog stops Escape from closing it.
                    switch (child.name) {
                        case "Login":
                            child.GetComponent<LoginDlg>().OnClick_Return();
                            return;
                        case "GameDetailsDlg":
                            child.GetComponent<GameDetailsDlg>().Onclick_Return();
                            return;
                        case "Register":
                            child.GetComponent<RegisterDlg>().OnClick_Return();
                            return;
                        case "SearchDlg":
                            child.GetComponent<SearchDlg>().OnClick_Return();
                            return;
                        case "SetupDlg":
                            child.GetComponent<SetupDlg>().OnClick_Return();
                            return;
                        case "WebView":
                            child.GetComponent<WebViewDlg_New>().ReturnBtnClick();
                            return;
                        case "RecommendRecord":
                            child.GetComponent<RecommendRecordDlg>().OnClick_Return();
                            return;
                        case "Friend":
                            child.GetComponent<FriendDlg>().OnClick_Return();
                            return;
                        case "FriendList(Clone)":
                            child.GetComponent<FriendListDlg>().OnClick_Return();
                            return;
                        case "FriendChat(Clone)":
                            child.GetComponent<FriendChatDlg>().OnClick_Return();
                            return;
                        case "Support":
                            child.GetComponent<SupportDlg>().OnClick_Return();
                            return;
                        case "Competition":
                            child.GetComponent<CompetitionDlg>().OnClick_Return();
                            return;
                    }
                }
            }
        }

        Transform mainPanel = UIRootManager.Instance.transMainPanel;
        //打房间和游戏界面原本就关闭了，不必判断
        if (mainPanel.gameObject.activeSelf) {
            // QuitCallback runs only if the player confirms in this dialog.
            UIRootManager.Instance.CreatConfirmDlg("确定要退出应用吗？", QuitCallback);
        }
    }

    void QuitCallback() {
        // Tells the server the user is no longer active before the application exits.
        WebSendMessage.Instance().SendChangeActiveService(false);
        Application.Quit();
    }

    void CloseHallPanel() {
        Transform canvasTrans = GameObject.Find("Canvas").transform;

        // Walks from the last child, the one drawn on top, toward the first, so the frontmost
        // active panel is closed first.
        for (int i = canvasTrans.childCount - 1; i >= 0; i--) {
            Transform child = canvasTrans.GetChild(i);
            // Message boxes are skipped, so Escape never closes them and instead closes the panel
            // beneath.
            if (child.name == "MessageBox(Clone)") {
                continue;
            }

            if (child.gameObject.activeSelf) {
                if (child.tag == "popwindow") {
                    child.gameObject.SetActive(false);
                    return;
                }

                if (child.name == "OtherPlayer") {
                    child.GetComponent<OtherPlayerDlg>().OnClick_Return();
                    return;
                }

                if (child.name == "Competition") {
                    child.GetComponent<CompetitionDlg>().OnClick_Return();
                    return;
                }

                if (child.name == "Room") {
                    // Stops at m > 0, so the room's first child is never inspected; if no other
                    // child is active, the room itself returns.
                    for (int m = child.childCount - 1; m > 0; m--) {
                        GameObject item = child.GetChild(m).gameObject;
                        if (item.activeSelf) {
                            if (item.tag == "popwindow") {
                                item.gameObject.SetActive(false);
                            } else {
                                child.GetComponent<RoomDlg>().OnClick_Return();
                            }

                            return;
                        }
                    }

                    child.GetComponent<RoomDlg>().OnClick_Return();
                    return;
                }

                if (child.name == "HallBottom") {
                    // The bottom bar has no return of its own; if a Hall object exists, Escape
                    // triggers the hall's news-return action, and otherwise nothing happens.
                    if (canvasTrans.Find("Hall") != null) {
                        canvasTrans.Find("Hall").GetComponent<HallDlg>().OnClick_ReturnNews();
                    }

                    return;
                }

                if (child.name == "Rank") {
                    child.GetComponent<RankDlg>().OnClick_Return();
                    return;
                }

                if (child.name == "RuleIntroduce") {
                    child.GetComponent<WebViewDlg_New>().ReturnBtnClick();
                    return;
                }

                if (child.name == "RecordInfo") {
                    child.GetComponent<RecordInfoDlg>().OnClick_Return();
                    return;
                }

                if (child.name == "Personal") {
                    child.GetComponent<PersonalDlg>().OnClick_Return();
                    return;
                }
            }
        }
    }

    #endregion

    #region 生命周期

    void OnApplicationPause(bool pauseStatus) {
        // Voice handling gets the pause state only when a GVoiceController instance exists.
        if (GVoiceController.Instance() != null) {
            GVoiceController.Instance().HandleApplicationPause(pauseStatus);
        }

        HandlePause(pauseStatus);
    }

    /// <summary>
    /// Pausing stores the real time. On resume, lastPauseRealTime is updated again only if more
    /// than pauseTimeLimit seconds have passed, e.g. pausing at 100 s and resuming at 115 s resets
    /// it to 115.
    /// </summary>
    void HandlePause(bool pauseStatus) {
        if (pauseStatus) {
            lastPauseRealTime = Time.realtimeSinceStartup;
        } else if (Time.realtimeSinceStartup - lastPauseRealTime > pauseTimeLimit) {
            lastPauseRealTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Asks NetManager to check both the main client and the loudspeaker client.
    /// </summary>
    void HandlePauseAwake() {
        NetManager.Instance().CheckClient();
        NetManager.Instance().CheckLoudspeakerClient();
    }

    void OnApplicationFocus(bool focus) {
        // Focus changes are reported to the server as active or inactive, and the clipboard is
        // checked on regaining focus.
        WebSendMessage.Instance().SendChangeActiveService(focus);

        if (focus) {
            CheckClipboardText();
        }
    }

    public static void CheckClipboardText() {
        // Does nothing for a negative user id, and skips in-game, Switch and Splash scenes.
        if (NetManager.Instance().userData.userid < 0) {
            return;
        }

        bool canCheck = !CommonFunc.IsInGameScene() && SceneManager.GetActiveScene().name != "Switch" && SceneManager.GetActiveScene().name != "Splash";
        if (!canCheck) {
            return;
        }

        //读取
        string copyText = CommonFunc.GetStringFromClipboard();
        if (!string.IsNullOrEmpty(copyText)) {
            // Any non-empty clipboard text is stored on WebManager, even if it holds no
            // invitation.
            WebManager.Instance().tempCopyText = copyText;

            // Expects text with a '¥' delimiter; the second non-empty segment is decrypted and
            // split on '#' into a user id and a promotion id. int.Parse throws if either field is
            // not a number.
            string[] splitCopyText = copyText.Split(new char[] { '¥' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (splitCopyText.Length > 1) {
                string encodingStr = splitCopyText[1];
                string decodingStr = DESEncrypt.Decrypt(encodingStr);

                string[] splitEncodingStr = decodingStr.Split(new char[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);
                int userId = int.Parse(splitEncodingStr[0]);

                // A code copied by the same user is ignored and stays on the clipboard; a code
                // from anyone else triggers the record request and then clears the clipboard so it
                // is handled only once.
                if (userId != NetManager.Instance().userData.userid) {
                    int promotionId = int.Parse(splitEncodingStr[1]);
                    WebSendMessage.Instance().SendGetGameRecordInfoService(promotionId);

                    //清空
                    CommonFunc.CopyToClipboard(string.Empty);
                }
            }
        }
    }

    //Follow user
    public static void FollowAndGetUserRoomInfoSuccess(JsonData data) {
        Debug.Log("GetUserRoomInfoSuccess");
        if (data != null) {
            int gameId = (int)data["gameid"];
            int roomId = (int)data["roomid"];
            string roomPassword = (string)data["password"];

            if (!NetManager.Instance().systemConfigData.isOpenGame) {
                Debug.Log("Is not open game");
                return;
            }

            if(!CommonFunc.CompareGameType(gameId)){
                Debug.Log("版本错误");
                CommonFunc.ShowMessage("当前版本不支持,请更新",2,null);
                return;
            }

            if (gameId > 0 && roomId > 0 && roomPassword != null) {
                NetManager.Instance().JumpIntoRoomForNormalMode(gameId, roomId, roomPassword);
            } else {
                Debug.Log("跟随未获取到目标用户gameId roomId数据");
                CommonFunc.ShowMessage("当前用户不在游戏房间", 2.0f, null);
            }
        } else {
            Debug.Log("跟随未获取到目标用户data数据");
            CommonFunc.ShowMessage("当前用户不在游戏房间", 2.0f, null);
        }
    }

    public static void FollowAndGetUserRoomInfoFailure() {
        Debug.Log("GetUserRoomInfoFailure");
        CommonFunc.ShowMessage("当前用户不在游戏房间", 2.0f, null);
    }

    public void ShareSDK_Login(PlatformType PlatformType, ShareSDK.EventHandler eventHandler) {
        sharesdk.InitSDK("YOUR_SHARESDK_APP_KEY", "YOUR_SHARESDK_APP_SECRET");
        sharesdk.showUserHandler = eventHandler;
        sharesdk.GetUserInfo(PlatformType);
    }

    /// <summary>
    /// Score sharing takes a screenshot first, and the image path arrives later through the
    /// Shareaction event.
    /// </summary>
    public void ShareSDK_ShareScore() {
        sharesdk.InitSDK("YOUR_SHARESDK_APP_KEY", "YOUR_SHARESDK_APP_SECRET");
        sharesdk.shareHandler = new ShareSDK.EventHandler(ShareScroeResultHandler);
        //分享
        GameUISharePopUp gamesharePopUp = gameObject.GetComponent<GameUISharePopUp>();
        // Removing before adding keeps exactly one Share subscription, so repeated calls open one
        // share menu per screenshot.
        gamesharePopUp.Shareaction -= Share;
        gamesharePopUp.Shareaction += Share;
        gamesharePopUp.ScreenShot();
    }

    void Share(string imagePath) {
        Debug.Log("share+++++");
        string text = "点击网页链接下载，快来与我一决高下！";
        string title = "经典桌游在线玩";
        ShareContent content = new ShareContent();
        content.SetText(text);
        content.SetImagePath(imagePath);
        content.SetTitle(title);
        content.SetTitleUrl(NetManager.Instance().systemConfigData.officialWebsite);
        content.SetShareType((int)ContentType.Image);

        //增加指定平台
        List<PlatformType> typeList = new List<PlatformType>();
        //分享到qq，需判读是否需要安装qq
        if (sharesdk.IsClientValid(PlatformType.WeChat)) {
            typeList.Add(PlatformType.WeChat);
            typeList.Add(PlatformType.WeChatMoments);
        }

        if (sharesdk.IsClientValid(PlatformType.QQ)) {
            typeList.Add(PlatformType.QQ);
            typeList.Add(PlatformType.QZone);
        }

        sharesdk.ShowPlatformList(typeList.ToArray(), content, 100, 100);
    }

    public void ShareSDK_Invite( bool hasComment =false) {
        sharesdk.InitSDK("YOUR_SHARESDK_APP_KEY", "YOUR_SHARESDK_APP_SECRET");
        sharesdk.shareHandler = new ShareSDK.EventHandler(ShareInviteResultHandler);

        string text = "点击网页链接下载，快来与我一决高下！";
        string title = "经典桌游在线玩";
        string titleUrl = NetManager.Instance().systemConfigData.officialWebsite;
        // Invites stop early without an official website link, since it is the invite's title
        // link.
        if (string.IsNullOrEmpty(titleUrl)) {
            Debug.Log("没有邀请的链接");
            return;
        }

        string imageUrl = "http://cdn.boardgame.example/logo200.png";
        if (string.IsNullOrEmpty(imageUrl)) {
            Debug.Log("没有分享的图片地址");
            return;
        }

        // The promotion-code text is attached only when hasComment is true; otherwise null is
        // passed.
        string comment = string.Format("下载哇哦桌游app,注册填写邀请码：{0},到游戏里与我一起玩桌游！", NetManager.Instance().userData.promotioncode);
        ShareContent content = CommonFunc.ShareConfig(text, false, imageUrl, title, titleUrl, (int)ContentType.Webpage, hasComment?comment:null);

        //增加指定平台
        List<PlatformType> typeList = new List<PlatformType>();
        if (sharesdk.IsClientValid(PlatformType.WeChat)) {
            typeList.Add(PlatformType.WeChat);
            typeList.Add(PlatformType.WeChatMoments);
        }

        if (sharesdk.IsClientValid(PlatformType.QQ)) {
            typeList.Add(PlatformType.QQ);
            typeList.Add(PlatformType.QZone);
        }

        // Unlike score sharing, the menu opens only when at least one client is installed.
        if (typeList.Count > 0) {
            PlatformType[] temp = new PlatformType[typeList.Count];
            for (int i = 0; i < typeList.Count; i++) {
                temp[i] = typeList[i];
            }

            sharesdk.ShowPlatformList(temp, content, 100, 100);
        } else {
            Debug.Log("没有安装微信和QQ客户端，邀请失败");
        }
    }

    void ShareScroeResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable data) {
        Debug.Log("ShareScroeResult");
        if (state == ResponseState.Success) {
            // Only a successful score share asks the server for the share reward.
            WebSendMessage.Instance().SendShareRewardService();
        } else if (state == ResponseState.Fail) {
            CommonFunc.ShowMessage("分享失败~！", 0.0f, null);

            print("fail! error code = " + data["error_code"] + "; error msg = " + data["error_msg"]);
        } else if (state == ResponseState.Cancel) {
            CommonFunc.ShowMessage("取消分享~！", 0.0f, null);

            print("cancel !");
        }
    }

    void ShareInviteResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable data) {
        if (state == ResponseState.Success) {
            CommonFunc.ShowMessage("分享成功~！", 0.0f, null);
            print("share result : 邀请成功");
            print(MiniJSON.jsonEncode(data));
        } else if (state == ResponseState.Fail) {
            CommonFunc.ShowMessage("分享失败~！", 0.0f, null);

            print("fail! error code = " + data["error_code"] + "; error msg = " + data["error_msg"]);
        } else if (state == ResponseState.Cancel) {
            CommonFunc.ShowMessage("用户取消分享~！", 0.0f, null);
            print("cancel !");
        }
    }

    /// <summary>
    /// Shares a room invite straight to one platform without showing a menu. A missing icon falls
    /// back to a default image, and the title link is built from mobid.
    /// </summary>
    public void ShareSDK_InviteByQQAndWeChat(string nickname, string gamename, string roomtitle, string icon, string mobid, PlatformType platformType)
    {
        sharesdk.InitSDK("YOUR_SHARESDK_APP_KEY", "YOUR_SHARESDK_APP_SECRET");
        sharesdk.shareHandler = new ShareSDK.EventHandler(ShareInviteResultHandler);

        string text = string.Format("{0}邀请你来哇哦桌游玩{1}，请尝试在<浏览器>打开~", nickname, gamename) ;
        string title = string.Format("速来哇哦桌游->{0}房间【{1}】找我，在线等，很急的！点击进入房间＞＞", gamename, roomtitle);
        string imageUrl = icon;
        if (string.IsNullOrEmpty(imageUrl)) {  
            imageUrl = "http://cdn.boardgame.example/logo200.png";
        }

        string titleUrl = string.Format("https://link.boardgame.example/{0}", mobid);
        ShareContent content = CommonFunc.ShareConfig(text, false, imageUrl, title, titleUrl, (int)ContentType.Webpage, null);

        // WeChat and Moments both need the WeChat client, and QQ and QZone both need QQ; any other
        // platform type does nothing.
        if (platformType == PlatformType.WeChat || platformType == PlatformType.WeChatMoments)
        {
            if (sharesdk.IsClientValid(PlatformType.WeChat))
            {
                //此方法可以直接进入微信
                sharesdk.ShareContent(platformType, content);
                //第二个参数可以传要到哪个平台（WeChat, WeChatMoments等等）
            }
            else
            {
                Debug.Log("没有安装微信客户端，邀请失败");
            }
        }
        else if (platformType == PlatformType.QQ || platformType == PlatformType.QZone)
        {
            if (sharesdk.IsClientValid(PlatformType.QQ))
            {
                //此方法可以直接进入QQ
                sharesdk.ShareContent(platformType, content);
            }
            else
            {
                Debug.Log("没有安装QQ客户端，邀请失败");
            }
        }
    }
    #endregion

    #region 定位

    public void StartCoroutineForLocation() {
        // Location is requested only for logged-in users with a positive id.
        if (NetManager.Instance().userData.userid > 0) {
            StartCoroutine(GetLocation());
        }
    }

    IEnumerator GetLocation() {
        if (!Input.location.isEnabledByUser) {
            yield break;
        }

        // 启动位置服务
        Input.location.Start();
        // 等待，直到服务初始化
        int maxWait = 20;
        // Polls once a second for up to 20 seconds; after that, or on failure, it gives up without
        // sending.
        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0) {
            yield return new WaitForSeconds(1);
            maxWait--;
        }

        // 服务在20秒内没有初始化，则放弃
        if (maxWait < 1) {
            yield break;
        }

        // 连接失败，则退出
        if (Input.location.status == LocationServiceStatus.Failed) {
            yield break;
        }

        // Only a positive latitude and a positive longitude are sent; zero readings are not
        // uploaded.
        if (Input.location.lastData.latitude > 0.00001f) {
            if (Input.location.lastData.longitude > 0.00001f) {
                if (Input.location.lastData.latitude > 0.00001f) {
                    WebSendMessage.Instance().SendUpdateLocationService(Input.location.lastData.latitude, Input.location.lastData.longitude, Input.location.lastData.altitude);
                }
            }
        }

        Input.location.Stop();
    }

    #endregion

    public void PlayLoudspeakerAfterLoadGame(){
        // Invoke finds the method by its string name, so renaming PlayLoudspeakerInGame breaks
        // this delayed call without any compile error.
        Invoke("PlayLoudspeakerInGame",3.0f);
    }

    void PlayLoudspeakerInGame(){
        NetManager.Instance().netLoudspeaker.PlayLouder();
    }
}
