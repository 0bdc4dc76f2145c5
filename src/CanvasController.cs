/*
 * Sets up each scene's canvas on load, then saves the window size and releases resources when the
 * scene ends. Awake keeps the screen from sleeping, applies scene-specific layout fixes and the
 * canvas scaler's orientation, clears the game id on the Login scene, loads the sound and push
 * switches from PlayerPrefs, and restores the saved resolution. Update checks the screen size
 * every three seconds and saves any change under keys for the current orientation, which Awake
 * reads the next time a scene loads. The class also handles a failed game start, game unlock
 * purchases and their results, and cleans up DOTween when the object is disabled or destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;
using DG.Tweening;

public class CanvasController : MonoBehaviour
{

    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // The device check decides whether scene-specific layout fixes run at all; scenes without
        // a case are left as they are.
        if (CommonFunc.IsiPhoneX())
        {
            FitiPhoneX();
        }
        // This runs before the resolution restore below, which also branches on the portrait
        // check.
        FitScreenOrientation();//适配屏幕方向

        if (SceneManager.GetActiveScene().name == "Login")
        {
            NetManager.Instance().userData.gameid = 0;
        }
        InitAudioSetting();

        // Defaults apply the first time: 750x1334 in portrait and 1334x750 in landscape, keeping
        // the current fullscreen state.
        if (CommonFunc.IsScreenOrientPortrait())
        {
            curWidth = PlayerPrefs.GetInt("PortraitWidth", 750);
            curHeight = PlayerPrefs.GetInt("PortraitHeight", 1334);

        }
        else
        {
            curWidth = PlayerPrefs.GetInt("LandscapeWidth", 1334);
            curHeight = PlayerPrefs.GetInt("LandscapeHeight", 750);

        }
        Screen.SetResolution(curWidth, curHeight, Screen.fullScreen);

    }


    /// <summary>
    /// These fields are set when the object is created, before Awake runs, so Awake's resolution
    /// values are not overwritten.
    /// </summary>
    private float fScreenTime = 0;
    private int curWidth = 0;
    private int curHeight = 0;
    void Update()
    {
        fScreenTime += Time.deltaTime;
        if (fScreenTime > 3)
        {
            // Taking off 3 instead of resetting to zero keeps the leftover time, so checks stay
            // about three seconds apart even when frame times vary.
            fScreenTime -= 3;
            // Width and height are saved apart from each other and under keys for the current
            // orientation, so a portrait size never overwrites the landscape one.
            if (curWidth != Screen.width)
            {
                curWidth = Screen.width;
                if (CommonFunc.IsScreenOrientPortrait())
                {
                    PlayerPrefs.SetInt("PortraitWidth", curWidth);
                }
                else
                {
                    PlayerPrefs.SetInt("LandscapeWidth", curWidth);
                }
            }
            if (curHeight != Screen.height)
            {
                curHeight = Screen.height;
                if (CommonFunc.IsScreenOrientPortrait())
                {
                    PlayerPrefs.SetInt("PortraitHeight", curHeight);
                }
                else
                {
                    PlayerPrefs.SetInt("LandscapeHeight", curHeight);
                }
            }


        }

    }

    private void FitiPhoneX()
    {
        switch (SceneManager.GetActiveScene().name)
        {
            case "Login":
                LoginFitScreen.FitiPhoneX(this.transform);
                break;
            case "Hall":
                HallFitScreen.FitiPhoneX(this.transform);
                break;
            case "Shop":
                Transform shopTopT = this.transform.Find("Shop/Top");
                // The Shop scene has no fit helper; its top bar is set to a height of 148 here
                // directly.
                shopTopT.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148f);
                break;
            case "Carcassonne":
                CCS_FitScreen.FitiPhoneX(this.transform);
                break;
            case "Manila":
                MNL_FItScreen.FitiPhoneX(this.transform);
                break;
            case "Duel":
                Duel_FitScreen.FitiPhoneX(this.transform);
                break;
            case "Art":
                Art_FitScene.FitiPhoneX(this.transform);
                break;
            case "Citadels":
                Cita_FitScene.FitiPhoneX(this.transform);
                break;
            case "SpiceRoad":
                Spice_FitScene.FitiPhoneX(this.transform);
                break;
            // MrJack and Dominion are recognised but get no layout change.
            case "MrJack":
                break;
            case "Dominion":
                break;
        }
    }

    private void FitScreenOrientation()
    {
        switch (SceneManager.GetActiveScene().name)
        {
            case "Carcassonne":
                SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
                break;
            case "SpiceRoad":
            case "Citadels":
                SysInfo.SetScreenOrientation(ScreenOrientation.LandscapeLeft);
                if (CommonFunc.IsLongLandScape())
                {
                    // On a CanvasScaler, 0 matches the reference width and 1 matches the height;
                    // wide landscape screens scale by width so the layout is not cut off at the
                    // sides.
                    this.transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
                }
                else
                {
                    this.transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
                }
                break;
            case "MrJack":
            case "Uno":
                SysInfo.SetScreenOrientation(ScreenOrientation.LandscapeLeft);
                if (CommonFunc.IsLongLandScape())
                {
                    this.transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
                }
                else
                {
                    this.transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
                }
                break;
            // Bricks and CatanIsland keep whatever orientation and scaler settings they already
            // have.
            case "Bricks":
                break;
            case "CatanIsland":
                break;
            default:
                SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
                // Portrait is the reverse of landscape: tall screens scale by height, the rest by
                // width.
                if (CommonFunc.IsLongPortrait())
                {
                    this.transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
                }
                else
                {
                    this.transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
                }

                break;





        }




    }

    //初始化音频配置
    private void InitAudioSetting()
    {
        // A switch with no saved key defaults to on; a saved value counts as on only when greater
        // than 0, so "music" saved as 0 turns music off.
        bool bPush = PlayerPrefs.HasKey("push") ? PlayerPrefs.GetInt("push") > 0 : true;
        bool bMusic = PlayerPrefs.HasKey("music") ? PlayerPrefs.GetInt("music") > 0 : true;
        bool bAudio = PlayerPrefs.HasKey("audio") ? PlayerPrefs.GetInt("audio") > 0 : true;

        NetManager.Instance().userData.pushSetting = bPush;
        NetManager.Instance().userData.musicSwitcher = bMusic;
        NetManager.Instance().userData.audioSwitcher = bAudio;
    }


    //开始游戏失败
    internal void GameCancel()
    {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
        // The failure dialog is looked up by child name and shown only if the scene has one; the
        // loading dialog is closed either way.
        if (this.transform.Find("StartGameFailDlg") != null)
        {
            this.transform.Find("StartGameFailDlg").gameObject.SetActive(true);
        }
    }


    #region 外部接口



    public static void DestoryObjImmediate(GameObject obj)
    {
        GameObject.DestroyImmediate(obj);
    }
    #endregion

    #region 程序退出

    /// <summary>
    /// 重置游戏
    /// </summary>
    private void OnApplicationQuit()
    {
        NetManager.Instance().ResetAllClient();
    }
    #endregion


    private void OnDisable()
    {
        // Unloading assets and forcing a collection here frees memory when the canvas goes away;
        // killing all tweens stops any that still point at objects of this scene.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        DOTween.KillAll();
    }

    
    private void OnDestroy()
    {

        DOTween.Clear(false);
    }



    #region 解锁游戏
    public void CreatUnlockGameDlg(GameUnlockCostData unlockData)
    {
        UIRootManager.Instance.CreatUnlockGameDlg(unlockData,
            new UnlockGameDlg.GoldAction(() => {
                Debug.Log("金币解锁");
                // The second argument selects the payment: 1 for gold, 2 for diamonds.
                WebSendMessage.Instance().SendBuyGameService(unlockData.gameid, 1);
            }),
            new UnlockGameDlg.StoneAction(() => {
                Debug.Log("钻石解锁");
                WebSendMessage.Instance().SendBuyGameService(unlockData.gameid, 2);
            }));
    }

    public void BuyGameSuccess(JsonData jsData) {

        // Cached encyclopedia and fight lists are cleared so they are fetched again with the newly
        // unlocked game.
        NetManager.Instance().userData.encyclopediaJsonData = null;
        NetManager.Instance().userData.encyclopediaList.Clear();
        NetManager.Instance().userData.fightList.Clear();

        BuyGameResultData resultData = JsonMapper.ToObject<BuyGameResultData>(jsData.ToJson());
        //刷新游戏数据
        CommonFunc.ShowMessage(resultData.gamename+"已解锁，快去体验吧", 0f, null);
        NetManager.Instance().userData.gold = resultData.gold;
        // The server field stone is stored as the diamond balance.
        NetManager.Instance().userData.diamond = resultData.stone;

        // After the balances are updated, the client asks the server again whether the user is in
        // a room.
        WebSendMessage.Instance().SendCheckUserInRoomService();
    }
    #endregion
}
