/*
 * Shows a paged, filterable list of board games in a LoopListView2 and slides that list panel
 * between two heights as the user drags vertically. The filter dropdowns, the pull-down refresh,
 * the load-more button and ReloadData all go through SendFreshGameList, which posts the page
 * number and filter values as a web request. ShowGameList renders whatever list NetManager's
 * userData holds and either initialises the view or picks a finish routine based on the pending
 * refresh or load-more flag. The view always has the game count plus two rows: a refresh tip at
 * index 0 and a load-more row at the end. mLoadingTipStatus, changed by the drag handlers, Update
 * and the finish methods, decides what those two rows show, while a second set of drag callbacks
 * moves the list, the filter group and the notification panel and snaps them with DOTween.
 */
using DG.Tweening;
using LitJson;
using SuperScrollView;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

public class EncyclopediaDlg : MonoBehaviour
{
    // 游戏图书馆
    protected int page; // 当前页码
    /// <summary>
    /// The raw player dropdown index is sent as-is, so 0 means no limit and 9 is the last option in
    /// playerList.
    /// </summary>
    protected int gamePlayer; //人数
    /// <summary>
    /// Minutes from ReturnDuration, sent together with durationGreater.
    /// </summary>
    protected int gameDuration; //最短时长
    protected int gameDifficultyIndex; //难度
    /// <summary>
    /// Set only by ReturnDuration: 2 for the last duration option and 1 for every other option it
    /// maps.
    /// </summary>
    protected int durationGreater; // 时长比较方式
    /// <summary>
    /// These label arrays are indexed by dropdown option position, so each dropdown must have no
    /// more options than its array has entries.
    /// </summary>
    private string[] playerList = new string[] { "不限", "1人", "2人", "3人", "4人", "5人", "6人", "7人", "8人", "8人+" };
    private string[] timeList = new string[] { "不限", "15分钟", "30分钟", "45分钟", "60分钟", "90分钟", "120分钟", "120分钟+" };
    private string[] difficultyList = new string[] { "不限", "毛线", "轻策", "中策", "重策" };
    [SerializeField]
    protected LoopListView2 m_view;
    [SerializeField]
    private XPDropdown player_drop;
    [SerializeField]
    private Dropdown time_drop;
    [SerializeField]
    private Dropdown difficulty_drop;
    [SerializeField]
    protected GameObject emptyBg;

    /// <summary>
    /// Refers to userData.encyclopediaList itself, not a copy, so the row count follows whatever
    /// that shared list holds.
    /// </summary>
    protected List<GameItemData> m_list = null;
    /// <summary>
    /// Height of the refresh tip row when it is visible, and also how far the content must be
    /// pulled down before releasing triggers a refresh.
    /// </summary>
    protected float mLoadingTipItemHeight = 80f;
    /// <summary>
    /// Drives the header and footer rows: None, then WaitRelease while pulled far enough, WaitLoad
    /// while a request is pending, and Loaded for about one second afterwards.
    /// </summary>
    protected LoadingTipStatus mLoadingTipStatus = LoadingTipStatus.None;
    /// <summary>
    /// Set by SendFreshGameList so ShowGameList knows whether to run the refresh or the load-more
    /// finish routine; only one of the two flags is true at a time.
    /// </summary>
    protected bool mIsWaittingRefreshData = false;
    protected bool mIsWaitLoadingMoreData = false;
    /// <summary>
    /// Seconds the "refresh done" tip stays visible: set to 1 in OnDataSourceRefreshFinished and
    /// counted down in Update.
    /// </summary>
    protected float mDataLoadedTipShowLeftTime = 0;
    /// <summary>
    /// Cleared when a response page has no content; while false, a load-more request is refused
    /// locally and never sent.
    /// </summary>
    protected bool canBeLoadMore; // 还能加载吗？

