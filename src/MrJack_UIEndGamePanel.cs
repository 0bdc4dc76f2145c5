/*
 * Builds and shows the end-of-game result popup. The first read of Instance creates the panel on
 * the popup layer. ShowEndGamePanel then wires the buttons, picks a win or lose background from
 * the awards and room type, fills the award texts, adds the Jack role thumbnail and the end-reason
 * picture and text, and grows the panel from zero scale. The confirm button clears the game
 * manager's instance and then either leaves a robot room for the Hall scene or hands off to
 * CommonFunc.FinishGame.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

//该脚本实现游戏结束后，在游戏界面弹出结果界面

public class MrJack_UIEndGamePanel : MonoBehaviour {
    //单例实例
    private static readonly object _lockHelper = new object();
    private static MrJack_UIEndGamePanel _instance = null;

    //游戏结束奖励
    private Button confirmButton;
    private Button _shareButton;
    /// <summary>
    /// Each of these two buttons starts an in-game ad through CommonFunc.PlayAdsInGame, and
    /// ShowEndGamePanel shows at most one of them.
    /// </summary>
    private Button zlbhButton;
    private Button zsjlButton;

    /// <summary>
    /// 使用单例模式获取当前挂载脚本的对象
    /// </summary>
    public static MrJack_UIEndGamePanel Instance {
        //使用单例模式，第一次调用时实例化父容器对象，并添加相应挂载脚本
        get {
            // The first read creates the panel by activating PanelPopupWindow and adding the
            // prefab through AddUI, so merely reading Instance makes the popup layer visible.
            if (_instance == null) {//如果为空的话
                lock (_lockHelper) {
                    if (_instance == null) {
                        //将父容器显示出来
                        MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(true);
                        //添加父容器对象到弹窗层
                        GameObject obj = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_PopupWindow, "UIEndGamePanel", 2);
                        _instance = obj.GetComponent<MrJack_UIEndGamePanel>();
                    }
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// 显示游戏结束界面
    /// </summary>
    /// <param name="win_flag">是否胜利（true：胜利；false：失败）</param>
    /// <param name="awards">奖励（从前到后依次为：经验、金币、段位分）</param>
    /// <param name="endmode">游戏结束原因</param>
    public void ShowEndGamePanel(bool win_flag, string[] awards, EndMode endmode) {
        confirmButton = transform.Find("BtnRoot/ConfirmButton").GetComponent<Button>();
        confirmButton.onClick.AddListener(OnClick_Confirm);

        _shareButton = transform.Find("BtnRoot/ShareButton").GetComponent<Button>();
        _shareButton.onClick.AddListener(OnClick_Share);

        zsjlButton = transform.Find("BtnRoot/ZSJLBtn").GetComponent<Button>();
        zsjlButton.onClick.AddListener(Btn_ZSJL_Click);

        zlbhButton = transform.Find("BtnRoot/ZLBHBtn").GetComponent<Button>();
        zlbhButton.onClick.AddListener(Btn_ZLBH_Click);

        //赋值初值进行放大动作
        transform.localScale = Vector3.zero;

        GameObject endGame = null;

        //判为机器人胜利时，即使jack逃脱或爆炸或认输，都显示失败界面
        if (awards.Length >= 3 && awards[2] != null && int.Parse(awards[2]) >= 0) {
            // The win background is chosen by the standing score alone, not by win_flag. A third
            // award that parses to 0 or more wins, such as "0" or "12"; "-5", a null entry or
            // fewer than three awards fall to the lose branch, and a non-numeric string makes
            // int.Parse throw.
            MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.game_win);
            endGame = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("bg_game_win"));
            // Outside robot rooms, a win may offer the ZSJL button and a loss the ZLBH button,
            // each only when CouldPlayAdInGame(true) allows it.
            if (CommonFunc.CouldPlayAdInGame(true)) {
                zsjlButton.gameObject.SetActive(true);
                zlbhButton.gameObject.SetActive(false);
            }
            else {
                zsjlButton.gameObject.SetActive(false);
                zlbhButton.gameObject.SetActive(false);
            }
        }
        else {
            MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.game_lose);
            //指挥官方机器人时，杰克逃脱场景下显示胜利场景
            if (MrJack_GameDefaultManager.Instance.isRobotRoom && win_flag) {
                // In a robot room a true win_flag still gets the win background, though the lose
                // sound has already played.
                endGame = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("bg_game_win"));
            }
            else {
                endGame = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("bg_game_lose"));
            }
            if (CommonFunc.CouldPlayAdInGame(true)) {
                zsjlButton.gameObject.SetActive(false);
                zlbhButton.gameObject.SetActive(true);
            }
            else {
                zsjlButton.gameObject.SetActive(false);
                zlbhButton.gameObject.SetActive(false);
            }
        }
        //如果是机器人模式，则关闭奖励显示
        if (MrJack_GameDefaultManager.Instance.isRobotRoom) {

            zsjlButton.gameObject.SetActive(false);
            zlbhButton.gameObject.SetActive(false);
        }

        // Set as first sibling so it draws behind the panel's existing children such as BtnRoot,
        // since later UI siblings render on top.
        endGame.transform.SetParent(this.transform, false);
        endGame.transform.localScale = Vector3.one;
        endGame.transform.SetAsFirstSibling();

        //奖励的文字
        Transform awardTran = endGame.transform.Find("Award");
        // The texts are filled only when there are exactly three entries. With more than three,
        // the win background can still appear while the texts keep the prefab's values.
        if (awardTran != null && awards.Length == 3) {
            awardTran.Find("TextExp/Text").GetComponent<Text>().text = awards[0];
            awardTran.Find("TextGold/Text").GetComponent<Text>().text = awards[1];
            awardTran.Find("TextStanding/Text").GetComponent<Text>().text = awards[2];
        }

        //杰克扮演的角色的缩略图
        GameObject jackRole = null;
        switch (MrJack_GameDefaultManager.Instance._jackChessUnitKind) {
            case ChessUnitKind.John_H_Watson:
                //华生
                jackRole = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("JohnHWaison_card"));
                break;
            case ChessUnitKind.Sherlock_Holmes:
                //福尔摩斯
                jackRole = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("SherlockHolmes_card"));
                break;
            case ChessUnitKind.Miss_Stealthy:
                //Stealthy
                jackRole = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("MissStealthy_card"));
                break;
            case ChessUnitKind.John_Smith:
                //Smith
                jackRole = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("JohnSmith_card"));
                break;
            case ChessUnitKind.Jeremy_Bert:
                //Jeremy
                jackRole = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("JeremyBert_card"));
                break;
            case ChessUnitKind.Sergeant_Goodley:
                //Goodley
                jackRole = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("SergeantGoodley_card"));
                break;
            case ChessUnitKind.Sir_William_Gull:
                //Gull
                jackRole = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("SirWilliamGull_card"));
                break;
            case ChessUnitKind.Inspector_Lestrade:
                //Lestrade
                jackRole = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("InspectorLestrade_card"));
                break;
            default:
                jackRole = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("innocent_back"));
                break;
        }
        jackRole.transform.SetParent(endGame.transform, false);
        jackRole.transform.localScale = Vector3.one;

        //显示游戏结束原因的图片和文字
        GameObject endPic = null;
        String endText = null;
        switch (endmode) {
            case EndMode.JackEscape:
                endPic = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("img_jack_escape"));
                endText = "杰克成功逃走，杰克胜利！";
                break;
            case EndMode.CatchJackWrong:
            case EndMode.TimeOut:
                endPic = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("img_jack_hide"));
                endText = "未能抓到真正的杰克，杰克胜利！";
                break;
            case EndMode.CatchJackCorrect:
                endPic = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("img_jack_arrested"));
                endText = "杰克被成功逮捕，警探胜利！";
                break;
            // OffLine leaves endPic null, so no result picture is shown for this mode. Any
            // unhandled EndMode does the same.
            case EndMode.OffLine:
                break;
            case EndMode.GiveUp:
                endPic = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("img_jack_hide"));
                if (win_flag) {
                    endText = "对手认输，游戏胜利！";
                }
                else {
                    endText = "游戏失败！";
                }
                break;
        }
        if (endPic != null) {
            endPic.transform.SetParent(endGame.transform, false);
            endPic.transform.localScale = Vector3.one;
        }

        // The text object is created for every end mode; for OffLine, or any unhandled mode,
        // endText is still null when assigned.
        GameObject endGameText = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetEndGamePrefab("EndText"));
        endGameText.transform.SetParent(endGame.transform, false);
        endGameText.transform.localScale = Vector3.one;
        endGameText.GetComponent<Text>().text = endText;

        //打开面板显示游戏结束界面
        this.transform.DOKill();
        // The DOKill above stops any earlier tween on the panel. SetUpdate(true) makes this tween
        // ignore Time.timeScale, so the popup opens even when the game is paused, and OutBack
        // overshoots 1 before settling. OnStart re-activates the popup layer in case it was turned
        // off after Instance was first read.
        this.transform.DOScale(1, 0.3f).SetUpdate(true).SetEase(Ease.OutBack).OnStart(() => {
            if (!MrJack_PanelMainUIController.Instance.PanelPopupWindow.activeSelf) {
                MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(true);
            }
        });

    }

    //分享按钮
    private void OnClick_Share() {
        // The listener is looked up by scene object name on each click. GameObject.Find returns
        // null when no active object has that name, and GetComponent would then throw.
        GlobalListener listener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        listener.ShareSDK_ShareScore();
    }

    //确定按钮
    public void OnClick_Confirm() {
        // Both paths null the game manager's instance. A robot room resets the user's end and
        // playing flags, leaves the room and loads Hall directly; otherwise CommonFunc.FinishGame
        // takes over.
        if (MrJack_GameDefaultManager.Instance.isRobotRoom) {
            NetManager.Instance().userData.bIsGameEnd = false;
            NetManager.Instance().userData.bIsPlaying = false;
            MrJack_GameDefaultManager.Instance = null;
            NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
        }
        else {
            MrJack_GameDefaultManager.Instance = null;
            CommonFunc.FinishGame();
        }
    }

    void Start() {

    }

    void Update() {

    }


    private void Btn_ZSJL_Click() {
        CommonFunc.PlayAdsInGame(true, zsjlButton.gameObject);
    }

    private void Btn_ZLBH_Click() {
        CommonFunc.PlayAdsInGame(false, zlbhButton.gameObject);
    }
}
