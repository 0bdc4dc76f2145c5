/*
 * Shows an invite panel with two tabs, friends and recently online users, and sends a room invite
 * to the players picked on the current tab. userType holds the current tab and gates both data
 * replies, so a late friends or recent-users reply only redraws the list while its tab is still
 * chosen. Friend data lives in FriendData.Instance() and recent users in
 * NetManager.Instance().userData. Both lists feed one LoopVerticalScrollRect through totalCount
 * and InitOnStart.Refresh. OnClick_Invite reads the isSelected flags on those lists, joins the
 * picked ids and sends them with the current room's id, password and title.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using SG;

public class InviteSubDlg : MonoBehaviour
{
    /// <summary>
    /// Current tab as an InviteType value cast to int. It is also passed last to SendInviteUsers as
    /// the invite kind.
    /// </summary>
    private int userType;

    void Start()
    {
        // The friends reply is drawn only if this 1 equals (int)InviteType.kFriend, so the value
        // is set before the request goes out.
        userType = 1;
        GetFriendList();
    }

    #region ButtonCallback
    /// <summary>
    /// Handler for both tab toggles. Only an on event does work; off events return at once.
    /// </summary>
    public void OnValueChanged(bool isOn)
    {
        if (!isOn)
            return;
        // The old rows are cleared before either request, so the view stays empty until a reply
        // redraws it.
        Transform trans = transform.Find("Info/ScrollView");
        trans.GetComponent<InitOnStart>().ClearScrollView();

        Transform trans_toggle = transform.Find("Info/ToggleGroup");
        // Child 0 is the friends toggle and child 1 the recent-users toggle. The chosen tab's
        // label turns white and the other gets the blue 0f739d.
        if (trans_toggle.GetChild(0).GetComponent<Toggle>().isOn)
        {
            userType = (int)InviteType.kFriend;
            GetFriendList();

            trans_toggle.GetChild(0).Find("Label").GetComponent<Text>().color = CommonFunc.HexToColor("ffffffff");
            trans_toggle.GetChild(1).Find("Label").GetComponent<Text>().color = CommonFunc.HexToColor("0f739dff");

        }
        if (trans_toggle.GetChild(1).GetComponent<Toggle>().isOn)
        {
            userType = (int)InviteType.kRecentUsers;
            // The reply is handled by QueryRecentOnlineUsersSuccess, which draws the list only if
            // this tab is still chosen.
            WebSendMessage.Instance().SendQueryRecentOnlineUsers();

            trans_toggle.GetChild(0).Find("Label").GetComponent<Text>().color = CommonFunc.HexToColor("0f739dff");
            trans_toggle.GetChild(1).Find("Label").GetComponent<Text>().color = CommonFunc.HexToColor("ffffffff");
        }
    }

    public void QueryRecentOnlineUsersSuccess(JsonData data)
    {
        // The JsonData is written back to a JSON string and mapped into typed beans.
        List<RecentOnlineUserBean> beanList = JsonMapper.ToObject<List<RecentOnlineUserBean>>(JsonMapper.ToJson(data));
        // The shared list is cleared first so beans from an earlier query do not linger, and each
        // new bean starts unselected.
        NetManager.Instance().userData.recentOnlineUsersList.Clear();
        if (null != beanList && beanList.Count > 0)
        {
            foreach (RecentOnlineUserBean bean in beanList)
            {
                XPRecentOnlineUserBean xbean = new XPRecentOnlineUserBean();
                xbean.bean = bean;
                xbean.isSelected = false;
                NetManager.Instance().userData.UpdateRecentOnlineUsersData(xbean);
            }

            // The count is checked again after the loop, because the list is filled through
            // UpdateRecentOnlineUsersData rather than by direct adds.
            if (NetManager.Instance().userData.recentOnlineUsersList.Count > 0)
            {
                if (userType == (int)InviteType.kRecentUsers)
                    ShowRecentUserList();
            }
            else
                CommonFunc.ShowMessage("暂时没有符合的玩家", 0f, null);

        }
        else
            CommonFunc.ShowMessage("暂时没有符合的玩家", 0f, null);
    }

    public void OnClick_Close()
    {
        AudioManager.Instance().PlayBtnClick();
        GameObject.Destroy(this.gameObject);
    }

    /*发送邀请请求*/
    public void OnClick_Invite()
    {
        Debug.Log("OnClick_Invite");
        AudioManager.Instance().PlayBtnClick();
        // Collects the chosen ids as a comma-separated string. For example, selected ids 12 and 34
        // give "12,34,", which becomes "12,34" once the trailing comma is removed.
        string targetUserids = string.Empty;
        if (userType == (int)InviteType.kFriend)
        {
            if (FriendData.Instance().FriendDefaultList.Count == 0)
                return;

            // A friend invite needs a room id above zero; otherwise the user is told to leave the
            // game and retry.
            if (NetManager.Instance().userData.curRoomData.roomid <= 0)
            {
                CommonFunc.ShowMessage("获取邀请信息异常，请退出游戏再试", 0, null);
                return;
            }

#pragma warning disable 
            // This list of friendid strings only serves the none-selected check; the sent string
            // uses gameuserid.
            List<string> targetUserIdsList = new List<string>();
            for (int i = 0; i < FriendData.Instance().FriendDefaultList.Count; i++)
            {
                FriendData.FriendBean bean = FriendData.Instance().FriendDefaultList[i];
                if (bean.isSelected)
                {
                    targetUserIdsList.Add(bean.friendid.ToString());
                    targetUserids = targetUserids + bean.gameuserid + ",";
                }
            }
            //去掉最后一个分隔符
            if (!string.IsNullOrEmpty(targetUserids))
                targetUserids = targetUserids.Remove(targetUserids.Length - 1, 1);
            Debug.Log("targetUserids1 = " + targetUserids);
            if (targetUserIdsList.Count == 0)
            {
                CommonFunc.ShowMessage("你还没有选择好友~！", 0, null);
                return;
            }
#pragma warning restore

        }
        else if (userType == (int)InviteType.kRecentUsers)
        {
            // With no recent users it returns without a message; an empty selection shows one
            // further down.
            if (NetManager.Instance().userData.recentOnlineUsersList.Count == 0)
                return;
            for (int i = 0; i < NetManager.Instance().userData.recentOnlineUsersList.Count; i++)
            {
                XPRecentOnlineUserBean bean = NetManager.Instance().userData.recentOnlineUsersList[i];
                if (bean.isSelected && bean.isSelected)
                {
                    targetUserids = targetUserids + bean.bean.userid + ",";
                }
            }
            //去掉最后一个分隔符
            if (!string.IsNullOrEmpty(targetUserids))
                targetUserids = targetUserids.Remove(targetUserids.Length - 1, 1);
            else
            {
                CommonFunc.ShowMessage("你还没有选择玩家~！", 0, null);
                return;
            }
            Debug.Log("targetUserids2 = " + targetUserids);

        }
        else
        {
            CommonFunc.ShowMessage("邀请异常，请稍后再试", 0, null);
            return;
        }

        // The invite carries the current room's data, and userType is passed last as the invite
        // kind.
        UserData curmUserData = NetManager.Instance().userData;

        /*userid、nickname、gamename、roomid、password、title*/
        WebSendMessage.Instance().SendInviteUsers(targetUserids, curmUserData.nickname,
            CommonFunc.GetGameChineseName(curmUserData.gameid), curmUserData.curRoomData.roomid,
            curmUserData.curRoomData.password, curmUserData.curRoomData.title, userType);
    }
    #endregion


    public void GetFriendList()
    {
        WebSendMessage.Instance().SendGangsdkGetFriendListRequest();
    }

    /// <summary>
    /// Reads the result from FriendData.Instance().FriendDefaultList rather than from a parameter.
    /// </summary>
    public void GangSDKGetFriendsSuccessCallback()
    {
        // The reply can land after the user has switched to recent players; it is ignored then.
        if (userType != (int)InviteType.kFriend)
            return;
        // A null or empty friend list shows a prompt to add friends first.
        List<FriendData.FriendBean> list = FriendData.Instance().FriendDefaultList;
        if (null != list && list.Count > 0)
        {
            if (list.Count > 0)
            {
                ShowFriendList();
            }
            else
                CommonFunc.ShowMessage("你还有没添加好友，添加好友后可查看", 0f, null);
        }
        else
            CommonFunc.ShowMessage("你还有没添加好友，添加好友后可查看", 0f, null);
    }

    public void InviteUserSuccess()
    {
        // A success message is shown and the whole dialog is removed at once.
        CommonFunc.ShowMessage("邀请成功", 0, null);

        GameObject.DestroyImmediate(this.gameObject);
    }

    public void InviteUserFailure()
    {
    }

    private void ShowFriendList()
    {
        // The list kind is stored in the static InvitePlayerItemUI.userType before the refresh.
        // With an empty list or no ScrollView, nothing is redrawn.
        InvitePlayerItemUI.userType = (int)InviteType.kFriend;
        Transform scrollView_trans = transform.Find("Info/ScrollView");
        if (null != scrollView_trans && FriendData.Instance().FriendDefaultList.Count > 0)
        {
            scrollView_trans.GetComponent<LoopVerticalScrollRect>().totalCount = FriendData.Instance().FriendDefaultList.Count;
            scrollView_trans.GetComponent<InitOnStart>().Refresh();
        }
    }

    private void ShowRecentUserList()
    {
        // Same steps as ShowFriendList, but sized from the recent-users list.
        InvitePlayerItemUI.userType = (int)InviteType.kRecentUsers;
        Transform scrollView_trans = transform.Find("Info/ScrollView");
        if (null != scrollView_trans && NetManager.Instance().userData.recentOnlineUsersList.Count > 0)
        {
            scrollView_trans.GetComponent<LoopVerticalScrollRect>().totalCount = NetManager.Instance().userData.recentOnlineUsersList.Count;
            scrollView_trans.GetComponent<InitOnStart>().Refresh();
        }
    }
}