    [Space, SerializeField] protected Transform transNavigationBar;
    [SerializeField] protected Transform transSearchImage;
    [SerializeField] protected Transform transFilterGroup;
    [SerializeField] protected Transform transNotification;
    /// <summary>
    /// Pointer Y from the previous drag event, so each drag step works with the change since the
    /// last event.
    /// </summary>
    protected float horizontalPosition;
    /// <summary>
    /// Upper and lower local Y limits for the list panel, set in InitDragInfo and used to clamp and
    /// snap the drag.
    /// </summary>
    protected float upLocalPositionY;
    protected float downLocalPositionY;
    /// <summary>
    /// NotificationPosition is the notification's Y when the panel is down (the up position adds
    /// 186), and notificationOffset is the base for clamping its offsetMax.y.
    /// </summary>
    protected float NotificationPosition;
    protected float notificationOffset;


    private void Awake()
    {
        // With no system config loaded yet, the PK panel visibility is left unchanged.
        if (NetManager.Instance().systemConfigData != null)
        {
            ChangeFightPanel();
        }
        if (NetManager.Instance().userData.pushData != null)
        {
            SplashCtrl.HandlePushData(NetManager.Instance().userData.pushData);
        }
    }

    private void OnEnable()
    {
        if (NetManager.Instance().netLoudspeaker.EnLouderReady && NetManager.Instance().netLoudspeaker.FiLouderReady)
        {
            NetManager.Instance().netLoudspeaker.PlayLouder();
        }
    }

	private void Start ()
    {
        page = 1;
        canBeLoadMore = true;
        // Only the player dropdown is checked; when it exists, the first option of each of the
        // three dropdowns is coloured orange because index 0 ("no limit") is the starting
        // selection, and the captions show the category names.
        if (player_drop)
        {
            // 图书馆xxoo 变色
            UnityEngine.UI.Dropdown.OptionData playerOpData = player_drop.options[0];
            playerOpData.text = "<color=#ff7900ff>" + playerList[0] + "</color>";

            UnityEngine.UI.Dropdown.OptionData timeOpData = time_drop.options[0];
            timeOpData.text = "<color=#ff7900ff>" + timeList[0] + "</color>";

            UnityEngine.UI.Dropdown.OptionData difficultyOpData = difficulty_drop.options[0];
            difficultyOpData.text = "<color=#ff7900ff>" + difficultyList[0] + "</color>";

            player_drop.captionText.text = "人数";
            time_drop.captionText.text = "时长";
            difficulty_drop.captionText.text = "难度";
        }
        // 初始化可滑动
        m_view.mOnBeginDragAction = OnBeginDrag;
        m_view.mOnDragingAction = OnDraging;
        m_view.mOnEndDragAction = OnEndDrag;
        m_view.mEncyOnBeginDrag = EncyOnBeginDrag;
        m_view.mEncyOnDrag = EncyOnDraging;
        m_view.mEncyOnEndDrag = EncyOnEndDrag;

        // Drag limits are computed before any drag can happen; InitDragInfo needs a CanvasScaler
        // on the root and the search image and notification transforms.
        InitDragInfo();
        // Both methods are invoked by name, so renaming setTrans or CheckIsNeedSendRequest
        // silently stops these delayed calls.
        Invoke("setTrans", 0.1f);
        Invoke("CheckIsNeedSendRequest", 0.3f);
    }

    private void setTrans()
    {
        if (transFilterGroup)
        {
            // SetParent without a second argument keeps world position, so the filter group and
            // notification stay where they are on screen while becoming direct children of this
            // dialog.
            transFilterGroup.SetParent(this.transform);
        }
        if (transNotification)
        {
            transNotification.SetParent(this.transform);
        }
    }

    /// <summary>
    /// Reuses the cached list if one exists; otherwise it starts from page 1 with a fresh request.
    /// </summary>
    public virtual void CheckIsNeedSendRequest()
    {
        // 因为客户端没做缓存处理，所以要判断一下，
        if (NetManager.Instance().userData.encyclopediaList.Count > 0)
        {
            // 把原先的page赋值到现在的page,
            page = (int)NetManager.Instance().userData.encyclopediaJsonData["data"]["page"];
            ShowGameList(NetManager.Instance().userData.encyclopediaJsonData);
        }
        else
        {
            SendFreshGameList(true);
        }
    }

