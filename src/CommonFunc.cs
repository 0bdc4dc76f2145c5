/*
 * Static helpers shared by the game's scenes. Most dialog helpers pick a parent object by a
 * hierarchy path chosen from the active scene's name. They reuse a child found under a fixed name,
 * or else load a prefab from Resources, rename it to that name and parent it, so the name doubles
 * as a one-instance guard. The replay helpers form a chain: StartLoadReplay records where to
 * return, ReplayStart feeds stored messages into NetManager's user data and switches scenes with
 * ShowReplayDlg as the completion step, later calls reach the Replay child through
 * GetOtherPlayerRootPath(true), and ReturnSceneFromReplay clears that state. Shared state lives in
 * NetManager.Instance().userData, PlayerPrefs and static fields of other classes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class CommonFunc
{
    /// <summary>
    /// Reference portrait size in pixels. Its width/height ratio is also written into constScaler
    /// as a separate literal, so changing these public fields does not move the aspect thresholds
    /// used below.
    /// </summary>
    public static float DefaultScreenWidth = 750f;
    public static float DefaultScreenHeight = 1334f;
	/// <summary>
	/// About 0.5622. IsLongPortrait and IsLongLandScape compare a screen ratio against it; for
	/// example, 1080x1920 gives 0.5625, just above it.
	/// </summary>
	private static float constScaler = 750f / 1334f;

	#region Function: Instantiate Dlg below this line
    /// <summary>
    /// Decides orientation from the active scene's name alone, so the answer is for whatever scene
    /// is loaded at call time.
    /// </summary>
    public static bool IsScreenOrientPortrait()
    {
        string scene = SceneManager.GetActiveScene().name;
        return IsScreenOrientPortraitBySceneName(scene);
    }

    public static bool IsScreenOrientPortraitBySceneName(string strName)
    {
        // Only the listed landscape scenes return false. The portrait labels fall through to
        // default, so any unknown or newly added scene name is treated as portrait.
        switch(strName)
        {
            //land
            case "Stones":
            case "MrJack":
            case "Dominion":
            case "Art":
            case "CatanIsland":
            case "BearsPark":
            case "Citadels":
            case "Santorini":
            case "Uno":
            case "Gizmos":
            case "SpiceRoad":
                return false;

            //port
            case "Carcassonne":
            case "Login":
            case "Hall":
            case "Manila":
            case "Bricks":
            case "Duel":
            case "LoveLetter":
            case "MillionsOfDollars":
            case "Saboteur":
            default:
                return true;
        }
    }

    /// <summary>
    /// Returns a path for GameObject.Find, where a leading slash makes Find match from a scene
    /// root. Scenes not listed, including Hall and several game scenes, keep the /Canvas default.
    /// </summary>
    public static string GetOtherPlayerRootPath(bool bLastSibling = false)
    {
        string strPath = "/Canvas";
        string scene = SceneManager.GetActiveScene().name;
        switch (scene)
        {
            case "Login":
                strPath = "/Canvas/UIRoot/ReUseUI";
                break;
            case "MrJack":
                strPath = "/UIMain/Camera/Canvas/PanelMain/PanelPopupTip";
                break;
            case "Stones":
                // The flag matters only in Stones. The replay, ad-reward and replay-state helpers
                // pass true and land under Views, while ShowOtherPlayerDlg passes false and lands
                // under Root.
                if(bLastSibling)
                {
                    strPath = "/Canvas/Views";
                }
                else
                {
                    strPath = "/Canvas/Root";
                }                
                break;
            case "Bricks":
                strPath = "/Root/UILayer/Canvas";
                break;
            case "Santorini":
                strPath = "/Root/UILayer/Canvas";
                break;
            case "CatanIsland":
                strPath = "/Root/Canvas";
                break;
            case "BearsPark":
                strPath = "/Root/UI/Canvas";
                break;
            case "Gizmos":
                strPath = "/Root/Canvas/RootScale";
                break;
        }
        
        return strPath;
    }

    public static void ShowMessage(string strContent, float stayTime = 0.0f, MessageBoxDlg.CompleteFunc func = null)
    {
        // Outside play mode nothing is created or shown.
        if(!Application.isPlaying)
        {
            return;
        }
        // GameObject.Find by bare name returns an active object called Canvas. With none, the
        // message is dropped without any output.
        GameObject goCanvas = GameObject.Find("Canvas");
        if (goCanvas == null)
            return;

        GameObject goWidget = null;
        // The child name messageBox acts as the single-instance key, so later calls reuse the same
        // object and only pass new content.
        Transform tran = goCanvas.transform.Find("messageBox");
        if (tran == null)
        {
            goWidget = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/MessageBox"));
            goWidget.name = "messageBox";
            // This SetParent overload keeps world position, so local scale is reset to 1
            // afterwards to undo any scale inherited from the canvas.
            goWidget.transform.SetParent(goCanvas.transform);
            goWidget.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            goWidget = tran.gameObject;
        }
        MessageBoxDlg tipDlg = goWidget.GetComponent<MessageBoxDlg>();
        // stayTime and the callback are handed to MessageBoxDlg unchanged; their meaning is
        // decided there.
        tipDlg.ShowMessage(strContent, stayTime, func);
    }

    public static void ShowLoadingDlg(LoadingDlg.ShowType showType = LoadingDlg.ShowType.eNone)
    {
        if(!Application.isPlaying)
        {
            return;
        }
        GameObject goCanvas = GameObject.Find("Canvas");
		if (goCanvas == null)
			return;
        // The loading dialog lives directly under the first active Canvas, and it is found again
        // by the name LoadingDlg on later calls.
        Transform trans = goCanvas.transform;
        if(trans == null)
        {
            return;
        }

        Transform loadingTrans = trans.Find("LoadingDlg");

        LoadingDlg loadingDlg = null;
        if (loadingTrans == null)
        {
            GameObject prefab = Resources.Load("Prefabs/UI/LoadingDlg") as GameObject;
            GameObject loadingDlgObj = GameObject.Instantiate(prefab);
            loadingDlgObj.transform.SetParent(trans, false);
            // Sibling indexes past the end are clamped, so 1000 simply moves the new dialog to the
            // last place, drawn over earlier UI. A reused dialog keeps whatever position it
            // already has.
            loadingDlgObj.transform.SetSiblingIndex(1000);
            loadingDlgObj.name = "LoadingDlg";
            loadingDlg = loadingDlgObj.GetComponent<LoadingDlg>();
        }
        else
        {
            // The existing dialog may be inactive, so it is activated before ShowLoadingDlg is
            // called on it.
            loadingTrans.gameObject.SetActive(true);
            loadingDlg = loadingTrans.GetComponent<LoadingDlg>();
        }
        loadingDlg.ShowLoadingDlg(showType);
    }

    /// <summary>
    /// Counterpart of ShowLoadingDlg that passes showType to LoadingDlg.CloseLoadingDlg. It does
    /// nothing when the dialog was never created, and unlike the show path it does not check
    /// Application.isPlaying.
    /// </summary>
    public static void CloseLoadingDlg(LoadingDlg.ShowType showType = LoadingDlg.ShowType.eNone)
    {
        GameObject goCanvas = GameObject.Find("Canvas");
        if (goCanvas == null)
            return;
        Transform trans = goCanvas.transform;
        if (trans == null)
        {
            return;
        }
        Transform loadingTrans = trans.Find("LoadingDlg");
        if (loadingTrans == null)
        {
            return;
        }
        LoadingDlg loadingDlg = loadingTrans.GetComponent<LoadingDlg>();
        if (loadingDlg == null)
            return;
        loadingDlg.CloseLoadingDlg(showType);
    }

    public static void ShowEnsureDlg()
    {
        GameObject goCanvas = GameObject.Find("Canvas");
        Transform rootTrans = goCanvas.transform;
        // An EnsureDlg child that already exists stops the call, so repeated requests do not stack
        // dialogs.
        if (rootTrans.Find("EnsureDlg") != null)
        {
            return;
        }

        string scene = SceneManager.GetActiveScene().name;
        GameObject goDlg = null;
        // Login gets its own prefab; Hall and any other scene share the hall prefab.
        switch (scene)
        {
            case "Login":
                goDlg = Resources.Load("Prefabs/UI/EnsureLoginDlg") as GameObject;
                break;
            case "Hall":
			default:
                goDlg = Resources.Load("Prefabs/UI/EnsureHallDlg") as GameObject;
                break;
        }

        GameObject goEnsure = GameObject.Instantiate(goDlg);
        goEnsure.name = "EnsureDlg";
        // worldPositionStays false makes the instance take its layout from the canvas rather than
        // keep the prefab's world placement.
        goEnsure.transform.SetParent(rootTrans, false);
    }
    /// <summary>
    /// Same pattern as ShowEnsureDlg under the separate name OnlyEnsureDlg, so both dialogs can
    /// exist side by side.
    /// </summary>
    public static void ShowOnlyEnsureDlg()
    {
        GameObject goCanvas = GameObject.Find("Canvas");
        Transform rootTrans = goCanvas.transform;
        if (rootTrans.Find("OnlyEnsureDlg") != null)
        {
            return;
        }
        string scene = SceneManager.GetActiveScene().name;
        GameObject goDlg = null;
        switch (scene)
        {
            case "Login":
                goDlg = Resources.Load("Prefabs/UI/OnlyEnsureLoginDlg") as GameObject;
                break;
            case "Hall":
            default:
                goDlg = Resources.Load("Prefabs/UI/OnlyEnsureHallDlg") as GameObject;
                break;
        }

        GameObject goEnsure = GameObject.Instantiate(goDlg);
        goEnsure.name = "OnlyEnsureDlg";
        goEnsure.transform.SetParent(rootTrans, false);
    }

    /// <summary>
    /// strParentName goes straight to GameObject.Find, so a hierarchy path such as one from
    /// GetChatParentPathInScene works too. Chat is created once and afterwards only reactivated.
    /// </summary>
    public static void ShowChatDlg(string strParentName)
    {
        GameObject goParent = GameObject.Find(strParentName);
		if (goParent == null)
			return;
        Transform rootTrans = goParent.transform;
        if(rootTrans == null)
        {
            return;
        }
        Transform goChatTrans = rootTrans.Find("Chat");
        if(goChatTrans == null)
        {
            GameObject goDlg = Resources.Load("Prefabs/UI/Chat") as GameObject;
            GameObject goChat = GameObject.Instantiate(goDlg);
            goChat.transform.SetParent(rootTrans, false);
            // 2000 is clamped to the end like the loading dialog's index, so the chat becomes the
            // last sibling only at the moment it is created.
            goChat.transform.SetSiblingIndex(2000);
            goChat.name = "Chat";
            goChat.SetActive(true);
        }
        else
        {
            goChatTrans.gameObject.SetActive(true);
        }
    }
    public static void ShowBarrageDlg(string strParentName)
    {
        GameObject goParent = GameObject.Find(strParentName);
        if (goParent == null)
            return;
        Transform rootTrans = goParent.transform;
        if (rootTrans == null)
        {
            return;
        }
        Transform goBarrageTrans = rootTrans.Find("Barrage");
        if (goBarrageTrans == null)
        {
            GameObject goDlg = Resources.Load("Prefabs/UI/Barrage") as GameObject;
            GameObject goBarrage = GameObject.Instantiate(goDlg);
            goBarrage.transform.SetParent(rootTrans, false);
            // 2010 also clamps to last place. Whether Chat or Barrage ends up on top depends on
            // which was created later, not on these numbers.
            goBarrage.transform.SetSiblingIndex(2010);
            goBarrage.name = "Barrage";
            goBarrage.SetActive(true);
        }
        else
        {
            goBarrageTrans.gameObject.SetActive(true);
        }
    }
    public static void ShowOtherPlayerDlg(HallPageEnum e = HallPageEnum.main)
    {
        // Uses the non-Stones-Views root (flag false), so in Stones this dialog sits under Root
        // rather than Views.
        string strRootPath = GetOtherPlayerRootPath();
        GameObject goParent = GameObject.Find(strRootPath);
        if (goParent == null)
        {
            return;
        }
        Transform rootTrans = goParent.transform;
        if (rootTrans == null)
        {
            return;
        }
        Transform otherTrans = rootTrans.Find("OtherPlayer");

        if (otherTrans == null)
        {
            GameObject goDlg = Resources.Load("Prefabs/UI/OtherPlayer") as GameObject;
            GameObject goOtherPlayer = GameObject.Instantiate(goDlg);
            goOtherPlayer.transform.SetParent(rootTrans, false);
            goOtherPlayer.name = "OtherPlayer";
            goOtherPlayer.SetActive(true);
            // SetLastPage records e on both the new and the reused dialog, so the page from the
            // latest call is the one kept.
            goOtherPlayer.GetComponent<OtherPlayerDlg>().SetLastPage(e);
        }
        else
        {
            otherTrans.gameObject.SetActive(true);
            otherTrans.GetComponent<OtherPlayerDlg>().SetLastPage(e);
        }

        // Opening from the rank page also hides the Rank panel under Canvas. Other pages leave
        // their panels as they are.
        if(e == HallPageEnum.rank)
        {
            GameObject goCanvas = GameObject.Find("Canvas");
            if(goCanvas != null)
            {
                Transform rankPanel = goCanvas.transform.Find("Rank");
                if(rankPanel != null)
                {
                    rankPanel.gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Registered as SwitchScene.completeAction by ReplayStart, so it is called once the game scene
    /// has been switched to.
    /// </summary>
    public static void ShowReplayDlg()
    {
        string strRootPath = GetOtherPlayerRootPath(true);
        GameObject goParent = GameObject.Find(strRootPath);
        if (goParent == null)
        {
            return;
        }
        Transform rootTrans = goParent.transform;
        if (rootTrans == null)
        {
            return;
        }
        Transform replayTrans = rootTrans.Find("Replay");

        if (replayTrans == null)
        {
            GameObject goDlg = Resources.Load("Prefabs/UI/Replay") as GameObject;
            GameObject goReplay = GameObject.Instantiate(goDlg);
            goReplay.transform.SetParent(rootTrans, false);
            goReplay.name = "Replay";
            goReplay.SetActive(true);
            replayTrans = goReplay.transform;
            // The prefab must contain a ReplayRoot child. Its offset is applied only when the
            // Replay object is first created; a reused object keeps its earlier position.
            RectTransform replayRoot = replayTrans.Find("ReplayRoot").GetComponent<RectTransform>();
            // Vertical offset by game id: Carcassonne 240, Duel and LoveLetter 180, Manila 160.
            // Every other listed game and the default use 70.
            switch ((GameType)NetManager.Instance().userData.gameid)
            {
                case GameType.Carcassonne:
                    replayRoot.anchoredPosition = new Vector2(0, 240);
                    break;
                case GameType.Manila:
                    replayRoot.anchoredPosition = new Vector2(0, 160);
                    break;
                case GameType.Stones:
                    replayRoot.anchoredPosition = new Vector2(0, 70);
                    break;
                case GameType.Duel:
                    replayRoot.anchoredPosition = new Vector2(0, 180);
                    break;
                case GameType.Bricks:
                    replayRoot.anchoredPosition = new Vector2(0, 70);
                    break;
                case GameType.CatanIsland:
                    replayRoot.anchoredPosition = new Vector2(0, 70);
                    break;
                case GameType.BearsPark:
                    replayRoot.anchoredPosition = new Vector2(0, 70);
                    break;
                case GameType.Dominion:
                    replayRoot.anchoredPosition = new Vector2(0, 70);
                    break;
                case GameType.Santorini:
                    replayRoot.anchoredPosition = new Vector2(0, 70);
                    break;
                case GameType.LoveLetter:
                    replayRoot.anchoredPosition = new Vector2(0, 180);
                    break;
                case GameType.Art:
                    replayRoot.anchoredPosition = new Vector2(0, 70);
                    break;
                case GameType.Citadels:
                    replayRoot.anchoredPosition = new Vector2(0, 70);
                    break;
                case GameType.Gizmos:
                    replayRoot.anchoredPosition = new Vector2(0, 70);
                    break;
                default:
                    replayRoot.anchoredPosition = new Vector2(0, 70);
                    break;
            }
        }
        else
        {
            replayTrans.gameObject.SetActive(true);
        }
        // StartPlay is called for a newly created and a reused dialog alike.
        replayTrans.GetComponent<ReplayDlg>().StartPlay();
    }
    public static void ReplayStart()
    {
        // Only an empty list stops here. The code below reads entries 0 and 1, so the list is
        // expected to hold the room record first and an in-game message second.
        if (NetManager.Instance().userData.replayNetMsgList.Count <= 0)
        {
            return;
        }
        // Entry 0 is parsed as JSON and copied by WebManager.ParseRoomData into the existing
        // current room data object.
        LitJson.JsonData account_data = LitJson.JsonMapper.ToObject(NetManager.Instance().userData.replayNetMsgList[0]);
        RoomData roomData = NetManager.Instance().userData.curRoomData;
        WebManager.Instance().ParseRoomData(account_data, roomData);
        // Set after parsing, so it replaces whatever title came from the record.
        roomData.title = "录像回放";

        // Entry 1 goes through the normal in-game receive path before the scene switch begins.
        NetManager.Instance().netRecvMsg.RecvMessageInGame(NetManager.Instance().userData.replayNetMsgList[1]);

        // The target scene is the GameType enum name of the stored game id, which relies on scene
        // names matching GameType names, as IsInGameScene does. The reset hook and ShowReplayDlg
        // are stored in SwitchScene before the Switch scene is loaded.
        SwitchScene.nextSceneName = ((GameType)NetManager.Instance().userData.gameid).ToString();
        SwitchScene.beforeLoadAction = NetManager.Instance().netRecvMsg.ResetBeforeLoadReplay;
        SwitchScene.completeAction = ShowReplayDlg;
        SceneManager.LoadScene("Switch");
    }
    public static void ReplayFinalMsg()
    {
        // Uses the same flag-true root as ShowReplayDlg, so it finds the dialog that call created.
        // Without a replay dialog the call is ignored.
        string strRootPath = GetOtherPlayerRootPath(true);
        GameObject goParent = GameObject.Find(strRootPath);
        if (goParent == null)
        {
            return;
        }
        Transform rootTrans = goParent.transform;
        if (rootTrans == null)
        {
            return;
        }
        Transform replayTrans = rootTrans.Find("Replay");

        if (replayTrans != null)
        {
            ReplayDlg replay = replayTrans.GetComponent<ReplayDlg>();
            replay.PlayFinalReplayMsg();
        }
    }
    /// <summary>
    /// Returns string.Empty when the root or the Replay child is missing, so callers cannot tell
    /// that case from a dialog that has an empty message.
    /// </summary>
    public static string GetReplayMsg()
    {
        string strRootPath = GetOtherPlayerRootPath(true);
        GameObject goParent = GameObject.Find(strRootPath);
        if (goParent == null)
        {
            return string.Empty;
        }
        Transform rootTrans = goParent.transform;
        if (rootTrans == null)
        {
            return string.Empty;
        }
        Transform replayTrans = rootTrans.Find("Replay");

        if (replayTrans != null)
        {
            ReplayDlg replay = replayTrans.GetComponent<ReplayDlg>();
            return replay.GetReplayMsg();
        }
        return string.Empty;
    }
    /// <summary>
    /// fTime is passed to ReplayDlg.PlayReplayMsgByGame unchanged. Outside a replay, nothing
    /// happens.
    /// </summary>
    public static void RunReplayMsg(float fTime)
    {
        string strRootPath = GetOtherPlayerRootPath(true);
        GameObject goParent = GameObject.Find(strRootPath);
        if (goParent == null)
        {
            return;
        }
        Transform rootTrans = goParent.transform;
        if (rootTrans == null)
        {
            return;
        }
        Transform replayTrans = rootTrans.Find("Replay");

        if (replayTrans != null)
        {
            ReplayDlg replay = replayTrans.GetComponent<ReplayDlg>();
            replay.PlayReplayMsgByGame(fTime);
        }
    }
    public static void ReturnSceneFromReplay()
    {
        // roomid -1 and zero modes clear the room that ReplayStart filled. Both lists are emptied
        // so IsPlayingGame and a later ReplayStart see no leftover replay data.
        NetManager.Instance().userData.curRoomData.roomid = -1;
        NetManager.Instance().userData.curRoomData.gameMode = 0;
        NetManager.Instance().userData.curRoomData.teamMode = 0;
        NetManager.Instance().userData.curRecommendRecordInfo.Reset();
        NetManager.Instance().userData.replayNetMsgList.Clear();
        NetManager.Instance().userData.roomMemberDataList.Clear();

        // bGoBackLogin was stored by StartLoadReplay. When true, the flow returns to Login and
        // picks the Encyclopedia page if isOpenGame is false, PK otherwise. When false, it returns
        // to Hall with enterRecordMode set.
        if (ReplayDlg.bGoBackLogin)
        {
            if (!NetManager.Instance().systemConfigData.isOpenGame)
            {
                MainPanelDlg.startPage = MainPage.Encyclopedia;
                MainPanelDlg.shown = MainPage.Encyclopedia;
            }
            else
            {
                MainPanelDlg.startPage = MainPage.PK;
                MainPanelDlg.shown = MainPage.PK;
            }
            SceneManager.LoadScene("Login");
        }
        else
        {
            NetManager.Instance().enterRecordMode = true;
            SceneManager.LoadScene("Hall");
        }
    }

    public static void StartLoadReplay(string url, int gameid,bool bGoBackLogin)
    {
        if (!Application.isPlaying)
        {
            return;
        }
        // A null or empty url shows a fixed message instead of starting a load.
        if (string.IsNullOrEmpty(url))
        {
            ShowMessage("战报地址有误，无法播放");
            return;
        }

        GameObject goCanvas = GameObject.Find("Canvas");
		if (goCanvas == null)
			return;

        GameObject goLoadReplay = null;
        // The LoadReplay object is created once under Canvas and reused on later calls.
        Transform tran = goCanvas.transform.Find("LoadReplay");
        if (tran == null)
        {
            goLoadReplay = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/LoadReplay"));
            goLoadReplay.name = "LoadReplay";
            goLoadReplay.transform.SetParent(goCanvas.transform);
        }
        else
        {
            goLoadReplay = tran.gameObject;
        }
        // Stored before StartLoad so the return target is already in place when
        // ReturnSceneFromReplay reads it at the end of playback.
        ReplayDlg.bGoBackLogin = bGoBackLogin;
        LoadReplay load = goLoadReplay.GetComponent<LoadReplay>();
        load.StartLoad(url, gameid);
    }

    /// <summary>
    /// Transform.Find also matches inactive children, so a Replay object that is hidden but not
    /// destroyed still counts as replay mode.
    /// </summary>
    public static bool IsInReplayMode()
    {
        string strRootPath = GetOtherPlayerRootPath(true);
        GameObject goParent = GameObject.Find(strRootPath);
        if (goParent == null || goParent.transform == null)
        {
            return false;
        }
        Transform replayTrans = goParent.transform.Find("Replay");
        return replayTrans != null;
    }
    #endregion
    #region Function 游戏中的特殊操作
    public static void FinishGame()
    {
        RoomMemberData memberData = NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid);
        // No member entry for the local user id marks a spectator. That path clears bIsGameEnd,
        // resets the voice callbacks and loads Hall at once.
        if(memberData == null)
        {
            // 观战情况
            NetManager.Instance().userData.bIsGameEnd = false;
            GVoiceController.Instance().ResetCallback();
            SceneManager.LoadScene("Hall");
            return;
        }
        // A playing member stays in the current scene. The flags are set and a user-info query is
        // sent; this path itself does no scene change.
        NetManager.Instance().userData.bIsPlaying = false;
        NetManager.Instance().userData.bIsGameEnd = true;
        WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
    }

    public static string GetCurGameChineseName()
    {
        return GetGameChineseName(NetManager.Instance().userData.gameid);
    }

    /// <summary>
    /// Maps a numeric game id to its display name through GameType. Ids with no case return
    /// string.Empty.
    /// </summary>
    public static string GetGameChineseName(int t)
    {
        switch ((GameType)t)
        {
            case GameType.Carcassonne:
                return "卡卡城";
            case GameType.Manila:
                return "马尼拉";
            case GameType.Stones:
                return "宝石商人";
            case GameType.Bricks:
                return "花砖新语";
            case GameType.CatanIsland:
                return "坎探岛";
            case GameType.BearsPark:
                return "熊熊家园";
            case GameType.MrJack:
                return "杰克先生";
            case GameType.Dominion:
                return "领地";
            case GameType.Duel:
                return "长安对决";
            case GameType.Art:
                return "拍卖艺术";
            case GameType.Santorini:
                return "圣坛封神传";
            case GameType.LoveLetter:
                return "情书";
            case GameType.Avalon:
                return "阿瓦隆";
            case GameType.MillionsOfDollars:
                return "百万生辰纲";
            case GameType.Citadels:
                return "富饶之地";
            case GameType.Uno:
                return "游诺牌";
            case GameType.Gizmos:
                return "武学发明";
            case GameType.SpiceRoad:
                return "香料物语";
            default:
                return string.Empty;
        }
    }

    public static bool IsInGameScene()
    {
        // Relies on each game scene having the same name as its GameType member. For example, the
        // Uno id yields "Uno", which is compared with the active scene name.
        string strGameScene = ((GameType)NetManager.Instance().userData.gameid).ToString();
        return SceneManager.GetActiveScene().name == strGameScene;
    }
    public static bool IsPlayingGame()
    {
        // bIsPlaying alone is enough for true.
        if (NetManager.Instance().userData.bIsPlaying)
        {
            return true;
        }
        string loginscene = SceneManager.GetActiveScene().name;
        // In any scene other than Login or Hall, the user counts as playing only when the room
        // member list is non-empty and contains the local user id, which excludes spectators.
        if (loginscene != "Login" && loginscene != "Hall")
        {
            if (NetManager.Instance().userData.roomMemberDataList.Count <= 0)
                return false;

            RoomMemberData memberData = NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid);
            return (memberData != null);
        }
        return false;
    }    
    #endregion
    #region Function: Common below this line
    public static void DeleteAccountInfo()
    {
        // Removes the three saved login keys; other PlayerPrefs values are kept.
        PlayerPrefs.DeleteKey("account");
        PlayerPrefs.DeleteKey("password");
        PlayerPrefs.DeleteKey("logintype");
    }

    /// <summary>
    /// Hides or shows through the CanvasGroup instead of SetActive, so the object keeps running and
    /// keeps its layout. Hiding also stops interaction and raycasts. A null group is ignored.
    /// </summary>
    public static void SetVisibleByCanvasGroup(CanvasGroup c, bool visible)
    {
        if (c == null)
        {
            return;
        }
        c.alpha = visible ? 1 : 0;
        c.interactable = visible;
        c.blocksRaycasts = visible;
    }

    public static Color GetColorByPower(int power)
    {
        // 1600,1700,1800, 2000
        Color col;
        // Tiers are tested from the highest down. For example, 1750 fails 2000 and 1800, passes
        // 1700 and gets (0, 0.73, 1). Anything under 1600 is white.
        if (power>=2000)
        {
            col = new Color(1, 0.45490196f, 0.15686275f);
        }
        else if (power >= 1800)
        {
            col = new Color(0.9529412f, 0.44313726f, 1);
        }
        else if (power >= 1700)
        {
            col = new Color(0, 0.7294118f, 1);
        }
        else if (power >= 1600)
        {
            col = new Color(0.02745098f, 0.9372549f, 0.7137255f);
        }
        else
        {
            col = Color.white;
        }
        return col;
    }
    /// <summary>
    /// Treats the value as milliseconds since the Unix epoch. One millisecond is 10,000 ticks, so
    /// 1000 adds 10,000,000 ticks, one second. A fixed 8 hours is then added rather than the
    /// machine's local offset, and the result has Unspecified kind.
    /// </summary>
    public static System.DateTime ConvertJavaLongtimeToDatetime(long time_JAVA_Long)
    {
        System.DateTime startTime = new System.DateTime(1970, 1, 1, 0, 0, 0); // 当地时区
        long startTick = startTime.Ticks;
        long newTicks = startTick + time_JAVA_Long * 10000;
        System.DateTime newTime = new System.DateTime(newTicks).AddHours(8); // 因为时区问题需要加8小时
        return newTime;
    }
	/// <summary>
	/// Outside the current game's scene it uses width/height as they are. Inside, it uses short
	/// side over long side whatever the orientation. For example, 1080x1920 gives 0.5625 and
	/// returns true, while 1125x2436 gives about 0.46 and returns false.
	/// </summary>
	public static bool IsLongPortrait() {
		if (!IsInGameScene()) {
			return ((float)Screen.width/(float)Screen.height > constScaler);
		} else {
			if (Screen.width > Screen.height) {
				return ((float)Screen.height/(float)Screen.width > constScaler);
			} else {
				return ((float)Screen.width/(float)Screen.height > constScaler);
			}
		}
	}

	/// <summary>
	/// Outside game scenes it tests height/width, the landscape reading of the ratio. Inside game
	/// scenes both branches give short side over long side, the same value IsLongPortrait tests
	/// there.
	/// </summary>
	public static bool IsLongLandScape () {
		if (!IsInGameScene()) {
			return ((float)Screen.height/(float)Screen.width > constScaler);
			
		}else {
			if (Screen.width < Screen.height) {
				return ((float)Screen.width/(float)Screen.height > constScaler);
			} else {
				return ((float)Screen.height/(float)Screen.width > constScaler);
			}
		}
	}

    public static bool IsiPhoneX()
    {
        return false;
    }

    public static string LocalPath()
    {
        // Built from Application.dataPath, so in the editor it points at the StreamingAssets
        // folder inside the project's Assets folder.
        string localPath = Application.dataPath + "/StreamingAssets/";
        return localPath;
    }

    /// <summary>
    /// Channels are scaled to 0–255, rounded and written as two uppercase hex digits each in RGBA
    /// order with no leading #. For example, (1, 0.5, 0, 1) gives FF8000FF, the format HexToColor
    /// reads back.
    /// </summary>
    public static string ColorToHex(Color color)
    {
        int r = Mathf.RoundToInt(color.r * 255.0f);
        int g = Mathf.RoundToInt(color.g * 255.0f);
        int b = Mathf.RoundToInt(color.b * 255.0f);
        int a = Mathf.RoundToInt(color.a * 255.0f);
        string hex = string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", r, g, b, a);
        return hex;
    }

    public static Color HexToColor(string hex)
    {
        // Expects at least eight hex digits in RRGGBBAA order with no leading #. Shorter input
        // makes Substring throw, and non-hex characters make byte.Parse throw. A six-digit RGB
        // string is not accepted because alpha is always read.
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);

        float R = r / 255f;
        float G = g / 255f;
        float B = b / 255f;
        float A = a / 255f;

        return new Color(R, G, B, A);
    }

    public static Texture2D TextureFromSprite(Sprite sprite)
    {
        // When the sprite rect is narrower than its texture, as with a packed sprite, the
        // textureRect area is copied into a new texture of the rect's size. GetPixels needs a
        // readable texture for this.
        if (sprite.rect.width != sprite.texture.width)
        {
            Texture2D newText = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);
            Color[] newColors = sprite.texture.GetPixels((int)sprite.textureRect.x,
                                                         (int)sprite.textureRect.y,
                                                         (int)sprite.textureRect.width,
                                                         (int)sprite.textureRect.height);
            newText.SetPixels(newColors);
            newText.Apply();
            return newText;
        }
        else
            return sprite.texture;
    }

    public static string TruncateTextHorizontal(Text text, string message)
    {
        // Text that may overflow sideways, or that a ContentSizeFitter widens to its preferred
        // size, is returned unchanged since it never has to be cut.
        if (text.horizontalOverflow == HorizontalWrapMode.Overflow)
        {
            return message;
        }
        var csf = text.GetComponent<ContentSizeFitter>();
        if (csf != null && csf.horizontalFit == ContentSizeFitter.FitMode.PreferredSize)
        {
            return message;
        }
        var textRectTransform = text.transform.GetComponent<RectTransform>();
        var settingsSize = textRectTransform.rect.width;

        const int DEFAULT_ELLIPSIS_LENGTH = 3;
        const char ELLIPSIS_CHAR = '.';

        Font font = text.font;
        

        // 判断长度是否为 0
        if (settingsSize < Single.Epsilon)
            return message;

        // 计算字符信息
        int textLength = 0;
        int ellipsisLength = 0;
        
        // Glyphs for the message and the dot are requested into the font texture first; otherwise
        // GetCharacterInfo has no data for them.
        font.RequestCharactersInTexture(message + ELLIPSIS_CHAR, text.fontSize, text.fontStyle);
        CharacterInfo characterInfo = new CharacterInfo();
        font.GetCharacterInfo(ELLIPSIS_CHAR, out characterInfo, text.fontSize);
        ellipsisLength = characterInfo.advance;

        // Width left for visible text once three dots are added. For example, a width of 100 with
        // a 5-pixel dot leaves 85.
        int ellipsisTextWidth = (int)settingsSize - ellipsisLength * DEFAULT_ELLIPSIS_LENGTH;

        // 分别处理
        char[] chars = message.ToCharArray();
        List<int> removeLength = new List<int>();
        System.Text.StringBuilder restult = new System.Text.StringBuilder();
        foreach (char c in chars)
        {
            font.GetCharacterInfo(c, out characterInfo, text.fontSize);
            textLength += characterInfo.advance;

            // The advance of each character that fits is kept so it can be subtracted again when
            // trimming. A message that fits entirely is returned without dots.
            if (textLength <= settingsSize)
            {
                restult.Append(c);
                removeLength.Add(characterInfo.advance);
            }
            else
            {
                // Trace with width 100, a 5-pixel dot and 10-pixel characters: ten characters
                // reach 100 and the eleventh is undone. The loop drops one character (90, still
                // above 85) and another (80), then appends dots for 80 + 15 = 95. The do-while
                // drops at least one character even when the kept text already fits the budget.
                textLength -= characterInfo.advance;
                //超过却还未添加, 删除尾巴减去一部分
                do
                {
                    restult.Remove(restult.Length - 1, 1);
                    textLength -= removeLength[removeLength.Count - 1];
                    removeLength.RemoveAt(removeLength.Count - 1);
                } while (textLength > ellipsisTextWidth);

                restult.Append("...");
                break;
            }
        }
        return restult.ToString();
    }

    /// <summary>
    /// Sums the horizontal advance of each character at the Text's font size and style. Wrapping is
    /// not considered, and any markup counts as ordinary characters.
    /// </summary>
    public static int CalculateLengthOfText(string message, Text tex)
    {
        int totalLength = 0;

        Font myFont = tex.font;
        myFont.RequestCharactersInTexture(message, tex.fontSize, tex.fontStyle);
        CharacterInfo characterInfo = new CharacterInfo();

        char[] arr = message.ToCharArray();

        foreach (char c in arr)
        {
            myFont.GetCharacterInfo(c, out characterInfo, tex.fontSize);
            totalLength += characterInfo.advance;
        }

        return totalLength;
    }

    public static bool EnablePlayBackgroundMusic()
    {
        // A missing key means sound is on. A stored value above zero means on; zero or negative
        // means off.
        if (PlayerPrefs.HasKey("music"))
        {
            return PlayerPrefs.GetInt("music") > 0;
        }
        return true;
    }
    public static bool EnablePlayAudio()
    {
        // Same rule as EnablePlayBackgroundMusic, applied to the audio key.
        if (PlayerPrefs.HasKey("audio"))
        {
            return PlayerPrefs.GetInt("audio") > 0;
        }
        return true;
    }

    public static Texture2D Base64StringToTexture2D(string base64)
    {
        // The 4x4 texture is a placeholder that LoadImage resizes to the decoded image. Invalid
        // base64 is logged and the placeholder is still returned, so the result is never null.
        Texture2D pic = new Texture2D(4, 4, TextureFormat.ARGB32, false);
        try
        {
            byte[] data = Convert.FromBase64String(base64);
            pic.LoadImage(data);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }
        return pic;
    }

    public static string GetChannel()
    {
        string channel = string.Empty;
        channel = "windows";
        return channel;
    }

    public static bool CompareGameType(int gameId)
    {
        // Accepts ids 1 through 20. Zero, negatives and 21 or more return false.
        if (gameId <= 0 || gameId >= 21)
        {
            return false;
        }
        
        return true;
    }

    public static cn.sharesdk.unity3d.ShareContent ShareConfig(string text, bool isLocalImage, string imagePath, string title, string url, int shareType, string comment = null)
    {
        cn.sharesdk.unity3d.ShareContent content = new cn.sharesdk.unity3d.ShareContent();

        content.SetText(text);
        // isLocalImage decides whether imagePath is set as a file path or as an image URL.
        if (isLocalImage)
        {
            content.SetImagePath(imagePath);
        }
        else
        {
            content.SetImageUrl(imagePath);
        }
        content.SetTitle(title);
        content.SetUrl(url);
        content.SetShareType(shareType);
        // The comment is set and logged only when it is not null, so an empty string is still
        // applied.
        if (comment != null)
        {
            Debug.Log("========comment + " + comment + "==========");
            content.SetComment(comment);
        }

        return content;
    }

    public static string GetChatParentPathInScene()
    {
        // Maps the active scene to the object the chat dialog lives under. Unknown scenes yield
        // string.Empty.
        string scene = SceneManager.GetActiveScene().name;
        string path = string.Empty;
        switch (scene)
        {
            case "Hall":
                path = "/Canvas/Room";
                break;
            case "Carcassonne":
            case "Manila":
            case "Duel":
            case "Dominion":
            case "Art":
            case "LoveLetter":
            case "Citadels":
            case "SpiceRoad":
            case "Uno":
                path = "/Canvas";
                break;
            case "Stones":
                path = "/Canvas/Root";
                break;
            case "MrJack":
                path = "/UIMain/Camera/Canvas/PanelMain/PanelPopupTip";
                break;
            case "Bricks":
                path = "/Root/UILayer/Canvas";
                break;
            case "Santorini":
                path = "/Root/UILayer/Canvas";
                break;
            case "CatanIsland":
                path = "/Root/Canvas";
                break;
            case "BearsPark":
                path = "/Root/UI/Canvas";
                break;
            case "Avalon":
            case "MillionsOfDollars":
            case "Saboteur":
                path = "/Canvas/GameRoot";
                break;
            case "Gizmos":
                path = "/Root/Canvas/RootScale";
                break;
        }

        return path;
    }
    public static string GetChatFullPathInScene()
    {
        // For an unknown scene the parent part is empty, giving just /Chat.
        return GetChatParentPathInScene() + "/Chat";
    }
    public static string GetChatAlertPathInScene()
    {
        // Each path points at the notification image inside that scene's chat button. Scenes not
        // listed return string.Empty.
        string scene = SceneManager.GetActiveScene().name;
        string path = string.Empty;
        switch (scene)
        {
            case "Hall":
                path = "/Canvas/Room/ButtonChat/ImageNotification";
                break;
            case "Carcassonne":
                path = "/Canvas/GameBottom/ButtonChat/ImageNotification";
                break;
            case "Manila":
                path = "/Canvas/ButtonChat/ImageNotification";
                break;
            case "Duel":
                path = "/Canvas/PanelPlayerSelfInfo/ButtonChat/ImageNotification";
                break;
            case "Stones":
                path = "/Canvas/Root/PlayersLayer/ButtonChat/ImageNotification";
                break;
            case "MrJack":
                path = "/UIMain/Camera/Canvas/PanelMain/PanelPopupTip/ButtonChat/ImageNotification";
                break;
            case "Bricks":
                path = "/Root/UILayer/Canvas/ButtonChat/ImageNotification";
                break;
            case "CatanIsland":
                path = "/Root/Canvas/ButtonChat/ImageNotification";
                break;
            case "BearsPark":
                path = "/Root/UI/Canvas/UI/ButtonChat/ImageNotification";
                break;
            case "Dominion":
                path = "/Canvas/UIRoot/ButtonChat/ImageNotification";
                break;
            case "Art":
                path = "/Canvas/Button/ButtonChat/ImageNotification";
                break;
            case "Santorini":
                path = "/Root/UILayer/Canvas/ButtonChat/ImageNotification";
                break;
            case "LoveLetter":
                path = "/Canvas/GameRoot/ButtonChat/ImageNotification";
                break;
            case "Citadels":
                path = "/Canvas/ButtonChat/ImageNotification";
                break;
            case "Saboteur":
                path = "/Canvas/GameRoot/ButtonChat/ImageNotification";
                break;
            case "Gizmos":
                path = "/Root/Canvas/RootScale/ButtonChat/ImageNotification";
                break;
        }

        return path;
    }
    public static void SetChatAlertVisible(bool visible)
    {
        string strRootPath = GetChatAlertPathInScene();
        // Does nothing when the path finds no object.
        GameObject go = GameObject.Find(strRootPath);
        if (go != null)
        {
            go.SetActive(visible);
        }
    }

    public static void ShowLoudspeakerInGame(string msg, string roomInfo)
    {
        if (!Application.isPlaying)
        {
            return;
        }
        GameObject gameObjectCanvas = GameObject.Find("Canvas");
        if (gameObjectCanvas == null)
            return;

        // The loudspeaker banner is created once under Canvas, with scale reset, and is
        // reactivated on later calls.
        Transform tran = gameObjectCanvas.transform.Find("LoudspeakerInGame");
        if (tran == null)
        {
            GameObject gameObjectWidget = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/LoudspeakerInGame"));
            gameObjectWidget.name = "LoudspeakerInGame";
            gameObjectWidget.transform.SetParent(gameObjectCanvas.transform, false);
            gameObjectWidget.transform.localScale = new Vector3(1, 1, 1);
            tran = gameObjectWidget.transform;
        }
        else
        {
            tran.gameObject.SetActive(true);

        }
        // Orders the banner against the Chat child. With no chat, 1999 clamps it to last place;
        // with one, it takes the index just below the chat's. If the chat parent is not found, the
        // order is left unchanged.
        if(tran != null)
        {
            string strChatParentPath = GetChatParentPathInScene();
            GameObject goChatParent = GameObject.Find(strChatParentPath);
            if(goChatParent != null)
            {
                Transform tranChat = goChatParent.transform.Find("Chat");
                if(tranChat == null)
                {
                    tran.SetSiblingIndex(1999);
                }
                else
                {
                    tran.SetSiblingIndex(tranChat.GetSiblingIndex() - 1);
                }
            }
        }
        tran.GetComponent<LoudspeakerInGame>().ShowMsg(msg, roomInfo);
    }

    public static void PlayAdsInGame(bool bWin, GameObject btn)
    {
        UserData user = NetManager.Instance().userData;
        // bWin selects the stone reward, otherwise the standings reward. Each has its own daily
        // counter on userData; a used-up counter shows a message and stops before anything is
        // created.
        if (bWin)
        {
            if (user.adStonecount <= 0)
            {
                ShowMessage("今日观看广告奖励已达上限，无法获得更多奖励");
                return;
            }
        }
        else
        {
            if (user.adStandingscount <= 0)
            {
                ShowMessage("今日观看广告奖励已达上限，无法获得更多奖励");
                return;
            }
        }

        // 广告奖励Dlg
        if(bWin)
        {
            InstantiateAdRewardDlg(btn, AdRewardDlg.RewardType.eDiamond);
        }
        else
        {
            // 1500 is used when neither the user's game data nor the room member's game data
            // supplies a standings value.
            int nCurStanding = 1500;
            UserGameData data = NetManager.Instance().userData.GetCurUserGameData();
            if (data != null)
            {
                nCurStanding = data.standings;
            }
            else
            {
                RoomMemberData rmData = NetManager.Instance().userData.GetCurRoomMemberData();
                if (rmData != null && rmData.userGameData != null)
                {
                    nCurStanding = rmData.userGameData.standings;
                }
            }
            InstantiateAdRewardDlg(btn, AdRewardDlg.RewardType.eStanding, nCurStanding);
        }
        string strUserId = NetManager.Instance().userData.userid.ToString();
        string strPlacementID = "getstanding";
        // The placement id also selects which reward request the completion callback sends.
        if (bWin)
        {
            strPlacementID = "getstone";
        }
        try
        {
            // The reward dialog was already created hidden above, so it stays in place even when
            // the ad is not ready.
            if (!UnityAdsHelper.IsReady(strPlacementID))
            {
                ShowMessage("广告系统尚未准备好，暂时无法播放");
                return;
            }
            // When the ad completes, the reward request matching the placement id is sent; skipped
            // or failed ads only show a message. Exceptions from the ad helper are logged, not
            // rethrown.
            UnityAdsHelper.ShowAd(strUserId, strPlacementID, new UnityAdsHelper.AdsAction((string placementId) => {
                // 广告已播放完毕
                if (placementId == "getstone")
                {
                    WebSendMessage.Instance().SendAdGetStone();
                }
                else if (placementId == "getstanding")
                {
                    WebSendMessage.Instance().SendAdGetStandings();
                }
            }), new UnityAdsHelper.AdsAction((string placementId) => {
                // 广告已跳过
                ShowMessage("检测到跳过播放广告，无法获得奖励");
            }), new UnityAdsHelper.AdsAction((string placementId) => {
                // 播放广告失败
                ShowMessage("播放广告失败，无法获得奖励");
            }));
        }
        catch(Exception e)
        {
            Debug.LogError(e.Message);
        }
    }
    public static void PlayAdsInHall()
    {
        // Same flow as PlayAdsInGame for the gold reward on the getgold placement, with no daily
        // counter check here.
        InstantiateAdRewardDlg(null, AdRewardDlg.RewardType.eGold);
        string strUserId = NetManager.Instance().userData.userid.ToString();
        string strPlacementID = "getgold";
        try
        {
            if (!UnityAdsHelper.IsReady(strPlacementID))
            {
                ShowMessage("广告系统尚未准备好，暂时无法播放");
                return;
            }
            UnityAdsHelper.ShowAd(strUserId, strPlacementID, new UnityAdsHelper.AdsAction((string placementId) => {
                // 奖励gold
                WebSendMessage.Instance().SendAdGetGold();
            }), new UnityAdsHelper.AdsAction((string placementId) => {
                // 广告已跳过
                ShowMessage("检测到跳过播放广告，无法获得奖励");
            }), new UnityAdsHelper.AdsAction((string placementId) => {
                // 播放广告失败
                ShowMessage("播放广告失败，无法获得奖励");
            }));
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    public static bool CouldPlayAdInGame(bool bWin)
    {
        // Reads the same counters PlayAdsInGame checks, so a caller can hide the ad button exactly
        // when that call would stop at its limit.
        UserData user = NetManager.Instance().userData;
        if(bWin)
        {
            return user.adStonecount > 0;
        }
        return user.adStandingscount > 0;
    }

    public static void InstantiateAdRewardDlg(GameObject btn, AdRewardDlg.RewardType rewardType, int nCurStanding = 0)
    {
        string strRootPath = GetOtherPlayerRootPath(true);
        GameObject goParent = GameObject.Find(strRootPath);
        if (goParent == null)
        {
            return;
        }
        Transform rootTrans = goParent.transform;
        if (rootTrans == null)
        {
            return;
        }
        // Creates the hidden AdReward dialog once, under the flag-true root. If one already exists
        // nothing changes, so the first call's button, reward type and standings remain.
        Transform adRewardTrans = rootTrans.Find("AdReward");

        if (adRewardTrans == null)
        {
            GameObject goDlg = Resources.Load("Prefabs/UI/AdReward") as GameObject;
            GameObject goAdReward = GameObject.Instantiate(goDlg);
            goAdReward.transform.SetParent(rootTrans, false);
            goAdReward.name = "AdReward";
            goAdReward.gameObject.SetActive(false);
            goAdReward.GetComponent<AdRewardDlg>().SetPlayAdBtn(btn, rewardType, nCurStanding);
        }
    }
    public static void ShowAdRewardDlg(int nDiamond = 0)
    {
        string strRootPath = GetOtherPlayerRootPath(true);
        GameObject goParent = GameObject.Find(strRootPath);
        if (goParent == null)
        {
            return;
        }
        Transform rootTrans = goParent.transform;
        if (rootTrans == null)
        {
            return;
        }
        // This must follow InstantiateAdRewardDlg. It only activates and refreshes an existing
        // AdReward dialog with nDiamond, and does nothing otherwise.
        Transform adRewardTrans = rootTrans.Find("AdReward");

        if (adRewardTrans != null)
        {
            adRewardTrans.gameObject.SetActive(true);
            adRewardTrans.GetComponent<AdRewardDlg>().Refresh(nDiamond);
        }
    }
    public static void ShowNewbieReward()
    {
        if (!Application.isPlaying)
        {
            return;
        }
        // A fixed path under the Login layout, so in scenes without it nothing happens. At most
        // one NewbieReward is created.
        GameObject gameObjectCanvas = GameObject.Find("/Canvas/UIRoot/ReUseUI");
        if (gameObjectCanvas == null)
            return;

        Transform tran = gameObjectCanvas.transform.Find("NewbieReward");
        if (tran == null)
        {
            GameObject gameObjectWidget = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/NewbieReward"));
            gameObjectWidget.name = "NewbieReward";
            gameObjectWidget.transform.SetParent(gameObjectCanvas.transform, false);
            gameObjectWidget.transform.localScale = new Vector3(1, 1, 1);
        }
    }
    public static string GetChargeDlgParentPath()
    {
        string scene = SceneManager.GetActiveScene().name;
        // Only Login, Hall and Shop have a parent. Other scenes return string.Empty, which makes
        // the charge and exchange dialogs skip creation.
        switch (scene)
        {
            case "Login":
                return "/Canvas/UIRoot/PopWindow";
            case "Hall":
                return "/Canvas";
            case "Shop":
                return "/Canvas/Shop";
        }
        return string.Empty;
    }
    public static void ShowChargeDlg()
    {
        // 请求/Charge，因为需要知道约定是否打开，所以及时请求
        WebSendMessage.Instance().SendGetChargeInfoService();

        // The charge-info request above is sent before the play-mode and parent checks, so it goes
        // out even when no dialog is created.
        if (!Application.isPlaying)
        {
            return;
        }
        string strCanvasPath = GetChargeDlgParentPath();
        if (string.IsNullOrEmpty(strCanvasPath))
        {
            return;
        }        
        GameObject gameObjectCanvas = GameObject.Find(strCanvasPath);
        if (gameObjectCanvas == null)
            return;

        Transform tran = gameObjectCanvas.transform.Find("ImageCharge");
        if (tran == null)
        {
            GameObject gameObjectWidget = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/ImageCharge"));
            gameObjectWidget.name = "ImageCharge";
            gameObjectWidget.transform.SetParent(gameObjectCanvas.transform, false);
        }
    }

    public static void ShowExchangeDiamondDlg()
    {
        // Same order as ShowChargeDlg: request first, then at most one StoneExchangeGoldDlg under
        // the scene's charge parent.
        WebSendMessage.Instance().SendGetChargeInfoService();
        if (!Application.isPlaying)
        {
            return;
        }
        string strCanvasPath = GetChargeDlgParentPath();
        if (string.IsNullOrEmpty(strCanvasPath))
        {
            return;
        }        
        GameObject gameObjectCanvas = GameObject.Find(strCanvasPath);
        if (gameObjectCanvas == null)
            return;

        Transform tran = gameObjectCanvas.transform.Find("StoneExchangeGoldDlg");
        if (tran == null)
        {
            GameObject gameObjectWidget = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/StoneExchangeGoldDlg"));
            gameObjectWidget.name = "StoneExchangeGoldDlg";
            gameObjectWidget.transform.SetParent(gameObjectCanvas.transform, false);
        }
    }

    public static void ShowGameOverDlg(string rootPath, bool btnClickable, int roundNum,
        List<PlayerGameResult> gameResult, int gametime = 0, GameOverDlg.GameContinueAction act = null)
    {
        GameObject goParent = GameObject.Find(rootPath);
        if (goParent == null || goParent.transform == null)
        {
            return;
        }
        Transform rootTrans = goParent.transform;
        
        Transform overTrans = rootTrans.Find("GameOver");

        // Only a first call creates and fills the GameOver dialog. With one already present, the
        // new results are not applied.
        if (overTrans == null)
        {
            GameObject goDlg = Resources.Load("Prefabs/UI/GameOver") as GameObject;
            GameObject go = GameObject.Instantiate(goDlg);
            go.transform.SetParent(rootTrans, false);
            go.name = "GameOver";
            go.gameObject.SetActive(true);
            go.GetComponent<GameOverDlg>().ShowDlg(btnClickable, roundNum, gameResult, gametime, act);
        }
    }

    public static void ShowGiftDlg(string rootPath, int userid)
    {
        GameObject goParent = GameObject.Find(rootPath);
        if (goParent == null || goParent.transform == null)
        {
            return;
        }
        Transform rootTrans = goParent.transform;

        Transform overTrans = rootTrans.Find("ImageGift");

        // Unlike ShowGameOverDlg, an existing ImageGift is reused, and ShowDialogGift receives the
        // new userid either way.
        if (overTrans == null)
        {
            GameObject goDlg = Resources.Load("Prefabs/Gift/ImageGift") as GameObject;
            GameObject go = GameObject.Instantiate(goDlg);
            go.transform.SetParent(rootTrans, false);
            go.name = "ImageGift";
            go.gameObject.SetActive(true);
            overTrans = go.transform;
        }
        overTrans.GetComponent<GiftDlg>().ShowDialogGift(userid);
    }

    public static void SetCreateRoomInfo(ref int roundTime, ref int[] memberCount, ref int[] roundTimes, 
        ref List<int> gameModeList, ref List<string> gameModeNameList)
    {
        // Mode 0 is added first for every game, so mode ids and names stay aligned by index. The
        // lists are appended to, not cleared, so callers pass empty ones.
        gameModeList.Add(0);
        gameModeNameList.Add("基础版");

        // memberCount needs at least two slots: [0] is the minimum and [1] the maximum players.
        // roundTime and roundTimes change only for Avalon, Uno, MillionsOfDollars and Saboteur;
        // other games keep the caller's values.
        switch ((GameType)NetManager.Instance().userData.gameid)
        {
            case GameType.Carcassonne:
                memberCount[0] = 2;
                memberCount[1] = 5;
                gameModeList.Add(1);
                gameModeNameList.Add("河流版");
                break;
            case GameType.Manila:
            case GameType.Art:
                memberCount[0] = 3;
                memberCount[1] = 5;
                break;
            case GameType.Stones:
                memberCount[0] = 2;
                memberCount[1] = 4;
                gameModeList.Add(1);
                gameModeList.Add(2);
                gameModeList.Add(3);
                gameModeList.Add(4);

                gameModeNameList.Add("终极成就");
                gameModeNameList.Add("元素争夺");
                gameModeNameList.Add("全新战场");
                gameModeNameList.Add("领悟图腾");
                break;
            case GameType.Dominion:
            case GameType.LoveLetter:
                memberCount[0] = 2;
                memberCount[1] = 4;
                break;
            case GameType.MrJack:
            case GameType.Duel:
            case GameType.Santorini:
                memberCount[0] = 2;
                memberCount[1] = 2;
                break;
            case GameType.Avalon:
                memberCount[0] = 5;
                memberCount[1] = 9;
                roundTime = 60;
                int[] arrAvalon = { 60, 90, 120 };
                // roundTimes is replaced with a new array rather than filled in place, which is
                // why it is passed by ref.
                roundTimes = arrAvalon;
                break;
            case GameType.Citadels:
                memberCount[0] = 4;
                memberCount[1] = 7;
                break;
            case GameType.Uno:
                memberCount[0] = 3;
                memberCount[1] = 6;
                roundTime = 20;
                int[] tUno = { 10, 15, 20 };
                roundTimes = tUno;
                break;
            case GameType.MillionsOfDollars:
                memberCount[0] = 5;
                memberCount[1] = 8;
                roundTime = 120;
                int[] tMillions = { 120, 160, 180 };
                roundTimes = tMillions;
                break;
            case GameType.Saboteur:
                memberCount[0] = 3;
                memberCount[1] = 8;
                roundTime = 45;
                int[] tSaboteur = { 30, 45, 60 };
                roundTimes = tSaboteur;
                break;
            case GameType.SpiceRoad:
                memberCount[0] = 2;
                memberCount[1] = 5;
                break;
            default:
                memberCount[0] = 2;
                memberCount[1] = 4;
                break;
        }
    }
    #endregion

    #region 版本控制
    public static int GetVersionNumWithString(string str)
    {
        // Pads each dot-separated part to two digits and joins them. For example, 1.2.3 becomes
        // 010203 and parses to 10203, and 1.10.5 gives 11005. A part of three or more digits is
        // not shortened. A non-numeric part, or a result too large for int, makes int.Parse throw.
        var arr = str.Split('.');
        string result = string.Empty;
        foreach (var iter in arr)
        {
            result = result + iter.PadLeft(2, '0');
        }
        int num = int.Parse(result);
        return num;
    }
    #endregion

    #region 复制到剪切板
    public static void CopyToClipboard(string input)
    {
        // Reads and writes go through GUIUtility.systemCopyBuffer, the system clipboard.
        GUIUtility.systemCopyBuffer = input;
    }

    public static string GetStringFromClipboard()
    {
        string input = GUIUtility.systemCopyBuffer;
        return input;
    }

    public static void GoQQ()
    {
        // Asks the platform to open a fixed URL scheme; what follows depends on the apps
        // installed.
        Application.OpenURL("mqq://");
    }
    #endregion
}
