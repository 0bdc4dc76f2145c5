/*
 * Prepares the screen shown between scenes. On Awake it turns the screen to portrait or
 * landscape-left, depending on the scene named in SwitchScene.nextSceneName. On Start it puts a
 * random loading tip for the current game into the Canvas/TextTips text. ReturnHall drops the
 * pending switch and loads the hall instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Switch scene screen: turns the screen to the next scene's orientation and shows a loading tip
/// of the current game.
/// </summary>
public class SwitchCanvasController : MonoBehaviour
{
    void Awake()
    {
        // Orientation is set in Awake, so it changes before Start fills in the tip; SysInfo keeps
        // the previous orientation for restoring.
        if (CommonFunc.IsScreenOrientPortraitBySceneName(SwitchScene.nextSceneName))
        {
            SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
        }
        else
        {
            SysInfo.SetScreenOrientation(ScreenOrientation.LandscapeLeft);
        }
    }

    void Start()
    {
        ShowLoadingTip();
    }

    //随机显示一条加载提示
    private void ShowLoadingTip()
    {
        GameObject objTip = GameObject.Find("/Canvas/TextTips");
        if (objTip == null)
        {
            return;
        }

        LoadingTips loadingTips = NetManager.Instance().userData.GetGameTipsByGameID(NetManager.Instance().userData.gameid);
        // When the game has no tips, the text is blanked rather than left showing its previous
        // content.
        if (loadingTips == null || loadingTips.loadingTipsList.Count == 0)
        {
            objTip.GetComponent<Text>().text = string.Empty;
            return;
        }

        // The int overload of Random.Range excludes the maximum, so with 3 tips the index is 0, 1
        // or 2.
        int index = Random.Range(0, loadingTips.loadingTipsList.Count);
        objTip.GetComponent<Text>().text = loadingTips.loadingTipsList[index];
    }

    /// <summary>
    /// 游戏在切换中被取消，不再进入游戏场景，回到大厅
    /// </summary>
    public void ReturnHall()
    {
        // The pending scene name and both actions are cleared before the hall scene loads.
        SwitchScene.nextSceneName = null;
        SwitchScene.beforeLoadAction = null;
        SwitchScene.completeAction = null;
        SceneManager.LoadScene(SceneName.Hall);
    }
}
