/*
 * Shows an incoming game invitation and reports the player's answer to the invite service: state 1
 * when accepting and state 2 when declining. A static factory builds the dialog and replaces any
 * earlier one under the same parent. SetPlayername stores the invite's game, room, password and
 * invite id for the buttons to use. Going ahead runs the checks in OnClick_Go; if all pass, the
 * dialog joins the room with the stored values and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReceiveInviteDlg : MonoBehaviour
{
    [SerializeField]
    Button buttonClose;
    [SerializeField]
    Button buttonCancel;
    [SerializeField]
    Button buttonGo;
    [SerializeField]
    Text playername;
    [SerializeField]
    Image gameIcon;

    string password;
    int gameid;
    int roomid;
    string username;
    int inviteid;

    /// <summary>
    /// Close and Cancel share one handler, so both decline the invite.
    /// </summary>
    void Start()
    {
        buttonClose.onClick.AddListener(OnClick_Close);
        buttonCancel.onClick.AddListener(OnClick_Close);
        buttonGo.onClick.AddListener(OnClick_Go);
    }

    public void SetPlayername(string username1, string password1, int gameid1, int roomid1, int inviteid1)
    {
        username = username1;
        gameid = gameid1;
        roomid = roomid1;
        password = password1;
        inviteid = inviteid1;

        playername.text = username;

        gameIcon.sprite = GameIconsCache.Instance().GetGameIcon(gameid);
    }

    void OnClick_Close()
    {
        WebSendMessage.Instance().SendUpdateInviteStateService(inviteid, 2);
        Destroy(gameObject);
    }

    /// <summary>
    /// Each failed check returns and leaves the dialog open. Only an unsupported game type and an
    /// active match panel tell the player why.
    /// </summary>
    void OnClick_Go()
    {
        if (!NetManager.Instance().systemConfigData.isOpenGame)
        {
            return;
        }

        if (!CommonFunc.CompareGameType(gameid))
        {
            CommonFunc.ShowMessage("当前版本不支持,请更新", 2.0f);
            return;
        }

        if (NetManager.Instance().userData.userid == -1)
        {
            return;
        }

        GameObject objMatch = GameObject.Find("/Canvas/UIRoot/ReUseUI/Match");
        if (objMatch != null && objMatch.activeSelf)
        {
            CommonFunc.ShowMessage("匹配中，无法接收邀请");
            return;
        }

        CheckGameUnlockedSuccess();
    }

    /// <summary>
    /// Routes a download result: true joins the room as Go does, false reports failure.
    /// </summary>
    void AfterDownloadAction(bool bFromDisk)
    {
        if (bFromDisk)
        {
            CheckGameUnlockedSuccess();
        }
        else
        {
            CheckGameUnlockedFailure();
        }
    }

    public void CheckGameUnlockedSuccess()
    {
        WebSendMessage.Instance().SendUpdateInviteStateService(inviteid, 1);
        NetManager.Instance().JumpIntoRoomForNormalMode(gameid, roomid, password);
        Destroy(gameObject);
    }

    /// <summary>
    /// Reports failure and declines the invite, but leaves the dialog open.
    /// </summary>
    public void CheckGameUnlockedFailure()
    {
        CommonFunc.ShowMessage("加入游戏失败，请稍后再试");
        WebSendMessage.Instance().SendUpdateInviteStateService(inviteid, 2);
    }

    /// <summary>
    /// A null or empty name creates nothing. An existing child named ReceiveInviteDlg is destroyed
    /// immediately rather than at the end of the frame, so the new dialog, given the same name, is
    /// the only one a later Find returns.
    /// </summary>
    public static void CreatReceiveInviteDlg(Transform transParent, string username1, string password1, int gameid1, int roomid1, int inviteid1)
    {
        if (string.IsNullOrEmpty(username1))
        {
            return;
        }
        Transform transBefore = transParent.Find("ReceiveInviteDlg");
        if (transBefore != null)
        {
            DestroyImmediate(transBefore.gameObject);
        }
        GameObject prefab = Resources.Load("Prefabs/UI/ReceiveInviteDlg") as GameObject;
        GameObject obj = Instantiate(prefab);
        obj.name = "ReceiveInviteDlg";
        obj.transform.SetParent(transParent, false);
        obj.GetComponent<ReceiveInviteDlg>().SetPlayername(username1, password1, gameid1, roomid1, inviteid1);
    }

    public static void CreatHallReceiveInviteDlg(GameObject prefab, string username1, string password1, int gameid1, int roomid1, int inviteid1)
    {
        if (string.IsNullOrEmpty(username1))
        {
            return;
        }
        // The hall variant parents the dialog to the object named Canvas and uses the caller's
        // prefab instead of loading one.
        Transform trans = GameObject.Find("Canvas").transform;
        if (trans != null)
        {
            Transform transBefore = trans.Find("ReceiveInviteDlg");
            if (transBefore != null)
            {
                DestroyImmediate(transBefore.gameObject);
            }
            GameObject obj = Instantiate(prefab);
            obj.name = "ReceiveInviteDlg";
            obj.transform.SetParent(trans, false);
            obj.GetComponent<ReceiveInviteDlg>().SetPlayername(username1, password1, gameid1, roomid1, inviteid1);
        }

    }
}
