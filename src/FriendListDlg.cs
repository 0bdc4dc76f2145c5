/*
 * Lists every friend from FriendData.FriendDefaultList once, in Start, with two buttons per row:
 * the row itself opens a chat, and Follow asks for that friend's room. Adding a friend by typed ID
 * sends a request and clears the field at once. Leaving reshows the friend window through
 * ShowFriendDlg, which FriendChatDlg also calls when a chat closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 好友列表界面：点击好友开始聊天，可按ID添加好友
/// </summary>
public class FriendListDlg : MonoBehaviour
{
    [SerializeField]
    private Transform content;
    [SerializeField]
    private GameObject prefabFriendItem;    //列表项：Head/Avatar、Head/Nickname、Follow
    [SerializeField]
    private InputField inputFriendID;

    void Start()
    {
        List<FriendData.FriendBean> list = FriendData.Instance().FriendDefaultList;
        for (int i = 0; i < list.Count; i++)
        {
            FriendData.FriendBean bean = list[i];
            GameObject obj = Instantiate(prefabFriendItem);
            obj.transform.SetParent(content, false);

            RectangleImage portrait = obj.transform.Find("Head/Avatar").GetComponent<RectangleImage>();
            obj.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(bean.iconurl, portrait);
            obj.transform.Find("Head/Nickname").GetComponent<Text>().text = bean.nickname;
            obj.GetComponent<Button>().onClick.AddListener(() => OnClick_Chat(bean));
            obj.transform.Find("Follow").GetComponent<Button>().onClick.AddListener(() => OnClick_Follow(bean));
        }
    }

    //请求与该好友的消息，返回后关闭本界面并打开聊天界面
    private void OnClick_Chat(FriendData.FriendBean bean)
    {
        AudioManager.Instance().PlayBtnClick();
        // curChatFriend has to be set before the reply arrives, since the chat dialog takes its
        // title and names from it.
        FriendData.Instance().curChatFriend = bean;
        WebSendMessage.Instance().SendGangsdkGetFriendMessageRequest(bean.friendid);
    }

    //跟随该好友：请求他所在的房间，返回后进入该房间
    private void OnClick_Follow(FriendData.FriendBean bean)
    {
        AudioManager.Instance().PlayBtnClick();
        // Following uses gameuserid, whereas chatting and messages use friendid.
        WebSendMessage.Instance().SendGetUserRoomInfoService(bean.gameuserid);
    }

    public void OnClick_AddFriend()
    {
        AudioManager.Instance().PlayBtnClick();
        // Only empty input is rejected; the text is sent as typed, without trimming, and the field
        // is cleared before any reply.
        if (string.IsNullOrEmpty(inputFriendID.text))
        {
            CommonFunc.ShowMessage("请输入好友ID");
            return;
        }
        WebSendMessage.Instance().SendAddFriendForGameServiceRequest(inputFriendID.text);
        inputFriendID.text = string.Empty;
    }

    public void OnClick_Return()
    {
        AudioManager.Instance().PlayBtnClick();
        ShowFriendDlg();
        Destroy(gameObject);
    }

    //回到好友界面（好友页签中的不需要）
    internal static void ShowFriendDlg()
    {
        // Returns at once when isGangToFriend is set; otherwise it reactivates a child named
        // Friend under transReUseUI if one exists, and does nothing if not.
        if (NetManager.Instance().userData.isGangToFriend)
        {
            return;
        }
        Transform transFriend = UIRootManager.Instance.transReUseUI.Find("Friend");
        if (transFriend != null)
        {
            transFriend.gameObject.SetActive(true);
        }
    }
}
