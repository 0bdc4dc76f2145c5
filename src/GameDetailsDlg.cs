/*
 * Shows one board game's details, all read from NetManager.Instance().userData.DescribeData, and
 * lets the user start the game, open its video or rules in a web view, vote and comment. Start
 * fills the view and asks for the first page of comments. Votes and comments are sent as forms
 * through SendBoardWebRequest; the public RefreshRecommend, RefreshComment and RefreshComments
 * apply the replies to DescribeData and to the view. CreatGameDetailsDlg hides the calling panel
 * and stores it as transCall, and Onclick_Return shows that panel again before the dialog destroys
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 桌游详情界面：介绍、评分、推荐、玩家评论，可打开视频/规则，可启动游戏
/// </summary>
public class GameDetailsDlg : MonoBehaviour
{
    /// <summary>
    /// The panel to reshow on return; it may be unset, which Onclick_Return allows for.
    /// </summary>
    public Transform transCall;

    [SerializeField]
    Image imgIcon;
    [SerializeField]
    Image imgCover;
    [SerializeField]
    Text txtName;
    [SerializeField]
    Text txtDetail;
    [SerializeField]
    Text txtDescription;
    [SerializeField]
    Text txtRecommendNum;
    [SerializeField]
    Text txtUnRecommendNum;
    [SerializeField]
    GameObject btnStart;
    [SerializeField]
    Text txtCommentNum;
    [SerializeField]
    InputField inputComment;
    [SerializeField]
    Transform commentRoot;      //评论列表
    [SerializeField]
    GameObject commentItem;     //评论项预设，子节点 TextName、TextContent、TextTime

    void Start()
    {
        Refresh();
        RequestComments();
    }

    private void Refresh()
    {
        GameItemData data = NetManager.Instance().userData.DescribeData;

        txtName.text = data.gameNameCh;
        gameObject.GetComponent<AsyncImageDownload>().SetAsyncImage(data.gameIcon, imgIcon);
        gameObject.GetComponent<AsyncImageDownload>().SetAsyncImage(data.gameCover, imgCover);
        // With 2 to 4 players, 30 to 60 minutes and grade 8, this reads 2-4人  30-60分钟, then the
        // difficulty text, then 8.0分; the "0.0" format always keeps one decimal.
        txtDetail.text = string.Format("{0}-{1}人  {2}-{3}分钟  {4}  {5}分",
            data.gameMinPlayer, data.gameMaxPlayer, data.gameMinDuration, data.gameMaxDuration,
            data.GameDifficultyCH, data.gameGrade.ToString("0.0"));
        txtDescription.text = data.gameDescription;
        // 只有平台可玩的游戏可以启动
        btnStart.SetActive(data.gameBelongType == 1 && NetManager.Instance().systemConfigData.isOpenGame);
        txtCommentNum.text = data.commentNum.ToString();
        RefreshRecommendNum();
    }

    private void RefreshRecommendNum()
    {
        GameItemData data = NetManager.Instance().userData.DescribeData;
        txtRecommendNum.text = data.recommendNum.ToString();
        txtUnRecommendNum.text = data.unRecommendNum.ToString();
    }

    public void Onclick_Return()
    {
        // Unity's bool test on the Transform is false when it was never set or when its object has
        // been destroyed.
        if (transCall)
        {
            transCall.gameObject.SetActive(true);
        }
        Destroy(gameObject);
    }

    public void Onclick_Start()
    {
        AudioManager.Instance().PlayBtnClick();
        //登录未登录 强制跳到登录界面
        if (!UIRootManager.Instance.CheckLogin(gameObject)) return;

        GameItemData data = NetManager.Instance().userData.DescribeData;
        // Unlocked games go on to the in-room check; locked ones first ask for the unlock cost by
        // gameLaunchId.
        if (data.unLocked)
        {
            WebSendMessage.Instance().SendCheckUserInRoomService();
        }
        else
        {
            WebSendMessage.Instance().SendGetGameUnlockCost(data.gameLaunchId);
        }
    }

    public void Onclick_Video()
    {
        GameItemData data = NetManager.Instance().userData.DescribeData;
        UIRootManager.Instance.CreatWebView(transform, data.gameVideoUrl, data.gameNameCh);
    }

    public void Onclick_Rule()
    {
        GameItemData data = NetManager.Instance().userData.DescribeData;
        UIRootManager.Instance.CreatWebView(transform, data.gameRuleUrl, data.gameNameCh);
    }

    //推荐 1，不推荐 -1
    public void Onclick_Recommend(int recommendStatus)
    {
        if (!UIRootManager.Instance.CheckLogin(gameObject)) return;

        GameItemData data = NetManager.Instance().userData.DescribeData;
        // Sending the vote already recorded does nothing, so pressing the active button twice
        // makes no request.
        if (data.recommendStatus == recommendStatus)
        {
            return;
        }
        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("boardGameId", data.id);
        form.AddField("userid", NetManager.Instance().userData.userid);
        form.AddField("recommendStatus", recommendStatus);
        WebSendMessage.Instance().SendBoardWebRequest(form, WebManager.RecommendBoardGame);
    }

    /// <summary>
    /// 推荐成功，更新推荐数
    /// </summary>
    public void RefreshRecommend(JsonData jsonData)
    {
        JsonData data = jsonData[CommonDefine.data];
        GameItemData describeData = NetManager.Instance().userData.DescribeData;
        // The server's status and both totals replace the local values outright instead of being
        // adjusted locally.
        describeData.recommendStatus = (int)data["recommendStatus"];
        describeData.recommendNum = (int)data["recommendNum"];
        describeData.unRecommendNum = (int)data["unRecommendNum"];
        RefreshRecommendNum();
    }

    public void Onclick_Comment()
    {
        if (!UIRootManager.Instance.CheckLogin(gameObject)) return;

        // The text is trimmed first, so whitespace-only input counts as empty, and the trimmed
        // text is what gets sent.
        string comment = inputComment.text.Trim();
        if (comment.Length == 0)
        {
            CommonFunc.ShowMessage("评论内容不能为空");
            return;
        }
        GameItemData data = NetManager.Instance().userData.DescribeData;
        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("boardGameId", data.id);
        form.AddField("userid", NetManager.Instance().userData.userid);
        form.AddField("comment", comment);
        WebSendMessage.Instance().SendBoardWebRequest(form, WebManager.CommentOnBoardGame);
    }

    /// <summary>
    /// 评论成功，更新评论数和列表
    /// </summary>
    public void RefreshComment()
    {
        GameItemData data = NetManager.Instance().userData.DescribeData;
        // The input is cleared only here, so the typed comment stays in the field until this
        // callback runs.
        inputComment.text = string.Empty;
        // The count is raised by one locally, and the list is then fetched again so the new
        // comment appears.
        data.commentNum++;
        txtCommentNum.text = data.commentNum.ToString();
        CommonFunc.ShowMessage("评论成功");
        RequestComments();
    }

    /// <summary>
    /// 评论列表，最新的在前
    /// </summary>
    void RequestComments()
    {
        GameItemData data = NetManager.Instance().userData.DescribeData;
        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("boardGameId", data.id);
        // Always page 1 with at most 15 entries, so no more than 15 comments are ever listed.
        form.AddField("page", 1);
        form.AddField("limit", 15);
        WebSendMessage.Instance().SendBoardWebRequest(form, WebManager.GetBoardGameComments);
    }

    public void RefreshComments(JsonData jsonData)
    {
        // Destroy is deferred to the end of the frame, so the children can still be enumerated
        // while this loop runs.
        foreach (Transform child in commentRoot)
        {
            Destroy(child.gameObject);
        }
        JsonData content = jsonData[CommonDefine.data][CommonDefine.content];
        for (int i = 0; i < content.Count; i++)
        {
            GameObject item = Instantiate(commentItem, commentRoot, false);
            // Each item is activated explicitly, so an inactive template still yields visible
            // rows.
            item.SetActive(true);
            item.transform.Find("TextName").GetComponent<Text>().text = (string)content[i]["nickname"];
            item.transform.Find("TextContent").GetComponent<Text>().text = (string)content[i]["comment"];
            item.transform.Find("TextTime").GetComponent<Text>().text = (string)content[i]["createDate"];
        }
    }

    internal static void CreatGameDetailsDlg(Transform transCall, Transform transParent, GameObject prefab)
    {
        GameObject obj = Instantiate(prefab);
        obj.name = "GameDetailsDlg";
        obj.GetComponent<GameDetailsDlg>().transCall = transCall;
        obj.transform.SetParent(transParent, false);

        // transCall must be non-null here; it is hidden last, after the dialog has been parented.
        transCall.gameObject.SetActive(false);
    }
}
