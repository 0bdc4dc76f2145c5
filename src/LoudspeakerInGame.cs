/*
 * Runs a right-to-left marquee of broadcast messages. Each ShowMsg clones a template under
 * msgRoot, sizes it to its text, lines it up after the previous item and tweens it off the left
 * edge; the whole marquee is destroyed when the last one finishes. It also keeps a gameid,roomid
 * string and shows a button to join that room, unless the player is already in a room or the
 * string names the current one.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoudspeakerInGame : MonoBehaviour
{

    [SerializeField] private Transform msgRoot;
    [SerializeField] private GameObject copy;
    [SerializeField] private GameObject btn;

    /// <summary>
    /// Holds text of the form gameid,roomid; empty means no room jump is offered.
    /// </summary>
    private string strRoomInfo = string.Empty;

    public void ShowMsg(string strContent, string roomInfo)
    {
        var go = Instantiate(copy);
        go.transform.SetParent(msgRoot, false);
        go.SetActive(true);

        var trans    = go.transform.Find("Text");
        var txt      = trans.GetComponent<Text>();
        txt.text     = strContent;
        var textLen  = CommonFunc.CalculateLengthOfText(strContent, txt);
        var defLen   = 120f;
        var rect     = go.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(textLen + defLen, rect.sizeDelta.y);

        rect                = txt.GetComponent<RectTransform>();
        rect.sizeDelta      = new Vector2(textLen, rect.sizeDelta.y);

        var startX          = GetOffsetX();
        var endX            = -Screen.width * 0.5f - textLen - defLen;

        // Duration is distance over 300, a constant speed. Example: with no other message,
        // Screen.width 1080 and textLen 200 give startX 540 and endX -860, so 1400 / 300 is about
        // 4.67 seconds.
        var time            = Mathf.Abs((endX - startX) / 300);
        go.transform.localPosition = new Vector3(startX, 0, 0);

        go.transform.DOLocalMoveX(endX, time).SetEase(Ease.Linear).OnComplete(() =>
        {
            // Two children means only the template and this item remain, so the marquee object
            // itself is destroyed.
            if (msgRoot.childCount == 2)
                Destroy(gameObject);
            else
                Destroy(go);
        });

        // A player already listed as a member of a current room gets no join button.
        if(NetManager.Instance().userData.curRoomData.roomid > 0 && NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid) != null)
        {
            strRoomInfo = string.Empty;
        }
        else
        {
            strRoomInfo = roomInfo;
        }
        btn.SetActive(CheckRoomInfo());
    }

    /// <summary>
    /// Splits at the first comma. Example: 3,1205 gives gameid 3 and room 1205, and the button
    /// shows unless that pair equals the stored gameid and current room id. An empty part on either
    /// side returns false.
    /// </summary>
    private bool CheckRoomInfo()
    {
        if(string.IsNullOrEmpty(strRoomInfo))
        {
            return false;
        }
        var index = strRoomInfo.IndexOf(',');
        var gameid = strRoomInfo.Substring(0, index);
        var roomid = strRoomInfo.Substring(index + 1);
        if(string.IsNullOrEmpty(gameid) || string.IsNullOrEmpty(roomid))
        {
            return false;
        }
        var gameidInt = int.Parse(gameid);
        var roomidInt = int.Parse(roomid);
        if(NetManager.Instance().userData.gameid == gameidInt && 
            NetManager.Instance().userData.curRoomData.roomid == roomidInt)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Child 0 is the template and the new item is already parented, so a count of 2 means no other
    /// message is scrolling. Otherwise the new one starts 20 after the right edge of the last one.
    /// </summary>
    private float GetOffsetX()
    {
        if (msgRoot.childCount == 2)
            return Screen.width * 0.5f;
        else
        {
            var trans = msgRoot.GetChild(msgRoot.childCount - 2);
            var rect = trans.GetComponent<RectTransform>();
            return trans.localPosition.x + rect.sizeDelta.x + 20;
        }
    }

    /// <summary>
    /// Only sets the WebManager flag and sends a check request; the room change itself is in Jump.
    /// </summary>
    public void OnClick_EnterRoom()
    {
        if(string.IsNullOrEmpty(strRoomInfo))
        {
            return;
        }
        WebManager.Instance().bCheckInRoomFromLouder = true;
        WebSendMessage.Instance().SendCheckUserInRoomService();
    }

    /// <summary>
    /// Re-runs the checks from CheckRoomInfo, since the current game or room may have changed after
    /// the button was shown.
    /// </summary>
    public void Jump()
    {
        var index = strRoomInfo.IndexOf(',');
        var gameid = strRoomInfo.Substring(0, index);
        var roomid = strRoomInfo.Substring(index + 1);
        if (string.IsNullOrEmpty(gameid) || string.IsNullOrEmpty(roomid))
        {
            return;
        }
        var gameidInt = int.Parse(gameid);
        var roomidInt = int.Parse(roomid);
        if (NetManager.Instance().userData.gameid == gameidInt &&
            NetManager.Instance().userData.curRoomData.roomid == roomidInt)
        {
            return;
        }
        Destroy(gameObject);
        NetManager.Instance().JumpIntoRoomForNormalMode(gameidInt, roomidInt, string.Empty);
    }
}
