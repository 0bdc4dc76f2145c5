/*
 * Shows the loudspeaker broadcast list in a LoopListView2, sends new broadcasts, and lets a tapped
 * entry jump into the room it advertises. The NetManager singleton keeps louderRecords and
 * roomInfoList as parallel lists: entry i of roomInfoList is empty or holds "gameid,roomid" for
 * record i. RefreshLoudspeaker copies the records into m_list, and ShowGameList hands them to the
 * view. The view then pulls each row through OnGetItemByIndex. OnEnable and CreatNotification both
 * show the send cost, or hide the cost panel when it is zero.
 */
using DG.Tweening;
using SuperScrollView;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NotificationDlg : MonoBehaviour
{
    [SerializeField]
    private Button buttonClose;
    [SerializeField]
    private InputField inputField;
    [SerializeField]
    private Transform detail;
    [Space]
    [SerializeField]
    private LoopListView2 m_view;
    private List<string> roomInfoList;

    private string[] m_list;

    private void Start()
    {
        buttonClose.onClick.AddListener(Onclick_ButtonClose);
        RefreshLoudspeaker();
    }

    private void OnEnable()
    {
        // A cost of zero hides the whole detail panel; otherwise the panel's DiamondCount text
        // shows the number.
        int costValue = NetManager.Instance().systemConfigData.sendTrumpetCost;
        NotificationDlg notificationDlg = GetComponent<NotificationDlg>();
        if (costValue == 0)
        {
            notificationDlg.detail.gameObject.SetActive(false);
        }
        else
        {
            Transform tran1 = notificationDlg.detail.Find("DiamondCount");
            if ((bool)tran1)
            {
                tran1.GetComponent<Text>().text = costValue.ToString();
            }
        }

        if (!string.IsNullOrEmpty(inputField.text))
        {
            inputField.text = string.Empty;
        }
    }

    public void RefreshLoudspeaker()
    {
        // CutRecords runs before both lists are read, so the row array and roomInfoList are taken
        // from the same trimmed state.
        NetManager.Instance().netLoudspeaker.CutRecords();
        roomInfoList = NetManager.Instance().netLoudspeaker.roomInfoList;
        string[] notificationItem = NetManager.Instance().netLoudspeaker.louderRecords.ToArray();
        ShowGameList(notificationItem);
    }

    /// <summary>
    /// Only the Login and Hall scenes are handled: Login destroys the dialog, Hall hides it for
    /// reuse, and any other scene leaves it open.
    /// </summary>
    private void Onclick_ButtonClose()
    {
        switch (SceneManager.GetActiveScene().name)
        {
            case "Login":
                Destroy(gameObject);
                break;
            case "Hall":
                gameObject.SetActive(false);
                break;
        }
    }

    public void Onclick_ButtonSend()
    {
        // The login check is skipped entirely when UIRootManager has no instance.
        if (UIRootManager.Instance != null && !UIRootManager.Instance.CheckLogin(gameObject))
        {
            return;
        }

        string content = inputField.text;
        // The input is cleared before the empty check, so a blank send also leaves the field
        // empty.
        inputField.text = string.Empty;
        if (string.IsNullOrEmpty(content))
        {
            CommonFunc.ShowMessage("发送内容不能为空！", 0f, null);
            return;
        }

        string extraData = string.Empty;
        // A room is advertised only when the user is in one (roomid above 0) and it has no
        // password. For example, game 3 and room 1024 give "3,1024", the format OnClick_Text
        // parses.
        if (NetManager.Instance().userData.curRoomData.roomid > 0 && string.IsNullOrEmpty(NetManager.Instance().userData.curRoomData.password))
        {
            extraData = string.Format("{0},{1}", NetManager.Instance().userData.gameid,
                NetManager.Instance().userData.curRoomData.roomid);
        }

        WebSendMessage.Instance().SendLouderService(content, extraData);
    }

    public void ShowGameList(string[] notificationItem)
    {
        m_list = notificationItem;

        // An empty array sets the count to zero without initializing or scrolling the view.
        if (m_list.Length == 0)
        {
            m_view.SetListItemCount(0, false);
            m_view.RefreshAllShownItem();
            return;
        }

        // The view can be initialized only once. Later refreshes just reset the item count and
        // redraw the visible rows.
        if (m_view.mListViewInited == true)
        {
            m_view.SetListItemCount(m_list.Length, false);
            m_view.RefreshAllShownItem();
            ScrollToBottom();
        }
        else
        {
            m_view.InitListView(m_list.Length, OnGetItemByIndex, null);
            ScrollToBottom();
        }
    }

    /// <summary>
    /// Row provider for LoopListView2. It returns null for an index outside m_list or for a null
    /// record.
    /// </summary>
    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        if (index < 0 || index > m_list.Length - 1)
        {
            return null;
        }
        LoopListViewItem2 item = null;

        int value = index;
        var s = m_list[value];
        if (s == null)
        {
            return null;
        }

        // A non-empty room entry at the same index marks the row as joinable by appending a red
        // tag.
        if (!string.IsNullOrEmpty(roomInfoList[value]))
        {
            s = string.Format("{0} <color=#FF0000FF>[点击进入房间]</color>", s);
        }

        item = listView.NewListViewItem("NotificationItem");
        if (item.IsInitHandlerCalled == false)
        {
            item.IsInitHandlerCalled = true;
        }

        item.GetComponent<Text>().text = s;
        // Sizes the row's height to its text right away, so the list can measure the new item.
        item.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        return item;
    }

    /// <summary>
    /// Runs after Instantiate, so for an active prefab the cost passed in here replaces the one
    /// OnEnable wrote from systemConfigData.
    /// </summary>
    internal static void CreatNotification(Transform transParent, GameObject prefab, int cost)
    {
        GameObject obj = Instantiate(prefab);
        obj.name = "NotificationDlg";
        obj.transform.SetParent(transParent, false);
        NotificationDlg notificationDlg = obj.GetComponent<NotificationDlg>();
        if (cost == 0)
        {
            notificationDlg.detail.gameObject.SetActive(false);
        }
        else
        {
            Transform tran1 = notificationDlg.detail.Find("DiamondCount");
            if ((bool)tran1)
            {
                tran1.GetComponent<Text>().text = cost.ToString();
            }
        }
    }

    private void ScrollToBottom()
    {
        // DOTween animates the list to normalized position 0 over half a second, with snapping
        // off.
        m_view.GetComponent<ScrollRect>().DOVerticalNormalizedPos(0, 0.5f, false);
    }

    public void OnClick_Text(Transform trans)
    {
        const char StrSpliter = ',';
        // The sibling index is reduced by one to line it up with roomInfoList, since the row at
        // sibling 1 maps to entry 0.
        int buttonIndex = trans.GetSiblingIndex() - 1;
        if (buttonIndex < 0 || buttonIndex >= roomInfoList.Count)
        {
            return;
        }
        if (string.IsNullOrEmpty(roomInfoList[buttonIndex]))
        {
            return;
        }

        int divIndex = roomInfoList[buttonIndex].IndexOf(StrSpliter);
        string strGameID = roomInfoList[buttonIndex].Substring(0, divIndex);
        string strRoomID = roomInfoList[buttonIndex].Substring(divIndex + 1);
        if (string.IsNullOrEmpty(strGameID) || string.IsNullOrEmpty(strRoomID))
        {
            return;
        }

        int gameid = int.Parse(strGameID);
        int roomid = int.Parse(strRoomID);
        // Tapping an entry for the room the user is already in does nothing.
        if (NetManager.Instance().userData.gameid == gameid && NetManager.Instance().userData.curRoomData.roomid == roomid)
        {
            return;
        }

        // The dialog is destroyed before the room jump starts.
        Destroy(gameObject);
        NetManager.Instance().JumpIntoRoomForNormalMode(gameid, roomid, string.Empty);
    }
}
