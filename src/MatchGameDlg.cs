/*
 * Runs the quick-match dialog through three panels: game choice, matching in progress, and the
 * ready check. The chosen games, power mode and bounty level are saved to PlayerPrefs when a match
 * is requested. They are read back in Awake and RefreshAllGameLock, and sent together through
 * WebSendMessage. The public Show and Refresh methods switch panels and fill them from the player,
 * room and match lists held by NetManager. Update animates the search sprite and the wait clock
 * while bAnimUpdate is set, and counts the ready timer down while the ready panel is active.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SG;
using System.Text;
using UnityEngine.Networking;

/// <summary>
/// 快速速配对话框
/// </summary>
public class MatchGameDlg : MonoBehaviour
{
    /// <summary>
    /// Unselected and selected faces shared by the power, all-games and bounty toggle images.
    /// </summary>
    public Sprite sprEmpty;
    public Sprite sprSelect;
    public Sprite sprLock;
    /// <summary>
    /// Cycled by Update and read at index 0 by ShowMatching, so it needs at least one frame.
    /// </summary>
    [SerializeField] Sprite[] sprAnim; // UI序列帧
    /// <summary>
    /// Ready button faces: sprUnready is set by ShowMatched, sprReady by RefreshHead once the local
    /// player is ready.
    /// </summary>
    public Sprite sprUnready;
    public Sprite sprReady;

    /// <summary>
    /// The three panel roots, switched together by OnEnable, ShowMatching, ShowMatched, CancelMatch
    /// and ResetDlg.
    /// </summary>
    [SerializeField] GameObject goChooseGame;
    [SerializeField] GameObject goMatchGame;
    [SerializeField] GameObject goReady;
    /// <summary>
    /// Each child is an avatar frame whose first child carries a RectangleImage and an
    /// AsyncImageDownload; the child count caps how many players ShowMatched can show.
    /// </summary>
    [SerializeField] GameObject goHead;
    /// <summary>
    /// Must carry LoopVerticalScrollRect and InitOnStart, both used by RefreshScrollView.
    /// </summary>
    [SerializeField] GameObject scrollView;

    [SerializeField] Image imgPowerNone;
    [SerializeField] Image imgPowerNear;
    [SerializeField] Image imgChooseAllGame;
    [SerializeField] Image imgGold100;
    [SerializeField] Image imgGold200;
    [SerializeField] Image imgGold300;
    [SerializeField] Image imgAnim;
    [SerializeField] Image imgReady;
    [SerializeField] Text textTime;
    [SerializeField] Text textEstimate;

    [SerializeField] Image imgGameIcon;
    [SerializeField] Text textGameName;
    [SerializeField] Text textBountyMode;
    [SerializeField] Text textReadyCount;
    [SerializeField] Text textReadyTime;

    [SerializeField] AudioClip clipFailed; // 匹配失败音效
    [SerializeField] AudioClip clipSuccess; // 匹配成功音效
    [SerializeField] AudioClip clipReady; // 准备音效
    /// <summary>
    /// Fetched in Awake and null-checked before every clip is played.
    /// </summary>
    AudioSource audioSource;

    [HideInInspector]
    public bool bChooseAllGame; // 是否选择所有游戏

    /// <summary>
    /// 0 lights imgPowerNear; any other value lights imgPowerNone. Sent with the match request.
    /// </summary>
    int nPowerMode = 1;
    [HideInInspector]
    public List<bool> chooseGameList = new List<bool>(); // 选择游戏
    /// <summary>
    /// Game ids (index + 1); loaded from PlayerPrefs by ReadBtnInfo and rebuilt from chooseGameList
    /// by OnClick_Match.
    /// </summary>
    List<int> gameIDList = new List<int>();
    /// <summary>
    /// Bounty level 0 to 3; this many bounty images are lit.
    /// </summary>
    int nBountyMode;

    // 匹配动画
    bool bAnimUpdate;
    float fAnimTime;
    /// <summary>
    /// Seconds each animation frame stays on screen.
    /// </summary>
    float fAnimIntervalTime = 0.2f;
    int nAnimIndex;

    // 匹配计时
    float fWaitTime; // 玩家等待匹配时间
    /// <summary>
    /// Wait time at the last clock text change, so the text is rewritten about once a second
    /// instead of every frame.
    /// </summary>
    float fLastChangeText; // 上一次改变文字时
    /// <summary>
    /// Must be set through SetEstimatedTime before ShowMatching formats it.
    /// </summary>
    int estimateSecond;

    // 玩家准备时间
    float fReadyCountdown;

    Color grey = new Color(0.4f, 0.4f, 0.4f); // 玩家未准备时颜色

    void Awake()
    {
        audioSource = gameObject.GetComponent<AudioSource>();
        // Fills gameIDList and chooseGameList from saved prefs before the dialog is first enabled.
        ReadBtnInfo();
    }

    void OnEnable()
    {
        goChooseGame.SetActive(true);
        goMatchGame.SetActive(false);
        goReady.SetActive(false);
        // Every time the dialog opens it goes back to the choice panel and asks again for
        // quick-match info.
        WebSendMessage.Instance().SendGetQuickMatchInfo(); // 获取赏金快速开始消息
    }

    void Update()
    {
        if (bAnimUpdate)
        {
            // 进度条动画
            fAnimTime += Time.deltaTime;
            if (fAnimTime > fAnimIntervalTime)
            {
                // Subtracting instead of zeroing keeps the leftover time: a 0.25 s frame with a
                // 0.2 s interval leaves 0.05 s toward the next frame.
                fAnimTime -= fAnimIntervalTime;
                nAnimIndex = (nAnimIndex + 1) % sprAnim.Length;
                imgAnim.sprite = sprAnim[nAnimIndex];
            }

            // 计时
            fWaitTime += Time.deltaTime;
            if (fWaitTime - fLastChangeText > 1f)
            {
                fLastChangeText = fWaitTime;
                // Minutes and seconds of the wait, e.g. 75.3 s shows "01:15".
                textTime.text = string.Format("{0:D2}:{1:D2}", (int)fWaitTime / 60, (int)fWaitTime % 60);
            }
        } // end of bAnimUpdate

        // 玩家准备读秒
        if (goReady.activeSelf)
        {
            fReadyCountdown -= Time.deltaTime;

            if (fReadyCountdown > 0f)
            {
                // The cast truncates, so 2.7 s left shows "2s".
                textReadyTime.text = string.Format("倒计时：{0}s", (int)fReadyCountdown);
            }
            else
            {
                // Clamped so the display stops at zero instead of going negative.
                fReadyCountdown = 0f;
                textReadyTime.text = "倒计时：0s";
            }
        }
    }

    // 点击关闭游戏选择
    public void OnClick_CloseGameChooseDlg()
    {
        gameObject.SetActive(false);
    }

    // 点击关闭匹配界面
    public void OnClick_CloseMatchGameDlg()
    {
        // Stops the search animation, returns the dialog to the choice panel, hides it, then asks
        // the server to cancel matching.
        bAnimUpdate = false;
        goChooseGame.SetActive(true);
        goMatchGame.SetActive(false);
        gameObject.SetActive(false);

        WebSendMessage.Instance().SendCancleMatchService();
    }

    // 点击匹配
    public void OnClick_Match()
    {
        gameIDList.Clear();
        for (int i = 0; i < chooseGameList.Count; i++)
        {
            // Indices 4 and 11 are left out even when flagged; e.g. flags at 0, 3 and 4 give ids 1
            // and 4.
            if (chooseGameList[i] && i != 11 && i != 4) // 该游戏被选中
            {
                gameIDList.Add(i + 1);
            }
        }

        // With nothing chosen, only a message is shown: nothing is saved or sent.
        if (gameIDList.Count == 0)
        {
            CommonFunc.ShowMessage("请先选择一款游戏...");
            return;
        }

        // Saves the choices before the request is sent.
        RecordBtnInfo();
        AfterDownloadAction(true);
    }

    void AfterDownloadAction(bool bFromDisk) 
    {
        // Sends the id list with the current power mode and bounty level.
        WebSendMessage.Instance().SendQuickMatchSerivce(gameIDList, nPowerMode,nBountyMode);
    }

    // 点击选择匹配方式
    public void OnClick_ChoosePower(int mode)
    {
        // Stores the mode and lights exactly one of the two power images.
        nPowerMode = mode;
        if (nPowerMode == 0)
        {
            imgPowerNone.sprite = sprEmpty;
            imgPowerNear.sprite = sprSelect;
        }
        else
        {
            imgPowerNone.sprite = sprSelect;
            imgPowerNear.sprite = sprEmpty;
        }
    }

    // 刷新所有游戏选中状态
    void RefreshChooseAllGame(bool bAll)
    {
        bChooseAllGame = bAll;
        if (bChooseAllGame)
        {
            imgChooseAllGame.sprite = sprSelect;
        }
        else
        {
            imgChooseAllGame.sprite = sprEmpty;
        }
    }

    // 点击选择所有游戏
    public void OnClick_ChooseAllGame()
    {
        // Flips the all-games flag, then copies it to every entry except 4 and 11, which are
        // always cleared.
        RefreshChooseAllGame(!bChooseAllGame);
        for (int i = 0; i < chooseGameList.Count; i++)
        {
            if (i == 4 || i == 11)
            {
                chooseGameList[i] = false;
                continue;
            }
            else
            {
                chooseGameList[i] = bChooseAllGame;
            }
        }

        // Rebuilds the list so the items show the new flags.
        RefreshScrollView();
    }

    // 点击选择赏金
    public void OnClick_ChooseGold(int mode)
    {
        //如果没解锁该赏金等级，点击无效
        var bountyInfoList = NetManager.Instance().netLoudspeaker.bountyInfoInMatchList;
        // Finds the entry for the clicked level; a locked level ends the click with no change, and
        // a level missing from the list is let through.
        for (int i = 0; i < bountyInfoList.Count; i++)
        {
            if (bountyInfoList[i].level == mode)
            {
                if (!bountyInfoList[i].unlock)
                {
                    return;
                }
                break;
            }
        }

        // Clicking the highest lit level steps the level down by one; any other click sets it
        // directly. E.g. at 2, clicking 2 gives 1, clicking 3 gives 3.
        if (nBountyMode == 1 && mode == 1)
        {
            nBountyMode = 0;
        }
        else if (nBountyMode == 2 && mode == 2)
        {
            nBountyMode = 1;
        }
        else if (nBountyMode == 3 && mode == 3)
        {
            nBountyMode = 2;
        }
        else
        {
            nBountyMode = mode;
        }

        // Images light cumulatively up to the level; a value outside 0 to 3 leaves them as they
        // were.
        switch(nBountyMode)
        {
            case 0:
                imgGold100.sprite = sprEmpty;
                imgGold200.sprite = sprEmpty;
                imgGold300.sprite = sprEmpty;
                break;
            case 1:
                imgGold100.sprite = sprSelect;
                imgGold200.sprite = sprEmpty;
                imgGold300.sprite = sprEmpty;
                break;
            case 2:
                imgGold100.sprite = sprSelect;
                imgGold200.sprite = sprSelect;
                imgGold300.sprite = sprEmpty;
                break;
            case 3:
                imgGold100.sprite = sprSelect;
                imgGold200.sprite = sprSelect;
                imgGold300.sprite = sprSelect;
                break;
        }
    }

    // 点击准备
    public void OnClick_Ready()
    {
        if (audioSource != null)
        {
            audioSource.clip = clipReady;
            audioSource.Play();
        }

        // Marks this player ready in the current room.
        WebSendMessage.Instance().SendReadyService(NetManager.Instance().userData.curRoomData.roomid, true); // roomid由赏金匹配已经获取
    }

    // 刷新游戏匹配锁定状态
    void RefreshScrollView()
    {
        // Fixes the item count at 18 and rebuilds the list.
        scrollView.GetComponent<LoopVerticalScrollRect>().totalCount = 18;
        scrollView.GetComponent<InitOnStart>().Refresh();
    }



    public void RefreshAllGameLock()
    {      
        // Cleared first so the saved level is applied directly; otherwise a saved 2 with a current
        // 2 would step down to 1.
        nBountyMode = 0;

        // Defaults are power mode 1 and no bounty when nothing was saved.
        int nPower = PlayerPrefs.GetInt("MatchPower", 1);
        int nBounty = PlayerPrefs.GetInt("MatchBounty", 0);

        OnClick_ChoosePower(nPower);
        // The saved level still passes the unlock check, so a level that is now locked leaves the
        // bounty at 0.
        OnClick_ChooseGold(nBounty);

        // The all-games toggle shows as on only when the loaded id list has 18 entries.
        RefreshChooseAllGame(gameIDList.Count==18);
        RefreshScrollView();
    }

    /// <summary>
    /// EnsureDlg1关闭回调
    /// </summary>
    public void ResetChooseAllGameBtn()
    {
        // Clears only the flag and its image; chooseGameList keeps its values.
        bChooseAllGame = false;
        if (bChooseAllGame)
        {
            imgChooseAllGame.sprite = sprSelect;
        }
        else
        {
            imgChooseAllGame.sprite = sprEmpty;
        }
    }

    // 设置预估时间
    public void SetEstimatedTime(int est)
    {
        estimateSecond = est;
    }

    // 展示匹配中界面
    public void ShowMatching()
    {
        // Starts a fresh search: animation from frame 0, clock from zero, estimate shown as mm:ss
        // (e.g. 95 gives "01:35").
        goChooseGame.SetActive(false);
        goMatchGame.SetActive(true);
        goReady.SetActive(false);

        // 匹配动画
        bAnimUpdate = true;
        nAnimIndex = 0;
        imgAnim.sprite = sprAnim[nAnimIndex];

        // 展示匹配时间
        fWaitTime = 0f;
        fLastChangeText = 0f;
        textTime.text = "00:00";
        textEstimate.text = string.Format("预估时间：{0:D2}:{1:D2}",estimateSecond / 60, estimateSecond % 60); // 预估匹配时间
    }

    // 匹配成功，展示匹配结果
    public void ShowMatched(int countdown)
    {
        if (audioSource != null)
        {
            audioSource.clip = clipSuccess;
            audioSource.Play();
        }

        // Seeds the countdown that Update lowers each frame.
        fReadyCountdown = countdown;

        goMatchGame.SetActive(false);
        goReady.SetActive(true);

        imgReady.sprite = sprUnready;
        // Unlocked again here because RefreshHead locks the button once the player is ready.
        imgReady.GetComponent<Button>().interactable = true;

        // 头像
        List<PlayerDataInMatch> list = NetManager.Instance().netLoudspeaker.playersInMatchList;
        int nUserID = NetManager.Instance().userData.userid;
        int nGameBountyLevel = 0;

        Transform trans = null;
        RectangleImage rectImage = null;
        // Walks the avatar frames: the first list.Count frames show a player, greyed as not ready,
        // and the rest are hidden.
        for (int i = 0; i < goHead.transform.childCount; i++)
        {
            if (list.Count > i) // 激活空头像框
            {
                trans = goHead.transform.GetChild(i);
                trans.gameObject.SetActive(true);
                trans = trans.GetChild(0);
                rectImage = trans.GetComponent<RectangleImage>();
                rectImage.color = grey; // 该头像未准备
                trans.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(list[i].iconurl, rectImage);

                if (list[i].userId == nUserID) // 玩家赏金等级
                {                    
                    // The bounty shown is the local player's own level, left at 0 when the player
                    // is not in the list.
                    nGameBountyLevel = list[i].gameBountyLevel;
                }

            }
            else // 未匹配上人的头像框先隐藏
            {
                trans = goHead.transform.GetChild(i);
                trans.gameObject.SetActive(false);
            }
        }

        // 游戏图标和游戏名称
        RoomData roomData = NetManager.Instance().userData.curRoomData;
        imgGameIcon.sprite = GameIconsCache.Instance().GetGameIcon(roomData.gameid);
        textGameName.text = CommonFunc.GetGameChineseName(roomData.gameid); // 根据gameid获取游戏名字
        // Every player starts as not ready.
        textReadyCount.text = string.Format("{0}/{1} 已就绪", 0, list.Count);
        textReadyTime.text = string.Format("倒计时：{0}s",countdown);

        if (nGameBountyLevel == 0)
        {
            textBountyMode.text = "无赏金";
        }
        else
        {
            // The level times 100, e.g. level 3 gives "300赏金"; level 0 shows the no-bounty text.
            textBountyMode.text = string.Format("{0}赏金", 100 * nGameBountyLevel);
        }

        AfterDownloadCurSceneAction(true);
    }

    void AfterDownloadCurSceneAction(bool bFromDisk) 
    {
        // 请求连接赏金赛房间
        RoomData roomData = NetManager.Instance().userData.curRoomData;

        // Records the room's game id on the user data before connecting to the room's host and
        // port.
        NetManager.Instance().userData.gameid = roomData.gameid;
        NetManager.Instance().XMPPConnect(roomData.host, roomData.port);
    }

    // 刷新头像的准备状态
    public void RefreshHead()
    {
        int nReadyCount = 0;
        int nUserID = NetManager.Instance().userData.userid;
        List<PlayerDataInMatch> list = NetManager.Instance().netLoudspeaker.playersInMatchList;
        for (int i = 0; i < list.Count; i++)
        {
            Transform trans = null;
            if (i < goHead.transform.childCount)
            {
                // Frame i matches list entry i; players beyond the frame count get no frame.
                trans = goHead.transform.GetChild(i).GetChild(0);
                if (list[i].ready) // 该头像已准备
                {
                    nReadyCount++;
                    trans.GetComponent<RectangleImage>().color = Color.white;
                }
                else // 该头像未准备
                {
                    trans.GetComponent<RectangleImage>().color = grey;
                }

                // Once the local player is ready, the ready button shows its ready face and stops
                // taking clicks.
                if (list[i].userId == nUserID && list[i].ready) // 玩家准备后处理时钟UI
                {
                    imgReady.sprite = sprReady;
                    imgReady.GetComponent<Button>().interactable = false;
                }
            }
        }

        textReadyCount.text = string.Format("{0}/{1} 已就绪", nReadyCount, list.Count);
    }

    /***************匹配相关接口-外层函数************************************/
    // 关闭匹配对话框
    public void CloseMatchDlg()
    {
        // A cancel is sent only when the matching panel is showing; with the ready panel showing,
        // nothing happens.
        if (goChooseGame.activeSelf)
        {
            ResetDlg();
        }
        else if(goMatchGame.activeSelf)
        {
            ResetDlg();
            WebSendMessage.Instance().SendCancleMatchService();
        }
    }

    // 重置
    void ResetDlg()
    {
        // Hides the dialog and puts its panels back to the state OnEnable sets.
        gameObject.SetActive(false);
        goChooseGame.SetActive(true);
        goMatchGame.SetActive(false);
        goReady.SetActive(false);
    }

    // 取消匹配
    public void CancelMatch()
    {
        if (audioSource != null)
        {
            audioSource.clip = clipFailed;
            audioSource.Play();
        }

        // Goes back to the choice panel but keeps the dialog open, then asks to leave the room.
        bAnimUpdate = false;
        goChooseGame.SetActive(true);
        goMatchGame.SetActive(false);
        goReady.SetActive(false);
        NetManager.Instance().RequestLeaveRoom();
    }


    #region 读写选择的赏金和游戏ID
    void RecordBtnInfo()
    {
        int nCount = 0;
        string strRecord = string.Empty;
        // Builds a comma-separated id list from the flags, e.g. flags at 0, 2 and 5 give "1,3,6".
        for (int i = 0; i < chooseGameList.Count; i++)
        {
            if (chooseGameList[i])
            {
                if (nCount == 0)
                {
                    strRecord = string.Format("{0}", i + 1);
                }
                else
                {
                    strRecord = string.Format("{0},{1}", strRecord, i + 1);
                }
                nCount++;
            }
        }

        PlayerPrefs.SetString("MatchGameID", strRecord);
        PlayerPrefs.SetInt("MatchPower", nPowerMode);
        PlayerPrefs.SetInt("MatchBounty", nBountyMode);
    }

    void ReadBtnInfo()
    {
        gameIDList.Clear();
        // Each part is parsed as an int, so a non-numeric part makes int.Parse throw.
        string strRecord = PlayerPrefs.GetString("MatchGameID", string.Empty);
        if (!string.IsNullOrEmpty(strRecord))
        {
            string[] array = strRecord.Split(new char[]{ ','});
            for (int i = 0; i < array.Length; i++)
            {
                gameIDList.Add(int.Parse(array[i]));
            }
        }

        chooseGameList.Clear();
        bool bChoose = false;        
        // One entry per GameType value from Carcassonne up to 20, marked chosen when that value is
        // in gameIDList.
        for (GameType i = GameType.Carcassonne; (int)i < 21; i++)
        {
            bChoose = false;
            for (int j = 0; j < gameIDList.Count; j++)
            {
                if (gameIDList[j] == (int)(i))
                {
                    bChoose = true;
                }
            }

            chooseGameList.Add(bChoose);
        }
    }

    #endregion
}
