/*
 * Drives the in-room screen, reading shared state from NetManager.Instance().userData and sending
 * requests through WebSendMessage, GVoiceController and the share and MobLink SDKs. OnEnable
 * restores the loudspeaker, the call-friends cooldown and the voice icons, then requests card, ad
 * and competition data. RefreshRoom rebuilds the seat slots from the member list and stores each
 * slot's RoomMemberData, which the voice callback later reads. Third-party invites go in two
 * steps: InitMobLinkParams asks MobLink for an id, and mobIdHandler shares it using the platform
 * and GlobalListener kept in fields. Gift targets collect in listId until the next RefreshRoom
 * clears them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using cn.sharesdk.unity3d;
using com.moblink.unity3d;

public class RoomDlg : MonoBehaviour
{
    /// <summary>
    /// Number of fill steps in one full call-friends cooldown; the wait per step is the cooldown
    /// length divided by this value.
    /// </summary>
    const int CD_FILL_COUNT = 200;

    /// <summary>
    /// Countdown tween; StopCountdown kills it and ShowCancelReady checks whether it is still
    /// active.
    /// </summary>
    Sequence seq;
    /// <summary>
    /// Set in OnClick_Invite or OnClick_Share and read later by mobIdHandler when the MobLink
    /// callback arrives.
    /// </summary>
    GlobalListener globalListener;
    /// <summary>
    /// One wait object reused for every step of the cooldown coroutine; CalledRoomMember rebuilds
    /// it before starting the coroutine.
    /// </summary>
    WaitForSeconds coolDownWaits;
    [SerializeField] Sprite sprSpeakerOff;
    [SerializeField] Sprite sprSpeakerOn;
    [SerializeField] Sprite sprMicOff;
    [SerializeField] Sprite sprMicOn;
    [SerializeField] Sprite sprSeatUp;
    [SerializeField] Sprite sprSeatDown;
    [SerializeField] Sprite sprCallNormal;
    [SerializeField] Sprite sprCalling;
    [SerializeField] GameObject invitePrefab;
    /// <summary>
    /// Platform picked in the invite menu, kept until the asynchronous MobLink callback needs it;
    /// picking again before the callback arrives replaces it.
    /// </summary>
    PlatformType tempPlatform;

    [SerializeField] Image callRoomMember;   // 召集朋友
    [SerializeField] Image callCoolDown;
    [SerializeField] Button buttonReady;        // 准备
    [SerializeField] Text textBounty;           // 赏金
    [SerializeField] Text textRoomCardNum;      // 局卡数量
    [SerializeField] GameObject bubbleTip;      // 气泡提示框
    AudioSource audioSource;

    /// <summary>
    /// User ids that gifts were aimed at since the last StopSendAnim, filled by PlayGiftAnim.
    /// </summary>
    List<int> listId = new List<int>();

    void Awake()
    {
        // Stays null if the object has no AudioSource, and PlayJoinRoomAudio checks for that.
        audioSource = gameObject.GetComponent<AudioSource>();
    }
    private void OnEnable()
    {
        // The loudspeaker plays only when both the hall and the room sides report ready.
        if (NetManager.Instance().netLoudspeaker.HallLouderReady 
            && NetManager.Instance().netLoudspeaker.RoomLouderReady)
        {
            NetManager.Instance().netLoudspeaker.PlayLouder();
        }

        float coolDownTime = NetManager.Instance().userData.callRoomMemberCoolDownTime;

        // A value of 0 or less means no call has been recorded, so the button keeps whatever state
        // it already has.
        if (NetManager.Instance().userData.callRoomMemberRealTime>0)
        {
            // Remaining cooldown after time spent away from the room, e.g. 60 s cooldown with a
            // call 20 s ago gives t = 40; a negative t resets the button in CalledRoomMember.
            float t = coolDownTime - (Time.realtimeSinceStartup - NetManager.Instance().userData.callRoomMemberRealTime);
            CalledRoomMember(t);
        }        

        // 进入房间,竞技界面
        Transform competitionTransform = transform.Find("CompetitionInfo");
        // Always hidden on entry; RefreshCompetitionScores shows it again once the score reply is
        // handled.
        competitionTransform.gameObject.SetActive(false);
        if (NetManager.Instance().userData.competitionMode)
        {
            NetManager.Instance().netSendMsg.Send_CompetitionScore();
        }

        InitVoice();

        // Card count and ad count are fetched again on every enable, so values shown in the room
        // follow the server.
        WebSendMessage.Instance().SendGetMyGameCardNumService();

        WebSendMessage.Instance().SendAdGetCount();
    }

    #region 语音聊天

    public void InitVoice()
    {
        // Sets the icons first, then registers RefreshPlayIconVisible so later voice events only
        // update the per-seat speaking icons.
        RefreshVoiceStatus();
        GVoiceController.Instance().InitCallback(RefreshPlayIconVisible);
        GVoiceController.Instance().SetWatchMode(false);
    }
    /// <summary>
    /// Reads the current mic and speaker states and shows the matching on or off sprite for each
    /// button.
    /// </summary>
    public void RefreshVoiceStatus()
    {
        Transform micT = transform.Find("ImageBottomBg/ButtonMic");
        if (GVoiceController.Instance().GetMicStatus())
        {
            micT.GetComponent<Image>().sprite = sprMicOn;
        }
        else
        {
            micT.GetComponent<Image>().sprite = sprMicOff;
        }
        Transform speakerT = transform.Find("ImageBottomBg/ButtonSpeaker");
        if (GVoiceController.Instance().GetSpeakerStatus())
        {
            speakerT.GetComponent<Image>().sprite = sprSpeakerOn;
        }
        else
        {
            speakerT.GetComponent<Image>().sprite = sprSpeakerOff;
        }
    }
    #endregion

    /// <summary>
    /// Turns on the first count slots under root and turns off the rest; count must not exceed
    /// root.childCount, because GetChild runs for every index below count.
    /// </summary>
    void ResetRoomMembers(Transform root, int count)
    {
        for (int i = 0; i < count; i++)
        {
            Transform contentTransform = root.GetChild(i);
            contentTransform.gameObject.SetActive(true);
        }

        int remainCount = root.childCount;
        for (int i = count; i < remainCount; i++)
        {
            Transform contentTransform = root.GetChild(i);
            contentTransform.gameObject.SetActive(false);
        }
    }

    //点击 点击进入掀底牌界面
    public void OnClick_ImageTrump()
    {
        if (!NetManager.Instance().systemConfigData.isOpenGame)
        {
        }

        // Opens NotificationDlg under the scene Canvas; the isOpenGame check above does not change
        // that.
        Transform canvasT = GameObject.Find("Canvas").transform;
        Transform notificationDlgT = canvasT.Find("NotificationDlg");
        notificationDlgT.gameObject.SetActive(true);
    }

    // 点击返回 返回大厅
    public void OnClick_Return()
    {
        AudioManager.Instance().PlayBtnClick();
        // The leave request goes out and the voice callback is removed before the room UI is
        // hidden, so no later speaking update reaches this dialog.
        NetManager.Instance().RequestLeaveRoom();
        GVoiceController.Instance().ResetCallback();

        Transform canvasT = GameObject.Find("Canvas").transform;
        Transform hallBottomT = canvasT.Find("HallBottom");
        hallBottomT.gameObject.SetActive(true);
        Transform hallT = canvasT.Find("Hall");
        hallT.gameObject.SetActive(true);
        Transform roomT = canvasT.Find("Room");
        roomT.gameObject.SetActive(false);
        ToggleButtonController toggleButtonCtrl = buttonReady.GetComponent<ToggleButtonController>();
        // The ready toggle is only passed to ChangeButtonImage when it is on, so the room opens
        // next time from the off state.
        if (toggleButtonCtrl.isOn)
        {
            toggleButtonCtrl.ChangeButtonImage();
        }
        GiftAnimUtil.Instance().StopAllAnim();
    }

    // 点击观战
    public void OnClick_Watch()
    {
        AudioManager.Instance().PlayBtnClick();
        WebSendMessage.Instance().SendGetLookerListService(NetManager.Instance().userData.curRoomData.roomid);

        Transform watchT = transform.Find("Watch");
        watchT.gameObject.SetActive(true);
    }

    // 点击准备
    public void OnClick_Ready()
    {
        AudioManager.Instance().PlayBtnClick();
        // Current toggle state; the request below sends its inverse, so a press always asks for
        // the opposite of what is shown.
        bool ready = buttonReady.GetComponent<ToggleButtonController>().isOn;
        if (NetManager.Instance().userData.curRoomData.roomid == -1)
        {
            return;
        }
        RoomData data = NetManager.Instance().userData.curRoomData;
        if (data.roomid <= 0)
        {
            return;
        }

        // Only a user already in roomMemberDataList may ready up; everyone else sees a message and
        // nothing is sent.
        bool found = false;
        int userid = NetManager.Instance().userData.userid;
        List<RoomMemberData> regist = NetManager.Instance().userData.roomMemberDataList;
        for (int i = 0; i < regist.Count; i++)
        {
            if (regist[i].userid == userid)
            {
                found = true;
                break;
            }
        }

        if (!found)
        {
            CommonFunc.ShowMessage("未上座，无法准备");
            return;
        }

        WebSendMessage.Instance().SendReadyService(NetManager.Instance().userData.curRoomData.roomid, !ready);
    }

    // 点击上座
    public void OnClick_Seat()
    {
        AudioManager.Instance().PlayBtnClick();
        // Seated users send false (leave the seat) and unseated users send true (take a seat).
        bool registTemp = CheckSeatStatus();
        WebSendMessage.Instance().SendSeatService(NetManager.Instance().userData.curRoomData.roomid, !registTemp);
    }

    // 点击邀请
    public void OnClick_Invite()
    {
        AudioManager.Instance().PlayBtnClick();

        // 进入选择界面
        Transform tempT = transform.Find("InviteType");
        tempT.gameObject.SetActive(true);

        // Cached here because mobIdHandler uses the same GlobalListener after the MobLink reply.
        globalListener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        ShareSDK sdk = globalListener.sharesdk;
        // On phones, QQ and WeChat entries are hidden when ShareSDK reports the client as not
        // valid; on other platforms every entry stays as it is.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (!sdk.IsClientValid(PlatformType.QQ))
            {
                tempT.Find("Bg/Root/QQFriend").gameObject.SetActive(false);
                tempT.Find("Bg/Root/QQZone").gameObject.SetActive(false);
            }

            if (!sdk.IsClientValid(PlatformType.WeChat))
            {
                tempT.Find("Bg/Root/WeChatFriend").gameObject.SetActive(false);
                tempT.Find("Bg/Root/WeChatMoments").gameObject.SetActive(false);
            }
        }
    }

    public void OnClick_InviteType_Close()
    {
        AudioManager.Instance().PlayBtnClick();
        Transform tempT = transform.Find("InviteType");
        tempT.gameObject.SetActive(false);
    }

    public void OnClick_InviteType_GameFriend()
    {
        OnClick_InviteType_Close();
        // Creates a fresh Invite panel as a child of this dialog, keeping its local layout because
        // worldPositionStays is false.
        GameObject inviteObj = Instantiate(invitePrefab);
        inviteObj.name = "Invite";
        inviteObj.transform.SetParent(transform, false);
    }

    public void OnClick_InviteType_WeChatFriend()
    {
        OnClick_InviteType_Close();
        InitMobLinkParams(PlatformType.WeChat);
    }

    public void OnClick_InviteType_WeChatMoments()
    {
        OnClick_InviteType_Close();
        InitMobLinkParams(PlatformType.WeChatMoments);
    }

    public void OnClick_InviteType_QQFriend()
    {
        OnClick_InviteType_Close();
        InitMobLinkParams(PlatformType.QQ);
    }

    public void OnClick_InviteType_QQZone()
    {
        OnClick_InviteType_Close();
        InitMobLinkParams(PlatformType.QZone);
    }

    /// <summary>
    /// Stores the platform, packs game id, room id and password into a MobLink scene and asks for
    /// an id; the share itself happens in mobIdHandler.
    /// </summary>
    private void InitMobLinkParams(PlatformType platformType)
    {
        tempPlatform = platformType;

        UserData data = NetManager.Instance().userData;
        Hashtable hTable = new Hashtable();
        // Every value is passed as a string, including the numeric ids.
        hTable["gameid"] = data.gameid.ToString();
        hTable["roomid"] = data.curRoomData.roomid.ToString();
        hTable["password"] = data.curRoomData.password;
        MobLinkScene inviteScene = new MobLinkScene("Invite", hTable);
        MobLink.getMobId(inviteScene, mobIdHandler);
    }

    /// <summary>
    /// MobLink reply. A null or empty id shows a failure message; otherwise the id is shared
    /// through GlobalListener with the user's nickname, game name, room title and icon, on the
    /// platform stored in tempPlatform.
    /// </summary>
    void mobIdHandler(string mobid, string errorInfo)
    {
        Debug.Log("[moblink-unity]Received MobId: " + mobid + ", errorInfo: " + errorInfo);

        if (string.IsNullOrEmpty(mobid))
        {
            CommonFunc.ShowMessage("邀请失败，请稍后再试！");
        }
        else
        {
            UserData data = NetManager.Instance().userData;
            // 分享真实跳转链接
            globalListener.ShareSDK_InviteByQQAndWeChat(data.nickname, CommonFunc.GetGameChineseName(data.gameid)
                , data.curRoomData.title, data.iconurl, mobid, tempPlatform);
        }
    }

    public void OnClick_Share()
    {
        AudioManager.Instance().PlayBtnClick();
        // globalListener is normally set in OnClick_Invite; look it up here if that has not run yet.
        if (globalListener == null)
        {
            globalListener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        }
        globalListener.ShareSDK_Invite(false);
    }

    // 点击局卡
    public void OnClick_RoomCard()
    {
        // Only sends the request; the screen showing the card info is opened elsewhere when the
        // reply arrives.
        WebSendMessage.Instance().SendGetGameCardInfoService();
    }

    // 关闭/开启麦克风
    public void OnClick_Mic()
    {
        AudioManager.Instance().PlayBtnClick();
        Transform tempT = transform.Find("ImageBottomBg/ButtonMic");
        // The bool returned by SwitchMic picks the sprite: true shows sprMicOn, false shows
        // sprMicOff.
        if (GVoiceController.Instance().SwitchMic())
        {
            Image image = tempT.GetComponent<Image>();
            image.sprite = sprMicOn;
        }
        else
        {
            Image image = tempT.GetComponent<Image>();
            image.sprite = sprMicOff;
        }
    }

    // 关闭/开启扬声器
    public void OnClick_Speaker()
    {
        AudioManager.Instance().PlayBtnClick();
        Transform tempT = transform.Find("ImageBottomBg/ButtonSpeaker");
        // Same pattern as OnClick_Mic: the bool returned by SwitchSpeaker picks the speaker
        // sprite.
        if (GVoiceController.Instance().SwitchSpeaker())
        {
            Image image = tempT.GetComponent<Image>();
            image.sprite = sprSpeakerOn;
        }
        else
        {
            Image image = tempT.GetComponent<Image>();
            image.sprite = sprSpeakerOff;
        }
    }

    /// <summary>
    /// Voice callback. It only changes activeSelf when the value actually differs, and it clears
    /// the icon on any slot with no member or with a userid of 0 or less. It searches the
    /// top-level PlayerInfoRoot, or the nested one under Player2VS2Root in team mode.
    /// </summary>
    private void RefreshPlayIconVisible()
    {
        Transform playerRootT = transform.Find("PlayerInfoRoot");
        if (NetManager.Instance().userData.curRoomData.teamMode != 0)
        {
            playerRootT = transform.Find("Player2VS2Root/PlayerInfoRoot");
        }
        int count = playerRootT.childCount;
        Transform tempT = null;
        GameObject imageSpeakGo = null;
        RoomMemberItem memberItem = null;
        for (int i = 0; i < count; i++)
        {
            tempT = playerRootT.GetChild(i);
            // Every slot under the chosen root needs an ImageSpeak child and a RoomMemberItem.
            imageSpeakGo = tempT.Find("ImageSpeak").gameObject;

            memberItem = tempT.GetComponent<RoomMemberItem>();
            // roomMemberData is the value RefreshRoom last assigned, so the icons follow the seat
            // layout from the most recent refresh.
            if (memberItem.roomMemberData != null && memberItem.roomMemberData.userid > 0)
            {
                if (memberItem.roomMemberData.speakStatus != imageSpeakGo.activeSelf)
                {
                    imageSpeakGo.SetActive(memberItem.roomMemberData.speakStatus);
                }
            }
            else
            {
                if (imageSpeakGo.activeSelf)
                {
                    imageSpeakGo.SetActive(false);
                }
            }
        }
    }
    #region 召集好友
    public void OnClick_CallRoomMember()
    {
        AudioManager.Instance().PlayBtnClick();
        UserData data = NetManager.Instance().userData;
        // Sends the room id, password and title with the last argument fixed at 2; the cooldown
        // starts later, through CalledRoomMember.
        WebSendMessage.Instance().SendInviteRecentService(data.nickname, CommonFunc.GetGameChineseName(data.gameid), data.curRoomData.roomid
            , data.curRoomData.password, data.curRoomData.title, 2);
    }
    /// <summary>
    /// fTime is the cooldown still left. Inside (0, coolDownTime] the button is locked and the fill
    /// coroutine runs; any other value, including negative or too large, unlocks it at once.
    /// </summary>
    public void CalledRoomMember(float fTime)
    {
        float coolDownTime = NetManager.Instance().userData.callRoomMemberCoolDownTime;
        if( fTime > 0 && fTime <= coolDownTime)
        {
            callRoomMember.sprite = sprCalling;
            callRoomMember.GetComponent<Button>().interactable = false;
            callCoolDown.gameObject.SetActive(true);
            // E.g. a 60 s cooldown gives 60 / 200 = 0.3 s per fill step.
            this.coolDownWaits = new WaitForSeconds(coolDownTime / CD_FILL_COUNT);
            StartCoroutine(CallRoomMemberCoolDown(fTime));
        }
        else
        {
            callRoomMember.sprite = sprCallNormal;
            callRoomMember.GetComponent<Button>().interactable = true;
            callCoolDown.gameObject.SetActive(false);
        }
    }

    IEnumerator CallRoomMemberCoolDown(float fTime)
    {
        float coolDownTime = NetManager.Instance().userData.callRoomMemberCoolDownTime;
        // Steps still to run: with cooldown 60 and fTime 40, 200 / 60 * 40 = 133.3, truncated to
        // 133, so the loop runs i = 67..199.
        int index = (int)(CD_FILL_COUNT / coolDownTime * fTime);
        for (int i = CD_FILL_COUNT - index; i < CD_FILL_COUNT; i++)
        {
            // Fill drops by 0.005 per step and reaches 0 at i = 199; in the example it starts at
            // 0.995 - 67 * 0.005 = 0.66, about two thirds left.
            callCoolDown.fillAmount = 0.995f - i * 0.005f;
            yield return coolDownWaits;
        }
        // Reached after the last step, putting the button back the way the else branch of
        // CalledRoomMember does.
        callRoomMember.sprite = sprCallNormal;
        callRoomMember.GetComponent<Button>().interactable = true;
        callCoolDown.gameObject.SetActive(false);
    }
    #endregion

    // 聊天
    public void OnClick_Chat()
    {
        Transform chatTransf = this.transform.Find("Chat");
        chatTransf.gameObject.SetActive(true);
    }

    private void OnDisable()
    {
        // Ending the countdown here keeps the tween from running while the room is hidden.
        StopCountdown();
    }

    #region 刷新房间内容

    // 刷新房间标题,即游戏名
    public void RefreshRoomTitle(string strTitleName)
    {
        Transform titleTrans = transform.Find("ImageTop/Title");
        Text text = titleTrans.GetComponent<Text>();
        text.text = strTitleName;
    }

    // 根据座次布局玩家
    private List<RoomMemberData> GetArrangeRoomMemeberDataList(int maxSeat)
    {     
        List<RoomMemberData> listRaw = NetManager.Instance().userData.roomMemberDataList;
        List<RoomMemberData> list = new List<RoomMemberData>();
        for (int i = 0; i < maxSeat; i++)
        {
            for (int j = 0; j < listRaw.Count; j++)
            {
                if (listRaw[j].seatNum == i)
                {
                    list.Add(listRaw[j]);
                }
            }
            // A null goes in only when the list length still equals the seat index. Two members on
            // one seat therefore push later members one slot forward, and a following empty seat
            // gets no null, e.g. A and B on seat 0 with C on seat 2 in three seats gives [A, B,
            // C].
            if (list.Count == i)
            {
                list.Add(null);
            }
        }
        return list;
    }

    // 刷新房间
    public void RefreshRoom()
    {
        RoomData data = NetManager.Instance().userData.curRoomData;
        // No valid room, so nothing in the layout changes.
        if (data.roomid <= 0)
        {
            return;
        }

        List<RoomMemberData> list = GetArrangeRoomMemeberDataList(data.maxNum);

        Transform playerRootT = transform.Find("PlayerInfoRoot");
        Transform player2VS2RootT = transform.Find("Player2VS2Root");
        // Exactly one of the two layouts is active; team mode uses the PlayerInfoRoot nested
        // inside Player2VS2Root.
        playerRootT.gameObject.SetActive(data.teamMode == 0);
        player2VS2RootT.gameObject.SetActive(data.teamMode != 0);
        if (data.teamMode != 0)
        {
            playerRootT = player2VS2RootT.Find("PlayerInfoRoot");
        }
        ResetRoomMembers(playerRootT, data.maxNum);

        // 遍历所有玩家
        RoomMemberData _temp = null;
        // Slot i shows list[i]; the list length must stay within the slot count, since GetChild
        // runs for every entry.
        for (int i = 0; i < list.Count; i++)
        {
            _temp = list[i];
            Transform contentTransform = playerRootT.GetChild(i);
            // Stored on the slot so RefreshPlayIconVisible and the gift lookup can match slots to
            // users later.
            contentTransform.GetComponent<RoomMemberItem>().roomMemberData = _temp;
            if (_temp == null)    // 空座添加上座按钮
            {
                ResetItem(contentTransform);
            }
            else
            {
                RefreshItem(contentTransform, _temp);
            }
        }
        // 刷新座次按钮
        Transform registButtonT = transform.Find("ImageBottomBg/ButtonSeat");
        // Seated users see sprSeatDown and others see sprSeatUp, matching the request OnClick_Seat
        // will send.
        if (CheckSeatStatus())
        {
            registButtonT.GetComponent<Image>().sprite = sprSeatDown;
        }
        else
        {
            registButtonT.GetComponent<Image>().sprite = sprSeatUp;
        }

        // Refreshes that depend on the new member list run last: pending gift animations, ready
        // toggle, then bounty text.
        StopSendAnim();
        RefreshReadyButton();
        RefreshBounty();
    }

    /// <summary>
    /// True only when the local userid appears in roomMemberDataList; an empty list gives false.
    /// </summary>
    private bool CheckSeatStatus()
    {
        bool registTemp = false;
        List<RoomMemberData> listTemp = NetManager.Instance().userData.roomMemberDataList;
        if (listTemp.Count <= 0)
        {
            registTemp = false;
        }
        else
        {
            foreach (RoomMemberData data in listTemp)
            {
                if (data.userid == NetManager.Instance().userData.userid)
                {
                    registTemp = true;
                    break;
                }
            }
        }
        return registTemp;
    }

    /// <summary>
    /// Clears every per-player element of an empty slot, including the avatar through
    /// AsyncImageDownload.ResetImage.
    /// </summary>
    private void ResetItem(Transform child)
    {
        Text text = child.Find("TextName").GetComponent<Text>();
        text.text = string.Empty;
        text = child.Find("TextPower").GetComponent<Text>();
        text.text = string.Empty;
        child.Find("ImagePower").gameObject.SetActive(false);
        child.Find("ImageSpeak").gameObject.SetActive(false);
        child.Find("ImageReady").gameObject.SetActive(false);
        child.GetComponent<RoomMemberItem>().SetNumBg(false);
        child.Find("ImageTitle").gameObject.SetActive(false);
        child.Find("TextTitle").gameObject.SetActive(false);
        child.Find("ImageVIP").gameObject.SetActive(false);

        Transform iconT = child.Find("ButtonAvatar");
        Image image = iconT.GetComponent<Image>();
        AsyncImageDownload asyncImageDownload = iconT.GetComponent<AsyncImageDownload>();
        asyncImageDownload.ResetImage(image);
    }

    private void RefreshItem(Transform child, RoomMemberData data)
    {
        Text text = child.Find("TextName").GetComponent<Text>();
        text.text = data.nickName;
        // The local player's name is tinted green-cyan so it stands out from the white names of
        // others.
        if (data.userid == NetManager.Instance().userData.userid)
        {
            text.color = new Color(0f,1f,210/255f);
        }
        else
        {
            text.color = Color.white;
        }
        text = child.Find("TextPower").GetComponent<Text>();
        text.text = string.Format("战力:{0}", data.userGameData.standings.ToString());
        text.color = CommonFunc.GetColorByPower(data.userGameData.standings);
        child.Find("ImagePower").gameObject.SetActive(true);
        // vip
        child.Find("ImageVIP").gameObject.SetActive(data.isvip);
        // 准备
        RoomMemberItem roomMemberItem = child.GetComponent<RoomMemberItem>();
        roomMemberItem.SetReadyImage(data.offLine, data.readyStatus);
        roomMemberItem.SetNumBg(data.userid == NetManager.Instance().userData.userid);
        // 皮肤
        if (data.skinUrlList.Count > 0)
        {
            Transform iconT = child.Find("ButtonAvatar");
            Image image = iconT.GetComponent<Image>();
            AsyncImageDownload asyncImageDownload = iconT.GetComponent<AsyncImageDownload>();
            asyncImageDownload.SetAsyncImage(data.skinUrlList[0], image);
        }
        // 称号
        Transform titleT = child.Find("TextTitle");
        Transform imageTitleT = child.Find("ImageTitle");
        // A null or empty title hides both the title text and its background image.
        if (string.IsNullOrEmpty(data.title))
        {
            titleT.gameObject.SetActive(false);
            imageTitleT.gameObject.SetActive(false);
        }
        else
        {
            titleT.gameObject.SetActive(true);
            imageTitleT.gameObject.SetActive(true);
            titleT.GetComponent<Text>().text = data.title;
        }

    }

    // 刷新准备按钮
    private void RefreshReadyButton()
    {
        // Looks up the local user's own member entry; null means the user is not in the room's
        // member list.
        RoomMemberData data = NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid);
        if (data == null)
        {
            ToggleButtonController toggleButtonCtrl = buttonReady.GetComponent<ToggleButtonController>();
            // Not in the member list: isOn is forced to true before ChangeButtonImage runs.
            toggleButtonCtrl.isOn = true;
            toggleButtonCtrl.ChangeButtonImage();
        }
        else
        {
            ToggleButtonController toggleButtonCtrl = buttonReady.GetComponent<ToggleButtonController>();
            // ChangeButtonImage is called only when the server's ready state differs from the
            // toggle, so matching states leave the button alone.
            if (data.readyStatus != toggleButtonCtrl.isOn)
            {
                toggleButtonCtrl.ChangeButtonImage();
            }

        }
    }

    public void RefreshBounty()
    {
        textRoomCardNum.text = string.Format("x{0}", NetManager.Instance().userData.roomCardNum);
        textBounty.text = "每局游戏需额外消耗局卡 * 1或40金币";
        // Bounty rules are looked up by the current game id; when none exist or no item matches,
        // the default text set just above stays.
        BountyInfos bounties = NetManager.Instance().userData.GetBountyInfoByGameID(NetManager.Instance().userData.gameid);
        if (bounties != null)
        {
            int bountyId = NetManager.Instance().userData.curRoomData.bountyID;
            for (int j = 0; j < bounties.bountyInfoItemList.Count; j++)
            {
                // The first item whose bountyid equals the room's bountyID is used, and the search
                // stops there.
                if (bounties.bountyInfoItemList[j].bountyid == bountyId)
                {
                    BountyInfoItem temp = bounties.bountyInfoItemList[j];
                    // A rate of 0 selects the text without a points-to-gold ratio; any other rate
                    // is shown as gold per point.
                    if (temp.rate == 0)
                    {
                        textBounty.text = string.Format("基础赏金：{0}；上限：{1}； 不计分差\n每局游戏需额外消耗局卡*1或40金币", temp.basereward, temp.maxreward);
                    }
                    else
                    {
                        textBounty.text = string.Format("基础赏金：{0}；上限：{1}；赔率：1分{2}金\n每局游戏需额外消耗局卡*1或40金币", temp.basereward, temp.maxreward, temp.rate);
                    }

                    break;
                }
            }
        }
    }

    // 关闭倒计时
    public void StopCountdown()
    {
        // When no countdown was ever created, the Countdown object is left as it is.
        if (seq != null)
        {
            seq.Kill();
            Transform child = transform.Find("Countdown");
            child.gameObject.SetActive(false);
        }
    }
    #endregion

    internal void ShowCancelReady(bool bReady, string sNickName)
    {
        // A cancel message appears only when someone un-readies while the countdown tween is still
        // active.
        if (!bReady && null != seq && seq.IsActive())
        {
            CommonFunc.ShowMessage(sNickName+"取消了准备");
        }
    }

    #region 播放礼物动画
    public void ShowGift()
    {
        // GameObject.Find only returns active objects, so nothing opens when the Room canvas is
        // hidden.
        GameObject canvasObj = GameObject.Find("Canvas/Room");
        if (canvasObj == null)
        {
            return;
        }
        Transform child = canvasObj.transform.Find("ImageGift");
        child.gameObject.SetActive(true);
        child.GetComponent<GiftDlg>().Refresh();
    }

    public void PlayGiftAnim(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }

        // The target id is kept for StopSendAnim, which runs on the next RefreshRoom.
        listId.Add(receiveGiftData.targetuserid);

        // Gifts sent by the local user use the GiftDlg send animation; all other gifts fly between
        // seats.
        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            PlaySendGiftAnim(receiveGiftData);
        }
        else
        {
            PlayReceiveGiftAnim(receiveGiftData);
        }
    }
    //大厅发送礼物
    public void PlaySendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }
        // Found only while ImageGift is active, so the animation is skipped when the gift panel is
        // closed.
        GameObject giftObj = GameObject.Find("Canvas/Room/ImageGift");
        if(giftObj != null)
        {
            GiftDlg giftDlg = giftObj.GetComponent<GiftDlg>();
            if (giftDlg != null)
            {
                giftDlg.StartHallSendGiftAnim(receiveGiftData);
            }
        }
    }

    //房间收到消息
    public void PlayReceiveGiftAnim(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }

        // 获取一号玩家位置
        Transform from = null;
        // 获取二号玩家位置
        Transform to = null;

        // 获取两座玩家坐标
        Transform PlayerInfoRootT = this.transform.Find("PlayerInfoRoot").transform;
        // Only the top-level PlayerInfoRoot is searched, and a slot can match both sender and
        // receiver.
        if (PlayerInfoRootT != null)
        {
            for (int i = 0; i < PlayerInfoRootT.childCount; i++)
            {
                Transform childT = PlayerInfoRootT.GetChild(i);
                RoomMemberItem item = childT.GetComponent<RoomMemberItem>();
                if (item != null)
                {
                    // 获取发送方
                    if (item.IsMySelf(receiveGiftData.userid))
                    {
                        from = childT;
                    }
                    // 获取接收方
                    if (item.IsMySelf(receiveGiftData.targetuserid))
                    {
                        to = childT;
                    }
                }
            }
        }

        // 播放对战或者组队动画
        if (from != null && to != null)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(from.position, to.position, receiveGiftData.giftid);
        }
        // Sender not seated but receiver found: the animation starts and ends on the receiver;
        // with no receiver seat nothing plays.
        if (from == null && to != null)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(to.position, to.position, receiveGiftData.giftid);
        }
    }

    /// <summary>
    /// For each recorded target id, StopSendAinm is called once for every room member whose userid
    /// differs from it, e.g. one id and three members, two of them other users, gives two calls;
    /// the recorded ids are then cleared.
    /// </summary>
    private void StopSendAnim() {

        foreach (int tempId in listId)
        {
            List<RoomMemberData> list = NetManager.Instance().userData.roomMemberDataList;
            for (int i = 0; i < list.Count; i++)
            {
                if (tempId != list[i].userid)
                {
                    GameObject canvasObj = GameObject.Find("Canvas/Room/ImageGift");
                    if (canvasObj != null)
                    {
                        GiftDlg giftDlg = canvasObj.GetComponent<GiftDlg>();
                        if (giftDlg != null)
                        {
                            giftDlg.StopSendAinm();
                        }
                    }
                }
            }
        }
        listId.Clear();
    }
    #endregion

    #region 播放声音
    public void PlayJoinRoomAudio()
    {
        // Null when the object has no AudioSource, in which case no sound plays.
        if(audioSource != null)
        {
            audioSource.Play();
        }
    }
    #endregion

    #region 刷新对战界面
    public void RefreshCompetitionScores()
    {
        Transform competitionTransform = transform.Find("CompetitionInfo");
        // The panel's visibility follows competitionMode on every call, even when the text below
        // is not rebuilt.
        competitionTransform.gameObject.SetActive(NetManager.Instance().userData.competitionMode);

        CompetitionScores scores = NetManager.Instance().userData.competitionScores;
        // 刷新对战界面

        Transform competitionTextTransform = transform.Find("CompetitionInfo/Text");
        // With an empty score list the previous text stays.
        if (competitionTextTransform != null && scores.raceScoreList.Count > 0)
        {
            int count = scores.raceScoreList[0].maxracecount;
            // The match length comes from the first entry; a count of 5 gives ceil(2.5) = 3, read
            // as best of 5, first to 3.
            string mStrScoreInfo = string.Format("赛制：<color=#00fcffFF>{0}局{1}胜制</color>\n", count, Mathf.Ceil(count*0.5f));

            for (int idx = 0;idx< scores.raceScoreList.Count;idx++)
            {
                if(idx == 0)
                {
                    // Names are joined with a coloured VS, e.g. "A  VS B" for two players.
                    mStrScoreInfo = string.Format("{0}{1} ", mStrScoreInfo, scores.raceScoreList[idx].nickName);
                }
                else
                {
                    mStrScoreInfo = string.Format("{0} <color=#00fcff>VS</color> {1}",  mStrScoreInfo,scores.raceScoreList[idx].nickName);
                }
                
            }
            for (int idx = 0; idx < scores.raceScoreList.Count; idx++)
            {
                if(idx == 0)
                {
                    // The score line opens a colour tag that stays open until the closing tag
                    // added after the loop, e.g. "1 : 2".
                    mStrScoreInfo = string.Format("{0}\n当前比分 <color=#00fcffFF>{1}", mStrScoreInfo, scores.raceScoreList[idx].wincount);
                }
                else
                {
                    mStrScoreInfo = string.Format("{0} : {1}", mStrScoreInfo, scores.raceScoreList[idx].wincount);
                }
            }
            mStrScoreInfo = string.Format("{0}</color>", mStrScoreInfo);
            competitionTextTransform.GetComponent<Text>().text = mStrScoreInfo;
        }

    }
    #endregion

    #region 房间内气泡提示动画
    public void AnimBubbleTip()
    {
        bubbleTip.gameObject.SetActive(true);
        // Ends any running bounce first, so repeated calls never stack tweens.
        bubbleTip.transform.DOKill();
        // The y is read after the kill, so a call made mid-bounce starts from wherever the tip
        // stopped.
        float y = bubbleTip.transform.localPosition.y;
        // Moves 30 units up in 0.3 s and back without end, since -1 loops forever and Yoyo
        // reverses each loop.
        bubbleTip.transform.DOLocalMoveY(y + 30, 0.3f).SetLoops(-1, LoopType.Yoyo);
    }
    public void HideBubbleTip()
    {
        bubbleTip.gameObject.SetActive(false);
        // Hides the tip and stops the endless bounce started in AnimBubbleTip.
        bubbleTip.transform.DOKill();
    }
    #endregion
}
