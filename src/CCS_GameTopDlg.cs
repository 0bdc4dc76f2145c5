/*
 * Drives the top bar of the game screen: the title, up to eight player slots with score, flag,
 * offline, turn and speaker markers, the return and give-up buttons, and gift animations. Refresh
 * fills it either for a local game against the computer (Normal run mode) or from the room and
 * member lists in NetManager's user data, where member list order is slot order. Give-up is gated
 * by real time elapsed since a start point that RefreshGiveUpStartTime can move back. The voice
 * controller calls back into the speaker refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class CCS_GameTopDlg : MonoBehaviour
{
    //parent of all player infos
    public Transform transPlayer;
    // start game time 
    private float startTime = 0;
    [SerializeField]
    GameObject askGiveUpDlg;
    /// <summary>
    /// Slot whose turn highlight is on, or -1 before the first UpdateWhoAct; it is used to turn
    /// that highlight off when the turn passes.
    /// </summary>
    private int lastRoundIndex = -1;
    //team img
    [SerializeField]
    GameObject[] teamImg;
    void Start()
    {
        // Start of the give-up waiting period, in real seconds since startup.
        startTime = Time.realtimeSinceStartup;
        // Registers the speaker refresh so voice status changes redraw the trumpet icons.
        GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
    }

    public void Refresh()
    {
        if (CCS_Data.runMode == RunMode.Normal)
        {
            RefreshTitle_AI();
            RefreshMembers_AI();
        }
        else
        {
            RefreshTitle();
            RefreshMembers();
            RefreshAllMembersOffLine();
        }
        // The return button stays hidden while a /Canvas/Replay object exists; otherwise it shows
        // only in Normal or Watch mode.
        Transform tf = transform.Find("ImageBg/ButtonReturn");
        GameObject replayGo = GameObject.Find("/Canvas/Replay");
        if(replayGo != null)
        {
            tf.gameObject.SetActive(false);
        }
        else
        {
            tf.gameObject.SetActive(CCS_Data.runMode == RunMode.Normal || CCS_Data.runMode == RunMode.Watch);
        }

        //display give up button
        if (CCS_Data.runMode == RunMode.Online && NetManager.Instance().userData.curRoomData.teamMode == 0)
        {
            // The give-up button is only ever shown here, never hidden, so in other cases it keeps
            // the state the scene gave it.
            tf = transform.Find("ImageBg/ButtonGiveUp");
            tf.gameObject.SetActive(true);
        }

        // Team markers depend only on the room's team mode, so they show in any run mode once
        // teamMode is 1.
        if (NetManager.Instance().userData.curRoomData.teamMode == 1)
        {
            for (int i = 0; i < teamImg.Length; i++)
            {
                teamImg[i].SetActive(true);
            }
        }
    }

    public void OnClick_Return()
    {
        if (CCS_Data.runMode == RunMode.Watch)
        {
            NetManager.Instance().RequestLeaveRoom();
        }
        // Run mode is reset to Online before the Hall loads, whatever mode the game ran in;
        // watchers first request to leave the room.
        CCS_Data.runMode = RunMode.Online;
        SceneManager.LoadScene("Hall");
    }

    public void OnClick_GiveUp()
    {
        float lasttime = Time.realtimeSinceStartup - startTime;

        // Give-up is refused until 300 real seconds have passed since startTime.
        if (lasttime < 300)
        {
            CommonFunc.ShowMessage("游戏进行5分钟后才可认输！");
            return;
        }
        askGiveUpDlg.SetActive(true); 
    }

    public void OnClick_GiveUpInAskDlg()
    {
        // Closes the confirmation before sending the give-up message; the close handler below only
        // closes it.
        askGiveUpDlg.SetActive(false);
        NetManager.Instance().netSendMsg.ccs.Send_GiveUp();
    }

    public void OnClick_CloseGiveUpDlg()
    {
        askGiveUpDlg.SetActive(false);
    }

    //点击玩家头像查看信息
    public void OnClick_PlayerInfo(int playerTag)
    {
        // Slot tags index the member list directly; local games and tags past the end of the list
        // do nothing.
        if (CCS_Data.runMode == RunMode.Normal) return;
        List<RoomMemberData> list = NetManager.Instance().userData.roomMemberDataList; 
        if (list.Count <= playerTag) return;
        CommonFunc.ShowGiftDlg("/Canvas", list[playerTag].userid);
    }

    void RefreshTitle_AI()
    {        
        GameObject gameObject= GameObject.Find("Canvas/GameTop/ImageBg/Title");
        Text text = gameObject.GetComponent<Text>();
        text.text = "人机对战";
    }

    /// <summary>
    /// Puts the local user in slot 0 and the computer in slot 1, hides slots 2 to 7, and loads a
    /// head image for slot 0 only.
    /// </summary>
    void RefreshMembers_AI()
    {
        Transform tf;
        Text text;
         
        //myself
        tf = transform.Find("ImageBg/Player/PlayerInfo0");
        tf.gameObject.SetActive(true);
        tf.Find("ImageHead").gameObject.SetActive(true);
        tf.Find("ImageSword").gameObject.SetActive(true);
        tf.Find("ImageFlagNum").gameObject.SetActive(true);
        text = tf.Find("TextName").GetComponent<Text>();
        text.text = NetManager.Instance().userData.nickname;
        tf.Find("ImageVIP").gameObject.SetActive(NetManager.Instance().userData.isvip);

        //computer opponent
        tf = transform.Find("ImageBg/Player/PlayerInfo1");
        tf.gameObject.SetActive(true);
        tf.Find("ImageHead").gameObject.SetActive(true);
        tf.Find("ImageSword").gameObject.SetActive(true);
        tf.Find("ImageFlagNum").gameObject.SetActive(true);
        text = tf.Find("TextName").GetComponent<Text>();
        text.text = "聪明的电脑";
        tf.Find("ImageVIP").gameObject.SetActive(false);

        //other
        for (int i = 2; i < 8;i++ )
        {
            tf = transform.Find(string.Format("ImageBg/Player/PlayerInfo{0}",i));
            tf.gameObject.SetActive(false);
        }
        RefreshHead_AI();
    }
    /// <summary>
    /// 按已出牌数重设认输计时起点
    /// </summary>
    public void RefreshGiveUpStartTime(int nTileIndex)
    {
        // Each tile index counts as 15 seconds already played. Index 20 moves the start back 300
        // seconds, so give-up is allowed at once; index 0 restarts the full wait.
        startTime = Time.realtimeSinceStartup - nTileIndex*15;
    }

    void RefreshTitle()
    {
        RoomData curRoomData = NetManager.Instance().userData.curRoomData;
        GameObject gameObject = GameObject.Find("Canvas/GameTop/ImageBg/Title");
        Text text = gameObject.GetComponent<Text>();
        text.text = curRoomData.title;
    }

    void RefreshMembers()
    {
        List<RoomMemberData> list = NetManager.Instance().userData.roomMemberDataList;
        RoomMemberData memberData = null;
        Text text;
        // Member i goes into slot i, so list order decides slot positions.
        for (int i = 0; i < list.Count; i++)
        {
            Transform tf = transform.Find(string.Format("ImageBg/Player/PlayerInfo{0}",i));
            tf.gameObject.SetActive(true);

            memberData = list[i];
            text = tf.Find("TextName").GetComponent<Text>();
            text.text = memberData.nickName;
            tf.Find("ImageVIP").gameObject.SetActive(memberData.isvip);
            tf.Find("ImageHead").gameObject.SetActive(true);
            tf.Find("ImageSword").gameObject.SetActive(true);
            tf.Find("ImageFlagNum").gameObject.SetActive(true);
        }
        RoomData roomData = NetManager.Instance().userData.curRoomData;
        // A room id of 0 or less returns here, so spare slots stay visible and no heads are
        // loaded.
        if (roomData.roomid <= 0) return;
        // Slots from the room's capacity up to 7 are hidden, including any just filled above;
        // maxNum 4 hides slots 4 to 7.
        for (int i = roomData.maxNum; i < 8; i++)
        {
            Transform tf = transform.Find(string.Format("ImageBg/Player/PlayerInfo{0}", i));
            tf.gameObject.SetActive(false);
        }
        RefreshHead();
    }

    void RefreshHead()
    {
        List<RoomMemberData> list = NetManager.Instance().userData.roomMemberDataList;
        RoomMemberData memberData = null;
        for (int i = 0; i < list.Count; i++)
        {
            Transform tf = transform.Find(string.Format("ImageBg/Player/PlayerInfo{0}", i));
            // Skipping hidden slots means slots hidden by the capacity loop get no image download.
            if (!tf.gameObject.activeSelf) continue;

            memberData = list[i];
            CircleImage img = tf.Find("ImageHead").GetComponent<CircleImage>();
            AsyncImageDownload aid = tf.GetComponent<AsyncImageDownload>();
            aid.SetAsyncCircleImage(memberData.iconUrl, img);
        }
    }

    void RefreshHead_AI()
    {
        Transform tf = transform.Find("ImageBg/Player/PlayerInfo0");
        if (!tf.gameObject.activeSelf) return;

        CircleImage img = tf.Find("ImageHead").GetComponent<CircleImage>();
        AsyncImageDownload aid = tf.GetComponent<AsyncImageDownload>();
        aid.SetAsyncCircleImage(NetManager.Instance().userData.iconurl, img);
    }

    public void RefreshAllMembersOffLine()
    {
        List<RoomMemberData> list = NetManager.Instance().userData.roomMemberDataList;
        RoomMemberData memberData = null;
        for (int i = 0; i < list.Count; i++)
        {
            memberData = list[i];
            RefreshMemberOffLine(memberData.userid, memberData.offLine);
        }
    }

    void RefreshMemberOffLine(int userid, bool offLine)
    {
        int nIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(userid);
        // Indices below 0 or above 7 are ignored, matching the eight PlayerInfo slots.
        if (nIndex < 0 || nIndex > 7) return;
        Transform tf = transform.Find(string.Format("ImageBg/Player/PlayerInfo{0}/ImageOffLine", nIndex));
        tf.gameObject.SetActive(offLine);
    }
	
	/// <summary>
	/// 更新旗子数量
	/// </summary>
	public void UpdateFlagCount(int nIndex, int count)
	{
		// nIndex is the slot number, 0 to 7, as in the PlayerInfo names.
		Transform tf = transform.Find(string.Format("ImageBg/Player/PlayerInfo{0}/TextFlagNum", nIndex));
        Text text = tf.GetComponent<Text>();
		text.text = count.ToString ();
	}

    public void UpdateScore(int nIndex, int score)
    {
        Transform tf = transform.Find(string.Format("ImageBg/Player/PlayerInfo{0}/TextScore", nIndex));
        Text text = tf.GetComponent<Text>();
        text.text = score.ToString();
    }

    //高亮当前行动的玩家
    public void UpdateWhoAct(int userid)
    {
        int nIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(userid);
        if (nIndex < 0 || nIndex > 7) return;

        // The previous highlight is cleared before the new one is set, so this method leaves at
        // most one slot highlighted; naming the same slot twice leaves it on.
        if (lastRoundIndex != -1)
        {
            Transform tfLast = transform.Find(string.Format("ImageBg/Player/PlayerInfo{0}", lastRoundIndex));
            Transform tfimageSelectLast = tfLast.Find("ImageSelect");
            tfimageSelectLast.gameObject.SetActive(false);
        }

        lastRoundIndex = nIndex;
        Transform tf = transform.Find(string.Format("ImageBg/Player/PlayerInfo{0}", nIndex));
        Transform tfimageSelect = tf.Find("ImageSelect");
        tfimageSelect.gameObject.SetActive(true);
    }
    //播放收到礼物动画
    internal void PlayCarcassonneGiftAnim(ReceiveGiftData receiveGiftData)
    {
        // Both indices are member list positions and are used as child indices under transPlayer.
        int targetIndex = NetManager.Instance().userData.roomMemberDataList.FindIndex(player => { return player.userid == receiveGiftData.targetuserid; });

        int senderIndex = NetManager.Instance().userData.roomMemberDataList.FindIndex(player => { return player.userid == receiveGiftData.userid; });

        GameObject gameObject = GameObject.Find("Canvas");

        // Looks up the bar by name and uses its transPlayer, which hides this instance's field of
        // the same name.
        Transform transPlayer = gameObject.transform.Find("GameTop").GetComponent<CCS_GameTopDlg>().transPlayer;

        // A sender not in the member list (index -1) animates from the screen's top-right corner.
        Vector3 senderPosition = senderIndex == -1 ? new Vector3(Screen.width, Screen.height, 0) : transPlayer.GetChild(senderIndex).position;

        GiftAnimUtil.Instance().PlayReceiveGiftAnim(senderPosition, transPlayer.GetChild(targetIndex).position, receiveGiftData.giftid);
    }

    //发送礼物动画 ImageGift点击
    internal void StartCarcassonneSendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        // The gift panel is looked up as a sibling of this bar; without it no animation plays.
        Transform imageGiftTF = this.transform.parent.Find("ImageGift");
        if (imageGiftTF == null)
        {
            return;
        }
        GiftDlg giftDlg = imageGiftTF.GetComponent<GiftDlg>();
        // The animation starts at the button of the gift last clicked in that panel, found through
        // its btn_click_index.
        Transform imgTF = imageGiftTF.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + giftDlg.btn_click_index + "/Button" + giftDlg.btn_click_index).transform;

        int targetIndex = NetManager.Instance().userData.roomMemberDataList.FindIndex(player => { return player.userid == receiveGiftData.targetuserid; });
        GameObject gameObject = GameObject.Find("Canvas");
        Transform transPlayer = gameObject.transform.Find("GameTop").GetComponent<CCS_GameTopDlg>().transPlayer;
        GiftAnimUtil.Instance().PlaySendGiftAnim(imgTF.position, transPlayer.GetChild(targetIndex).position, receiveGiftData.giftid);
    }

    // 刷新房间开喇叭的状态
    private void RefreshSpeakerStatus()
    {
        List<RoomMemberData> list = NetManager.Instance().userData.roomMemberDataList;
        Transform players = transform.Find("ImageBg/Player");
        Transform player;
        Transform speaker;
        // Walks every slot under Player but only touches slots that have a matching member,
        // setting the trumpet to that member's speakStatus when it differs. Slots past the end of
        // the list keep their state.
        for (int i = 0; i < players.childCount; ++i)
        {
            player = players.GetChild(i);
            speaker = player.Find("ImageTrumpet");
            if (i < list.Count && list[i].speakStatus != speaker.gameObject.activeSelf)
            {
                speaker.gameObject.SetActive(list[i].speakStatus);
            }
        }
    }
}
