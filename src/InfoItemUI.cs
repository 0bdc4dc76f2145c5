/*
 * Binds one news entry to a pooled list row and handles taps on it. SetDisp stores the entry and
 * fills in its title, image, time and owner, and the click listener added in Awake reads that
 * stored entry when tapped. Type 1 entries open in a web view. Other types need a logged-in user
 * and an open game; the entry's game id and URL are then stored on WebManager before the room
 * check is sent.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public sealed class InfoItemUI : MonoBehaviour
{

    [SerializeField]
    private Button m_buttonUI = null;

    InfoItemData m_data;

    void Awake()
    {
        // The listener is added only once, but m_data is read on each click, so a reused row acts
        // on whichever entry was bound last.
        m_buttonUI.onClick.AddListener(() =>
        {
            //被点击时调用，打开战报页面
            if (m_data.infoType == 1)
            {
                UIRootManager.Instance.CreatWebView(UIRootManager.Instance.transMainPanel, m_data.infoUrl, m_data.infoTitle);
            }
            else
            {
                //登录未登录 强制跳到登录界面
                if (NetManager.Instance().userData.userid == -1)
                {
                    // The info panel is passed to the login dialog as its caller and then hidden.
                    Transform transInfo = UIRootManager.Instance.transMainPanel.Find("UpPanel/Info");
                    UIRootManager.Instance.CreatLogin(transInfo);
                    transInfo.gameObject.SetActive(false);
                }
                else if (!NetManager.Instance().systemConfigData.isOpenGame)
                {
                    CommonFunc.ShowMessage("暂时无法查看该战报，请稍后再试");
                }
                else
                {
                    //先向服务器请求检查该战报的状态
                    ReportCacheData report = new ReportCacheData();
                    report.gameid = m_data.gameid;
                    report.infourl = m_data.infoUrl;
                    WebManager.Instance().reportCacheData = report;
                    WebSendMessage.Instance().SendCheckUserInRoomService();
                }
            }
        });
    }

    //数据单元初始化
    public void SetDisp(InfoItemData data)
    {
        m_data = data;

        Text textName = transform.Find("TextName").GetComponent<Text>();
        textName.text = data.infoTitle;

        Image image = transform.Find("Image").GetComponent<Image>();
        gameObject.GetComponent<AsyncImageDownload>().SetAsyncImage(data.infoTitleImageUrl, image);

        transform.Find("Detail/CommentNum").gameObject.SetActive(false);
        Text time = transform.Find("Detail/Time").GetComponent<Text>();
        // Cuts everything from the first '.', so "10:00:00.5" becomes "10:00:00". The change is
        // written back into the entry, so later binds see the shortened string.
        if(data.infoCreateDate.Contains("."))
        {
            int index = data.infoCreateDate.IndexOf('.');
            data.infoCreateDate = data.infoCreateDate.Substring(0, index);
        }
        time.text = data.infoCreateDate;

        Text owner = transform.Find("Detail/Owener").GetComponent<Text>();
        owner.text = data.infoOwner;
    }
}
