/*
 * Runs the main UI canvas for the scene. It finds its layer containers and a debug panel among its
 * direct children, and exposes itself through a lazily resolved singleton. It instantiates UI
 * prefabs into a chosen layer at a given sibling position, and switches layer visibility by
 * mapping each UILayer value to its container. Start adds the scene's default panel, wires the
 * microphone and speaker buttons to GVoiceController, and registers RefreshSpeakerStatus so the
 * left and right speaker icons follow room member data. The remaining Show methods only forward to
 * other panel controllers' singletons.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// 主UI界面管理器，负责所有消息面板的实例化和调度
public class MrJack_PanelMainUIController : UIControllerBase
{
    /// <summary>
    /// Every value maps to one container in GetLayerContainer, ShowLayer, HideLayer and
    /// ShowOneUIContainer. Numbering starts at 1, so a default UILayer of 0 matches no case:
    /// GetLayerContainer returns null and ShowOneUIContainer leaves every container hidden.
    /// </summary>
    public enum UILayer
    {
        L_Background = 1, //Canvas/PanelMain/PanelBackground
        L_Bottom = 2, //Canvas/PanelMain/PanelBottom
        L_Top = 3, //Canvas/PanelMain/PanelTop
        L_Mask = 4, //Canvas/PanelMain/PanelMask
        L_Canoperate = 5, //Canvas/PanelMain/PanelCanoperate 
        L_PopupWindow = 6, //Canvas/PanelMain/PanelPopupWindow
        L_PopupTip = 7, //Canvas/PanelMain/PanelPopupTip
        L_Toast = 8
    }; //PanelToast

    /// <summary>
    /// These public fields are overwritten in Awake by children found by name, so anything assigned
    /// in the Inspector is replaced.
    /// </summary>
    public GameObject PanelBackground;
    public GameObject PanelBottom;
    public GameObject PanelPopupTip;
    public GameObject PanelMask;
    public GameObject PanelCanoperate;
    public GameObject PanelPopupWindow;
    public GameObject PanelTop;

    /// <summary>
    /// Awake locates this panel, but it has no UILayer value, so no show, hide or cleanup method
    /// here touches it.
    /// </summary>
    public GameObject PanelDebug;
  
    public GameObject PanelToast;
    /* 设备语音控制面板 */
    [Space] public Button _speakBtn;

    public Button _louderBtn;

    /// <summary>
    /// The speak sprites pair with _speakBtn and the louder sprites with _louderBtn; the choice
    /// between on and off follows the boolean that GVoiceController reports.
    /// </summary>
    public Sprite _sprSpeakOff;

    public Sprite _sprSpeakOn;

    public Sprite _sprLouderOn;

    public Sprite _sprLouderOff;


    /// <summary>
    /// Serializes the first resolution of instance, so two concurrent first reads cannot search or
    /// instantiate twice.
    /// </summary>
    private static readonly object lockHelper = new object();

    /// <summary>
    /// Cached controller; OnDestroy clears it so the next Instance read searches the scene again.
    /// </summary>
    static MrJack_PanelMainUIController instance = null;

    // Use this for initialization
    void Awake()
    {
        // transform.Find with a plain name looks only at direct children, so each named panel must
        // sit directly under this object or .gameObject throws.
        PanelBackground = transform.Find("PanelBackground").gameObject;
        PanelBottom = transform.Find("PanelBottom").gameObject;
        PanelPopupTip = transform.Find("PanelPopupTip").gameObject;
        PanelMask = transform.Find("PanelMask").gameObject;
        PanelCanoperate = transform.Find("PanelCanoperate").gameObject;
        PanelPopupWindow = transform.Find("PanelPopupWindow").gameObject;
        PanelTop = transform.Find("PanelTop").gameObject;
        PanelDebug = transform.Find("PanelDebug").gameObject;

        PanelToast = transform.Find("PanelToast").gameObject;
    }

    public static MrJack_PanelMainUIController Instance
    {
        get
        {
            // Double-checked locking: the cheap outer test skips the lock once the controller is
            // cached, and the inner test catches a thread that resolved it while this one waited.
            if (instance == null)
            {
                lock (lockHelper)
                {
                    if (instance == null)
                    {
                        // Search order is the scene object "UIMain", then a clone named
                        // "UIMain(Clone)", and only then a fresh prefab instance.
                        GameObject go = GameObject.Find("UIMain");
                        if (go == null)
                        {
                            go = GameObject.Find("UIMain(Clone)");
                            if (go == null)
                            {
                                go = Instantiate(MrJack_GameResourcesManager.Instance().GetUIPrefab("UIMain"));
                            }
                        }
                        // The controller must live at Camera/Canvas/PanelMain under the found
                        // root; a different hierarchy makes Find return null and this line throw.
                        instance = go.
                            transform.Find("Camera/Canvas/PanelMain").
                            GetComponent<MrJack_PanelMainUIController>();
                    }

                    // Returns from inside the lock on the first resolution; the return below
                    // serves every later read.
                    return instance;
                }
            }

            return instance;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Runs before the button setup, so the default panel exists even if the voice setup below
        // throws.
        InitDefaultPanel();

        _speakBtn.onClick.AddListener(OnClick_Speak); //点击喇叭窗口开关
        _louderBtn.onClick.AddListener(OnClick_Louder); //点击大小喇叭按钮切换听筒扬声器状态

        // Robot rooms only hide the buttons; listeners and sprites are still set, and
        // OnClick_Speak checks the robot flag again.
        if (MrJack_GameDefaultManager.Instance.isRobotRoom)
        {
            _speakBtn.gameObject.SetActive(false);
            _louderBtn.gameObject.SetActive(false); //机器人房间隐藏语音按钮
        }

        // Sets the starting icons from the state GVoiceController already holds instead of
        // assuming off.
        if (GVoiceController.Instance().GetMicStatus()) //初始化开关显示状态
        {
            _speakBtn.GetComponent<Image>().sprite = _sprSpeakOn;
        }
        else
        {
            _speakBtn.GetComponent<Image>().sprite = _sprSpeakOff;
        }

        if (GVoiceController.Instance().GetSpeakerStatus()) //初始化喇叭-听筒显示状态
        {
            _louderBtn.GetComponent<Image>().sprite = _sprLouderOn;
        }
        else
        {
            _louderBtn.GetComponent<Image>().sprite = _sprLouderOff;
        }

        // Hands RefreshSpeakerStatus to the voice controller, the only route shown here by which
        // the in-game speaker icons are refreshed.
        GVoiceController.Instance()
            .InitCallback(RefreshSpeakerStatus);
    }

    // 添加默认面板
    void InitDefaultPanel()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        // Only the "MrJack" scene gets a default panel; any other scene starts with empty layers.
        switch (sceneName)
        {
            case "MrJack":
            {
                AddUI(UILayer.L_Bottom, "UIGamePanel", 1);
                // Works because AddChild renames the clone to the prefab name, so
                // Find("UIGamePanel") matches it instead of "UIGamePanel(Clone)".
                MrJack_GameDefaultManager.Instance._UIGamePanel = PanelBottom.transform.Find("UIGamePanel").gameObject;
                break;
            }
        }
    }

    // 在销毁时清空instance为null
    void OnDestroy()
    {
        instance = null;
    }

    public void ShowUIMsgBox(string msg, float timeDelay)
    {
        CommonFunc.ShowMessage(msg, timeDelay, null);
    }

    public void ShowUIConfirmWindow(string label, GameObject panel)
    {
        UIConfirmWindowController.Instance.ShowConfirmWindow(label, panel);
    }

    public void ShowUserInfoPanel(UserModel userModel)
    {
        MrJack_UserInfoPanelController.Instance.ShowUserInfoPanel(userModel);
    }

    public void ShowIdentityMsg(string msg, float timeDelay)
    {
        MrJack_ShowIdentityPanelController.Instance.ShowMsg(msg, timeDelay);
    }

    public void ShowVsPanel(JsonData data)
    {
        MrJack_VSPanelController.Instance.ShowVSPanel(data);
    }

    public void ShowGameOptionsPanel()
    {
        // Each call instantiates a new options panel. The container is activated afterwards
        // because ShowOneUIContainer or HideLayer may have left it hidden.
        AddUI(UILayer.L_PopupWindow, "GameOptionsPanel", 10);
        PanelPopupWindow.SetActive(true);
    }

    #region UI文件夹容器显示/隐藏

    // 显示单个UI容器，隐藏其他容器
    public void ShowOneUIContainer(UILayer ul)
    {
        // Hides all eight layer containers before showing the chosen one. PanelDebug keeps its
        // state.
        PanelBackground.SetActive(false);
        PanelBottom.SetActive(false);
        PanelPopupWindow.SetActive(false);
        PanelPopupTip.SetActive(false);
        PanelTop.SetActive(false);
        PanelMask.SetActive(false);
        PanelCanoperate.SetActive(false);
        PanelToast.SetActive(false);
        switch (ul)
        {
            case UILayer.L_Background:
                PanelBackground.SetActive(true);
                break;
            case UILayer.L_Bottom:
                PanelBottom.SetActive(true);
                break;
            case UILayer.L_PopupWindow:
                PanelPopupWindow.SetActive(true);
                break;
            case UILayer.L_PopupTip:
                PanelPopupTip.SetActive(true);
                break;
            case UILayer.L_Top:
                PanelTop.SetActive(true);
                break;
            case UILayer.L_Mask:
                PanelMask.SetActive(true);
                break;
            case UILayer.L_Toast:
                PanelToast.SetActive(true);
                break;
            case UILayer.L_Canoperate:
                PanelCanoperate.SetActive(true);
                break;
        }
    }

    // 显示UI容器，其他容器状态不变
    public void ShowLayer(UILayer ul)
    {
        switch (ul)
        {
            case UILayer.L_Background:
                PanelBackground.SetActive(true);
                break;
            case UILayer.L_Bottom:
                PanelBottom.SetActive(true);
                break;
            case UILayer.L_PopupWindow:
                PanelPopupWindow.SetActive(true);
                break;
            case UILayer.L_PopupTip:
                PanelPopupTip.SetActive(true);
                break;
            case UILayer.L_Top:
                PanelTop.SetActive(true);
                break;
            case UILayer.L_Mask:
                PanelMask.SetActive(true);
                break;
            case UILayer.L_Toast:
                PanelToast.SetActive(true);
                break;
            case UILayer.L_Canoperate:
                PanelCanoperate.SetActive(true);
                break;
        }
    }

    // 隐藏UI容器，其他容器状态不变
    public void HideLayer(UILayer ul)
    {
        switch (ul)
        {
            case UILayer.L_Background:
                PanelBackground.SetActive(false);
                break;
            case UILayer.L_Bottom:
                PanelBottom.SetActive(false);
                break;
            case UILayer.L_PopupWindow:
                PanelPopupWindow.SetActive(false);
                break;
            case UILayer.L_PopupTip:
                PanelPopupTip.SetActive(false);
                break;
            case UILayer.L_Top:
                PanelTop.SetActive(false);
                break;
            case UILayer.L_Mask:
                PanelMask.SetActive(false);
                break;
            case UILayer.L_Toast:
                PanelToast.SetActive(false);
                break;
            case UILayer.L_Canoperate:
                PanelCanoperate.SetActive(false);
                break;
        }
    }

    // 显示所有UI容器
    public void ShowAllUIContainer()
    {
        // PanelMask and PanelCanoperate are not switched on here and keep their current state.
        PanelBackground.SetActive(true);
        PanelBottom.SetActive(true);
        PanelPopupWindow.SetActive(true);
        PanelPopupTip.SetActive(true);
        PanelTop.SetActive(true);
        PanelToast.SetActive(true);
    }

    #endregion

    #region UI实例增删操作

    // 返回层容器
    public GameObject GetLayerContainer(UILayer ul)
    {
        switch (ul)
        {
            case UILayer.L_Background:
                return PanelBackground;
            case UILayer.L_Bottom:
                return PanelBottom;
            case UILayer.L_PopupWindow:
                return PanelPopupWindow;
            case UILayer.L_PopupTip:
                return PanelPopupTip;
            case UILayer.L_Top:
                return PanelTop;
            case UILayer.L_Mask:
                return PanelMask;
            case UILayer.L_Toast:
                return PanelToast;
            case UILayer.L_Canoperate:
                return PanelCanoperate;
        }

        // Reached only for values outside the enum cases. AddChild then skips parenting, so the
        // clone stays at the scene root.
        return null;
    }

    // 添加一个UI到指定容器 
    public GameObject AddUI(UILayer layer, string uiName, int siblingIndex)
    {
        GameObject prefab = MrJack_GameResourcesManager.Instance().GetUIPrefab(uiName);
        // The prefab's name is reused by AddChild to name the instance, which callers rely on when
        // finding it by name later.
        prefab = AddChild(GetLayerContainer(layer), prefab, siblingIndex);
        return prefab;
    }

    // 根据传入值建立常见UI（UIback除外）到指定容器
    public GameObject AddChild(GameObject parent, GameObject prefab, int siblingIndex)
    {
        // When parent is null, the block below is skipped, so the clone keeps its prefab
        // transform, its default layer and its "(Clone)" name.
        GameObject go = Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            // Passing false keeps the prefab's local position relative to the container instead of
            // preserving its world position. Rotation and scale are then reset to identity and
            // one.
            t.SetParent(parent.transform, false);
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            // Copies the container's render layer so cameras that cull by layer treat the new UI
            // like its parent.
            go.layer = parent.layer;
            // In UGUI later siblings draw on top. For example, index 1 places the panel second
            // among the container's children, above the first one.
            t.SetSiblingIndex(siblingIndex);
            t.name = prefab.name;
        }

        return go;
    }

    // 清空所有UI实例
    public void CleanAllUI()
    {
        // Destroy is deferred to the end of the frame, so children stay in place while each loop
        // enumerates them. PanelMask and PanelCanoperate are not cleared.
        foreach (Transform t in PanelBackground.transform)
            Destroy(t.gameObject);
        foreach (Transform t in PanelBottom.transform)
            Destroy(t.gameObject);
        foreach (Transform t in PanelPopupWindow.transform)
            Destroy(t.gameObject);
        foreach (Transform t in PanelPopupTip.transform)
            Destroy(t.gameObject);
        foreach (Transform t in PanelTop.transform)
            Destroy(t.gameObject);
        foreach (Transform t in PanelToast.transform)
            Destroy(t.gameObject);
    }

    #endregion

    #region 语音开关管理

    // 点击发言按钮切换麦克风状态
    void OnClick_Speak()
    {
        if (MrJack_GameDefaultManager.Instance.isRobotRoom)
        {
            // Robot rooms show a message with a 0 delay and leave the mic state unchanged.
            CommonFunc.ShowMessage("人机对战不能发言", 0f, null);
            return;
        }

        // The sprite follows SwitchMic's boolean result: true shows the on sprite and false the
        // off sprite.
        if (GVoiceController.Instance().SwitchMic())
        {
            _speakBtn.GetComponent<Image>().sprite = _sprSpeakOn;
        }
        else
        {
            _speakBtn.GetComponent<Image>().sprite = _sprSpeakOff;
        }
    }

    //点击大小喇叭按钮切换听筒扬声器状态
    public void OnClick_Louder()
    {
        // Same pattern as OnClick_Speak, but it has no robot-room guard, so it still toggles the
        // speaker if it is invoked in such a room.
        if (GVoiceController.Instance().SwitchSpeaker())
        {
            _louderBtn.GetComponent<Image>().sprite = _sprLouderOn;
        }
        else
        {
            _louderBtn.GetComponent<Image>().sprite = _sprLouderOff;
        }
    }

    // 游戏中显示喇叭图标状态
    public void RefreshSpeakerStatus()
    {
        // Every member other than the local user writes to the left icon, so with several other
        // members the last one in the list decides its state. The local user drives the right
        // icon.
        List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
        Transform leftSpeak = MrJack_GameDefaultManager.Instance._mapScript._leftSpeak;
        Transform rightSpeak = MrJack_GameDefaultManager.Instance._mapScript._rightSpeak;

        foreach (RoomMemberData roomMemberData in roomMemberDataList)
        {
            if (roomMemberData.userid != NetManager.Instance().userData.userid)
            {
                // SetActive is called only when the state differs, which avoids needless
                // activation changes on repeated refreshes.
                if (roomMemberData.speakStatus != leftSpeak.gameObject.activeSelf)
                {
                    leftSpeak.gameObject.SetActive(roomMemberData.speakStatus);
                }
                
            }
            else //是自己，设置右边喇叭
            {
                if (roomMemberData.speakStatus != rightSpeak.gameObject.activeSelf)
                {
                    rightSpeak.gameObject.SetActive(roomMemberData.speakStatus);
                }
            }
        }
    }

    //游戏中显示喇叭图标状态
    void SetPlayIconVisible(int userid, bool status)
    {
        Transform leftSpeak = MrJack_GameDefaultManager.Instance._mapScript._leftSpeak;
        Transform rightSpeak = MrJack_GameDefaultManager.Instance._mapScript._rightSpeak;

        // A userid of -1 hides both icons regardless of status.
        if (userid == -1) //无人发言
        {
            leftSpeak.gameObject.SetActive(false);
            rightSpeak.gameObject.SetActive(false);
            return;
        }

        if (userid == NetManager.Instance().userData.userid) //是自己，设置右边喇叭
        {
            // Only one icon can be on after this call. For example, your own id with status true
            // turns the right icon on and forces the left one off.
            rightSpeak.gameObject.SetActive(status);
            leftSpeak.gameObject.SetActive(false);
        }
        else //他人，设置左边喇叭
        {
            leftSpeak.gameObject.SetActive(status);
            rightSpeak.gameObject.SetActive(false);
        }
    }

    #endregion

    // 点击聊天按钮，弹出聊天面板
    public void OnClick_Chat()
    {
        // Gets the parent path for the chat dialog from CommonFunc and passes it to ShowChatDlg
        // unchanged.
        string chatSceneName = CommonFunc.GetChatParentPathInScene();
        //打开聊天面板
        CommonFunc.ShowChatDlg(chatSceneName);
    }
}
