/*
 * Shows and sends the messages of one friend chat, reading everything from the shared FriendData
 * singleton. Start titles the window from curChatFriend and draws every entry already in
 * chatMsgList. Sending only fires a request; the local message is appended later by
 * SendMessageSuccessCallback, which reuses the text saved in strSending. Returning clears
 * curChatFriend, reshows the friend window and asks for a fresh chat list before the dialog
 * destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 与一个好友的聊天界面
/// </summary>
public class FriendChatDlg : MonoBehaviour
{
    [SerializeField]
    private Text txtTitle;
    [SerializeField]
    private Transform content;
    [SerializeField]
    private GameObject prefabMsgItem;       //消息项：Text
    [SerializeField]
    private InputField inputMsg;

    /// <summary>
    /// Holds the text of the last send, so the success callback shows what was sent rather than
    /// whatever is in the input by then.
    /// </summary>
    private string strSending;

    void Start()
    {
        FriendData.FriendBean friend = FriendData.Instance().curChatFriend;
        if (friend != null)
        {
            txtTitle.text = friend.nickname;
        }

        List<FriendData.ChatMsgBean> list = FriendData.Instance().chatMsgList;
        for (int i = 0; i < list.Count; i++)
        {
            AddMsgItem(list[i]);
        }
    }

    private void AddMsgItem(FriendData.ChatMsgBean msg)
    {
        FriendData.FriendBean friend = FriendData.Instance().curChatFriend;
        string strName = NetManager.Instance().userData.nickname;
        // Messages from anyone but the local user get the friend's nickname; with no current
        // friend, every line falls back to the local nickname.
        if (msg.userid != NetManager.Instance().userData.userid && friend != null)
        {
            strName = friend.nickname;
        }
        // 语音消息只显示时长
        string strContent = msg.messagetype == 1 ? msg.message : string.Format("[语音] {0}\"", msg.voicetime);

        // Any messagetype other than 1 is drawn as voice; for example, voicetime 5 from the friend
        // gives a line with the friend's name, then [语音] 5 and a closing quote mark.
        GameObject obj = Instantiate(prefabMsgItem);
        obj.transform.SetParent(content, false);
        obj.transform.Find("Text").GetComponent<Text>().text = string.Format("{0}：{1}", strName, strContent);
    }

    public void OnClick_Send()
    {
        AudioManager.Instance().PlayBtnClick();
        FriendData.FriendBean friend = FriendData.Instance().curChatFriend;
        if (friend == null || string.IsNullOrEmpty(inputMsg.text))
        {
            return;
        }
        strSending = inputMsg.text;
        WebSendMessage.Instance().SendGangsdkMessageRequestRequest(friend.friendid, 1, strSending);
    }

    /// <summary>
    /// 发送成功，显示自己的消息
    /// </summary>
    public void SendMessageSuccessCallback()
    {
        FriendData.ChatMsgBean msg = new FriendData.ChatMsgBean();
        msg.userid = NetManager.Instance().userData.userid;
        msg.messagetype = 1;
        msg.message = strSending;
        // Adding to chatMsgList keeps the shared list in step with what is drawn; createtime and
        // voicetime stay 0 for this local entry.
        FriendData.Instance().chatMsgList.Add(msg);
        AddMsgItem(msg);
        inputMsg.text = string.Empty;
    }

    public void OnClick_Return()
    {
        AudioManager.Instance().PlayBtnClick();
        FriendData.Instance().curChatFriend = null;
        FriendListDlg.ShowFriendDlg();
        // 更新聊天列表中的最后一条消息
        WebSendMessage.Instance().SendGangsdkGetChatListRequest();
        Destroy(gameObject);
    }
}
