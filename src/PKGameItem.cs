/*
 * Fills one cell of the PK game list from the shared fightList and starts or unlocks that game
 * when its button is pressed. ScrollCellIndex stores the cell's list position in index, and
 * OnClick_Start later reads the entry at that position again. Sprites and colours come from the
 * PKGameDlg, which is found once by scene path and cached in dlg; if it is not found, only the
 * texts are filled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PKGameItem : MonoBehaviour
{
    [SerializeField]
    Image imgBg;
    [SerializeField]
    Image imgIcon;
    [SerializeField]
    Image imgTag;
    [SerializeField]
    Text txtName;
    [SerializeField]
    Text txtPlayerCount;
    [SerializeField]
    Text btnText;

    /// <summary>
    /// Position in fightList, set by ScrollCellIndex and read again by OnClick_Start.
    /// </summary>
    int index;
    int gameid;

    PKGameDlg dlg;


    /// <summary>
    /// The scene search runs on every call until it first succeeds.
    /// </summary>
    void InitDlg()
    {
        if (dlg == null)
        {
            GameObject obj = GameObject.Find("/Canvas/UIRoot/MainPanel/UpPanel/PK");
            if (obj != null)
            {
                dlg = obj.GetComponent<PKGameDlg>();
            }
        }
    }

    void ScrollCellIndex(int idx)
    {
        List<GameItemData> list = NetManager.Instance().userData.fightList;
        if (idx >= list.Count)
        {
            return;
        }

        index = idx;
        GameItemData data = list[index];
        gameid = data.gameLaunchId;

        txtName.text = data.gameNameCh;
        txtPlayerCount.text = string.Format("{0}人在玩", data.gameOnlineNum);

        InitDlg();
        if (dlg != null)
        {
            // Background and player-count colour cycle through the dialog's arrays by position.
            // For example, idx 5 with three backgrounds uses sprBg[2].
            int cellIndex = idx % dlg.sprBg.Length;
            imgBg.sprite = dlg.sprBg[cellIndex];

            imgTag.gameObject.SetActive(data.markType > 0);
            // A markType of 0 hides the tag and clamps tagIndex from -1 to 0. A markType above the
            // sprite count uses the last sprite, so 5 with three tags gives index 2.
            int tagIndex = data.markType - 1;
            if (tagIndex < 0)
            {
                tagIndex = 0;
            }
            if (tagIndex >= dlg.sprTag.Length)
            {
                tagIndex = dlg.sprTag.Length - 1;
            }
            imgTag.sprite = dlg.sprTag[tagIndex];

            imgIcon.sprite = GameIconsCache.Instance().GetGameIcon(gameid);

            cellIndex = idx % dlg.arrColor.Length;
            txtPlayerCount.color = dlg.arrColor[cellIndex];
        }

        if (data.unLocked)
        {
            btnText.text = "启动";
        }
        else
        {
            btnText.text = "解锁";
        }
    }


    public void OnClick_Start()
    {
        List<GameItemData> list = NetManager.Instance().userData.fightList;
        if (index >= list.Count)
        {
            return;
        }
        GameItemData data = list[index];
        if (data.gameBelongType == 1)
        {
            // A userid of -1 opens the login view under the PK panel and hides that panel instead
            // of starting the game.
            if (NetManager.Instance().userData.userid == -1)
            {
                Transform transLogin = UIRootManager.Instance.transMainPanel.Find("UpPanel/PK");
                UIRootManager.Instance.CreatLogin(transLogin);
                transLogin.gameObject.SetActive(false);
                return;
            }
            // The launch id and icon are stored before either request is sent.
            NetManager.Instance().userData.DescribeData.gameLaunchId = data.gameLaunchId;
            NetManager.Instance().userData.DescribeData.gameIcon = data.gameIcon;
            if (data.unLocked)
            {
                WebSendMessage.Instance().SendCheckUserInRoomService();
            }
            else
            {
                WebSendMessage.Instance().SendGetGameUnlockCost(data.gameLaunchId);
            }
        }
    }
}
