/*
 * Shows a popup describing the selected character's skill and, on confirm or cancel, sets up the
 * board for the next step. Start picks the text by _chessUnit's kind, so _chessUnit must be set
 * before Start runs. Confirm and cancel both shrink the box and act when its tween ends, and
 * _closing makes any second click do nothing. Confirm scans every child of the shared chess
 * container to make the skill's targets interactable and blinking. Cancel either just re-arms
 * _usingSkillFirst or asks the A* chess piece to search for a route again. Hide and show fold the
 * box into the show button and restore it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MrJack_MessageBox : MonoBehaviour
{
    [HideInInspector]
    public MrJack_ChessUnit _chessUnit;
    [HideInInspector]
    public GameObject _sender;
    public Button _cancelBtn;
    public Button _confirmBtn;
    public Button _hideBtn;
    //显示技能说明的弹窗界面
    public Button _showMainBoxBtn;
    public Text _labelText;
    public Transform _mainBox;

    /// <summary>
    /// Captured in Start as the box's laid-out position, so ShowMainBoxBtnClick can slide it back
    /// there.
    /// </summary>
    Vector3 _mainBoxPosition;
    //技能说明
    string _skillDetail;
    //关闭动画进行中
    bool _closing;

    //使用A*寻路（检测路径是否合法）
    public MrJack_HexAStar _hexAStar;


    static MrJack_MessageBox _instance;
    private static readonly object _lockHelper = new object();

    public static MrJack_MessageBox Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (_lockHelper)
                {
                    if (_instance == null)
                    {
                        // A destroyed popup compares equal to null in Unity, so the next access
                        // after closing creates a new "MessageBox" on the popup-window layer.
                        var go = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_PopupWindow, "MessageBox", 1);
                        _instance = go.GetComponent<MrJack_MessageBox>();
                    }
                }
            }
            return _instance;
        }
    }


    // Use this for initialization
    void Start()
    {
        // Kinds not listed here leave _skillDetail unset, so the label gets no description.
        switch (_chessUnit.chessUnitKind)
        {
            case ChessUnitKind.Sherlock_Holmes:
                _skillDetail = "依次执行\n移动1~3个单元格\n随机查看一张无罪牌，排除这个角色的嫌疑";
                break;
            case ChessUnitKind.John_H_Watson:
                _skillDetail = "依次执行\n移动1~3个单元格\n在移动后选择一个方向，照亮前方未被障碍遮挡的其它角色，使其处于暴露状态";
                break;
            case ChessUnitKind.Sergeant_Goodley:
                _skillDetail = "不限顺序\n移动1~3个单元格\n可选择控制1~3个角色，将3步移动机会分配给这些角色，使其移动的离自己更近一些\r";
                break;
            case ChessUnitKind.John_Smith:
                _skillDetail = "不限顺序\n移动1~3个单元格\n选择一个路灯，将其移动到一个熄灭的路灯处";
                break;
            case ChessUnitKind.Inspector_Lestrade:
                _skillDetail = "不限顺序\n移动1~3个单元格\n选择一个警戒线，将其移动到未被封闭的路口处";
                break;
            case ChessUnitKind.Miss_Stealthy:
                _skillDetail = "被动天赋\n移动1~4个单元格\n移动过程中可以穿过任何一个单元格，但必须停在街道的单元格上";
                break;
            case ChessUnitKind.Sir_William_Gull:
                _skillDetail = "二选一\n移动1~3个单元格\n选择任意一个角色，与其交换位置。";
                break;
            case ChessUnitKind.Jeremy_Bert:
                _skillDetail = "不限顺序\n移动1~3个单元格\n选择一个井盖移动到另一个打开的下水道单元格上";
                break;
            default:
                break;
        }
        _labelText.text = _skillDetail;
        _confirmBtn.onClick.AddListener(ConfirmBtnClick);
        _cancelBtn.onClick.AddListener(CancelBtnClick);
        _hideBtn.onClick.AddListener(HideBtnClick);
        _showMainBoxBtn.onClick.AddListener(ShowMainBoxBtnClick);
        _mainBoxPosition = _mainBox.localPosition;
    }

    /// <summary>
    /// 确认技能说明内容
    /// </summary>
    public void ConfirmBtnClick()
    {
        if (_closing) return;
        _closing = true;
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        _showMainBoxBtn.transform.DOScale(new Vector3(0, 0, 0), 0.5f);
        // OnKill fires when the tween ends, so ConfirmBtnOnKill runs after the half-second shrink.
        _mainBox.DOScale(new Vector3(0, 0, 0), 0.5f).OnKill(() => { ConfirmBtnOnKill(); });

    }

    /// <summary>
    /// 确认技能说明内容（具体实现）
    /// </summary>
    private void ConfirmBtnOnKill()
    {
        // Destroy is deferred to the end of the frame, so the target setup below still runs, and
        // _chessUnit is still readable.
        Destroy(gameObject);
        MrJack_PanelMainUIController.Instance.HideLayer(MrJack_PanelMainUIController.UILayer.L_PopupWindow);
        switch (_chessUnit.chessUnitKind)
        {
            // Holmes, Watson and Miss Stealthy get no targets here, because their skills need no
            // piece picked at this step.
            case ChessUnitKind.Sherlock_Holmes:
                break;
            case ChessUnitKind.John_H_Watson:
                break;
            case ChessUnitKind.Sergeant_Goodley:
                // Goodley: every other main character becomes interactable and blinks, Goodley
                // itself is left as it was, and GoodlayCallRole is then set.
                for (int i = MrJack_GameDefaultManager._chessTrans.childCount - 1; i >= 0; i--)
                {
                    MrJack_ChessUnit chess = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
                    switch (chess.chessUnitKind)
                    {
                        case ChessUnitKind.Sherlock_Holmes:
                        case ChessUnitKind.John_H_Watson:
                        case ChessUnitKind.John_Smith:
                        case ChessUnitKind.Inspector_Lestrade:
                        case ChessUnitKind.Miss_Stealthy:
                        case ChessUnitKind.Sir_William_Gull:
                        case ChessUnitKind.Jeremy_Bert:
                            chess._interactable = true;
                            chess.ChessIconStartBlink();
                            break;
                        default:
                            break;
                    }
                }
                MrJack_GameDefaultManager.Instance.GoodlayCallRole = true;
                break;
            case ChessUnitKind.John_Smith:
                // John Smith: the six street lights become selectable and blinking, and Smith
                // himself stops blinking and is locked.
                for (int i = MrJack_GameDefaultManager._chessTrans.childCount - 1; i >= 0; i--)
                {
                    MrJack_ChessUnit chess = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
                    switch (chess.chessUnitKind)
                    {
                        case ChessUnitKind.light1:
                        case ChessUnitKind.light2:
                        case ChessUnitKind.light3:
                        case ChessUnitKind.light4:
                        case ChessUnitKind.light5:
                        case ChessUnitKind.light6:
                            chess._interactable = true;
                            chess.ChessIconStartBlink();
                            break;
                        case ChessUnitKind.John_Smith:
                            chess._interactable = false;
                            chess.ChessIconStopBlink();
                            break;
                        default:
                            break;
                    }
                }
                break;
            case ChessUnitKind.Inspector_Lestrade:
                // Lestrade: both police boards become selectable, and Lestrade himself is locked.
                for (int i = MrJack_GameDefaultManager._chessTrans.childCount - 1; i >= 0; i--)
                {
                    MrJack_ChessUnit chess = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
                    switch (chess.chessUnitKind)
                    {
                        case ChessUnitKind.PoliceBoardA:
                        case ChessUnitKind.PoliceBoardB:
                            chess._interactable = true;
                            chess.ChessIconStartBlink();
                            break;
                        case ChessUnitKind.Inspector_Lestrade:
                            chess._interactable = false;
                            chess.ChessIconStopBlink();
                            break;

                        default:
                            break;
                    }
                }
                break;
            case ChessUnitKind.Miss_Stealthy:
                break;
            case ChessUnitKind.Sir_William_Gull:
                // Gull: every other main character becomes selectable. The swap flag is set inside
                // the loop, so it is true once any such piece is found.
                for (int i = MrJack_GameDefaultManager._chessTrans.childCount - 1; i >= 0; i--)
                {
                    MrJack_ChessUnit chess = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
                    switch (chess.chessUnitKind)
                    {
                        case ChessUnitKind.Sherlock_Holmes:
                        case ChessUnitKind.John_H_Watson:
                        case ChessUnitKind.Sergeant_Goodley:
                        case ChessUnitKind.John_Smith:
                        case ChessUnitKind.Inspector_Lestrade:
                        case ChessUnitKind.Miss_Stealthy:
                        case ChessUnitKind.Jeremy_Bert:
                            chess._interactable = true;
                            chess.ChessIconStartBlink();
                            MrJack_GameDefaultManager.Instance._gullExchangeRole = true;
                            break;
                        default:
                            break;
                    }
                }
                break;
            case ChessUnitKind.Jeremy_Bert:
                // Jeremy Bert: both manhole covers become selectable, and Jeremy himself is
                // locked.
                for (int i = MrJack_GameDefaultManager._chessTrans.childCount - 1; i >= 0; i--)
                {
                    MrJack_ChessUnit chess = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
                    switch (chess.chessUnitKind)
                    {
                        case ChessUnitKind.cap0:
                        case ChessUnitKind.cap1:
                            chess._interactable = true;
                            chess.ChessIconStartBlink();
                            //保证层次结构中井盖不地图遮住
                            chess.transform.SetAsLastSibling();
                            break;
                        case ChessUnitKind.Jeremy_Bert:
                            chess._interactable = false;
                            chess.ChessIconStopBlink();
                            break;
                        default:
                            break;
                    }
                }
                break;
            default:
                break;
        }
    }

    public void CancelBtnClick()
    {
        if (_closing) return;
        _closing = true;
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        _showMainBoxBtn.transform.DOScale(new Vector3(0, 0, 0), 0.5f);
        // As with confirm, CancelBtnOnKill runs only after the shrink tween ends.
        _mainBox.DOScale(new Vector3(0, 0, 0), 0.5f).OnKill(() => { CancelBtnOnKill(); });
    }

    private void CancelBtnOnKill()
    {
        Destroy(gameObject);
        MrJack_PanelMainUIController.Instance.HideLayer(MrJack_PanelMainUIController.UILayer.L_PopupWindow);
        //是否打算使用技能
        if (MrJack_GameDefaultManager.Instance._usingSkillFirst == false)
        {
            // If _usingSkillFirst is false on cancel, it is only set back to true, and no new
            // route search is sent.
            MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
            return;
        }
        // Instance still returns this popup because the Destroy above takes effect only at frame
        // end. The four kinds whose skill moves an obstacle reset _usingSkillFirst to false, and
        // the others leave it true. Both paths then resend the route search.
        if (Instance._chessUnit.chessUnitKind == ChessUnitKind.John_Smith
                        || Instance._chessUnit.chessUnitKind == ChessUnitKind.Jeremy_Bert
                        || Instance._chessUnit.chessUnitKind == ChessUnitKind.Inspector_Lestrade
                        || Instance._chessUnit.chessUnitKind == ChessUnitKind.Sergeant_Goodley
            )
        {
            //能再次寻路 表示障碍物可以在空处放置
            MrJack_GameDefaultManager.Instance._usingSkillFirst = false;
        }
        else
        { 
            //能再次寻路 表示角色可以在空处移动
        }
        //允许再次寻路
        Instance._hexAStar.chess.GetComponent<MrJack_ChessUnit>().SendSearchRouteMessage();
    }


    /// <summary>
    /// 隐藏基础信息箭头框信息
    /// </summary>
    private void HideBtnClick()
    {
        // The box shrinks toward the show button's position, and that button is shown so the
        // player can bring the box back.
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        _showMainBoxBtn.gameObject.SetActive(true);
        _mainBox.DOScale(Vector3.zero, 0.5f);
        _mainBox.DOLocalMove(_showMainBoxBtn.transform.localPosition, 0.5f);
    }

    /// <summary>
    /// 显示基础信息箭头框信息
    /// </summary>
    private void ShowMainBoxBtnClick()
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        // The box reopens only when its scale is fully zero, that is, after the hide tween has
        // finished. Clicks during the animation are ignored.
        if ((_mainBox.GetComponent<RectTransform>().localScale - Vector3.zero).sqrMagnitude < float.Epsilon)
        {
            _showMainBoxBtn.gameObject.SetActive(false);
            _mainBox.DOScale(Vector3.one, 0.5f);
            _mainBox.DOLocalMove(_mainBoxPosition, 0.5f);
        }
    }
}
