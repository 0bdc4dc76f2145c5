/*
 * Sends the game's HTTP requests and routes each reply to a handler. Coroutines post to the main
 * API under BaseURL, the encyclopedia under BoardDomain, the verification-code service under
 * CodeBaseURL and a separate Gangsdk backend, then pass the finished request to a reply handler.
 * That handler closes the loading dialog, rejects transport errors, reads a numeric status from
 * the JSON body and, only on success, switches on the service name to a Recv_ method; failures go
 * to HandleFailedMsg, which also switches on the name to restore the UI. The Recv_ methods usually
 * decrypt the data field with GetJsonData, write results into NetManager state such as userData
 * and systemConfigData, and then find dialogs by hierarchy path to refresh them. One lazily
 * created instance holds per-request flags such as IsAutoLogin, codeType, reportCacheData,
 * bCheckInRoomFromLouder and reJoinRoomByNative, which must be set before the request whose reply
 * reads them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;
using UnityEngine.Networking;
using System;
using Fabric.Answers;

/// <summary>
/// A plain class, not a MonoBehaviour, so it has no StartCoroutine of its own; a caller must start
/// the IEnumerator returned by a Send method on some MonoBehaviour for the request to run.
/// </summary>
public class WebManager
{
    /// <summary>
    /// Backing field for Instance(); it stays null until the first call creates the object.
    /// Recv_Register, LoginFor3Party and the failure loggers read registType and loginType through
    /// this field directly.
    /// </summary>
    private static WebManager instance = null;

    /// <summary>
    /// Every main-API request goes to BaseURL followed by one of the service-name constants below,
    /// for example BaseURL + LoginService, through SendWebRequest or SendUpLoadTextureRequest.
    /// </summary>
    public const string BaseURL = "http://wd.boardgame-service.example/waoapi/";

    /// <summary>
    /// Each value is both the path suffix sent to the server and the key matched in
    /// HandleRequestWithWWW and HandleFailedMsg, so changing a value changes the endpoint and the
    /// dispatch together.
    /// </summary>
    public const string LoginService = "LoginService";
    public const string RegisterService = "RegisterService";
    public const string ModifyPwdService = "ModifyPwdService";
    public const string ForgetPwdService = "ForgetPwdService";
    public const string ModifyNicknameService = "ModifyNicknameService";
    public const string ModifyIconService = "ModifyIconService";
    public const string QueryUserInfoService = "QueryUserInfoService";
    public const string BindPhonenumService = "BindPhonenumService";
    public const string SendLouderService = "SendLouderService";
    public const string CreateRoomService = "CreateRoomService";
    public const string JoinRoomService = "JoinRoomService";
    public const string FastJoinRoomService = "FastJoinRoomService";
    public const string ReadyService = "ReadyService";
    public const string KickUserService = "KickUserService";
    public const string SeatService = "SeatService";
    public const string SeatChoiceService = "SeatChoiceService";
    public const string GetRoomListService = "GetRoomListService";
    public const string GetLookerListService = "GetLookerListService";
    public const string CheckUserInRoomService = "CheckUserInRoomService";
    public const string ShareRewardService = "ShareRewardService";
    public const string GetUserGameRecordService = "GetUserGameRecordService";
    public const string BuyGameReport = "BuyGameReport";
    public const string GetGameCostItems = "GetGameCostItems";
    public const string GetUserRoomInfoService = "GetUserRoomInfoService";
    public const string UpdateLocationService = "UpdateLocationService";
    public const string BindInvitationCodeService = "BindInvitationCodeService";
    /// <summary>
    /// Unlike its neighbours, this value starts with a lowercase letter; it is appended to BaseURL
    /// exactly as written, so changing its case changes the requested path.
    /// </summary>
    public const string QueryInvitationCodeService = "queryInvitationCodeService";
    public const string GetGoodsListService = "GetGoodsListService";
    public const string BuyGoodsService = "BuyGoodsService";
    public const string UpdateGoodsUseService = "UpdateGoodsUseService";
    public const string GetMyGoodsListService = "GetMyGoodsListService";
    public const string GetGiftListService = "GetGiftListService";
    public const string SendGiftService = "SendGiftService";
    public const string GetChargeInfoService = "GetChargeInfoService";
    public const string CreatePayOrderService = "CreatePayOrderService";
    /// <summary>
    /// The values of these two constants are spelled differently from the constant names; only the
    /// values are posted and matched in the switches.
    /// </summary>
    public const string GetVIPInfoService = "GetVipInfoService";
    public const string CreateVIPPayOrderService = "CreateVipPayOrderService";
    /// <summary>
    /// These honor and achievement values have no Service suffix even though the constant names do;
    /// the value is what gets posted and switched on.
    /// </summary>
    public const string GetAllUserHonorService = "GetAllUserHonor";
    public const string ActiveUserHonorService = "ActiveUserHonor";
    public const string GetAllUserAchievementService = "GetAllUserAchievement";
    public const string ActiveAchievementService = "ActiveAchievement";
    public const string GetRecommendGameRecordService = "GetRecommendGameRecordService";
    public const string RecommendGameReport = "RecommendGameReport";
    public const string AddGameRecordSupport = "AddGameRecordSupport";
    public const string AddGameRecordComment = "AddGameRecordComment";
    public const string AddGameRecordPlay = "AddGameRecordPlay";
    public const string GetGameRecordInfoService = "GetGameRecordInfoService";
    public const string GetGameConfigService = "GetGameConfigService";
    public const string GetGameSortedListService = "GetGameSortedListService";
    public const string GetSysConfigService = "GetSysConfigService";
    public const string FileUpload = "FileUpload";
    public const string QueryRecentOnlineUsers = "QueryRecentOnlineUsers";
    public const string InviteUserService = "InviteUserService";
    public const string UpdateInviteStateService = "UpdateInviteStateService";
    public const string ChangeActiveService = "ChangeActiveService";
    public const string BuyGameService = "BuyGameService";
    public const string StoneToGoldExchangeService = "StoneToGoldExchangeService";
    public const string InviteRecentService = "InviteRecentService";

    /// <summary>
    /// Gangsdk相关
    /// </summary>
    public const string GangsdkBaseUrl = "http://service.gangsdk.com/gangsdk/api/";

    /// <summary>
    /// Gangsdk paths carry a folder prefix and are appended to GangsdkBaseUrl by
    /// SendGangsdkWebRequest; their replies go through HandleGangsdkRequestWithWWW, not the main
    /// handler.
    /// </summary>
    public const string GetFriendListFromGameService = "friend/GetFriendListFromGameService";
    public const string GetFriendChatListFromGameService = "friend/GetFriendChatListFromGameService";
    public const string GetFriendMessageListFromGameService = "friend/GetFriendMessageListFromGameService";
    public const string SendMessageFromGameService = "friend/SendMessageFromGameService";
    public const string AddFriendForGameService = "friend/AddFriendForGameService";
    public const string GangSdkLoginService = "user/LoginService";

    /// <summary>
    /// Race相关
    /// </summary>
    public const string GetRaceListService = "GetRaceListService";
    /// <summary>
    /// Race replies update userData.competitionInfoList and competitionGroupInfoList and then
    /// refresh the Competition dialog, which lives under ReUseUI in the Login scene and under
    /// /Canvas elsewhere.
    /// </summary>
    public const string SignUpRaceService = "SignUpRaceService";
    public const string StartRaceService = "StartRaceService";
    public const string GetRaceRoomListService = "GetRaceRoomListService";
    public const string GetRaceGroupService = "GetRaceGroupService";
    public const string GetRaceRewardService = "GetRaceRewardService";

    /// <summary>
    /// 快速匹配
    /// </summary>
    public const string QuickMatchSerivce = "QuickMatchSerivce";
    /// <summary>
    /// The replies to these are handled by Recv_GetQuickMatchInfo and Recv_CancleMatchService,
    /// which drive the Match dialog under ReUseUI.
    /// </summary>
    public const string GetQuickMatchInfo = "GetQuickMatchInfo";
    public const string CancleMatchService = "CancleMatchService";

    /// <summary>
    /// 广告
    /// </summary>
    public const string AdGetStone = "AdGetStone";
    /// <summary>
    /// AdGetStone, AdGetStandings, AdGetGold and GetFreeGold show a reward dialog with the amount
    /// from the reply; AdCanGetGold only starts ad playback in the hall, and AdGetCount refreshes
    /// the per-user ad counters.
    /// </summary>
    public const string AdGetStandings = "AdGetStandings";
    public const string AdGetCount = "AdGetCount";
    public const string AdGetGold = "AdGetGold";
    public const string AdCanGetGold = "AdCanGetGold";
    public const string GetFreeGold = "GetFreeGold";

    //系统赠送
    public const string GetSysGift = "GetSysGift";

    /// <summary>
    /// The count reply is applied only when its userid matches the logged-in user; the info reply
    /// fills userData.roomCardData through the same parser that shop goods use.
    /// </summary>
    public const string GetMyGameCardNumService = "GetMyGameCardNumService";
    public const string GetGameCardInfoService = "GetGameCardInfoService";

    /// <summary>
    /// Seconds, assigned to UnityWebRequest.timeout on every request that this class sends.
    /// </summary>
    public const int TimeOut = 30;
    public const int UpLoadTimeOut = 30;
    public const int CountInPage = 18;

    /// <summary>
    /// The caller sets this before an automatic login. Recv_Login and RecvFailed_LoginService read
    /// it to notify the splash screen and then clear it, so it affects exactly one login reply.
    /// </summary>
    public bool IsAutoLogin = false;
    public bool IsAutoLoginSuccess = false;

	#region BoardGame Encyclopedia

	// 棋牌百科域名
	public const string BoardDomain = "http://wd.boardgame-service.example/BoardGame/";

	/// <summary>
	/// Encyclopedia paths are appended to BoardDomain by SendBoardWebRequest. The form is posted
	/// unencrypted, and several of these handlers read the reply's data field directly as JSON
	/// instead of going through GetJsonData.
	/// </summary>
	public const string GetBoardGamesInfo = "encyclopaedia/GetBoardGamesInfo";
	public const string GetAds = "advertising/GetAds";
    public const string FuzzySearchByName = "encyclopaedia/FuzzySearchByName";
    public const string GetBoardGameInfo = "encyclopaedia/GetBoardGameInfo";
    public const string GetBoardGameInner = "encyclopaedia/GetBoardGameInner";
    public const string GetBoardGameComments = "encyclopaedia/GetBoardGameComments";
    public const string GetBoardGamesInfoCount = "encyclopaedia/GetBoardGamesInfoCount";
    public const string RecommendBoardGame = "encyclopaedia/RecommendBoardGame";
    public const string CommentOnBoardGame = "encyclopaedia/CommentOnBoardGame";
    public const string GetInfomations = "infomation/GetInfomations";
    public const string GetInfomationsComments = "infomation/GetInfomationsComments";
    public const string CommentOnInfomation = "infomation/CommentOnInfomation";
    public const string GetGameUnlockCost = "encyclopaedia/GetGameUnlockCost";
    public const string CheckGameUnlocked = "encyclopaedia/CheckGameUnlocked";
    /// <summary>
    /// Unlike its neighbours, this value has no folder prefix, and Recv_GetRedPointService decrypts
    /// its reply with GetJsonData, as the main-API handlers do.
    /// </summary>
    public const string GetRedPointService = "GetRedPointService";

    #endregion

   
    #region 发消息  获取验证码及验证    
    //发消息域名
    public const string CodeBaseURL = "http://wd.boardgame-service.example/mns/";

    /// <summary>
    /// Verification-code paths are appended to CodeBaseURL by SendCodeRequest, and their replies
    /// are handled by HandleCodeRequestWithWWW.
    /// </summary>
    public const string SendCode = "SendCode";

    public const string SendForgetCode = "SendForgetCode";

    public const string SendBindPhone = "SendBindPhone";

    /// <summary>
    /// One CheckCode endpoint serves the register, forgotten-password and phone-binding dialogs, so
    /// both its success and failure handlers pick the dialog from codeType.
    /// </summary>
    public const string CheckCode = "CheckCode";

    /// <summary>
    /// Must be set to the matching CodeType before a CheckCode request is sent. Both the success
    /// path and RecvFailed_CheckCode read it, and nothing here resets it afterwards.
    /// </summary>
    public CodeType codeType;

    #endregion

    public const string DefaultPassword = "123456";

    public const int BoardGameCountInPage = 15;

    /// <summary>
    /// Event label passed to Answers.LogLogin on login success and failure; callers assign it on
    /// the shared instance before logging in.
    /// </summary>
    public string loginType = string.Empty;

    /// <summary>
    /// Event label passed to Answers.LogSignUp on registration success and failure, read through
    /// the static instance field.
    /// </summary>
    public string registType = string.Empty;

    /// <summary>
    /// Holds copied share text. While it is non-empty, StartLoadReplay parses it instead of playing
    /// a replay directly; that path and a failed GetGameRecordInfoService reply both reset it to
    /// empty.
    /// </summary>
    public string tempCopyText = string.Empty;

    /// <summary>
    /// Set before a CheckUserInRoomService request that is meant to open a game report.
    /// Recv_CheckUserInRoom takes gameid and infourl from it, clears it, and treats that reply as a
    /// report check.
    /// </summary>
    public ReportCacheData reportCacheData = null;

    /// <summary>
    /// When true, the next CheckUserInRoomService reply is treated as a loudspeaker jump and the
    /// flag is cleared. reportCacheData is checked first and takes precedence over it.
    /// </summary>
    public bool bCheckInRoomFromLouder = false;

    /// <summary>
    /// When true, the next JoinRoom or FastJoinRoom success skips payload parsing and calls
    /// NetManager.HandleRoomJoinNative. The flag is cleared first, so only one reply is affected.
    /// </summary>
    public bool reJoinRoomByNative = false;

    public WebManager()
    {
        
    }

    /// <summary>
    /// Creates the shared object lazily on first use. There is no locking, so the check-then-create
    /// step assumes all calls come from a single thread.
    /// </summary>
    public static WebManager Instance()
    {
        if (instance == null)
        {
            instance = new WebManager();
        }

        return instance;
    }

    /// <summary>
    /// Gangsdk coroutine. It encrypts the JSON text with DESEncrypt.GangsdkEncrypt, posts it as a
    /// url-encoded form with gamekey and json fields, waits, dispatches the reply and disposes the
    /// request. No loading dialog is opened, although the handler still calls CloseLoadingDlg.
    /// </summary>
    public IEnumerator SendGangsdkWebRequest(string data, string service)
    {
        string strEncrypt = DESEncrypt.GangsdkEncrypt(data);

        Dictionary<string, string> formFields = new Dictionary<string, string>();
        formFields.Add("gamekey", "YOUR_GANGSDK_GAME_KEY");
        formFields.Add("json", strEncrypt);


        // Post with a dictionary encodes the two fields as a url-encoded form body; the explicit
        // header on the next line adds a UTF-8 charset to that content type.
        UnityWebRequest www = UnityWebRequest.Post(GangsdkBaseUrl + service, formFields);
        www.SetRequestHeader("content-type", "application/x-www-form-urlencoded;charset=UTF-8");
        www.timeout = TimeOut;

        // Suspends the coroutine until the request finishes, fails or reaches the TimeOut of 30
        // seconds; the handler runs when the coroutine resumes.
        yield return  www.SendWebRequest();

        HandleGangsdkRequestWithWWW(www, service);
        // Dispose comes after the handler because the handler reads downloadHandler.text from this
        // same request object.
        www.Dispose();
    }

    /// <summary>
    /// Main-API coroutine. The whole JSON text is encrypted with DESEncrypt.Encrypt and sent as the
    /// request body with a JSON content type, so the server receives the encrypted text instead of
    /// form fields. Replies go through HandleRequestWithWWW.
    /// </summary>
    public IEnumerator SendWebRequest(string data, string service)
    {
        string strEncrypt = DESEncrypt.Encrypt(data);

        UnityWebRequest www = UnityWebRequest.Post(BaseURL + service, strEncrypt);

        // Replaces the form content type that UnityWebRequest.Post applies to a string body, so
        // the server reads the body as JSON text.
        www.SetRequestHeader("content-type", "application/json;charset=UTF-8");
        www.timeout = TimeOut;

        // Five background services skip the loading dialog; every other service shows it here, and
        // HandleRequestWithWWW closes it first thing on every outcome, so the dialog cannot
        // outlive the reply.
        if (!service.Equals(GetGiftListService) && !service.Equals(SendGiftService) 
            && !service.Equals(UpdateInviteStateService) && !service.Equals(GetSysConfigService) && !service.Equals(ChangeActiveService))
        {
            CommonFunc.ShowLoadingDlg(LoadingDlg.ShowType.eNone);
        }

        yield return www.SendWebRequest();
        // The service name passed along is the only thing that tells the shared handler which
        // Recv_ or failure method to run.
        HandleRequestWithWWW(www, service);
        www.Dispose();
    }

    /// <summary>
    /// Encyclopedia coroutine. It posts an unencrypted form to BoardDomain and reuses
    /// HandleRequestWithWWW, passing panelName so that a failed GetBoardGamesInfo reaches whichever
    /// panel, Encyclopedia or PK, made the request.
    /// </summary>
    public IEnumerator SendBoardWebRequest(WWWForm data, string service, string panelName = null)
    {
        UnityWebRequest www = UnityWebRequest.Post(BoardDomain + service, data);
        www.timeout = TimeOut;

        yield return www.SendWebRequest();
        HandleRequestWithWWW(www, service, panelName);
        www.Dispose();
    }

    /// <summary>
    /// Posts a form to the main API without encrypting it and without opening a loading dialog;
    /// replies such as FileUpload reach Recv_FileUpload through the common handler.
    /// </summary>
    public IEnumerator SendUpLoadTextureRequest(WWWForm data, string service)
    {
        UnityWebRequest www = UnityWebRequest.Post(BaseURL + service, data);
        www.timeout = TimeOut;

        yield return www.SendWebRequest();
        HandleRequestWithWWW(www, service);
        www.Dispose();
    }

    /// <summary>
    /// Verification-code coroutine. Its handler reads failure text from the message key rather than
    /// msg and never decrypts the data field.
    /// </summary>
    public IEnumerator SendCodeRequest(WWWForm data, string service)
    {
        UnityWebRequest www = UnityWebRequest.Post(WebManager.CodeBaseURL + service, data);
        www.timeout = TimeOut;

        yield return www.SendWebRequest();

        HandleCodeRequestWithWWW(www, service);   
        www.Dispose();
    }

    /// <summary>
    /// Returns the decrypted payload of a main-API reply: it reads data as a string, decrypts it
    /// and parses the result as JSON. It returns null when data is null or empty, which most Recv_
    /// methods treat as nothing to show, while Recv_CheckUserInRoom treats it as meaning the user
    /// is not in a room.
    /// </summary>
    private JsonData GetJsonData(JsonData jsonData)
    {
        if (jsonData[CommonDefine.data] == null)
        {
            return null;
        }

        // The cast expects data to be a JSON string holding the encrypted payload; any other JSON
        // type will not cast to string.
        string strData = (string)jsonData[CommonDefine.data];

        if (string.IsNullOrEmpty(strData))
        {
            return null;
        }

        var strDecrypt = DESEncrypt.Decrypt(strData);

        JsonData jdData = JsonMapper.ToObject(strDecrypt);

        return jdData;
    }

    /// <summary>
    /// Same steps as GetJsonData, but it stops after decryption and returns the plain text, using
    /// string.Empty where GetJsonData returns null. The pay-order handlers pass this text on
    /// without parsing it.
    /// </summary>
    private string GetStringFromJsonData(JsonData jsonData)
    {
        if (jsonData[CommonDefine.data] == null)
        {
            return string.Empty;
        }

        string strData = (string)jsonData[CommonDefine.data];

        if (string.IsNullOrEmpty(strData))
        {
            return string.Empty;
        }

        var strDecrypt = DESEncrypt.Decrypt(strData);

        return strDecrypt;
    }

    /// <summary>
    /// Shared reply handler for main-API, encyclopedia and upload requests. The order matters:
    /// close the loading dialog, reject transport errors, parse the body, map the status to Failed,
    /// ServerError, UserUnRegist or Success, and only let Success reach the service switch. A
    /// success for a service with no case does nothing, because the switch has no default.
    /// </summary>
    private void HandleRequestWithWWW(UnityWebRequest www, string serviceString, string panelName = null)
    {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);

        // Network and HTTP errors are checked before parsing, since the body is only read as JSON
        // once the request itself succeeded.
        if (www.isNetworkError)
        {
            HandleFailedMsg(serviceString, "网络异常，请稍后再试~!", panelName);
            return;
        }
        else if (www.isHttpError)
        {
            HandleFailedMsg(serviceString, "访问服务器超时，请稍后再试~!", panelName);
            return;
        }

        // The reply body carries a numeric status, a msg text and an encrypted data string, which
        // the Recv_ methods decrypt when they need it.
        JsonData jsonData = JsonMapper.ToObject(www.downloadHandler.text);

        // The integer is cast straight to WebStatus. A value that matches none of the branches
        // below falls to the final else and is reported as a generic request error.
        WebStatus nStatus = (WebStatus)(Int32)jsonData[CommonDefine.status];

        if (nStatus.Equals(WebStatus.Failed))
        {
            // Failed shows the server's own msg text and then runs the failure handling for this
            // service.
            HandleFailedMsg(serviceString, (string)jsonData[CommonDefine.msg]);
            return;
        }
        else if (nStatus.Equals(WebStatus.ServerError))
        {
            // ServerError goes to HandleErrorMsg, which shows msg briefly and, for SeatService and
            // ReadyService, can refresh the not-enough-gold dialog from the payload.
            HandleErrorMsg(serviceString, jsonData);
            return;
        }
        else if (nStatus.Equals(WebStatus.UserUnRegist))
        {
            // For a login, an unregistered-user reply opens the nickname window on the Login
            // dialog instead of reporting an error; for any other service it is reported as a
            // server fault.
            if (serviceString == LoginService)
            {
                Transform transposeUIRoot = UIRootManager.Instance.transReUseUI;
                if (transposeUIRoot != null)
                {
                    Transform transLogin = transposeUIRoot.transform.Find("Login");
                    if (transLogin != null)
                    {
                        transLogin.GetComponent<LoginDlg>().PopSetNicknameWindow();
                    }
                }
            }
            else
            {
                HandleFailedMsg(serviceString, "服务器异常，请稍后再试~!", panelName);
            }
            return;
            
        }
        else
        {
            // Any status other than Success that reaches this point is reported with a generic
            // message, and no handler runs.
            if (!nStatus.Equals(WebStatus.Success))
            {
                HandleFailedMsg(serviceString, "请求错误，请稍后再试~!", panelName);
                return;
            }
        }

        // Dispatch by service name. Each case gets the raw reply and decides for itself whether to
        // decrypt data with GetJsonData or read it directly. Services with no case, such as
        // SeatService, KickUserService or SendLouderService, need no client action on success.
        switch (serviceString)
        {
            case RegisterService:
                Recv_Register();
                break;
            case LoginService:
                Recv_Login(jsonData);
                break;
            case CreateRoomService:
                Recv_CreateRoom(jsonData);
                break;
            // Both join services share one handler, which reads the room fields from the decrypted
            // payload.
            case JoinRoomService:
            case FastJoinRoomService:
                Recv_JoinRoom(jsonData);
                break;
            case ReadyService:
                Recv_Ready();
                break;
            case SeatChoiceService:
                Recv_SeatChoiceService(jsonData);
                break;
            case GetRoomListService:
                Recv_GetRoomList(jsonData);
                break;
            case GetLookerListService:
                Recv_GetRoomLookerList(jsonData);
                break;
            case CheckUserInRoomService:
                Recv_CheckUserInRoom(jsonData);
                break;
            case QueryUserInfoService:
                Recv_QueryUserInfo(jsonData);
                break;
            case QueryInvitationCodeService:
                Recv_QueryInvitationCodeService(jsonData);
                break;
            case ModifyNicknameService:
                Recv_ModifyNickName(jsonData);
                break;
            case BindPhonenumService:
                Recv_BindPhonenumService(jsonData);
                break;
            case BindInvitationCodeService:
                Recv_BindInvitationCodeService(jsonData);
                break;
            case ModifyPwdService:
                Recv_ModifyPwdService(jsonData);
                break;
            case ForgetPwdService:
                Recv_FindPwd(jsonData);
                break;
            case GetGoodsListService:
                Recv_GetGoodsList(jsonData);
                break;
            case BuyGoodsService:
                Recv_BuyGoods(jsonData);
                break;
            case UpdateGoodsUseService:
                Recv_UpdateGoodsUse(jsonData);
                break;
            case GetMyGoodsListService:
                Recv_GetMyGoodsList(jsonData);
                break;
            case GetGiftListService:
                Recv_GetGiftList(jsonData);
                break;
            case GetChargeInfoService:
                Recv_GetChargeInfoList(jsonData);
                break;
            case CreatePayOrderService:
                Recv_CreatePayOrderServiceSuccess(jsonData);
                break;
            case GetVIPInfoService:
                Recv_GetVipInfoService(jsonData);
                break;
            case CreateVIPPayOrderService:
                Recv_CreateVipPayOrderService(jsonData);
                break;
            case GetSysConfigService:
                Recv_GetSystemConfig(jsonData);
                break;
            case GetGameConfigService:
                Recv_GetGameConfigService(jsonData);
                break;
            case GetGameSortedListService:
                Recv_GetGameSortedList(jsonData);
                break;
            case GetUserGameRecordService:
                Recv_GetUserGameRecord(jsonData);
                break;
            case BuyGameReport:
                Recv_BuyGameReport(jsonData);
                break;
            case GetGameCostItems:
                Recv_GetGameCostItems(jsonData);
                break;
            case GetAllUserHonorService:
                Recv_GetAllUserHonor(jsonData);
                break;
            case ActiveUserHonorService:
                Recv_ActiveUserHonor(jsonData);
                break;
            case GetAllUserAchievementService:
                Recv_GetAllUserAchievement(jsonData);
                break;
            case ActiveAchievementService:
                Recv_ActiveAchievement(jsonData);
                break;
            case GetRecommendGameRecordService:
                Recv_GetRecommendGameRecordService(jsonData);
                break;
            case GetGameRecordInfoService:
                Recv_GetGameRecordInfoService(jsonData);
                break;
            case GetRaceListService:
                Recv_GetRaceListService(jsonData);
                break;
            case SignUpRaceService:
                Recv_SignUpRaceService(jsonData);
                break;
            case StartRaceService:
                Recv_StartRaceService(jsonData);
                break;
            case GetRaceRoomListService:
                Recv_GetRaceRoomListService(jsonData);
                break;
            case GetRaceGroupService:
                Recv_GetRaceGroupService(jsonData);
                break;
            case GetRaceRewardService:
                Recv_GetRaceRewardService(jsonData);
                break;
            case QuickMatchSerivce:
                Recv_QuickMatchSerivce(jsonData);
                break;
            case GetQuickMatchInfo:
                Recv_GetQuickMatchInfo(jsonData);
                break;
            case CancleMatchService:
                Recv_CancleMatchService(jsonData);
                break;
            case AdGetStone:
                Recv_AdGetStone(jsonData);
                break;
            case AdGetStandings:
                Recv_AdGetStandings(jsonData);
                break;
            case AdGetGold:
                Recv_AdGetGold(jsonData);
                break;
            case AdCanGetGold:
                Recv_AdCanGetGold(jsonData);
                break;
            case AdGetCount:
                Recv_AdGetCount(jsonData);
                break;
            case GetSysGift:
                Recv_GetSysGift(jsonData);
                break;
            case GetFreeGold:
                Recv_GetFreeGold(jsonData);
                break;
            case GetGameCardInfoService:
                Recv_GetGameCardInfoService(jsonData);
                break;
            case GetMyGameCardNumService:
                Recv_GetMyGameCardNumService(jsonData);
                break;
			// Encyclopedia replies also come through here; their handlers read jsonData[data] as
			// plain JSON instead of calling GetJsonData.
			case GetBoardGamesInfo:
				Recv_GetBoardGamesInfo (jsonData);
				break;
            case FuzzySearchByName:
                Recv_FuzzySearchByName(jsonData);
                break;
			case GetAds:
				Recv_GetAds (jsonData);
				break;
            case GetInfomations:
                Recv_GetInfomations(jsonData);
                break;
            case GetBoardGameInfo:
                Recv_GetBoardGameInfo(jsonData);
                break;
            case RecommendBoardGame:
                Recv_RecommendBoardGame(jsonData);
                break;
            case CommentOnBoardGame:
                Recv_CommentOnBoardGame();
                break;
            case GetBoardGameComments:
                Recv_GetBoardGameComments(jsonData);
                break;
            case FileUpload:
                Recv_FileUpload(jsonData);
                break;
            case ModifyIconService:
                Recv_ModifyIconService(jsonData);
                break;
            case ShareRewardService:
                Recv_ShareRewardService(jsonData);
                break;
            case GetBoardGameInner:
                Recv_GetBoardGameInner(jsonData);
                break;
            case GetUserRoomInfoService:
                Recv_GetUserRoomInfoService(jsonData);
                break;
            case QueryRecentOnlineUsers:
                Recv_QueryRecentOnlineUsers(jsonData);
                break;
            case InviteUserService:
                Recv_InviteUserService(jsonData);
                break;
            case GetGameUnlockCost:
                Recv_GetGameUnlockCost(jsonData);
                break;
            case CheckGameUnlocked:
                Recv_CheckGameUnlocked(jsonData);
                break;
            case BuyGameService:
                Recv_BuyGameService(jsonData);
                break;
            case StoneToGoldExchangeService:
                Recv_StoneToGoldExchangeService(jsonData);
                break;
            case InviteRecentService:
                Recv_InviteRecent(jsonData);
                break;
            case GetRedPointService:
                Recv_GetRedPointService(jsonData);
                break;
        }
   }

    /// <summary>
    /// Common failure path. It closes the loading dialog, shows msg through CommonFunc.ShowMessage,
    /// and then lets the failed service restore its UI, for example re-enabling a code button or
    /// reloading the room list after a failed join. Services with no case get only the message.
    /// </summary>
    private void HandleFailedMsg(string serviceString, string msg, string panelName = null)
    {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
        CommonFunc.ShowMessage(msg);

        switch (serviceString)
        {
            case BuyGoodsService:
                HideAskBuy();
                break;
			// panelName says which panel requested the list, so only that panel leaves its loading
			// state; a null panelName touches neither.
			case GetBoardGamesInfo:
				RecvFailed_GetBoardGamesInfo(panelName);
				break;
            case GetInfomations:
                RecvFailed_GetInfomations();
                break;
            case SendCode:
                RecvFailed_SendCode();
                break;
            case SendForgetCode:
                RecvFailed_SendForgetCode();
                break;
            case SendBindPhone:
                RecvFailed_SendBindPhone();
                break;
            case CheckCode:
                RecvFailed_CheckCode();
                break;
            case FileUpload:
                RecvFailed_FileUpload();
                break;
            case ModifyIconService:
                RecvFailed_ModifyIconService();
                break;
            case CreatePayOrderService:
                RecvFailed_CreatePayOrderServiceFailure();
                break;
            case CreateVIPPayOrderService:
                RecvFailed_CreateVipPayOrderServiceFailure();
                break;
            case GetUserRoomInfoService:
                GlobalListener.FollowAndGetUserRoomInfoFailure();
                break;
            case LoginService:
                RecvFailed_LoginService();
                break;
            case RegisterService:
                RecvFailed_RegisterService();
                break;
            case GetSysConfigService:
                RecvFailed_GetSysConfigService();
                break;
            case JoinRoomService:
            case FastJoinRoomService:
                RecvFailed_JoinRoom();
                break;
            // An empty case: a failed online-users query needs nothing beyond the message.
            case QueryRecentOnlineUsers:
                break;
            case InviteUserService:
                RecvFailed_InviteUserService();
                break;
            case CheckGameUnlocked:
                RecvFailed_CheckGameUnlocked();
                break;
            case GetRaceListService:
                RecvFailed_GetRaceListService();
                break;
            // A failed record lookup clears tempCopyText and empties the clipboard, so a later
            // StartLoadReplay takes the direct replay path instead of parsing old share text.
            case GetGameRecordInfoService:
                Instance().tempCopyText = string.Empty;
                CommonFunc.CopyToClipboard(string.Empty);
                break;
        }
    }

    /// <summary>
    /// Reply handler for the verification-code service. It uses the same status checks as
    /// HandleRequestWithWWW, with four differences: failure text comes from the message key, server
    /// errors show fixed text, there is no unregistered-user case, and data is never read. On
    /// success it only tells the right dialog that a code was sent or accepted.
    /// </summary>
    private void HandleCodeRequestWithWWW(UnityWebRequest www, string serviceString)
    {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);

        if (www.isNetworkError)
        {
            // Logs the service name and UnityWebRequest.error before the user sees a generic
            // message.
            Debug.LogFormat("www.error : {0}\n{1}", serviceString, www.error);
            HandleFailedMsg(serviceString, "网络异常，请稍后再试~!");
            return;
        }
        else if (www.isHttpError)
        {
            Debug.LogFormat("www.error : {0}\n{1}", serviceString, www.error);
            HandleFailedMsg(serviceString, "HTTP请求超时，请稍后再试~!");
            return;
        }

        JsonData jsonData = JsonMapper.ToObject(www.downloadHandler.text);

        WebStatus nStatus = (WebStatus)(Int32)jsonData[CommonDefine.status];

        if (nStatus.Equals(WebStatus.Failed))
        {
            HandleFailedMsg(serviceString, (string)jsonData[CommonDefine.message]);
            return;
        }
        else if (nStatus.Equals(WebStatus.ServerError))
        {
            HandleFailedMsg(serviceString, "服务器异常，请稍后再试~!");
            return;
        }
        else
        {
            if (!nStatus.Equals(WebStatus.Success))
            {
                HandleFailedMsg(serviceString, "请求错误，请稍后再试~!");
                return;
            }
        }

        // Each case finds its dialog by name under a UI root. If that dialog is not present, the
        // success is silently dropped.
        switch (serviceString)
        {
            // SendCode belongs to registration and looks under ReUseUI; SendForgetCode and
            // SendBindPhone look under PopWindow instead.
            case SendCode:
                if (UIRootManager.Instance != null)
                {
                    Transform transposeUIRoot = UIRootManager.Instance.transReUseUI;
                    if (transposeUIRoot != null)
                    {
                        Transform transRegister = transposeUIRoot.transform.Find("Register");
                        if (transRegister != null)
                        {
                            transRegister.GetComponent<RegisterDlg>().GetVerificationCodeSuccess();
                        }
                    }
                }
                break;
            case SendForgetCode:
                if (UIRootManager.Instance != null)
                {
                    Transform transpolUIRoot = UIRootManager.Instance.transPopWindow;
                    if (transpolUIRoot != null)
                    {
                        Transform transFindPwd = transpolUIRoot.transform.Find("FindPwd");
                        if (transFindPwd != null)
                        {
                            transFindPwd.GetComponent<FindPwdDlg>().GetVerificationCodeSuccess();
                        }
                    }
                }
                break;
            case SendBindPhone:
                if (UIRootManager.Instance != null)
                {
                    Transform transpolUIRoot = UIRootManager.Instance.transPopWindow;
                    if (transpolUIRoot != null)
                    {
                        Transform obj = transpolUIRoot.transform.Find("BindMobileDlg");
                        if (obj != null)
                        {
                            obj.GetComponent<BindMobileDlg>().GetVerificationCodeSuccess();
                        }
                    }
                }
                break;
            // A CheckCode reply does not say which flow it served, so codeType, set before the
            // request, selects the dialog. Any other codeType value does nothing.
            case CheckCode:
                if (codeType == CodeType.SendCode)
                {
                    if (UIRootManager.Instance != null)
                    {
                        Transform transposeUIRoot = UIRootManager.Instance.transReUseUI;
                        if (transposeUIRoot != null)
                        {
                            Transform transRegister = transposeUIRoot.transform.Find("Register");
                            if (transRegister != null)
                            {
                                transRegister.GetComponent<RegisterDlg>().CommitVerificationCodeSuccess();
                            }
                        }
                    }
                }
                else if (codeType == CodeType.SendForgetCode)
                {
                    if (UIRootManager.Instance != null)
                    {
                        Transform transpolUIRoot = UIRootManager.Instance.transPopWindow;
                        if (transpolUIRoot != null)
                        {
                            Transform transFindPwd = transpolUIRoot.transform.Find("FindPwd");
                            if (transFindPwd != null)
                            {
                                transFindPwd.GetComponent<FindPwdDlg>().CommitVerificationCodeSuccess();
                            }
                        }
                    }
                }
                else if (codeType == CodeType.SendBindPhone)
                {
                    if (UIRootManager.Instance != null)
                    {
                        Transform transpolUIRoot = UIRootManager.Instance.transPopWindow;
                        if (transpolUIRoot != null)
                        {
                            Transform obj = transpolUIRoot.transform.Find("BindMobileDlg");
                            if (obj != null)
                            {
                                obj.GetComponent<BindMobileDlg>().CommitVerificationCodeSuccess();
                            }
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Reply handler for Gangsdk calls. Transport errors return without a message. Otherwise the
    /// body's json field is decrypted with GangsdkDecrypt and parsed, a status other than 1 shows
    /// the server's message, and only status 1 reaches the per-service switch.
    /// </summary>
    private void HandleGangsdkRequestWithWWW(UnityWebRequest www, string service)
    {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);

        // Unlike the main API, network and HTTP failures here return silently and run no failure
        // handling.
        if (www.isNetworkError)
        {
            return;
        }
        else if (www.isHttpError)
        {
            return;
        }

        JsonData gangsdkJsonData = JsonMapper.ToObject(www.downloadHandler.text);

        // The encrypted reply sits in a field named json, matching the json form field of the
        // request; the decrypted text is parsed again as JSON.
        string strData = DESEncrypt.GangsdkDecrypt((string)gangsdkJsonData["json"]);

        JsonData jsonData = JsonMapper.ToObject(strData);

        // Status and message keys come from GangSdk rather than CommonDefine, and success is the
        // literal 1.
        Int32 code = (Int32)jsonData[GangSdk.status];

        if (code != 1)
        {
            CommonFunc.ShowMessage((string)jsonData[GangSdk.message]);
            return;
        }

        switch (service)
        {
            case GetFriendListFromGameService:
                Recv_GangsdkFriendList(jsonData);
                break;
            case GetFriendChatListFromGameService:
                Recv_GangsdkFriendChatList(jsonData);
                break;
            case GetFriendMessageListFromGameService:
                Recv_GangsdkFriendMessageList(jsonData);
                break;
            case SendMessageFromGameService:
                Recv_GangsdkSendMessageList(jsonData);
                break;
            case AddFriendForGameService:
                Recv_AddFriendForGameService(jsonData);
                break;
            case GangSdkLoginService:
                Recv_GangSdkLoginService(jsonData);
                break;
        }
    }

    /// <summary>
    /// Stores the friend list in FriendData. When ReUseUI exists, it prepares the Friend dialog's
    /// list panel; otherwise it tells the room's Invite sub-dialog that the friends arrived.
    /// </summary>
    private void Recv_GangsdkFriendList(JsonData jsonData)
    {
        Debug.Log("Recv_GangsdkFriendList = " + jsonData.ToJson());

        // data is read as plain JSON here, because the whole Gangsdk body was already decrypted by
        // the handler.
        FriendData.Instance().FriendDefaultList = JsonMapper.ToObject<List<FriendData.FriendBean>>(jsonData[CommonDefine.data].ToJson());
        GameObject obj = GameObject.Find("/Canvas/UIRoot/ReUseUI");
        if (obj != null)
        {
            Transform transFriend = obj.transform.Find("Friend");
            // The Friend object is deactivated before ShowFriendListPanel runs. transFriend is
            // used without a null check, so ReUseUI must contain a Friend child.
            transFriend.gameObject.SetActive(false);
            transFriend.GetComponent<FriendDlg>().ShowFriendListPanel();
           
        }
        else
        {
            GameObject go = GameObject.Find("Canvas/Room/Invite");
            if(go != null)
            {
                InviteSubDlg dlg = go.GetComponent<InviteSubDlg>();
                dlg.GangSDKGetFriendsSuccessCallback();
            }
        }
    }

    /// <summary>
    /// Stores the chat list and chooses where to show it. If the Gang panel exists and
    /// userData.isGangToFriend is set, the Friend dialog inside Gang refreshes. Otherwise the
    /// ReUseUI Friend dialog either opens, hiding PK and the bottom panel, when it has no
    /// RefreshData callback, or invokes that callback.
    /// </summary>
    private void Recv_GangsdkFriendChatList(JsonData jsonData)
    {
        FriendData.Instance().friendList = JsonMapper.ToObject<List<FriendData.FriendBean>>(jsonData[CommonDefine.data].ToJson());
        GameObject obj = GameObject.Find("/Canvas/UIRoot");
        // Needs /Canvas/UIRoot and the MainPanel/UpPanel/Gang path to exist, because both are
        // dereferenced before any check.
        GameObject gangObj = obj.transform.Find("MainPanel/UpPanel/Gang").gameObject;
        if (gangObj != null && NetManager.Instance().userData.isGangToFriend)
        {
            Transform tgangFriend = gangObj.transform.Find("Friend");
            tgangFriend.GetComponent<FriendDlg>().Refresh();
        }
        else
        {
            Transform transUIRoot = obj.transform.Find("ReUseUI");

            if (transUIRoot != null)
            {
                Transform transFriend = transUIRoot.transform.Find("Friend");

                if (transFriend != null)
                {
                    // RefreshData is a callback on FriendDlg. When it is null, this reply opens
                    // the dialog instead of refreshing it.
                    if (transFriend.GetComponent<FriendDlg>().RefreshData == null)
                    {
                        transFriend.gameObject.SetActive(true);
                        Transform papPanel = obj.transform.Find("MainPanel/UpPanel/PK");
                        if (papPanel != null)
                        {
                            papPanel.gameObject.SetActive(false);
                        }

                        Transform tmpBottomPanel = UIRootManager.Instance.transMainPanel.Find("BottomPanel");
                        if (tmpBottomPanel != null)
                        {
                            tmpBottomPanel.gameObject.SetActive(false);
                        }

                    }
                    else
                    {
                        transFriend.GetComponent<FriendDlg>().RefreshData();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores the message list, shows the Friend dialog's message panel and destroys any FriendList
    /// clone under ReUseUI.
    /// </summary>
    private void Recv_GangsdkFriendMessageList(JsonData jsonData)
    {
        FriendData.Instance().chatMsgList = JsonMapper.ToObject<List<FriendData.ChatMsgBean>>(jsonData[CommonDefine.data].ToJson());
        GameObject obj = GameObject.Find("/Canvas/UIRoot/ReUseUI");

        if (obj != null)
        {
            Transform transFriend = obj.transform.Find("Friend");

            transFriend.GetComponent<FriendDlg>().ShowFriendMessagePanel();
            transFriend.gameObject.SetActive(false);

            //关闭聊天列表界面
            var tmp_Chip = obj.transform.Find("FriendList(Clone)");

            if (null != tmp_Chip)
            {
                GameObject.Destroy(tmp_Chip.gameObject);
            }
        }
    }

    /// <summary>
    /// Only notifies an open FriendChat clone that the send succeeded; the reply payload is not
    /// read.
    /// </summary>
    private void Recv_GangsdkSendMessageList(JsonData jsonData)
    {

        GameObject obj = GameObject.Find("/Canvas/UIRoot/ReUseUI");
        if (obj != null)
        {
            Transform transFriend = obj.transform.Find("FriendChat(Clone)");
            if (null != transFriend)
            {
                transFriend.GetComponent<FriendChatDlg>().SendMessageSuccessCallback();
            }
        }
    }

    private void Recv_AddFriendForGameService(JsonData jsonData)
    {
        CommonFunc.ShowMessage("添加好友成功");
    }

    private void Recv_GangSdkLoginService(JsonData jsonData)
    {

    }

    /// <summary>
    /// After a successful registration it shows a message, has the Register dialog fill in the
    /// account and password and return, resets the Login dialog's fields, closes any open Nickname
    /// window and logs a sign-up event with the app channel. Each dialog step is independent, so
    /// any of them may be absent.
    /// </summary>
    private void Recv_Register()
    {
        CommonFunc.ShowMessage("注册成功");

        Transform transposeUIRoot = UIRootManager.Instance.transReUseUI;
        if (transposeUIRoot != null)
        {
            Transform transRegister = transposeUIRoot.transform.Find("Register");
            if (transRegister != null)
            {
                RegisterDlg frmRegister = transRegister.GetComponent<RegisterDlg>();
                frmRegister.FillAccountAndPwd();
                frmRegister.OnClick_Return();
            }

            Transform transLogin = transposeUIRoot.transform.Find("Login");
            if (transLogin != null)
            {
                transLogin.GetComponent<LoginDlg>().ResetAccountAndPwd();
            }

        }

        Transform transpolUIRoot = UIRootManager.Instance.transPopWindow;

        if (transpolUIRoot != null)
        {
            Transform transNickname = transpolUIRoot.transform.Find("Nickname");
            if (transNickname != null)
            {
                SetNicknameDlg frmNickname = transNickname.GetComponent<SetNicknameDlg>();

                frmNickname.OnClick_Close();
            }
        }

        var tmp_Channel = CommonFunc.GetChannel();
        Dictionary<string, object> tmp_Dictionary = new Dictionary<string, object>();
        tmp_Dictionary.Add("channel", tmp_Channel);

        // registType is read through the static instance field, which Instance() sets, so it must
        // be assigned on that shared object before registering.
        Answers.LogSignUp(instance.registType, true, tmp_Dictionary);
    }

    /// <summary>
    /// Login success. It fills the shared userData from the payload, opens games and starts the
    /// main panel on PK when the server allows it, and then sends the active-state and Gangsdk
    /// login requests. An automatic login only notifies the splash screen; a manual login sets up
    /// the Login dialog and asks the PK panel to reload its game list. Push and analytics setup run
    /// last in LoginFor3Party.
    /// </summary>
    private void Recv_Login(JsonData jsonData)
    {
        // bLogin true is the only path that copies isplayer into bIsPlaying. bCheckOnlyMe is
        // false, so the reply is accepted even when the stored userid is still -1.
        UpdateUserData(jsonData, false, true);
        // bIsGameOpen comes from the login payload; when true it also sets the system config flag
        // and makes PK both the start page and the shown page.
        if (NetManager.Instance().userData.bIsGameOpen)
        {
            NetManager.Instance().systemConfigData.isOpenGame = true;
            MainPanelDlg.startPage = MainPage.PK;
            MainPanelDlg.shown = MainPage.PK;
        }

        WebSendMessage.Instance().SendChangeActiveService(true);
        WebSendMessage.Instance().SendGangsdkLoginRequest();

        // IsAutoLogin is cleared before the splash is notified, so a later manual login takes the
        // else branch.
        if (Instance().IsAutoLogin)
        {
            Instance().IsAutoLogin = false;

            GameObject objSplash = GameObject.Find ("/Canvas/Image");

            if(objSplash != null)
            {
                SplashCtrl ctrlSplash = objSplash.GetComponent<SplashCtrl>();
                ctrlSplash.AutoLoginSuccess();
            }
        }
        else
        {
            if (UIRootManager.Instance != null)
            {
                Transform transposeUIRoot = UIRootManager.Instance.transReUseUI;
                if (transposeUIRoot != null)
                {
                    Transform transLogin = transposeUIRoot.transform.Find("Login");
                    if (transLogin != null)
                    {
                        transLogin.GetComponent<LoginDlg>().SetupModules();
                        // The PK panel reloads its game list only when the Login dialog exists,
                        // because this lookup sits inside that check.
                        Transform papPanel = UIRootManager.Instance.transMainPanel.Find("UpPanel/PK");

                        if (papPanel != null)
                        {
                            papPanel.GetComponent<PKGameDlg>().SendFreshGameList(true);
                        }
                    }
                }
            }
        }
        LoginFor3Party();
    }

    /// <summary>
    /// Moves the push account to the current user and logs a login event. The previously stored
    /// account is unset unless the stored preference equals the literal defaultValue; the new one
    /// is set only when a user id is known and SplashCtrl reports push registration.
    /// </summary>
    private void LoginFor3Party()
    {
        //小米推送
        if (PlayerPrefs.GetString("XLMiPushAccount") != "defaultValue")
        {
            XLMiPush.unsetAccount(PlayerPrefs.GetString("XLMiPushAccount"));
        }

        // A userid of -1 means no logged-in user, as UpdateUserData also assumes.
        if (NetManager.Instance().userData.userid != -1 && SplashCtrl.isRegistMiPush == true)
        {
            Debug.Log("setAccount1 = " + NetManager.Instance().userData.userid.ToString());
            XLMiPush.setAccount(NetManager.Instance().userData.userid.ToString());
        }

        var tmp_Channel = CommonFunc.GetChannel();
        Dictionary<string, object> tmp_Dictionary = new Dictionary<string, object>();
        tmp_Dictionary.Add("channel", tmp_Channel);

        Answers.LogLogin(instance.loginType, true, tmp_Dictionary);
    }

    /// <summary>
    /// Handles a created room by game type. For games with a single-player mode, maxnum 1 marks a
    /// solo room: the run mode is set to its offline value and the client connects to the room's
    /// host at once. Any other maxnum sets the online mode and goes through ShowRooms, which also
    /// connects, closes the create dialog and refreshes the hall.
    /// </summary>
    private void Recv_CreateRoom(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            CommonFunc.ShowMessage("创建房间失败");
            return;
        }

        // The game comes from the stored userData.gameid, not from the reply, so it must be set
        // before the room is created.
        GameType gameType = (GameType)Enum.ToObject(typeof(GameType), NetManager.Instance().userData.gameid);
        switch (gameType)
        {
            case GameType.MrJack:
                {
                    // Example: a reply with maxnum 1 for MrJack marks a robot room and connects
                    // directly; maxnum 4 clears the robot flag and goes through ShowRooms.
                    if ((int)jsData[CommonDefine.maxnum] == 1)
                    {
                        MrJack_GameDefaultManager.Instance.isRobotRoom = true;
                        RoomData roomData = NetManager.Instance().userData.curRoomData;
                        ParseRoomData(jsData, roomData);
                        NetManager.Instance().watchModeWhenJoin = false;
                        NetManager.Instance().XMPPConnect(roomData.host, roomData.port);
                    }
                    else
                    {
                        MrJack_GameDefaultManager.Instance.isRobotRoom = false;
                        ShowRooms(jsData, jsonData);
                    }
                }
                break;
            case GameType.Duel:
                {
                    if ((int)jsData[CommonDefine.maxnum] == 1)
                    {
                        Duel_Game.runMode = RunMode.Single;
                        RoomData roomData = NetManager.Instance().userData.curRoomData;
                        ParseRoomData(jsData, roomData);
                        NetManager.Instance().watchModeWhenJoin = false;
                        NetManager.Instance().XMPPConnect(roomData.host, roomData.port);
                    }
                    else
                    {
                        Duel_Game.runMode = RunMode.Online;
                        ShowRooms(jsData, jsonData);
                    }
                }
                break;
            case GameType.Dominion:
                {
                    if ((int)jsData[CommonDefine.maxnum] == 1)
                    {
                        Dominion_Data.runMode = Dominion_RunMode.AI;
                        RoomData roomData = NetManager.Instance().userData.curRoomData;
                        ParseRoomData(jsData, roomData);
                        NetManager.Instance().watchModeWhenJoin = false;
                        NetManager.Instance().XMPPConnect(roomData.host, roomData.port);
                    }
                    else
                    {
                        Dominion_Data.runMode = Dominion_RunMode.Net;
                        ShowRooms(jsData, jsonData);
                    }
                }
                break;
            case GameType.Santorini:
                {
                    if ((int)jsData[CommonDefine.maxnum] == 1)
                    {
                        Santorini.GameSettingControl.Instance().mode = GameMode.AI;
                        RoomData roomData = NetManager.Instance().userData.curRoomData;
                        ParseRoomData(jsData, roomData);
                        NetManager.Instance().watchModeWhenJoin = false;
                        NetManager.Instance().XMPPConnect(roomData.host, roomData.port);
                    }
                    else
                    {
                        Santorini.GameSettingControl.Instance().mode = GameMode.Online;
                        ShowRooms(jsData, jsonData);
                    }
                }
                break;
            case GameType.LoveLetter:
                {
                    if ((int)jsData[CommonDefine.maxnum] == 1)
                    {
                        LLData.runMode = LLRunMode.AI;
                        RoomData roomData = NetManager.Instance().userData.curRoomData;
                        ParseRoomData(jsData, roomData);
                        NetManager.Instance().watchModeWhenJoin = false;
                        NetManager.Instance().XMPPConnect(roomData.host, roomData.port);
                    }
                    else
                    {
                        LLData.runMode = LLRunMode.Net;
                        ShowRooms(jsData, jsonData);
                    }
                }
                break;
            case GameType.Citadels:
                {
                    if ((int)jsData[CommonDefine.maxnum] == 1)
                    {
                        Cita_Game.runMode = RunMode.Single;
                        RoomData roomData = NetManager.Instance().userData.curRoomData;
                        ParseRoomData(jsData, roomData);
                        NetManager.Instance().watchModeWhenJoin = false;
                        NetManager.Instance().XMPPConnect(roomData.host, roomData.port);
                    }
                    else
                    {
                        Cita_Game.runMode = RunMode.Online;
                        ShowRooms(jsData, jsonData);
                    }
                }
                break;
            case GameType.SpiceRoad:
                {
                    if ((int)jsData[CommonDefine.maxnum] == 1)
                    {
                        Spice_Game.runMode = RunMode.Single;
                        RoomData roomData = NetManager.Instance().userData.curRoomData;
                        ParseRoomData(jsData, roomData);
                        NetManager.Instance().watchModeWhenJoin = false;
                        NetManager.Instance().XMPPConnect(roomData.host, roomData.port);
                    }
                    else
                    {
                        Spice_Game.runMode = RunMode.Online;
                        ShowRooms(jsData, jsonData);
                    }
                }
                break;
            // Games with no single-player branch always go through ShowRooms, whatever maxnum is.
            default:
                {
                    ShowRooms(jsData, jsonData);
                }
                break;
        }
    }

    /// <summary>
    /// Parses the room into curRoomData, turns off watch mode and connects to the room's host and
    /// port, then closes the CreateRoom dialog and has the hall refresh. The room count passed to
    /// RefreshRooms is 1 unless the payload carries a total.
    /// </summary>
    void ShowRooms(JsonData jsData, JsonData jsonData)
    {
        RoomData roomData = NetManager.Instance().userData.curRoomData;
        ParseRoomData(jsData, roomData);
        NetManager.Instance().watchModeWhenJoin = false;
        NetManager.Instance().XMPPConnect(roomData.host, roomData.port);
        GameObject obj = GameObject.Find("Canvas/CreateRoom");
        if (obj != null)
        {
            CreateRoomDlg dlg = obj.GetComponent<CreateRoomDlg>();
            dlg.OnClick_Close();
        }

        GameObject obj1 = GameObject.Find("Canvas/Hall");
        if (obj1 != null)
        {
            HallDlg dlg = obj1.GetComponent<HallDlg>();
            int total = 1;
            if (((IDictionary)jsData).Contains(CommonDefine.total))
            {
                total = (Int32)jsData[CommonDefine.total];
            }

            dlg.RefreshRooms(total);
        }
    }

    /// <summary>
    /// Join success. Unless a native rejoin is pending, it parses the room into curRoomData, picks
    /// watch mode and connects. A user already playing never watches; otherwise a room with status
    /// above 0 is joined as a watcher. MrJack does not support watching, so that case shows a
    /// message, sets roomid to -1 and does not connect.
    /// </summary>
    private void Recv_JoinRoom(JsonData jsonData)
    {
        if (reJoinRoomByNative)
        {
            reJoinRoomByNative = false;
            NetManager.Instance().HandleRoomJoinNative();
            return;
        }
        
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            CommonFunc.ShowMessage("加入房间失败");
            return;
        }

        RoomData roomData = NetManager.Instance().userData.curRoomData;
        ParseRoomData(jsData, roomData);
        if (NetManager.Instance().userData.bIsPlaying)
        {
            NetManager.Instance().watchModeWhenJoin = false;
        }
        else
        {
            // Example: status 0 joins as a player; status 1, or any value above zero, joins as a
            // watcher.
            NetManager.Instance().watchModeWhenJoin = roomData.status > 0;
        }

        if (NetManager.Instance().userData.gameid == (int)GameType.MrJack)
        {
            MrJack_GameDefaultManager.Instance.isRobotRoom = false;

            if (NetManager.Instance().watchModeWhenJoin)
            {
                CommonFunc.ShowMessage("杰克先生暂时不支持观战", 1.5f);
                // roomid -1 marks curRoomData as holding no current room, because no connection is
                // made.
                roomData.roomid = -1;
                return;
            }
        }

        NetManager.Instance().XMPPConnect(roomData.host, roomData.port);
    }

    /// <summary>
    /// Reopens the loading dialog that HandleRequestWithWWW has just closed, but only when the hall
    /// dialog reports an online AI game.
    /// </summary>
    private void Recv_Ready()
    {
        GameObject obj = GameObject.Find("/Canvas");
        if (obj != null)
        {
            Transform trans = obj.transform.Find("Hall");
            if (trans != null)
            {
                HallDlg dlg = trans.GetComponent<HallDlg>();
                if (dlg.IsOnlineAIGame())
                {
                    CommonFunc.ShowLoadingDlg(LoadingDlg.ShowType.eNone);
                }
            }
        }
    }

    private void Recv_SeatChoiceService(JsonData jsonData)
    {
    }

    /// <summary>
    /// Merges one page of rooms into userData.roomItemDataList. Page 1 clears the list first; later
    /// pages update or add entries through UpdateRoomItemDataInRoomList. It then copies bounty
    /// rewards onto the rooms, refreshes the hall with the server's total and sets the achievement
    /// red dot.
    /// </summary>
    private void Recv_GetRoomList(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            CommonFunc.ShowMessage("更新房间失败");
            return;
        }

        UserData userData = NetManager.Instance().userData;

        int page = (Int32)jsData[CommonDefine.page];
        int total = (Int32)jsData[CommonDefine.total];

        if (page == 1)
        {
            userData.roomItemDataList.Clear();
        }

        bool bLightAchievement = false;

        // custom is optional. When it is null, bLightAchievement stays false and the red dot is
        // hidden.
        JsonData jdLightAchievement = jsData["custom"];
        if (jdLightAchievement != null)
        {
            bLightAchievement = (bool)jdLightAchievement[CommonDefine.lightAchievement];
        }

        JsonData jsRooms = jsData["content"];
        for (int i = 0; i < jsRooms.Count; ++i)
        {   
            RoomItemData data = new RoomItemData();
            ParseRoomItemData(jsRooms[i], data);
            userData.UpdateRoomItemDataInRoomList(data);
        }

        // Rooms whose bountyID matches a bounty item of the current game show that item's
        // maxreward as gold. Example: a room with bountyID 7 and an item with bountyid 7 and
        // maxreward 500 gets gold 500; rooms with no match keep their gold unchanged.
        BountyInfos bountyInfos = NetManager.Instance().userData.GetBountyInfoByGameID(NetManager.Instance().userData.gameid);
        if (bountyInfos != null)
        {
            for (int j = 0; j < userData.roomItemDataList.Count; ++j)
            {
                for (int i = 0; i < bountyInfos.bountyInfoItemList.Count; ++i)
                {
                    if (userData.roomItemDataList[j].bountyID == bountyInfos.bountyInfoItemList[i].bountyid)
                    {
                        userData.roomItemDataList[j].gold = bountyInfos.bountyInfoItemList[i].maxreward;
                        // The first matching item wins; later items with the same bountyid are not
                        // checked.
                        break;
                    }
                }
            }
        }
        

        GameObject obj = GameObject.Find("/Canvas/Hall");
        if (obj != null)
        {
            HallDlg room = obj.GetComponent<HallDlg>();
            room.RefreshRooms(total);
        }

        GameObject obj_2 = GameObject.Find("/Canvas/HallBottom");
        if (obj_2 != null)
        {
            HallBottomDlg bottom = obj_2.GetComponent<HallBottomDlg>();
            bottom.ShowAchivementRedDot(bLightAchievement);
        }
    }

    /// <summary>
    /// A null payload leaves the Watch sub-dialog unchanged; otherwise the whole decrypted array is
    /// mapped to RoomLookerData by JsonMapper.
    /// </summary>
    private void Recv_GetRoomLookerList(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if (jsData != null)
        {
            List<RoomLookerData> lookerdatalist = JsonMapper.ToObject<List<RoomLookerData>>(jsData.ToJson());

            GameObject obj = GameObject.Find("Canvas/Room/Watch");
            if (obj != null)
            {
                WatchSubDlg dlg = obj.GetComponent<WatchSubDlg>();
                dlg.ShowLookerData(lookerdatalist);
            }
        }
    }

    /// <summary>
    /// Answers whether the user is in a room for three callers, checked in this order: a pending
    /// report view in reportCacheData, a loudspeaker jump flagged by bCheckInRoomFromLouder, and
    /// the normal start-up check. In each case a null payload is taken as the user not being in a
    /// room.
    /// </summary>
    private void Recv_CheckUserInRoom(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);

        if (Instance().reportCacheData != null)
        {   
            var tmp_CurGameType = Instance().reportCacheData.gameid;

            string strInfoUrl = Instance().reportCacheData.infourl;

            // Cleared before branching, so the next check reply is not taken for another report
            // request.
            Instance().reportCacheData = null;

            // Not in a room: the replay opens only if CompareGameType accepts the game and an info
            // URL exists. The URL goes through DESEncrypt.Decrypt before loading.
            if (jsData == null)
            {
                if (CommonFunc.CompareGameType(tmp_CurGameType))
                {    
                    if(!string.IsNullOrEmpty(strInfoUrl))
                    {
                        var tmp_GameReplayURL = DESEncrypt.Decrypt(strInfoUrl);

                        CommonFunc.StartLoadReplay(tmp_GameReplayURL, tmp_CurGameType, true);
                    }
                    else
                    {
                        CommonFunc.ShowMessage("数据解析失败，请稍后再试");
                    }
                }
                else
                {
                   CommonFunc.ShowMessage("暂时无法查看该战报，请稍后再试");
                }
            }
            else
            {
                CommonFunc.ShowMessage("检测到你正在进行游戏，无法查看此战报");
            }

            // The report path always returns here, so it never changes bIsPlaying or curRoomData.
            return;
        }
        else  if(bCheckInRoomFromLouder)
        {
            // Cleared before checking, so only one reply is treated as a loudspeaker jump.
            bCheckInRoomFromLouder = false;
            if (jsData == null)
            {
                //位于大厅
                GameObject obj = GameObject.Find("Canvas");
                if (obj != null)
                {
                    Transform transposeLouderUI = obj.transform.Find("LoudspeakerInGame");
                    if (transposeLouderUI != null)
                    {
                        transposeLouderUI.GetComponent<LoudspeakerInGame>().Jump();
                    }
                }
            }
            else 
            {
                CommonFunc.ShowMessage("检测到你正在进行游戏，无法查看此战报");
            }
            return;
        }

        // Normal check: /Canvas/UIRoot must exist, because objRoot is used without a null test.
        GameObject objRoot = GameObject.Find("/Canvas/UIRoot");
        UIRootManager uiRoot = objRoot.GetComponent<UIRootManager>();
        if (jsData == null)
        {
            //位于大厅
            NetManager.Instance().userData.bIsPlaying = false;

            if (uiRoot != null)
            {
                Transform transposePKPanel = uiRoot.transMainPanel.Find("UpPanel/PK");

                if (transposePKPanel != null)
                {
                    PKGameDlg dlg = transposePKPanel.GetComponent<PKGameDlg>();

                    // A pending competition request from PKGameDlg is served first and its flag
                    // cleared; the match-button flag is checked next; NormalStart runs only when
                    // neither is set.
                    if(dlg!=null && dlg.bSendCheckFromCompetition == true)
                    {
                        dlg.bSendCheckFromCompetition = false;
                        dlg.ShowCompetitionDlg();
                        return;
                    }
                }
            }
            
            MainPanelDlg dlgMainPanel = uiRoot.transMainPanel.GetComponent<MainPanelDlg>();

            if(dlgMainPanel.btnMatchClick == true)
            {
                dlgMainPanel.btnMatchClick = false;
                dlgMainPanel.ShowMatchDlg();
                return;
            }

            if (uiRoot != null)
            {
                uiRoot.NormalStart();
            }
        }
        else
        {
            //位于房间
            NetManager.Instance().userData.bIsPlaying = true;
            // In a room: curRoomData is filled from the payload, and a non-null raceid sets
            // competitionMode, which RecvFailed_JoinRoom later reads to choose between the race
            // list and the room list.
            RoomData roomData = NetManager.Instance().userData.curRoomData;
            ParseRoomData(jsData, roomData);
            if (((IDictionary)jsData).Contains(CommonDefine.raceid))
            {
                object raceidValue = jsData[CommonDefine.raceid];
                if(raceidValue != null)
                {
                    NetManager.Instance().userData.competitionMode = true;
                }
            }

            if (uiRoot != null)
            {
                // AfterCheckStart gets the freshly parsed room, so the UI root can take the user
                // back into it.
                uiRoot.AfterCheckStart(roomData);
            }

        }
    }

    //返回自己的userData
    public UserData UpdateUserData(JsonData resultData, bool bCheckOnlyMe = false, bool bLogin = false)
    {
        // Parses a user payload into a UserData. The shared userData is updated when no one is
        // logged in (userid -1) or the ids match; any other user gets a new object, so viewing
        // someone else does not overwrite the account. With bCheckOnlyMe, a foreign user returns
        // an empty UserData and nothing changes. Optional keys are copied only when present and
        // non-null, so absent fields keep their earlier values.
        JsonData jsData = GetJsonData(resultData);

        // The payload must decrypt to an object with userid and nickname, which are read without
        // presence checks.
        int userid = (Int32)jsData[CommonDefine.userid];

        if (bCheckOnlyMe && userid != NetManager.Instance().userData.userid)
        {
            return new UserData();
        }

        UserData userData;
        if (NetManager.Instance().userData.userid == -1 || userid == NetManager.Instance().userData.userid)
        {
            userData = NetManager.Instance().userData;
        }
        else
        {
            userData = new UserData();
        }

        userData.userid = userid;
        userData.nickname = jsData[CommonDefine.nickname].ToString();
        
        // Only the login reply copies isplayer into bIsPlaying; other callers leave the playing
        // state unchanged.
        if (bLogin)
        {
            userData.bIsPlaying = (bool)jsData[CommonDefine.isplayer];
        }

        if (((IDictionary)jsData).Contains(CommonDefine.phonenum))
        {
            if (jsData[CommonDefine.phonenum] != null)
            {
                userData.phonenum = jsData[CommonDefine.phonenum].ToString();
            }
        }

        if (((IDictionary)jsData).Contains(CommonDefine.iconurl))
        {
            if (jsData[CommonDefine.iconurl] != null)
            {
                userData.iconurl = jsData[CommonDefine.iconurl].ToString();
            }
        }

        if (((IDictionary)jsData).Contains(CommonDefine.title))
        {
            if (jsData[CommonDefine.title] != null)
            {
                userData.title = jsData[CommonDefine.title].ToString();
            }
        }

        if (((IDictionary)jsData).Contains(CommonDefine.gold))
        {
            if (jsData[CommonDefine.gold] != null)
            {
                userData.gold = (Int32)jsData[CommonDefine.gold];
            }
        }

        // The stone key is stored in userData.diamond, and later cangetsysgift goes into
        // bNewbieForGift; the JSON and field names differ on purpose of mapping only.
        if (((IDictionary)jsData).Contains(CommonDefine.stone))
        {
            if (jsData[CommonDefine.stone] != null)
            {
                userData.diamond = (Int32)jsData[CommonDefine.stone];
            }
        }

        if (((IDictionary)jsData).Contains(CommonDefine.meili))
        {
            if (jsData[CommonDefine.meili] != null)
            {
                userData.meili = (Int32)jsData[CommonDefine.meili];
            }
        }

        if (((IDictionary)jsData).Contains(CommonDefine.integral))
        {
            if (jsData[CommonDefine.integral] != null)
            {
                userData.integral = (Int32)jsData[CommonDefine.integral];
            }
        }

        if (((IDictionary)jsData).Contains(CommonDefine.promotioncode))
        {
            if (jsData[CommonDefine.promotioncode] != null)
            {
                userData.promotioncode = (string)jsData[CommonDefine.promotioncode];
            }
        }

        if (((IDictionary)jsData).Contains(CommonDefine.invitationcode))
        {
            if (jsData[CommonDefine.invitationcode] != null)
            {
                userData.invitationcode = (string)jsData[CommonDefine.invitationcode];
            }
        }

        if (((IDictionary)jsData).Contains(CommonDefine.isgameopen))
        {
            if (jsData[CommonDefine.isgameopen] != null)
            {
                userData.bIsGameOpen = (bool)jsData[CommonDefine.isgameopen];
            }
        }

        // gamedatas replaces the whole per-game list. Each entry must carry every numeric field
        // and unlocked, and only gameiconurl may be null.
        if (((IDictionary)jsData).Contains(CommonDefine.gamedatas))
        {
            if (jsData[CommonDefine.gamedatas] != null)
            {
                userData.gamedataList.Clear();
                JsonData jdGameDatas = jsData[CommonDefine.gamedatas];
                for (int i = 0; i < jdGameDatas.Count; ++i)
                {
                    UserGameData ugd = new UserGameData();

                    ugd.gameid = (Int32)jdGameDatas[i][CommonDefine.gameid];
                    ugd.userid = (Int32)jdGameDatas[i][CommonDefine.userid];
                    ugd.gamename = (string)jdGameDatas[i][CommonDefine.gamename];

                    if (jdGameDatas[i][CommonDefine.gameiconurl] != null)
                    {
                        ugd.gameiconurl = (string)jdGameDatas[i][CommonDefine.gameiconurl];
                    }

                    ugd.score = (Int32)jdGameDatas[i][CommonDefine.score];
                    ugd.exp = (Int32)jdGameDatas[i][CommonDefine.exp];
                    ugd.level = (Int32)jdGameDatas[i][CommonDefine.level];
                    ugd.totalbout = (Int32)jdGameDatas[i][CommonDefine.totalbout];
                    ugd.winbout = (Int32)jdGameDatas[i][CommonDefine.winbout];
                    ugd.losebout = (Int32)jdGameDatas[i][CommonDefine.losebout];
                    ugd.escapebout = (Int32)jdGameDatas[i][CommonDefine.escapebout];
                    ugd.standings = (Int32)jdGameDatas[i][CommonDefine.standings];
                    ugd.unlocked = (bool)jdGameDatas[i][CommonDefine.unlocked];

                    userData.gamedataList.Add(ugd);
                }
            }
        }

        // goods is a list of icon URLs for worn items, and duplicates are skipped, so a reply of
        // ["a","a","b"] gives a list of ["a","b"].
        if (((IDictionary)jsData).Contains(CommonDefine.goods))
        {
            if (jsData[CommonDefine.goods] != null)
            {
                userData.wearedUrlList.Clear();
                JsonData jdGoodsUrls = jsData[CommonDefine.goods];

                for (int i = 0; i < jdGoodsUrls.Count; ++i)
                {
                    string iconURL = (string)jdGoodsUrls[i];

                    if (!userData.wearedUrlList.Contains(iconURL))
                    {
                        userData.wearedUrlList.Add(iconURL);
                    }

                }
            }
        }

        if (((IDictionary)jsData).Contains(CommonDefine.isvip))
        {
            if (jsData[CommonDefine.isvip] != null)
            {
                userData.isvip = (bool)jsData[CommonDefine.isvip];
            }
        }

        if (((IDictionary)jsData).Contains(CommonDefine.vipoverdate))
        {
            if (jsData[CommonDefine.vipoverdate] != null)
            {
                // vipoverdate is read as long, unlike the Int32 fields around it.
                userData.vipoverdate = (long)jsData[CommonDefine.vipoverdate];
            }
        }

        if (((IDictionary)jsData).Contains(CommonDefine.cangetsysgift))
        {
            if (jsData[CommonDefine.cangetsysgift] != null)
            {
                userData.bNewbieForGift = (bool)jsData[CommonDefine.cangetsysgift];
            }
        }

        return userData;
    }

    /// <summary>
    /// Parses the goods array of a payload and merges each item into the user's goods through
    /// UserData.UpdateGoodsData. A null goods value leaves the user data untouched.
    /// </summary>
    private void UpdateGoodsDataInUserData(JsonData data)
    {
        if (data[CommonDefine.goods] == null)
        {
            return;
        }

        var myUserData = NetManager.Instance().userData;
        JsonData jdMyGoods = data[CommonDefine.goods];
        for (int i = 0; i < jdMyGoods.Count; ++i)
        {
            JsonData item = jdMyGoods[i];
            GoodsData gData = new GoodsData();
            UpdateGoodsData(item, gData);
            myUserData.UpdateGoodsData(gData);
        }
    }

    /// <summary>
    /// Copies one goods JSON object into gd. The first twelve fields are required; keepdays, sex,
    /// goodsnum and isweared are optional and keep gd's current values when absent.
    /// Recv_GetGameCardInfoService also uses it to fill userData.roomCardData.
    /// </summary>
    private void UpdateGoodsData(JsonData jsonData, GoodsData gd)
    {
        gd.id = (Int32)jsonData[CommonDefine.id];
        gd.classid = (Int32)jsonData[CommonDefine.classid];
        gd.goodsname = (string)jsonData[CommonDefine.goodsname];
        gd.goodsdec = (string)jsonData[CommonDefine.goodsdec];
        gd.goodstype = (Int32)jsonData[CommonDefine.goodstype];
        gd.iconurl = (string)jsonData[CommonDefine.iconurl];
        gd.userurl = (string)jsonData[CommonDefine.userurl];
        gd.gameurl = (string)jsonData[CommonDefine.gameurl];
        gd.goldnum = (Int32)jsonData[CommonDefine.goldnum];
        // stonenum is stored in diamondNum.
        gd.diamondNum = (Int32)jsonData[CommonDefine.stonenum];
        gd.canbuy = (bool)jsonData[CommonDefine.canbuy];
        gd.issingle = (bool)jsonData[CommonDefine.issingle];

        if (((IDictionary)jsonData).Contains(CommonDefine.keepdays))
        {
            if (jsonData[CommonDefine.keepdays] != null)
            {
                gd.keepdays = (Int32)jsonData[CommonDefine.keepdays];
            }
        }

        if (((IDictionary)jsonData).Contains(CommonDefine.sex))
        {
            if (jsonData[CommonDefine.sex] != null)
            {
                gd.sex = (Int32)jsonData[CommonDefine.sex];
            }
        }

        if (((IDictionary)jsonData).Contains(CommonDefine.goodsnum))
        {
            if (jsonData[CommonDefine.goodsnum] != null)
            {
                gd.goodsnum = (Int32)jsonData[CommonDefine.goodsnum];
            }
        }

        if (((IDictionary)jsonData).Contains(CommonDefine.isweared))
        {
            if (jsonData[CommonDefine.isweared] != null)
            {
                // isweared arrives as a number, and any value above 0 counts as worn: 1 gives true
                // and 0 gives false.
                gd.isweared = ((Int32)jsonData[CommonDefine.isweared]) > 0;
            }
        }
    }

    /// <summary>
    /// Fills one row of the hall room list. Unlike ParseRoomData, it requires title, gamemode and
    /// teammode, and it leaves bountyID unchanged when the key is absent instead of resetting it to
    /// -1.
    /// </summary>
    public void ParseRoomItemData(JsonData jsData, RoomItemData item)
    {
        item.roomid = (Int32)jsData[CommonDefine.roomid];
        item.title = jsData[CommonDefine.title].ToString();
        item.nowNum = (Int32)jsData[CommonDefine.nownum];
        item.maxNum = (Int32)jsData[CommonDefine.maxnum];
        item.timeOut = (Int32)jsData[CommonDefine.timeout];
        item.status = (Int32)jsData[CommonDefine.status];
        item.gameMode = (Int32)jsData[CommonDefine.gamemode];
        item.teamMode = (Int32)jsData[CommonDefine.teammode];

        if (((IDictionary)jsData).Contains(CommonDefine.password))
        {
            if (jsData[CommonDefine.password] != null)
            {
                item.password = jsData[CommonDefine.password].ToString();
            }
        }

        if (((IDictionary)jsData).Contains(CommonDefine.bountyid))
        {
            if (jsData[CommonDefine.bountyid] != null)
            {
                item.bountyID = (Int32)jsData[CommonDefine.bountyid];
            }
        }
    }

    /// <summary>
    /// Fills the room the client is about to enter, including the host, port and chat settings used
    /// to connect. Only roomid, nownum, maxnum, timeout and status are required; the other keys
    /// update the object only when present and non-null, so a reused curRoomData keeps older values
    /// for absent keys.
    /// </summary>
    public void ParseRoomData(JsonData jsData, RoomData item)
    {
        item.roomid = (Int32)jsData[CommonDefine.roomid];
        item.nowNum = (Int32)jsData[CommonDefine.nownum];
        item.maxNum = (Int32)jsData[CommonDefine.maxnum];
        item.timeOut = (Int32)jsData[CommonDefine.timeout];
        item.status = (Int32)jsData[CommonDefine.status];

        if (((IDictionary)jsData).Contains(CommonDefine.title))
        {
            if (jsData[CommonDefine.title] != null)
            {
                item.title = jsData[CommonDefine.title].ToString();
            }
        }

        if (((IDictionary)jsData).Contains(CommonDefine.gameid))
        {
            if (jsData[CommonDefine.gameid] != null)
            {
                item.gameid = (Int32)jsData[CommonDefine.gameid];
            }
        }

        if (((IDictionary)jsData).Contains(CommonDefine.gamemode))
        {
            if (jsData[CommonDefine.gamemode] != null)
            {
                item.gameMode = (Int32)jsData[CommonDefine.gamemode];
            }
        }

        // bountyID is the one optional field that is always reset: an absent or null bountyid sets
        // -1, so curRoomData cannot carry the previous room's bounty.
        if (((IDictionary)jsData).Contains(CommonDefine.bountyid) && jsData[CommonDefine.bountyid] != null)
        {
            item.bountyID = (Int32)jsData[CommonDefine.bountyid];
        }
        else
        {
            item.bountyID = -1;
        }

        if (((IDictionary)jsData).Contains(CommonDefine.teammode))
        {
            if (jsData[CommonDefine.teammode] != null)
            {
                item.teamMode = (Int32)jsData[CommonDefine.teammode];
            }
        }

        if (((IDictionary)jsData).Contains(CommonDefine.chatid))
        {
            if (jsData[CommonDefine.chatid] != null)
            {
                item.chatid = jsData[CommonDefine.chatid].ToString();
            }
        }

        // host and port are the values passed to NetManager.XMPPConnect by the create, join and
        // ShowRooms paths.
        if (((IDictionary)jsData).Contains(CommonDefine.host))
        {
            if (jsData[CommonDefine.host] != null)
            {
                item.host = jsData[CommonDefine.host].ToString();
            }
        }

        if (((IDictionary)jsData).Contains(CommonDefine.port))
        {
            if (jsData[CommonDefine.port] != null)
            {
                item.port = (Int32)jsData[CommonDefine.port];
            }
        }

        if (((IDictionary)jsData).Contains(CommonDefine.domain))
        {
            if (jsData[CommonDefine.domain] != null)
            {
                item.domain = jsData[CommonDefine.domain].ToString();
            }
        }

        if (((IDictionary)jsData).Contains(CommonDefine.nickname))
        {
            if (jsData[CommonDefine.nickname] != null)
            {
                item.nickName = jsData[CommonDefine.nickname].ToString();
            }
        }

        if (((IDictionary)jsData).Contains(CommonDefine.chatservice))
        {
            if (jsData[CommonDefine.chatservice] != null)
            {
                item.chatService = jsData[CommonDefine.chatservice].ToString();
            }
        }

        if (((IDictionary)jsData).Contains(CommonDefine.password))
        {
            if (jsData[CommonDefine.password] != null)
            {
                item.password = jsData[CommonDefine.password].ToString();
            }
        }
    }

    /// <summary>
    /// Rebuilds the shop list. shopGoods is cleared before the payload is checked, so an empty
    /// reply leaves the shop empty and skips the redraw. Each item is parsed and then merged
    /// through UserData.UpdateGoodsData before the Shop dialog shows the skins.
    /// </summary>
    private void Recv_GetGoodsList(JsonData jsonData)
    {
        var myUserData = NetManager.Instance().userData;
        myUserData.shopGoods.Clear();

        JsonData jdGoods = GetJsonData(jsonData);

        if (jdGoods == null)
            return;

        for (int i = 0; i < jdGoods.Count; ++i)
        {
            JsonData item = jdGoods[i];
            GoodsData gData = new GoodsData();
            UpdateGoodsData(item, gData);
            myUserData.UpdateGoodsData(gData);
        }

        GameObject obj = GameObject.Find("Canvas/Shop");

        if (obj != null)
        {
            ShopDlg shopDlg = obj.GetComponent<ShopDlg>();
            shopDlg.ShowSkins();
        }
    }

    /// <summary>
    /// Rebuilds owned goods through UpdateMyGoodsData and also clears giftItemDataList; an empty
    /// reply leaves both lists empty.
    /// </summary>
    private void Recv_GetMyGoodsList(JsonData jsonData)
    {
        var myUserData = NetManager.Instance().userData;
        myUserData.myGoodsDataList.Clear();

        NetManager.Instance().userData.giftItemDataList.Clear();

        JsonData jdGoods = GetJsonData(jsonData);

        if (jdGoods == null)
            return;


        for (int i = 0; i < jdGoods.Count; ++i)
        {
            JsonData item = jdGoods[i];
            GoodsData mgData = new GoodsData();
            UpdateGoodsData(item, mgData);
            myUserData.UpdateMyGoodsData(mgData);
        }

        GameObject obj = GameObject.Find("Canvas/Shop");

        if (obj != null)
        {
            ShopDlg shopDlg = obj.GetComponent<ShopDlg>();
            shopDlg.ShowSkins();
        }
    }

    /// <summary>
    /// In the Hall scene, a purchase refreshes the card count and bounty when the Room dialog is
    /// open. In the Shop scene, it has the shop reload user data and hides the AskBuy confirmation.
    /// Other scenes only get the message.
    /// </summary>
    private void Recv_BuyGoods(JsonData jsData)
    {
        CommonFunc.ShowMessage("购买成功");

        string strScene = SceneManager.GetActiveScene().name;

        if (strScene == "Hall")
        {
            GameObject objRoom = GameObject.Find("/Canvas/Room");

            if (objRoom != null)
            {
                WebSendMessage.Instance().SendGetMyGameCardNumService();
                objRoom.GetComponent<RoomDlg>().RefreshBounty();
            }
        }
        else if (strScene == "Shop")
        {
            GameObject objShop = GameObject.Find("/Canvas/Shop");
            if (objShop != null)
            {
                objShop.GetComponent<ShopDlg>().SendRefreshUserDataRequest();
            }
            HideAskBuy();
        }
    }

    /// <summary>
    /// Needs a GameObject named Canvas, which is dereferenced directly. HandleFailedMsg also calls
    /// it, so a failed purchase closes the same confirmation.
    /// </summary>
    private void HideAskBuy()
    {
        Transform transCanvas = GameObject.Find("Canvas").transform;
        Transform transAskBuy = transCanvas.Find("AskBuy");
        if (transAskBuy != null)
        {
            transAskBuy.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Applies a wear or unwear result. When isused is true, every owned item is first marked
    /// unworn so that only goodsid stays worn; when false, only that item is cleared. An unknown
    /// goods id is ignored, and giftItemDataList is cleared either way.
    /// </summary>
    private void Recv_UpdateGoodsUse(JsonData jsonData)
    {
        NetManager.Instance().userData.giftItemDataList.Clear();

        JsonData jdGoods = GetJsonData(jsonData);

        if (jdGoods == null)
            return;

        int goodsid = (Int32)jdGoods[CommonDefine.goodsid];
        bool isused = (bool)jdGoods[CommonDefine.isused];

        GoodsData gData = NetManager.Instance().userData.GetMyGoodsDataByid(goodsid);
        if (gData != null)
        {
            if (isused)
            {
                NetManager.Instance().userData.ResetAllMyGoodsDataWearedStatus();
            }
            gData.isweared = isused;

            GameObject obj = GameObject.Find("Canvas/Shop");

            if (obj != null)
            {
                ShopDlg shopDlg = obj.GetComponent<ShopDlg>();
                shopDlg.ShowSkins();
                shopDlg.SendRefreshUserDataRequest();
            }
        }
    }

    /// <summary>
    /// Rebuilds the gift catalogue and opens the gift panel. In a game scene the panel's parent
    /// path depends on the game type, since each game places it under a different root; in the Hall
    /// scene the Room dialog shows gifts instead.
    /// </summary>
    private void Recv_GetGiftList(JsonData jsonData)
    {
        NetManager.Instance().userData.giftItemDataList.Clear();

        JsonData jdGifts = GetJsonData(jsonData);

        if (jdGifts == null)
            return;


        for (int i = 0; i < jdGifts.Count; ++i)
        {
            GiftItemData git = new GiftItemData();

            git.id = (Int32)jdGifts[i][CommonDefine.id];
            git.title = (string)jdGifts[i][CommonDefine.title];
            git.info = (string)jdGifts[i][CommonDefine.info];
            git.iconUrl = (string)jdGifts[i][CommonDefine.iconurl];
            git.meili = (Int32)jdGifts[i][CommonDefine.meili];
            // The stone key is stored in diamond.
            git.diamond = (Int32)jdGifts[i][CommonDefine.stone];
            git.gold = (Int32)jdGifts[i][CommonDefine.gold];

            NetManager.Instance().userData.UpdateGiftItemData(git);
        }

        if (CommonFunc.IsInGameScene())
        {
            string giftRootPath = string.Empty;

            switch ((GameType)NetManager.Instance().userData.gameid)
            {
                case GameType.Stones:
                    giftRootPath = "/Canvas/Root";
                    break;
                case GameType.Bricks:
                    giftRootPath = "/Root/UILayer/Canvas";
                    break;
                case GameType.CatanIsland:
                    giftRootPath = "/Root/Canvas";
                    break;
                case GameType.Santorini:
                    giftRootPath = "/Root/UILayer/Canvas";
                    break;
                case GameType.BearsPark:
                    giftRootPath = "/Root/UI/Canvas/UI";
                    break;
                case GameType.MrJack:
                    giftRootPath = "/UIMain/Camera/Canvas/PanelMain/PanelPopupTip";
                    break;
                case GameType.Avalon:
                case GameType.MillionsOfDollars:
                case GameType.Saboteur:
                    giftRootPath = "/Canvas/GameRoot";
                    break;
                case GameType.Gizmos:
                    giftRootPath = "/Root/Canvas/RootScale";
                    break;
                // Games not listed use /Canvas as the root of the ImageGift panel.
                default:
                    giftRootPath = "/Canvas";
                    break;
            }

            RefreshGiftDlg(giftRootPath);

        }
        else
        {
            string strActiveScene = SceneManager.GetActiveScene().name;

            if (strActiveScene == "Hall")
            {
                GameObject objRoom = GameObject.Find("Canvas/Room");
                if (objRoom != null)
                {
                    objRoom.GetComponent<RoomDlg>().ShowGift();
                }
            }
        }
    }

    /// <summary>
    /// Returns if the root is missing, but the root must then contain ImageGift, which is
    /// dereferenced without a check. The panel is activated before Refresh is called.
    /// </summary>
    private void RefreshGiftDlg(string rootPath)
    {
        GameObject objCanvas = GameObject.Find(rootPath);
        if (objCanvas == null)
        {
            return;
        }

        Transform transGift = objCanvas.transform.Find("ImageGift").transform;
        transGift.gameObject.SetActive(true);
        transGift.GetComponent<GiftDlg>().Refresh();
    }

    /// <summary>
    /// Rebuilds the charge options and notifies every ChargeInfoDlg it can find: under the shop,
    /// under PopWindow and directly under Canvas. More than one of them may refresh.
    /// </summary>
    private void Recv_GetChargeInfoList(JsonData jsonData)
    {
        NetManager.Instance().userData.chargeInfoDataList.Clear();

        JsonData jdChargeInfos = GetJsonData(jsonData);

        if (jdChargeInfos == null)
            return;

        for (int i = 0; i < jdChargeInfos.Count; ++i)
        {
            ChargeInfoData cid = new ChargeInfoData();

            cid.id = (Int32)jdChargeInfos[i][CommonDefine.id];
            cid.title = (string)jdChargeInfos[i][CommonDefine.title];
            cid.iconUrl = (string)jdChargeInfos[i][CommonDefine.iconurl];
            cid.costMoney = (Int32)jdChargeInfos[i][CommonDefine.costmoney];
            // stonenum is stored in diamondNum, as in UpdateGoodsData.
            cid.diamondNum = (Int32)jdChargeInfos[i][CommonDefine.stonenum];

            NetManager.Instance().userData.UpdateChargeInfoData(cid);
        }

        //在商店界面
        GameObject objShop = GameObject.Find("Canvas/Shop/ImageCharge");
        if (objShop != null)
        {
            objShop.GetComponent<ChargeInfoDlg>().ShowChargeInfo();
        }

        if (UIRootManager.Instance != null)
        {
            Transform transpolUIRoot = UIRootManager.Instance.transPopWindow;

            Transform trans = transpolUIRoot.Find("ImageCharge");
            if (trans != null)
            {
                trans.GetComponent<ChargeInfoDlg>().ShowChargeInfo();
            }
        }

        //在登录界面
        GameObject objLogin = GameObject.Find("Canvas/ImageCharge");
        if (objLogin != null)
        {
            objLogin.GetComponent<ChargeInfoDlg>().ShowChargeInfo();
        }
    }

    /// <summary>
    /// Rebuilds the VIP options and refreshes the Support dialog's list only while that dialog is
    /// active in the hierarchy; otherwise the data is only stored.
    /// </summary>
    void Recv_GetVipInfoService(JsonData jsonData)
    {
        NetManager.Instance().userData.vipInfoDataList.Clear();

        JsonData jdVIPInfos = GetJsonData(jsonData);

        if (jdVIPInfos == null)
            return;

        for (int i = 0; i < jdVIPInfos.Count; ++i)
        {
            VIPInfoData cid = new VIPInfoData();

            cid.id = (Int32)jdVIPInfos[i][CommonDefine.id];
            cid.title = (string)jdVIPInfos[i][CommonDefine.title];
            cid.iconUrl = (string)jdVIPInfos[i][CommonDefine.iconurl];
            cid.costMoney = (Int32)jdVIPInfos[i][CommonDefine.costmoney];
            cid.vipDays = (Int32)jdVIPInfos[i][CommonDefine.vipdays];

            NetManager.Instance().userData.UpdateVipInfoData(cid);
        }

        GameObject objCanvas = GameObject.Find("Canvas");

        if (objCanvas)
        {
            Transform objSupportDlg = objCanvas.transform.Find("UIRoot/ReUseUI/Support");

            if (objSupportDlg && objSupportDlg.gameObject.activeInHierarchy)
            {
                objSupportDlg.GetComponent<SupportDlg>().UpdateVIPList(NetManager.Instance().userData.vipInfoDataList);
            }
        }
    }

    /// <summary>
    /// The decrypted order text goes unparsed to the Support dialog, but only in the Login scene;
    /// in any other scene the order is reported as not retrieved.
    /// </summary>
    private void Recv_CreateVipPayOrderService(JsonData jsonData)
    {
        string strOrderJson = GetStringFromJsonData(jsonData);
        if (string.IsNullOrEmpty(strOrderJson))
        {
            return;
        }

        if (SceneManager.GetActiveScene().name == "Login")
        {
            GameObject objCanvas = GameObject.Find("Canvas");
            if (objCanvas)
            {
                Transform objSupportDlg = objCanvas.transform.Find("UIRoot/ReUseUI/Support");

                if (objSupportDlg)
                {
                    objSupportDlg.GetComponent<SupportDlg>().CreateVIPPayOrderServiceSuccess(strOrderJson);
                }
            }
        }else
        {
            CommonFunc.ShowMessage("获取订单信息失败", 2.0f);
        }
    }


    /// <summary>
    /// Copies server settings into NetManager.systemConfigData, saves isOpenGame, stores optional
    /// update info, queues the system notification on the loudspeaker and tells the splash screen
    /// that the config arrived.
    /// </summary>
    private void Recv_GetSystemConfig(JsonData jsonData)
    {
        JsonData jdSysConfig = GetJsonData(jsonData);

        if (jdSysConfig == null)
            return;

        var tmp_SysConfigData = NetManager.Instance().systemConfigData;
        tmp_SysConfigData.trumpetServer = (string)jdSysConfig[CommonDefine.louder_server];
        // Most numeric settings arrive as JSON strings and go through Int32.Parse, which throws
        // FormatException on non-numeric text. For example "30" becomes 30, while an empty string
        // throws before the splash is notified.
        tmp_SysConfigData.trumpetPort = Int32.Parse((string)jdSysConfig[CommonDefine.louder_port]);
        tmp_SysConfigData.changeNickNameCost = Int32.Parse((string)jdSysConfig[CommonDefine.modify_nickname_cost]);
        tmp_SysConfigData.changeIconCost = Int32.Parse((string)jdSysConfig[CommonDefine.modify_icon_cost]);
        tmp_SysConfigData.createRoomNoPwdCost = Int32.Parse((string)jdSysConfig[CommonDefine.create_room_nopwd_cost]);
        tmp_SysConfigData.createRoomPwdCost = Int32.Parse((string)jdSysConfig[CommonDefine.create_room_pwd_cost]);
        tmp_SysConfigData.sendTrumpetCost = Int32.Parse((string)jdSysConfig[CommonDefine.speak_louder_cost]);
        tmp_SysConfigData.kickUserCost = Int32.Parse((string)jdSysConfig[CommonDefine.kick_user_cost]);
        tmp_SysConfigData.stoneExGoldRate = Int32.Parse((string)jdSysConfig[CommonDefine.stone_ex_gold_rate]);
        // is_game_open is read as a real JSON boolean, unlike the numeric settings around it.
        tmp_SysConfigData.isOpenGame = (bool)jdSysConfig[CommonDefine.is_game_open];
        tmp_SysConfigData.notification = (string)jdSysConfig[CommonDefine.louder_default_message];
        tmp_SysConfigData.officialWebsite = (string)jdSysConfig[CommonDefine.official_website];
        tmp_SysConfigData.shareRewardGold = Int32.Parse((string)jdSysConfig[CommonDefine.share_reward_gold]);
        tmp_SysConfigData.welcome_pic_url = (string)jdSysConfig[CommonDefine.welcome_pic_url];
        // welcome_pic_delay stays a string, unlike the other delay and count values.
        tmp_SysConfigData.welcome_pic_delay = (string)jdSysConfig[CommonDefine.welcome_pic_delay];

        tmp_SysConfigData.ad_stone_limit = Int32.Parse((string)jdSysConfig[CommonDefine.ad_stone_limit]);
        tmp_SysConfigData.ad_standings_limit = Int32.Parse((string)jdSysConfig[CommonDefine.ad_standings_limit]);
        tmp_SysConfigData.ad_stone_count = Int32.Parse((string)jdSysConfig[CommonDefine.ad_stone_count]);
        tmp_SysConfigData.ad_gold_count = Int32.Parse((string)jdSysConfig[CommonDefine.ad_gold_count]);
        tmp_SysConfigData.ad_gold_limit = Int32.Parse((string)jdSysConfig[CommonDefine.ad_gold_limit]);
        tmp_SysConfigData.ad_gold_delay = Int32.Parse((string)jdSysConfig[CommonDefine.ad_gold_delay]);
        tmp_SysConfigData.gift_daily_gold_count = Int32.Parse((string)jdSysConfig[CommonDefine.gift_daily_gold_count]);
        tmp_SysConfigData.gift_daily_gold_limit = Int32.Parse((string)jdSysConfig[CommonDefine.gift_daily_gold_limit]);
        tmp_SysConfigData.gift_sys_gold_count = Int32.Parse((string)jdSysConfig[CommonDefine.gift_sys_gold_count]);
        tmp_SysConfigData.gift_sys_gamecard_count = Int32.Parse((string)jdSysConfig[CommonDefine.gift_sys_gamecard_count]);

        tmp_SysConfigData.record_share_key = (string)jdSysConfig[CommonDefine.record_share_key];


        // Only true is written. A false config does not clear a previously stored isOpenGame of 1.
        if (NetManager.Instance().systemConfigData.isOpenGame)
        {
            PlayerPrefs.SetInt("isOpenGame", 1);
        }

        if (((IDictionary)jdSysConfig).Contains(CommonDefine.update_info))
        {
            if (jdSysConfig[CommonDefine.update_info] != null)
            {
                NetManager.Instance().systemConfigData.updateInfo = JsonMapper.ToObject<UpdateInfo>(jdSysConfig[CommonDefine.update_info].ToJson());
            }
        }
        GameObject objCanvas = GameObject.Find("Canvas");

        if (objCanvas != null && !string.IsNullOrEmpty(NetManager.Instance().systemConfigData.notification))
        {
            string strNotification = NetManager.Instance().systemConfigData.notification;
            // The notification is wrapped in a red rich-text color tag with a prefix before it is
            // queued and kept as sysLouder.
            strNotification = "<color=#ff0000ff>[系统]" + strNotification + "</color>";
            NetManager.Instance().netLoudspeaker.louderRecords.Add(strNotification);
            // An empty room-info entry is added alongside each record, so louderRecords and
            // roomInfoList grow in step.
            NetManager.Instance().netLoudspeaker.roomInfoList.Add(string.Empty);
            NetManager.Instance().netLoudspeaker.sysLouder = strNotification;

            
            // Plays at once only when both EnLouderReady and FiLouderReady are set; otherwise the
            // message stays queued in louderRecords.
            if (NetManager.Instance().netLoudspeaker.EnLouderReady && NetManager.Instance().netLoudspeaker.FiLouderReady)
            {
                NetManager.Instance().netLoudspeaker.PlayLouder();
            }
        }

        if (objCanvas != null)
        {
            Transform transSplashCtrl = objCanvas.transform.Find("Image");

            if (transSplashCtrl != null)
            {
                transSplashCtrl.GetComponent<SplashCtrl>().GetCurrentSystemConfigSuccess();
            }
        }

        
    }

    /// <summary>
    /// Stores loading tips and bounty tiers for userData.gameid. Existing entries for that game are
    /// cleared and refilled, new ones are created otherwise, and an empty array leaves the stored
    /// data untouched. The lookup uses userData.gameid but the stored id comes from the first array
    /// element, so the two must agree for later lookups to find the entry.
    /// </summary>
    private void Recv_GetGameConfigService(JsonData jsonData)
    {
        JsonData jdGameConfig = GetJsonData(jsonData);

        if (jdGameConfig == null)
            return;

        //提示项
        var jdGameTips = jdGameConfig["gameTips"];
        if (jdGameTips.Count > 0)
        {
            LoadingTips loadingTips = NetManager.Instance().userData.GetGameTipsByGameID(NetManager.Instance().userData.gameid);
            if (loadingTips == null)
            {
                loadingTips = new LoadingTips();
                NetManager.Instance().userData.gameTipsList.Add(loadingTips);
            }
            else
            {
                loadingTips.loadingTipsList.Clear();
            }

            loadingTips.tipsGameID = (Int32)jdGameTips[0][CommonDefine.gameid];

            for (int i = 0; i < jdGameTips.Count; ++i)
            {
                loadingTips.loadingTipsList.Add((string)jdGameTips[i][CommonDefine.tips]);
            }
        }

        //奖励项
        var jdGameRewards = jdGameConfig["gameBountys"];
        if (jdGameRewards.Count > 0)
        {
            BountyInfos bountyInfos = NetManager.Instance().userData.GetBountyInfoByGameID(NetManager.Instance().userData.gameid);
            if (bountyInfos == null)
            {
                bountyInfos = new BountyInfos();
                NetManager.Instance().userData.bountyInfoList.Add(bountyInfos);
            }
            else
            {
                bountyInfos.bountyInfoItemList.Clear();
            }

            bountyInfos.gameid = (Int32)jdGameRewards[0][CommonDefine.gameid];

            for(int i = 0;i < jdGameRewards.Count; ++i)
            {
                BountyInfoItem item = new BountyInfoItem();
                item.basereward = (Int32)jdGameRewards[i][CommonDefine.basereward];
                item.bountyid = (Int32)jdGameRewards[i][CommonDefine.bountyid];
                item.gameid = (Int32)jdGameRewards[i][CommonDefine.gameid];
                item.isdefault = (Int32)jdGameRewards[i][CommonDefine.isdefault];
                item.level = (Int32)jdGameRewards[i][CommonDefine.level];
                item.maxreward = (Int32)jdGameRewards[i][CommonDefine.maxreward];
                item.rate = (Int32)jdGameRewards[i][CommonDefine.rate];
                item.rewardtype = (Int32)jdGameRewards[i][CommonDefine.rewardtype];

                bountyInfos.bountyInfoItemList.Add(item);
            }
            
        }
    }

    /// <summary>
    /// sorttype picks which rank list is replaced, and an unknown RankType returns before anything
    /// is cleared. Each row is merged into the chosen list through UpdateRankItemData, and the Rank
    /// dialog then shows that type.
    /// </summary>
    private void Recv_GetGameSortedList(JsonData jsonData)
    {
        JsonData jdSortedList = GetJsonData(jsonData);

        if (jdSortedList == null)
            return;

        int sorttype = (Int32)jdSortedList[CommonDefine.sorttype];

        JsonData jdList = jdSortedList[CommonDefine.sortedlist];

        UserData userData = NetManager.Instance().userData;

        List<RankItemData> target = null;

        switch ((RankType)sorttype)
        {
            case RankType.Meili:
                target = userData.meiliRankItemDataList;
                break;
            case RankType.Score:
                target = userData.scoreRankItemDataList;
                break;
            case RankType.Power:
                target = userData.battleInfoRankItemDataList;
                break;
            default:
                return;
        }

        target.Clear();

        for (int i = 0; i < jdList.Count; ++i)
        {
            RankItemData item = new RankItemData();
            item.userid = (Int32)jdList[i][CommonDefine.userid];
            item.nickname = (string)jdList[i][CommonDefine.nickname];
            item.iconUrl = (string)jdList[i][CommonDefine.iconurl];
            item.value = (Int32)jdList[i][CommonDefine.value];

            userData.UpdateRankItemData(item, target);
        }

        GameObject obj = GameObject.Find("Canvas/Rank");

        if (obj != null)
        {
            RankDlg rank = obj.GetComponent<RankDlg>();
            rank.ShowRanks((RankType)sorttype);
        }
    }

    /// <summary>
    /// Appends each record to recordItemDataList; this handler does not clear the list, so entries
    /// from earlier replies remain. recordid and report are taken from whichever player entries
    /// carry them, with the last non-null value winning, and SortList orders the players before the
    /// record is stored.
    /// </summary>
    private void Recv_GetUserGameRecord(JsonData jsonData)
    {
        var jdRecords = GetJsonData(jsonData);

        if (jdRecords == null)
            return;

        for (int i = 0; i < jdRecords.Count; ++i)
        {
            RecordItemData rid = new RecordItemData();
            rid.dateTime = (long)jdRecords[i][CommonDefine.datetime];
            rid.isOwn = (bool)jdRecords[i][CommonDefine.isfavourite];

            if (((IDictionary)jdRecords[i]).Contains(CommonDefine.recommondhotsort))
            {
                if (jdRecords[i][CommonDefine.recommondhotsort] != null)
                {
                    rid.hotSort = (Int32)jdRecords[i][CommonDefine.recommondhotsort];
                }
            }

            if (((IDictionary)jdRecords[i]).Contains(CommonDefine.recommondnewsort))
            {
                if (jdRecords[i][CommonDefine.recommondnewsort] != null)
                {
                    rid.newSort = (Int32)jdRecords[i][CommonDefine.recommondnewsort];
                }
            }

            JsonData jdPlayers = jdRecords[i]["players"];
            for (int j = 0; j < jdPlayers.Count; ++j)
            {
                RecordPlayerData rpd = new RecordPlayerData();
                rpd.userid = (Int32)jdPlayers[j][CommonDefine.userid];
                rpd.nickname = (string)jdPlayers[j][CommonDefine.nickname];
                rpd.sortnum = (Int32)jdPlayers[j][CommonDefine.sortnum];
                rpd.gold = (Int32)jdPlayers[j][CommonDefine.gold];
                rpd.exp = (Int32)jdPlayers[j][CommonDefine.exp];
                rpd.score = (Int32)jdPlayers[j][CommonDefine.score];
                rpd.standings = (Int32)jdPlayers[j][CommonDefine.standings];
                rpd.isescape = (bool)jdPlayers[j][CommonDefine.isescape];
                rpd.iswin = (bool)jdPlayers[j][CommonDefine.iswin];

                if (jdPlayers[j][CommonDefine.recordid] != null)
                {
                    rid.recordID = (Int32)jdPlayers[j][CommonDefine.recordid];
                }
                if (jdPlayers[j][CommonDefine.reprot] != null)
                {
                    rid.recordUrl = (string)jdPlayers[j][CommonDefine.reprot];
                }

                rid.recordPlayerList.Add(rpd);
            }

            rid.SortList();

            NetManager.Instance().userData.recordItemDataList.Add(rid);
        }


        GameObject objCanvas = GameObject.Find("Canvas/RecordInfo");

        if (objCanvas != null)
        {
            RecordInfoDlg rid = objCanvas.GetComponent<RecordInfoDlg>();
            rid.Refresh();
        }
    }

    /// <summary>
    /// Marks the bought record as owned and passes its index to the dialog; if the id is not in the
    /// list, -1 is passed.
    /// </summary>
    private void Recv_BuyGameReport(JsonData jsonData)
    {
        var jdReport = GetJsonData(jsonData);

        if (jdReport == null)
            return;

        int recordIndex = -1;
        int recordid = (Int32)jdReport[CommonDefine.recordid];

        List<RecordItemData> recordItemDataList = NetManager.Instance().userData.recordItemDataList;
        for (int i = 0; i < recordItemDataList.Count; ++i)
        {
            if (recordid == recordItemDataList[i].recordID)
            {
                recordItemDataList[i].isOwn = true;
                recordIndex = i;
                break;
            }
        }

        GameObject objCanvas = GameObject.Find("/Canvas/RecordInfo");

        if (objCanvas != null)
        {
            objCanvas.GetComponent<RecordInfoDlg>().RefreshItemStatus(recordIndex);
        }
    }

    /// <summary>
    /// Needs at least two entries: index 0 is the cost to buy a record and index 1 the cost to put
    /// one on the list. A one-element reply is ignored. Example: [{cost:5},{cost:20}] sets
    /// buyRecordDiamondCost 5 and onListRecordDiamondCost 20.
    /// </summary>
    private void Recv_GetGameCostItems(JsonData jsonData)
    {
        var jsdCostItems = GetJsonData(jsonData);

        if (jsdCostItems == null)
            return;


        if (jsdCostItems.Count <= 1)
            return;

        int buyRecordCost = (Int32)jsdCostItems[0]["cost"];
        int onListRecordCost= (Int32)jsdCostItems[1]["cost"];

        NetManager.Instance().userData.buyRecordDiamondCost = buyRecordCost;
        NetManager.Instance().userData.onListRecordDiamondCost = onListRecordCost;
    }

    /// <summary>
    /// Shows the success message before the payload is checked. A non-empty delay string starts a
    /// cooldown, stored as the current realtimeSinceStartup and the delay value. Example: delay
    /// "60" stores 60 with the current time as its start, and the Room dialog is told 60.
    /// </summary>
    private void Recv_InviteRecent(JsonData jsonData)
    {
        CommonFunc.ShowMessage("邀请成功");

        JsonData jsInviteRecent = GetJsonData(jsonData);

        if (jsInviteRecent == null)
        {
            return;
        }

        string strDelay = (string)jsInviteRecent["delay"];
        
        if (string.IsNullOrEmpty(strDelay))
        {
            return;
        }

        // int.Parse throws on non-numeric text, so delay must hold digits once it is non-empty.
        int nDelay = int.Parse(strDelay);
        NetManager.Instance().userData.callRoomMemberRealTime = Time.realtimeSinceStartup;
        NetManager.Instance().userData.callRoomMemberCoolDownTime = nDelay;

        GameObject objRoom = GameObject.Find("Canvas/Room");

        if (objRoom != null)
        {
            objRoom.GetComponent<RoomDlg>().CalledRoomMember(nDelay);
        }
    }

    /// <summary>
    /// Both ids must be present and non-null; otherwise the red dots on the PK panel are left
    /// unchanged.
    /// </summary>
    private void Recv_GetRedPointService(JsonData jsonData)
    {
        var jdData = GetJsonData(jsonData);

        if (jdData == null)
            return;

        if (((IDictionary)jdData).Contains(CommonDefine.recommendrecordid) && jdData[CommonDefine.recommendrecordid] != null &&
            ((IDictionary)jdData).Contains(CommonDefine.friendmessageid) && jdData[CommonDefine.friendmessageid] != null)
        {
            int recommendrecordid = (Int32)jdData[CommonDefine.recommendrecordid];
            int friendmessageid = (Int32)jdData[CommonDefine.friendmessageid];

            GameObject objPKgame = GameObject.Find("/Canvas/UIRoot/MainPanel/UpPanel/PK");
            if (objPKgame != null)
            {
                objPKgame.GetComponent<PKGameDlg>().ShowRedDot(recommendrecordid, friendmessageid);
            }

        }
    }

    /// <summary>
    /// Routes a user-info reply by context, and the first match wins. After a game end it updates
    /// the account and loads the Hall scene; if an OtherPlayer dialog is open it shows that user;
    /// otherwise it updates the account only when the ids match and refreshes the first visible of
    /// Personal, the main personal panel, the PK panel or the shop.
    /// </summary>
    private void Recv_QueryUserInfo(JsonData jsonData)
    {
        if (NetManager.Instance().userData.bIsGameEnd)
        {
            // Cleared before the scene load, so later replies take the normal path.
            NetManager.Instance().userData.bIsGameEnd = false;

            UpdateUserData(jsonData, true);
            GVoiceController.Instance().ResetCallback();
            SceneManager.LoadScene("Hall");
            return;
        }

        if (LookOtherPlayerInfo(jsonData))
        {
            return;
        }
        
        // bCheckOnlyMe true means a reply about another user changes nothing here.
        UpdateUserData(jsonData, true);

        GameObject objCanvas = GameObject.Find("/Canvas");

        if (objCanvas == null) return;

        Transform transCanvas = objCanvas.transform;

        Transform transPersonal = transCanvas.Find("Personal");

        if (transPersonal != null && transPersonal.gameObject.activeSelf)
        {
            PersonalDlg personalDlg = transPersonal.GetComponent<PersonalDlg>();
            personalDlg.Refresh();
            return;
        }

        Transform transMainPersonal = transCanvas.Find("UIRoot/MainPanel/UpPanel/Personal");

        if (transMainPersonal != null && transMainPersonal.gameObject.activeSelf)
        {
            MainUI_PersonalDlg mainPersonalDlg = transMainPersonal.GetComponent<MainUI_PersonalDlg>();
            mainPersonalDlg.Refresh(NetManager.Instance().userData);
            return;
        }

        Transform transPKGame = transCanvas.Find("UIRoot/MainPanel/UpPanel/PK");

        if (transPKGame != null && transPKGame.gameObject.activeSelf)
        {
            PKGameDlg pkGameDlg = transPKGame.GetComponent<PKGameDlg>();
            pkGameDlg.RefreshPlayerInfo();
            return;
        }

        //商店中返回
        Transform transShop = transCanvas.Find("Shop");

        if (transShop != null && transShop.gameObject.activeSelf)
        {
            transShop.GetComponent<ShopDlg>().RefreshDiamond();
            return;
        }
    }

    /// <summary>
    /// The decrypted payload, which may be null, is passed to SetupDlg without a check.
    /// </summary>
    private void Recv_QueryInvitationCodeService(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);

        GameObject objCanvas = GameObject.Find("Canvas");
        if (objCanvas)
        {
            Transform transSetupDlg = objCanvas.transform.Find("UIRoot/ReUseUI/SetupDlg");
            if (transSetupDlg)
            {
                transSetupDlg.GetComponent<SetupDlg>().QueryInvitationCodeCallback(jsData);
            }
        }
    }

    /// <summary>
    /// Returns true when an OtherPlayer dialog exists under the root from
    /// CommonFunc.GetOtherPlayerRootPath(false) and has been filled. UpdateUserData runs without
    /// bCheckOnlyMe, so a reply about the logged-in user also updates the shared userData.
    /// </summary>
    private bool LookOtherPlayerInfo(JsonData jsonData)
    {
        string strParentRootPath = CommonFunc.GetOtherPlayerRootPath(false);
        string strDlgName = string.Format("{0}/OtherPlayer", strParentRootPath);
        GameObject objDlg = GameObject.Find(strDlgName);
        if (objDlg != null)
        {
            UserData otherUserData = UpdateUserData(jsonData);
            objDlg.GetComponent<OtherPlayerDlg>().ShowDlg(otherUserData);
            return true;
        }

        return false;
    }

    /// <summary>
    /// BindMobileDlg gets the raw reply in every case; the success message appears only when the
    /// payload decrypts to a non-null value.
    /// </summary>
    private void Recv_BindPhonenumService(JsonData jsonData)
    {
        Transform trans = UIRootManager.Instance.transPopWindow.Find("BindMobileDlg");
        if (trans != null)
        {
            trans.GetComponent<BindMobileDlg>().RespondRequest(jsonData);
        }

        JsonData jsData = GetJsonData(jsonData);
        if (jsData == null)
        {
            return;
        }

        CommonFunc.ShowMessage("绑定成功！");
    }

    /// <summary>
    /// Destroys the BindInvitor window instead of hiding it; the success message shows whether or
    /// not the window was found.
    /// </summary>
    private void Recv_BindInvitationCodeService(JsonData jsonData)
    {
        Transform trans = UIRootManager.Instance.transPopWindow.Find("BindInvitor");

        if (trans != null)
        {
            GameObject.Destroy(trans.gameObject);
        }

        CommonFunc.ShowMessage("绑定成功");
    }

    /// <summary>
    /// One reply serves two dialogs: ChangePasswordDlg and BindPhoneSetPwdDlg are each notified if
    /// open.
    /// </summary>
    private void Recv_ModifyPwdService(JsonData jsonData)
    {
        Transform trans = UIRootManager.Instance.transPopWindow.Find("ChangePasswordDlg");
        if (trans != null)
        {
            trans.GetComponent<ChangePasswordDlg>().ChangePasswordsuccess();
        }

        Transform trans2 = UIRootManager.Instance.transPopWindow.Find("BindPhoneSetPwdDlg");
        if (trans2 != null)
        {
            trans2.GetComponent<BindPhoneSetPwdDlg>().BindPasswordsuccess();
        }
    }

    /// <summary>
    /// The hall Personal dialog comes first; otherwise the NicknameChange pop-up under
    /// UIRootManager is used.
    /// </summary>
    private void Recv_ModifyNickName(JsonData jsonData)
    {
        GameObject obj = GameObject.Find("Canvas/Personal");
        if (obj != null)
        {
            PersonalDlg pd = obj.GetComponent<PersonalDlg>();
            pd.ModifyNickName();
        }
        else if(UIRootManager.Instance)
        {
            Transform trans = UIRootManager.Instance.transPopWindow.Find("NicknameChange");
            if (trans)
            {
                trans.GetComponent<NicknameChangeDlg>().ModifyNickName();
            }
        }
    }

    private void Recv_FindPwd(JsonData jsonData)
    {
        Transform trans = UIRootManager.Instance.transPopWindow.Find("FindPwd");
        if (trans != null)
        {
            trans.GetComponent<FindPwdDlg>().OnClick_Close();
        }

        CommonFunc.ShowMessage("密码找回成功，请登录~！");
    }

    /// <summary>
    /// An empty decrypted order stops silently. An empty parent path from GetChargeDlgParentPath is
    /// reported as a failed order; otherwise the ImageCharge child must exist under that parent,
    /// and it receives the order text unparsed.
    /// </summary>
    private void Recv_CreatePayOrderServiceSuccess(JsonData jsonData)
    {
        string strOrderJson = GetStringFromJsonData(jsonData);
        if (string.IsNullOrEmpty(strOrderJson))
        {
            return;
        }

        //Hall中商店界面
        //Login中
        //GameScene中
        string strParentPath = CommonFunc.GetChargeDlgParentPath();

        if (string.IsNullOrEmpty(strParentPath))
        {
            CommonFunc.ShowMessage("获取订单信息失败", 2.0f);
        }
        else
        {
            GameObject objCanvas = GameObject.Find(strParentPath);

            if (objCanvas == null) return;

            Transform transform = objCanvas.transform;

            Transform trans = transform.Find("ImageCharge").transform;
            trans.GetComponent<ChargeInfoDlg>().CreatePayOrderServiceSuccess(strOrderJson);
        }
    }

    /// <summary>
    /// Rebuilds the title list from an array and appends one entry with id -1 and an empty title
    /// after the server's titles, so a reply with three titles gives four entries.
    /// </summary>
    private void Recv_GetAllUserHonor(JsonData resultData)
    {
        var jsData = GetJsonData(resultData);

        if (jsData == null || !jsData.IsArray)
        {
            return;
        }

        var titleItems = NetManager.Instance().userData.titleItemDataList;
        titleItems.Clear();
        for (int i = 0; i < jsData.Count; ++i)
        {
            TitleItemData item = new TitleItemData();
            item.id = (int)jsData[i]["honorid"];
            item.title = (string)jsData[i]["title"];
            titleItems.Add(item);
        }

        TitleItemData noneData = new TitleItemData();
        noneData.id = -1;
        noneData.title = string.Empty;
        titleItems.Add(noneData);

        string strScene = SceneManager.GetActiveScene().name;

        if (strScene == "Hall")
        {
            GameObject target = GameObject.Find("/Canvas/TitleOption");
            if (target != null)
            {
                TitleDlg titleDlg = target.GetComponent<TitleDlg>();
                if (titleDlg != null)
                    titleDlg.Refresh();
            }
        }
        else if (strScene == "Login")
        {
            GameObject target = GameObject.Find("/Canvas/UIRoot/PopWindow/SetTitleDlg");
            if (target != null)
            {
                SetTitleDlg titleDlg = target.GetComponent<SetTitleDlg>();
                if (titleDlg != null)
                    titleDlg.Refresh();
            }
        }
    }

    /// <summary>
    /// The reply payload is not read. In the Hall scene the new title is taken from the TitleDlg's
    /// local selection; in the Login scene only the personal and PK panels refresh their titles.
    /// </summary>
    private void Recv_ActiveUserHonor(JsonData resultData)
    {
        CommonFunc.ShowMessage("称号设置成功");

        string strScene = SceneManager.GetActiveScene().name;

        if (strScene == "Hall")
        {
            GameObject obj = GameObject.Find("Canvas");
            Transform transTitleOption = obj.transform.Find("TitleOption");

            if (transTitleOption != null)
            {
                TitleDlg titleDlg = transTitleOption.GetComponent<TitleDlg>();

                if (titleDlg != null)
                {
                    NetManager.Instance().userData.title = titleDlg.GetLocalActiveTitle();
                }
            }

            Transform transPersonal = obj.transform.Find("Personal");
            if (transPersonal != null)
            {
                PersonalDlg personalDlg = transPersonal.GetComponent<PersonalDlg>();

                if (personalDlg != null)
                {
                    personalDlg.RefreshTitle();
                }
            }
        }
        else if (strScene == "Login")
        {
            GameObject obj = GameObject.Find("/Canvas/UIRoot/MainPanel/UpPanel");

            if (obj != null)
            {
                Transform transMainPersonal = obj.transform.Find("Personal");

                if (transMainPersonal != null)
                {
                    MainUI_PersonalDlg mainPersonalDlg = transMainPersonal.GetComponent<MainUI_PersonalDlg>();

                    if (mainPersonalDlg != null)
                    {
                        mainPersonalDlg.RefreshTitle();
                    }
                }

                Transform transPKGame = obj.transform.Find("PK");

                if (transPKGame != null)
                {
                    PKGameDlg pkGameDlg = transPKGame.GetComponent<PKGameDlg>();

                    if (pkGameDlg != null)
                    {
                        pkGameDlg.RefreshTitle();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds achievements. isaward and isfinished arrive as numbers, and any value above 0
    /// counts as true; a null honor or honorid becomes an empty string or 0.
    /// </summary>
    private void Recv_GetAllUserAchievement(JsonData resultData)
    {
        var jsData = GetJsonData(resultData);

        if (jsData == null || !jsData.IsArray)
        {
            return;
        }

        var achievementItemDataList = NetManager.Instance().userData.achievementItemDataList;
        achievementItemDataList.Clear();
        for (int i = 0; i < jsData.Count; ++i)
        {
            AchievementItemData item = new AchievementItemData();
            item.gameid = (int)jsData[i]["gameid"];
            item.achievementid = (int)jsData[i][CommonDefine.achievementid];
            item.name = (string)jsData[i][CommonDefine.name];
            item.description = (string)jsData[i][CommonDefine.description];
            item.icon = (string)jsData[i][CommonDefine.icon];
            item.gold = (int)jsData[i][CommonDefine.gold];
            item.stone = (int)jsData[i][CommonDefine.stone];
            item.meili = (int)jsData[i][CommonDefine.meili];
            item.skin = (string)jsData[i][CommonDefine.skin];
            item.asknum = (int)jsData[i][CommonDefine.asknum];
            item.series = (int)jsData[i][CommonDefine.series];
            item.nownum = (int)jsData[i][CommonDefine.nownum];
            item.isaward = (int)jsData[i][CommonDefine.isaward] > 0;
            item.isfinished = (int)jsData[i][CommonDefine.isfinished] > 0;

            if (jsData[i][CommonDefine.honor] == null)
            {
                item.honor = string.Empty;
            }
            else
            {
                item.honor = (string)jsData[i][CommonDefine.honor];
            }

            if (jsData[i][CommonDefine.honorid] == null)
            {
                item.honorid = 0;
            }
            else
            {
                item.honorid = (int)jsData[i][CommonDefine.honorid];
            }

            achievementItemDataList.Add(item);
        }

        GameObject target = GameObject.Find("/Canvas/Achievement");
        if (target != null)
        {
            AchievementDlg achievementDlg = target.GetComponent<AchievementDlg>();
            if (achievementDlg != null)
                achievementDlg.Refresh();
        }
    }

    /// <summary>
    /// Requests the full achievement list again, so the claimed state comes from the server.
    /// </summary>
    private void Recv_ActiveAchievement(JsonData resultData)
    {
        CommonFunc.ShowMessage("成就奖励领取成功");

        WebSendMessage.Instance().SendGetAllUserAchievementService();
    }

    /// <summary>
    /// Replaces recommendRecordList; a null or non-array payload leaves it as it was. Every listed
    /// field and every player field is required.
    /// </summary>
    private void Recv_GetRecommendGameRecordService(JsonData resultData)
    {
        var jsData = GetJsonData(resultData);

        if(jsData == null)
        {
            return;
        }

        if (!jsData.IsArray)
        {
            return;
        }

        var datalist = NetManager.Instance().userData.recommendRecordList;

        datalist.Clear();

        for(int i = 0; i < jsData.Count; ++i)
        {
            RecommendRecord recommendRecord = new RecommendRecord();
            recommendRecord.recordid = (int)jsData[i][CommonDefine.recordid];
            recommendRecord.gameid = (int)jsData[i][CommonDefine.gameid];
            recommendRecord.dateTime = (long)jsData[i][CommonDefine.datetime];
            recommendRecord.playCount = (int)jsData[i][CommonDefine.playcount];
            recommendRecord.supportCount = (int)jsData[i][CommonDefine.supportcount];
            recommendRecord.commentCount = (int)jsData[i][CommonDefine.commentcount];
            recommendRecord.strTitle = (string)jsData[i][CommonDefine.comment];

            JsonData jsdPlayers = jsData[i]["players"];

            for(int j = 0; j < jsdPlayers.Count; ++j)
            {
                RecommendRecord.CommentPlayer commentPlayer = new RecommendRecord.CommentPlayer();
                commentPlayer.userid = (int)jsdPlayers[j][CommonDefine.userid];
                commentPlayer.nickname = (string)jsdPlayers[j][CommonDefine.nickname];
                commentPlayer.iconurl = (string)jsdPlayers[j][CommonDefine.iconurl];
                commentPlayer.sortnum = (int)jsdPlayers[j][CommonDefine.sortnum];
                commentPlayer.gold = (int)jsdPlayers[j][CommonDefine.gold];
                commentPlayer.exp = (int)jsdPlayers[j][CommonDefine.exp];
                commentPlayer.score = (int)jsdPlayers[j][CommonDefine.score];
                commentPlayer.standings = (int)jsdPlayers[j][CommonDefine.standings];
                commentPlayer.isescape = (bool)jsdPlayers[j][CommonDefine.isescape];
                commentPlayer.iswin = (bool)jsdPlayers[j][CommonDefine.iswin];
                commentPlayer.recordid = (int)jsdPlayers[j][CommonDefine.recordid];
                commentPlayer.gamereport = (string)jsdPlayers[j][CommonDefine.reprot];

                recommendRecord.commentPlayerList.Add(commentPlayer);
            }

            datalist.Add(recommendRecord);

        }

        GameObject objRecommendRecord = GameObject.Find("/Canvas/UIRoot/ReUseUI/RecommendRecord");
        if(objRecommendRecord != null)
        {
            var dlg = objRecommendRecord.GetComponent<RecommendRecordDlg>();
            if(dlg != null)
            {
                dlg.Refresh();
            }
        }

    }

    /// <summary>
    /// Fills the shared curRecommendRecordInfo, replacing its comments and supports, and then
    /// starts the replay through StartLoadReplay.
    /// </summary>
    private void Recv_GetGameRecordInfoService(JsonData resultData)
    {
        var jsData = GetJsonData(resultData);

        if (jsData == null)
        {
            return;
        }

        var curRecommendRecordInfo = NetManager.Instance().userData.curRecommendRecordInfo;

        curRecommendRecordInfo.userid = (int)jsData[CommonDefine.userid];
        curRecommendRecordInfo.gameid = (int)jsData[CommonDefine.gameid];
        curRecommendRecordInfo.recordid = (int)jsData[CommonDefine.recordid];
        curRecommendRecordInfo.gameReport = (string)jsData[CommonDefine.gamereport];
        curRecommendRecordInfo.createTime = (long)jsData[CommonDefine.createtime];

        curRecommendRecordInfo.commentList.Clear();
        var comments = jsData["comments"];
        for(int i = 0; i < comments.Count; ++i)
        {
            RecommendRecordInfo.Comment comment = new RecommendRecordInfo.Comment();

            comment.id = (int)comments[i][CommonDefine.id];
            comment.bVIP = (bool)comments[i][CommonDefine.isvip];
            comment.userid = (int)comments[i][CommonDefine.userid];
            comment.recordid = (int)comments[i][CommonDefine.recordid];
            comment.step = (int)comments[i][CommonDefine.step];
            comment.comment = (string)comments[i][CommonDefine.comment];
            comment.createTime = (long)comments[i][CommonDefine.createtime];
            comment.nickname = (string)comments[i][CommonDefine.nickname];

            curRecommendRecordInfo.commentList.Add(comment);
        }

        curRecommendRecordInfo.supportList.Clear();
        var supports = jsData["supports"];
        for(int i = 0; i < supports.Count; ++i)
        {
            RecommendRecordInfo.Support support = new RecommendRecordInfo.Support();
            support.id = (int)supports[i][CommonDefine.id];
            support.userid = (int)supports[i][CommonDefine.userid];
            support.recordid = (int)supports[i][CommonDefine.recordid];
            support.step = (int)supports[i][CommonDefine.step];
            support.createTime = (long)supports[i][CommonDefine.createtime];

            curRecommendRecordInfo.supportList.Add(support);
        }

        StartLoadReplay(curRecommendRecordInfo, curRecommendRecordInfo.gameReport, curRecommendRecordInfo.gameid, true);
    }

    /// <summary>
    /// When tempCopyText holds share text, it parses that text instead of playing directly. If the
    /// parsed user id differs from the current user, a watch-share dialog opens; otherwise nothing
    /// opens here. Without share text, CommonFunc.StartLoadReplay plays g.gameReport for g.gameid.
    /// </summary>
    void StartLoadReplay(RecommendRecordInfo g, string url, int gameid, bool bGoBackLogin)
    {
        if (!string.IsNullOrEmpty(Instance().tempCopyText))
        {
            string copyTestContent = Instance().tempCopyText;

            if (!string.IsNullOrEmpty(copyTestContent))
            {
                // Example: "ab¥XY¥" splits to ["ab","XY"] because empty entries are dropped, so
                // "XY" is decrypted; a decrypted "42#x#Name" gives userid 42 and the dialog label
                // "Name".
                string[] strTest = copyTestContent.Split(new char[] { '¥' }, StringSplitOptions.RemoveEmptyEntries);
                if (strTest.Length > 1)
                {
                    string our_text = strTest[1];
                    string decrypt_text = DESEncrypt.Decrypt(our_text);
                    string[] strNames = decrypt_text.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
                    if (strNames.Length > 2)
                    {
                        // int.Parse throws when the first part is not a number.
                        int userid = int.Parse(strNames[0]);
                        if (userid != NetManager.Instance().userData.userid)
                        {
                            WatchShareRelayDlg.CreateWatchShareRelayDlg(strNames[2], g.createTime, g.gameid, g.gameReport);
                        }
                    }
                }
            }

            // The share text is used up here, whether or not it parsed.
            Instance().tempCopyText = string.Empty;
        }
        else
        {
            CommonFunc.StartLoadReplay(g.gameReport, g.gameid, true);
        }
    }

	/// <summary>
	/// Reads the data object as plain JSON and uses fromType to pick the target list. With 1, it
	/// feeds the encyclopedia list, clearing it on page 1, and keeps the last non-empty reply in
	/// encyclopediaJsonData. With 2, it feeds the PK game list and redraws the PK panel only when
	/// it is active. Other values are ignored, and an absent fromType is only logged.
	/// </summary>
	private void Recv_GetBoardGamesInfo(JsonData jsonData)
	{
        UserData userData = NetManager.Instance().userData;
        //参数 1：从"棋牌百科界面"发来的请求(fromType=1)
        //参数 2：从"PK主界面"发来的请求(fromType=2)

        if (((IDictionary)jsonData[CommonDefine.data]).Contains(CommonDefine.fromType))
        {
            int fromType = (Int32)jsonData[CommonDefine.data][CommonDefine.fromType];
            if (fromType == 1)
            {
                if ((int)jsonData[CommonDefine.data][CommonDefine.page] == 1)
                {
                    userData.encyclopediaList.Clear();
                }
                JsonData content = jsonData[CommonDefine.data][CommonDefine.content];
                for (int i = 0; i < content.Count; i++)
                {
                    GameItemData gameItemData = JsonMapper.ToObject<GameItemData>(content[i].ToJson());
                    userData.UpdateGameItemData(gameItemData);
                }

                if (content.Count > 0)
                {
                    userData.encyclopediaJsonData = jsonData;
                }

                if (UIRootManager.Instance != null)
                {
                    Transform transform = UIRootManager.Instance.transMainPanel.Find("UpPanel/Encyclopedia");

                    if (transform != null)
                    {
                        transform.GetComponent<EncyclopediaDlg>().ShowGameList(jsonData);
                    }
                }
            }
            else if (fromType == 2)
            {
                JsonData content = jsonData[CommonDefine.data][CommonDefine.content];
                for (int i = 0; i < content.Count; i++)
                {
                    GameItemData gameItemData = JsonMapper.ToObject<GameItemData>(content[i].ToJson());
                    userData.UpdateFightGameItemData(gameItemData);
                }

                if (UIRootManager.Instance != null)
                {
                    Transform pkGamePanel = UIRootManager.Instance.transMainPanel.Find("UpPanel/PK");

                    if (pkGamePanel != null && pkGamePanel.gameObject.activeSelf)
                    {
                        pkGamePanel.GetComponent<PKGameDlg>().ShowGameList();
                    }
                }

            }
            else
            {
                return;
            }

        }
        else
        {
            Debug.Log("未获取fromType");
        }
    }

    /// <summary>
    /// Find(...).gameObject throws when SearchDlg is absent, so the dialog must exist under ReUseUI
    /// when this reply arrives.
    /// </summary>
    private void Recv_FuzzySearchByName(JsonData jsonData)
    {
        GameObject searchDlg = UIRootManager.Instance.transReUseUI.Find("SearchDlg").gameObject;

        if (searchDlg != null)
        {
            searchDlg.GetComponent<SearchDlg>().ShowList(jsonData);
        }
    }

	/// <summary>
	/// Replaces adList with the mapped data array, then redraws the Ads clone inside the Info
	/// panel's scroll content if it exists.
	/// </summary>
	private void Recv_GetAds(JsonData jsonData)
	{
		NetManager.Instance().userData.adList = JsonMapper.ToObject<List<AdItemData>>(jsonData[CommonDefine.data].ToJson());

        GameObject objCanvas = GameObject.Find("Canvas");
        Transform transAdsScrollView = objCanvas.transform.Find("UIRoot/MainPanel/UpPanel/Info/ScrollRect/Viewport/Content/Ads(Clone)");
        if (transAdsScrollView != null)
        {
            transAdsScrollView.gameObject.GetComponent<AdsScrollView>().ShowAds();
        }
	}

    /// <summary>
    /// Page 1 clears infoList, and each item is merged through UpdateInfoItemData. The last
    /// non-empty reply is kept in infoJsonData only while the Info panel exists.
    /// </summary>
    private void Recv_GetInfomations(JsonData jsonData)
    {
        UserData userData = NetManager.Instance().userData;
        if ((int)jsonData[CommonDefine.data][CommonDefine.page] == 1)
        {
            userData.infoList.Clear();
        }

        JsonData content = jsonData[CommonDefine.data][CommonDefine.content];

        for (int i = 0; i < content.Count; i++)
        {
            InfoItemData infoItemData = JsonMapper.ToObject<InfoItemData>(content[i].ToJson());
            userData.UpdateInfoItemData(infoItemData);
        }

        GameObject objCanvas = GameObject.Find("Canvas");
        Transform transInfoDlg = objCanvas.transform.Find("UIRoot/MainPanel/UpPanel/Info");
        if (transInfoDlg != null)
        {
            if (content.Count > 0)
            {
                userData.infoJsonData = jsonData;
            }

            transInfoDlg.GetComponent<InfoDlg>().ShowList(jsonData);
        }
    }

    /// <summary>
    /// Maps the data object into DescribeData and asks UIRootManager to create the details dialog;
    /// UIRootManager.Instance must exist.
    /// </summary>
    private void Recv_GetBoardGameInfo(JsonData jsonData)
    {
        NetManager.Instance().userData.DescribeData = JsonMapper.ToObject<GameItemData>(jsonData[CommonDefine.data].ToJson());
        UIRootManager.Instance.CreatGameDetailsDlg();
    }

    private void Recv_RecommendBoardGame(JsonData jsonData)
    {
        Transform transform = UIRootManager.Instance.transReUseUI.Find("GameDetailsDlg");
        if (transform)
        {
            transform.GetComponent<GameDetailsDlg>().RefreshRecommend(jsonData);
        }
    }

    private void Recv_CommentOnBoardGame()
    {
        Transform transform = UIRootManager.Instance.transReUseUI.Find("GameDetailsDlg");
        if (transform)
        {
            transform.GetComponent<GameDetailsDlg>().RefreshComment();
        }
    }

    private void Recv_GetBoardGameComments(JsonData jsonData)
    {
        Transform transform = UIRootManager.Instance.transReUseUI.Find("GameDetailsDlg");
        if (transform)
        {
            transform.GetComponent<GameDetailsDlg>().RefreshComments(jsonData);
        }
    }

    /// <summary>
    /// Sends the upload result to whichever avatar dialog is present, trying the
    /// ConfirmChangeAvatar pop-up before the hall Personal/ChangeHead one. A null decrypted payload
    /// stops without notifying either.
    /// </summary>
    private void Recv_FileUpload(JsonData jsonData)
    {
        if (UIRootManager.Instance != null)
        {
            Transform transpolUIRoot = UIRootManager.Instance.transPopWindow;
            if (transpolUIRoot != null)
            {
                Transform transChangeDlg = transpolUIRoot.transform.Find("ConfirmChangeAvatar");

                if (transChangeDlg != null)
                {
                    JsonData jsData = GetJsonData(jsonData);
                    if (jsData == null)
                    {
                        return;
                    }

                    transChangeDlg.GetComponent<AvatarChangeDlg>().UpLoadTextureSuccess(jsData);
                    return;
                }
            }
        }

        GameObject objCanvas = GameObject.Find("Canvas");

        if (objCanvas != null)
        {
            Transform transAvartherChangeDlg = objCanvas.transform.Find("Personal/ChangeHead");

            if (transAvartherChangeDlg != null)
            {
                JsonData jsData = GetJsonData(jsonData);
                if (jsData == null)
                {
                    return;
                }

                transAvartherChangeDlg.GetComponent<AvatarChangeDlg>().UpLoadTextureSuccess(jsData);
            }
        }
    }

    /// <summary>
    /// Same order of preference as Recv_FileUpload: the pop-up gets UpdateAvatarSuccess, the hall
    /// dialog HallUpdateAvatarSuccess.
    /// </summary>
    private void Recv_ModifyIconService(JsonData jsonData)
    {
        if (UIRootManager.Instance != null)
        {
            Transform transpolUIRoot = UIRootManager.Instance.transPopWindow;
            if (transpolUIRoot != null)
            {
                Transform transChangeDlg = transpolUIRoot.transform.Find("ConfirmChangeAvatar");

                if (transChangeDlg != null)
                {
                    transChangeDlg.GetComponent<AvatarChangeDlg>().UpdateAvatarSuccess();
                    return;
                }
            }
        }

        GameObject objCanvas = GameObject.Find("Canvas");

        if (objCanvas != null)
        {
            Transform transAvartherChangeDlg = objCanvas.transform.Find("Personal/ChangeHead");

            if (transAvartherChangeDlg != null)
            {
                transAvartherChangeDlg.GetComponent<AvatarChangeDlg>().HallUpdateAvatarSuccess();
            }
        }
    }

    /// <summary>
    /// Shows the reward message only when isreward is true; no balance is changed here.
    /// </summary>
    private void Recv_ShareRewardService(JsonData jsonData)
    {
        var jsData = GetJsonData(jsonData);

        if (jsData == null)
        {
            return;
        }

        bool bReward = (bool)jsData[CommonDefine.isreward];

        if (bReward)
        {
            CommonFunc.ShowMessage("获取奖励成功!");
        }

    }

    /// <summary>
    /// HallDlg gets the raw reply, data field included, and parses it itself.
    /// </summary>
    private void Recv_GetBoardGameInner(JsonData jsonData)
    {
        GameObject objMain = GameObject.Find("Canvas/Hall");
        if (objMain != null)
        {
            HallDlg hdImproved = objMain.GetComponent<HallDlg>();
            hdImproved.GetBoardGameInnerRequestSuccess(jsonData);
        }
    }

    /// <summary>
    /// The decrypted payload, which may be null, goes to GlobalListener; its failure counterpart is
    /// called from HandleFailedMsg.
    /// </summary>
    private void Recv_GetUserRoomInfoService(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);

        GlobalListener.FollowAndGetUserRoomInfoSuccess(jsData);
    }

    /// <summary>
    /// The Invite sub-dialog gets the decrypted payload, which may be null, and parses it itself.
    /// </summary>
    private void Recv_QueryRecentOnlineUsers(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);

        GameObject objInvite = GameObject.Find("Canvas/Room/Invite");
        if (objInvite != null)
        {
            InviteSubDlg isd = objInvite.GetComponent<InviteSubDlg>();
            isd.QueryRecentOnlineUsersSuccess(jsData);
        }
    }

    private void Recv_InviteUserService(JsonData jsonData)
    {
        GameObject objInvite = GameObject.Find("Canvas/Room/Invite");
        if (objInvite != null)
        {
            InviteSubDlg isd = objInvite.GetComponent<InviteSubDlg>();
            isd.InviteUserSuccess();
        }
    }

    /// <summary>
    /// The data field is mapped straight to GameUnlockCostData by JsonMapper, so its keys must
    /// match the members of that type.
    /// </summary>
    private void Recv_GetGameUnlockCost(JsonData jsonData)
    {
        GameUnlockCostData gcd = JsonMapper.ToObject<GameUnlockCostData>(jsonData[CommonDefine.data].ToJson());

        GameObject objCanvas = GameObject.Find("Canvas");

        if(objCanvas != null)
        {
            CanvasController cc = objCanvas.GetComponent<CanvasController>();
            cc.CreatUnlockGameDlg(gcd);
        }
    }

    /// <summary>
    /// Reads the unlocked flag straight from data. When it is true, the ReceiveInviteDlg under
    /// Canvas is notified, or else the one under PopWindow; if neither exists, or there is no
    /// Canvas, the join is reported as failed. When it is false, the user is asked to unlock the
    /// game first.
    /// </summary>
    private void Recv_CheckGameUnlocked(JsonData jsonData)
    {
        bool isUnlocked = (bool)jsonData[CommonDefine.data][CommonDefine.unLocked];

        if (isUnlocked)
        {
            GameObject objCanvas = GameObject.Find("Canvas");

            if (objCanvas != null)
            {
                Transform canv = GameObject.Find("Canvas").transform;
                Transform trans = canv.Find("ReceiveInviteDlg");
                if (trans != null)
                {
                    trans.GetComponent<ReceiveInviteDlg>().CheckGameUnlockedSuccess();
                }
                else
                {
                    Transform transDlg = UIRootManager.Instance.transPopWindow.Find("ReceiveInviteDlg");

                    if (transDlg != null)
                    {
                        transDlg.GetComponent<ReceiveInviteDlg>().CheckGameUnlockedSuccess();
                    }
                    else
                    { 
                        CommonFunc.ShowMessage("加入游戏失败，请稍后再试");
                    }
                }
            }
            else
            {
                CommonFunc.ShowMessage("加入游戏失败，请稍后再试");
            }
        }
        else
        {
            CommonFunc.ShowMessage("你没有解锁该游戏，请解锁后加入");
        }
    }

    /// <summary>
    /// A null payload stops here; otherwise CanvasController receives the decrypted purchase data.
    /// </summary>
    private void Recv_BuyGameService(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);

        if (jsData == null)
        {
            return;
        }

        GameObject objCanvas = GameObject.Find("/Canvas");
        if(objCanvas != null)
        {
            CanvasController cc = objCanvas.GetComponent<CanvasController>();
            cc.BuyGameSuccess(jsData);
        }
    }

    /// <summary>
    /// UpdateUserData runs without bCheckOnlyMe, so it updates the account when the ids match. The
    /// hall dialog under Personal comes first; the PopWindow dialog is used otherwise.
    /// </summary>
    private void Recv_StoneToGoldExchangeService(JsonData jsonData)
    {
        var ud = UpdateUserData(jsonData);

        GameObject objCanvas = GameObject.Find("/Canvas");
        if (objCanvas != null)
        {
            Transform transExchangeDlg = objCanvas.transform.Find("Personal/StoneExchangeGoldDlg");
            if (transExchangeDlg != null)
            {
                transExchangeDlg.GetComponent<StoneExchangeGoldDlg>().HallStoneToGoldExchangeSuccess(ud);
                return;
            }

            Transform objPopWindow = objCanvas.transform.Find("UIRoot/PopWindow/StoneExchangeGoldDlg");
            if (objPopWindow != null)
            {
                StoneExchangeGoldDlg exchangeGoldDlg = objPopWindow.GetComponent<StoneExchangeGoldDlg>();
                if (exchangeGoldDlg != null)
                {
                    exchangeGoldDlg.LoginStoneToGoldExchangeSuccess(ud);
                }
            }
        }
    }

    /// <summary>
    /// Race
    /// </summary>
    /// <param name="jsonData"></param>
    private void Recv_GetRaceListService(JsonData jsonData)
    {
        // Replaces competitionInfoList with one CompetitionInfo per array element, each added to
        // the list before it is filled. The Competition dialog is refreshed under ReUseUI in the
        // Login scene and under /Canvas elsewhere.
        JsonData jsData = GetJsonData(jsonData);

        if(jsData == null)
        {
            return;
        }

        var raceList = NetManager.Instance().userData.competitionInfoList;

        raceList.Clear();

        for(int i = 0; i < jsData.Count; ++i)
        {
            CompetitionInfo c = new CompetitionInfo();
            raceList.Add(c);
            UpdateOneRaceInfo(c, jsData[i]);
        }

        if(SceneManager.GetActiveScene().name == "Login")
        {
            Transform transCompetition = UIRootManager.Instance.transReUseUI.Find("Competition");
            if(transCompetition != null)
            {
                transCompetition.GetComponent<CompetitionDlg>().Refresh();
            }
        }
        else
        {
            GameObject objCompetition = GameObject.Find("/Canvas/Competition");

            if (objCompetition != null)
            {
                objCompetition.GetComponent<CompetitionDlg>().Refresh();
            }
        }
    }

    /// <summary>
    /// Fills c from the raceinfo, racesteps, racerewardinfos, racerewardplayerinfos and
    /// raceplayerinfo sections, skipping any that is null. Steps, rewards and reward players are
    /// appended to c's lists, so c must be new, as both callers ensure. SortList runs last.
    /// </summary>
    private void UpdateOneRaceInfo(CompetitionInfo c, JsonData jsData)
    {
        JsonData jsdRaceInfo = jsData["raceinfo"];
        if (jsdRaceInfo != null)
        {
            c.raceInfo.createtime = (long)jsdRaceInfo["createtime"];
            c.raceInfo.currentstepid = (Int32)jsdRaceInfo["currentstepid"];
            c.raceInfo.factioncount = (Int32)jsdRaceInfo["factioncount"];
            c.raceInfo.factionplayercount = (Int32)jsdRaceInfo["factionplayercount"];
            c.raceInfo.gameid = (Int32)jsdRaceInfo["gameid"];
            c.raceInfo.gamemode = (Int32)jsdRaceInfo["gamemode"];
            c.raceInfo.maxplayercount = (Int32)jsdRaceInfo["maxplayercount"];
            c.raceInfo.minplayercount = (Int32)jsdRaceInfo["minplayercount"];
            c.raceInfo.raceid = (Int32)jsdRaceInfo["raceid"];
            c.raceInfo.roomtimeout = (Int32)jsdRaceInfo["roomtimeout"];
            c.raceInfo.rule = (string)jsdRaceInfo["rule"];
            c.raceInfo.signcostgold = (Int32)jsdRaceInfo["signcostgold"];
            c.raceInfo.signcoststone = (Int32)jsdRaceInfo["signcoststone"];
            c.raceInfo.state = (Int32)jsdRaceInfo["state"];
            c.raceInfo.title = (string)jsdRaceInfo["title"];
        }

        JsonData jsdRaceSteps = jsData["racesteps"];
        if (jsdRaceSteps != null)
        {
            for (int i = 0; i < jsdRaceSteps.Count; ++i)
            {
                CompetitionInfo.RaceStep step = new CompetitionInfo.RaceStep();
                step.starttime = (long)jsdRaceSteps[i]["starttime"];
                step.endtime = (long)jsdRaceSteps[i]["endtime"];
                // lasttime may be null, in which case step.lasttime keeps its default.
                if (jsdRaceSteps[i]["lasttime"] != null)
                {
                    step.lasttime = (long)jsdRaceSteps[i]["lasttime"];
                }

                step.racecount = (Int32)jsdRaceSteps[i]["racecount"];
                step.raceid = (Int32)jsdRaceSteps[i]["raceid"];
                step.stepid = (Int32)jsdRaceSteps[i]["stepid"];
                step.steptype = (Int32)jsdRaceSteps[i]["steptype"];
                step.title = (string)jsdRaceSteps[i]["title"];
                c.raceStepList.Add(step);
            }
        }

        JsonData jsdRaceRewardInfos = jsData["racerewardinfos"];
        if (jsdRaceRewardInfos != null)
        {
            for (int i = 0; i < jsdRaceRewardInfos.Count; ++i)
            {
                CompetitionInfo.RaceReward reward = new CompetitionInfo.RaceReward();
                reward.raceid = (Int32)jsdRaceRewardInfos[i]["raceid"];
                reward.rankid = (Int32)jsdRaceRewardInfos[i]["rankid"];
                reward.rankname = (string)jsdRaceRewardInfos[i]["rankname"];
                reward.ranking = (Int32)jsdRaceRewardInfos[i]["ranking"];
                reward.rewardid = (Int32)jsdRaceRewardInfos[i]["rewardid"];
                reward.rewardcash = (Int32)jsdRaceRewardInfos[i]["rewardcash"];
                reward.rewardgold = (Int32)jsdRaceRewardInfos[i]["rewardgold"];
                reward.rewardstone = (Int32)jsdRaceRewardInfos[i]["rewardstone"];
                c.raceRewardList.Add(reward);
            }
        }

        JsonData jsdRaceRewardPlayerInfos = jsData["racerewardplayerinfos"];
        if (jsdRaceRewardPlayerInfos != null)
        {
            for (int i = 0; i < jsdRaceRewardPlayerInfos.Count; ++i)
            {
                CompetitionInfo.RewardPlayer player = new CompetitionInfo.RewardPlayer();
                player.rewardid = (Int32)jsdRaceRewardPlayerInfos[i]["rewardid"];
                player.ranking = (Int32)jsdRaceRewardPlayerInfos[i]["ranking"];
                player.rewardcash = (Int32)jsdRaceRewardPlayerInfos[i]["rewardcash"];
                player.rewardgold = (Int32)jsdRaceRewardPlayerInfos[i]["rewardgold"];
                player.rewardstone = (Int32)jsdRaceRewardPlayerInfos[i]["rewardstone"];
                player.nickname = (string)jsdRaceRewardPlayerInfos[i]["nickname"];
                player.iconurl = (string)jsdRaceRewardPlayerInfos[i]["iconurl"];
                player.userid = (Int32)jsdRaceRewardPlayerInfos[i]["userid"];
                player.raceid = (Int32)jsdRaceRewardPlayerInfos[i]["raceid"];
                c.rewardPlayerList.Add(player);
            }
        }

        JsonData jsdRacePlayerInfo = jsData["raceplayerinfo"];
        if (jsdRacePlayerInfo != null)
        {
            c.racePlayer.raceid = (Int32)jsdRacePlayerInfo["raceid"];
            c.racePlayer.status = (string)jsdRacePlayerInfo["status"];
            c.racePlayer.userid = (Int32)jsdRacePlayerInfo["userid"];

            // isrise, groupid and groupname are optional; when null they keep their defaults.
            if (jsdRacePlayerInfo["isrise"] != null)
            {
                c.racePlayer.isrise = (Int32)jsdRacePlayerInfo["isrise"];
            }

            if (jsdRacePlayerInfo["groupid"] != null)
            {
                c.racePlayer.groupid = (Int32)jsdRacePlayerInfo["groupid"];
            }

            if (jsdRacePlayerInfo["groupname"] != null)
            {
                c.racePlayer.groupname = (string)jsdRacePlayerInfo["groupname"];
            }

            c.racePlayer.nickname = (string)jsdRacePlayerInfo["nickname"];
        }

        c.SortList();
    }

    /// <summary>
    /// Shows success first, then builds a new CompetitionInfo and replaces every list entry with
    /// the same raceid. A race that is not in the list is not added, though the dialog still
    /// refreshes.
    /// </summary>
    private void Recv_SignUpRaceService(JsonData jsonData)
    {
        CommonFunc.ShowMessage("报名成功");

        JsonData jsData = GetJsonData(jsonData);

        if(jsData == null)
        {
            return;
        }

        CompetitionInfo c = new CompetitionInfo();
        UpdateOneRaceInfo(c, jsData);
        
        var raceList = NetManager.Instance().userData.competitionInfoList;
        for(int i = 0; i < raceList.Count; ++i)
        {
            if(c.raceInfo.raceid == raceList[i].raceInfo.raceid)
            {
                raceList[i] = c;
            }
        }

        if (SceneManager.GetActiveScene().name == "Login")
        {
            Transform transCompetition = UIRootManager.Instance.transReUseUI.Find("Competition");
            if (transCompetition != null)
            {
                transCompetition.GetComponent<CompetitionDlg>().Refresh();
            }
        }
        else
        {
            GameObject objCompetition = GameObject.Find("/Canvas/Competition");

            if (objCompetition != null)
            {
                objCompetition.GetComponent<CompetitionDlg>().Refresh();
            }
        }
    }

    /// <summary>
    /// Joins the room id from the reply, using the stored competitionGameID instead of a game id
    /// from the payload.
    /// </summary>
    private void Recv_StartRaceService(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);

        if(jsData == null)
        {
            return;
        }

        int roomid = (Int32)jsData["roomid"];

        NetManager.Instance().JumpIntoRoomForCompetition(NetManager.Instance().userData.competitionGameID, roomid);
    }

    /// <summary>
    /// Race rooms reuse the hall room-list handler, including the page-1 clearing and bounty merge.
    /// </summary>
    private void Recv_GetRaceRoomListService(JsonData jsonData)
    {
        Recv_GetRoomList(jsonData);
    }

    /// <summary>
    /// Fills one group with its teams and each team's players; every key is required, and teams are
    /// appended to c.teams.
    /// </summary>
    private void UpdateRaceGroupInfo(JsonData jsonData, CompetitionGroupInfo c)
    {
        c.groupid = (Int32)jsonData["groupid"];
        c.groupname = (string)jsonData["groupname"];
        c.bOver = (bool)jsonData["isend"];

        JsonData jsTeams = jsonData["raceteams"];

        for(int i = 0; i < jsTeams.Count; ++i)
        {
            CompetitionGroupInfo.RaceTeam teamInfo = new CompetitionGroupInfo.RaceTeam();
            teamInfo.groupid = (Int32)jsTeams[i]["groupid"];
            teamInfo.teamid = (Int32)jsTeams[i]["teamid"];
            teamInfo.nRise = (Int32)jsTeams[i]["isrise"];
            teamInfo.winCount = (Int32)jsTeams[i]["wincount"];

            JsonData jsPlayers = jsTeams[i]["raceplayers"];

            for(int j = 0; j < jsPlayers.Count; ++j)
            {
                CompetitionInfo.RacePlayer player = new CompetitionInfo.RacePlayer();
                player.raceid = (Int32)jsPlayers[j]["raceid"];
                player.status = (string)jsPlayers[j]["status"];
                player.userid = (Int32)jsPlayers[j]["userid"];
                player.groupid = (Int32)jsPlayers[j]["groupid"];
                player.groupname = (string)jsPlayers[j]["groupname"];
                player.nickname = (string)jsPlayers[j]["nickname"];
                player.iconurl = (string)jsPlayers[j]["iconurl"];

                teamInfo.playerList.Add(player);
            }

            c.teams.Add(teamInfo);

        }
    }

    /// <summary>
    /// An empty array clears the groups and shows a waiting message, but the schedule still
    /// refreshes.
    /// </summary>
    private void Recv_GetRaceGroupService(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);

        if(jsData == null)
        {
            return;
        }

        var raceGroupList = NetManager.Instance().userData.competitionGroupInfoList;
        raceGroupList.Clear();
        if (jsData.Count == 0)
        {
            CommonFunc.ShowMessage("等待其他选手报名中，当前对阵未安排");
        }
        for(int i = 0; i < jsData.Count; ++i)
        {
            CompetitionGroupInfo c = new CompetitionGroupInfo();

            UpdateRaceGroupInfo(jsData[i], c);

            raceGroupList.Add(c);
        }

        if(SceneManager.GetActiveScene().name == "Login")
        {
            Transform transCompetitionSchedule = UIRootManager.Instance.transReUseUI.Find("Competition/Schedule");
            if(transCompetitionSchedule != null)
            {
                transCompetitionSchedule.GetComponent<CompetitionSubScheduleDlg>().Refresh();
            }
        }
        else
        {
            GameObject objCompetitionSchedule = GameObject.Find("/Canvas/Competition/Schedule");

            if (objCompetitionSchedule != null)
            {
                objCompetitionSchedule.GetComponent<CompetitionSubScheduleDlg>().Refresh();
            }
        }
    }

    /// <summary>
    /// Sets the Match dialog's estimated wait from estimatedSecond and switches it to the matching
    /// view.
    /// </summary>
    private void Recv_QuickMatchSerivce(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if(jsData == null)
        {
            return;
        }

        int estimatedSecond = (Int32)jsData["estimatedSecond"];

        GameObject obj = GameObject.Find("/Canvas");
        if (obj != null)
        {
            Transform transMatch = obj.transform.Find("UIRoot/ReUseUI/Match");

            if (transMatch != null)
            {
                MatchGameDlg match = transMatch.GetComponent<MatchGameDlg>();
                match.SetEstimatedTime(estimatedSecond);
                match.ShowMatching();
            }
        }
    }

    /// <summary>
    /// The loudspeaker object parses the game and bounty info, and then the Match dialog refreshes
    /// its game locks.
    /// </summary>
    private void Recv_GetQuickMatchInfo(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);

        if(jsData == null)
        {
            return;
        }

        NetManager.Instance().netLoudspeaker.ParseGameAndBounty(jsData);

        GameObject obj = GameObject.Find("/Canvas/UIRoot/ReUseUI/Match");
        if(obj != null)
        {
            obj.GetComponent<MatchGameDlg>().RefreshAllGameLock();
        }
    }

    /// <summary>
    /// A null payload leaves the Match dialog in its matching state; otherwise it cancels.
    /// </summary>
    private void Recv_CancleMatchService(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);

        if(jsData == null)
        {
            return;
        }

        GameObject obj = GameObject.Find("/Canvas/UIRoot/ReUseUI/Match");

        if (obj != null)
        {
            obj.GetComponent<MatchGameDlg>().CancelMatch();
        }
            
    }

    /// <summary>
    /// The reward amount is not read; the user info is requested again so balances come from the
    /// server.
    /// </summary>
    private void Recv_GetRaceRewardService(JsonData jsonData)
    {
        CommonFunc.ShowMessage("成功领取奖励");

        WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
    }

    /// <summary>
    /// goldcountlimit and goldcount are optional; the other six counters are required. The
    /// NotEnoughGold dialog redraws its free-get options if open.
    /// </summary>
    private void Recv_AdGetCount(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);

        if (jsData == null)
        {
            return;
        }

        UserData userData = NetManager.Instance().userData;

        userData.adStonecountlimit = (Int32)jsData["stonecountlimit"];
        userData.adStonecount = (Int32)jsData["stonecount"];
        userData.adStandingscountlimit = (Int32)jsData["standingscountlimit"];
        userData.adStandingscount = (Int32)jsData["standingscount"];
        if (((IDictionary)jsData).Contains("goldcountlimit"))
        {
            if (jsData["goldcountlimit"] != null)
            {
                userData.adGoldcountlimit = (Int32)jsData["goldcountlimit"];
            }
        }
        if (((IDictionary)jsData).Contains("goldcount"))
        {
            if (jsData["goldcount"] != null)
            {
                userData.adGoldcount = (Int32)jsData["goldcount"];
            }
        }
        userData.adFreeGoldcountlimit = (Int32)jsData["freegoldcountlimit"];
        userData.adFreeGoldcount = (Int32)jsData["freegoldcount"];


        GameObject obj = GameObject.Find("/Canvas");

        if (obj != null)
        {
            Transform d = obj.transform.Find("NotEnoughGold");

            if (d != null)
            {
                d.GetComponent<NotEnoughGoldDlg>().RefreshFreeGet();
            }
        }
    }

    /// <summary>
    /// Adds the granted gold and game cards to the local totals instead of replacing them. Example:
    /// gold 100 plus a gift of 50 gives 150. The PK panel then redraws the player info.
    /// </summary>
    private void Recv_GetSysGift(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);

        if (jsData == null)
        {
            return;
        }

        int gold = (Int32)jsData["gold"];
        int gamecard = (Int32)jsData["gamecard"];

        NetManager.Instance().userData.gold += gold;
        NetManager.Instance().userData.roomCardNum += gamecard;

        CommonFunc.ShowMessage(string.Format("恭喜你获得了{0}金币，{1}张局卡！", gold, gamecard));

        if (UIRootManager.Instance != null)
        {
            Transform transPKGamePanel = UIRootManager.Instance.transMainPanel.Find("UpPanel/PK");

            if (transPKGamePanel != null)
            {
                transPKGamePanel.GetComponent<PKGameDlg>().RefreshPlayerInfo();
            }
        }
    }

    /// <summary>
    /// Fills roomCardData through the goods parser and then activates the BuyRoomCard object under
    /// /Canvas if present.
    /// </summary>
    private void Recv_GetGameCardInfoService(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);

        if (jsData == null)
        {
            return;
        }

        UpdateGoodsData(jsData, NetManager.Instance().userData.roomCardData);

        GameObject target = GameObject.Find("/Canvas");
        if (target != null)
        {
            Transform t = target.transform.Find("BuyRoomCard");
            if(t != null)
            {
                t.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// A count for a different user id is ignored, so only the logged-in user's roomCardNum
    /// changes.
    /// </summary>
    private void Recv_GetMyGameCardNumService(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);
        if(jsData == null)
        {
            return;
        }

        int userid = (Int32)jsData["userid"];
        if (userid != NetManager.Instance().userData.userid)
            return;
        NetManager.Instance().userData.roomCardNum = (Int32)jsData["num"];

        GameObject target = GameObject.Find("/Canvas/Room");
        if(target != null)
        {
            RoomDlg r = target.GetComponent<RoomDlg>();
            r.RefreshRoom();
        }
    }

    /// <summary>
    /// The message appears even when the payload is null; the reward dialog needs the stone amount.
    /// </summary>
    private void Recv_AdGetStone(JsonData jsonData)
    {
        CommonFunc.ShowMessage("恭喜获得额外钻石奖励");

        JsonData jsData = GetJsonData(jsonData);

        if (jsData == null)
        {
            return;
        }

        int stone = (Int32)jsData["stone"];

        CommonFunc.ShowAdRewardDlg(stone);
    }

    /// <summary>
    /// Same pattern as Recv_AdGetStone, with the standings amount passed to the reward dialog.
    /// </summary>
    private void Recv_AdGetStandings(JsonData jsonData)
    {
        CommonFunc.ShowMessage("本次战力减少被抵消");

        JsonData jsData = GetJsonData(jsonData);

        if (jsData == null)
        {
            return;
        }

        int standings = (Int32)jsData["standings"];

        CommonFunc.ShowAdRewardDlg(standings);
    }

    private void Recv_AdGetGold(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);

        if (jsData == null)
        {
            return;
        }

        int gold = (Int32)jsData["gold"];

        CommonFunc.ShowAdRewardDlg(gold);
    }

    private void Recv_AdCanGetGold(JsonData jsonData)
    {
        CommonFunc.PlayAdsInHall();
    }

    /// <summary>
    /// The reward dialog is instantiated with type eGold and 0, and ShowAdRewardDlg then supplies
    /// the real amount.
    /// </summary>
    private void Recv_GetFreeGold(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);

        if (jsData == null)
        {
            return;
        }

        int gold = (Int32)jsData["gold"];

        CommonFunc.InstantiateAdRewardDlg(null, AdRewardDlg.RewardType.eGold, 0);

        CommonFunc.ShowAdRewardDlg(gold);
    }

	/// <summary>
	/// panelName must be exactly Encyclopedia or PK to reach a panel; any other value does nothing.
	/// </summary>
	private void RecvFailed_GetBoardGamesInfo(string panelName)
	{
        if (UIRootManager.Instance != null)
        {
            if (panelName == "Encyclopedia")
            {
                Transform transform = UIRootManager.Instance.transMainPanel.Find("UpPanel/Encyclopedia");

                if (transform != null)
                {
                    transform.GetComponent<EncyclopediaDlg>().HandleFailedRequest();
                }
            }
            else if (panelName == "PK")
            {
                Transform pkPanel = UIRootManager.Instance.transMainPanel.Find("UpPanel/PK");

                if (pkPanel != null)
                {
                    pkPanel.GetComponent<PKGameDlg>().HandleFailedRequest();
                }
            }
        }
    }

    private void RecvFailed_GetInfomations()
    {
        if (UIRootManager.Instance != null)
        {
            Transform transform = UIRootManager.Instance.transMainPanel.Find("UpPanel/Info");

            if (transform != null)
            {
                transform.GetComponent<InfoDlg>().HandleFailedRequest();
            }
        }
    }

    /// <summary>
    /// Re-enables code requests on the Register dialog through GetVerificationCodeFailed; the
    /// forget and bind variants below do the same under PopWindow.
    /// </summary>
    private void RecvFailed_SendCode()
    {
        if (UIRootManager.Instance != null)
        {
            Transform transposeUIRoot = UIRootManager.Instance.transReUseUI;
            if (transposeUIRoot != null)
            {
                Transform transRegister = transposeUIRoot.transform.Find("Register");
                if (transRegister != null)
                {
                    transRegister.GetComponent<RegisterDlg>().GetVerificationCodeFailed();
                }
            }
        }
    }

    private void RecvFailed_SendForgetCode()
    {
        if (UIRootManager.Instance != null)
        {
            Transform transpolUIRoot = UIRootManager.Instance.transPopWindow;
            if (transpolUIRoot != null)
            {
                Transform transFindPwd = transpolUIRoot.transform.Find("FindPwd");
                if (transFindPwd != null)
                {
                    transFindPwd.GetComponent<FindPwdDlg>().GetVerificationCodeFailed();
                }
            }
        }
    }

    private void RecvFailed_SendBindPhone()
    {
        if (UIRootManager.Instance != null)
        {
            Transform transpolUIRoot = UIRootManager.Instance.transPopWindow;
            if (transpolUIRoot != null)
            {
                Transform obj = transpolUIRoot.transform.Find("BindMobileDlg");
                if (obj != null)
                {
                    obj.GetComponent<BindMobileDlg>().GetVerificationCodeFailed();
                }
            }
        }
    }

    /// <summary>
    /// Mirrors the CheckCode success branch: codeType picks the register, forgotten-password or
    /// phone-binding dialog that receives the failure.
    /// </summary>
    private void RecvFailed_CheckCode()
    {
        if (codeType == CodeType.SendCode)
        {
            if (UIRootManager.Instance != null)
            {
                Transform transposeUIRoot = UIRootManager.Instance.transReUseUI;
                if (transposeUIRoot != null)
                {
                    Transform transRegister = transposeUIRoot.transform.Find("Register");
                    if (transRegister != null)
                    {
                        transRegister.GetComponent<RegisterDlg>().CommitVerificationCodeFailed();
                    }
                }
            }
        }
        else if (codeType == CodeType.SendForgetCode)
        {
            if (UIRootManager.Instance != null)
            {
                Transform transpolUIRoot = UIRootManager.Instance.transPopWindow;
                if (transpolUIRoot != null)
                {
                    Transform transFindPwd = transpolUIRoot.transform.Find("FindPwd");
                    if (transFindPwd != null)
                    {
                        transFindPwd.GetComponent<FindPwdDlg>().CommitVerificationCodeFailed();
                    }
                }
            }
        }
        else if (codeType == CodeType.SendBindPhone)
        {
            if (UIRootManager.Instance != null)
            {
                Transform transpolUIRoot = UIRootManager.Instance.transPopWindow;
                if (transpolUIRoot != null)
                {
                    Transform obj = transpolUIRoot.transform.Find("BindMobileDlg");
                    if (obj != null)
                    {
                        obj.GetComponent<BindMobileDlg>().CommitVerificationCodeFailed();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same dialog preference as Recv_FileUpload: the ConfirmChangeAvatar pop-up first, then the
    /// hall Personal/ChangeHead dialog.
    /// </summary>
    private void RecvFailed_FileUpload()
    {
        if (UIRootManager.Instance != null)
        {
            Transform transpolUIRoot = UIRootManager.Instance.transPopWindow;

            if (transpolUIRoot != null)
            {
                Transform transChangeDlg = transpolUIRoot.transform.Find("ConfirmChangeAvatar");

                if (transChangeDlg != null)
                {
                    transChangeDlg.GetComponent<AvatarChangeDlg>().UpLoadTextureFailure();
                    return;
                }
            }
        }

        GameObject objCanvas = GameObject.Find("/Canvas");

        if (objCanvas != null)
        {
            Transform transAvartherChangeDlg = objCanvas.transform.Find("Personal/ChangeHead");

            if (transAvartherChangeDlg != null)
            {
                transAvartherChangeDlg.GetComponent<AvatarChangeDlg>().UpLoadTextureFailure();
            }
        }
    }

    /// <summary>
    /// Same dialog preference as Recv_ModifyIconService, reporting UpdateAvatarFailure to whichever
    /// is found.
    /// </summary>
    private void RecvFailed_ModifyIconService()
    {
        if (UIRootManager.Instance != null)
        {
            Transform transpolUIRoot = UIRootManager.Instance.transPopWindow;

            if (transpolUIRoot != null)
            {
                Transform transChangeDlg = transpolUIRoot.transform.Find("ConfirmChangeAvatar");

                if (transChangeDlg != null)
                {
                    transChangeDlg.GetComponent<AvatarChangeDlg>().UpdateAvatarFailure();
                    return;
                }
            }
        }

        GameObject objCanvas = GameObject.Find("Canvas");

        if (objCanvas != null)
        {
            Transform transAvartherChangeDlg = objCanvas.transform.Find("Personal/ChangeHead");

            if (transAvartherChangeDlg != null)
            {
                transAvartherChangeDlg.GetComponent<AvatarChangeDlg>().UpdateAvatarFailure();
            }
        }
    }

    /// <summary>
    /// In the Shop scene the message is shown only when a Canvas exists; in the Login scene it is
    /// always shown. Other scenes get only the message already shown by HandleFailedMsg.
    /// </summary>
    private void RecvFailed_CreatePayOrderServiceFailure()
    {
        if (SceneManager.GetActiveScene().name == "Shop")
        {
            GameObject objCanvas = GameObject.Find("Canvas");

            if (objCanvas == null)
                return;

            CommonFunc.ShowMessage("获取订单信息失败");
        }
        else if(SceneManager.GetActiveScene().name == "Login")
        {
            CommonFunc.ShowMessage("获取订单信息失败");
        }
    }

    private void RecvFailed_CreateVipPayOrderServiceFailure()
    {
        CommonFunc.ShowMessage("获取订单信息失败");
    }

    /// <summary>
    /// An automatic login clears its flag and tells the splash screen that it failed; every failed
    /// login logs a failed login event with the channel.
    /// </summary>
    private void RecvFailed_LoginService()
    {
        if (Instance().IsAutoLogin)
        {
            Instance().IsAutoLogin = false;

            GameObject objSplash = GameObject.Find("/Canvas/Image");

            if (objSplash != null)
            {
                SplashCtrl ctrlSplash = objSplash.GetComponent<SplashCtrl>();
                ctrlSplash.AutoLoginFailure();
            }
        }

        var tmp_Channel = CommonFunc.GetChannel();
        Dictionary<string, object> tmp_Dictionary = new Dictionary<string, object>();
        tmp_Dictionary.Add("channel", tmp_Channel);
        Answers.LogLogin(instance.loginType, false, tmp_Dictionary);
    }

    /// <summary>
    /// Logs a failed sign-up event with registType and the app channel.
    /// </summary>
    private void RecvFailed_RegisterService()
    {
        var tmp_Channel = CommonFunc.GetChannel();
        Dictionary<string, object> tmp_Dictionary = new Dictionary<string, object>();
        tmp_Dictionary.Add("channel", tmp_Channel);
        Answers.LogSignUp(instance.registType, false, tmp_Dictionary);
    }

    /// <summary>
    /// Tells the splash screen that the system config failed, so it can react without config
    /// values.
    /// </summary>
    private void RecvFailed_GetSysConfigService()
    {
        GameObject objCanvas = GameObject.Find("/Canvas");

        if (objCanvas != null)
        {
            Transform transSplashCtrl = objCanvas.transform.Find("Image");

            if (transSplashCtrl != null)
            {
                transSplashCtrl.GetComponent<SplashCtrl>().GetCurrentSystemConfigFailure();
            }
        }
    }

    /// <summary>
    /// Recovers from a failed join by reloading the race list in competition mode, or otherwise
    /// page 1 of the room list.
    /// </summary>
    private void RecvFailed_JoinRoom()
    {
        if (NetManager.Instance().userData.competitionMode)
        {
            WebSendMessage.Instance().SendGetRaceListService();
        }
        else
        {
            WebSendMessage.Instance().SendGetRoomListService(1);
        }
    }

    /// <summary>
    /// Lets the Invite sub-dialog reset after a failed invite, if it is open.
    /// </summary>
    private void RecvFailed_InviteUserService()
    {
        GameObject objInvite = GameObject.Find("Canvas/Room/Invite");
        if (objInvite != null)
        {
            InviteSubDlg isd = objInvite.GetComponent<InviteSubDlg>();
            isd.InviteUserFailure();
        }
    }

    /// <summary>
    /// Same lookup order as Recv_CheckGameUnlocked: the ReceiveInviteDlg under Canvas, then under
    /// PopWindow, else a generic join-failed message.
    /// </summary>
    private void RecvFailed_CheckGameUnlocked()
    {
        GameObject objCanvas = GameObject.Find("Canvas");

        if (objCanvas != null)
        {
            Transform canv = GameObject.Find("Canvas").transform;
            Transform trans = canv.Find("ReceiveInviteDlg");
            if (trans != null)
            {
                trans.GetComponent<ReceiveInviteDlg>().CheckGameUnlockedFailure();
            }
            else
            {
                Transform transDlg = UIRootManager.Instance.transPopWindow.Find("ReceiveInviteDlg");

                if (transDlg != null)
                {
                    transDlg.GetComponent<ReceiveInviteDlg>().CheckGameUnlockedFailure();
                }
                else
                {
                    CommonFunc.ShowMessage("加入游戏失败，请稍后再试");
                }
            }
        }
        else
        {
            CommonFunc.ShowMessage("加入游戏失败，请稍后再试");
        }
    }

    /// <summary>
    /// Refreshes the Competition dialog even on failure, so it redraws from whatever
    /// competitionInfoList already holds.
    /// </summary>
    private void RecvFailed_GetRaceListService()
    {
        if (SceneManager.GetActiveScene().name == "Login")
        {
            Transform transCompetition = UIRootManager.Instance.transReUseUI.Find("Competition");
            if (transCompetition != null)
            {
                transCompetition.GetComponent<CompetitionDlg>().Refresh();
            }
        }
        else
        {
            GameObject objCompetition = GameObject.Find("/Canvas/Competition");

            if (objCompetition != null)
            {
                objCompetition.GetComponent<CompetitionDlg>().Refresh();
            }
        }
    }

    /// <summary>
    /// ServerError path. It closes the loading dialog and shows msg with a duration argument of
    /// 0.6; only SeatService and ReadyService read the payload further.
    /// </summary>
    private void HandleErrorMsg(string serviceString, JsonData jsonData)
    {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);

        string strResult = (string)jsonData[CommonDefine.msg];

        CommonFunc.ShowMessage(strResult, 0.6f);

        switch (serviceString)
        {
            case SeatService:
            case ReadyService:
                RecvError_SeatService(jsonData);
                break;
        }
    }

    /// <summary>
    /// Reads needgold from the decrypted payload and, only in the Hall scene, refreshes the
    /// NotEnoughGold dialog with it and hides the Room dialog's bubble tip. A null payload does
    /// nothing.
    /// </summary>
    private void RecvError_SeatService(JsonData jsonData)
    {
        JsonData jsData = GetJsonData(jsonData);

        if (jsData == null)
        {
            return;
        }

        int needgold = (Int32)jsData["needgold"];

        string curScene = SceneManager.GetActiveScene().name;
        if (curScene == "Hall")
        {
            GameObject objCanvas = GameObject.Find("/Canvas");
            if (objCanvas != null)
            {
                Transform transNotEnough = objCanvas.transform.Find("NotEnoughGold");
                if (transNotEnough != null)
                {
                    transNotEnough.GetComponent<NotEnoughGoldDlg>().Refresh(needgold);
                }

                transNotEnough = objCanvas.transform.Find("Room");
                if (transNotEnough != null)
                {
                    transNotEnough.GetComponent<RoomDlg>().HideBubbleTip();
                }
            }
        }
    }
}
