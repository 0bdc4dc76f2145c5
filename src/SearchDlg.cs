/*
 * Searches by name through a web request and shows the results in a SuperScrollView list.
 * OnClick_Search strips spaces and sends the query with the dialog's type. ShowList receives the
 * reply, stores either a game list or an info list in the shared user data, and sets the other to
 * null. The list view then asks OnGetItemByIndex for each row, which relies on exactly one of the
 * two lists being non-null. The dialog hides the screen that opened it and shows that screen again
 * when closed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;
using LitJson;
using System.Text.RegularExpressions;

public class SearchDlg : MonoBehaviour
{
    [SerializeField]
    Button buttonCleanInput;
    [SerializeField]
    InputField inputSearch;
    public Transform transCall;

    [SerializeField]
    private LoopListView2 m_view;
    /// <summary>
    /// Sent with each request; set by CreatSearchDlg.
    /// </summary>
    public int type = 1;
    /// <summary>
    /// Row count taken from whichever result list is present, updated on every OnGetItemByIndex
    /// call.
    /// </summary>
    private int m_listCount;
    private LoadingTipStatus mLoadingTipStatus;

    private int page;

    void Start()
    {       
        inputSearch.onValueChanged.AddListener(OnValueChanged_InputSearch);
        FitiPhoneX();
    }

    void FitiPhoneX()
    {
        if (CommonFunc.IsiPhoneX())
        {
            Transform transTop = transform.Find("ImageTop");
            transTop.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);

            Transform transScroll = transform.Find("ScrollRect");
            transScroll.GetComponent<RectTransform>().offsetMax = new Vector2(transScroll.GetComponent<RectTransform>().offsetMax.x, -158);
        }
    }


    public void OnValueChanged_InputSearch(string arg0)
    {
        // The XOR toggles the clear button only when its state disagrees with the text. Empty text
        // with the button shown hides it, and non-empty text with the button hidden shows it; the
        // other two cases leave it alone.
        bool bActive = buttonCleanInput.gameObject.activeSelf;
        if (arg0.Equals(string.Empty) ^ !bActive)
        {
            buttonCleanInput.gameObject.SetActive(!bActive);
        }
    }

    public void OnClick_Return()
    {
        if (transCall)
        {
            transCall.gameObject.SetActive(true);
        }
        Destroy(gameObject);
    }

    public void OnClick_Clean()
    {
        inputSearch.text = string.Empty;
    }

    public void OnClick_Search()
    {
        string content = inputSearch.text;
        // Every space is removed, so "  a b " is sent as "ab", and a query of only spaces is
        // refused.
        content = Regex.Replace(content, " ", string.Empty, RegexOptions.IgnoreCase);
        if (content.Length == 0)
        {
            CommonFunc.ShowMessage("搜索内容不能为空");
            return;
        }
        SendSearchRequest(content);
    }

    void SendSearchRequest(string content)
    {
        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("condition", content);
        form.AddField("type", type);
        WebSendMessage.Instance().SendBoardWebRequest( form, "encyclopaedia/FuzzySearchByName");
    }

    internal void ShowList(JsonData jsonData)
    {
        // Empties the view and clears mListViewInited so the InitListView below can initialise it
        // again. With no results, the list stays empty and the stored lists are left unchanged.
        m_view.SetListItemCount(0);
        m_view.RefreshAllShownItem();
        m_view.mListViewInited = false;

        int num = jsonData["data"]["content"].Count;
        if (num == 0)
        {
            return;
        }

        if (jsonData["data"]["content"].Count == 0)
        {
            OnDataSourceLoadMoreFinished();
            return;
        }

        // Type 1 maps the content to game items and type 2 to info items; any other type leaves
        // the view empty.
        int iType = (int)jsonData["data"]["type"];
        if (iType == 1)
        {
            List<GameItemData> gameList = JsonMapper.ToObject<List<GameItemData>>(jsonData["data"]["content"].ToJson());
            NetManager.Instance().userData.searchGameList = gameList;
            NetManager.Instance().userData.searchInfoList = null;
            m_view.InitListView(gameList.Count, OnGetItemByIndex);
        }
        else if (iType == 2)
        {
            List<InfoItemData> infoList = JsonMapper.ToObject<List<InfoItemData>>(jsonData["data"]["content"].ToJson());
            NetManager.Instance().userData.searchInfoList = infoList;
            NetManager.Instance().userData.searchGameList = null;
            m_view.InitListView(infoList.Count, OnGetItemByIndex);
        }        
    }


    /// <summary>
    /// transCall must not be null, since it is hidden right after the dialog is parented.
    /// </summary>
    public static void CreatSearchDlg(Transform transCall, Transform transParent, GameObject prefab, int type)
    {
        GameObject obj = Instantiate(prefab);
        obj.name = "SearchDlg";
        obj.GetComponent<SearchDlg>().transCall = transCall;
        obj.GetComponent<SearchDlg>().type = type;
        obj.transform.SetParent(transParent, false);

        transCall.gameObject.SetActive(false);
    }

    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        List<GameItemData> gameList = NetManager.Instance().userData.searchGameList;
        List<InfoItemData> infoList = NetManager.Instance().userData.searchInfoList;
        // If both lists or neither are set, an error is logged and no row is made.
        if (gameList != null ^ infoList != null)
        {
            if (gameList != null)
            {
                m_listCount = gameList.Count;
            }

            if (infoList != null)
            {
                m_listCount = infoList.Count;
            }
        }
        else
        {
            Debug.LogError("search list error");
            return null;
        }

        if (index < 0 || index >= m_listCount)
        {
            return null;
        }

        LoopListViewItem2 item2 = null;
        if (gameList != null && infoList == null)
        {
            GameItemData data = gameList[index];
            if (data == null)
            {
                return null;
            }
            item2 = listView.NewListViewItem("GameItem");
            GameItem view = item2.GetComponent<GameItem>();
            // The flag is only set here; rows are filled by Refresh or SetDisp every time an item
            // is requested.
            if (item2.IsInitHandlerCalled == false)
            {
                item2.IsInitHandlerCalled = true;
            }

            view.Refresh(data, index);
            return item2;
        }
        else if (gameList == null && infoList != null)
        {
            InfoItemData data = infoList[index];
            if (data == null)
            {
                return null;
            }
            item2 = listView.NewListViewItem("InfoItem");
            InfoItemUI view = item2.GetComponent<InfoItemUI>();
            if (item2.IsInitHandlerCalled == false)
            {
                item2.IsInitHandlerCalled = true;
            }

            view.SetDisp(data);
            return item2;
        }

        return null;       
    }

    /// <summary>
    /// Acts only when items are shown and the status is WaitLoad. It then resets the status and
    /// sets the item count to m_listCount plus two.
    /// </summary>
    void OnDataSourceLoadMoreFinished()
    {
        if (m_view.ShownItemCount == 0)
        {
            return;
        }
        if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
        {
            mLoadingTipStatus = LoadingTipStatus.None;
            m_view.SetListItemCount(m_listCount + 2);
            m_view.RefreshAllShownItem();
        }
    }  
}
