using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Shown when the player is still in a room of another game: go back to that game's room, or
/// stay.
/// </summary>
public class CheckInOtherGameDlg : MonoBehaviour
{
    [SerializeField]
    private Text textlebal;

    private RoomData roomData;

    public void OnClick_Confirm()
    {
        // 回到该房间所在游戏的大厅，大厅会重新进入房间
        NetManager.Instance().userData.gameid = roomData.gameid;
        MainPanelDlg.startPage = UIRootManager.Instance.GetActivePanel();
        Destroy(gameObject);
        SceneManager.LoadScene("Hall");
    }

    public void OnClick_Cancel()
    {
        Destroy(gameObject);
    }

    internal static void CreateDlg(Transform transParent, GameObject prefab, RoomData item)
    {
        GameObject dlg = GameObject.Instantiate(prefab);
        dlg.name = "CheckInOtherGameDlg";
        CheckInOtherGameDlg checkDlg = dlg.GetComponent<CheckInOtherGameDlg>();
        checkDlg.roomData = item;
        checkDlg.textlebal.text = string.Format("您正在《{0}》的房间中，是否返回该游戏？", CommonFunc.GetGameChineseName(item.gameid));
        dlg.transform.SetParent(transParent, false);
    }
}
