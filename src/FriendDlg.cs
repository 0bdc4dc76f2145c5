/*
 * Shows the chat list from FriendData.friendList and leads to the friend-list and chat dialogs.
 * Clicks only send requests; the new panels are opened through the public ShowFriendListPanel and
 * ShowFriendMessagePanel, which place fresh instances under transReUseUI. While the window is
 * enabled, RefreshData points at Refresh so new chat-list data can redraw it; while disabled, it
 * is null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 好友界面：聊天列表（有过消息往来的好友），可打开好友列表和与某个好友的聊天
/// </summary>
public class FriendDlg : MonoBehaviour
{
    [SerializeField]
    private Transform content;              //聊天列表
    [SerializeField]
    private GameObject prefabFriendItem;    //列表项：Head/Avatar、Head/Nickname、Message
    [SerializeField]
    private GameObject prefabFriendList;
    [SerializeField]
    private GameObject prefabFriendChat;

    //界面显示期间收到新的聊天列表时调用，未显示时为null
    public System.Action RefreshData;

    void OnEnable()
    {
        RefreshData = Refresh;
        Refresh();
    }

    void OnDisable()
    {
        RefreshData = null;
    }

    public void Refresh()
    {
        // Old items are cleared first; Destroy only takes effect at the end of the frame, so
        // removed items linger beside the new ones until then.
        for (int i = content.childCount - 1; i >= 0; i--)
        {
            Destroy(content.GetChild(i).gameObject);
        }

        List<FriendData.FriendBean> list = FriendData.Instance().friendList;
        for (int i = 0; i < list.Count; i++)
        {
            // bean is declared inside the loop, so each button's lambda keeps its own friend
            // rather than the last one in the list.
            FriendData.FriendBean bean = list[i];
            GameObject obj = Instantiate(prefabFriendItem);
            obj.transform.SetParent(content, false);

            RectangleImage portrait = obj.transform.Find("Head/Avatar").GetComponent<RectangleImage>();
            obj.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(bean.iconurl, portrait);
            obj.transform.Find("Head/Nickname").GetComponent<Text>().text = bean.nickname;
            obj.transform.Find("Message").GetComponent<Text>().text = bean.message;
            obj.GetComponent<Button>().onClick.AddListener(() => OnClick_Chat(bean));
        }
    }

    //请求与该好友的消息，返回后打开聊天界面
    private void OnClick_Chat(FriendData.FriendBean bean)
    {
        AudioManager.Instance().PlayBtnClick();
        // Set before the request, because the chat dialog reads curChatFriend in Start to get its
        // title and names.
        FriendData.Instance().curChatFriend = bean;
        WebSendMessage.Instance().SendGangsdkGetFriendMessageRequest(bean.friendid);
    }

    //请求好友列表，返回后打开好友列表界面
    public void OnClick_FriendList()
    {
        AudioManager.Instance().PlayBtnClick();
        WebSendMessage.Instance().SendGangsdkGetFriendListRequest();
    }

    public void ShowFriendListPanel()
    {
        GameObject obj = Instantiate(prefabFriendList);
        obj.transform.SetParent(UIRootManager.Instance.transReUseUI, false);
    }

    public void ShowFriendMessagePanel()
    {
        GameObject obj = Instantiate(prefabFriendChat);
        obj.transform.SetParent(UIRootManager.Instance.transReUseUI, false);
    }

    public void OnClick_Return()
    {
        AudioManager.Instance().PlayBtnClick();
        // The window is hidden rather than destroyed, so OnEnable rebuilds the list the next time
        // it is shown; the main panel's PK and bottom parts are reshown only if they are found.
        gameObject.SetActive(false);

        Transform pkPanel = UIRootManager.Instance.transMainPanel.Find("UpPanel/PK");
        if (pkPanel != null)
        {
            pkPanel.gameObject.SetActive(true);
        }

        Transform bottomPanel = UIRootManager.Instance.transMainPanel.Find("BottomPanel");
        if (bottomPanel != null)
        {
            bottomPanel.gameObject.SetActive(true);
        }
    }
}
