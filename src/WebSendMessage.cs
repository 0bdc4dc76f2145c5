/*
 * Builds and sends every client request to the game's web services from one persistent singleton
 * component. Each Send method fills a fresh LitJson JsonData with its own fields and passes it to
 * GenBaseRequestData, or to one of the two Gangsdk builders, which add shared identity fields and
 * serialize it. It then starts the matching WebManager coroutine with the JSON string and a
 * service name; no response is read here. Board, texture-upload and board-game requests instead go
 * out as WWWForm data. A separate idle countdown, driven by CheckUserSuspended and
 * StopCheckUserSuspended, shows a dialog after 180 s without a reset while the user sits in a
 * room.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using System;

public class WebSendMessage : MonoBehaviour
{

    /// <summary>
    /// Holds the first WebSendMessage whose Awake has run, and stays null until then. Instance()
    /// therefore returns null if another object calls it before this Awake, since Unity does not
    /// fix the Awake order between objects.
    /// </summary>
    private static WebSendMessage instance = null;

    /// <summary>
    /// Keeps one instance alive across scene loads. The first copy is stored and marked
    /// DontDestroyOnLoad. Any later copy, such as one placed in a scene that is loaded again,
    /// destroys its whole GameObject, along with any other components on it.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            // Keeping the GameObject across scene changes also keeps alive the coroutines started
            // by the Send methods and any pending Invoke of ShowSuspendedDlg, because both run on
            // this component.
            DontDestroyOnLoad(this.gameObject);
        }
        else if (this != instance)
        {
            Destroy(this.gameObject);// 销毁当前重复创建的对象  
            return;
        }
    }

    /// <summary>
    /// Plain accessor with no lazy creation. Callers need a WebSendMessage to exist in a loaded
    /// scene, or they get null and fail on the following member access.
    /// </summary>
    public static WebSendMessage Instance()
    {

        return instance;
    }

    /// <summary>
    /// Logs in again from credentials kept in PlayerPrefs. The string "defaultValue" marks a
    /// missing key, so nothing is sent unless all three keys exist. A stored value equal to that
    /// marker is treated as missing too.
    /// </summary>
    public void SendLoginInBackground()
    {
        string account = PlayerPrefs.GetString("account", "defaultValue");
        string password = PlayerPrefs.GetString("password", "defaultValue");
        string logintypeStr = PlayerPrefs.GetString("logintype", "defaultValue");

        if (account != "defaultValue" &&
            password != "defaultValue" && logintypeStr != "defaultValue")
        {
            // int.Parse throws FormatException when the stored logintype is not an integer, which
            // ends the method before any request goes out. Whatever the password key holds goes
            // through MD5Encrypt.Encrypt in SendLoginService exactly as a typed password would,
            // and sex is always sent as 0 here.
            int logintype = int.Parse(logintypeStr);
            WebSendMessage.Instance().SendLoginService(account, password, logintype, 0);
        }
    }

    /// <summary>
    /// Cancels a ShowSuspendedDlg call scheduled by CheckUserSuspended. It does nothing when none
    /// is pending.
    /// </summary>
    public void StopCheckUserSuspended()
    {
        CancelInvoke("ShowSuspendedDlg");
    }

    /**
     * 检测用户是否被长时间挂机
     */
    public void CheckUserSuspended()
    {
        // A countdown restarts only while the user is in a room (roomid > 0), the game scene is
        // active and the user has a member record in that room. Outside those conditions the
        // method leaves any running countdown as it is. Each qualifying call pushes the dialog
        // back by a full 180 s.
        if (NetManager.Instance().userData.curRoomData.roomid > 0 &&
            CommonFunc.IsInGameScene() && NetManager.Instance().userData.GetCurRoomMemberData() != null)
        {
            // CancelInvoke runs first so that repeated calls never stack several pending invokes.
            // Without it, every call would schedule another attempt to open the dialog.
            CancelInvoke("ShowSuspendedDlg");
            float delayTime = 180.0f;
            Invoke("ShowSuspendedDlg", delayTime);

        }
    }

    /// <summary>
    /// Runs when the 180 s countdown expires. It checks the room, scene and member conditions again
    /// because the user may have left the room or the scene during the wait.
    /// </summary>
    void ShowSuspendedDlg()
    {
        if (NetManager.Instance().userData.curRoomData.roomid > 0 &&
            CommonFunc.IsInGameScene() && NetManager.Instance().userData.GetCurRoomMemberData() != null)
        {
            // Needs an active object named Canvas. Otherwise GameObject.Find returns null and
            // .transform throws. A new dialog is created only when the Canvas has no direct child
            // named exactly CheckUserSuspend.
            Transform canvas = GameObject.Find("Canvas").transform;
            if (canvas.Find("CheckUserSuspend") != null)
            {
                return;
            }
            // The prefab loads from a Resources path. SetParent with worldPositionStays false
            // keeps the prefab's own local layout under the Canvas rather than its world position.
            GameObject checkUserSuspendPrefab = Resources.Load<GameObject>("Prefabs/UI/CheckUserSuspend");
            GameObject checkUserSuspendDlg = Instantiate(checkUserSuspendPrefab);

            checkUserSuspendDlg.transform.SetParent(canvas, false);
        }
    }

    /// <summary>
    /// Adds the fields that every standard request shares to the caller's JsonData and returns the
    /// object serialized. It writes into the object it is given, so a caller field named version,
    /// clienttype, gameid, udid or channel is overwritten, and so is userid once it is set. For
    /// example, SendGetRaceGroupService(7) produces raceid 7 plus these common keys in one JSON
    /// object.
    /// </summary>
    public String GenBaseRequestData(JsonData jsonData)
    {

        jsonData["version"] = NetManager.Instance().systemConfigData.version;
        jsonData["clienttype"] = NetDefine.GetClientType(); ;

        // userid is left out while the stored id is 0 or below, so the JSON carries no userid key
        // until one has been set.
        if (NetManager.Instance().userData.userid > 0)
        {
            jsonData["userid"] = NetManager.Instance().userData.userid;
        }

        jsonData["gameid"] = NetManager.Instance().userData.gameid;

        jsonData["udid"] = SystemInfo.deviceUniqueIdentifier;
        jsonData["channel"] = CommonFunc.GetChannel();

        // Indexing a fresh LitJson JsonData with a string key makes it an object. Methods that add
        // no fields of their own still send a JSON object that holds only the common keys.
        return JsonMapper.ToJson(jsonData);
    }

    /// <summary>
    /// The password goes through MD5Encrypt.Encrypt before it is placed in the JSON. fromtype
    /// repeats the client type that GenBaseRequestData also writes as clienttype.
    /// </summary>
    public void SendLoginService(string userAccount, string userPassword, int logintype, int sex)
    {
        JsonData postData = new JsonData();
        postData["username"] = userAccount;
        postData["sex"] = sex;
        postData["password"] = MD5Encrypt.Encrypt(userPassword);
        postData["fromtype"] = NetDefine.GetClientType(); ;
        postData["logintype"] = logintype;


        String strRequestData = GenBaseRequestData(postData);

        // StartCoroutine ties the request to this component. It survives scene loads but stops if
        // this GameObject is disabled or destroyed while the request is in flight. The same holds
        // for every other Send method.
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "LoginService"));

    }

    /// <summary>
    /// Requests one page of rooms with roomclassid fixed at 0, stored as a long, and a fixed page
    /// size of 18. page is passed through unchanged, so paging is left to the caller.
    /// </summary>
    public void SendGetRoomListService(int page)
    {
        JsonData postData = new JsonData();

        postData["roomclassid"] = 0L;
        postData["page"] = page;
        postData["limit"] = 18;

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetRoomListService"));

    }

    /// <summary>
    /// Sends only the common fields, with no room id or filter of its own.
    /// </summary>
    public void SendFastJoinRoomService()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "FastJoinRoomService"));

    }

    /// <summary>
    /// The room password is sent exactly as given. Unlike account passwords, it does not go through
    /// MD5Encrypt.Encrypt.
    /// </summary>
    public void SendJoinRoomService(long roomid,string pwd)
    {
        JsonData postData = new JsonData();
        postData["roomid"] = roomid;
        postData["password"] = pwd;

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "JoinRoomService"));
    }

    public void SendShareRewardService()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "ShareRewardService"));
    }

    public void SendGetUserRoomInfoService(int targetUserid)
    {
        JsonData postData = new JsonData();
        postData["targetuserid"] = targetUserid;

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetUserRoomInfoService"));
    }

    public void SendGetGiftListService()
    {
        JsonData postData = new JsonData();


        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetGiftListService"));
    }

    public void SendQueryUserInfoService(int targetUserid)
    {
        JsonData postData = new JsonData();
        postData["targetuserid"] = targetUserid;

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "QueryUserInfoService"));
    }

    /// <summary>
    /// The id parameter is sent under the key goodsid, and isused is serialized as a JSON boolean.
    /// </summary>
    public void SendUpdateGoodsUseService(int id, bool isused)
    {
        JsonData postData = new JsonData();
        postData["goodsid"] = id;
        postData["isused"] = isused;
        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "UpdateGoodsUseService"));
    }

    public void SendBuyGoodsService(int goodsid, int goodsnum)
    {
        JsonData postData = new JsonData();
        postData["goodsid"] = goodsid;
        postData["goodsnum"] = goodsnum;

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "BuyGoodsService"));
    }

    /// <summary>
    /// goodsclassid is fixed at 0, the same value SendGetGoodsListService sends.
    /// </summary>
    public void SendGetMyGoodsListService()
    {
        JsonData postData = new JsonData();
        postData["goodsclassid"] = 0;

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetMyGoodsListService"));
    }

    public void SendGetChargeInfoService()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetChargeInfoService"));
    }

    public void SendGetVIPInfoService()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetVipInfoService"));
    }

    public void SendCreateVipPayOrderService(int paytype,int VIPid,int paymoney)
    {
        JsonData postData = new JsonData();
        postData["paytype"] = paytype;
        postData["vipid"] = VIPid;
        postData["paymoney"] = paymoney;

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "CreateVipPayOrderService"));
    }

    public void SendGetGoodsListService()
    {
        JsonData postData = new JsonData();
        postData["goodsclassid"] = 0;

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetGoodsListService"));
    }

    /// <summary>
    /// invitationcode is added only when InvitorCode is non-null, so a call that uses the default
    /// leaves the key out, while an empty string is still sent. Only the password is encrypted;
    /// username and nickname go as given.
    /// </summary>
    public void SendRegisterService(String username,String password,String nickname,int logintype,int sex,string InvitorCode = null)
    {
        JsonData postData = new JsonData();
        postData["username"] = username;
        postData["password"] = MD5Encrypt.Encrypt(password);
        postData["nickname"] = nickname;
        postData["sex"] = sex;
        postData["logintype"] = logintype;

        if(InvitorCode!=null)
        {
            postData["invitationcode"] = InvitorCode;
        }


        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "RegisterService"));

    }

    /// <summary>
    /// isseat is a JSON boolean, so the same service handles both true and false from the caller.
    /// </summary>
    public void SendSeatService(int roomid,bool isSeat)
    {
        JsonData postData = new JsonData();
        postData["roomid"] = roomid;
        postData["isseat"] = isSeat;

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "SeatService"));
    }

    public void SendReadyService(int roomid, bool isReady)
    {
        JsonData postData = new JsonData();
        postData["roomid"] = roomid;
        postData["isready"] = isReady;

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "ReadyService"));

    }

    /// <summary>
    /// This overload always sends isready true and adds isbot true. Both overloads call
    /// ReadyService, so the only difference in the payload is the isbot key.
    /// </summary>
    public void SendReadyService(int roomid)
    {
        JsonData postData = new JsonData();
        postData["isready"] = true;
        postData["roomid"] = roomid;
        postData["isbot"] = true;

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "ReadyService"));
    }

    /// <summary>
    /// Always sends isseat true with the chosen seatnum. SendSeatService, by contrast, lets the
    /// caller pass false and sends no seat number.
    /// </summary>
    public void SendSeatChoiceService(int roomid,int seatnum)
    {
        JsonData postData = new JsonData();
        postData["roomid"] = roomid;
        postData["isseat"] = true;
        postData["seatnum"] = seatnum;

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "SeatChoiceService"));
    }

    public void SendGetLookerListService(int roomid)
    {
        JsonData postData = new JsonData();
        postData["roomid"] = roomid;

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetLookerListService"));
    }

    /// <summary>
    /// Game records are paged with a fixed limit of 10 per page, unlike the 18 used for the room
    /// list.
    /// </summary>
    public void SendGetUserGameRecordService(int page)
    {
        JsonData postData = new JsonData();
        postData["page"] = page;
        postData["limit"] = 10;

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetUserGameRecordService"));
    }
    public void SendBindInvitationCodeService(String invitationcode)
    {
        JsonData postData = new JsonData();
        postData["invitationcode"] = invitationcode;

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "BindInvitationCodeService"));
    }

    public void SendqueryInvitationCodeService()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "queryInvitationCodeService"));
    }

    // 购买复盘信息
    public void SendBuyGameReport(int recordID)
    {
        // costtype is fixed at 2. SendRecommendGameReport sends the same fixed value.
        JsonData postData = new JsonData();
        postData["recordid"] = recordID;
        postData["costtype"] = 2;

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "BuyGameReport"));
    }

    // 获取游戏复盘收费设置
    public void SendGetGameCostItems()
    {
        JsonData postData = new JsonData();
        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetGameCostItems"));
    }

    // 获取游戏设置
    public void SendGetGameConfigService()
    {
        JsonData postData = new JsonData();
        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetGameConfigService"));
    }

    //获取排行榜
    public void SendGetGameSortedListService(int rankType)
    {
        JsonData postData = new JsonData();
        postData["sorttype"] = rankType;

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetGameSortedListService"));
    }

    //修改昵称
    public void SendModifyNicknameService(string strNickname)
    {
        JsonData postData = new JsonData();
        postData["nickname"] = strNickname;

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "ModifyNicknameService"));
    }

    //发送喇叭消息
    public void SendLouderService(string message,string roomInfo)
    {
        // message and roomInfo are sent as the caller formats them, with no checks or encoding
        // here.
        JsonData postData = new JsonData();
        postData["message"] = message;
        postData["roominfo"] = roomInfo;

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "SendLouderService"));
    }

    /// <summary>
    /// The room id is read from the current room data when the call is made, so a gift sent after
    /// leaving a room carries whatever roomid is stored at that moment.
    /// </summary>
    public void SendSendGiftService(int giftid,int targetUserid)
    {
        JsonData postData = new JsonData();
        postData["giftid"] = giftid;
        postData["targetuserid"] = targetUserid;
        postData["roomid"] = NetManager.Instance().userData.curRoomData.roomid;

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "SendGiftService"));
    }

    /**
     * 房主踢人
     */
    public void SendKickUserService(int kickuserid)
    {
        // As with gifts, roomid comes from the current room data rather than from a parameter.
        // Only the id of the user to be kicked is supplied by the caller.
        JsonData postData = new JsonData();
        postData["roomid"] = NetManager.Instance().userData.curRoomData.roomid;
        postData["kickuserid"] = kickuserid;

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "KickUserService"));
    }

    public void SendCheckUserInRoomService()
    {
        // The request is skipped entirely while NetManager reports the loudspeaker client as
        // disconnected. The call is not queued or retried.
        if (!NetManager.Instance().IsLoudspeakerClientConnected())
        {
            return;
        }
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "CheckUserInRoomService"));
    }

    /**
     * 忘记密码
     */
    public void SendForgetPwdService(string strMobileNum,string strPwd,string checkcode)
    {
        // Only the new password goes through MD5Encrypt.Encrypt. The phone number and checkcode
        // are sent as typed.
        JsonData postData = new JsonData();
        postData["phonenum"] = strMobileNum;
        postData["newpwd"]= MD5Encrypt.Encrypt(strPwd);
        postData["checkcode"] = checkcode;
        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "ForgetPwdService"));
    }

    /**
     * 获取系统配置
     */
    public void SendGetSysConfigService()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetSysConfigService"));
    }

    public void SendUpdateLocationService(float latitude, float longitude, float altitude)
    {
        // The float arguments widen to double when assigned to JsonData, so they serialize as JSON
        // numbers.
        JsonData postData = new JsonData();
        postData["latitude"] = latitude;
        postData["longitude"] = longitude;
        postData["altitude"] = altitude;
        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "UpdateLocationService"));
    }

    /**
     *创建房间
     */
    public void SendCreateRoomService(string strRoomName, int gameMode, int bountyMode, int teammode, int maxMemberCount, int roundTime, string strRoomPwd)
    {
        // bountyid is added only when bountyMode is above 0, so 0 or a negative value leaves the
        // key out. roomclassid is fixed at 0 as a long, and the room password is sent in plain
        // form.
        JsonData postData = new JsonData();
        postData["title"] = strRoomName;
        postData["roomclassid"] = 0L;
        postData["maxnum"] = maxMemberCount;
        postData["timeout"] = roundTime;
        postData["gamemode"] = gameMode;
        if (bountyMode > 0)
        {
            postData["bountyid"] = bountyMode;
        }
        postData["teammode"] = teammode;
        postData["password"] = strRoomPwd;

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "CreateRoomService"));
    }

    public void SendCreatePayOrderService(int paytype,int chargeid,int paymoney)
    {
        JsonData postData = new JsonData();
        postData["paytype"] = paytype;
        postData["chargeid"] = chargeid;
        postData["paymoney"] = paymoney;

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "CreatePayOrderService"));
    }

    /**
     * 修改密码
     */
    public void SendModifyPwdService(string strOld,string strNew)
    {
        // Both the old and the new password go through MD5Encrypt.Encrypt, matching how login
        // sends them.
        JsonData postData = new JsonData();
        postData["oldpwd"] = MD5Encrypt.Encrypt(strOld);
        postData["newpwd"] = MD5Encrypt.Encrypt(strNew);

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "ModifyPwdService"));
    }

    public void SendBindPhonenumService(string phoneNum,string checkcode)
    {
        JsonData postData = new JsonData();
        postData["phonenum"] = phoneNum;
        postData["checkcode"] = checkcode;

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "BindPhonenumService"));
    }

    public void SendModifyIconService(string url)
    {
        JsonData postData = new JsonData();
        postData["iconurl"] = url;

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "ModifyIconService"));
    }

    /**
     * 查询最近游戏玩家
     */
    public void SendQueryRecentOnlineUsers()
    {
        JsonData postData = new JsonData();
        

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "QueryRecentOnlineUsers"));
    }

    /**
     * 邀请用户
     */
    public void SendInviteUsers(string targetUserids, string nickname, string gamename, int roomid, string password, string roomname,int invitetype)
    {
        // targetUserids is a single string, so the caller decides how several ids are joined. The
        // room password is sent as given.
        JsonData postData = new JsonData();
        postData["targetuserids"] = targetUserids;
        postData["nickname"] = nickname;
        postData["gamename"] = gamename;
        postData["roomid"] = roomid;
        postData["password"] = password;
        postData["roomname"] = roomname;
        postData["invitetype"] = invitetype;

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "InviteUserService"));
    }

    /**
     * 更新邀请状态
     */
    public void SendUpdateInviteStateService(int inviteid, int invitestate)
    {
        JsonData postData = new JsonData();
        postData["inviteid"] = inviteid;
        postData["invitestate"] = invitestate;

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "UpdateInviteStateService"));
    }

    public void SendChangeActiveService(bool bPause)
    {
        // Sends only after a user id has been set. actived is 1 when bPause is true and 0
        // otherwise.
        if (NetManager.Instance().userData.userid > 0)
        {
            JsonData postData = new JsonData();
            postData["actived"] = bPause ? 1 : 0;

            String strRequestData = GenBaseRequestData(postData);
            StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "ChangeActiveService"));
        }
    }

    public void SendGetGameUnlockCost(int boardGameId)
    {
        // Board-game requests go as WWWForm fields through SendBoardWebRequest rather than as
        // JSON, so none of the GenBaseRequestData fields are attached. The null panelName is
        // passed on to WebManager.
        WWWForm form = new WWWForm();
        form.AddField("boardGameId", boardGameId);
        Instance().SendBoardWebRequest(form, "encyclopaedia/GetGameUnlockCost", null);
    }


    public void SendCheckGameUnlocked(int boardGameId)
    {
        WWWForm form = new WWWForm();
        form.AddField("boardGameId", boardGameId);
        // userId is taken from userData as is, even when it is still 0.
        form.AddField("userId", NetManager.Instance().userData.userid);
        Instance().SendBoardWebRequest(form, "encyclopaedia/CheckGameUnlocked", null);
    }

    public void SendStoneToGoldExchangeService(int stonenum)
    {
        JsonData postData = new JsonData();
        postData["stonenum"] = stonenum;

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "StoneToGoldExchangeService"));
    }

    public void SendBuyGameService(int gameid,int buytype)
    {
        JsonData postData = new JsonData();
        // The gameid parameter is sent under the key gamelaunchid. The gameid that
        // GenBaseRequestData adds is a separate key that comes from userData.
        postData["gamelaunchid"] = gameid;
        postData["buytype"] = buytype;
        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "BuyGameService"));
    }
    public void SendInviteRecentService(string nickname, string gamename, int roomid, string password, string roomname, int invitetype)
    {
        // Carries the same room and invite fields as SendInviteUsers but has no target list.
        JsonData postData = new JsonData();
        postData["nickname"] = nickname;
        postData["gamename"] = gamename;
        postData["roomid"] = roomid;
        postData["password"] = password;
        postData["roomname"] = roomname;
        postData["invitetype"] = invitetype;

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "InviteRecentService"));
    }

    public void SendGetRedPointService()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetRedPointService"));

    }

    public void SendGetAllUserHonorService()
    {
        JsonData postData = new JsonData();
        String strRequestData = GenBaseRequestData(postData);

        // The service name sent differs from the method name (GetAllUserHonor, not a name ending
        // in Service). Any renaming has to keep the string, not the method name.
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetAllUserHonor"));
    }

    public void SendActiveUserHonorService(int honorid)
    {
        JsonData postData = new JsonData();
        postData["honorid"] = honorid; 
        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "ActiveUserHonor"));
    }

    public void SendGetAllUserAchievementService()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetAllUserAchievement"));
    }

    public void SendActiveAchievementService(int achievementid)
    {
        JsonData postData = new JsonData();
        postData["achievementid"] = achievementid;
        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "ActiveAchievement"));
    }

    public void SendGetRecommendGameRecordService(int pageType)
    {
        JsonData postData = new JsonData();
        // pageType is sent under the generic key type.
        postData["type"] = pageType;

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetRecommendGameRecordService"));
    }

    public void SendRecommendGameReport(int recordid,string strTitle)
    {
        JsonData postData = new JsonData();
        postData["recordid"] = recordid;
        postData["costtype"] = 2;
        postData["comment"] = strTitle;
        // Sends the same fixed costtype of 2 as SendBuyGameReport, with strTitle under the key
        // comment.
        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "RecommendGameReport"));
    }

    public void SendAddGameRecordSupport(int recordid, int step)
    {
        JsonData postData = new JsonData();
        postData["recordid"] = recordid;
        postData["step"] = step;
        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "AddGameRecordSupport"));
    }

    public void SendAddGameRecordComment(int recordid, int step, string comment)
    {
        JsonData postData = new JsonData();
        postData["recordid"] = recordid;
        postData["step"] = step;
        postData["comment"] = comment;
        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "AddGameRecordComment"));
    }

    public void SendAddGameRecordPlay(int recordid)
    {
        JsonData postData = new JsonData();
        postData["recordid"] = recordid;

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "AddGameRecordPlay"));
    }


    public void SendGetGameRecordInfoService(int recordid)
    {
        JsonData postData = new JsonData();
        postData["recordid"] = recordid;
        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetGameRecordInfoService"));
    }

    public void SendGetRaceListService()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetRaceListService"));
    }

    public void SendSignUpRaceService(int raceid, int costType)
    {
        JsonData postData = new JsonData();
        postData["raceid"] = raceid;
        postData["costtype"] = costType;
        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "SignUpRaceService"));
    }

    public void SendStartRaceService(int raceid)
    {
        JsonData postData = new JsonData();
        postData["raceid"] = raceid;

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "StartRaceService"));
    }

    public void SendGetRaceRoomListService(int roomclassid = 0)
    {
        JsonData postData = new JsonData();
        // With the default argument, roomclassid 0 is sent as an int. SendGetRoomListService sends
        // it as a long, but both serialize to the same JSON number.
        postData["roomclassid"] = roomclassid;

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetRaceRoomListService"));
    }

    public void SendGetRaceGroupService(int raceid)
    {
        JsonData postData = new JsonData();
        postData["raceid"] = raceid;

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetRaceGroupService"));
    }

    public void SendGetRaceRewardService(int raceid,int rewardid)
    {
        JsonData postData = new JsonData();
        postData["raceid"] = raceid;
        postData["rewardid"] = rewardid;

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetRaceRewardService"));
    }

    public void SendQuickMatchSerivce(List<int> gameids,int rivalLevel,int gameBountyLevel)
    {
        // Copies the id list into a JSON array and uses camelCase keys, unlike the lowercase keys
        // elsewhere. A null list throws NullReferenceException at gameids.Count before anything is
        // sent.
        JsonData postData = new JsonData();
        JsonData gameidArr = new JsonData();
        for(int i=0;i<gameids.Count;i++)
        {
            gameidArr.Add(gameids[i]);
        }
        postData["gameIds"] = gameidArr;
        postData["rivalLevel"] = rivalLevel;
        postData["gameBountyLevel"] = gameBountyLevel;
        String strRequestData = GenBaseRequestData(postData);

        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "QuickMatchSerivce"));

    }

    public void SendGetQuickMatchInfo()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetQuickMatchInfo"));
    }

    public void SendCancleMatchService()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "CancleMatchService"));
    }

    public void SendAdGetStone()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "AdGetStone"));
    }

    public void SendAdGetStandings()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "AdGetStandings"));
    }

    public void SendAdGetCount()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "AdGetCount"));
    }

    public void SendAdGetGold()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "AdGetGold"));
    }

    public void SendAdCanGetGold()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "AdCanGetGold"));
    }

    public void SendGetFreeGold()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetFreeGold"));
    }

    public void SendGetSysGift()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetSysGift"));
    }

    public void SendGetGameCardInfoService()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetGameCardInfoService"));
    }

    public void SendGetMyGameCardNumService()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendWebRequest(strRequestData, "GetMyGameCardNumService"));
    }

    /// <summary>
    /// Passes the form and service name straight to WebManager.SendUpLoadTextureRequest. No common
    /// fields are added here, so the caller must put everything the service needs into the form.
    /// </summary>
    public void SendUpLoadTextureRequest(WWWForm form, string service)
    {
        StartCoroutine(WebManager.Instance().SendUpLoadTextureRequest(form, service));
    }
    /// <summary>
    /// Used by the two board-game methods above. panelName defaults to null and is handed on
    /// unchanged.
    /// </summary>
    public void SendBoardWebRequest(WWWForm form, string service, string panelName = null)
    {
        StartCoroutine(WebManager.Instance().SendBoardWebRequest(form, service, panelName));
    }

    /// <summary>
    /// Builds the common payload for the friend-service requests sent through
    /// SendGangsdkWebRequest. Unlike GenBaseRequestData, it writes fixed gameid, platform and
    /// version values rather than ones read from NetManager, reports android on every device, and
    /// always includes userid even when it is 0. It also overwrites any caller field with these
    /// names.
    /// </summary>
    public String GenGangsdkBaseRequestData(JsonData jsonData)
    {
        jsonData["gameid"] = 68;
        jsonData["platform"] = "android";
        jsonData["packagename"] = Application.identifier ;
        jsonData["version"] = "1.3.0";
        jsonData["userid"] = NetManager.Instance().userData.userid;
 
        return JsonMapper.ToJson(jsonData);
    }

    /// <summary>
    /// Login payload for the same friend service, with identity taken from userData.
    /// SystemInfo.deviceUniqueIdentifier fills udid, deviceid and gangudid alike. It does not call
    /// GenGangsdkBaseRequestData, so these are the only common fields it carries.
    /// </summary>
    public String GenGangsdkLoginRequestData(JsonData jsonData)
    {
        jsonData["version"] = "1.3.0";
        jsonData["nickname"] = NetManager.Instance().userData.nickname;
        jsonData["iconurl"] = NetManager.Instance().userData.iconurl;
        jsonData["gamekey"] = "YOUR_GAME_KEY";
        jsonData["gameuserid"] = NetManager.Instance().userData.userid;
        jsonData["udid"] = SystemInfo.deviceUniqueIdentifier;
        jsonData["deviceid"] = SystemInfo.deviceUniqueIdentifier;
        jsonData["ganggameid"] = 68;
        jsonData["gangudid"] = SystemInfo.deviceUniqueIdentifier;
        jsonData["gangplatform"] = "android";
        jsonData["platform"] = "android";
        jsonData["packagename"] = Application.identifier;
        return JsonMapper.ToJson(jsonData);
    }
    public void SendGangsdkGetFriendListRequest()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenGangsdkBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendGangsdkWebRequest(strRequestData, "friend/GetFriendListFromGameService"));
    }
    /// <summary>
    /// friendid is sent as a JSON string here. SendGangsdkGetFriendMessageRequest and
    /// SendGangsdkMessageRequestRequest send it as a number.
    /// </summary>
    public void SendAddFriendForGameServiceRequest(string friendid)
    {
        JsonData postData = new JsonData();
        postData["friendid"] = friendid;

        String strRequestData = GenGangsdkBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendGangsdkWebRequest(strRequestData, "friend/AddFriendForGameService"));
    }
    public void SendGangsdkGetChatListRequest()
    {
        JsonData postData = new JsonData();

        String strRequestData = GenGangsdkBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendGangsdkWebRequest(strRequestData, "friend/GetFriendChatListFromGameService"));

    }

    public void SendGangsdkGetFriendMessageRequest(int friendid)
    {
        JsonData postData = new JsonData();
        postData["friendid"] = friendid;

        String strRequestData = GenGangsdkBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendGangsdkWebRequest(strRequestData, "friend/GetFriendMessageListFromGameService"));
    }

    /// <summary>
    /// message is left out when null and voicetime when 0, so a text message and a voice message
    /// differ only by the keys present beside messagetype.
    /// </summary>
    public void SendGangsdkMessageRequestRequest(int friendid,int messagetype,string message = null,int voicetime = 0)
    {
        JsonData postData = new JsonData();
        postData["friendid"] = friendid;
        postData["messagetype"] = messagetype;
        if(message!=null)
        {
            postData["message"] = message;
        }
        if(voicetime!=0)
        {
            postData["voicetime"] = voicetime;
        }
        String strRequestData = GenGangsdkBaseRequestData(postData);
        StartCoroutine(WebManager.Instance().SendGangsdkWebRequest(strRequestData, "friend/SendMessageFromGameService"));
    }

    public void SendGangsdkLoginRequest()
    {
        // The JsonData starts empty, so the payload holds exactly the fields
        // GenGangsdkLoginRequestData writes.
        JsonData postData = new JsonData();

        String strRequestData = GenGangsdkLoginRequestData(postData);
        StartCoroutine(WebManager.Instance().SendGangsdkWebRequest(strRequestData, "user/LoginService"));
    }
}
