/*
 * Fills one row of the invite list from either the friend list or the recent-online list, chosen
 * by the shared static userType. The scroll view passes a row index, Refresh copies avatar,
 * nickname and selection into the row and keeps the bean, and OnValueChange writes the toggle
 * state back into that bean.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 邀请界面item逻辑
/// </summary>
public class InvitePlayerItemUI : MonoBehaviour
{
    private FriendData.FriendBean xpBean;

    private XPRecentOnlineUserBean xpRecentBean;

    /// <summary>
    /// Shared by every row: 1 selects friends, 2 selects recent online users, and any other value
    /// leaves rows unchanged.
    /// </summary>
    public static int userType = 0;

    /// <summary>
    /// 滑动列表调用这个函数
    /// </summary>
    /// <param name="idx"></param>
    private void ScrollCellIndex(int idx)
    {
        if (userType == 1)
        {
            // An index past the end returns early, leaving the row with its previous content.
            if (idx >= FriendData.Instance().FriendDefaultList.Count) return;

            FriendData.FriendBean data = FriendData.Instance().FriendDefaultList[idx];
            Refresh(data);
        }
        else if (userType == 2)
        {
            if (idx >= NetManager.Instance().userData.recentOnlineUsersList.Count) return;

            XPRecentOnlineUserBean data = NetManager.Instance().userData.recentOnlineUsersList[idx];
            Refresh(data);
        }
        else
        {
            return;
        }
    }

    public void Refresh(FriendData.FriendBean bean)
    {
        xpBean = bean;

        Transform imageMask = transform.Find("Head/Avatar");
        RectangleImage portrait = imageMask.GetComponent<RectangleImage>();
        transform.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(xpBean.iconurl, portrait);

        Transform nickName = transform.Find("Head/Nickname");
        Text nameText = nickName.GetComponent<Text>();
        nameText.text = xpBean.nickname;

        transform.GetComponent<Toggle>().isOn = xpBean.isSelected;
    }

    public void Refresh(XPRecentOnlineUserBean bean)
    {
        xpRecentBean = bean;

        Transform imageMask = transform.Find("Head/Avatar");
        RectangleImage portrait = imageMask.GetComponent<RectangleImage>();
        // Avatar and nickname come from the wrapped RecentOnlineUserBean, while selection comes
        // from the wrapper.
        transform.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(xpRecentBean.bean.iconurl, portrait);

        Transform nickName = transform.Find("Head/Nickname");
        Text nameText = nickName.GetComponent<Text>();
        nameText.text = xpRecentBean.bean.nickname;

        transform.GetComponent<Toggle>().isOn = bean.isSelected;
    }

    public void OnValueChange(bool isOn)
    {
        if (userType == 1)
        {
            // Writes go to whichever bean Refresh stored last for the current userType.
            xpBean.isSelected = isOn;
        }
        else if (userType == 2)
        {
            xpRecentBean.isSelected = isOn;
        }
    }
}
