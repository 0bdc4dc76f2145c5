/*
 * Central access point for the main UI. A singleton found lazily at /Canvas/UIRoot holds the panel
 * transforms and dialog prefabs and passes them to each dialog's static create method. It also
 * runs the game-start flow: AfterCheckStart either shows a dialog for a room that belongs to
 * another game or calls NormalStart. NormalStart records the launched game and the active page,
 * then calls AfterDownloadAction. That method sends a first-time player of a listed game to the
 * Switch scene with tutorial callbacks, and otherwise loads the Hall scene.
 */
using System;
using Stones;
using Bricks;
using UnityEngine;
using UnityEngine.UI;
using CatanIsland;
using Manila;
using UnityEngine.SceneManagement;
using Saboteur;

public class UIRootManager : MonoBehaviour
{
    private static UIRootManager instance;
    /// <summary>
    /// Returns null without caching anything when /Canvas/UIRoot is absent, so the next call
    /// searches again. OnDestroy clears the cache so that a new scene's root is found afresh.
    /// </summary>
    public static UIRootManager Instance
    {
        get
        {
            if (instance != null)
                return instance;

            // The second null check inside the lock stops two callers from both doing the lookup
            // and assignment.
            lock (lockHelper)
            {
                if (instance == null)
                {
                    GameObject findGo = GameObject.Find("/Canvas/UIRoot");
                    if (!findGo)
                        return null;
                    instance = findGo.GetComponent<UIRootManager>();
                }
                return instance;
            }
        }
    }

    private static readonly object lockHelper = new object();

    /// <summary>
    /// Parent for the main page panels. GetActivePanel searches its UpPanel child, and XPDropdown
    /// places its mask here.
    /// </summary>
    public Transform transMainPanel;
    /// <summary>
    /// Parent for dialogs that are kept and reused, such as Login, which CreatLogin finds by name
    /// instead of instantiating.
    /// </summary>
    public Transform transReUseUI;
    /// <summary>
    /// Parent for popups that are instantiated on demand.
    /// </summary>
    public Transform transPopWindow;

    //几个常用对话框预设
    public GameObject prefabLogin;
    public GameObject prefabGameDetailsDlg;
    public GameObject prefabSearchDlg;
    public GameObject prefabConfirmDlg;
    //注册对话框
    public GameObject prefabRegist;
    public GameObject prefabUpdate;
    public GameObject prefabSetup;
    public GameObject prefabNickNameChange;
    public GameObject prefabAvatarChange;
    public GameObject prefabFindPwd;
    public GameObject prefabNotification;
    //网页（活动页、充值页）
    public GameObject prefabWebViewDlg;
    public GameObject prefabSetTitle;
    public GameObject prefabNickname;
    public GameObject prefabBindPhoneSetPwd;
    public GameObject prefabCheckInOtherGameDlg;
    public GameObject prefabUnlockGameDlg;
    /// <summary>
    /// Clearing the static reference stops Instance from returning a destroyed component after a
    /// scene change.
    /// </summary>
    private void OnDestroy()
    {
        instance = null;
    }
    #region 几个常用弹窗
    internal void CreatSearchDlg(int type)
    {
        SearchDlg.CreatSearchDlg(transMainPanel, transReUseUI, prefabSearchDlg, type);
    }
    internal void CreatGameDetailsDlg()
    {
        GameDetailsDlg.CreatGameDetailsDlg(transMainPanel, transReUseUI, prefabGameDetailsDlg);
    }

    /// <summary>
    /// Reactivates the existing Login child and moves it to the front. creatTrans becomes the login
    /// dialog's transCall.
    /// </summary>
    internal Transform CreatLogin(Transform creatTrans)
    {
        GameObject gameObject = instance.transReUseUI.Find("Login").gameObject;
        gameObject.SetActive(true);
        gameObject.transform.SetAsLastSibling();
        gameObject.GetComponent<LoginDlg>().transCall = creatTrans;
        return gameObject.transform;
    }

    internal SetNicknameDlg CreatSetNickname()
    {
        return SetNicknameDlg.CreatSetNickname(this.transPopWindow, this.prefabNickname);
    }
    internal void CreatConfirmDlg(string label, ConfirmDlg.ConfirmAction callback)
    {
        ConfirmDlg.CreatConfirmDlg(prefabConfirmDlg, label, callback);
    }

    internal void CreatUnlockGameDlg(GameUnlockCostData data, UnlockGameDlg.GoldAction callback, UnlockGameDlg.StoneAction cancelCallBack)
    {
        UnlockGameDlg.CreatUnlockDlg(prefabUnlockGameDlg, data, callback, cancelCallBack);
    }
    #endregion

    #region 编辑资料相关弹窗

    internal void CreatRegist(Transform creatTrans)
    {
        RegisterDlg.CreatRegistDlg(creatTrans, transReUseUI, prefabRegist);
    }

    internal void CreatUpdate()
    {
        EncyclopediaDlg.CreateUpdateDlg(transPopWindow, prefabUpdate);
    }

