/*
 * Drives a yes/no popup created on demand in the popup-tip layer of MrJack_PanelMainUIController.
 * Instance builds the window the first time it is read. ShowConfirmWindow sets the label and shows
 * both the layer and the window. Either button plays a click sound, destroys the window and then
 * raises the matching static event.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The yes/no window of the MrJack scene. The answer comes back through the static events, so a
/// caller subscribes after opening the window and unsubscribes in its handlers.
/// </summary>
public class UIConfirmWindowController : MonoBehaviour
{
    public static UIConfirmWindowController _instance = null;
    public static readonly object _lockHelper = new object();

    public delegate void ConfirmWindowBtnOnClick();
    public static event ConfirmWindowBtnOnClick _confirmBtnOnClick;
    public static event ConfirmWindowBtnOnClick _cancelBtnOnClick;

    public Text _labelText;
    public Button _confirmBtn;
    public Button _cancelBtn;

    public static UIConfirmWindowController Instance
    {
        get
        {
            // This is a double-checked lock. The outer test skips locking once a window exists,
            // and the inner one stops two callers from both adding a window.
            if (_instance == null)
            {
                lock (_lockHelper)
                {
                    if (_instance == null)
                    {
                        GameObject go = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_PopupTip, "UIConfirmWindow", 20);
                        _instance = go.GetComponent<UIConfirmWindowController>();
                    }
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_labelText == null)
        {
            // Fields left unset in the inspector are found by child name before the listeners are
            // attached.
            _labelText = transform.Find("LabelText").GetComponent<Text>();
        }
        if (_confirmBtn == null)
        {
            _confirmBtn = transform.Find("ConfirmBtn").GetComponent<Button>();
        }
        if (_cancelBtn == null)
        {
            _cancelBtn = transform.Find("CancelBtn").GetComponent<Button>();
        }
        _confirmBtn.onClick.AddListener(ConfirmBtnClick);
        _cancelBtn.onClick.AddListener(CancelBtnClick);
    }

    void OnDestroy()
    {
        // Only the cached window clears the reference, so destroying a stale copy leaves a newer
        // instance in place.
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// panel is the window that asked, which hides or destroys itself in its own handlers; it may
    /// be null.
    /// </summary>
    public void ShowConfirmWindow(string label, GameObject panel)
    {
        _labelText.text = label;
        MrJack_PanelMainUIController.Instance.ShowLayer(MrJack_PanelMainUIController.UILayer.L_PopupTip);
        gameObject.SetActive(true);
    }

    void ConfirmBtnClick()
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        // The window is closed before the event fires. A handler that reads Instance therefore
        // gets a fresh window, while this one is removed by Destroy at the end of the frame.
        CloseWindow();
        if (_confirmBtnOnClick != null)
        {
            _confirmBtnOnClick();
        }
    }

    void CancelBtnClick()
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        CloseWindow();
        if (_cancelBtnOnClick != null)
        {
            _cancelBtnOnClick();
        }
    }

    void CloseWindow()
    {
        Destroy(gameObject);
        // Nulling the reference at once, instead of waiting for OnDestroy, lets Instance build a
        // new window in the same frame.
        _instance = null;
    }
}