    private void ChangeFightPanel()
    {
        if (!NetManager.Instance().systemConfigData.isOpenGame)
        {
            UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>().HidePanel(MainPage.PK);
        }
        else
        {
            UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>().ShowPanel(MainPage.PK);
        }
    }

    /// <summary>
    /// Creates the "Update" child only if none exists under the parent, so repeated calls leave a
    /// single instance; SetParent with false keeps the prefab's local layout.
    /// </summary>
    static public void CreateUpdateDlg(Transform transParent, GameObject prefab)
    {
        Transform trans = transParent.Find("Update");
        if (trans == null)
        {
            GameObject obj = GameObject.Instantiate(prefab);
            obj.name = "Update";
            obj.transform.SetParent(transParent, false);
        }
    }
	// 发送list
    public virtual void SendFreshGameList(bool isClear)
    {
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
        // Because a clearing call has just set canBeLoadMore to true, this early exit is reached
        // only by load-more; it resets a WaitLoad footer and shows "no more games".
        if (false == canBeLoadMore)
        {
            mIsWaittingRefreshData = false;
            OnDataSourceLoadMoreFinished();
            CommonFunc.ShowMessage("没有更多游戏了",0,null);
            return;
        }
        WWWForm dicData = new WWWForm();
        dicData.AddField("version", Application.version);
        dicData.AddField("page", page);
        // Fifteen games are requested per page.
        dicData.AddField("limit", 15);
        dicData.AddField("gamePlayer", gamePlayer);
        dicData.AddField("gameDuration", gameDuration);
        dicData.AddField("gameDifficultyIndex", gameDifficultyIndex);
        dicData.AddField("durationGreater", durationGreater);
        dicData.AddField("gameType", 1);
        int uid = NetManager.Instance().userData.userid;
        // A userid of -1 means no userId field is sent.
        if (uid != -1)
        {
            dicData.AddField("userId", uid);
        }
        WebSendMessage.Instance().SendBoardWebRequest(dicData, "encyclopaedia/GetBoardGamesInfo", "Encyclopedia");
    }
    
    // 人数
    public void OnPlayerCountValueChanged(int index)
    {
        for (int i = 0; i < player_drop.options.Count; i++)
        {
            // 图书馆xxoo 变色
            UnityEngine.UI.Dropdown.OptionData playerOpData = player_drop.options[i];
            string str = playerList[i];
            if (i == index)
            {
                playerOpData.text = "<color=#ff7900ff>" + str + "</color>";
            }
            else
            {
                playerOpData.text = str;
            }
        }
        if (index == 0)
        {
            player_drop.captionText.text = "人数";
        }
        else {
            player_drop.captionText.text = player_drop.captionText.text;
        }
        // Stores the option index itself: choosing "3人" at index 3 sends gamePlayer 3.
        gamePlayer = index;
        // WaitLoad is set before the request so the header shows loading, and
        // OnDataSourceRefreshFinished can later switch it to Loaded.
        mLoadingTipStatus = LoadingTipStatus.WaitLoad;
        SendFreshGameList(true);
    }
    // 时长
    public void OnDurationValueChanged(int index)
    {
        for (int i = 0; i < time_drop.options.Count; i++)
        {
            // 图书馆xxoo 变色
            UnityEngine.UI.Dropdown.OptionData timeOpData = time_drop.options[i];
            string str = timeList[i];
            if (i == index)
            {
                timeOpData.text = "<color=#ff7900ff>" + str + "</color>";
            }
            else
            {
                timeOpData.text = str;
            }
        }
        if (index == 0)
        {
            time_drop.captionText.text = "时长";
        }
        else {
            time_drop.captionText.text = time_drop.captionText.text;
        }
        // ReturnDuration also updates durationGreater, so both duration fields change together
        // here.
        gameDuration = ReturnDuration(index);
        mLoadingTipStatus = LoadingTipStatus.WaitLoad;
        SendFreshGameList(true);
    }
    // 难度
    public void OnGameDifficultyValueChanged(int index)
    {
        for (int i = 0; i < difficulty_drop.options.Count; i++)
        {
            // 图书馆xxoo 变色
            UnityEngine.UI.Dropdown.OptionData difficultyOpData = difficulty_drop.options[i];
            string str = difficultyList[i];
            if (i == index)
            {
                difficultyOpData.text = "<color=#ff7900ff>" + str + "</color>";
            }
            else
            {
                difficultyOpData.text = str;
            }
        }
        if (index == 0)
        {
            difficulty_drop.captionText.text = "难度";
        }
        else {
            difficulty_drop.captionText.text = difficulty_drop.captionText.text;
        }
        gameDifficultyIndex = index;
        mLoadingTipStatus = LoadingTipStatus.WaitLoad;
        SendFreshGameList(true);
    }
    // 返回时长
    private int ReturnDuration(int index)
    {
        switch (index)
        {
            case 0:
                // 不限
                durationGreater = 1; // 1都成立
                return 0;
            case 1:
                durationGreater = 1; // 1都成立
                return 15;
            case 2:
                durationGreater = 1; // 1都成立
                return 30;
            case 3:
                durationGreater = 1; // 1都成立
                return 45;
            case 4:
                durationGreater = 1; // 1都成立
                return 60;
            case 5:
                durationGreater = 1; // 1都成立
                return 90;
            case 6:
                durationGreater = 1; // 1都成立
                return 120;
            case 7:
                durationGreater = 2; //2才成立 （>120）
                return 120;
            default: return 0;
        }
    }