    internal void CreatSetup(Transform creatTrans)
    {
        SetupDlg.CreatSetupDlg(creatTrans, transReUseUI, prefabSetup);
    }

    /// <summary>
    /// Does nothing until the system config has arrived. Once it has, the nickname change cost from
    /// the config is passed to the dialog.
    /// </summary>
    internal void CreatUpdateNickName()
    {
        if (NetManager.Instance().systemConfigData != null)
        {
            int gold = NetManager.Instance().systemConfigData.changeNickNameCost;
            NicknameChangeDlg.CreatNicknameChangeDlg(this.transPopWindow, this.prefabNickNameChange, gold);
        }
    }
    #endregion
    #region 忘记密码弹窗相关
    internal void CreatFindPwd()
    {
        FindPwdDlg.CreatFindPwd(transPopWindow, this.prefabFindPwd);
    }

    /// <summary>
    /// Instantiates the prefab directly and parents it to the popup layer; passing false keeps the
    /// prefab's local layout.
    /// </summary>
    internal void CreatBindPwd(){
        GameObject g = GameObject.Instantiate(prefabBindPhoneSetPwd);
        g.name = "BindPhoneSetPwdDlg";
        g.transform.SetParent(Instance.transPopWindow, false);
    }
    #endregion

    #region 推送弹窗
    internal void CreatSetTitle()
    {
        SetTitleDlg.CreatSetTitle(transPopWindow, this.prefabSetTitle);
    }
    #region 网页弹窗
    internal void CreatWebView(Transform transcall, string url, string title)
    {
        WebViewDlg_New.CreatWebView(transcall, url, title, this.prefabWebViewDlg, transReUseUI);
    }
    #endregion
    #region 接收到消息弹窗
    internal void CreatReceiveInviteDlg(string username1,string password1,int gameid1,int roomid1,int inviteid1)
    {
        ReceiveInviteDlg.CreatReceiveInviteDlg(transPopWindow, username1, password1,gameid1,roomid1,inviteid1);
    }
    #endregion
    #region 大喇叭弹窗
    public void CreatNotificationDlg()
    {
        // Opens only when the config exists and its isOpenGame flag is set. The trumpet cost is
        // read from the config.
        if (NetManager.Instance().systemConfigData != null && NetManager.Instance().systemConfigData.isOpenGame)
        {
            int gold = NetManager.Instance().systemConfigData.sendTrumpetCost;
            NotificationDlg.CreatNotification(this.transPopWindow, this.prefabNotification, gold);
        }
    }
    #endregion
    #endregion
    #region 检测游戏内代入弹窗
    public void CreateCheckInOtherGame(RoomData item)
    {
        CheckInOtherGameDlg.CreateDlg(this.transPopWindow, this.prefabCheckInOtherGameDlg, item);
    }
    #endregion
    #region 各种检测
    /// <summary>
    /// 检测登录
    /// </summary>
    public bool CheckLogin(GameObject g)
    {
        // A userid of -1 means no user is logged in. The calling object g is hidden and handed to
        // the login dialog as its transCall, and false is returned so the caller stops its action.
        if (NetManager.Instance().userData.userid == -1)
        {
            CreatLogin(g.transform);
            g.SetActive(false);
            return false;
        }
        return true;
    }
    /// <summary>
    /// 获取active的面板
    /// </summary>
    public MainPage GetActivePanel()
    {
        // Only the first active child of UpPanel counts. If its name parses as a MainPage value,
        // that value is returned. If it does not parse, or no child is active, the result is
        // MainPage.Encyclopedia without checking later children.
        Transform upPanel = transMainPanel.Find("UpPanel");
        foreach (Transform item in upPanel)
        {
            if (item.gameObject.activeSelf)
            {
                try
                {
                    MainPage startTraget = (MainPage)System.Enum.Parse(typeof(MainPage), item.gameObject.name);
                    return startTraget;
                }
                catch (Exception)
                {
                    return MainPage.Encyclopedia;
                }
            }
        }
        return MainPage.Encyclopedia;
    }

    public void AfterCheckStart(RoomData item)
    {
        // A room whose game differs from the game launched through DescribeData turns record mode
        // off and shows the check-in dialog instead of starting.
        if (item.gameid != NetManager.Instance().userData.DescribeData.gameLaunchId)
        {
            NetManager.Instance().enterRecordMode = false;
            Instance.CreateCheckInOtherGame(item);
        }
        else
        {
            NormalStart();
        }
    }

    public void NormalStart()
    {
        // Copies the launched game's id and icon into the user data. CheckTutorial and both guide
        // callbacks later switch on this gameid.
        NetManager.Instance().userData.gameid = NetManager.Instance().userData.DescribeData.gameLaunchId;
        NetManager.Instance().userData.gameIcon = NetManager.Instance().userData.DescribeData.gameIcon;
        // Saves the currently visible page in MainPanelDlg.startPage before the scene changes.
        MainPanelDlg.startPage = Instance.GetActivePanel();
        AfterDownloadAction(true);
    }
    #endregion

