/*
 * Runs the main table screen of the card game. On Awake it adapts the canvas scaler to wide
 * screens, then InitUI runs the one-time setup in Recv_InitGameData once player data exists and
 * the network layer holds a NetRecvMsgLoveLetter. That setup picks the run mode kept in the static
 * LLData.runMode (AI, PlayVideo, Net or Watch), sets the give-up, return, mic, speaker and chat
 * buttons to match, then InitGameUI has LLReadyCardRootController build the pile and deal. Between
 * rounds OverTurnClearGameUI empties the card parents and OverTurnInitGameUI deals again.
 * OnDestroy resets the shared LLData state and mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class LLGame : MonoBehaviour
{
    public Transform darkCard;
    public Transform readyCardRoot;
    public Transform RoundTextRoot;
    public Transform playerRoot;
    public Transform tipsRoot;
    public Transform handCardRoot;
    public Transform abandonCardRoot;
    public Transform guardGuessRoot;
    public Transform removeCardRoot;

    [HideInInspector]
    public GameObject toPlayer;     // 出牌给谁
    public Material mat;

    /// <summary>
    /// Set by Recv_InitGameData on its first run. While it is true, InitUI and any later
    /// Recv_InitGameData call do nothing, so the table is set up only once per instance.
    /// </summary>
    [HideInInspector]
    public bool isInit;
    /// <summary>
    /// True while a message box instance is on screen. ShowLLMessageBox queues new text instead of
    /// opening a second box, and the box's ondestroy callback clears this flag.
    /// </summary>
    private bool bMessageIsShown;

    [SerializeField]
    private Sprite sprSpeakOff;
    [SerializeField]
    private Sprite sprSpeakOn;

    [SerializeField]
    private Sprite sprLouderOff;
    [SerializeField]
    private Sprite sprLouderOn;

    [SerializeField]
    private GameObject panelConfirmPrefab;
    public GameObject panelPlayResultPrefab;
    [SerializeField]
    private GameObject ShowCardStackPrefab;
    [SerializeField]
    private GameObject MessageBoxPrefab;

    [SerializeField]
    private GameObject giveUpBtn;
    [SerializeField]
    private GameObject returnBtn;

    public Sprite sprSeatNumImgMe;
    public Sprite sprSeatNumImgOther;

    /// <summary>
    /// Card prefabs searched by GetCardPrefab, either by the cardCode on their LLCard component or
    /// by GameObject name.
    /// </summary>
    public GameObject[] cardsList;

    /// <summary>
    /// First-in, first-out texts waiting for the current message box to close. One item is taken
    /// each time a box is destroyed.
    /// </summary>
    Queue<string> messagequeue = new Queue<string>();
    #region ================================================================================ Struct
    /// <summary>
    /// Fixed scales and sizes that card placement code reads. Each getter returns a new struct
    /// value, so a caller can change its copy without affecting anyone else.
    /// </summary>
    public Vector3 HandCardScale
    {
        get { return Vector3.one; }
    }

    public Vector3 DragCardScale
    {
        get { return Vector3.one; }
    }

    public Vector3 CompareCardScale
    {
        get { return new Vector3(1.31f, 1.31f, 1.31f); }
    }

    public Vector3 SingleCardOnPlayerScale
    {
        get { return new Vector3(1.31f, 1.31f, 1.31f); }
    }

    public Vector3 SingleCardScale
    {
        get { return new Vector3(2f, 2f, 2f); }
    }

    public Vector3 PlayerRootCardScale
    {
        get { return new Vector3(0.276f, 0.276f, 0.276f); }
    }

    public Vector3 AbandonCardScale
    {
        get { return new Vector3(0.276f, 0.276f, 0.276f); }
    }

    public Vector3 ReadyCardScale
    {
        get { return new Vector3(0.21f, 0.21f, 0.21f); }
    }

    public Vector2 CardSize
    {
        get { return new Vector2(191f, 290f); }
    }

    public Vector2 CardColliderSize
    {
        get { return new Vector2(4f,4f); }
    }
    #endregion

    /// <summary>
    /// FitScreen runs before StartGame so the scaler setting is in place before InitUI builds the
    /// table.
    /// </summary>
    private void Awake()
    {
        FitScreen();
        StartGame();
    }
    /// <summary>
    /// Example: 2340x1080 gives about 2.17, so matchWidthOrHeight becomes 1. 1920x1080 gives about
    /// 1.78, which keeps the value set in the inspector.
    /// </summary>
    private void FitScreen()
    {
        // 宽高比大于等于1.8，采用确定宽适配
        if ((float)Screen.width / (float)Screen.height >= 1.8f)
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
        }
    }

    public void StartGame()
    {
        InitUI();
    }

    /// <summary>
    /// Background music starts in Start, after Awake has run the setup.
    /// </summary>
    private void Start()
    {
        LLAudioManager.Instance().PlayBackgroundMusic(2.0f);
    }

    #region ================================================================================ 初始化游戏界面
    /// <summary>
    /// 一开始进入游戏调用的UI初始化
    /// </summary>
    public void InitUI()
    {
        // The replay mode is read here, before Recv_InitGameData may overwrite LLData.runMode, and
        // is passed in as isPlayVideo.
        bool isStrongPlayVideo = LLData.runMode == LLRunMode.PlayVideo;

        if (!isInit && LLData.Instance().allPlayerData.Count > 0)
        {
            NetRecvMsgLoveLetter nsm = null;
            if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgLoveLetter)
            {
                nsm = (NetRecvMsgLoveLetter)NetManager.Instance().netRecvMsg.gameRecvMsg;
            }
            if (nsm != null)
            {
                Recv_InitGameData(nsm.MessageEndCallback, LLData.Instance().isRecoverGame, isStrongPlayVideo);
            }
        }
    }
    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="isRecoverGame">是否是恢复游戏</param>
    public void Recv_InitGameData(System.Action initDataCallback = null, bool isRecoverGame = false, bool isPlayVideo = false)
    {
        if (isInit)
        {
            return;
        }

        // The flag is set before any work, so a call made while setup is running returns at once.
        isInit = true;

        Transform talkButton = transform.Find("ButtonSpeak");
        Transform loudButton = transform.Find("ButtonLouder");

        // Brings the button sprites in line with the voice controller's current mic and speaker
        // state, and only when a controller instance exists.
        if (GVoiceController.Instance())
        {
            if (GVoiceController.Instance().GetMicStatus())
            {
                talkButton.GetComponent<Image>().sprite = sprSpeakOn;
            }
            else
            {
                talkButton.GetComponent<Image>().sprite = sprSpeakOff;
            }

            if (GVoiceController.Instance().GetSpeakerStatus())
            {
                loudButton.GetComponent<Image>().sprite = sprLouderOn;
            }
            else
            {
                loudButton.GetComponent<Image>().sprite = sprLouderOff;
            }
        }

        // A player with userid 0 is the robot. SwitchMic and SwitchSpeaker flip the current state,
        // so each one is called only when its status reports on; this leaves both off.
        if (LLData.Instance().GetPlayerDataWithUserid(0) != null)
        {
            // 设置下谁在玩游戏
            LLData.runMode = LLRunMode.AI;
            giveUpBtn.SetActive(true);
            returnBtn.SetActive(false);

            // 人机模式不能说话所以关掉语音
            if (GVoiceController.Instance().GetMicStatus())
            {
                GVoiceController.Instance().SwitchMic();
                talkButton.GetComponent<Image>().sprite = sprSpeakOff;
            }

            if (GVoiceController.Instance().GetSpeakerStatus())
            {
                GVoiceController.Instance().SwitchSpeaker();
                loudButton.GetComponent<Image>().sprite = sprLouderOff;
            }
            talkButton.gameObject.SetActive(false);
            loudButton.gameObject.SetActive(false);
        }

        // A replay replaces any AI mode set above. The index from LLData's player order is used
        // directly in roomMemberDataList, so both lists must follow the same seat order.
        if (isPlayVideo)
        {
            // 设置下谁在玩游戏
            LLData.runMode = LLRunMode.PlayVideo;
            giveUpBtn.SetActive(false);
            returnBtn.SetActive(false);

            // 查找玩家是否在房间里 , 如果不在房间里，就获取房间的第一号玩家
            int index = LLData.GetPlayerIndex(NetManager.Instance().userData.userid);
            RoomMemberData rmd;
            if (index != -1)
            {
                rmd = NetManager.Instance().userData.roomMemberDataList[index];
            }
            else
            {
                rmd = NetManager.Instance().userData.roomMemberDataList[0];
            }
            LLData.Instance().watchUserid = rmd.userid;

            talkButton.gameObject.SetActive(false);
            loudButton.gameObject.SetActive(false);
        } 
        else 
        {
            // 设置下谁在玩游戏
            RoomMemberData rmd = NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid);

            // Example: with 2 room members the give-up button is shown; with 3 it is hidden.
            if (rmd != null && LLData.runMode != LLRunMode.AI)
            {
                LLData.runMode = LLRunMode.Net;
                returnBtn.SetActive(false);
                // 两人及以下的时候才开启退出按钮
                if (NetManager.Instance().userData.roomMemberDataList.Count <= 2)
                {
                    giveUpBtn.SetActive(true);
                }
                else
                {
                    giveUpBtn.SetActive(false);
                }

                talkButton.gameObject.SetActive(true);
                loudButton.gameObject.SetActive(true);
            }
            else if (LLData.runMode != LLRunMode.AI)
            {
                // A watcher starts on the first room member's seat, and both watchUserid and
                // nextwatchUserid point there. The mic is forced off, but the voice buttons stay
                // visible.
                LLData.runMode = LLRunMode.Watch;
                RoomMemberData RMD = NetManager.Instance().userData.roomMemberDataList[0];
                LLData.Instance().watchUserid = RMD.userid;
                LLData.Instance().nextwatchUserid = RMD.userid;
                giveUpBtn.SetActive(false);
                returnBtn.SetActive(true);
                if (GVoiceController.Instance().GetMicStatus())
                {
                    GVoiceController.Instance().SwitchMic();
                }
                talkButton.GetComponent<Image>().sprite = sprSpeakOff;
                talkButton.gameObject.SetActive(true);
                loudButton.gameObject.SetActive(true);
            }
        }

        // Among the four modes set above, chat is hidden only in PlayVideo.
        transform.Find("ButtonChat").gameObject.SetActive(LLData.runMode == LLRunMode.Net || LLData.runMode == LLRunMode.Watch || LLData.runMode == LLRunMode.AI);

        // The recover flag is cleared, so the offline markers are refreshed only on this first
        // setup after a recovery.
        if (isRecoverGame)
        {
            LLData.Instance().isRecoverGame = false;
            RefreshAllMembersOffLine();
        }

        // Dealing starts only after the mode and buttons have been set.
        InitGameUI(initDataCallback);
    }
    /// <summary>
    /// Refreshes the player panels, hides unused seats and aligns the two-player layout. It then
    /// calls LLReadyCardRootController in this order: removed card, draw pile sized by
    /// paiduicards.Count, then dealing to players, which ends with the callback.
    /// </summary>
    public void InitGameUI(System.Action initDataCallback = null)
    {
        abandonCardRoot.gameObject.SetActive(true);
        playerRoot.GetComponent<LLPlayerRoot>().UI_RefreshPlayerData();
        HideOtherPlayer();
        SetTwoPlayerPosition();
        if (LLData.Instance().isOpenInteraction) ShowTips("你的回合，请出牌");

        Transform removeCardRoot = transform.Find("RemoveCardRoot");

        // 在初始化牌堆的时候就显示切的牌，解决第一次碰不到切牌的问题
        removeCardRoot.Find("RemoveCard").gameObject.SetActive(true);

        readyCardRoot.GetComponent<LLReadyCardRootController>().InitRemoveCard();
        readyCardRoot.GetComponent<LLReadyCardRootController>().InitReadyRootCard(LLData.Instance().paiduicards.Count);
        readyCardRoot.GetComponent<LLReadyCardRootController>().InitPlayerRootCard(initDataCallback);
    }
    /// <summary>
    /// 清除除了玩家数据外的所有游戏数据
    /// </summary>
    public void OverTurnClearGameUI()
    {
        Transform removeCard = transform.Find("RemoveCardRoot/RemoveCard");

        foreach (Transform child in removeCard)
        {
            GameObject.Destroy(child.gameObject);
        }
        removeCard.DetachChildren();

        Transform removeCardTwo = transform.Find("RemoveCardRoot/RemoveCardForTwo");
        foreach (Transform child in removeCardTwo)
        {
            GameObject.Destroy(child.gameObject);
        }
        removeCardTwo.DetachChildren();


        foreach (Transform child in handCardRoot)
        {
            GameObject.Destroy(child.gameObject);
        }
        handCardRoot.DetachChildren();

        foreach (Transform item in playerRoot)
        {
            foreach (Transform card in item.Find("PlayerCard"))
            {
                GameObject.Destroy(card.gameObject);
            }
            item.Find("PlayerCard").DetachChildren();
        }
        abandonCardRoot.GetComponent<LLAbandonCardController>().ClearAbandonTopImage();
        readyCardRoot.GetComponent<LLReadyCardRootController>().ClearReadyRoot();
    }
    /// <summary>
    /// 进入一轮新游戏时刷新发牌堆
    /// </summary>
    public void OverTurnInitGameUI(System.Action overTurnInitCallback = null)
    {

        if (LLData.Instance().isOpenInteraction) ShowTips("你的回合，请出牌");

        readyCardRoot.GetComponent<LLReadyCardRootController>().InitRemoveCard();
        readyCardRoot.GetComponent<LLReadyCardRootController>().InitReadyRootCard(LLData.Instance().paiduicards.Count);
        readyCardRoot.GetComponent<LLReadyCardRootController>().InitPlayerRootCard(overTurnInitCallback);
    }
    /// <summary>
    /// 刷新玩家壳牌状态
    /// </summary>
    public void RefreshAllPlayerGameUI(List<int> scoreuserids = null)
    {
        for (int i = 0; i < LLData.Instance().allPlayerData.Count; i++)
        {
            Transform player = playerRoot.Find(i.ToString());
            LLPlayer llP = player.GetComponent<LLPlayer>();
            llP.OverTurnRefreshPlayer();
            if (scoreuserids != null && scoreuserids.Contains(LLData.Instance().allPlayerData[i].userid))
            {
                llP.PlayGetScoreExf();
            }
        }
    }
    #endregion

    #region ================================================================================ 扑克牌实例化
    /// <summary>
    /// 扑克牌实例化
    /// </summary>
    /// <param name="cardCode">扑克牌ID</param>
    /// <returns></returns>
    public GameObject GetCardPrefab(int cardCode)
    {
        foreach (var item in cardsList)
        {
            LLCard llC = item.GetComponent<LLCard>();
            if (llC == null)
            {
                return null;
            }

            if (llC.cardCode == cardCode)
            {
                return item;
            }
        }
        return null;
    }
    /// <summary>
    /// Exact name comparison; the first match in cardsList wins, and null is returned when no name
    /// matches.
    /// </summary>
    public GameObject GetCardPrefab(string cardName)
    {
        foreach (var item in cardsList)
        {
            if (item.name == cardName)
            {
                return item;
            }
        }
        return null;
    }
    /// <summary>
    /// 不现实玩家数据时候的隐藏
    /// </summary>
    public void HideOtherPlayer()
    {
        for (int i = LLData.Instance().allPlayerData.Count; i < 4; i++)
        {
            Transform player = transform.Find(string.Format("PlayerRoot/{0}", i));
            player.gameObject.SetActive(false);
            player.localPosition = new Vector3(player.localPosition.x, player.localPosition.y, 0);
        }
    }
    /// <summary>
    /// With exactly two players, both seats are moved to the world height of the discard pile's
    /// TopImage, at z 0. x is kept.
    /// </summary>
    public void SetTwoPlayerPosition()
    {
        if (LLData.Instance().allPlayerData.Count == 2)
        {
            Transform player1 = transform.Find(string.Format("PlayerRoot/0"));
            Transform player2 = transform.Find(string.Format("PlayerRoot/1"));

            Transform topCard = abandonCardRoot.Find("TopImage");
            player1.position = new Vector3(player1.position.x, topCard.position.y, 0);
            player2.position = new Vector3(player2.position.x, topCard.position.y, 0);
        }
    }
    #endregion

    #region ================================================================================ UI方面的刷新
    /// <summary>
    /// The robot has no room member entry, so a placeholder with userid 0 is built for it. Players
    /// missing from the room member list are skipped. Each seat is found by the userid's index in
    /// LLData.
    /// </summary>
    public void RefreshAllMembersOffLine()
    {
        RoomMemberData rmd = null;
        for (int i = 0; i < LLData.Instance().allPlayerData.Count; i++)
        {
            LLPlayerData pd = LLData.Instance().allPlayerData[i];
            if (pd.userid == 0) // 机器人userid = 0
            {
                rmd = new RoomMemberData()
                {
                    skinUrl = string.Empty,
                    nickName = "机器人",
                    isvip = false,
                    userid = 0,
                };
            }
            else
            {
                rmd = NetManager.Instance().userData.GetRoomMemberDataByUserID(pd.userid);
            }

            if (rmd != null)
            {
                Transform player = transform.Find("PlayerRoot/" + LLData.GetPlayerIndex(rmd.userid));
                Transform offline = player.Find("OfflineImage");
                offline.gameObject.SetActive(rmd.offLine);
            }
        }
    }
    /// <summary>
    /// Room member i drives the speaking indicator of seat i, so both lists must follow the same
    /// order. Seats beyond the member count keep whatever indicator state they had.
    /// </summary>
    public void RefreshSpeakerStatus()
    {
        List<RoomMemberData> rmds = NetManager.Instance().userData.roomMemberDataList;
        Transform player_root = transform.Find("PlayerRoot");
        Transform p;
        Transform louder;
        for (int i = 0; i < 4; i++)
        {
            p = player_root.Find(i.ToString());
            louder = p.Find("Louder");
            if (i < rmds.Count)
            {
                louder.gameObject.SetActive(rmds[i].speakStatus);
            }
        }
    }
    #endregion

    #region ================================================================================ 语音相关

    /// <summary>
    /// 放弃游戏
    /// </summary>
    public void GiveUp()
    {
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.commonButton);
        LLConfirmController.CreateWithContentAndAction(ConfirmType.Giveup, panelConfirmPrefab, () =>
        {
            // 如果在玩家列表里面，发送断开游戏的消息
            int index = LLData.GetPlayerIndex(NetManager.Instance().userData.userid);
            if (index != -1)
            {
                NetManager.Instance().netSendMsg.loveLetter.Send_Giveup();
            }
            else // 如果这个玩家不在游戏里面，游戏结束会直接退出，所以这里直接退出游戏就好了。并且，人机模式也要直接退出游戏，与断开游戏分开。
            {
                LLData.Instance().ResetData();
                LLData.runMode = LLRunMode.Net;
                NetManager.Instance().RequestLeaveRoom();
                NetManager.Instance().userData.bIsPlaying = false;
                SceneManager.LoadScene("Hall");
            }
        }, null);
    }
    /// <summary>
    /// 返回游戏大厅
    /// </summary>
    public void ReturnBtnClick()
    {
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.commonButton);
        LLConfirmController.CreateWithContentAndAction(ConfirmType.Return, panelConfirmPrefab, () =>
        {
            LLData.Instance().ResetData();
            LLData.runMode = LLRunMode.Net;
            NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
        }, null);
    }

    /// <summary>
    /// 打开或者关闭麦克风点击回调
    /// </summary>
    public void OnClick_Mic()
    {
        if (LLData.runMode == LLRunMode.Watch)
        {
            GetLLGameScript().ShowLLMessageBox("旁观玩家不能发言");
            return;
        }

        if (LLData.runMode == LLRunMode.PlayVideo)
        {
            GetLLGameScript().ShowLLMessageBox("播放战报不能发言");
            return;
        }

        if (LLData.runMode == LLRunMode.AI)
        {
            GetLLGameScript().ShowLLMessageBox("人机对战不能发言");
            return;
        }

        Transform talkButton = transform.Find("ButtonSpeak");

        if (talkButton == null)
        {
            return;
        }

        if (GVoiceController.Instance().SwitchMic())
        {
            talkButton.GetComponent<Image>().sprite = sprSpeakOn;
        }
        else
        {
            talkButton.GetComponent<Image>().sprite = sprSpeakOff;

        }
    }

    /// <summary>
    /// 打开关闭扬声器点击回调
    /// </summary>
    public void OnClick_Louder()
    {
        Transform loudButton = transform.Find("ButtonLouder");

        if (loudButton == null)
        {
            return;
        }

        if (GVoiceController.Instance().SwitchSpeaker())
        {
            loudButton.GetComponent<Image>().sprite = sprLouderOn;
        }
        else
        {
            loudButton.GetComponent<Image>().sprite = sprLouderOff;
        }
    }
    #endregion

    public void OnClick_Chat()
    {
        // 点击互动发送按钮事件
        string para = CommonFunc.GetChatParentPathInScene();
        CommonFunc.ShowChatDlg(para);
    }

    #region ================================================================================ 发送接收礼物
    /// <summary>
    /// 头像点击事件的response
    /// </summary>
    /// <param name="index">被点击头像的玩家序号</param>
    public void AvatarClick(int index)
    {
        ShowGiftPanel(index);
    }
    /// <summary>
    /// 显示gift面板
    /// </summary>
    /// <param name="index">目标玩家序号</param>
    private void ShowGiftPanel(int index)
    {
        if (LLData.runMode == LLRunMode.PlayVideo || LLData.runMode == LLRunMode.AI)
        {
            return;
        }

        GameObject cv = GameObject.Find("Canvas");

        if (cv == null)
        {
            return;
        }

        // 打开赠送礼物界面
        Transform giftPanel = cv.transform.Find("ImageGift");

        GiftDlg gd = giftPanel.GetComponent<GiftDlg>();
        if (gd != null)
        {
            List<RoomMemberData> rmds = NetManager.Instance().userData.roomMemberDataList;
            if (index >= rmds.Count)
            {
                return;
            }
            RoomMemberData rmd = rmds[index];
            
            if(LLData.runMode == LLRunMode.AI && rmd.userid==0)
            {
                GetLLGameScript().ShowLLMessageBox("对不起，机器人拒绝接受任何礼物。");
                return;
            }
            gd.ShowDialogGift(rmd.userid);
        }
    }
    /// <summary>
    /// 开始发送礼物动画
    /// </summary>
    /// <param name="receiveGiftData">用来开始发送动画的数据</param>
    public void StartLLSendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        GameObject cv = GameObject.Find("ImageGift");
        if (cv == null)
        {
            return;
        }
        GiftDlg gd = cv.GetComponent<GiftDlg>();
        Transform tr = cv.transform.Find(string.Format(@"BoomGiftInfo/ImageGiftInfos/Gift{0}/Button{0}",gd.btn_click_index)).transform;
        int index = LLData.GetPlayerIndex(receiveGiftData.targetuserid);
        Transform playerBg = transform.Find("PlayerRoot");
        GiftAnimUtil.Instance().PlaySendGiftAnim(tr.position, 
            playerBg.Find(string.Format("{0}", index)).position, receiveGiftData.giftid);
    }
    /// <summary>
    /// 由服务器接收礼物后调用的播放动画方法
    /// </summary>
    /// <param name="receiveGiftData">接受的数据</param>
    public void PlayLLGiftAnim(ReceiveGiftData receiveGiftData)
    {
        int destIndex = LLData.GetPlayerIndex(receiveGiftData.targetuserid);
        int sourceIndex = LLData.GetPlayerIndex(receiveGiftData.userid);

        Transform playerBg = transform.Find("PlayerRoot");

        Vector3 sourcePos = sourceIndex == -1 ?
            new Vector3(Screen.width, Screen.height, 0) : // 不在账号列表里面时碰撞的位置是右上角
            playerBg.Find(string.Format("{0}", sourceIndex)).position;

        GiftAnimUtil.Instance().PlayReceiveGiftAnim(sourcePos,
            playerBg.Find(string.Format("{0}", destIndex)).position, receiveGiftData.giftid);
    }
    #endregion

    /// <summary>
    /// Resets the message handler and the shared LLData, and sets the mode back to Net, so the next
    /// game starts from Net mode with emptied data.
    /// </summary>
    private void OnDestroy()
    {
        NetRecvMsgLoveLetter nsm = null;
        if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgLoveLetter)
        {
            nsm = (NetRecvMsgLoveLetter)NetManager.Instance().netRecvMsg.gameRecvMsg;
        }
        if (nsm != null)
        {
            nsm.Reset();
        }
        LLData.Instance().ResetData();
        LLData.runMode = LLRunMode.Net;
    }
    #region ================================================================================ 显示
    /// <summary>
    /// 获取loveLetter主脚本实例
    /// </summary>
    /// <returns></returns>
    public static LLGame GetLLGameScript()
    {
        GameObject cv = GameObject.Find("Canvas");

        if (cv == null)
        {
            return null;
        }

        LLGame llG = cv.transform.Find("GameRoot").GetComponent<LLGame>();
        if (llG == null)
        {
            return null;
        }

        return llG;
    }

    /// <summary>
    /// 显示文字信息
    /// </summary>
    /// <param name="text">显示的文字信息</param>
    public void ShowTips(string text)
    {
        tipsRoot.gameObject.SetActive(true);
        tipsRoot.Find("Text").GetComponent<Text>().text = text;
        Invoke("HideTips", 2);
    }
    private void HideTips()
    {
        tipsRoot.gameObject.SetActive(false);
    }
    /// <summary>
    /// Made the last sibling, so it draws above the other children of this object.
    /// </summary>
    public void ShowCardStack(List<int> cardCodes)
    {
        GameObject cardStack = Instantiate(ShowCardStackPrefab, transform);
        cardStack.transform.SetAsLastSibling();
        cardStack.GetComponent<LLShowCardController>().ShowCardStack(cardCodes);
    }

    /// <summary>
    /// 添加Canvas组件(一般用于设置所在的层级显示关系)
    /// </summary>
    /// <param name="card">添加的目标</param>
    public Canvas AddLayer(Transform card)
    {
        Canvas canvas = null;
        //判断当前传入物体是否已添加该组件
        if (null == card.GetComponent<Canvas>())
        {
            canvas = card.gameObject.AddComponent<Canvas>();
        }
        else
        {
            canvas = card.GetComponent<Canvas>();
            canvas.enabled = true;
        }
        //设置该层的父层是否覆盖或忽略父层的参数配置
        canvas.overrideSorting = true;

        //拿到父层最大的参数值，判断在哪个位置添加多少
        int order = GameObject.Find("Canvas").GetComponent<Canvas>().sortingOrder;

        //设置添加层的参数(完成这一步就可以排序层次啦，越大放在父层的层级就越高)
        canvas.sortingOrder = 11;

        return canvas;
    }
    /// <summary>
    /// 添加GraphicRaycaster(主要用于添加射线检测的组件)
    /// </summary>
    /// <param name="card">添加的目标</param>
    public GraphicRaycaster AddGraphicRaycaster(Transform card)
    {
        GraphicRaycaster graphicRaycaster = null;
        //判断当前传入的物体是否已添加该组件
        if (null == card.GetComponent<GraphicRaycaster>())
        {
            graphicRaycaster = card.gameObject.AddComponent<GraphicRaycaster>();
        }
        else
        {
            graphicRaycaster = card.GetComponent<GraphicRaycaster>();
            graphicRaycaster.enabled = true;
        }
        return graphicRaycaster;
    }
    /// <summary>
    /// 添加LayoutElement排除布局组管理
    /// </summary>
    /// <param name="card">添加的目标</param>
    public LayoutElement AddLayoutElement(Transform card)
    {
        LayoutElement layoutElement = null;
        //判断当前传入的物体是否已添加该组件
        if (null == card.GetComponent<LayoutElement>())
        {
            layoutElement = card.gameObject.AddComponent<LayoutElement>();
        }
        else
        {
            layoutElement = card.GetComponent<LayoutElement>();
        }

        //设置排除布局组的管控
        layoutElement.ignoreLayout = true;

        return layoutElement;
    }
    #endregion

    #region ================================================================================ 游戏结束展示玩家牌
    /// <summary>
    /// 显示玩家牌
    /// </summary>
    /// <param name="data">相应数据结构</param>
    public void ShowGameEndPanel(LLGameEndController.GameEndData data)
    {
        LLGameEndController.ShowGameEndPanel(data);
    }
    #endregion

    #region ================================================================================ 在防御牌堆显示当前轮数
    /// <summary>
    /// 在防御牌堆显示当前轮数
    /// </summary>
    /// <param name="gamenum"></param>
    public void RefreshRound(int gamenum)
    {
        RoundTextRoot.Find("Text").GetComponent<Text>().text = string.Format("第{0}轮", gamenum);
        RoundTextRoot.gameObject.SetActive(gamenum >= 1);
    }
    #endregion

    #region ================================================================================  在游戏界面显示提示信息
    /// <summary>
    /// 在游戏界面显示提示信息
    /// </summary>
    /// <param name="message">String信息</param>
    public void ShowLLMessageBox(string message)
    {
        if (!bMessageIsShown)
        {
            bMessageIsShown = true;
            GameObject newmsg = Instantiate(MessageBoxPrefab, GameObject.Find("Canvas").transform, false);
            newmsg.GetComponent<LLMessageBox>().ShowLLMessageBox(message, messagequeue.Count > 0 ? true : false);
            //销毁的时候检查队列是否有需要显示的消息
            newmsg.GetComponent<LLMessageBox>().ondestroy = () =>
            {
                bMessageIsShown = false;
                if (messagequeue.Count > 0)
                {
                    string queuemsg = messagequeue.Dequeue();
                    ShowLLMessageBox(queuemsg);
                }
            };
        }
        else
        {
            messagequeue.Enqueue(message);
        }
    }
    #endregion
}