    /// <summary>
    /// The data argument is only used to check whether the latest page had content; the rows
    /// themselves come from userData.encyclopediaList.
    /// </summary>
    public virtual void ShowGameList(JsonData data)
    {
        m_list = NetManager.Instance().userData.encyclopediaList;
        //图书馆应该在有数据模式下才显示
        if (m_list.Count == 0)
        {
            CommonFunc.ShowMessage("未检索到数据", 0, null);
            // 设置状态
            mLoadingTipStatus = LoadingTipStatus.None;
            if (!m_view.mListViewInited)
            {
                m_view.InitListView(m_list.Count + 2, OnGetItemByIndex);
                return;
            }
            m_view.SetListItemCount(m_list.Count + 2, false);
            m_view.RefreshAllShownItem();
            return;
        }
        // A non-empty list hides the failure background that HandleFailedRequest may have shown.
        emptyBg.SetActive(false);

        // page is still 1 only when the first page arrives, before the increment below.
        if (1 == page)
        {
            // 初始化可滑动
            canBeLoadMore = true;
        }
        // An empty page means the end has been reached: further load-more is blocked and any
        // WaitLoad footer is reset.
        if (0 == data["data"]["content"].Count)
        {
            canBeLoadMore = false;
            mIsWaittingRefreshData = false;
            OnDataSourceLoadMoreFinished();
            if (!m_view.mListViewInited)
            {
                m_view.InitListView(m_list.Count + 2, OnGetItemByIndex);
            }
            return;
        }
        // 非第一页页面可以加载
        page++;

        // After first initialisation, the pending flag chooses the finish routine; with neither
        // flag set, the row count is updated and the list jumps back to the top.
        if (m_view.mListViewInited)
        {
            if (mIsWaittingRefreshData)
            {
                mIsWaittingRefreshData = false;
                OnDataSourceRefreshFinished();
            }
            else if (mIsWaitLoadingMoreData)
            {
                mIsWaitLoadingMoreData = false;
                OnDataSourceLoadMoreFinished();
            }
            else
            {
                m_view.SetListItemCount(m_list.Count + 2, true);
                m_view.RefreshAllShownItem();
                m_view.MovePanelToItemIndex(0, 0);
            } 
        }
        else
        {
            // 重新加载的时候，然后就要刷新。
            m_view.InitListView(m_list.Count + 2, OnGetItemByIndex);
        }
    }

    /// <summary>
    /// Shows the empty background on request failure; it stays visible until a later non-empty
    /// ShowGameList hides it.
    /// </summary>
    public void HandleFailedRequest()
    {
        // 真正的网络错误才显示加载失败...
        emptyBg.SetActive(true);
    }