    public void AfterDownloadAction(bool bFromDisk)
    {
        // Only these games are checked for a tutorial. The loop returns at the first one that
        // starts, and because CheckTutorial matches only the current gameid, at most one can.
        GameType[] checkGames = new GameType[]{
            GameType.Stones, GameType.Bricks, GameType.CatanIsland, GameType.BearsPark, GameType.Duel,
            GameType.Citadels, GameType.Art, GameType.Manila, GameType.Uno, GameType.Carcassonne,
            GameType.Saboteur, GameType.Gizmos, GameType.SpiceRoad
        };
        for (int i = 0; i < checkGames.Length; i++)  {
            if (CheckTutorial(checkGames[i])){
                return;
            }
        }
        SceneManager.LoadScene("Hall");
    }

    private bool CheckTutorial(GameType gameType){
        string key = gameType.ToString();
        // The PlayerPrefs key is the enum name, for example "Manila". It is set to 1 and saved
        // before the scene loads, so each tutorial is offered once per device, even if the player
        // leaves partway through it.
        if (NetManager.Instance().userData.gameid == (int)gameType && PlayerPrefs.GetInt(key, 0) == 0){
            PlayerPrefs.SetInt(key, 1);
            PlayerPrefs.Save();
            // The Switch scene receives the target scene name, which is also the enum name.
            // ResetBeforeLoadGuideScene is set as beforeLoadAction and GuideSceneLoadComplete as
            // completeAction.
            SwitchScene.nextSceneName = key;
            SwitchScene.beforeLoadAction = ResetBeforeLoadGuideScene;
            SwitchScene.completeAction = GuideSceneLoadComplete;
            SceneManager.LoadScene("Switch");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads the game from userData.gameid and sets that game's own run-mode field to its tutorial
    /// or guide value. Games that have a gameScenceFine flag also get it set to true. Game types
    /// not listed are left unchanged.
    /// </summary>
    public void ResetBeforeLoadGuideScene(){
        switch ((GameType)NetManager.Instance().userData.gameid){
            case GameType.Duel:
            Duel_Game.runMode = RunMode.Tutorial;
            Duel_Game.gameScenceFine = true;
            break;
            case GameType.Art:
            Art_Game.SetRunMode(RunMode.Tutorial);
            Art_Game.gameScenceFine = true;
            break;
            case GameType.Citadels:
            Cita_Game.SetRunMode(RunMode.Tutorial);
            Cita_Game.gameScenceFine = true;
            break;
            case GameType.Manila:
            Manila.MNL_MainGame.mode = RunMode.Tutorial;
            Manila.MNL_MainGame.gameScenceFine = true;
            break;
            case GameType.SpiceRoad:
            Spice_Game.SetRunMode(RunMode.Tutorial);
            Spice_Game.gameScenceFine = true;
            break;
            case GameType.Stones:
            Stones.GameRuleSetting.instance().mode = GameMode.Guide;
            break;
            case GameType.Bricks:
            Bricks.GameSettingControl.Instance().mode = GameMode.Guide;
            break;
            case GameType.CatanIsland:
            CatanIsland.GameSettingControl.Instance().mode = GameMode.Guide;
            break; 
            case GameType.BearsPark:
            BearsPark_GameSettingControl.Instance().mode = GameMode.Guide;
            break;
            case GameType.Uno:
            Uno_GameController.runMode = RunMode.Tutorial;
            break;
            case GameType.Carcassonne:
            CCS_Data.runMode = RunMode.Tutorial;
            break;
            case GameType.Saboteur:
            Saboteur.Saboteur_GameData.Instance().runMode = RunMode.Tutorial;
            break;
            case GameType.Gizmos:
            AlvaraBaseGameControl.mode = RunMode.Tutorial;
            break;
            default:
            break;
        }
    }

    /// <summary>
    /// Carcassonne has no guide singleton here. Instead, the Tutorial child of the root Canvas is
    /// asked to show its prompt, and nothing happens if either object is missing. Stones, Bricks,
    /// CatanIsland, BearsPark, Uno and Gizmos fall to default and get no call.
    /// </summary>
    public void GuideSceneLoadComplete(){
        switch ((GameType)NetManager.Instance().userData.gameid){
            case GameType.Duel:
            Duel_Guide.Instance().StartGuide();
            break;
            case GameType.Art:
            Art_GameGuide.Instance().StartGuide();
            break;
            case GameType.Citadels:
            Cita_GameGuide.Instance().StartGuide();
            break;
            case GameType.Manila:
            MNL_GameGuide.Instance().StartGuide();
            break;
            case GameType.SpiceRoad:
            Spice_GameGuide.Instance().StartGuide();
            break;
            case GameType.Carcassonne:
            var canvasGO = GameObject.Find("/Canvas");
            if (canvasGO != null){
                var tutorialTr = canvasGO.transform.Find("Tutorial");
                if (tutorialTr != null){
                    tutorialTr.GetComponent<CCS_Tutorial>().ShowAskGuide();
                }
            }
            break;
            case GameType.Saboteur:
            Saboteur.Saboteur_GameGuide.Instance().StartGuide();
            break;
            default:
            break;
        }
    }
}
