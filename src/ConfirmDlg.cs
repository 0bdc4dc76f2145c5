/*
 * Modal yes/no popup built from a prefab: static factories instantiate it, set its label and
 * confirmAction, and parent it, and either button then destroys it, with Confirm first running the
 * action. The push variants do nothing for empty data, in the Splash and Switch scenes, or without
 * a Canvas. Otherwise they open a web view of the pushed url or a replay of the decrypted battle
 * report.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ConfirmDlg : MonoBehaviour
{
    public delegate void ConfirmAction();
    public event ConfirmAction confirmAction;
    [SerializeField]
    private Text textlebal;

    public void OnClick_Confirm()
    {
        if (confirmAction != null)
            confirmAction();
        // The popup closes only after the callback has run.
        Destroy(gameObject);
    }

    public void OnClick_Cancel()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Unlike the push variants, this does not remove an earlier ConfirmDlg, so several can stack
    /// under the pop window.
    /// </summary>
    internal static void CreatConfirmDlg(GameObject prefab, string label, ConfirmAction callback)
    {
        GameObject dlg = GameObject.Instantiate(prefab);
        dlg.name = "ConfirmDlg";
        dlg.GetComponent<ConfirmDlg>().textlebal.text = label;
        // Plain assignment replaces any earlier subscribers instead of adding to them.
        dlg.GetComponent<ConfirmDlg>().confirmAction = callback;
        dlg.transform.SetParent(UIRootManager.Instance.transPopWindow, false);
    }
    /// <summary>
    /// 创建推送链接打开确认窗
    /// </summary>
    public static void CreatePushConfirmDlg(PushData data)
    {
        if (string.IsNullOrEmpty(data.url))
            return;

        var sceneName = SceneManager.GetActiveScene().name;
        if (sceneName == "Splash" || sceneName == "Switch")
            return;

        var canvas = GameObject.Find("Canvas");
        if (canvas == null)
            return;
        GameObject prefabDlg = Resources.Load("Prefabs/UI/ConfirmDlg") as GameObject;
        if (prefabDlg == null)
            return;
        CreatePushConfirmDlg(prefabDlg, data.urldesc, canvas.transform, () => {
            GameObject prefabWebDlg = Resources.Load("Prefabs/UI/WebViewDlg_New") as GameObject;
            if (prefabWebDlg == null)
                return;

            // This can set the flag but never clears it, so once a LandscapeLeft orientation is
            // seen, every later push web view here takes the landscape path.
            WebViewDlg_New.isForceLandscape |= Screen.orientation == ScreenOrientation.LandscapeLeft;
            if (WebViewDlg_New.isForceLandscape)
            {
                var cs = canvas.GetComponent<CanvasScaler>();
                cs.referenceResolution = new Vector2(1334, 750);
            }

            WebViewDlg_New.CreatPushWebView(data.url, data.title, prefabWebDlg, canvas.transform);
        });
    }

    static void CreatePushConfirmDlg(GameObject prefab, string urldesc, Transform transParent, ConfirmAction callback)
    {
        // Any earlier popup named ConfirmDlg under the same parent is destroyed first, so a new
        // push replaces the pending one instead of stacking.
        Transform confirmDlg = transParent.Find("ConfirmDlg");
        if (confirmDlg != null)
        {
            Destroy(confirmDlg.gameObject);       
        }

        GameObject dlg = Instantiate(prefab);
        dlg.name = "ConfirmDlg";
        // An empty description falls back to a fixed prompt.
        if (string.IsNullOrEmpty(urldesc))
            urldesc = "收到一条推送链接，确认打开？";
        dlg.GetComponent<ConfirmDlg>().textlebal.text = urldesc;
        dlg.GetComponent<ConfirmDlg>().confirmAction = callback;
        dlg.transform.SetParent(transParent, false);
    }

    /// <summary>
    /// 创建推送战报打开确认窗
    /// </summary>
    public static void CreatePushReportConfirmDlg(PushData data)
    {
        if (string.IsNullOrEmpty(data.reportTxt))
            return;

        var sceneName = SceneManager.GetActiveScene().name;
        if (sceneName == "Splash" || sceneName == "Switch")
            return;

        var canvas = GameObject.Find("Canvas");
        if (canvas == null)
            return;
        GameObject prefabDlg = Resources.Load("Prefabs/UI/ConfirmDlg") as GameObject;
        if (prefabDlg == null)
            return;
        CreatePushReportConfirmDlg(prefabDlg, data.content, canvas.transform, () => {
            // gameid must be an integer string, since int.Parse throws otherwise. The same id is
            // parsed again for the replay loader.
            var gameType = int.Parse(data.gameid);
            if (CommonFunc.CompareGameType(gameType))
            {
                if (!string.IsNullOrEmpty(data.reportTxt))
                {
                    string reportTxt = DESEncrypt.Decrypt(data.reportTxt);
                    CommonFunc.StartLoadReplay(reportTxt, int.Parse(data.gameid), true);
                }
                else
                {
                    CommonFunc.ShowMessage("数据解析失败，请稍后再试");
                }
            }
            else
            {
                // Shown when CompareGameType rejects the pushed game id.
                CommonFunc.ShowMessage("数据异常，请稍后再试");
            }
        });
    }

    static void CreatePushReportConfirmDlg(GameObject prefab, string content, Transform transParent, ConfirmAction callback)
    {
        Transform confirmDlg = transParent.Find("ConfirmDlg");
        if (confirmDlg != null)
        {
            Destroy(confirmDlg.gameObject);
        }

        GameObject dlg = Instantiate(prefab);
        dlg.name = "ConfirmDlg";
        // An empty content falls back to a fixed prompt, although the report data itself must be
        // non-empty to get here.
        if (string.IsNullOrEmpty(content))
            content = "收到一条战报，点击确定查看";
        dlg.GetComponent<ConfirmDlg>().textlebal.text = content;
        dlg.GetComponent<ConfirmDlg>().confirmAction = callback;
        dlg.transform.SetParent(transParent, false);
    }
}
