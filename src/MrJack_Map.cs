using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Unity lifecycle order matters here: Awake builds the command manager, Start publishes the board
/// transforms and builds the UI, Update runs the opponent countdown, and OnDestroy undoes the
/// static hooks and global settings.
/// </summary>
public class MrJack_Map : MonoBehaviour
{
    #region UI模块

//    控制按键模块
    [HideInInspector]
    public Button _endRoundBtn;

    /// <summary>
    /// Wired to OnClick_CancelAction in InitUIModule; CancelBtnEnable only turns it on while the
    /// main mask layer is hidden, and EndRound, OnClick_EndRound and SyncCancelMove turn it off.
    /// </summary>
    [HideInInspector]
    public Button _cancelBtn;

    /// <summary>
    /// Opens the options panel through OnClick_SettingBtnClick, wired in InitUIModule.
    /// </summary>
    [HideInInspector]
    public Button _settingBtn;

//    左右边栏按钮
    [HideInInspector]
    public Button _leftbarAvatarBtn;

    /// <summary>
    /// The whole right user panel acts as a button that opens the gift dialog for myId; it is also
    /// the landing point for gift animations aimed at the local user, and InitAIGameUI makes it
    /// non-interactable in a robot room.
    /// </summary>
    [HideInInspector]
    public Button _rightbarAvatarBtn;

//    左右边栏天数文本
    [HideInInspector]
    public Text _oddDayTitle;

    /// <summary>
    /// EndRound and ResetGameWithData always set the odd and even titles as a pair that covers two
    /// days, e.g. days 3 and 4 together.
    /// </summary>
    [HideInInspector]
    public Text _evenDayTitle;
    
//    右边栏剩余回合模块
    [HideInInspector]
    public Transform _showRound;

    /// <summary>
    /// Slot markers for the round cards; AddCardToRightBar copies the world position of child N
    /// onto a new card so card N sits over marker N.
    /// </summary>
    [HideInInspector]
    public Transform _roundBg;

    /// <summary>
    /// Holds the round cards, with the child index as the slot: odd-day cards use slots 0–3 and
    /// even-day cards 4–7, per the index formula in FinishChoose. FinishChoose and
    /// ResetGameWithData swap sibling indices so the card chosen for a turn sits at that turn's
    /// slot.
    /// </summary>
    [HideInInspector]
    public Transform _roundCardRightBar;

//    左右边栏
    [HideInInspector]
    public Transform _left_bar;

    /// <summary>
    /// Instantiated from a prefab in InitUIModule; every right-bar lookup (timer, buttons, turn
    /// track, round cards) goes through it and expects those child paths to exist.
    /// </summary>
    [HideInInspector]
    public Transform _right_bar;
    
//    底包头像的讲话图标

    [HideInInspector]
    public Transform _leftSpeak;
    
    [HideInInspector]
    public Transform _rightSpeak;
    
    /// <summary>
    /// Shown or hidden in InitAvatarAndTitle from the isvip flag of the member placed on the left
    /// bar.
    /// </summary>
    [HideInInspector]
    public Transform _leftVip;
    
    [HideInInspector]
    public Transform _rightVip;
    
    #endregion

//    棋盘根节点
    public Transform _mapRoot;

    #region 对方暴露状态图片

    [Space] public Sprite _img_exposeStatus0;
    public Sprite _img_exposeStatus1;

    /// <summary>
    /// Green icons mark the current turn on the _showRound track and the role badge under each
    /// avatar; blue icons mark turns already played. EndRound decides which blue to use by checking
    /// whether the previous slot held _iconJackGreen.
    /// </summary>
    public Sprite _iconJackBlue;
    public Sprite _iconJackGreen;
    public Sprite _iconPoliceBlue;
    public Sprite _iconPoliceGreen;

    #endregion

//    大总管，控制命令模块
    [Space] public MrJack_CommandManager _commandManager;

//    匹配队列
    private Queue<JsonData> _messageQueue;
//    执行任务
    bool _messageExcuting;
//    重连状态数据
    public static JsonData _resetGameData;
//左右玩家NickName
    public static string myNickName;
    /// <summary>
    /// These player fields are static, so they survive the scene reload done for a reconnect.
    /// InitAvatarAndTitle and InitAIGameUI fill the opponent's set; ResetGameWithData refreshes the
    /// opponent's name and icon but not otherId.
    /// </summary>
    public static string otherNickName;
//左右玩家IconUrl
    public static string myIconUrl;
    public static string otherIconUrl;
//左右玩家MemberId
    public static int myId;
    /// <summary>
    /// 0 in a robot room; gift handlers compare target ids with myId and otherId to choose the
    /// right or left avatar.
    /// </summary>
    public static int otherId;

    /// <summary>
    /// Seconds left on the opponent's countdown, set by a roomtimer message and counted down by
    /// Timer2.
    /// </summary>
    private int _timenum;
    /// <summary>
    /// While true, Update keeps running the countdown; it is only cleared once _timenum reaches 0,
    /// which also hides the timer.
    /// </summary>
    private bool _reloadTimenum;
    /// <summary>
    /// Accumulates frame time toward the next whole second of the countdown.
    /// </summary>
    private float _totalTime;

    private GameObject _timerObj;
    private Text _timerText;

    /// <summary>
    /// While true, incoming search_route messages are dropped and the queue simply advances; a
    /// move_chess message clears it.
    /// </summary>
    public bool _moveChessMessageIsRequesting;

    /// <summary>
    /// The command manager is built in Awake so it exists before any script's Start can reach
    /// CanUndo or Undo.
    /// </summary>
    private void Awake()
    {
        _commandManager = new MrJack_CommandManager();
    }

    void Start()
    {
        // Keeps the screen awake for the match; OnDestroy restores the system setting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Unity objects compare false when missing or destroyed, so music and the start sound only
        // play when a sound manager exists.
        if (MrJack_SoundManager.instance)
        {
            MrJack_SoundManager.instance.PlayBackgroundMusic();
            MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.game_start);
        }

        // The map, chess and route containers are published as statics before ChangeTheDefaultMap
        // and every message handler, all of which look tiles and pieces up through them by child
        // index or name.
        MrJack_GameDefaultManager._mapTrans = transform.Find("map_root_mask/map_root/map");
        MrJack_GameDefaultManager._chessTrans = transform.Find("map_root_mask/map_root/chess");
        MrJack_GameDefaultManager._routeTrans = transform.Find("map_root_mask/map_root/route");
        // Registers this instance on the singleton so other code can reach it, e.g. SyncCancelMove
        // calls CancelBtnUnable through _mapScript.
        MrJack_GameDefaultManager.Instance._mapScript = this;

        MrJack_ChangeTheMap.ChangeTheDefaultMap();
        // InitUIModule must run first: it instantiates the bars and fills _left_bar, _right_bar
        // and the vip markers that InitAIGameUI and InitAvatarAndTitle read.
        InitUIModule();
        InitAIGameUI();

        List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
        InitAvatarAndTitle(roomMemberDataList);

