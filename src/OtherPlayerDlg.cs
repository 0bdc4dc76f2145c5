/*
 * Profile page for another player, laid out for portrait or landscape. Start reads the orientation
 * once and shows one of two backgrounds. verticalValues and horizontalValues hold the widgets of
 * each layout, and every fill step writes to the set that matches bPortrait. ShowDlg fills the
 * header, copies the player's unlocked games into unlockGameDataList and sizes the scroll view
 * from it; OtherPlayerItem cells then read their rows from that list by index. OnClick_Return
 * reopens the page recorded by SetLastPage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SG;

//游戏中的角色数据
[System.Serializable]
public class OtherPlayerObject
{
    public GameObject avatar;
    public GameObject head;
    public Text tName;
    public Text tMeili;
    public GameObject titleBg;
    public Text tTitle;
    public GameObject imageVIP;
}

public class OtherPlayerDlg : MonoBehaviour
{
    public OtherPlayerObject verticalValues;
    public OtherPlayerObject horizontalValues;
    private HallPageEnum lastPage;
    /// <summary>
    /// Stays true until Start reads the screen orientation.
    /// </summary>
    private bool bPortrait = true;
    /// <summary>
    /// Holds -1 until ShowDlg stores the shown player's id. OnClick_AddFriend refuses any id at or
    /// below zero.
    /// </summary>
    private int playerUserID = -1;

    /// <summary>
    /// Filled by CleanUpData and read by OtherPlayerItem by row index.
    /// </summary>
    public List<UserGameData> unlockGameDataList = new List<UserGameData>();

    //玩家查看者得进入其他玩家页面之前得上一页
    public void SetLastPage(HallPageEnum e)
    {
        lastPage = e;
    }

    private void OnEnable()
    {
        // OnEnable runs before Start, so on the first enable bPortrait is still true and the
        // portrait VIP badge is the one hidden.
        OtherPlayerObject targetObj = verticalValues;
        if (!bPortrait)
            targetObj = horizontalValues;
        targetObj.imageVIP.SetActive(false);
    }

    void Start()
    {
        bPortrait = CommonFunc.IsScreenOrientPortrait();

        Transform vertical_trans = transform.Find("ImageVBg");
        vertical_trans.gameObject.SetActive(bPortrait);
        Transform horizontal_trans = transform.Find("ImageHBg");
        horizontal_trans.gameObject.SetActive(!bPortrait);

        // 适配iPhoneX
        if (CommonFunc.IsiPhoneX())
            FitiPhoneX();
    }

    // 适配iPhoneX
    private void FitiPhoneX()
    {
        // The same top-bar size is applied to whichever layout is active.
        if (bPortrait)
        {
            Transform iphoneX_trans = transform.Find("ImageVBg/ImageTopBg");
            iphoneX_trans.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 148f);
        }
        else
        {
            Transform iphoneX_trans = transform.Find("ImageHBg/ImageTopBg");
            iphoneX_trans.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 148f);
        }
    }

    public void ShowDlg(UserData userData)
    {
        playerUserID = userData.userid;
        RefreshInfo(userData);
        // The list must be filled before totalCount is set, since the cells index into it.
        CleanUpData(userData);

        if (bPortrait)
        {
            Transform showScroll_trans = transform.Find("ImageVBg/ImageScrollView/Loop Vertical Scroll Rect");
            showScroll_trans.GetComponent<LoopVerticalScrollRect>().totalCount = unlockGameDataList.Count;
            showScroll_trans.GetComponent<InitOnStart>().Refresh();
        }
        else
        {
            Transform showScroll_trans = transform.Find("ImageHBg/ImageInfo/Loop Vertical Scroll Rect");
            showScroll_trans.GetComponent<LoopVerticalScrollRect>().totalCount = unlockGameDataList.Count;
            showScroll_trans.GetComponent<InitOnStart>().Refresh();
        }
    }

    private void RefreshInfo(UserData userData)
    {
        OtherPlayerObject targetObj = verticalValues;
        if (!bPortrait)
            targetObj = horizontalValues;

        string strAvatarUrl = null;
        // The first worn item's URL is used as the avatar image. An empty list leaves the old
        // image in place.
        if (userData.wearedUrlList.Count > 0)
            strAvatarUrl = userData.wearedUrlList[0];

        if (!string.IsNullOrEmpty(strAvatarUrl))
        {
            Image avatarImage = targetObj.avatar.GetComponent<Image>();
            targetObj.avatar.GetComponent<AsyncImageDownload>().SetAsyncImage(strAvatarUrl, avatarImage);
        }

        if (!string.IsNullOrEmpty(userData.iconurl))
        {
            RectangleImage headImage = targetObj.head.GetComponent<RectangleImage>();
            targetObj.head.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(userData.iconurl, headImage);
        }

        targetObj.tName.text = userData.nickname;
        targetObj.tMeili.text = userData.meili.ToString();
        targetObj.tTitle.text = userData.title;
        targetObj.imageVIP.SetActive(userData.isvip);

        // The title pieces are hidden for an empty title and shown otherwise.
        if (string.IsNullOrEmpty(userData.title))
        {
            targetObj.titleBg.SetActive(false);
            targetObj.tTitle.gameObject.SetActive(false);
        }
        else
        {
            targetObj.titleBg.SetActive(true);
            targetObj.tTitle.gameObject.SetActive(true);
        }
    }

    private void CleanUpData(UserData userData)
    {
        unlockGameDataList.Clear();
        for (int i = 0; i < userData.gamedataList.Count; i++)
        {
            if (userData.gamedataList[i].unlocked)
            {
                unlockGameDataList.Add(userData.gamedataList[i]);
            }
        }
    }


    public void OnClick_Return()
    {
        gameObject.SetActive(false);
        if (lastPage == HallPageEnum.rank)
        {
            // Coming back from the rank page, the Rank object under Canvas is shown again if it is
            // found.
            GameObject canvas = GameObject.Find("Canvas");
            if (null != canvas)
            {
                Transform rankControl = canvas.transform.Find("Rank");
                if (null != rankControl)
                    rankControl.gameObject.SetActive(true);
            }
        }

        if (lastPage == HallPageEnum.Competition)
        {
            // Competition lives under different roots: the reuse UI root in the Login scene and
            // the root Canvas in Hall. In any other scene, nothing is reopened.
            string sceneName = SceneManager.GetActiveScene().name;
            if (sceneName == "Login")
            {
                UIRootManager.Instance.transReUseUI.Find("Competition").gameObject.SetActive(true);
            }
            else if (sceneName == "Hall")
            {
                GameObject canvas_obj = GameObject.Find("/Canvas");
                if (canvas_obj != null)
                    canvas_obj.transform.Find("Competition").gameObject.SetActive(true);
            }
        }
    }

    public void OnClick_AddFriend()
    {
        if(playerUserID <= 0)
        {
            CommonFunc.ShowMessage("添加好友异常", 0, null);
            return;
        }

        WebSendMessage.Instance().SendAddFriendForGameServiceRequest(playerUserID.ToString());
    }

    private void AddFriendSuccessCallback()
    {
        CommonFunc.ShowMessage("添加好友成功", 0, null);
    }

    private void AddFriendFailureCallback(string message)
    {
        // A message containing "reason" is cut to the text after the last '=' through the last
        // '}'. If there is no '=', the cut starts at the first character.
        if(message.Contains("reason"))
        {
            //{\"error\":\"ERROR\",\"reason\":\"申请添加好友请求发送成功\"}
            int lastIndex = message.LastIndexOf('=');
            int lastIndex2 = message.LastIndexOf('}');
            message = message.Substring(lastIndex + 1, lastIndex2 - lastIndex);
        }
        CommonFunc.ShowMessage(message, 0, null);
    }
}
