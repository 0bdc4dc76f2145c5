/*
 * Shows the in-game options popup and routes its buttons. Closing shrinks the panel and then hides
 * the black mask, and the options button swaps it for the settings panel. Give up hides this
 * panel, opens a confirm window and subscribes to that window's static click events. Both handlers
 * unsubscribe before acting, and only confirming sends a "player_give_up" room message. The
 * instance is created lazily on the popup-window layer, and the give-up button is made clickable
 * only after day 1.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class MrJack_GameOptionsPanelController : MonoBehaviour
{

    private static MrJack_GameOptionsPanelController _instance;
    private static readonly object _lockHelper = new object();

    public Button _closeBtn;
    public Button _giveUpBtn;
    public Button _optionsBtn;
    public Button _returnBtn;

    public static MrJack_GameOptionsPanelController Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (_lockHelper)
                {
                    if (_instance == null)
                    {
                        // Unity's overloaded == treats a destroyed panel as null, so after Destroy
                        // the next access to Instance builds a fresh panel through AddUI.
                        var go = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_PopupWindow, "GameOptionsPanel", 100);
                        _instance = go.GetComponent<MrJack_GameOptionsPanelController>();
                    }
                }
            }
            return _instance;
        }
    }

    // Use this for initialization
    void Start()
    {
        _closeBtn.onClick.AddListener(CloseBtnClick);
        _giveUpBtn.onClick.AddListener(GiveUpBtnClick);
        _optionsBtn.onClick.AddListener(OptionsBtnClick);
        _returnBtn.onClick.AddListener(CloseBtnClick);
        //禁用“认输”按钮
        Transform tts = _giveUpBtn.transform.Find("Button");
        // From day 2 on, the parent button takes raycasts and the child's Alpha0Image stops taking
        // them, so clicks reach GiveUpBtnClick. On day 1 or earlier, the child button only shows
        // the "not yet" message.
        if (MrJack_GameDefaultManager.Instance._currentDay > 1)
        {
            _giveUpBtn.interactable = true;
            _giveUpBtn.GetComponent<Image>().raycastTarget = true;
            if (tts)
            {
                tts.GetComponent<Alpha0Image>().raycastTarget = false;
            }
        }
        else
        {
            if (tts)
            {
                tts.GetComponent<Button>().onClick.AddListener(() => CommonFunc.ShowMessage("第一天结束后才可以认输"));
            }
        }
    }

    /// <summary>
    /// 设置界面
    /// </summary>
    void OptionsBtnClick()
    {
        // Destroy is deferred to the end of the frame, so the mask and settings calls below still
        // run.
        Destroy(gameObject);
        //关闭黑色不透明蒙版界面
        MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(false);
        //开启设置界面
        MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_PopupTip, "UIOptionsPanel", 10);
    }

    void GiveUpBtnClick()
    {
        // The panel is hidden rather than destroyed, because its object is handed to the confirm
        // window and its give-up handlers must still run after the player chooses.
        gameObject.SetActive(false);
        MrJack_PanelMainUIController.Instance.ShowUIConfirmWindow("确定要认输么？", gameObject);
        // These are static events, so each subscription here must be removed in ConfirmGiveUp or
        // CancelGiveUp. Otherwise later confirm windows would call back into this panel again.
        UIConfirmWindowController._confirmBtnOnClick += ConfirmGiveUp;
        UIConfirmWindowController._cancelBtnOnClick += CancelGiveUp;
    }

    void CloseBtnClick()
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        // SetUpdate(true) runs the shrink on unscaled time, so it finishes even when
        // Time.timeScale is 0. The destroy and mask hide wait for it to complete.
        transform.DOScale(0, 0.3f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(gameObject);
            //关闭黑色蒙版界面
            MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(false);
        });
    }

    void ConfirmGiveUp()
    {
        // Unsubscribing both handlers first keeps a later confirm window from re-sending the
        // give-up.
        UIConfirmWindowController._confirmBtnOnClick -= ConfirmGiveUp;
        UIConfirmWindowController._cancelBtnOnClick -= CancelGiveUp;
        SendGiveUpMessage();
    }

    void CancelGiveUp()
    {
        UIConfirmWindowController._confirmBtnOnClick -= ConfirmGiveUp;
        UIConfirmWindowController._cancelBtnOnClick -= CancelGiveUp;
        //返回游戏
        Destroy(gameObject);
    }


    /// <summary>
    /// 认输
    /// </summary>
    void SendGiveUpMessage()
    {
        JsonData gameMsg = new JsonData();
        gameMsg["action"] = "player_give_up";
        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(gameMsg);
    }

    void Update()
    {
    }

    void OnDestroy()
    {
    }

}