        // The mask layer is raised before any role is known, and the card list panel is added on
        // top; ShowInnocentCardList later lifts the mask only for the Jack player.
        MrJack_PanelMainUIController.Instance.ShowLayer(MrJack_PanelMainUIController.UILayer.L_Mask);
        MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_Top, "UICardListPanel", 1);

        // The queue is only created here, so a queued action that arrives before Start is dropped
        // by ReceiveMessage's null check. The role starts as Undefine until allocation_role or a
        // reset sets it.
        _messageQueue = new Queue<JsonData>();
        MrJack_GameDefaultManager.Instance._roleKind = RoleKind.Undefine;

        // _resetGameData is only non-null after a gameinfo message for this user stored it and
        // reloaded the scene; ResetGameWithData clears it at its end so the next load starts
        // fresh.
        if (_resetGameData != null)
        {
            ResetGameWithData(_resetGameData);
        }

        // FinishChoose listens on a static event, so OnDestroy must remove it or the event would
        // keep calling into this destroyed instance.
        MrJack_RoleCard._finishChoose += FinishChoose;
    }

    /// <summary>
    /// In a robot room the opponent's static fields get fixed values, the left bar shows them, and
    /// both avatar buttons are made non-interactable so no gift dialog opens; in other rooms the
    /// two voice buttons are shown instead.
    /// </summary>
    private void InitAIGameUI()
    {
        if (MrJack_GameDefaultManager.Instance.isRobotRoom)
        {
            otherNickName = "機器人J";
            otherIconUrl = "http://avatars.example/wao/icon/base.png";
            otherId = 0;

            Text userNameText = _left_bar.Find("UserInfoLeft/nickname/RivalNameTxt").GetComponent<Text>();
            userNameText.text = otherNickName;
            Image userIcon = _left_bar.Find("UserInfoLeft/avatar/image").GetComponent<Image>();
            _left_bar.GetComponent<AsyncImageDownload>().SetAsyncImage(otherIconUrl, userIcon);

            _leftbarAvatarBtn = _left_bar.Find("UserInfoLeft").GetComponent<Button>();
            _leftbarAvatarBtn.interactable = false;

            _rightbarAvatarBtn = _right_bar.Find("UserInfoRight").GetComponent<Button>();
            _rightbarAvatarBtn.interactable = false;
        }
        else
        {
            MrJack_PanelMainUIController.Instance._speakBtn.gameObject.SetActive(true);
            MrJack_PanelMainUIController.Instance._louderBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Puts the first room member whose id differs from the local user on the left bar and the
    /// local user on the right bar, copying both into the static player fields. If no other member
    /// exists, the left bar and the opponent statics keep their previous values. Room id and title
    /// text come from curRoomData.
    /// </summary>
    private void InitAvatarAndTitle(List<RoomMemberData> dataList)
    {
        int roomId = NetManager.Instance().userData.curRoomData.roomid;

        foreach (var data in dataList)
        {
            if (data.userid != NetManager.Instance().userData.userid)
            {
                Text userNameText = _left_bar.Find("UserInfoLeft/nickname/RivalNameTxt").GetComponent<Text>();
                userNameText.text = data.nickName;
                Image userIcon = _left_bar.Find("UserInfoLeft/avatar/image").GetComponent<Image>();
                _left_bar.GetComponent<AsyncImageDownload>().SetAsyncImage(data.iconUrl, userIcon);

                _leftVip.gameObject.SetActive(data.isvip);

                otherNickName = data.nickName;
                otherIconUrl = data.iconUrl;
                otherId = data.userid;

                break;
            }
        }

        Text rivalNameText = _right_bar.Find("UserInfoRight/nickname/RivalNameTxt").GetComponent<Text>();
        rivalNameText.text = NetManager.Instance().userData.nickname;
        Image rivalIcon = _right_bar.Find("UserInfoRight/avatar/image").GetComponent<Image>();
        _right_bar.GetComponent<AsyncImageDownload>().SetAsyncImage(NetManager.Instance().userData.iconurl, rivalIcon);

        _rightVip.gameObject.SetActive(NetManager.Instance().userData.isvip);

        myNickName = NetManager.Instance().userData.nickname;
        myIconUrl = NetManager.Instance().userData.iconurl;
        myId = NetManager.Instance().userData.userid;


        Transform roomInfo = transform.Find("bg_border/RoomInfo");
        Text roomDetailText = roomInfo.Find("RoomDetail").GetComponent<Text>();
        roomDetailText.text = "基础版伦敦";

        Text roomIdText = roomInfo.Find("RoomId").GetComponent<Text>();
        roomIdText.text = "房间号：" + roomId;

        RoomData roomData = NetManager.Instance().userData.curRoomData;
        Text roomTitleText = roomInfo.Find("RoomTitle").GetComponent<Text>();
        roomTitleText.text = "房间名称：" + roomData.title;
    }

    /// <summary>
    /// Runs the opponent countdown once a roomtimer message has armed it; when _timenum is already
    /// 0 the timer is hidden and disarmed until the next roomtimer.
    /// </summary>
    private void Update()
    {
        if (_reloadTimenum)
        {
            if (_timenum > 0)
            {
                Timer2();
            }
            else
            {
                _reloadTimenum = false;
                _timerObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Decrements the countdown once per accumulated second. The accumulator is reset to 0 rather
    /// than reduced by 1, so the surplus of the frame that crosses the second is dropped; a
    /// roomtimer of 10 hides the timer after roughly ten seconds.
    /// </summary>
    void Timer2()
    {
        _totalTime += Time.deltaTime;
        if (_totalTime >= 1f)
        {
            _timenum -= 1;
            _timerText.text = _timenum.ToString();
            _totalTime = 0f;
        }
    }

#region UI初始化

    /// <summary>
    /// Picks the notch variant of each bar on iPhone X, then renames the instance to a fixed name
    /// so every later transform.Find works with either prefab. All fields below come from fixed
    /// child paths inside these prefabs; a missing path makes Find return null and the following
    /// GetComponent call throw.
    /// </summary>
    void InitUIModule()
    {
        if (CommonFunc.IsiPhoneX())
        {
            var leftBar = Instantiate(MrJack_GameResourcesManager.Instance().GetUIPrefab("Left_bar_x"));
            leftBar.transform.SetParent(transform, false);
            leftBar.name = "Left_bar";

            var rightBar = Instantiate(MrJack_GameResourcesManager.Instance().GetUIPrefab("Right_bar_x"));
            rightBar.transform.SetParent(transform, false);
            rightBar.name = "Right_bar";
        }
        else
        {
            var leftBar = Instantiate(MrJack_GameResourcesManager.Instance().GetUIPrefab("Left_bar"));
            leftBar.transform.SetParent(transform, false);
            leftBar.name = "Left_bar";

            var rightBar = Instantiate(MrJack_GameResourcesManager.Instance().GetUIPrefab("Right_bar"));
            rightBar.transform.SetParent(transform, false);
            rightBar.name = "Right_bar";
        }

        // Found by the names set just above, which makes the two prefab branches interchangeable.
        _left_bar = transform.Find("Left_bar");
        _right_bar = transform.Find("Right_bar");

        _leftSpeak = _left_bar.Find("UserInfoLeft/avatar/speak");
        _rightSpeak = _right_bar.Find("UserInfoRight/avatar/speak");
        _leftVip = _left_bar.Find("UserInfoLeft/avatar/vip");
        _rightVip = _right_bar.Find("UserInfoRight/avatar/vip");
        
//      对手行动倒计时
        _timerObj = _right_bar.Find("Timerbg/Timer").gameObject;
        _timerText = _timerObj.transform.Find("Text").GetComponent<Text>();

//      回合结束按钮
        _endRoundBtn = _right_bar.Find("EndRoundBtn").GetComponent<Button>();
        // Listeners are added once here; from then on the buttons' interactable flags are what
        // gate them.
        _endRoundBtn.onClick.AddListener(OnClick_EndRound);

//      撤回按钮
        _cancelBtn = _right_bar.Find("CancelBtn").GetComponent<Button>();
        _cancelBtn.onClick.AddListener(OnClick_CancelAction);
        
//      设置按钮
        _settingBtn = _right_bar.Find("SettingBtn").GetComponent<Button>();
        _settingBtn.onClick.AddListener(OnClick_SettingBtnClick);

//      透明按钮
        _leftbarAvatarBtn = _left_bar.Find("UserInfoLeft").GetComponent<Button>();
        _leftbarAvatarBtn.onClick.AddListener(OnClick_LeftAvatar);
        _rightbarAvatarBtn = _right_bar.Find("UserInfoRight").GetComponent<Button>();
        _rightbarAvatarBtn.onClick.AddListener(OnClick_RightAvatar);

//        设置天数文本
        _oddDayTitle = _right_bar.Find("RoundDetail/OddRoundTitle/Text").GetComponent<Text>();
        _evenDayTitle = _right_bar.Find("RoundDetail/EvenRoundTitle/Text").GetComponent<Text>();

//        轮次lcon
        _showRound = _right_bar.Find("RoundDetail/Round");
        _roundBg = _right_bar.Find("RoundDetail/RoundCard_bg");
        _roundCardRightBar = _right_bar.Find("RoundDetail/RoundCard");
    }

#endregion

//    接受服务器发来的还原数据
    public void ReceiveMessage(string message)
    {
        // Parses one room message. canoperate is applied for every message that carries it, before
        // the userid check, so even messages ignored below still update it.
        JsonData data = JsonMapper.ToObject(message);
        
        if (data.Keys.Contains("canoperate"))
        {
            MrJack_GameDefaultManager.Instance.Canoperate = (int)data["canoperate"];
        }

        string userid = null;

        // A message without userid, or with userid but no action, is ignored.
        if (data.Keys.Contains("userid"))
        {
            if (!data.Keys.Contains("action"))
            {
                return;
            }

            string action = (string) data["action"];

            // An end with overtype 5 bypasses the queue: the queue is set to null so nothing later
            // is queued or advanced (this method and EndMessageExcute both check for null), and
            // the result is shown at once. Other game_end messages are queued like any action.
            if (action == "game_end")
            {
                int overType = (int) data["overtype"];
                if (overType == 5)
                {
                    _messageQueue = null;
                    GameEnd(data);
                    return;
                }
            }

            switch (action)
            {
                // roomtimer restarts the countdown immediately, outside the queue.
                case "roomtimer":
                    MessageExcuteTimmer(data);
                    break;
                case "search_route_result":
                    break;
                case "suspect_list":
                    break;
                // A full state for this user is stored in the static _resetGameData and the scene
                // is reloaded; Start on the new instance then restores from it. A gameinfo for
                // another user is ignored.
                case "gameinfo":
                    userid = (string) data["userid"];
                    if (userid == NetManager.Instance().userData.userid.ToString())
                    {
                        _resetGameData = data;

                        SceneManager.LoadScene("MrJack");
                    }

                    break;
                case "request_gameinfo":
                    break;
                // Only in a robot room does a give-up end the match here: play flags are cleared,
                // the game manager singleton is dropped, the room is left and the Hall scene
                // loads.
                case "player_give_up":
                    if (MrJack_GameDefaultManager.Instance.isRobotRoom)
                    {
                        NetManager.Instance().userData.bIsGameEnd = false;
                        NetManager.Instance().userData.bIsPlaying = false;
                        MrJack_GameDefaultManager.Instance = null;
                        NetManager.Instance().RequestLeaveRoom();
                        SceneManager.LoadScene("Hall");
                    }

                    break;
                // All gameplay actions share the queue. A message starts at once only when it is
                // the sole entry and nothing is running; otherwise it waits until EndMessageExcute
                // dequeues it. This first start uses no delay.
                case "allocation_role":
                case "jack_choose_card":
                case "system_allocation_card":
                case "player_choosed_card":
                case "move_chess":
                case "search_route":
                case "holmes_show_innocent_list":
                case "holmes_choose_innocent":
                case "gull_exchange":
                case "goodlay_call_chess":
                case "light_goodlay_call":
                case "cancel_move":
                case "end_round":
                case "john_H_Waston_rotate":
                case "game_end":
                    if (_messageQueue != null)
                    {
                        userid = (string) data["userid"];
                        _messageQueue.Enqueue(data);

                        if (_messageQueue.Count == 1 && !_messageExcuting)
                        {
                            _messageExcuting = true;
                            StartCoroutine(MessageExcuteIEnumerator(_messageQueue.Dequeue(), userid, 0));
                        }
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// Arms the countdown from timenum and shows the timer if it is hidden; Update and Timer2 take
    /// over from here.
    /// </summary>
    void MessageExcuteTimmer(JsonData data)
    {
        _timenum = (int) data["timenum"];
//      开启计时器。再消耗的计时器中我才置_reloadTimenum为false方便下一次操作。
        _reloadTimenum = true;

        if (!_timerObj.activeSelf)
        {
            _timerObj.SetActive(true);
        }

        _timerText.text = _timenum.ToString();
    }

    /// <summary>
    /// Applies one dequeued action. Branches that finish synchronously call EndMessageExcute to
    /// start the next message; the allocation, card-choice, move_chess, Holmes and gull branches do
    /// not call it here, so the queue stays busy until the public EndMessageExcute is called.
    /// </summary>
    void MessageExcute(JsonData data, string userid)
    {
        switch ((string) data["action"])
        {
            // The message's userid names the Jack player: a match with the local id makes this
            // client Jack, anything else makes it the Detective.
            case "allocation_role":
                if (userid == NetManager.Instance().userData.userid.ToString())
                {
                    MrJack_GameDefaultManager.Instance._roleKind = RoleKind.Jack;
                }
                else
                {
                    MrJack_GameDefaultManager.Instance._roleKind = RoleKind.Detective;
                }

                MrJack_PanelMainUIController.Instance.ShowVsPanel(data);

                break;
            case "jack_choose_card":
//                防止重复接受信息
                if (MrJack_GameDefaultManager.Instance.CurrentDay == 1 &&
                    MrJack_GameDefaultManager.Instance.CurrentRound == 1) break;

                MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.choose_card);

                MrJack_GameDefaultManager.Instance.CurrentDay = 1;
                MrJack_GameDefaultManager.Instance.CurrentRound = 1;

                // The chosen innocent card's kind is saved as Jack's identity; its card back is
                // found by the kind's enum name under CardList, then the card list stops taking
                // clicks and is hidden.
                ChessUnitKind jackChoosekind = (ChessUnitKind) (int) data["jack_choose_card"];

                MrJack_GameDefaultManager.Instance._jackChessUnitKind = jackChoosekind;

                MrJack_UICardListController.Instance._innocentCardList.transform.Find("CardList")
                    .GetComponent<CanvasGroup>().blocksRaycasts = false;

                Transform innocentCardBack =
                    MrJack_UICardListController.Instance._innocentCardList.transform.Find(
                        "CardList/" + jackChoosekind.ToString() + "/back");
                innocentCardBack.GetComponent<MrJack_InnocentCardBack>().ReceiveChooseInnocentMessage(userid);

                MrJack_UICardListController.Instance.ChooseJackFinishHideInnocentCardList();


                break;
            // Deals the round cards from a comma list of exactly eight kind numbers: entries 0–3
            // go to the odd-day list and 4–7 to the even-day list, so "1,2,3,4,5,6,7,8" gives odd
            // 1–4 and even 5–8. Any other count throws ArgumentOutOfRangeException. Old right-bar
            // cards are destroyed before ShowAllocatedRoleCardList runs.
            case "system_allocation_card":
                MrJack_GameDefaultManager.Instance._oddRoundCardList.Clear();
                MrJack_GameDefaultManager.Instance._evenRoundCardList.Clear();

                string cards = (string) data["game_cards"];

                string[] cardNum = cards.Split(',');

                if (cardNum.Length == 8)
                {
                    for (int i = 0; i < cardNum.Length; i++)
                    {
                        ChessUnitKind newAddedKind = (ChessUnitKind) int.Parse(cardNum[i]);

                        if (i <= 3)
                        {
                            MrJack_GameDefaultManager.Instance._oddRoundCardList.Add(newAddedKind);
                        }
                        else
                        {
                            MrJack_GameDefaultManager.Instance._evenRoundCardList.Add(newAddedKind);
                        }
                    }

                    if (_roundCardRightBar.childCount != 0)
                    {

                        // Destroy only takes effect at the end of the frame, so removing cards
                        // while iterating the children is allowed and they disappear together.
                        foreach (Transform roundCard in _roundCardRightBar)
                        {
                            Destroy(roundCard.gameObject);
                        }
                    }

                    MrJack_UICardListController.Instance.ShowAllocatedRoleCardList();
                }
                else
                {
                    throw new ArgumentOutOfRangeException();
                }

                break;
            // Marks a chosen role card as taken; the card is found by the kind's enum name under
            // CardList.
            case "player_choosed_card":
                MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.choose_card);
                ChessUnitKind kind = (ChessUnitKind) (int) data["player_choosed_card"];

                Transform roleCard = MrJack_UICardListController.Instance._roleCardList.transform.Find("CardList/" + kind.ToString());

                roleCard.GetComponent<MrJack_RoleCard>().ReceiveCardHadChoosed();

                break;
            // Clears the shared selection and the pending-move flag, then finds the piece whose
            // kind number equals move_chess. Its select highlight is turned off unless the move
            // came from Goodley's call (IsGoodlayCall non-zero). The target tile is child
            // target_position of the map, and that tile's SyncMove carries out the move.
            case "move_chess":
                MrJack_ChessUnit._selectedChess = null;
                _moveChessMessageIsRequesting = false;

                Transform moveChess = null;

                foreach (Transform chessTrans in MrJack_GameDefaultManager._chessTrans)
                {
                    if ((int) chessTrans.GetComponent<MrJack_ChessUnit>().chessUnitKind == (int) data["move_chess"])
                    {
                        moveChess = chessTrans;
                        break;
                    }
                }

                if ((int) data["IsGoodlayCall"] == 0)
                {
                    moveChess.Find("select_effect").gameObject.SetActive(false);
                }
                
                int targetMapNum = (int) data["target_position"];
                MrJack_MapUnit targetPositionScript = MrJack_GameDefaultManager._mapTrans.GetChild(targetMapNum).GetComponent<MrJack_MapUnit>();
                targetPositionScript.SyncMove(data);

                break;
            case "search_route":
                // A local move request is in flight, so this route message is dropped and the
                // queue moves on.
                if(_moveChessMessageIsRequesting)
                {
                    EndMessageExcute();
                    return;
                }

                HideMessageBox();

                Transform routeChess = null;

                foreach (Transform chessTrans in MrJack_GameDefaultManager._chessTrans)
                {
                    if ((int) chessTrans.GetComponent<MrJack_ChessUnit>().chessUnitKind == (int) data["move_chess"])
                    {
                        routeChess = chessTrans;
                        break;
                    }
                }
                
                routeChess.Find("select_effect").gameObject.SetActive(true);

                MrJack_HexAStar.ClearHighlightImage(MrJack_GameDefaultManager._routeTrans);

                // route_form and chess_kind go to SyncRoute, which redraws the route for the piece
                // after the old highlights were cleared just above.
                RouteForm route =(RouteForm)( (int) data["route_form"]);
                string actionBody = (string)( data["chess_kind"]);

                routeChess.GetComponent<MrJack_ChessUnit>().SyncRoute(route, actionBody);
                EndMessageExcute();
                break;
            // Opens the innocent card list and switches the player command so the next pick counts
            // as Holmes' choice.
            case "holmes_show_innocent_list":
                MrJack_UICardListController.Instance.ShowInnocentCardList();
                MrJack_GameDefaultManager.Instance.Player_CMD = CMD.holmes_choose_innocent;

                break;
            // The card Holmes picked flips at once; two seconds later
            // DelayRemoveChooseInnocentCard removes it from the list and hides the list.
            case "holmes_choose_innocent":
                MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.choose_card);

                ChessUnitKind holmesChoose = (ChessUnitKind) (int) data["holmes_choose_innocent"];

                Transform holmesChooseCard =
                    MrJack_UICardListController.Instance._innocentCardList.transform.Find(
                        "CardList/" + holmesChoose.ToString() + "/back");

                MrJack_InnocentCardBack holmesCardBack =
                    holmesChooseCard.GetComponent<MrJack_InnocentCardBack>();

                holmesCardBack.ReceiveChooseInnocentMessage(userid);

                StartCoroutine(DelayRemoveChooseInnocentCard(holmesChoose));

                break;
            // Closes any open message box, finds the piece named by move_chess and lets it perform
            // the gull exchange.
            case "gull_exchange":
                HideMessageBox();

                Transform gullExChange = null;

                foreach (Transform chessTrans in MrJack_GameDefaultManager._chessTrans)
                {
                    if ((int) chessTrans.GetComponent<MrJack_ChessUnit>().chessUnitKind == (int) data["move_chess"])
                    {
                        gullExChange = chessTrans;
                        break;
                    }
                }

                MrJack_ChessUnit moveChessScript = gullExChange.GetComponent<MrJack_ChessUnit>();

                moveChessScript.GullExchangeRole();

                break;
            // The called piece is replayed through ChessClickWithData only while the main mask
            // layer is showing; otherwise the message just advances the queue. Here the piece is
            // found by enum name instead of by scanning kinds.
            case "goodlay_call_chess":
                if(MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
                {
                    ChessUnitKind goodlay_call_chess_kind = (ChessUnitKind) (int) data["goodlay_call_chess"];

                    Transform call_chess = MrJack_GameDefaultManager._chessTrans.Find(goodlay_call_chess_kind.ToString());

                    call_chess.GetComponent<MrJack_ChessUnit>().ChessClickWithData(data);
                }

                EndMessageExcute();
                break;
            // Rebuilds the path data for a lit or called move: steps holds raw indices, while
            // first, second and third steps are tile indices turned into map children. A fresh
            // MrJack_HexAStar is assigned first, so each list is created empty before filling.
            // When steps is null the branch only clears the highlights and advances.
            case "light_goodlay_call":
                MrJack_HexAStar.ClearHighlightImage(MrJack_GameDefaultManager._routeTrans);

                if (data["steps"] != null)
                {
                    List<int> miSt = new List<int>();
                    for (int i = 0; i < data["steps"].Count; i++)
                    {
                        miSt.Add((int) data["steps"][i]);
                    }

                    Transform lightCall = null;

                    foreach (Transform chessTrans in MrJack_GameDefaultManager._chessTrans)
                    {
                        if ((int) chessTrans.GetComponent<MrJack_ChessUnit>().chessUnitKind ==
                            (int) data["move_chess"])
                        {

                            lightCall = chessTrans;
                            break;
                        }
                    }

                    MrJack_ChessUnit lightCallChessScript = lightCall.GetComponent<MrJack_ChessUnit>();
                    lightCallChessScript._hexAStar = new MrJack_HexAStar();


                    if (data["first_steps"] != null)
                    {
                        if (lightCallChessScript._hexAStar._firstSteps == null)
                        {
                            lightCallChessScript._hexAStar._firstSteps = new List<Transform>();
                        }
                        else
                        {
                            lightCallChessScript._hexAStar._firstSteps.Clear();
                        }

                        for (int i = 0; i < data["first_steps"].Count; i++)
                        {
                            lightCallChessScript._hexAStar._firstSteps.Add(
                                MrJack_GameDefaultManager._mapTrans.GetChild((int) data["first_steps"][i]));
                        }
                    }

                    if (data["second_steps"] != null)
                    {
                        if (lightCallChessScript._hexAStar._secondSteps == null)
                        {
                            lightCallChessScript._hexAStar._secondSteps = new List<Transform>();
                        }
                        else
                        {
                            lightCallChessScript._hexAStar._secondSteps.Clear();
                        }

                        for (int i = 0; i < data["second_steps"].Count; i++)
                        {
                            lightCallChessScript._hexAStar._secondSteps.Add(
                                MrJack_GameDefaultManager._mapTrans.GetChild((int) data["second_steps"][i]));
                        }
                    }

                    if (data["third_steps"] != null)
                    {
                        if (lightCallChessScript._hexAStar._thirdSteps == null)
                        {
                            lightCallChessScript._hexAStar._thirdSteps = new List<Transform>();
                        }
                        else
                        {
                            lightCallChessScript._hexAStar._thirdSteps.Clear();
                        }

                        for (int i = 0; i < data["third_steps"].Count; i++)
                        {
                            lightCallChessScript._hexAStar._thirdSteps.Add(
                                MrJack_GameDefaultManager._mapTrans.GetChild((int) data["third_steps"][i]));
                        }
                    }


                    // SyncLight receives the raw step indices together with the piece's own
                    // transform.
                    lightCall.GetComponent<MrJack_ChessUnit>().SyncLight(miSt, lightCall);
                }

                EndMessageExcute();
                break;
            // Rolls back a move that the server reported as cancelled; see SyncCancelMove.
            case "cancel_move":
                SyncCancelMove(data);

                EndMessageExcute();
                break;
            // The angle index picks one of RotateAngle's six children, which is shown and handled
            // as if its button had been pressed.
            case "john_H_Waston_rotate":
                int watsonCurAngleIndex = (int) data["john_H_Waston_angle_index"];
                Transform rotateAngle = MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson/RotateAngle");
                rotateAngle.gameObject.SetActive(true);

                rotateAngle.GetChild(watsonCurAngleIndex).GetComponent<MrJack_JohnRotateAngle>()
                    .ReceiveBtnClickMessage();

                EndMessageExcute();
                break;
            // EndRound advances the queue itself, either at once or after the day-end toasts.
            case "end_round":
                EndRound(data);
                break;
            case "game_end":
                GameEnd(data);
                EndMessageExcute();
                break;
        }
    }

    /// <summary>
    /// Shows the result window from winner and overtype; if either key is missing it returns
    /// without showing anything. Winner 0 is a win for the Jack player and any other value a win
    /// for the Detective, so the local result follows from _roleKind.
    /// </summary>
    void GameEnd(JsonData data)
    {
//      如果返回值包含winer，那么进行下列运算
        int winer;
        if (data.Keys.Contains("winner"))
        {
            winer = (int) data["winner"];
        }
        else
        {
            return;
        }




//      overtype 赢的方式数据
        int endMode;
        if (data.Keys.Contains("overtype"))
        {
            endMode = (int) data["overtype"];
        }
        else
        {
            return;
        }

//      通过杀人魔和赢家身份双重计算判断游戏是否胜利
        bool isWin;
        if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
        {
            if (winer == 0)
            {
                isWin = true;
            }
            else
            {
                isWin = false;
            }
        }
        else
        {
            if (winer == 0)
            {
                isWin = false;
            }
            else
            {
                isWin = true;
            }
        }

//      提取游戏奖励资源
        string userId = NetManager.Instance().userData.userid.ToString();
        // Slots are exp, gold and ranking score, read from keys suffixed with the local user id; a
        // missing key leaves its slot null. The score keeps its sign and only non-negative values
        // get a plus: 12 becomes "+12", 0 "+0", and -5 stays "-5".
        string[] rewardsString = new string[3];
        if (data.Keys.Contains("exp_" + userId))
        {
            int exp = (int) data["exp_" + userId];
            rewardsString[0] = "+" + exp;
        }

        if (data.Keys.Contains("gold_" + userId))
        {
            int gold = (int) data["gold_" + userId];
            rewardsString[1] = "+" + gold;
        }

        if (data.Keys.Contains("stand_" + userId))
        {
            int score = (int) data["stand_" + userId];
            rewardsString[2] = (Mathf.Abs(score) == score ? "+" : string.Empty) + score;
        }

        MrJack_GameMainLogic.ShowGameEndWindow(isWin, rewardsString, (EndMode) endMode);

        // The voice buttons are hidden once the match is over.
        MrJack_PanelMainUIController.Instance._speakBtn.gameObject.SetActive(false);
        MrJack_PanelMainUIController.Instance._louderBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Applies an end_round message: locks every piece and both buttons, copies day and round from
    /// the message, and redraws the turn track. From day 9 on it stops after the locking and
    /// advances the queue. On a day change (isAddedDay 1) it recomputes Jack's exposure and hands
    /// off to TakeAwayLight, whose toasts advance the queue later; otherwise it finishes the round
    /// logic and advances at once.
    /// </summary>
    void EndRound(JsonData data)
    {
        HideMessageBox();

        // 失去可点击性
        foreach (Transform chessTrans in MrJack_GameDefaultManager._chessTrans)
        {
            MrJack_ChessUnit chessunit = chessTrans.GetComponent<MrJack_ChessUnit>();
            chessunit.ChessIconStopBlink();

            chessunit._interactable = false;
        }

//        --------------其他变量控制
        MrJack_GameDefaultManager.Instance.GoodlayCallRole = false;
        MrJack_GameDefaultManager.Instance._gullExchangeRole = false;

        if (_endRoundBtn)
        {
            _endRoundBtn.interactable = false;
        }

        if (_cancelBtn)
        {
            _cancelBtn.interactable = false;
        }

        int tempDay;
        // The same local first holds the day and then the round; tempDay and tempRound keep the
        // copies used below.
        int day = (int) data["day"];

        MrJack_GameDefaultManager.Instance.CurrentDay = day;
        tempDay = day;

        day = (int) data["round"];
        MrJack_GameDefaultManager.Instance.CurrentRound = day;
        int tempRound = day;

        // Day 9 and later only lock the board; turn icons, day titles and lights are left as they
        // are.
        if (tempDay >= 9)
        {
            EndMessageExcute();
            return;
        }

        ShadowRightBarCard();

        // Titles change in pairs on odd days: tempDay / 2 maps days 1, 3, 5 and 7 to 0–3, e.g. day
        // 5 gives 2 and the fifth/sixth-day pair. Days of 9 or more already returned above; the
        // default throws for any other value.
        if (tempDay % 2 == 1)
        {
            switch (tempDay / 2)
            {
                case 0:
                    _oddDayTitle.text = "第一天";
                    _evenDayTitle.text = "第二天";
                    break;
                case 1:
                    _oddDayTitle.text = "第三天";
                    _evenDayTitle.text = "第四天";
                    break;
                case 2:
                    _oddDayTitle.text = "第五天";
                    _evenDayTitle.text = "第六天";
                    break;
                case 3:
                    _oddDayTitle.text = "第七天";
                    _evenDayTitle.text = "第八天";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

//        绘制本回合双方轮次
        int tempCount = Mathf.Abs(tempDay % 2 - 1) * 4 + tempRound - 1;
        // Slot index = (odd day ? 0 : 4) + round - 1, e.g. day 2 round 3 gives 6. The XOR makes
        // rounds 1 and 4 of odd days and rounds 2 and 3 of even days police turns, and the rest
        // Jack turns: odd day round 2 gives false XOR true = true, a Jack slot. The current slot
        // turns green and the previous slot turns to the blue of whichever icon it held.
        if (tempRound % 3 == 1 ^ tempDay % 2 == 1)
        {
            _showRound.GetChild(tempCount).GetComponent<Image>().sprite = _iconJackGreen;
            _showRound.GetChild(
                    tempCount - 1)
                .GetComponent<Image>()
                .sprite = _showRound.GetChild(tempCount - 1).GetComponent<Image>().sprite == _iconJackGreen
                ? _iconJackBlue
                : _iconPoliceBlue;
        }
        else
        {
            // Police slots include index 0 (odd day, round 1), whose previous slot wraps to 7, the
            // last slot of the prior even day. Jack slots never fall on index 0, so the other
            // branch needs no wrap.
            _showRound.GetChild(tempCount).GetComponent<Image>().sprite = _iconPoliceGreen;
            _showRound.GetChild(
                    tempCount - 1 > 0 ? tempCount - 1 : 7)
                .GetComponent<Image>()
                .sprite = _showRound.GetChild(tempCount - 1 > 0 ? tempCount - 1 : 7).GetComponent<Image>().sprite ==
                          _iconJackGreen
                              ? _iconJackBlue
                              : _iconPoliceBlue;
        }

//        ！！！进行下一轮操作处理之前，关键节点上需要判断杰克是否暴露。
        int isAddedDay = (int) data["isAddedDay"];
        // A day change recomputes exposure, stores it as the last-round flag and starts
        // TakeAwayLight; the round-1 dealing and EndMessageExcute then run two toasts later in
        // ToastEndBeginLastDay.
        if (isAddedDay == 1)
        {
            bool exposeFlag = MrJack_GameMainLogic.JackExposeFlag();
            MrJack_GameMainLogic.ChangeExposeFlag(exposeFlag);
            MrJack_GameDefaultManager.Instance._lastRoundExposeFlag = exposeFlag;

            TakeAwayLight(exposeFlag);
        }
        else
        {
            // Same steps as ToastEndBeginLastDay, run at once when the day did not change: at
            // round 1 an even day deals its cards directly, and an odd day sets the system
            // allocation command only while the mask is hidden.
            if (MrJack_GameDefaultManager.Instance.CurrentRound == 1)
            {
                if (MrJack_GameDefaultManager.Instance.CurrentDay % 2 == 0)
                {
                    //偶数天第一轮直接分配卡牌
                    MrJack_UICardListController.Instance.EvenRoundDealCards();
                }
                else if (!MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
                {
                    //回合2 ，遮罩层没开启时才进来（防止出现时序问题）
                    MrJack_GameDefaultManager.Instance.Player_CMD = CMD.system_allocation_card;
                }
            }
//对局结算
            MrJack_GameMainLogic.RoundEndGameFlowLogicControl();

            //遮罩控制
            MrJack_GameMainLogic.RoundEndMaskControl();

            EndMessageExcute();
        }
    }

    /// <summary>
    /// Last step of the day-change chain TakeAwayLight, ToastDayEnd, then this method, each step
    /// reached through Invoke two seconds after the previous toast. It runs the round-1 dealing,
    /// the round-end flow and mask logic, then advances the message queue.
    /// </summary>
    void ToastEndBeginLastDay()
    {
        if (MrJack_GameDefaultManager.Instance.CurrentRound == 1)
        {
            if (MrJack_GameDefaultManager.Instance.CurrentDay % 2 == 0)
            {
                //偶数天第一轮直接分配卡牌
                MrJack_UICardListController.Instance.EvenRoundDealCards();
            }
            else if (!MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
            {
                //回合2 ，遮罩层没开启时才进来（防止出现时序问题）
                MrJack_GameDefaultManager.Instance.Player_CMD = CMD.system_allocation_card;
            }
        }

        //对局结算
        MrJack_GameMainLogic.RoundEndGameFlowLogicControl();

        //遮罩控制
        MrJack_GameMainLogic.RoundEndMaskControl();

        EndMessageExcute();
    }

//    隐藏信息框
    void HideMessageBox()
    {
        // Destroys the popup named MessageBox, if one exists, and hides the popup layer; the
        // childCount test skips the Find when the layer is empty.
        if (MrJack_PanelMainUIController.Instance.PanelPopupWindow.transform.childCount > 0 &&
            MrJack_PanelMainUIController.Instance.PanelPopupWindow.transform.Find("MessageBox") != null)
        {
            GameObject _MessageBox =
                MrJack_PanelMainUIController.Instance.PanelPopupWindow.transform.Find("MessageBox").gameObject;
            Destroy(_MessageBox);
            MrJack_PanelMainUIController.Instance.HideLayer(MrJack_PanelMainUIController.UILayer.L_PopupWindow);
        }
    }

//    揭晓身份
    public void ToastRole(JsonData data)
    {
        // Reveals the roles: jack_cards must hold exactly eight kind numbers, which replace
        // RoleChessList and seed the innocent card list. Any other count advances the queue and
        // stops.
        string cardsList = (string) data["jack_cards"];

        string[] cardNum = cardsList.Split(',');

        MrJack_GameDefaultManager.Instance.RoleChessList.Clear();

        if (cardNum.Length == 8)
        {
            foreach (string num in cardNum)
            {
                MrJack_GameDefaultManager.Instance.RoleChessList.Add((ChessUnitKind) int.Parse(num));
            }

            MrJack_UICardListController.Instance._innocentCardListScript.AddInnocentCard();

            string text = null;

            if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
            {
                text = "本局你的身份是: 杰克";


                // The local user is always on the right bar, so the Jack player sees the Jack
                // badge on their own avatar and the police badge on the opponent's, and the
                // Detective sees the reverse.
                _left_bar.Find("UserInfoLeft/avatar/role").GetComponent<Image>().sprite = _iconPoliceGreen;
                _right_bar.Find("UserInfoRight/avatar/role").GetComponent<Image>().sprite = _iconJackGreen;
            }
            else if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Detective)
            {
                text = "本局你的身份是: 警探";

                _left_bar.Find("UserInfoLeft/avatar/role").GetComponent<Image>().sprite = _iconJackGreen;
                _right_bar.Find("UserInfoRight/avatar/role").GetComponent<Image>().sprite = _iconPoliceGreen;
            }
            else
            {
                text = "出错了";
            }

            // The identity toast lasts two seconds, matching the delay in ShowInnocentCardList, so
            // the card list opens as the toast ends.
            MrJack_PanelMainUIController.Instance.ShowIdentityMsg(text, 2f);

            StartCoroutine(ShowInnocentCardList());
        }
        else
        {
            EndMessageExcute();
            return;
        }
    }

    /// <summary>
    /// After two seconds, sets Jack's card-choice command and opens the innocent list; the mask is
    /// lifted only for the Jack player, who makes the pick, and raised for the Detective.
    /// </summary>
    IEnumerator ShowInnocentCardList()
    {
        yield return new WaitForSeconds(2f);

        MrJack_GameDefaultManager.Instance.Player_CMD = CMD.jack_choose_card;
        MrJack_UICardListController.Instance.ShowInnocentCardList();

        if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
        {
            MrJack_PanelMainUIController.Instance.HideLayer(MrJack_PanelMainUIController.UILayer.L_Mask);
        }
        else if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Detective)
        {
            MrJack_PanelMainUIController.Instance.ShowLayer(MrJack_PanelMainUIController.UILayer.L_Mask);
        }
    }

    IEnumerator AfterRoundEndCheckExpose()
    {
        yield return new WaitForSeconds(2f);
    }

    /// <summary>
    /// Waits two seconds so the flipped card can be seen before it is removed from the innocent
    /// list and the list is hidden.
    /// </summary>
    IEnumerator DelayRemoveChooseInnocentCard(ChessUnitKind chessUnitKind)
    {
        yield return new WaitForSeconds(2f);

        MrJack_InnocentCardList innocentCardListScript =
            MrJack_UICardListController.Instance._innocentCardList.GetComponent<MrJack_InnocentCardList>();

        innocentCardListScript.RemoveChooseCard(chessUnitKind);
        MrJack_UICardListController.Instance.HideInnocentCardList();
    }

    /// <summary>
    /// Delays one queued action by time seconds and then runs it; ReceiveMessage passes 0 and
    /// EndMessageExcute 0.5.
    /// </summary>
    IEnumerator MessageExcuteIEnumerator(JsonData data, string userid, float time)
    {
        yield return new WaitForSeconds(time);
        MessageExcute(data, userid);
    }

    /// <summary>
    /// Handles the static finish-choose event. The current turn's slot is (odd day ? 0 : 4) + round
    /// - 1, e.g. day 2 round 1 is slot 4. If the card in that slot is not the chosen kind, the
    /// chosen card is found by name, the two swap sibling order and glide to each other's positions
    /// over one second, and FinishChooseEnd turns true when the second tween completes; if it is
    /// already in place the flag is set at once. Then the matching piece is made interactable and
    /// clicked.
    /// </summary>
    void FinishChoose(ChessUnitKind selectChessUnitKind)
    {
        if (_roundCardRightBar.GetChild(Mathf.Abs(MrJack_GameDefaultManager.Instance.CurrentDay % 2 - 1) * 4 +
                                        MrJack_GameDefaultManager.Instance.CurrentRound - 1)
                .name != selectChessUnitKind.ToString())
        {
            for (int i = 0; i < _roundCardRightBar.childCount; i++)
            {
                if (_roundCardRightBar.GetChild(i).name == selectChessUnitKind.ToString())
                {
                    Transform originalCard = null, newCard = null;
                    
                    originalCard = _roundCardRightBar.GetChild(Mathf.Abs(MrJack_GameDefaultManager.Instance.CurrentDay % 2 - 1) * 4 +
                                                               MrJack_GameDefaultManager.Instance.CurrentRound - 1);

                    newCard = _roundCardRightBar.GetChild(i);

                    int originalCardIndex = originalCard.GetSiblingIndex();
                    int newCardIndex = newCard.GetSiblingIndex();

                    
                    originalCard.SetSiblingIndex(newCardIndex);
                    newCard.SetSiblingIndex(originalCardIndex);

                    // Both targets are read when the tweens are created, before either card has
                    // moved, so each card ends at the other's old position.
                    originalCard.DOLocalMove(newCard.localPosition, 1f).OnComplete(() => { });
                    newCard.DOLocalMove(originalCard.localPosition, 1f)
                        .OnComplete(() => { MrJack_RoleCard.FinishChooseEnd = true; });

                    break;
                }
            }
        }
        else
        {
            MrJack_RoleCard.FinishChooseEnd = true;
        }

        Transform chesstransform = MrJack_GameDefaultManager._chessTrans;
        // The loop variable hides the component's own transform property, so inside the loop
        // transform means the piece.
        foreach (Transform transform in chesstransform)
        {
            MrJack_ChessUnit posScript = transform.gameObject.GetComponent<MrJack_ChessUnit>();
            if (posScript.chessUnitKind == selectChessUnitKind)
            {
                transform.GetComponent<MrJack_ChessUnit>()._interactable = true;
                posScript.ChessClick();
            }
        }
    }

//    回撤上一步操作
    public bool CanUndo()
    {
        return _commandManager.IsUndoAvailable();
    }

    public void Undo()
    {
        _commandManager.Undo();
    }

    #region 移除可能的灯光

    /// <summary>
    /// First prunes the suspect list and reports it, then picks the light to remove from the new
    /// day: days 2–5 take light1–light4, e.g. day 3 takes light2. With a light, the exposure toast
    /// waits for the removal animation; with none, it shows at once. Either way ToastDayEnd follows
    /// two seconds after the toast.
    /// </summary>
    public void TakeAwayLight(bool JackExposeFlag)
    {
        RemoveCardOnSuspectList();

        GameObject light_ = null;
        // msg always holds one of two texts, chosen by the exposure flag, so the null check in the
        // callback always passes.
        string msg = JackExposeFlag ? "杰克暴露中" : "杰克隐藏中";

        switch (MrJack_GameDefaultManager.Instance.CurrentDay)
        {
            case 2:
                light_ = MrJack_GameDefaultManager._chessTrans.Find("light1").gameObject;
                break;
            case 3:
                light_ = MrJack_GameDefaultManager._chessTrans.Find("light2").gameObject;
                break;
            case 4:
                light_ = MrJack_GameDefaultManager._chessTrans.Find("light3").gameObject;
                break;
            case 5:
                light_ = MrJack_GameDefaultManager._chessTrans.Find("light4").gameObject;
                break;
        }

        // If no map tile holds the light, RemoveChessOnMapUnit builds no sequence, so the
        // callback, the following toasts and the queue advance do not happen.
        if (light_ != null)
            RemoveChessOnMapUnit(light_, () =>
            {
                Destroy(light_);

                if (msg != null)
                {
                    MrJack_PanelMainUIController.Instance.ShowUIMsgBox(msg, 1f);
                    Invoke("ToastDayEnd", 2f);
                }
            });
        else
        {
            MrJack_PanelMainUIController.Instance.ShowUIMsgBox(msg, 1f);
            Invoke("ToastDayEnd", 2f);
        }
    }

    /// <summary>
    /// CurrentDay already holds the new day, so the day that ended is CurrentDay - 1; on day 3 the
    /// toast reports day 2.
    /// </summary>
    void ToastDayEnd()
    {
        MrJack_PanelMainUIController.Instance.ShowUIMsgBox(
            "第 " + (MrJack_GameDefaultManager.Instance.CurrentDay - 1) + " 天结束", 1f);
        Invoke("ToastEndBeginLastDay", 2f);
    }

    /// <summary>
    /// Finds the tile whose _putOnObject is obj, detaches it, and animates obj: a 1.5 s move to the
    /// board root's position while scaling to 2, a further 1 s move to the same point, then a 0.5 s
    /// fade, 3 s in all, before the callback. SetAsLastSibling draws it above the other pieces
    /// during the effect. Only the first matching tile is handled.
    /// </summary>
    void RemoveChessOnMapUnit(GameObject obj, TweenCallback callback)
    {
        foreach (Transform transform in MrJack_GameDefaultManager._mapTrans)
        {
            MrJack_MapUnit mapUnitScript = transform.GetComponent<MrJack_MapUnit>();

            if (mapUnitScript._putOnObject == obj)
            {
                mapUnitScript._putOnObject = null;
                obj.transform.SetAsLastSibling();

                Sequence s = DOTween.Sequence();
                s.Append(obj.transform.DOMove(_mapRoot.position, 1.5f));
                s.Insert(0, obj.transform.DOScale(2, 1.5f));
                s.Append(obj.transform.DOMove(_mapRoot.position, 1f));
                s.Append(obj.GetComponent<Image>().DOFade(0, 0.5f));
                s.AppendCallback(callback);

                break;
            }
        }
    }

    #endregion

//    剔除可以被排除的卡牌
    void RemoveCardOnSuspectList()
    {
        // Computes Jack's exposure once and asks the game logic which kinds it clears; each of
        // those still on the left-bar suspect list is removed and grayed. DestroyImmediate removes
        // the child at once, so a later Find for the same name in this loop no longer sees it,
        // unlike Destroy which waits until the frame ends. The cleared kinds and the flag are then
        // sent to the other player.
        bool jackExposeFlag = MrJack_GameMainLogic.JackExposeFlag();

        List<ChessUnitKind> reallyCanRemove = MrJack_GameMainLogic.ChessExposeStateList(jackExposeFlag);

        Transform suspectList = _left_bar.Find("Suspect/SuspectList");

        foreach (var kind in reallyCanRemove)
        {
            if (suspectList.Find(kind.ToString()) != null)
            {
                DestroyImmediate(suspectList.Find(kind.ToString()).gameObject);

                ChangeChessPic(kind);
            }
        }

        SendSuspectListString(ReturnSuspectListString(reallyCanRemove),jackExposeFlag);
    }

//    修改屏幕上的图片
    public void ChangeChessPic(ChessUnitKind chessUnitKind)
    {
        // Grays each piece of the given kind only once: _isExclude guards repeats, only the eight
        // role kinds qualify, and a piece without _grayIcon keeps its sprite although it is still
        // marked as excluded.
        foreach (Transform chess in MrJack_GameDefaultManager._chessTrans)
        {
            MrJack_ChessUnit chessUnitScript =
                chess.GetComponent<MrJack_ChessUnit>();

            if (chessUnitKind == chessUnitScript.chessUnitKind && !chessUnitScript._isExclude)
            {
                chessUnitScript._isExclude = true;

                switch (chessUnitKind)
                {
                    case ChessUnitKind.Sherlock_Holmes:
                    case ChessUnitKind.John_H_Watson:
                    case ChessUnitKind.Sergeant_Goodley:
                    case ChessUnitKind.John_Smith:
                    case ChessUnitKind.Inspector_Lestrade:
                    case ChessUnitKind.Miss_Stealthy:
                    case ChessUnitKind.Sir_William_Gull:
                    case ChessUnitKind.Jeremy_Bert:
                        if (chessUnitScript._grayIcon != null)
                        {
                            chess.GetComponent<Image>().sprite = chessUnitScript._grayIcon;
                        }

                        break;
                }
            }
        }
    }

//给对方传递信息
    void SendSuspectListString(string str,bool jack_expose)
    {
        // Sends suspect_list with the comma list of cleared kinds, plus jack_expose as 1 or 0.
        JsonData Json = new JsonData();
        Json["action"] = "suspect_list";
        Json["suspect_list"] = str;

        //添加对方暴露状态
        if (jack_expose)
        {
            Json["jack_expose"] = 1;
        }
        else
        {
            Json["jack_expose"] = 0;
        }

        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(Json);
    }

//    拼接未来得及被剔除的完整字符
    string ReturnSuspectListString(Transform list)
    {
        // Joins the ChessUnitKind numbers of the list's children with commas and no trailing
        // comma; an empty list gives an empty string. Each child must carry
        // MrJack_CardLongPressScaleTool.
        string str = string.Empty;

        for (int i = 0; i < list.childCount; i++)
        {
            ChessUnitKind kind = list.GetChild(i).GetComponent<MrJack_CardLongPressScaleTool>().chessUnitKind;

            int num = (int) kind;

            if (i == list.childCount - 1)
            {
                str = str + num;
            }
            else
            {
                str = str + num + ",";
            }
        }

        return str;
    }

//    剔除提示字符发送给对方
    string ReturnSuspectListString(List<ChessUnitKind> list)
    {
        // Appends every kind with a trailing comma, then drops the last character: kinds 2 and 5
        // give "2,5," and then "2,5". An empty list returns an empty string.
        string str = string.Empty;

        foreach (var kind in list)
        {
            int num = (int) kind;

            str = str + num + ",";
        }

        if (str.Length > 0)
        {
            return str.Remove(str.Length - 1);
        }
        else
        {
            return string.Empty;
        }
    }

    public void OnClick_SettingBtnClick()
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        MrJack_PanelMainUIController.Instance.ShowGameOptionsPanel();
    }

    void ReJoinRoom()
    {
    }

    /// <summary>
    /// Advances day and round locally first, so SendEndRoundMessage reports the next turn, then
    /// locks both buttons until something re-enables them. Example: day 1 round 4 becomes day 2
    /// round 1 and sends isAddedDay 1.
    /// </summary>
    public void OnClick_EndRound()
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);

        int isAddedDayInt = RoundControlReturnIsAddedDay();

        SendEndRoundMessage(isAddedDayInt);

        CancelBtnUnable();
        EndRoundBtnUnable();
    }

    /// <summary>
    /// Static because it only reads the singleton; sends the already advanced day and round with
    /// the day-change flag.
    /// </summary>
    static void SendEndRoundMessage(int isAddedDay)
    {
        JsonData json = new JsonData();
        json["action"] = "end_round";
        json["day"] = MrJack_GameDefaultManager.Instance.CurrentDay;
        json["round"] = MrJack_GameDefaultManager.Instance.CurrentRound;
        json["isAddedDay"] = isAddedDay;


        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(json);
    }

    void RoundEndCallBack()
    {
        MrJack_GameDefaultManager.Instance._mapScript.EndRoundBtnUnable();
    }

    /// <summary>
    /// Rounds run 1–4: round 4 wraps to round 1 of the next day and returns 1, any other round just
    /// increments and returns 0. A round above 4 keeps incrementing.
    /// </summary>
    int RoundControlReturnIsAddedDay()
    {
        int round = MrJack_GameDefaultManager.Instance.CurrentRound;

        if (round != 4)
        {
            MrJack_GameDefaultManager.Instance.CurrentRound++;

            return 0;
        }
        else
        {
            MrJack_GameDefaultManager.Instance.CurrentRound = 1;
            MrJack_GameDefaultManager.Instance.CurrentDay++;

            return 1;
        }
    }

    public void EndRoundBtnEnable()
    {
        _endRoundBtn.interactable = true;
    }

    public void EndRoundBtnUnable()
    {
        _endRoundBtn.interactable = false;
    }

    /// <summary>
    /// The undo goes through the command manager; End Round is locked first and stays locked until
    /// EndRoundBtnEnable is called.
    /// </summary>
    void OnClick_CancelAction()
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        EndRoundBtnUnable();
        _commandManager.Undo();
    }

    /// <summary>
    /// Undo only becomes available while the main mask layer is hidden; otherwise this call does
    /// nothing.
    /// </summary>
    public void CancelBtnEnable()
    {
        if (!MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
        {
            _cancelBtn.interactable = true;
        }
    }

    public void CancelBtnUnable()
    {
        _cancelBtn.interactable = false;
    }

    /// <summary>
    /// 接收到服务器发来的取消移动指令，解析数据，同步游戏状态
    /// </summary>
    /// <param name="data"></param>
    void SyncCancelMove(JsonData data)
    {
        // Clears the shared selection first so no piece stays selected after the rollback.
        MrJack_ChessUnit._selectedChess = null;

        Transform chess = null;

        foreach (Transform chessTrans in MrJack_GameDefaultManager._chessTrans)
        {
            if ((int) chessTrans.GetComponent<MrJack_ChessUnit>().chessUnitKind == (int) data["move_chess"])
            {
                chess = chessTrans;
                break;
            }
        }

        MrJack_ChessUnit chessUnit = chess.GetComponent<MrJack_ChessUnit>();


        // start_num is the tile the piece left and end_num the tile it reached; both are child
        // indices of the map.
        MrJack_MapUnit mapUnitForm =
            MrJack_GameDefaultManager._mapTrans.GetChild((int) data["start_num"]).GetComponent<MrJack_MapUnit>();

        MrJack_MapUnit mapUnitTo =
            MrJack_GameDefaultManager._mapTrans.GetChild((int) data["end_num"]).GetComponent<MrJack_MapUnit>();

        #region 棋子回撤

        // Puts the piece back on start_num: position, hex coordinates and tile link come from that
        // tile, which takes the piece again while end_num is emptied. The select highlight stays
        // on and the piece is clickable for a new move.
        chessUnit.transform.localPosition = mapUnitForm.transform.localPosition;

        chessUnit.transform.Find("select_effect").gameObject.SetActive(true);

        chessUnit.chessUnitXYZ = mapUnitForm.mapUnitXYZ;
        chessUnit._standAtMapTransform = mapUnitForm.transform;

        mapUnitForm._standOnRole = chessUnit.gameObject;
        mapUnitTo._standOnRole = null;

        chessUnit.GetComponent<MrJack_ChessUnit>()._interactable = true;

        #endregion
        //此处以上是棋子回撤代码

        MrJack_GameDefaultManager.Instance._mapScript.CancelBtnUnable();

        // The move flag is reset so the piece may move again this turn.
        MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = false;

        // 清除高亮路线
        MrJack_HexAStar.ClearHighlightImage(MrJack_GameDefaultManager._routeTrans);

        // What follows depends on the piece. For Sergeant_Goodley, John_Smith, Inspector_Lestrade
        // and Jeremy_Bert: if the skill was not used first, every other piece is locked and stops
        // blinking and _usingSkillFirst becomes true, set inside the loop and so only when another
        // piece exists; if it was, this piece is locked and, for the player who undid, the route
        // is searched and sent again. Miss_Stealthy and John_H_Watson always search and send
        // again; Gull and Holmes need nothing more.
        switch (chessUnit.chessUnitKind)
        {
            case ChessUnitKind.Sergeant_Goodley:
            case ChessUnitKind.John_Smith:
            case ChessUnitKind.Inspector_Lestrade:
            case ChessUnitKind.Jeremy_Bert:
                if (chessUnit.chessUnitKind == ChessUnitKind.Sergeant_Goodley)
                {
                    // Undoing Sergeant_Goodley's move also ends the call state.
                    MrJack_GameDefaultManager.Instance.GoodlayCallRole = false;
                }

                //隐藏的角色
                if (!MrJack_GameDefaultManager.Instance._usingSkillFirst)
                {
                    foreach (Transform transform in MrJack_GameDefaultManager._chessTrans)
                    {
                        if (transform.name == chess.name)
                        {
                            continue;
                        }

                        transform.GetComponent<MrJack_ChessUnit>()._interactable = false;
                        transform.GetComponent<MrJack_ChessUnit>().ChessIconStopBlink();

                        MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
                    }
                }
                else
                {
                    chessUnit.GetComponent<MrJack_ChessUnit>()._interactable = false;

                    if (((string) data["userid"]) == NetManager.Instance().userData.userid.ToString())
                    {
                        chessUnit._hexAStar.SearchRoute();

                        chessUnit.SendSearchRouteMessage();
                    }
                }

                break;
            case ChessUnitKind.Miss_Stealthy:
                chessUnit._hexAStar.SearchRoute();
                chessUnit.SendSearchRouteMessage();

                break;
            case ChessUnitKind.Sir_William_Gull:
                break;
            case ChessUnitKind.John_H_Watson:

                //隐藏角度的选择图标
                MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson/RotateAngle").gameObject.SetActive(false);
                //移动角色改变图层
                MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson").SetSiblingIndex(8);

                // Resets the highlight colour on every tile in Watson's expose list.
                foreach (Transform t in MrJack_GameDefaultManager.Instance._John_H_WastonExposeList)
                {
                    t.Find("highlight_img").GetComponent<Image>().color =
                        new Color(255f, 182f, 182f, 0.5f);
                }

                chessUnit._hexAStar.SearchRoute();
                chessUnit.SendSearchRouteMessage();
                break;
            case ChessUnitKind.Sherlock_Holmes:
                break;
        }

        // A toast naming the piece appears only while the main mask layer is showing.
        if (MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
        {
            string name = MrJack_GameMainLogic.ReturnChineseName(chessUnit.GetComponent<MrJack_ChessUnit>().chessUnitKind);
            MrJack_PanelMainUIController.Instance.ShowUIMsgBox("对手撤回了" + name + "的移动", 1f);
        }
    }

    //根据约翰角度改变卡牌的姿态
    public void RedrawWatsonAngle(int angle)
    {
        // Maps angles 30, 90, 150, 210, 270 and 330 to RotateAngle children 0–5, i.e. (angle - 30)
        // / 60; e.g. 210 selects child 3. Any other angle does nothing.
        Transform rotateAngle = MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson/RotateAngle");

        switch (angle)
        {

            case 30:
                rotateAngle.GetChild(0).GetComponent<MrJack_JohnRotateAngle>().ReceiveBtnClickMessage(); //30
                break;
            case 90:
                rotateAngle.GetChild(1).GetComponent<MrJack_JohnRotateAngle>().ReceiveBtnClickMessage(); //90
                break;
            case 150:
                rotateAngle.GetChild(2).GetComponent<MrJack_JohnRotateAngle>().ReceiveBtnClickMessage(); //150
                break;
            case 210:
                rotateAngle.GetChild(3).GetComponent<MrJack_JohnRotateAngle>().ReceiveBtnClickMessage(); //210
                break;
            case 270:
                rotateAngle.GetChild(4).GetComponent<MrJack_JohnRotateAngle>().ReceiveBtnClickMessage(); //270
                break;
            case 330:
                rotateAngle.GetChild(5).GetComponent<MrJack_JohnRotateAngle>().ReceiveBtnClickMessage(); //330
                break;
        }
    }

    /// <summary>
    /// Creates a round card by prefab name under the right bar and places it over marker
    /// rightBarCardNum of _roundBg; naming it cardName lets FinishChoose find the card by kind
    /// name.
    /// </summary>
    public void AddCardToRightBar(string cardName, int rightBarCardNum)
    {
        GameObject card = Instantiate(MrJack_GameResourcesManager.Instance().GetRoundCardPrefab(cardName));
        card.transform.SetParent(_roundCardRightBar, false);
        card.transform.position = _roundBg.GetChild(rightBarCardNum).position;
        card.name = cardName;
    }

    /// <summary>
    /// Clears the right-bar cards only at round 1 of an odd day and only if any exist.
    /// </summary>
    private void DestoryRightBarCard()
    {
        if (MrJack_GameDefaultManager.Instance.CurrentRound == 1 &&
            MrJack_GameDefaultManager.Instance.CurrentDay % 2 == 1 && _roundCardRightBar.childCount != 0)
        {
            foreach (Transform roundCard in _roundCardRightBar)
            {
                Destroy(roundCard.gameObject);
            }
        }
    }

    /// <summary>
    /// Grays the card of the turn that just ended, after CurrentDay and CurrentRound have moved on;
    /// nothing happens at odd-day round 1. Odd day: slot round - 2, so round 3 grays slot 1. Even
    /// day: slot round + childCount / 2 - 2, which with eight cards is round + 2, so round 1 grays
    /// slot 3, the odd day's last card.
    /// </summary>
    private void ShadowRightBarCard()
    {
        if (MrJack_GameDefaultManager.Instance.CurrentRound != 1 ||
            MrJack_GameDefaultManager.Instance.CurrentDay % 2 != 1)
        {
            Transform shadowRoundCard = null;

            if (MrJack_GameDefaultManager.Instance.CurrentDay % 2 == 1)
            {
                shadowRoundCard = _roundCardRightBar.GetChild(MrJack_GameDefaultManager.Instance.CurrentRound - 1 - 1);
            }
            else
            {
                shadowRoundCard =
                    _roundCardRightBar.GetChild(MrJack_GameDefaultManager.Instance.CurrentRound +
                                                _roundCardRightBar.childCount / 2 - 1 - 1);
            }

            shadowRoundCard.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
        }
    }

    /// <summary>
    /// Undoes what Start set up: the robot flag is cleared, all DOTween tweens are cleared
    /// (including any light-removal sequence with its callback), the static event handler is
    /// removed, coroutines stop, and the sleep timeout and music are restored.
    /// </summary>
    private void OnDestroy()
    {
        MrJack_GameDefaultManager.Instance.isRobotRoom = false;

        DOTween.Clear();
        MrJack_RoleCard._finishChoose -= FinishChoose;
        StopAllCoroutines();
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        if (MrJack_SoundManager.instance)
        {
            MrJack_SoundManager.instance.StopBackgroundMusic();
        }
    }

    /// <summary>
    /// Releases the queue: if another action waits it is dequeued and run after 0.5 s, with
    /// _messageExcuting left true; otherwise the flag is cleared so ReceiveMessage starts the next
    /// message itself. After an overtype-5 end the queue is null and this does nothing.
    /// </summary>
    public void EndMessageExcute()
    {
        if (_messageQueue != null)
        {
            if (_messageQueue.Count != 0)
            {
                JsonData json = _messageQueue.Dequeue();
                string userid = (string) json["userid"];
                StartCoroutine(MessageExcuteIEnumerator(json, userid, 0.5f));
            }
            else
            {
                _messageExcuting = false;
            }
        }
    }

    /// <summary>
    /// Rebuilds a full match from a gameinfo snapshot after the scene reload. Order matters: role
    /// and badges first, then the round cards, chosen-card state and turn icons, then CurrentDay
    /// and CurrentRound with the flow and mask logic, the day titles, exposure, suspect list, board
    /// pieces, lights and Watson's angle, and last the pending choice in ResetGameStatus. jack_name
    /// holds the Jack player's user id as a string.
    /// </summary>
    public void ResetGameWithData(JsonData data)
    {
        string jackName = (string) data["jack_name"];

        if (data.Keys.Contains("canoperate"))
        {
            MrJack_GameDefaultManager.Instance.Canoperate = (int)data["canoperate"];
        }

        if (jackName == NetManager.Instance().userData.userid.ToString())
        {
            MrJack_GameDefaultManager.Instance._roleKind = RoleKind.Jack;
            _left_bar.Find("UserInfoLeft/avatar/role").GetComponent<Image>().sprite = _iconPoliceGreen;
            _right_bar.Find("UserInfoRight/avatar/role").GetComponent<Image>().sprite = _iconJackGreen;
        }
        else
        {
            MrJack_GameDefaultManager.Instance._roleKind = RoleKind.Detective;
            _left_bar.Find("UserInfoLeft/avatar/role").GetComponent<Image>().sprite = _iconJackGreen;
            _right_bar.Find("UserInfoRight/avatar/role").GetComponent<Image>().sprite = _iconPoliceGreen;
        }

        List<RoomMemberData> dataList = NetManager.Instance().userData.roomMemberDataList;

        // Refreshes the opponent's name and avatar on the left bar; otherId and the vip marker are
        // not updated here.
        foreach (var memberdata in dataList)
        {
            if (memberdata.userid != NetManager.Instance().userData.userid)
            {
                Text userNameText = _left_bar.Find("UserInfoLeft/nickname/RivalNameTxt").GetComponent<Text>();
                userNameText.text = memberdata.nickName;
                Image userIcon = _left_bar.Find("UserInfoLeft/avatar/image").GetComponent<Image>();
                _left_bar.GetComponent<AsyncImageDownload>().SetAsyncImage(memberdata.iconUrl, userIcon);

                otherNickName = memberdata.nickName;
                otherIconUrl = memberdata.iconUrl;

                break;
            }
        }

        // When Jack's identity card is known, a small copy (scale 0.42) is placed under the left
        // bar's JackCard/JackRole, face up only for the Jack player.
        if (data["jack_choose_card"].GetJsonType() == JsonType.Int)
        {
            MrJack_GameDefaultManager.Instance._jackChessUnitKind = (ChessUnitKind) (int) data["jack_choose_card"];

            //暴露的角色放置在姓名处
            GameObject go =
                Instantiate(
                    MrJack_GameResourcesManager.Instance()
                        .GetInnocentCardPrefab(MrJack_GameDefaultManager.Instance._jackChessUnitKind.ToString()));
            go.name = "JackCard";

            go.transform.SetParent(_left_bar.Find("JackCard/JackRole"), false);
            go.transform.localPosition = new Vector3(0, 0, 0);
            go.transform.localScale = new Vector3(0.42f, 0.42f, 1);

            if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
            {
                go.transform.Find("back").gameObject.SetActive(false);
                go.transform.Find("front").gameObject.SetActive(true);
            }
            else
            {
                go.transform.Find("back").gameObject.SetActive(true);
                go.transform.Find("front").gameObject.SetActive(false);
            }
        }


        MrJack_GameDefaultManager.Instance._oddRoundCardList.Clear();
        MrJack_GameDefaultManager.Instance._evenRoundCardList.Clear();

        // An empty game_cards string leaves both card lists empty; otherwise exactly eight entries
        // are split as in the system_allocation_card case and ResetRoleCardList receives the day.
        if (((string) data["game_cards"]).Length > 0)
        {
            string cards = (string) data["game_cards"];

            string[] cardNum = cards.Split(',');

            if (cardNum.Length == 8)
            {
                for (int i = 0; i < cardNum.Length; i++)
                {
                    ChessUnitKind newAddedKind = (ChessUnitKind) int.Parse(cardNum[i]);

                    if (i <= 3)
                    {
                        MrJack_GameDefaultManager.Instance._oddRoundCardList.Add(newAddedKind);
                    }
                    else
                    {
                        MrJack_GameDefaultManager.Instance._evenRoundCardList.Add(newAddedKind);
                    }
                }

                MrJack_UICardListController.Instance.ResetRoleCardList((int) data["day"]);
            }
            else
            {
                throw new ArgumentOutOfRangeException();
            }
        }


        // Each entry in choosed_cards is the card chosen for turn i: the right-bar card of that
        // kind is swapped into slot i instantly, order and position, and the matching card in the
        // role list is reset with its isjack flag.
        if (data["choosed_cards"].GetJsonType() == JsonType.Array)
        {
            int cardCount = data["choosed_cards"].Count;

            Transform sampleCardListTrans =
                MrJack_UICardListController.Instance._roleCardList.transform.Find("CardList");

            for (int i = 0; i < cardCount; i++)
            {
                // Each entry is turned back into JSON text and parsed into Choosed_card.
                Choosed_card anotherCard = JsonMapper.ToObject<Choosed_card>(data["choosed_cards"][i].ToJson());

                //处理纸牌显示位置
                for (int j = 0; j < _roundCardRightBar.childCount; j++)
                {
                    ChessUnitKind kind = _roundCardRightBar.GetChild(j)
                        .GetComponent<MrJack_CardLongPressScaleTool>()
                        .chessUnitKind;

                    if ((int) kind == anotherCard.card)
                    {
                        // The slot is taken by child index i; after the swap the chosen card holds
                        // that slot and the displaced card takes its old place.
                        Transform originalCard = _roundCardRightBar.GetChild(i);
                        Transform newCard = _roundCardRightBar.GetChild(j);

                        int originalCardIndex = originalCard.GetSiblingIndex();
                        int newCardIndex = newCard.GetSiblingIndex();

                        originalCard.SetSiblingIndex(newCardIndex);
                        newCard.SetSiblingIndex(originalCardIndex);

                        Vector3 tempPos = originalCard.localPosition;

                        originalCard.localPosition = newCard.localPosition;
                        newCard.localPosition = tempPos;

                        tempPos = Vector3.zero;

                        break;
                    }
                }

                //处理纸牌的失活问题
                for (int j = 0; j < sampleCardListTrans.childCount; j++)
                {
                    ChessUnitKind kind = sampleCardListTrans.GetChild(j).GetComponent<MrJack_RoleCard>().chessUnitKind;

                    if ((int) kind == anotherCard.card)
                    {
                        Transform theSelectCardTrans = sampleCardListTrans.GetChild(j);

                        theSelectCardTrans.GetComponent<MrJack_RoleCard>().ResetRoleCard(anotherCard.isjack);
                        break;
                    }
                }


                // Slot 0 of the turn track is set to the police blue icon on each pass of this
                // loop.
                _showRound.GetChild(0).GetComponent<Image>().sprite = _iconPoliceBlue;
                
                // Earlier entries are grayed; the last one is grayed only when fewer cards were
                // chosen than 1 - day % 2 + round, which is round on odd days and round + 1 on
                // even days. Example: odd day, round 3, two entries: both gray (2 < 3); at round 2
                // with two entries the last stays bright (2 < 2 fails).
                if (i < cardCount - 1 || (i == cardCount - 1 && (cardCount < 1-(int)data["day"]%2 + (int)data["round"])))
                {
                    _roundCardRightBar.GetChild(i).GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
                }
            }


            // Marks the current turn green: odd days use slots 0–3 with police on rounds 1 and 4,
            // even days use slots 4–7 with Jack on rounds 1 and 4, the same pattern as EndRound's
            // XOR. Example: day 2 round 4 sets slot 7 to Jack green. This only runs when
            // choosed_cards is an array.
            if ((int)data["day"] % 2 == 1)
            {
                if ((int)data["round"] == 1 || (int)data["round"] == 4)
                {
                    _showRound.GetChild((int)data["round"] - 1).GetComponent<Image>().sprite =
                    _iconPoliceGreen;
                }
                else
                {
                    _showRound.GetChild((int)data["round"] - 1).GetComponent<Image>().sprite =
                    _iconJackGreen;
                }
            }
            else
            {
                if ((int)data["round"] == 1 || (int)data["round"] == 4)
                {
                    _showRound.GetChild(4 + (int)data["round"] - 1).GetComponent<Image>().sprite =
                    _iconJackGreen;
                }
                else
                {
                    _showRound.GetChild(4 + (int)data["round"] - 1).GetComponent<Image>().sprite =
                    _iconPoliceGreen;
                }
            }
        }

        // Day and round are stored before the flow and mask logic, which read them.
        MrJack_GameDefaultManager.Instance.CurrentDay = (int) data["day"];
        MrJack_GameDefaultManager.Instance.CurrentRound = (int) data["round"];

        MrJack_GameMainLogic.ResetGameFlowLogicControl(MrJack_GameDefaultManager.Instance.CurrentDay, MrJack_GameDefaultManager.Instance.CurrentRound);
        MrJack_GameMainLogic.RoundEndMaskControl();

        // (day - 1) / 2 maps days 1–2 to the first title pair through days 7–8 to the fourth; e.g.
        // day 4 gives 1, while day 9 gives 4 and throws.
        switch ((MrJack_GameDefaultManager.Instance.CurrentDay - 1) / 2)
        {
            case 0:
                _oddDayTitle.text = "第一天";
                _evenDayTitle.text = "第二天";
                break;
            case 1:
                _oddDayTitle.text = "第三天";
                _evenDayTitle.text = "第四天";
                break;
            case 2:
                _oddDayTitle.text = "第五天";
                _evenDayTitle.text = "第六天";
                break;
            case 3:
                _oddDayTitle.text = "第七天";
                _evenDayTitle.text = "第八天";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // Exposure is restored from jack_expose, both in the game logic and as the last-round
        // flag.
        if ((int) data["jack_expose"] == 0)
        {
            MrJack_GameMainLogic.ChangeExposeFlag(false);
            MrJack_GameDefaultManager.Instance._lastRoundExposeFlag = false;
        }
        else
        {
            MrJack_GameMainLogic.ChangeExposeFlag(true);
            MrJack_GameDefaultManager.Instance._lastRoundExposeFlag = true;
        }

        // With Jack's cards known, RoleChessList is rebuilt from jack_cards and the suspect list
        // is cut down to the role's saved list: if fewer than eight kinds remain, each child whose
        // kind number is missing from the list is removed and its piece grayed. The loop walks
        // backwards because DestroyImmediate removes the child at once and shifts the indices
        // after it.
        if (((string) data["jack_cards"]).Length > 0)
        {
            string cardsList = (string) data["jack_cards"];

            MrJack_GameDefaultManager.Instance.RoleChessList.Clear();

            string[] cardNum = cardsList.Split(',');

            foreach (string num in cardNum)
            {
                MrJack_GameDefaultManager.Instance.RoleChessList.Add((ChessUnitKind) int.Parse(num));
            }

            MrJack_UICardListController.Instance._innocentCardListScript.AddInnocentCard();

//          疑人名单字符状态恢复
            Transform suspectList = _left_bar.Find("Suspect/SuspectList");

            string sl = null;
            if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
            {
                sl = (string) data["jack_suspect_list"];
            }
            else
            {
                sl = (string) data["detective_suspect_list"];
            }

            string[] suspectList_list = sl.Split(',');

            if (suspectList_list.Length < 8)
            {
                for (int i = suspectList.childCount - 1; i >= 0; i--)
                {
                    ChessUnitKind kind = suspectList.GetChild(i).GetComponent<MrJack_CardLongPressScaleTool>().chessUnitKind;
                    string kindInt = ((int)kind).ToString();

                    if (Array.IndexOf(suspectList_list, kindInt) == -1)
                    {
                        DestroyImmediate(suspectList.Find(kind.ToString()).gameObject);
                        ChangeChessPic(kind);
                    }
                }
            }
        }

//      进行棋盘的初始化
        foreach (Transform chess in MrJack_GameDefaultManager._chessTrans)
        {
            // Before pieces are placed from the snapshot, police boards are reset to
            // PoliceBoardEmpty and hidden, and every other piece's current tile forgets it, so no
            // old tile links remain.
            MrJack_ChessUnit chessUnit = chess.GetComponent<MrJack_ChessUnit>();

            if (chessUnit.chessUnitKind == ChessUnitKind.PoliceBoardA ||
                chessUnit.chessUnitKind == ChessUnitKind.PoliceBoardB ||
                chessUnit.chessUnitKind == ChessUnitKind.PoliceBoardEmpty)
            {
                chessUnit.chessUnitKind = ChessUnitKind.PoliceBoardEmpty;
                chessUnit.gameObject.SetActive(false);
            }
            else
            {
                MrJack_MapUnit mp = chessUnit._standAtMapTransform.GetComponent<MrJack_MapUnit>();
                mp._standOnRole = null;
                mp._putOnObject = null;
            }
        }

        // Each location names a tile index and a piece kind number; the last piece of that kind in
        // the chess container is used. Street, well and light-holder tiles take lights and caps as
        // _putOnObject and role pieces as _standOnRole, and the piece moves onto the tile. On a
        // police-board holder, codes 19 and 20 set the holder's board piece to that kind and show
        // it fully opaque, while 21 only sets the kind and leaves it hidden.
        foreach (JsonData location in data["locations"])
        {
            CardLocation card = JsonMapper.ToObject<CardLocation>(location.ToJson());

            MrJack_MapUnit map =
                MrJack_GameDefaultManager._mapTrans.GetChild(card.map_num).GetComponent<MrJack_MapUnit>();

            MrJack_ChessUnit chess = null;

            foreach (Transform transform in MrJack_GameDefaultManager._chessTrans)
            {
                if ((int) transform.GetComponent<MrJack_ChessUnit>().chessUnitKind == card.chess_num)
                {
                    chess = transform.GetComponent<MrJack_ChessUnit>();
                }
            }

            switch (map.mapUnitKind)
            {
                case MapUnitKind.Street:
                case MapUnitKind.Well:
                case MapUnitKind.LightHolder:

                    switch (chess.chessUnitKind)
                    {
                        case ChessUnitKind.light1:
                        case ChessUnitKind.light2:
                        case ChessUnitKind.light3:
                        case ChessUnitKind.light4:
                        case ChessUnitKind.light5:
                        case ChessUnitKind.light6:

                        case ChessUnitKind.cap0:
                        case ChessUnitKind.cap1:
                            map._putOnObject = chess.gameObject;
                            break;

                        case ChessUnitKind.Sherlock_Holmes:
                        case ChessUnitKind.John_H_Watson:
                        case ChessUnitKind.Sergeant_Goodley:
                        case ChessUnitKind.John_Smith:
                        case ChessUnitKind.Inspector_Lestrade:
                        case ChessUnitKind.Miss_Stealthy:
                        case ChessUnitKind.Sir_William_Gull:
                        case ChessUnitKind.Jeremy_Bert:
                            map._standOnRole = chess.gameObject;
                            break;
                    }

                    chess.transform.localPosition = map.transform.localPosition;
                    chess.chessUnitXYZ = map.mapUnitXYZ;
                    chess._standAtMapTransform = map.transform;
                    break;
                case MapUnitKind.PoliceBoardHolder:

                    switch (card.chess_num)
                    {
                        case 19:
                        case 20:
                            map._putOnObject.GetComponent<MrJack_ChessUnit>().chessUnitKind =
                                (ChessUnitKind) card.chess_num;
                            map._putOnObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                            map._putOnObject.SetActive(true);
                            break;

                        case 21:
                            map._putOnObject.GetComponent<MrJack_ChessUnit>().chessUnitKind =
                                (ChessUnitKind) card.chess_num;
                            break;
                    }

                    break;
            }
        }

        // Lights that TakeAwayLight would have removed by this day are destroyed: day 2 drops
        // light1, day 3 light1–2, day 4 light1–3, days 5–8 light1–4.
        switch (MrJack_GameDefaultManager.Instance.CurrentDay)
        {
            case 2:
                Destroy(MrJack_GameDefaultManager._chessTrans.Find("light1").gameObject);
                break;
            case 3:
                Destroy(MrJack_GameDefaultManager._chessTrans.Find("light1").gameObject);
                Destroy(MrJack_GameDefaultManager._chessTrans.Find("light2").gameObject);
                break;
            case 4:
                Destroy(MrJack_GameDefaultManager._chessTrans.Find("light1").gameObject);
                Destroy(MrJack_GameDefaultManager._chessTrans.Find("light2").gameObject);
                Destroy(MrJack_GameDefaultManager._chessTrans.Find("light3").gameObject);
                break;
            case 5:
            case 6:
            case 7:
            case 8:
                Destroy(MrJack_GameDefaultManager._chessTrans.Find("light1").gameObject);
                Destroy(MrJack_GameDefaultManager._chessTrans.Find("light2").gameObject);
                Destroy(MrJack_GameDefaultManager._chessTrans.Find("light3").gameObject);
                Destroy(MrJack_GameDefaultManager._chessTrans.Find("light4").gameObject);
                break;
        }

//      恢复角度转换
        int angel = (int) data["john_H_Waston_angle_index"];
        // The saved angle index is restored through ReceiveResetGameMessage rather than the
        // ReceiveBtnClickMessage used for live messages.
        Transform rotateAngle = MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson/RotateAngle");
        rotateAngle.gameObject.SetActive(true);
        rotateAngle.GetChild(angel).GetComponent<MrJack_JohnRotateAngle>().ReceiveResetGameMessage();

        // Clearing _resetGameData last keeps the next scene load from restoring this snapshot
        // again.
        ResetGameStatus(data);
        _resetGameData = null;
    }

    /// <summary>
    /// Restores the step the game was waiting on, chosen by status; a non-integer status does
    /// nothing. Each case reopens the matching UI or makes the right pieces clickable and blinking.
    /// </summary>
    void ResetGameStatus(JsonData data)
    {
        if (data["status"].GetJsonType() != JsonType.Int)
        {
            return;
        }

        switch ((ResetGame_Status) (int) data["status"])
        {
            case ResetGame_Status.ServerUnknown:

                break;
            case ResetGame_Status.ChooseJackCard:
                MrJack_GameDefaultManager.Instance.Player_CMD = CMD.jack_choose_card;
                StartCoroutine(ShowInnocentCardList());

                break;
            case ResetGame_Status.ChoosePlayerCard:
                MrJack_UICardListController.Instance.ShowRoleCardList();

                break;
            // For John_Smith, Inspector_Lestrade, Jeremy_Bert, Sir_William_Gull and
            // Sergeant_Goodley the turn's piece is made clickable and clicked again to reopen the
            // skill-or-move choice; any other kind does nothing here.
            case ResetGame_Status.ChooseSkillOrMoveWindow:

                ChessUnitKind rusultKind = (ChessUnitKind) (int) data["current_round_card"];

                if (rusultKind == ChessUnitKind.John_Smith ||
                    rusultKind == ChessUnitKind.Inspector_Lestrade ||
                    rusultKind == ChessUnitKind.Jeremy_Bert ||
                    rusultKind == ChessUnitKind.Sir_William_Gull ||
                    rusultKind == ChessUnitKind.Sergeant_Goodley)
                {
                    Transform roleTrans =
                        MrJack_GameDefaultManager._chessTrans.Find(rusultKind
                            .ToString());

                    MrJack_ChessUnit chessScript = roleTrans.GetComponent<MrJack_ChessUnit>();

                    roleTrans.GetComponent<MrJack_ChessUnit>()._interactable = true;
                    chessScript.ChessClick();
                }

                break;
            case ResetGame_Status.ChooseSkillThing:

                ChessUnitKind tempKind = (ChessUnitKind) (int) data["current_round_card"];
                // move_status 1 means the piece already moved, so the skill is the second action;
                // any other value means the skill comes first and the move is still open. The
                // skill is marked unused in both cases.
                int movestatus = (int) data["move_status"];

                if (movestatus == 1)
                {
                    MrJack_GameDefaultManager.Instance._usingSkillFirst = false;
                    MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
                }
                else
                {
                    MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
                    MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = false;
                }

                MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = false;

                switch (tempKind)
                {
                    case ChessUnitKind.John_Smith:

                        // transformCount bounds the loop at the child count even when a match
                        // steps i back by one.
                        int transformCount = MrJack_GameDefaultManager._chessTrans.childCount;

                        for (int i = 0; i < MrJack_GameDefaultManager._chessTrans.childCount; i++)
                        {
                            if (transformCount == 0)
                            {
                                break;
                            }

                            MrJack_ChessUnit chessUnit = MrJack_GameDefaultManager._chessTrans.GetChild(i)
                                .GetComponent<MrJack_ChessUnit>();

                            switch (chessUnit.chessUnitKind)
                            {

                                case ChessUnitKind.light1:
                                case ChessUnitKind.light2:
                                case ChessUnitKind.light3:
                                case ChessUnitKind.light4:
                                case ChessUnitKind.light5:
                                case ChessUnitKind.light6:
                                    chessUnit.GetComponent<MrJack_ChessUnit>()._interactable = true;
                                    chessUnit.GetComponent<MrJack_ChessUnit>().ChessIconStartBlink();
                                    i--;
                                    break;

                            }

                            transformCount--;
                        }

                        break;
                    // Only police boards that are currently active become clickable.
                    case ChessUnitKind.Inspector_Lestrade:

                        int transformCount1 = MrJack_GameDefaultManager._chessTrans.childCount;

                        for (int i = 0; i < MrJack_GameDefaultManager._chessTrans.childCount; i++)
                        {
                            if (transformCount1 == 0)
                            {
                                break;
                            }

                            MrJack_ChessUnit chessUnit = MrJack_GameDefaultManager._chessTrans.GetChild(i)
                                .GetComponent<MrJack_ChessUnit>();

                            switch (chessUnit.chessUnitKind)
                            {
                                case ChessUnitKind.PoliceBoardA:
                                case ChessUnitKind.PoliceBoardB:
                                    if (chessUnit.gameObject.activeSelf)
                                    {
                                        chessUnit.GetComponent<MrJack_ChessUnit>()._interactable = true;
                                        chessUnit.GetComponent<MrJack_ChessUnit>().ChessIconStartBlink();
                                        i--;
                                    }

                                    break;
                            }

                            transformCount1--;
                        }

                        break;
                    // Caps are also moved to the end of the child list, which Unity draws last.
                    case ChessUnitKind.Jeremy_Bert:

                        int transformCount2 = MrJack_GameDefaultManager._chessTrans.childCount;

                        for (int i = 0; i < MrJack_GameDefaultManager._chessTrans.childCount; i++)
                        {
                            if (transformCount2 == 0)
                            {
                                break;
                            }

                            MrJack_ChessUnit chessUnit = MrJack_GameDefaultManager._chessTrans.GetChild(i)
                                .GetComponent<MrJack_ChessUnit>();

                            switch (chessUnit.chessUnitKind)
                            {
                                case ChessUnitKind.cap0:
                                case ChessUnitKind.cap1:
                                    chessUnit.GetComponent<MrJack_ChessUnit>()._interactable = true;
                                    chessUnit.GetComponent<MrJack_ChessUnit>().ChessIconStartBlink();
                                    chessUnit.transform.SetAsLastSibling();
                                    i--;
                                    break;
                            }

                            transformCount2--;
                        }

                        break;
                }


                break;
            // skill_status 1 means the skill was already used first, so only the move remains; the
            // move flag is cleared either way. A jackForm route is shown as jackForm only to the
            // Jack player, while the Detective gets defaultForm.
            case ResetGame_Status.MoveSearchRoute:

                HideMessageBox();

                RouteForm form = (RouteForm) (int) data["route_form"];

                ChessUnitKind finalKind = (ChessUnitKind) (int) data["current_round_card"];
                int skillstatus = (int) data["skill_status"];

                if (skillstatus == 1)
                {
                    MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
                    MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;
                }
                else
                {
                    MrJack_GameDefaultManager.Instance._usingSkillFirst = false;
                    MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = false;
                }

                MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = false;

                Transform searchRouteTrans = null;

                foreach (Transform chessTrans in MrJack_GameDefaultManager._chessTrans)
                {
                    if (chessTrans.GetComponent<MrJack_ChessUnit>().chessUnitKind == finalKind)
                    {
                        searchRouteTrans = chessTrans;

                        break;
                    }
                }

                searchRouteTrans.Find("select_effect").gameObject.SetActive(true);

                MrJack_HexAStar.ClearHighlightImage(MrJack_GameDefaultManager._routeTrans);

                string action_body = "person";

                //杰克搜路的时候转化成一般搜路路线
                if (form == RouteForm.jackForm)
                {
                    if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
                    {
                        searchRouteTrans.GetComponent<MrJack_ChessUnit>().SyncRoute(form, action_body);
                    }
                    else
                    {
                        searchRouteTrans.GetComponent<MrJack_ChessUnit>().SyncRoute(RouteForm.defaultForm, action_body);
                    }
                }
                else
                {
                    searchRouteTrans.GetComponent<MrJack_ChessUnit>().SyncRoute(form, action_body);
                }

                break;
            case ResetGame_Status.HolmesChooseInnocent:
                MrJack_UICardListController.Instance.ShowInnocentCardList();
                MrJack_GameDefaultManager.Instance.Player_CMD = CMD.holmes_choose_innocent;
                break;
            // Reopens Watson's angle picker, raises his piece in draw order and marks him as
            // moved; JohnEndChangeAngle is added to the static angle event so the next angle pick
            // reaches it.
            case ResetGame_Status.WatsonChooseSkill:
                Transform rotateAngle = MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson/RotateAngle");
                rotateAngle.gameObject.SetActive(true);
                MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson").SetSiblingIndex(100);

                MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;

                MrJack_JohnRotateAngle._johnChangeAngle += MrJack_MapUnit.JohnEndChangeAngle;

                break;
            // movenum 0–2 counts the steps of Goodley's call already used: _totalSteps = 3 -
            // movenum, e.g. 1 leaves 2. The seven other role pieces become clickable and blink,
            // and the call mode is turned on. Any other movenum leaves the state unchanged.
            case ResetGame_Status.GoodleyChooseRole:

                if (data["movenum"].GetJsonType() == JsonType.Int)
                {
                    int searchStep = (int)data["movenum"];

                    if (searchStep == 0 || searchStep == 1 || searchStep == 2)
                    {
                        MrJack_GameDefaultManager.Instance._totalSteps = 3 - ((int) data["movenum"]);

                        int transformCount3 = MrJack_GameDefaultManager._chessTrans.childCount;

                        for (int i = 0; i < MrJack_GameDefaultManager._chessTrans.childCount; i++)
                        {
                            if (transformCount3 == 0)
                            {
                                break;
                            }

                            MrJack_ChessUnit chessUnit = MrJack_GameDefaultManager._chessTrans.GetChild(i)
                                .GetComponent<MrJack_ChessUnit>();

                            switch (chessUnit.chessUnitKind)
                            {
                                case ChessUnitKind.Sherlock_Holmes:
                                case ChessUnitKind.John_H_Watson:
                                case ChessUnitKind.John_Smith:
                                case ChessUnitKind.Inspector_Lestrade:
                                case ChessUnitKind.Miss_Stealthy:
                                case ChessUnitKind.Sir_William_Gull:
                                case ChessUnitKind.Jeremy_Bert:
                                    chessUnit.GetComponent<MrJack_ChessUnit>()._interactable = true;
                                    chessUnit.GetComponent<MrJack_ChessUnit>().ChessIconStartBlink();

                                    MrJack_GameDefaultManager.Instance.GoodlayCallRole = true;

                                    i--;

                                    break;
                            }

                            transformCount3--;
                        }

                        MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
                    }
                }

                break;
            case ResetGame_Status.WaitForEnd:
                break;
        }
    }

    /// <summary>
    /// The right avatar is always the local user and the left the opponent, so each click opens the
    /// gift dialog for that side's id.
    /// </summary>
    void OnClick_RightAvatar()
    {
        CreatGiftPanel(myId);
    }

    void OnClick_LeftAvatar()
    {
        CreatGiftPanel(otherId);
    }

    /// <summary>
    /// Opens the gift dialog for userid under the main panel's popup tip node, found by a fixed
    /// hierarchy path.
    /// </summary>
    void CreatGiftPanel(int userid)
    {
        CommonFunc.ShowGiftDlg("/UIMain/Camera/Canvas/PanelMain/PanelPopupTip", userid);
    }


    /// <summary>
    /// The target is the right avatar for a gift to the local user, the left for the opponent, and
    /// the world origin for anyone else. The start is the left avatar when the sender is a room
    /// member, otherwise the screen's top-right corner (Screen.width, Screen.height).
    /// </summary>
    internal void PlayMrJackGiftAnim(ReceiveGiftData receiveGiftData)
    {
        Vector3 targetPos = Vector3.zero;
        if (receiveGiftData.targetuserid == myId)
        {
            targetPos = _rightbarAvatarBtn.transform.position;
        }
        else if (receiveGiftData.targetuserid == otherId)
        {
            targetPos = _leftbarAvatarBtn.transform.position;
        }

        int userindex = NetManager.Instance().userData.roomMemberDataList.FindIndex((RoomMemberData player) =>
        {
            return player.userid == receiveGiftData.userid;
        });
        Vector3 fromePos = userindex == -1 ? new Vector3(Screen.width, Screen.height, 0) : _leftbarAvatarBtn.transform.position;

        GiftAnimUtil.Instance().PlaySendGiftAnim(fromePos, targetPos, receiveGiftData.giftid);
    }

    /// <summary>
    /// Animates a gift sent from this client, starting at the button clicked in the gift dialog,
    /// whose GiftN/ButtonN path is built from btn_click_index. Gifts to the local user fly to the
    /// right avatar; any other target goes to the left.
    /// </summary>
    internal void StartMrJackSendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        Transform giftPanel = MrJack_PanelMainUIController.Instance.PanelPopupTip.transform.Find("ImageGift");
        GiftDlg gift_dlg = giftPanel.GetComponent<GiftDlg>();

        Transform fromAnimBtn = giftPanel.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + gift_dlg.btn_click_index + "/Button" + gift_dlg.btn_click_index).transform;
        Vector3 fromPos = fromAnimBtn.position;
        Vector3 targePos = Vector3.zero;
        if (receiveGiftData.targetuserid == myId)
        {
            targePos = _rightbarAvatarBtn.transform.position;
        }
        else
        {
            targePos = _leftbarAvatarBtn.transform.position;
        }

        GiftAnimUtil.Instance().PlayReceiveGiftAnim(fromPos, targePos, receiveGiftData.giftid);
    }
}
