/*
 * Drives a news list with pull-to-refresh and a load-more button, shown on a LoopListView2. The
 * rows are laid out as follows: index 0 is the refresh header, index 1 is the ads row, indices
 * 2..Count+1 are entries of the shared userData.infoList, and Count+2 is the load-more footer, so
 * the view always holds Count+3 items. Requests go out through SendFreshInfoList, and each page
 * that comes back is shown by ShowList, which advances page and finishes whichever wait is
 * pending. The drag callbacks, the footer button and Update move mLoadingTipStatus through None,
 * WaitRelease, WaitLoad, Loaded and back to None. UpdateLoadingTip redraws the header or footer
 * for the current status.
 */
using LitJson;
using SuperScrollView;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InfoDlg : MonoBehaviour
{
    [SerializeField]
    private LoopListView2 m_view = null;
    [SerializeField]
    private GameObject emptyBg = null;
    /// <summary>
    /// This list is not owned here: ShowList points it at NetManager's userData.infoList, so the
    /// rows always follow that shared list. It stays null until ShowList runs, yet OnGetItemByIndex
    /// and OnLoadMoreBtnClicked read its Count.
    /// </summary>
    private List<InfoItemData> m_list = null;
    /// <summary>
    /// Height of the refresh header when it is visible, and also the pull distance that arms a
    /// refresh: with 80, the content must be dragged more than 80 units down.
    /// </summary>
    private float mLoadingTipItemHeight = 80;

    /// <summary>
    /// The header and footer share this status, so only one refresh or load-more runs at a time:
    /// both entry points require None, or WaitRelease for the header.
    /// </summary>
    private LoadingTipStatus mLoadingTipStatus = LoadingTipStatus.None;
    /// <summary>
    /// These two flags tell ShowList which finish routine to run, and SendFreshInfoList always sets
    /// exactly one of them.
    /// </summary>
    private bool mIsWaittingRefreshData = false;
    private bool mIsWaitLoadingMoreData = false;
    /// <summary>
    /// Seconds the success header stays visible; Update counts it down only while the status is
    /// Loaded.
    /// </summary>
    private float mDataLoadedTipShowLeftTime = 0;
    /// <summary>
    /// Cleared when a page comes back empty; only a fresh request (isClear) sets it again.
    /// </summary>
    private bool canBeLoadMore;
    /// <summary>
    /// Next page number to ask for; ShowList increments it after each non-empty page, so after page
    /// 1 loads it holds 2.
    /// </summary>
    private int page;

    void Start()
    {
        page = 1;
        canBeLoadMore = true;
        m_view.mOnBeginDragAction = OnBeginDrag;
        m_view.mOnDragingAction = OnDraging;
        m_view.mOnEndDragAction = OnEndDrag;
        // Runs 0.3 seconds later rather than at once; the view callbacks above are wired before it
        // either way.
        Invoke("CheckIsNeedSendRequest", 0.3f);
    }

    public virtual void CheckIsNeedSendRequest()
    {
        // The cached data is reused only when both cached lists are non-empty; if either is empty,
        // both requests are sent again.
        if ((NetManager.Instance().userData.infoList.Count > 0) && (NetManager.Instance().userData.adList.Count > 0))
        {
            // Restores the page number of the cached response, and ShowList then increments it. A
            // cached page 3 makes the next load-more ask for page 4.
            page = (int)NetManager.Instance().userData.infoJsonData["data"]["page"];
            ShowList(NetManager.Instance().userData.infoJsonData);
            // The ads row is found by its instance name under the scroll content and told to show
            // its ads again.
            Transform transAds = transform.Find("ScrollRect/Viewport/Content/Ads(Clone)");
            if (transAds != null)
                transAds.gameObject.GetComponent<AdsScrollView>().ShowAds();
        }
        else
        {
            SendAdsRequest();
            SendFreshInfoList(true);
        }
    }

    public void SendAdsRequest()
    {
        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("adType", 1); //广告位类型1：游戏资讯 2：游戏启动画面 3游戏桌面插屏4服务器指引页面
        StartCoroutine(WebManager.Instance().SendBoardWebRequest(form, "advertising/GetAds"));
    }

    //请求更新资讯
    public void SendFreshInfoList(bool isClear)
    {
        // A refresh restarts from page 1 and re-enables loading, so the early exit below can only
        // trigger on load-more.
        if (isClear)
        {
            page = 1;
            canBeLoadMore = true;
            mIsWaittingRefreshData = true;
            mIsWaitLoadingMoreData = false;
        }
        else
        {
            mIsWaitLoadingMoreData = true;
            mIsWaittingRefreshData = false;
        }

        // Once a page has come back empty, no request is sent; OnDataSourceLoadMoreFinished drops
        // a footer spinner back to None.
        if (!canBeLoadMore)
        {
            mIsWaittingRefreshData = false;
            OnDataSourceLoadMoreFinished();
            CommonFunc.ShowMessage("没有更多资讯了");
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("page", page);
        // Each request asks for 15 entries.
        form.AddField("limit", 15);
        WebSendMessage.Instance().SendBoardWebRequest(form, "infomation/GetInfomations");
    }

    //有数据资讯数据，在此显示
    public void ShowList(JsonData data)
    {
        // Re-read on every call so the row count follows the shared list's current size.
        m_list = NetManager.Instance().userData.infoList;
        emptyBg.SetActive(false);
        if (page == 1)
        {
            canBeLoadMore = true;
        }
        // An empty page marks the end of the data: the list is not resized and page is not
        // advanced. The LoadMoreFinished call resets a WaitLoad status, whether the header or the
        // footer set it.
        if (data["data"]["content"].Count == 0)
        {
            canBeLoadMore = false;
            mIsWaittingRefreshData = false;
            OnDataSourceLoadMoreFinished();
        }
        else
        {
            page++;
            // The view is built here when the first data arrives; later pages only resize it
            // through the finish routines.
            if (m_view.mListViewInited)
            {
                if (mIsWaittingRefreshData)
                {
                    OnDataSourceRefreshFinished();
                }
                else if (mIsWaitLoadingMoreData)
                {
                    mIsWaitLoadingMoreData = false;
                    OnDataSourceLoadMoreFinished();
                }
            }
            else
            {
                // For example, 15 entries give 18 rows: the header, ads, 15 entries and the
                // footer.
                m_view.InitListView(m_list.Count + 3, OnGetItemByIndex);
            }
        }
    }

    //没有任何信息，即无网络时空界面显示
    public void HandleFailedRequest()
    {
        emptyBg.SetActive(true);
    }

    //点击刷新
    public void ReloadData()
    {
        SendFreshInfoList(true);
    }

    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        // Valid indices run from 0 to Count+2; any other index yields no item.
        if (index < 0 || index > (m_list.Count + 2))
        {
            return null;
        }
        LoopListViewItem2 item = null;
        if (index == 0)
        {
            item = listView.NewListViewItem("ItemPrefab0");

            UpdateLoadingTip(item, index);
            return item;
        }
        else if (index == 1)
        {
            item = listView.NewListViewItem("Ads");

            UpdateLoadingTip(item, index);
            return item;
        }
        else if (index == (m_list.Count + 2))
        {
            item = listView.NewListViewItem("ItemPrefab1");
            // Pooled items are reused, so the click listener is attached only the first time this
            // instance is handed out.
            if (item.IsInitHandlerCalled == false)
            {
                item.IsInitHandlerCalled = true;
                ListItem11 itemLdftDown = item.GetComponent<ListItem11>();
                itemLdftDown.mRootButton.onClick.AddListener(OnLoadMoreBtnClicked);
            }

            UpdateLoadingTip(item, index);
            return item;
        }
        // Skips the header and ads rows, so index 2 maps to m_list[0].
        int realIndex = index - 2;
        InfoItemData itemData = m_list[realIndex];
        if (itemData == null)
        {
            return null;
        }
        item = listView.NewListViewItem("ListItemUI");
        InfoItemUI itemScript = item.GetComponent<InfoItemUI>();

        if (item.IsInitHandlerCalled == false)
        {
            item.IsInitHandlerCalled = true;
        }

        // The row is rebound on every call, because a pooled item may still show an older entry.
        itemScript.SetDisp(itemData);
        return item;
    }


    /// <summary>
    /// Index 0 is drawn as the refresh header through ListItem0, and every other index is treated
    /// as the footer through ListItem11. The method returns quietly when the item lacks the
    /// expected component. The header collapses to zero height in None and takes
    /// mLoadingTipItemHeight otherwise; the footer changes only for None and WaitLoad.
    /// </summary>
    void UpdateLoadingTip(LoopListViewItem2 item, int index)
    {
        if (item == null)
        {
            return;
        }
        if (index == 0)
        {
            ListItem0 itemCom = item.GetComponent<ListItem0>();
            if (itemCom == null)
            {
                return;
            }
            if (mLoadingTipStatus == LoadingTipStatus.None)
            {
                itemCom.mRoot.SetActive(false);
                item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
            }
            else if (mLoadingTipStatus == LoadingTipStatus.WaitRelease)
            {
                itemCom.mRoot.SetActive(true);
                itemCom.mText.text = "释放刷新";
                itemCom.mArrow.SetActive(true);
                itemCom.mWaitingIcon.SetActive(false);
                item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mLoadingTipItemHeight);
            }
            else if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
            {
                itemCom.mRoot.SetActive(true);
                itemCom.mArrow.SetActive(false);
                itemCom.mWaitingIcon.SetActive(true);
                itemCom.mText.text = "加载中 ...";
                item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mLoadingTipItemHeight);
            }
            else if (mLoadingTipStatus == LoadingTipStatus.Loaded)
            {
                itemCom.mRoot.SetActive(true);
                itemCom.mArrow.SetActive(false);
                itemCom.mWaitingIcon.SetActive(false);
                itemCom.mText.text = "刷新成功";
                item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mLoadingTipItemHeight);
            }
        }
        else
        {
            ListItem11 itemCom = item.GetComponent<ListItem11>();
            if (itemCom == null)
            {
                return;
            }
            if (mLoadingTipStatus == LoadingTipStatus.None)
            {
                itemCom.mText.text = "点击加载更多";
                itemCom.mWaitingIcon.SetActive(false);
            }
            else if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
            {
                itemCom.mWaitingIcon.SetActive(true);
                itemCom.mText.text = "加载中 ...";
            }
        }
    }

    void OnBeginDrag()
    {
    }
    /// <summary>
    /// Switches between None and WaitRelease while dragging, depending on whether the content is
    /// pulled below -mLoadingTipItemHeight. WaitLoad and Loaded are left alone, so a running
    /// refresh is not re-armed. The header is shifted to mLoadingTipItemHeight when armed and back
    /// to 0 when disarmed.
    /// </summary>
    void OnDraging()
    {
        if (m_view.ShownItemCount == 0)
        {
            return;
        }
        if ((mLoadingTipStatus != LoadingTipStatus.None) && (mLoadingTipStatus != LoadingTipStatus.WaitRelease))
        {
            return;
        }
        LoopListViewItem2 firstItemInScrollView = m_view.GetShownItemByItemIndex(0);
        if (firstItemInScrollView != null)
        {
            ScrollRect scrollRect = m_view.ScrollRect;
            // With a height of 80, a y of -81 arms the refresh and -79 does not.
            if (scrollRect.content.localPosition.y < -mLoadingTipItemHeight)
            {
                if (mLoadingTipStatus != LoadingTipStatus.None)
                {
                    return;
                }
                mLoadingTipStatus = LoadingTipStatus.WaitRelease;
                UpdateLoadingTip(firstItemInScrollView, 0);

                firstItemInScrollView.CachedRectTransform.localPosition = new Vector3(0, mLoadingTipItemHeight, 0);
            }
            else
            {
                if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
                {
                    return;
                }
                mLoadingTipStatus = LoadingTipStatus.None;
                UpdateLoadingTip(firstItemInScrollView, 0);

                firstItemInScrollView.CachedRectTransform.localPosition = new Vector3(0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Tells the view that the header size may have changed so the rows are laid out again. Then,
    /// only if the pull was armed on release, it switches to WaitLoad and requests page 1.
    /// </summary>
    void OnEndDrag()
    {
        if (m_view.ShownItemCount == 0)
        {
            return;
        }
        if ((mLoadingTipStatus != LoadingTipStatus.None) && (mLoadingTipStatus != LoadingTipStatus.WaitRelease))
        {
            return;
        }
        LoopListViewItem2 firstItemInScrollView = m_view.GetShownItemByItemIndex(0);
        if (firstItemInScrollView == null)
        {
            return;
        }
        m_view.OnItemSizeChanged(firstItemInScrollView.ItemIndex);
        if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }
        mLoadingTipStatus = LoadingTipStatus.WaitLoad;
        UpdateLoadingTip(firstItemInScrollView, 0);
        SendFreshInfoList(true);
    }
    /// <summary>
    /// Runs only while the footer row is shown and no other load is active. Setting WaitLoad before
    /// sending makes further clicks do nothing until the load finishes.
    /// </summary>
    void OnLoadMoreBtnClicked()
    {
        if (m_view.ShownItemCount == 0)
        {
            return;
        }
        if (mLoadingTipStatus != LoadingTipStatus.None)
        {
            return;
        }
       
        LoopListViewItem2 itemLoadMore = m_view.GetShownItemByItemIndex(m_list.Count+2);
        if (itemLoadMore == null)
        {
            return;
        }

        mLoadingTipStatus = LoadingTipStatus.WaitLoad;
        UpdateLoadingTip(itemLoadMore, m_list.Count+2);
        SendFreshInfoList(false);
    }

    //对头部界面数据进行改变，将listview的显示内容变成实际的数据内容
    void OnDataSourceRefreshFinished()
    {
        if (m_view.ShownItemCount == 0)
        {
            return;
        }
        // Acts only on a pending header refresh. SetListItemCount with true resets the scroll
        // position; the view then moves to the top and the header shows the success state for one
        // second.
        if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
        {
            mLoadingTipStatus = LoadingTipStatus.Loaded;
            mDataLoadedTipShowLeftTime = 1.0f;
            m_view.SetListItemCount(m_list.Count + 3, true);
            m_view.RefreshAllShownItem();
            m_view.MovePanelToItemIndex(0, 0);
            LoopListViewItem2 firstItemInScrollView = m_view.GetShownItemByItemIndex(0);
            if (firstItemInScrollView == null)
            {
                return;
            }
            UpdateLoadingTip(firstItemInScrollView, 0);
        }
    }

    //handle of loading more data finished
    void OnDataSourceLoadMoreFinished()
    {
        if (m_view.ShownItemCount == 0)
        {
            return;
        }
        if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
        {
            mLoadingTipStatus = LoadingTipStatus.None;
            // Unlike a refresh, this passes false, so the current scroll position is kept while
            // the new rows are appended.
            m_view.SetListItemCount(m_list.Count + 3, false);
            m_view.RefreshAllShownItem();
        }
    }

    //自动把顶部更新完成后变成不可见
    void Update()
    {
        if (m_view.ShownItemCount == 0)
        {
            return;
        }
        if (mLoadingTipStatus == LoadingTipStatus.Loaded)
        {
            mDataLoadedTipShowLeftTime -= Time.deltaTime;
            // When the second has run out, the header returns to None, collapses, and is pushed up
            // by its height; OnItemSizeChanged(0) lets the view close the gap.
            if (mDataLoadedTipShowLeftTime <= 0)
            {
                mLoadingTipStatus = LoadingTipStatus.None;
                LoopListViewItem2 firstItemInScrollView = m_view.GetShownItemByItemIndex(0);
                if (firstItemInScrollView == null)
                {
                    return;
                }
                UpdateLoadingTip(firstItemInScrollView, 0);
                firstItemInScrollView.CachedRectTransform.localPosition = new Vector3(0, -mLoadingTipItemHeight, 0);
                m_view.OnItemSizeChanged(0);
            }
        }
    }
}