    public void ReloadData()
    {
        SendFreshGameList(true);
    }
    /// <summary>
    /// Re-requests page 1 after 1.5 seconds; ReloadData is invoked by name, so its name must not
    /// change.
    /// </summary>
    public void DelayReloadData()
    {
        Invoke("ReloadData", 1.5f);
    }

    /// <summary>
    /// Row layout: index 0 is the refresh tip, 1 to Count are games (data index = index - 1), and
    /// Count + 1 is the load-more row. With 15 games, indices run 0 to 16, index 5 shows m_list[4],
    /// and 16 is the footer; anything outside that range returns null.
    /// </summary>
    public LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        if (index < 0 || index > m_list.Count + 1)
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
        else if (index == m_list.Count + 1)
        {
            item = listView.NewListViewItem("ItemPrefab1");
            // Pooled footer items are reused, so the click listener is attached only the first
            // time an instance is used, which keeps listeners from piling up.
            if (!item.IsInitHandlerCalled)
            {
                item.IsInitHandlerCalled = true;
                var itemScript = item.GetComponent<ListItem11>();
                itemScript.mRootButton.onClick.AddListener(OnLoadMoreBtnClicked);
            }
            UpdateLoadingTip(item, index);
            return item;

        }
        int itemIndex = index - 1;
        var itemData = m_list[itemIndex];
        // A null entry yields no row for that index.
        if (itemData == null)
        {
            return null;
        }
        item = listView.NewListViewItem("GameItem");
        var itemScript1 = item.GetComponent<GameItem>();
        if (item.IsInitHandlerCalled == false)
        {
            item.IsInitHandlerCalled = true;
        }
        itemScript1.Refresh(itemData, itemIndex);
        return item;
    }

    /// <summary>
    /// For the header, None collapses the row to height 0 and every other state gives it
    /// mLoadingTipItemHeight with matching text and icons. For the footer, only None and WaitLoad
    /// change it; other states leave the footer as it was.
    /// </summary>
    private void UpdateLoadingTip(LoopListViewItem2 item, int index)
    {
        if (item == null)
        {
            return;
        }
        if (index == 0)
        {
            var itemScript = item.GetComponent<ListItem0>();
            if (itemScript == null)
            {
                return;
            }
            if (mLoadingTipStatus == LoadingTipStatus.None)
            {
                itemScript.mRoot.SetActive(false);
                item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
            }
            else if (mLoadingTipStatus == LoadingTipStatus.WaitRelease)
            {
                itemScript.mRoot.SetActive(true);
                itemScript.mText.text = "释放刷新";
                itemScript.mArrow.SetActive(true);
                itemScript.mWaitingIcon.SetActive(false);
                item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mLoadingTipItemHeight);
            }
            else if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
            {
                itemScript.mRoot.SetActive(true);
                itemScript.mArrow.SetActive(false);
                itemScript.mWaitingIcon.SetActive(true);
                itemScript.mText.text = "加载中 ...";
                item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mLoadingTipItemHeight);
            }
            else if (mLoadingTipStatus == LoadingTipStatus.Loaded)
            {
                itemScript.mRoot.SetActive(true);
                itemScript.mArrow.SetActive(false);
                itemScript.mWaitingIcon.SetActive(false);
                itemScript.mText.text = "刷新成功";
                item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mLoadingTipItemHeight);
            }
        }
        else
        {
            var itemScript = item.GetComponent<ListItem11>();
            if (itemScript == null)
            {
                return;
            }
            if (mLoadingTipStatus == LoadingTipStatus.None)
            {
                itemScript.mText.text = "点击加载更多";
                itemScript.mWaitingIcon.SetActive(false);
            }
            else if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
            {
                itemScript.mWaitingIcon.SetActive(true);
                itemScript.mText.text = "加载中 ...";
            }
        }
    }

    private void OnBeginDrag()
    {

    }

    /// <summary>
    /// Pull-down refresh runs only from None or WaitRelease, so a pending or just-finished load is
    /// not disturbed. Pulling the content below -80 moves to WaitRelease and shows the tip at +80;
    /// pulling back above that returns to None and resets the tip.
    /// </summary>
    void OnDraging()
    {
        if (m_view.ShownItemCount == 0)
        {
            return;
        }
        if (mLoadingTipStatus != LoadingTipStatus.None && mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }
        LoopListViewItem2 item = m_view.GetShownItemByItemIndex(0);
        if (item != null)
        {
            ScrollRect scrollRect = m_view.ScrollRect;
            if (scrollRect.content.localPosition.y < -mLoadingTipItemHeight)
            {
                if (mLoadingTipStatus != LoadingTipStatus.None)
                {
                    return;
                }
                mLoadingTipStatus = LoadingTipStatus.WaitRelease;
                UpdateLoadingTip(item, 0);
                item.CachedRectTransform.localPosition = new Vector3(0, mLoadingTipItemHeight, 0);
            }
            else
            {
                if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
                {
                    return;
                }
                mLoadingTipStatus = LoadingTipStatus.None;
                UpdateLoadingTip(item, 0);
                item.CachedRectTransform.localPosition = new Vector3(0, 0, 0);
            }
        }
    }

    /// <summary>
    /// On release, the view re-measures the header because its height may have changed. Only a
    /// release while in WaitRelease starts a clearing refresh and shows the loading tip.
    /// </summary>
    void OnEndDrag()
    {
        if (m_view.ShownItemCount == 0)
        {
            return;
        }
        if (mLoadingTipStatus != LoadingTipStatus.None && mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }

        LoopListViewItem2 item = m_view.GetShownItemByItemIndex(0);
        if (item == null)
        {
            return;
        }
        m_view.OnItemSizeChanged(item.ItemIndex);
        if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }
        mLoadingTipStatus = LoadingTipStatus.WaitLoad;
        UpdateLoadingTip(item, 0);
        SendFreshGameList(true);
    }

    /*-------------------------图书馆滑动---------------------------*/

    public virtual void InitDragInfo()
    {
        upLocalPositionY = 339;
        downLocalPositionY = 135;//投屏的高度

        NotificationPosition = 353;
        notificationOffset = 966;

        //这个就是UI高度适配的问题，投屏是为了不要遮挡对xuanfu的操作暂时判断规则是屏幕宽高比
        float CanvasScalerMatch = transform.root.GetComponent<CanvasScaler>().matchWidthOrHeight;
        if (CanvasScalerMatch == 0)
        {
            float screenHeight = this.GetComponent<RectTransform>().rect.height;
            float imageHeight = transSearchImage.GetComponent<RectTransform>().rect.height;
            float notificationHeight = transNotification.GetComponent<RectTransform>().rect.height;
            float yOff = upLocalPositionY - downLocalPositionY;//135--339

            downLocalPositionY = screenHeight / 2 - 478;
            upLocalPositionY = downLocalPositionY + yOff;

            NotificationPosition = screenHeight / 2 - imageHeight + notificationHeight / 2;
            notificationOffset = screenHeight - imageHeight + notificationHeight / 2;
        }

        if (CommonFunc.IsiPhoneX())
        {
            upLocalPositionY -= 60;
            downLocalPositionY -= 60;
        }
    }

    //xuanfu
    private bool EncyOnBeginDrag(PointerEventData eventData)
    {

        horizontalPosition = eventData.position.y;

        return true;
    }

    //xuanfu
    private bool EncyOnDraging(PointerEventData eventData)
    {
        float value;
        value = eventData.position.y - horizontalPosition;
        if (value > 0)
        {
            if (m_view.transform.localPosition.y >= upLocalPositionY)
                return true;
        }
        else if (value < 0)
        {
            if (m_view.transform.localPosition.y <= downLocalPositionY)
                return true;
        }

        float endValue = Mathf.Clamp(m_view.transform.localPosition.y + value, downLocalPositionY, upLocalPositionY);
        float realValue; //shishi
        realValue = endValue - m_view.transform.localPosition.y;
        m_view.transform.localPosition = new Vector3(m_view.transform.localPosition.x, endValue, m_view.transform.localPosition.z);

        if (transFilterGroup)
        {
            // The filter group moves by the same clamped amount, so it stays fixed relative to the
            // list.
            transFilterGroup.localPosition = transFilterGroup.localPosition + Vector3.up * realValue;
        }

        Vector2 vMax = new Vector2();
        Vector2 vMin = new Vector2();

        vMax = transNotification.GetComponent<RectTransform>().offsetMax;
        vMin = transNotification.GetComponent<RectTransform>().offsetMin;

        // Horizontal offsets change by 74 times the fraction of the full travel applied, widening
        // or narrowing the notification. Vertical offsets follow the unclamped pointer change
        // scaled by 186/204 and are then clamped to a 186-unit band.
        vMax = vMax + Vector2.right * (realValue / Mathf.Abs(upLocalPositionY - downLocalPositionY) * 74) + Vector2.up * value * 186 / 204;
        vMin = vMin + Vector2.left * (realValue / Mathf.Abs(upLocalPositionY - downLocalPositionY) * 74) + Vector2.up * value * 186 / 204;

        vMax = new Vector2(vMax.x, Mathf.Clamp(vMax.y, notificationOffset, notificationOffset + 186));
        vMin = new Vector2(vMin.x, Mathf.Clamp(vMin.y, notificationOffset - 138, notificationOffset + 186 - 138));

        transNotification.GetComponent<RectTransform>().offsetMax = vMax;
        transNotification.GetComponent<RectTransform>().offsetMin = vMin;

        // Alpha shifts by the same travel fraction, so the navigation bar fades in as the search
        // image fades out. With a 204 range, a 39-unit move changes each by about 0.19.
        transNavigationBar.GetComponent<CanvasGroup>().alpha = transNavigationBar.GetComponent<CanvasGroup>().alpha + (realValue / Mathf.Abs(upLocalPositionY - downLocalPositionY));
        transSearchImage.GetComponent<CanvasGroup>().alpha = transSearchImage.GetComponent<CanvasGroup>().alpha - (realValue / Mathf.Abs(upLocalPositionY - downLocalPositionY));

        // Stored after each step, so the next step uses only the new movement.
        horizontalPosition = eventData.position.y;

        return false;
    }

    //xuafu
    private bool EncyOnEndDrag(PointerEventData eventData)
    {
        if (m_view.transform.localPosition.y <= ((upLocalPositionY + downLocalPositionY) / 2))
        {
            RectTransform transTemp = transNotification.GetComponent<RectTransform>();
            transTemp.sizeDelta = new Vector2(-80, transTemp.sizeDelta.y);

            transNavigationBar.GetComponent<CanvasGroup>().alpha = 0f;
            transSearchImage.GetComponent<CanvasGroup>().alpha = 1f;

            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(m_view.transform.DOLocalMoveY(downLocalPositionY, 0.2f, false));
            if (transFilterGroup)
            {
                // The filter target is its current Y plus the distance the list still has to
                // travel, so their relative offset is kept.
                float todoValue = transFilterGroup.transform.localPosition.y + downLocalPositionY - m_view.transform.localPosition.y;
                // Insert at time 0 runs this tween at the same time as the appended list tween
                // rather than after it.
                mySequence.Insert(0, transFilterGroup.transform.DOLocalMoveY(todoValue, 0.2f, false));
            }
            mySequence.Insert(0, transNotification.transform.DOLocalMoveY(NotificationPosition, 0.2f, false));
            mySequence.OnComplete(() =>
            {
                // The search image accepts raycasts only once the panel has fully settled in the
                // down position; settling up turns them off.
                transSearchImage.GetComponent<CanvasGroup>().blocksRaycasts = true;
            });
            return true;
        }

        RectTransform transTemp1 = transNotification.GetComponent<RectTransform>();
        transTemp1.sizeDelta = new Vector2(68, transTemp1.sizeDelta.y);

        transNavigationBar.GetComponent<CanvasGroup>().alpha = 1f;
        transSearchImage.GetComponent<CanvasGroup>().alpha = 0f;
        Sequence mySequence1 = DOTween.Sequence();
        mySequence1.Append(m_view.transform.DOLocalMoveY(upLocalPositionY, 0.2f, false));

        if (transFilterGroup)
        {
            float todoValue = transFilterGroup.transform.localPosition.y + upLocalPositionY - m_view.transform.localPosition.y;
            mySequence1.Insert(0, transFilterGroup.transform.DOLocalMoveY(todoValue, 0.2f, false));
        }
        mySequence1.Insert(0, transNotification.transform.DOLocalMoveY(NotificationPosition + 186, 0.2f, false));
        mySequence1.OnComplete(() =>
        {
            transSearchImage.GetComponent<CanvasGroup>().blocksRaycasts = false;
        });
        return true;
    }
    /// <summary>
    /// Load-more is accepted only from None; it shows loading on the footer and then requests the
    /// next page without clearing.
    /// </summary>
    private void OnLoadMoreBtnClicked()
    {
        if (m_view.ShownItemCount == 0)
        {
            return;
        }
        if (mLoadingTipStatus != LoadingTipStatus.None)
        {
            return;
        }
        LoopListViewItem2 item = m_view.GetShownItemByItemIndex(m_list.Count + 1);
        if (item == null)
        {
            return;
        }
        mLoadingTipStatus = LoadingTipStatus.WaitLoad;
        UpdateLoadingTip(item, m_list.Count + 1);

        SendFreshGameList(false);
    }

    /// <summary>
    /// After a refresh, a WaitLoad header turns into a one-second "refresh done" tip. In every case
    /// the row count is updated and the view moves to the top.
    /// </summary>
    protected void OnDataSourceRefreshFinished()
    {
        if (m_view.ShownItemCount == 0)
        {
            return;
        }
        if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
        {
            mLoadingTipStatus = LoadingTipStatus.Loaded;
            mDataLoadedTipShowLeftTime = 1;

            m_view.SetListItemCount(m_list.Count + 2, true);
            m_view.RefreshAllShownItem();
            m_view.MovePanelToItemIndex(0, 0);
            LoopListViewItem2 item = m_view.GetShownItemByItemIndex(0);
            if (item == null)
            {
                return;
            }
            UpdateLoadingTip(item, 0);
        }
        else
        {
            m_view.SetListItemCount(m_list.Count + 2, true);
            m_view.RefreshAllShownItem();
            m_view.MovePanelToItemIndex(0, 0);
        }
    }

    /// <summary>
    /// Only a WaitLoad state is reset, to None, with the row count updated; in any other state the
    /// view is not touched.
    /// </summary>
    protected void OnDataSourceLoadMoreFinished()
    {
        if (m_view.ShownItemCount == 0)
        {
            return;
        }
        if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
        {
            mLoadingTipStatus = LoadingTipStatus.None;
            m_view.SetListItemCount(m_list.Count + 2, false);
            m_view.RefreshAllShownItem();
        }
    }

    /// <summary>
    /// Stops image download coroutines on every list row. This relies on the exact child path
    /// ScrollRect/Viewport/Content existing under this object.
    /// </summary>
    void OnDisable()
    {
        Transform contentTrans = transform.Find("ScrollRect/Viewport/Content");
        AsyncImageDownload[] imagesDownload = contentTrans.GetComponentsInChildren<AsyncImageDownload>();
        foreach (AsyncImageDownload image in imagesDownload)
        {
            image.StopAllCoroutines();
        }
    }

    /// <summary>
    /// Counts down the "refresh done" tip. When it expires, the header is collapsed, placed at -80,
    /// and re-measured by the view.
    /// </summary>
    void Update()
    {
        if (m_view.ShownItemCount == 0)
        {
            return;
        }
        if (mLoadingTipStatus == LoadingTipStatus.Loaded)
        {
            mDataLoadedTipShowLeftTime -= Time.deltaTime;
            if (mDataLoadedTipShowLeftTime <= 0)
            {
                mLoadingTipStatus = LoadingTipStatus.None;
                LoopListViewItem2 item = m_view.GetShownItemByItemIndex(0);
                if (item == null)
                {
                    return;
                }
                UpdateLoadingTip(item, 0);
                item.CachedRectTransform.localPosition = new Vector3(0, -mLoadingTipItemHeight, 0);
                m_view.OnItemSizeChanged(0);
            }
        }
    }
}
