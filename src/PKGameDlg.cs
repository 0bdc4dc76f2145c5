/*
 * Runs the PK match list screen and its player header. OnEnable shows player info and plays the
 * loudspeaker when both its parts are ready. For logged-in users it also requests red dots and
 * user info, and it resyncs the scroll list count with userData.fightList. Start waits 0.25 s,
 * then shows the cached list or requests the first page. SendFreshGameList asks for pages of 20
 * and ShowGameList works out the next page number from the list size. Most buttons first pass
 * UIRootManager.CheckLogin, then open a reused panel, send a request or load a scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using LitJson;
using System;

/// <summary>
/// 比赛列表
/// </summary>
public class PKGameDlg : ChangeAvatar
{
	public Sprite[] sprBg;     // 游戏名背景
	public Sprite[] sprTag;    // 游戏名标签

	[SerializeField] GameObject goHeader;
	[SerializeField] GameObject goVIP;
    [SerializeField] Text txtName;
	[SerializeField] Text txtTitle;
	[SerializeField] Text txtMeili;
	[SerializeField] Text txtDiamond;
	[SerializeField] Text txtGold;

	[SerializeField] GameObject emptyBg; //空白提示
    [SerializeField] GameObject recommendRedDot;
    [SerializeField] GameObject friendRedDot;

    /// <summary>
    /// Page size sent as the request limit and used to work out the next page.
    /// </summary>
    private const int countInPage = 20;
    /// <summary>
    /// 1-based page number the next request asks for.
    /// </summary>
    private int page = 1;

    // 游戏名字的颜色库
    public Color[] arrColor;

    /// <summary>
    /// Set only by the competition button before its room check and cleared on each enable;
    /// OnClick_iOSTempGame sends the same check without setting it.
    /// </summary>
    public bool bSendCheckFromCompetition = false;


    void Awake()
    {
        // 游戏名字的颜色库
        string[] arrColorString = new string[]
        {
			"04638bFF",
			"870820FF",
			"0E8126FF",
			"681375FF",
			"BC5800FF"
        };
        arrColor = new Color[arrColorString.Length];
        for (int i = 0; i < arrColorString.Length; i++)
        {
            arrColor[i] = CommonFunc.HexToColor(arrColorString[i]);
        }
    }
    
    void OnEnable()
    {
        bSendCheckFromCompetition = false;

        // The loudspeaker plays only when both of its parts report ready.
        if (NetManager.Instance().netLoudspeaker.EnLouderReady && NetManager.Instance().netLoudspeaker.FiLouderReady)
        {
            NetManager.Instance().netLoudspeaker.PlayLouder();
        }

        RefreshPlayerInfo();
        // A user id above zero counts as logged in; guests skip these requests.
        if (NetManager.Instance().userData.userid > 0)
        {
            WebSendMessage.Instance().SendGetRedPointService();
            WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
        }      

        var transBrief = transform.Find("Loop Vertical Scroll Rect");
        // Rebuilds the list only when the cached count differs from what it shows.
        if (NetManager.Instance().userData.fightList.Count != transBrief.GetComponent<LoopVerticalScrollRect>().totalCount)
        {
            transBrief.GetComponent<LoopVerticalScrollRect>().totalCount = NetManager.Instance().userData.fightList.Count;
            transBrief.GetComponent<SG.InitOnStart>().Refresh();
        }       
        
    }

    void Start()
    {
        // Forces a layout pass, then defers loading by 0.25 s; Invoke looks the method up by its
        // string name.
        Canvas.ForceUpdateCanvases();
        Invoke("RefreshGameList", 0.25f);
    }

    void RefreshGameList() 
    {
        // A cached list is reused; an empty one triggers a fresh first-page request.
        if (NetManager.Instance().userData.fightList.Count > 0 )
        {
            ShowGameList();
        }
        else
        {
            SendFreshGameList(true);
        }
    }


    public void RefreshPlayerInfo()
    {
        //玩家信息
        UserData userdata = NetManager.Instance().userData;

        txtName.text = userdata.nickname;
        txtMeili.text = userdata.meili.ToString();
        txtDiamond.text = userdata.diamond.ToString();
        txtGold.text = userdata.gold.ToString();

        if (!string.IsNullOrEmpty(userdata.title))
        {
            txtTitle.text = userdata.title;
        }
        else
        {
            txtTitle.text = "未获得称号";
        }

        CircleImage ci = goHeader.GetComponent<CircleImage>();
        // Loads the avatar into the header's CircleImage in the background.
        goHeader.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(userdata.iconurl, ci);

        goVIP.SetActive(userdata.isvip);
    }

    void OnDisable()
    {
        // Stops the avatar downloads still running in the list items when the screen is hidden.
        var transBrief = transform.Find("Loop Vertical Scroll Rect/Content");
        if (transBrief != null)
        {
            var arrImgDLs = transBrief.GetComponentsInChildren<AsyncImageDownload>();

            foreach (AsyncImageDownload el in arrImgDLs)
            {
                el.StopAllCoroutines();
            }
        }
    }   

    /// <summary>
    /// 竞技按钮
    /// </summary>
    public void OnClick_Competition()
    {
        AudioManager.Instance().PlayBtnClick();
        //判断整否登录
        if (!UIRootManager.Instance.CheckLogin(gameObject)) return;
        // Marks the room check as coming from this button before sending it.
        bSendCheckFromCompetition = true;
        WebSendMessage.Instance().SendCheckUserInRoomService();
    }

    public void ShowCompetitionDlg()
    {
        // Swaps this screen for the reused Competition panel and hides the bottom bar if it is
        // found.
        var competition = UIRootManager.Instance.transReUseUI.Find("Competition");
        competition.gameObject.SetActive(true);
        gameObject.SetActive(false);
        var bottom = UIRootManager.Instance.transMainPanel.Find("BottomPanel");
        if (bottom != null)
        {
            bottom.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 商城按钮
    /// </summary>
    public void OnClick_Shop()
    {
        //判断是否登录
        if (!UIRootManager.Instance.CheckLogin(gameObject)) return;
		// Records the calling scene and the active main panel before loading the Shop scene.
		ShopDlg.callScene = CallScene.Login;
		MainPanelDlg.startPage = UIRootManager.Instance.GetActivePanel();
		SceneManager.LoadScene ("Shop");
	}
   
    /// <summary>
    /// 推荐记录
    /// </summary>
    public void OnClick_RecommendRecord()
    {
        //判断是否登录
        if (!UIRootManager.Instance.CheckLogin(gameObject)) return;
        // Lookups by path; if any object is missing, the click does nothing.
        var go = GameObject.Find("/Canvas/UIRoot/ReUseUI");
        if (go != null)
        {
            var trans = go.transform.Find("RecommendRecord");

            if (trans != null)
            {
                trans.gameObject.SetActive(true);
                gameObject.SetActive(false);

                var bottom = UIRootManager.Instance.transMainPanel.Find("BottomPanel");
                if (bottom != null)
                {
                    bottom.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 好友系统
    /// </summary>
    public void OnClick_Friend()
    {
        //判断是否登录
        if (!UIRootManager.Instance.CheckLogin(gameObject)) return;
        // Cleared before requesting the chat list.
        NetManager.Instance().userData.isGangToFriend = false;

        WebSendMessage.Instance().SendGangsdkGetChatListRequest();
    }

    /// <summary>
    /// 帮助系统
    /// </summary>
    public void OnClick_Support()
    {
        //判断是否登录
        if (!UIRootManager.Instance.CheckLogin(gameObject)) return;

        var go = GameObject.Find("/Canvas/UIRoot/ReUseUI");
        if (go != null)
        {
            var trans = go.transform.Find("Support");

            if (trans != null)
            {
                trans.gameObject.SetActive(true);
                gameObject.SetActive(false);
            }
        }
    }
    void stopedCallback()
    {
    }

    void startedCallback()
    {
    }
    /// <summary>
    /// 增加金币按钮
    /// </summary>
    public void OnClick_AddGold()
    {
        if (!UIRootManager.Instance.CheckLogin(gameObject)) return;

        CommonFunc.ShowExchangeDiamondDlg();
    }
    /// <summary>
    /// 增加宝石按钮
    /// </summary>
    public void OnClick_AddDiamond()
    {
        if (!UIRootManager.Instance.CheckLogin(gameObject)) return;

        // Hands the click to the personal panel's add-diamond handler, if that panel is found.
        var go = UIRootManager.Instance.transMainPanel.Find("UpPanel/Personal");
        if (go != null)
        {
            go.GetComponent<MainUI_PersonalDlg>().Onclick_AddDiamond();
        }
    }
    /// <summary>
    /// 头像按钮
    /// </summary>
    public void OnClick_Header()
    {
        //判断是否登录
        if (!UIRootManager.Instance.CheckLogin(gameObject)) return;

        // Inherited from ChangeAvatar.
        ChangeAvatarRequest();
    }

    /// <summary>
    /// 获取比赛列表
    /// </summary>
    /// <param name="isClear">是否为重新刷新</param>
    public void SendFreshGameList(bool isClear)
    {
        if (isClear)
        {
            // A full refresh restarts at page 1 and empties the cached list; without it the next
            // page is appended.
            page = 1;
            NetManager.Instance().userData.fightList.Clear();
        }

        var wf = new WWWForm();
        wf.AddField("version", Application.version);
        wf.AddField("page", page);
        wf.AddField("limit", countInPage);
        wf.AddField("gameType", 2); // 2是PK类型
        var userId = NetManager.Instance().userData.userid;

        // An id of -1 leaves userId out of the form.
        if (userId != -1)
        {
            wf.AddField("userId", userId);
        }
        // Posts the form to the board games endpoint, tagged "PK".
        WebSendMessage.Instance().SendBoardWebRequest(wf, "encyclopaedia/GetBoardGamesInfo", "PK");
    }

    /// <summary>
    /// 展示比赛列表
    /// </summary>
    public void ShowGameList()
    {
        // Hides the empty hint; an empty list shows a message and leaves the scroll view
        // untouched.
        emptyBg.SetActive(false);

        List<GameItemData> gamelist = NetManager.Instance().userData.fightList;
        if (gamelist.Count == 0)
        {
            CommonFunc.ShowMessage("FightDlg 未检索到数据");
            return;
        }

        //刷新界面
        var transBrief = transform.Find("Loop Vertical Scroll Rect");
        if (gamelist.Count >= 0)
        {
            // Next page from the cached count, e.g. 45 entries gives 45 / 20 + 1 = 3.
            page = (gamelist.Count / countInPage) + 1;
        }
        else
        {
            page = 1;
        }

        transBrief.GetComponent<LoopVerticalScrollRect>().totalCount = gamelist.Count;
        transBrief.GetComponent<SG.InitOnStart>().Refresh();
    }

    public void ShowRedDot(int recommendValue, int friendMsgValue)
    {
        var userData = NetManager.Instance().userData;
        // Dots show only when both stored values are already above zero and the new value differs;
        // the new values are stored either way, so a first call with stored zeros shows no dots.
        if (userData.recommendRecordValue > 0 && userData.friendMsgValue > 0)
        {
            recommendRedDot.SetActive(userData.recommendRecordValue != recommendValue);
            friendRedDot.SetActive(userData.friendMsgValue != friendMsgValue);
        }
        else
        {
            recommendRedDot.SetActive(false);
            friendRedDot.SetActive(false);
        }
        userData.recommendRecordValue = recommendValue;
        userData.friendMsgValue = friendMsgValue;
    }

    public void RefreshTitle()
    {
        // Same title fallback as RefreshPlayerInfo, reaching the text by path.
        var transTitle = transform.Find("TopRoot/playerInfo/TextTitle");
        var title = NetManager.Instance().userData.title;
        if (!string.IsNullOrEmpty(title))
        {
            transTitle.GetComponent<Text>().text = title;
        }
        else
        {
            transTitle.GetComponent<Text>().text = "未获得称号";
        }
    }

    //点击改变称号
    public void OnClick_ChangeTitle()
    {
        if (!UIRootManager.Instance.CheckLogin(gameObject)) return;

        UIRootManager.Instance.CreatSetTitle();
    }

    //点击分享有奖
    public void OnClick_Share()
    {
        if (!UIRootManager.Instance.CheckLogin(gameObject)) return;

        //点击后必须自动弹出分享窗口，不进入比赛场
        GlobalListener sdk = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        sdk.ShareSDK_Invite(false);
    }

    // 点击空白处
    public void OnClick_EmptyClick()
    {
        // Tapping the empty area reloads from the first page.
        SendFreshGameList(true);
    }
    // 比赛列表处理访问失败
    public void HandleFailedRequest()
    {
        emptyBg.SetActive(true);
    }

    //上拉加载更多
    public void OnDragUpEnd()
    {
        // Pulling up fetches the next page without clearing.
        SendFreshGameList(false);
    }

    //下拉刷新
    public void OnDragDownEnd()
    {
        SendFreshGameList(true);
    }    

    public void OnClick_iOSTempGame(int index)
    {
        if (!UIRootManager.Instance.CheckLogin(gameObject)) return;

        // Indices 1 to 3 set a launch id and icon; any other index keeps the previous values but
        // still sends the room check.
        switch(index)
        {
            case 1:
                NetManager.Instance().userData.DescribeData.gameLaunchId = 7;
                NetManager.Instance().userData.DescribeData.gameIcon = "http://wd.gamehost.example/wao/gameinfo/1535682457914.png";
                break;
            case 2:
                NetManager.Instance().userData.DescribeData.gameLaunchId = 6;
                NetManager.Instance().userData.DescribeData.gameIcon = "http://wd.gamehost.example/wao/gameinfo/1534404032587.png";
                break;
            case 3:
                NetManager.Instance().userData.DescribeData.gameLaunchId = 4;
                NetManager.Instance().userData.DescribeData.gameIcon = "http://wd.gamehost.example/wao/gameinfo/testlogo1.jpg";
                break;
        }
        WebSendMessage.Instance().SendCheckUserInRoomService();
    }

    /// <summary>
    /// 卡卡逊设置竞技开局
    /// </summary>
    void CarcassonneBeforeLoad()
    {
        // Set before the scene loads, along with enabling network click input.
        CCS_Data.runMode = RunMode.Single;// 场景加载开始前，切换成竞技模式运行。
        CCS_Data.Instance().netControllClickable = true;
    }


    void CarcassonneLoadComplete()
    {
        NetRecvMsgCarcassonne msg = null;
        // Only a Carcassonne message handler is told to start; with any other handler this does
        // nothing.
        if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgCarcassonne)
        {
            msg = (NetRecvMsgCarcassonne)NetManager.Instance().netRecvMsg.gameRecvMsg;
        }
        if (msg != null)
        {
            msg.RootGameStart(); // 场景加载完成后，通知gameroot，游戏开始。
        }
    }

}
