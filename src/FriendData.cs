/*
 * Holds the friend-system state in one lazily created instance that the friend dialogs share: the
 * full friend list, the chat list of friends with past messages, the messages with the current
 * friend, and which friend that is. The dialogs read and write these lists directly, and
 * ResetFriendData empties all of them.
 */
using System.Collections.Generic;

/// <summary>
/// 好友系统数据：好友列表、聊天列表、与当前好友的消息
/// </summary>
public class FriendData
{
    private static FriendData instance;

    /// <summary>
    /// Creates the instance on the first call and returns that same object afterwards.
    /// </summary>
    public static FriendData Instance()
    {
        if (instance == null)
        {
            instance = new FriendData();
        }
        return instance;
    }

    //好友列表
    public List<FriendBean> FriendDefaultList = new List<FriendBean>();
    //聊天列表（有过消息往来的好友）
    public List<FriendBean> friendList = new List<FriendBean>();
    //与当前聊天好友的消息
    public List<ChatMsgBean> chatMsgList = new List<ChatMsgBean>();
    //当前聊天的好友
    public FriendBean curChatFriend;

    /// <summary>
    /// 注销时清空
    /// </summary>
    public void ResetFriendData()
    {
        FriendDefaultList.Clear();
        friendList.Clear();
        chatMsgList.Clear();
        curChatFriend = null;
    }

    public class FriendBean
    {
        public int friendid;
        public int gameuserid;
        public string nickname;
        public string iconurl;
        public string message;      //最后一条消息
        public bool isSelected;     //邀请界面是否选中
    }

    public class ChatMsgBean
    {
        public int userid;          //发送者
        public int messagetype;     //1文字 2语音
        public string message;
        public int voicetime;
        public long createtime;
    }
}
