/*
 * Shows a confirmation dialog for playing a shared game replay, and starts the replay when
 * confirmed. CreateWatchShareRelayDlg replaces any existing dialog under the Canvas and fills in
 * the sharer, date, game name and icon. It stores the game id and report in static fields, which
 * OnClick_ButtonGo later passes to CommonFunc.StartLoadReplay.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WatchShareRelayDlg : MonoBehaviour
{
    public Text TextBy;
    public Image Icon;
    public Text Time;
    public Text Name;

    void Start()
    {

    }

    public static void CreateWatchShareRelayDlg(string name, long time, int gameid, string gamereport)
    {
        GameObject canvas = GameObject.Find("Canvas");
        // Without a Canvas nothing is shown, and the stored replay data stays as it was.
        if (canvas != null)
        {
            Transform tDlgBg = canvas.transform.Find("WatchShareRelayDlg");
            if(tDlgBg != null)
            {
                // Only one dialog is kept at a time, found by its fixed name.
                Destroy(tDlgBg.gameObject);
            }
            GameObject prefabObj = Resources.Load("Prefabs/UI/WatchShareRelayDlg") as GameObject;
            GameObject dlg = Instantiate(prefabObj);
            // Passing false keeps the prefab's local layout rather than its world position.
            dlg.transform.SetParent(canvas.transform, false);
            dlg.name = "WatchShareRelayDlg";
            dlg.transform.localScale = Vector3.one;
            WatchShareRelayDlg mybs = dlg.GetComponent<WatchShareRelayDlg>();

            mybs.TextBy.text = string.Format("你将通过{0}分享的游戏口令播放", name);
            DateTime dt = CommonFunc.ConvertJavaLongtimeToDatetime(time);
            // Month and day are not zero-padded.
            mybs.Time.text = string.Format("{0}/{1}/{2}", dt.Year, dt.Month, dt.Day);
            mybs.Name.text = string.Format("【{0}】精彩录像对战", CommonFunc.GetGameChineseName(gameid));
            mybs.Icon.sprite = GameIconsCache.Instance().GetGameIcon(gameid);

            // These are static, so Go uses the data of the most recently created dialog.
            tempGameid = gameid;
            tempGameReport = gamereport;
        }
    }

    static int tempGameid = 0;
    static string tempGameReport;

    public void OnClick_ButtonGo()
    {
        Destroy(this.gameObject);
        // Unity's Destroy takes effect at the end of the frame, so the replay call after it still
        // runs.
        CommonFunc.StartLoadReplay(tempGameReport, tempGameid, true);
    }

    public void OnClick_ButtonCancel()
    {
        Destroy(this.gameObject);
    }

    public void OnClick_ButtonClose()
    {
        Destroy(this.gameObject);
    }
}
