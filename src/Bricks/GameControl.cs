/*
 * Runs one table of a tile-drafting board game in single-player, online, guided-tutorial and
 * history modes, building the homes, dishes and player figures from prefabs and trimming them to
 * the configured player count. ReceiveMessage filters server messages and passes them to
 * HoldAMessage. ReceiveAMessage handles one message at a time, and most of its branches finish by
 * calling InvokeCompleteMessage, some only after their animations. A turn always runs
 * PlayerChooseBrake and then PlayerPutBrake, chained through DOTween delay callbacks. Scoring
 * walks the players list in order: round scoring runs CountPlayerRoundScore →
 * CountPlayerRoundLineScore → CountMinusScore → RefreshPlayerScore, and final scoring runs
 * CountGameScore → colour, row and column bonuses → ShowGameOver. Shared fields such as state,
 * turnSeat, nextStartSeat and meSeat, together with each PlayerControl's playerBean and
 * actionBean, carry the game between these callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using DG.Tweening;
using LitJson;
using UnityEngine.UI;

namespace Bricks
{
    
    /// <summary>
    /// 单机模式游戏实体逻辑控制脚本
    /// </summary>
    public class GameControl : AlvaraGameControl
    {
        public const float animationTIme_player_disappear = 0.5f;
        public const float animationTIme_player_appear = 0.5f;
        public const float animationTIme_player_hold = 0.5f;
        public const float animationTIme_player_fly = 1f;
        /// <summary>
        /// Per-tile stagger and scale-in time in seconds. PlayerPutBrake waits i times this value
        /// before showing the i-th tile, and the walk back waits this value times the number of
        /// tiles placed.
        /// </summary>
        public const float animationTIme_showBrake = 0.2f;
        /// <summary>
        /// Time each scoring highlight takes to slide out, and later to slide back, in the round
        /// and final scoring animations.
        /// </summary>
        public const float animationTIme_brake = 0.5f;
        public const float animationTIme_score = 1f;
        public const float animationTIme_addScore = 0.5f;

        /// <summary>
        /// Moved left every frame by CloudMove and wrapped back to the right once it leaves the
        /// screen.
        /// </summary>
        public GameObject cloud;
        public GameObject starlayer;
        /// <summary>
        /// Instantiated under starlayer by RandomStar; each instance destroys itself when its frame
        /// animation ends.
        /// </summary>
        public GameObject Prefab_star;
        /// <summary>
        /// Overlay turned on when a home is tapped. Its drag and click handlers orbit the camera
        /// around touchHome and then return the camera to defaultWatchPoint.
        /// </summary>
        public GameObject layer_touch;
        public Transform defaultWatchPoint;//观察点
        /// <summary>
        /// homeWatchPoints, homePositions and the other per-seat lists are trimmed in InitGame so
        /// that the remaining entries line up index by index with homes and players.
        /// </summary>
        public List<GameObject> homeWatchPoints;
        public List<GameObject> homePositions;
        public List<GameObject> dishPositions;
        public List<GameObject> homeInfos;
        /// <summary>
        /// Indexed by tile colour (tiling 0 to 4). Every tile spawned from bean data picks its
        /// prefab here.
        /// </summary>
        public GameObject[] Prefab_Brakes;
        /// <summary>
        /// UI counterparts of Prefab_Brakes, indexed by the same colour value and shown in the dish
        /// and board pickers.
        /// </summary>
        public GameObject[] Prefab_UIBrakes;
        public GameObject Prefab_home;
        public GameObject Prefab_player;
        public GameObject Prefab_dish;
        public GameObject Prefab_deskDish;
        public GameObject Prefab_Score;
        /// <summary>
        /// Marks whoever first took from the centre dish this round. It sits in that player's floor
        /// row and costs one point in CountMinusScore.
        /// </summary>
        public GameObject nextStartFlag;
        public GameObject panel_choose;
        public GameObject view_showDish;
        public GameObject view_showBoard;
        public GameObject view_showBoard_Choosed;
        /// <summary>
        /// The five pattern-line rows of the placement board. Their callbacks pass the line index 0
        /// to 4 into ClickUIPlaceCallback.
        /// </summary>
        public List<GameObject> view_showBoard_Lines;
        /// <summary>
        /// Two-digit counter that replaces individual icons when more than five tiles of the chosen
        /// colour are picked.
        /// </summary>
        public GameObject choosedNum;//放置数量
        public GameObject btn_submit;
        public GameObject panel_gameOver;
        public AlvaraAudioPlayer audioPlayer;
        public GameObject btn_speak;
        public GameObject btn_listen;
        public GameObject watchPosition;

        public GameObject btn_surrender;
        public GameObject btn_exit;
        public GameObject view_SureExit;
        public GameObject view_SureSurrender;

        public GameObject btn_skipGuid;

        /// <summary>
        /// The shared centre pile. Non-matching tiles from regular dishes are moved onto it, and on
        /// the wire it is choiceFrom 0.
        /// </summary>
        private GameObject deskDish;
        /// <summary>
        /// One board per seat. Child 0 holds pattern-line slots in triangular order, child 1 holds
        /// the 25 wall slots in row-major order, and child 2 holds the floor slots.
        /// </summary>
        private List<GameObject> homes = new List<GameObject>();//转盘

        /// <summary>
        /// Nine are created, then trimmed to five for two players, seven for three and nine for
        /// four. Server tray index n maps to dishs[n - 1].
        /// </summary>
        private List<GameObject> dishs = new List<GameObject> ();//堆盘
        /// <summary>
        /// Once the seats are rotated, the list index equals the seat number, so players[seatnum],
        /// homes[seatnum] and homeInfos[seatnum] all refer to the same seat.
        /// </summary>
        private List<GameObject> players = new List<GameObject>();//玩家
        public List<GameObject> playersName;
        public List<GameObject> playerPositions;
        public List<GameObject> aims;
        public Sprite sprite_micOn;
        public Sprite sprite_micOff;
        public Sprite sprite_voiceOn;
        public Sprite sprite_voiceOff;
        public List<Sprite> blackNums;
        public List<Sprite> redNums;
        public Sprite whiteX;
        public Sprite sprite_bg_box;

        /// <summary>
        /// Local player state. PlayerTurn means it is my turn with no dish picked, SelfChoosing
        /// means a dish is open and a colour is pending, and Wait blocks input.
        /// </summary>
        private GameState state = GameState.Idle;//游戏状态
        /// <summary>
        /// Stays -1 for a spectator in online mode. In single mode it is picked at random by
        /// InitSingleGamePlayers.
        /// </summary>
        private int meSeat = -1;//单机游戏座位号
        /// <summary>
        /// When -1, Update stops the countdown and HighlightTurnSeat hides every frame.
        /// </summary>
        private int turnSeat = -1;//当前执行玩家的座位号
        private List<BrakeBean> brakesData;//单机模式瓷砖数据
        private GameObject me;//单机玩家
        private PlayerControl meControl;//单机模式玩家实体控制脚本
        /// <summary>
        /// Set by the first player who takes from the centre dish and cleared at each new round.
        /// StartNewRound starts the next round from this seat.
        /// </summary>
        private int nextStartSeat = -1;//指示本轮第一个执行的玩家
        private int roundNum = 1;//轮数
        /// <summary>
        /// Only written by StartNewRound. ShowGameOver uses it for its last tie-break on seat
        /// order.
        /// </summary>
        private int firstSeat;//当前第一个玩家的座位号
        private DateTime dateStart;//游戏开始时间
        private GameObject dishShowing;//正在选择瓷砖的堆盘
        /// <summary>
        /// Timestamp of the newest message processed. Anything older is skipped in ReceiveAMessage;
        /// equal timestamps are still processed.
        /// </summary>
        private long timeStamp = 0;
        /// <summary>
        /// Seconds left in the current turn. It is set from the server (213 or DataSync) and
        /// counted down in Update.
        /// </summary>
        private float timeCount;
        /// <summary>
        /// Last result parsed from message 204 or 208. ShowGameOver reads it for surrender, time,
        /// rounds, winners and rewards.
        /// </summary>
        private GameResoultBean gameResoultBean;
        /// <summary>
        /// The home whose watch point the camera moved to. Touch_Drag orbits around it.
        /// </summary>
        private GameObject touchHome;

        public Text text_winner;
        public List<GameObject> playerInfos;
        public Text text_useRound;
        public Text text_useTime;
        public Text text_exp;
        public Text text_gold;
        public Text text_forth;
        public GameObject btn_zlbh;
        public GameObject btn_zsjl;

        public GameObject btn_chat;

        public CanvasScaler canvasScaler;

        /// <summary>
        /// Radial fill and number inside the current turn seat's info frame. Both are re-pointed
        /// whenever the turn moves to another seat.
        /// </summary>
        private Image img_turn;
        private Text text_turn;

        /// <summary>
        /// Stores the two tutorial boards as JSON in SynDataBean form, one per guideIndex. It also
        /// keeps the screen awake and forces portrait orientation before Start runs.
        /// </summary>
        void Awake()
        {
            // ShowNextGuide parses entry guideIndex with JsonMapper and draws it through the same
            // SynOnline methods used for a server resync.
            guideDatas = new string[] 
            {
            "{\"playerId\":0,\"trays\":[{\"index\":1,\"tilingsNum\":4,\"tilings\":[0,0,2,3]},{\"index\":2,\"tilingsNum\":4,\"tilings\":[0,1,1,3]},{\"index\":3,\"tilingsNum\":4,\"tilings\":[0,1,3,4]},{\"index\":4,\"tilingsNum\":4,\"tilings\":[0,1,2,2]},{\"index\":5,\"tilingsNum\":4,\"tilings\":[0,1,4,3]}],\"table\":{\"index\":0,\"tilingsNum\":0,\"tilings\":null},\"currentPlayerId\":0,\"round\":0,\"timeLeft\":0,\"playerDatas\":[{\"designLines\":[{\"tilingLimit\":0,\"nowNum\":0,\"tiling\":0},{\"tilingLimit\":2,\"nowNum\":2,\"tiling\":0},{\"tilingLimit\":3,\"nowNum\":2,\"tiling\":1},{\"tilingLimit\":4,\"nowNum\":2,\"tiling\":2},{\"tilingLimit\":5,\"nowNum\":5,\"tiling\":3}],\"floorLine\":[0],\"wall\":[{\"x\":0,\"y\":0,\"tiling\":0},{\"x\":1,\"y\":2,\"tiling\":1},{\"x\":2,\"y\":4,\"tiling\":2}],\"playerId\":10000,\"score\":3},{\"designLines\":[{\"tilingLimit\":1,\"nowNum\":1,\"tiling\":3},{\"tilingLimit\":2,\"nowNum\":0,\"tiling\":0},{\"tilingLimit\":3,\"nowNum\":0,\"tiling\":0},{\"tilingLimit\":4,\"nowNum\":4,\"tiling\":1},{\"tilingLimit\":5,\"nowNum\":3,\"tiling\":0}],\"floorLine\":[2,2],\"wall\":[{\"x\":0,\"y\":1,\"tiling\":1},{\"x\":2,\"y\":4,\"tiling\":2},{\"x\":3,\"y\":2,\"tiling\":4}],\"playerId\":0,\"score\":2}]}",
            "{\"playerId\":0,\"trays\":[{\"index\":1,\"tilingsNum\":0,\"tilings\":[]},{\"index\":2,\"tilingsNum\":0,\"tilings\":[]},{\"index\":3,\"tilingsNum\":0,\"tilings\":[]},{\"index\":4,\"tilingsNum\":0,\"tilings\":[]},{\"index\":5,\"tilingsNum\":0,\"tilings\":[]}],\"table\":{\"index\":0,\"tilingsNum\":0,\"tilings\":null},\"currentPlayerId\":0,\"round\":0,\"timeLeft\":0,\"playerDatas\":[{\"designLines\":[{\"tilingLimit\":1,\"nowNum\":1,\"tiling\":3},{\"tilingLimit\":2,\"nowNum\":2,\"tiling\":0},{\"tilingLimit\":3,\"nowNum\":2,\"tiling\":1},{\"tilingLimit\":4,\"nowNum\":2,\"tiling\":3},{\"tilingLimit\":5,\"nowNum\":5,\"tiling\":2}],\"floorLine\":[0],\"wall\":[{\"x\":0,\"y\":0,\"tiling\":0},{\"x\":0,\"y\":1,\"tiling\":1},{\"x\":0,\"y\":2,\"tiling\":2},{\"x\":1,\"y\":2,\"tiling\":1},{\"x\":1,\"y\":3,\"tiling\":2},{\"x\":1,\"y\":0,\"tiling\":4},{\"x\":2,\"y\":4,\"tiling\":2},{\"x\":2,\"y\":2,\"tiling\":0},{\"x\":3,\"y\":4,\"tiling\":1},{\"x\":3,\"y\":0,\"tiling\":2},{\"x\":4,\"y\":2,\"tiling\":3},{\"x\":4,\"y\":3,\"tiling\":4}],\"playerId\":10000,\"score\":3},{\"designLines\":[{\"tilingLimit\":1,\"nowNum\":1,\"tiling\":0},{\"tilingLimit\":2,\"nowNum\":2,\"tiling\":2},{\"tilingLimit\":3,\"nowNum\":1,\"tiling\":0},{\"tilingLimit\":4,\"nowNum\":4,\"tiling\":3},{\"tilingLimit\":5,\"nowNum\":3,\"tiling\":0}],\"floorLine\":[-99],\"wall\":[{\"x\":0,\"y\":1,\"tiling\":1},{\"x\":0,\"y\":3,\"tiling\":3},{\"x\":0,\"y\":4,\"tiling\":4},{\"x\":1,\"y\":1,\"tiling\":0},{\"x\":1,\"y\":2,\"tiling\":1},{\"x\":1,\"y\":4,\"tiling\":3},{\"x\":1,\"y\":0,\"tiling\":4},{\"x\":2,\"y\":1,\"tiling\":4},{\"x\":3,\"y\":4,\"tiling\":1},{\"x\":3,\"y\":0,\"tiling\":2},{\"x\":3,\"y\":2,\"tiling\":4},{\"x\":4,\"y\":3,\"tiling\":4},{\"x\":4,\"y\":0,\"tiling\":1}],\"playerId\":0,\"score\":2}]}"
            };

            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
        }
        
        /// <summary>
        /// InitGame must run before the mode branches, because they index players, homes and
        /// homeInfos that InitGame creates and trims. The online and history branches also rotate
        /// seats through StartOnlineGame.
        /// </summary>
        void Start()
        {
            // 设置语音通话回调接口
            GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);

            mode = GameSettingControl.Instance().mode;
            // Fits the camera to a 750 by 1334 portrait reference size before any world-to-screen
            // positions are computed.
            FitMainCameraFieldViewToScreen(750, 1334, 5.431135f);
            FitCanvasScaler(canvasScaler);
            this.InitGame();
            if (GameSettingControl.Instance().mode == GameMode.Single)
            {
                btn_listen.SetActive(false);
                dateStart = DateTime.Now;
                this.InitSingleGamePlayers();
                this.ShowToast("游戏开始");
                // Delays StartSingleGame by two seconds so the start toast is visible before any
                // dish is filled.
                Invoke("StartSingleGame", 2f);
            }
            else if (GameSettingControl.Instance().mode == GameMode.Online)
            {
                // Shows the voice controller's current microphone and speaker state on the buttons
                // before seats are assigned.
                if (GVoiceController.Instance().GetMicStatus())
                {
                    btn_speak.GetComponent<Image>().sprite = sprite_micOn;
                } else
                {
                    btn_speak.GetComponent<Image>().sprite = sprite_micOff;
                }

                if (GVoiceController.Instance().GetSpeakerStatus())
                {
                    btn_listen.GetComponent<Image>().sprite = sprite_voiceOn;
                }
                else
                {
                    btn_listen.GetComponent<Image>().sprite = sprite_voiceOff;
                }
                // StartOnlineGame rotates the lists to the local seat and fills identities. If the
                // local user is not in the room list, me stays null and the user is a spectator.
                this.StartOnlineGame();
            }
            else if (GameSettingControl.Instance().mode == GameMode.Guide)
            {
                btn_chat.SetActive(false);
                btn_listen.SetActive(false);
                btn_exit.SetActive(false);
                btn_skipGuid.SetActive(true);
                this.StartGuide();
            }
            else if (GameSettingControl.Instance().mode == GameMode.History)
            {
                btn_exit.SetActive(false);
                btn_chat.SetActive(false);
                btn_listen.SetActive(false);
                this.StartOnlineGame();
            }

            // The microphone button exists only online, and the check below forces a spectator's
            // icon to off.
            btn_speak.SetActive(GameSettingControl.Instance().mode == GameMode.Online);

            if (GameSettingControl.Instance().mode == GameMode.Online && me == null)
            {
                btn_speak.GetComponent<Image>().sprite = sprite_micOff;
            }

            // Starts the star effect, which reschedules itself from RandomStar forever.
            PlayStar();
        }

        /// <summary>
        /// Kills every tween so that pending onComplete callbacks do not run against objects
        /// destroyed with the scene.
        /// </summary>
        void OnDestroy()
        {
            DOTween.KillAll(); // 清理掉所有动画
        }

        public override float GetHistoryDuration()
        {
            return 5;
        }

        /// <summary>
        /// Sets up a two-seat tutorial. The local player is seat 0 with userid 0 and the robot is
        /// seat 1 with userid 10000; SynOnlinePlayer matches these ids against playerId in
        /// guideDatas.
        /// </summary>
        private void StartGuide()
        {
            dateStart = DateTime.Now;

            guideView.SetActive(true);

            this.homeInfos[0].GetComponent<InfoControl>().num.sprite = blackNums[1];

            GameObject player = players[0];
            PlayerControl theControl = player.GetComponent<PlayerControl>();
            // The chained assignment sets both the bean's seat and meSeat to 0, so players[meSeat]
            // is the local figure during the tutorial.
            theControl.playerBean.seatnum = this.meSeat = 0;
            theControl.playerBean.userid = 0;
            theControl.playerBean.nickname = NetManager.Instance().userData.nickname;
            theControl.playerBean.iconurl = NetManager.Instance().userData.iconurl;
            me = player;
            this.meControl = player.GetComponent<PlayerControl>();
            theControl.nickName.transform.GetChild(1).GetComponent<Text>().text = theControl.playerBean.nickname;
            CircleImage iocn = this.homeInfos[0].GetComponent<InfoControl>().headIcon;
            iocn.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(theControl.playerBean.iconurl, iocn);

            this.homeInfos[1].GetComponent<InfoControl>().num.sprite = blackNums[2];

            player = players[1];
            theControl = player.GetComponent<PlayerControl>();
            theControl.playerBean.seatnum = 1;
            theControl.playerBean.userid = 10000;
            theControl.playerBean.nickname = "机器人" + 1 + "号";
            theControl.nickName.transform.GetChild(1).GetComponent<Text>().text = theControl.playerBean.nickname;

            this.ShowNextGuide();
        }

        /// <summary>
        /// A state machine driven by guideIndex, which selects the tutorial board, and guideStep,
        /// which selects the overlay. It is advanced by the continue button and by click callbacks
        /// that accept only the expected action, so every step below assumes a fixed child layout
        /// under guideView.
        /// </summary>
        private void ShowNextGuide()
        {
            switch (guideIndex)
            {
                case 0:
                    switch (guideStep)
                    {
                        case 0:
                            // Setting PlayerTurn lets ShowChooseDish switch to SelfChoosing when
                            // the learner taps the highlighted dish.
                            state = GameState.PlayerTurn;
                            guideView.transform.GetChild(0).gameObject.SetActive(true);
                            
                            // ResetData(false) keeps the names and seats set up in StartGuide and
                            // only replaces board data. ResetScene then removes every tile before
                            // the JSON board is drawn.
                            this.ResetData(false);
                            this.ResetScene();

                            SynDataBean theSynDataBean = JsonMapper.ToObject<SynDataBean>(guideDatas[guideIndex]);
                            this.SynOnlineDishs(theSynDataBean.trays);
                            this.SynOnlineDeskDish(theSynDataBean.table);
                            this.SynOnlinePlayer(theSynDataBean.playerDatas);
                            guideView.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);

                            // Converts each dish's world position to screen space and raises it by
                            // 80 pixels so the pointer sits above the dish rather than on it.
                            Vector3 dish5Pos = MainCamera.WorldToScreenPoint(this.dishs[4].transform.position);
                            dish5Pos.y = dish5Pos.y + 80;
                            guideView.transform.GetChild(0).GetChild(0).GetChild(0).transform.position = dish5Pos;

                            Vector3 dish4Pos = MainCamera.WorldToScreenPoint(this.dishs[3].transform.position);
                            dish4Pos.y = dish4Pos.y + 80;
                            guideView.transform.GetChild(0).GetChild(0).GetChild(1).transform.position = dish4Pos;

                            guideStep = 1;
                            break;
                        // Reached from ClickDishCallback, which only forwards a tap on dishs[3] at
                        // this step.
                        case 1:
                            guideView.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                            guideView.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);

                            guideStep = 2;
                            break;
                        // Reached from ClickUIBrakeCallback, which only accepts colour 2 in guide
                        // mode.
                        case 2:
                            guideView.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
                            guideView.transform.GetChild(0).GetChild(2).gameObject.SetActive(true);

                            guideStep = 3;
                            break;
                        case 3:
                            guideView.transform.GetChild(0).GetChild(2).GetChild(1).gameObject.SetActive(false);
                            guideView.transform.GetChild(0).GetChild(2).GetChild(2).gameObject.SetActive(true);

                            guideStep = 4;
                            break;
                        // Btn_click_sure calls ShowNextGuide once right away (step 4 to 5) and
                        // once more when its animations finish. The second call lands in default
                        // below.
                        case 4:
                            guideView.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
                            guideStep = 5;
                            break;
                        // Ends the first tutorial and recurses once, so the second board is drawn
                        // in the same call with guideStep 0.
                        default:
                            guideView.transform.GetChild(0).gameObject.SetActive(false);

                            guideIndex = 1;
                            guideStep = 0;
                            ShowNextGuide();
                            break;
                    }
                    break;
                case 1:
                    switch (guideStep)
                    {
                        case 0:
                            // Wait blocks dish picking, because this part of the tutorial only
                            // demonstrates scoring.
                            state = GameState.Wait;
                            guideView.transform.GetChild(1).gameObject.SetActive(true);

                            this.ResetData(false);
                            this.ResetScene();

                            SynDataBean theSynDataBean = JsonMapper.ToObject<SynDataBean>(guideDatas[guideIndex]);
                            this.SynOnlineDishs(theSynDataBean.trays);
                            this.SynOnlineDeskDish(theSynDataBean.table);
                            this.SynOnlinePlayer(theSynDataBean.playerDatas);
                            guideView.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);

                            Vector3 dish5Pos = MainCamera.WorldToScreenPoint(this.dishs[4].transform.position);
                            dish5Pos.y = dish5Pos.y + 80;
                            guideView.transform.GetChild(1).GetChild(0).GetChild(1).transform.position = dish5Pos;

                            Vector3 flagPos = MainCamera.WorldToScreenPoint(this.nextStartFlag.transform.position);
                            guideView.transform.GetChild(1).GetChild(0).GetChild(0).transform.position = flagPos;

                            guideStep = 1;
                            break;
                        // Starts round scoring over all players. In guide mode
                        // CountPlayerRoundLineScore calls ShowNextGuide again once the last
                        // player's wall has a full row, which reaches step 2.
                        case 1:
                            guideView.transform.GetChild(1).GetChild(0).gameObject.SetActive(false);

                            guideStep = 2;
                            this.StartCountTurnScore();
                            break;
                        case 2:
                            guideView.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);

                            Vector3 dishPos = MainCamera.WorldToScreenPoint(this.dishs[4].transform.position);
                            dishPos.y = dishPos.y + 80;
                            guideView.transform.GetChild(1).GetChild(0).GetChild(0).transform.position = dishPos;

                            // Places the pointer over wall cell row 1, column 2 of the local
                            // board, which must exist in the second guide board for this lookup to
                            // succeed.
                            Vector3 brakePos = MainCamera.WorldToScreenPoint(this.meControl.playerBean.playerData.collectData.brakeObjects[1,2].transform.position);
                            guideView.transform.GetChild(1).GetChild(1).GetChild(1).transform.position = brakePos;

                            guideStep = 3;
                            break;
                        // Closes the tutorial overlays and runs the final scoring chain, which
                        // ends in ShowGameOver using the elapsed time since StartGuide.
                        default:
                            guideView.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
                            guideView.transform.GetChild(1).gameObject.SetActive(false);
                            guideIndex = 0;
                            guideStep = 0;

                            guideView.SetActive(false);
                            this.StartCountScore();
                            break;
                    }
                    break;
            }
        }

        public void Btn_guideContinue_click()
        {
            this.ShowNextGuide();
        }

        /// <summary>
        /// Counts down only while a turn seat is set and time remains. When time runs out while the
        /// local player is mid-turn, CancelChoose undoes any partial pick.
        /// </summary>
        void Update()
        {
            CloudMove();
            if (turnSeat != -1 && timeCount > 0)
            {
                GameObject info = homeInfos[turnSeat];
                // True on exactly one frame, the one that crosses 5 seconds. For example, with
                // timeCount 5.01 and a frame of 0.02 s, 5.01 > 5 and 4.99 <= 5.
                if (timeCount > 5 && timeCount - Time.deltaTime <= 5)
                {
                    this.ShowToast("只剩5秒执行时间了!");
                    this.audioPlayer.playSound(this.audioPlayer.sounds[2]);
                    info.transform.GetChild(3).transform.DOShakeRotation(0.5f, new Vector3(0, 0, 30), 60, 90, false);
                }
                if (img_turn != null)
                {
                    // The fill is the fraction of the timeout left; with a 30 s timeout and 15 s
                    // remaining it is 0.5.
                    img_turn.fillAmount = timeCount / GameSettingControl.Instance().timeout;
                }
                timeCount -= Time.deltaTime;
                if (text_turn != null)
                {
                    // Rounds up so the display reads 1 until the very end; for example, 0.2 s left
                    // shows "1".
                    text_turn.text = "" + Math.Ceiling(timeCount);
                }
                if (timeCount <= 0)
                {
                    timeCount = 0;
                    if (me != null)
                    {
                        // Only a local player who is picking is interrupted. Setting Wait first
                        // means input is blocked even before CancelChoose tears the UI down.
                        if (state == GameState.PlayerTurn || state == GameState.SelfChoosing)
                        {
                            state = GameState.Wait;
                            CancelChoose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Integer Random.Range excludes the upper bound, so each burst has 1 to 4 stars.
        /// </summary>
        private void PlayStar()
        {
            RandomStar(UnityEngine.Random.Range(1, 5));
        }

        /// <summary>
        /// Stars get local positions between -300 and 299 on both axes (integer range) and scales
        /// from 0.2 to 1. Only the last star's completion schedules the next burst, so bursts never
        /// overlap.
        /// </summary>
        private void RandomStar(int num)
        {
            for(int i=0;i<num;i++)
            {
                GameObject star = GameObject.Instantiate(Prefab_star);
                star.transform.SetParent(starlayer.transform, false);
                Vector3 pos = star.transform.localPosition;
                pos.x = UnityEngine.Random.Range(-300, 300);
                pos.y = UnityEngine.Random.Range(-300, 300);
                star.transform.localPosition = pos;
                float scale = UnityEngine.Random.Range(0.2f, 1f);
                star.transform.localScale = new Vector3(scale, scale, 1);
                if (i == num - 1)
                {
                    star.GetComponent<Duel_Frame_Anim>().play_once(()=> {
                        Destroy(star);
                        // The integer range gives a delay of 5 to 9 seconds before the next
                        // PlayStar.
                        Invoke("PlayStar",UnityEngine.Random.Range(5,10));
                    });
                } else
                {
                    star.GetComponent<Duel_Frame_Anim>().play_once(() => {
                        Destroy(star);
                    });
                }
            }
        }

        /// <summary>
        /// Scrolls the cloud left at 1024/30, about 34.1 units a second. It wraps to x = 1024 once
        /// x reaches -(Screen.width + 1024); for a 750-wide screen that happens at -1774.
        /// </summary>
        private void CloudMove()
        {
            Vector3 position = cloud.transform.localPosition;
            position.x -= Time.deltaTime * 1024/30;
            if(position.x<=-(Screen.width+1024))
            {
                position.x = 1024;
            }
            cloud.transform.localPosition = position;
        }

        /// <summary>
        /// Child 3 of each info panel is the turn frame. Only the panel at turnSeat shows it, so
        /// turnSeat -1 hides them all.
        /// </summary>
        private void HighlightTurnSeat()
        {
            for (int i = 0; i < homeInfos.Count; i++)
            {
                GameObject info = homeInfos[i];
                GameObject frame = info.transform.GetChild(3).gameObject;
                frame.SetActive(i == turnSeat);
            }
        }

        /// <summary>
        /// Builds four homes, with seat 0 at 0.85 scale and the rest at 0.7, nine dishes, one
        /// centre dish and four figures, then removes whatever the player count does not use. It
        /// places everything on the scene anchors and wires the click callbacks, so it must run
        /// once before any seat rotation.
        /// </summary>
        private void InitGame()
        {
            for (int i = 0; i < 4; i++)
            {
                GameObject aHome = GameObject.Instantiate(Prefab_home);
                if (i == 0)
                {
                    aHome.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
                } else
                {
                    aHome.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                }
                homes.Add(aHome);
            }
            for (int i = 0; i < 9; i++)
            {
                GameObject aDish = GameObject.Instantiate(Prefab_dish);
                dishs.Add(aDish);
            }
            this.deskDish = GameObject.Instantiate(Prefab_deskDish);
            for (int i = 0; i < 4; i++)
            {
                GameObject player = GameObject.Instantiate(Prefab_player);
                player.transform.localScale = new Vector3(5, 5, 5);
                players.Add(player);
            }

            // Two players keep seats 0 and 2 and five dishes, three players drop seat 2 and keep
            // seven dishes, and four players keep everything.
            switch (GameSettingControl.Instance().playerNum)
            {
                case 2:
                    GameObject info1 = homeInfos[1];
                    GameObject info3 = homeInfos[3];
                    this.homeInfos.Remove(info1);
                    this.homeInfos.Remove(info3);
                    Destroy(info1);
                    Destroy(info3);
                    
                    GameObject name1 = playersName[1];
                    GameObject name3 = playersName[3];
                    this.playersName.Remove(name1);
                    this.playersName.Remove(name3);
                    Destroy(name1);
                    Destroy(name3);

                    GameObject player1 = players[1];
                    GameObject player3 = players[3];
                    this.players.Remove(player1);
                    this.players.Remove(player3);
                    Destroy(player1);
                    Destroy(player3);

                    GameObject home1 = homes[1];
                    GameObject home3 = homes[3];
                    this.homes.Remove(home1);
                    this.homes.Remove(home3);
                    Destroy(home1);
                    Destroy(home3);

                    GameObject dish5 = dishs[5];
                    GameObject dish6 = dishs[6];
                    GameObject dish7 = dishs[7];
                    GameObject dish8 = dishs[8];
                    this.dishs.Remove(dish5);
                    this.dishs.Remove(dish6);
                    this.dishs.Remove(dish7);
                    this.dishs.Remove(dish8);
                    Destroy(dish5);
                    Destroy(dish6);
                    Destroy(dish7);
                    Destroy(dish8);
                    // The anchor lists are trimmed so the rest align with the surviving objects.
                    // Four players drop the last three anchors and three players drop the first
                    // four; two players drop the last three and then indexes 1 and 3.
                    for (int i = 0; i < 3; i++)
                    {
                        GameObject pos = homePositions[homePositions.Count - 1];
                        this.homePositions.Remove(pos);
                        Destroy(pos);
                        GameObject wPos = homeWatchPoints[homeWatchPoints.Count - 1];
                        this.homeWatchPoints.Remove(wPos);
                        Destroy(wPos);

                        GameObject pos1 = playerPositions[playerPositions.Count - 1];
                        this.playerPositions.Remove(pos1);
                        Destroy(pos1);
                        GameObject aim1 = aims[aims.Count - 1];
                        this.aims.Remove(aim1);
                        Destroy(aim1);
                    }

                    GameObject pos2 = homePositions[1];
                    GameObject pos4 = homePositions[3];
                    this.homePositions.Remove(pos2);
                    this.homePositions.Remove(pos4);
                    Destroy(pos2);
                    Destroy(pos4);
                    GameObject wPos1 = homeWatchPoints[1];
                    GameObject wPos2 = homeWatchPoints[3];
                    this.homeWatchPoints.Remove(wPos1);
                    this.homeWatchPoints.Remove(wPos2);
                    Destroy(wPos1);
                    Destroy(wPos2);

                    GameObject pos1_1 = playerPositions[1];
                    GameObject pos1_2 = playerPositions[3];
                    this.playerPositions.Remove(pos1_1);
                    this.playerPositions.Remove(pos1_2);
                    Destroy(pos1_1);
                    Destroy(pos1_2);
                    GameObject aim1_1 = aims[1];
                    GameObject aim1_2 = aims[3];
                    this.aims.Remove(aim1_1);
                    this.aims.Remove(aim1_2);
                    Destroy(aim1_1);
                    Destroy(aim1_2);

                    // dishPositions holds one entry per dish plus a final one for the centre dish.
                    // For two players, the last eight entries go and then index 5 is removed four
                    // times, leaving positions 0–4 for the dishes and the old index 9 for the
                    // centre dish.
                    for (int i = 0; i < 8; i++)
                    {
                        GameObject pos5 = dishPositions[dishPositions.Count - 1];
                        this.dishPositions.Remove(pos5);
                        Destroy(pos5);
                    }
                    for (int i = 0; i < 4; i++)
                    {
                        GameObject pos5 = dishPositions[5];
                        this.dishPositions.Remove(pos5);
                        Destroy(pos5);
                    }
                    break;
                case 3:
                    GameObject info2 = homeInfos[2];
                    this.homeInfos.Remove(info2);
                    Destroy(info2);
                    GameObject name2 = playersName[2];
                    this.playersName.Remove(name2);
                    Destroy(name2);

                    GameObject player2 = players[2];
                    this.players.Remove(player2);
                    Destroy(player2);

                    GameObject home2 = homes[2];
                    this.homes.Remove(home2);
                    Destroy(home2);

                    GameObject dish7_3 = dishs[7];
                    GameObject dish8_3 = dishs[8];
                    this.dishs.Remove(dish7_3);
                    this.dishs.Remove(dish8_3);
                    Destroy(dish7_3);
                    Destroy(dish8_3);
                    // In the three-player case the first four anchors of each list are dropped, so
                    // the remaining anchors serve the three surviving seats.
                    for (int i = 0; i < 4; i++)
                    {
                        GameObject pos = homePositions[0];
                        this.homePositions.Remove(pos);
                        Destroy(pos);
                        GameObject wPos = homeWatchPoints[0];
                        this.homeWatchPoints.Remove(wPos);
                        Destroy(wPos);

                        GameObject pos1 = playerPositions[0];
                        this.playerPositions.Remove(pos1);
                        Destroy(pos1);
                        GameObject aim1 = aims[0];
                        this.aims.Remove(aim1);
                        Destroy(aim1);
                    }
                    // Dropping the first ten dish anchors leaves eight: seven dishes plus the
                    // centre dish.
                    for (int i = 0; i < 10; i++)
                    {
                        GameObject pos5 = dishPositions[0];
                        this.dishPositions.Remove(pos5);
                        Destroy(pos5);
                    }
                    break;
                case 4:
                    for (int i = 0; i < 3; i++)
                    {
                        GameObject pos = homePositions[homePositions.Count - 1];
                        this.homePositions.Remove(pos);
                        Destroy(pos);
                        GameObject wPos = homeWatchPoints[homeWatchPoints.Count - 1];
                        this.homeWatchPoints.Remove(wPos);
                        Destroy(wPos);

                        GameObject pos1 = playerPositions[playerPositions.Count - 1];
                        this.playerPositions.Remove(pos1);
                        Destroy(pos1);
                        GameObject aim1 = aims[aims.Count - 1];
                        this.aims.Remove(aim1);
                        Destroy(aim1);
                    }
                    // Keeps the first ten dish anchors: nine dishes and the centre dish.
                    for (int i = 0; i < 8; i++)
                    {
                        GameObject pos5 = dishPositions[dishPositions.Count - 1];
                        this.dishPositions.Remove(pos5);
                        Destroy(pos5);
                    }
                    break;
            }

            // Copies each seat's anchors into its HomeControl and PlayerControl. position_Idle is
            // the spot a figure returns to after each move.
            for (int i = 0; i < players.Count; i++)
            {
                homes[i].transform.position = homePositions[i].transform.position;
                HomeControl theHome = homes[i].GetComponent<HomeControl>();
                theHome.homeIndex = i;
                theHome.homeInfo = homeInfos[i];
                theHome.watchPoint = homeWatchPoints[i];

                PlayerControl theControl = players[i].GetComponent<PlayerControl>();
                players[i].transform.position = playerPositions[i].transform.position;
                theControl.position_Idle = playerPositions[i].transform.position;
                theControl.transform_Aim = aims[i].transform;
                theControl.nickName = playersName[i];
            }
            // Runs one step past the dish count so that the final index places the centre dish;
            // for five dishes, index 5 goes to deskDish.
            for (int i = 0; i <= dishs.Count; i++)
            {
                if (i == dishs.Count)
                {
                    this.deskDish.transform.position = dishPositions[i].transform.position;
                } else
                {
                    dishs[i].transform.position = dishPositions[i].transform.position;
                }
            }

            foreach (GameObject aHome in homes)
            {
                aHome.GetComponent<HomeControl>().clickCallBack = this.ClickHomeCallBack;
            }
            foreach (GameObject aDish in dishs)
            {
                aDish.GetComponent<DishControl>().clickCallBack = this.ClickDishCallback;
            }
            this.deskDish.GetComponent<DishControl>().clickCallBack = this.ClickDishCallback;

            foreach (GameObject line in this.view_showBoard_Lines)
            {
                line.GetComponent<UIPlaceControl>().clickCallBack = this.ClickUIPlaceCallback;
            }
            foreach (GameObject player in this.players)
            {
                player.GetComponent<PlayerControl>().clickCallBack = ClickPlayer;
            }
            // Binds each info panel and name tag to the player at the same index. This relies on
            // the lists still being in creation order, before MoveSelfSeat rotates players and
            // homeInfos.
            foreach (GameObject info in homeInfos)
            {
                InfoControl theInfo = info.GetComponent<InfoControl>();
                theInfo.playerControl = this.players[homeInfos.IndexOf(info)].GetComponent<PlayerControl>();
                theInfo.clickCallBack = ClickPlayer;
            }
            foreach (GameObject playerName in playersName)
            {
                InfoControl theInfo = playerName.GetComponent<InfoControl>();
                theInfo.playerControl = this.players[playersName.IndexOf(playerName)].GetComponent<PlayerControl>();
                theInfo.clickCallBack = ClickPlayer;
            }
        }

        /// <summary>
        /// Rotates homes, players and homeInfos right selfSeat times, so that index selfSeat refers
        /// to the objects built at index 0: the front, 0.85-scale home. With four seats and
        /// selfSeat 2, [0,1,2,3] becomes [3,0,1,2] and then [2,3,0,1]. Code that indexes by seat
        /// number then draws the local player in front.
        /// </summary>
        private void MoveSelfSeat(int selfSeat)
        {
            for (int i = 0; i < selfSeat; i++)
            {
                GameObject itemHome = homes[homes.Count - 1];
                homes.Remove(itemHome);
                homes.Insert(0, itemHome);

                GameObject itemPlayer = players[players.Count - 1];
                players.Remove(itemPlayer);
                players.Insert(0, itemPlayer);

                // homeInfos and players have the same length here, so this takes the last info
                // panel, matching the home and player moved above.
                GameObject itemInfo = homeInfos[players.Count - 1];
                homeInfos.Remove(itemInfo);
                homeInfos.Insert(0, itemInfo);
            }
        }

        /// <summary>
        /// Undoes MoveSelfSeat by rotating left the same number of times. With selfSeat -1 or 0
        /// nothing moves.
        /// </summary>
        private void ResetSelfSeat(int selfSeat)
        {
            for (int i = 0; i < selfSeat; i++)
            {
                GameObject itemHome = homes[0];
                homes.Remove(itemHome);
                homes.Add(itemHome);

                GameObject itemPlayer = players[0];
                players.Remove(itemPlayer);
                players.Add(itemPlayer);

                GameObject itemInfo = homeInfos[0];
                homeInfos.Remove(itemInfo);
                homeInfos.Add(itemInfo);
            }
        }

        /// <summary>
        /// Clears turn, round and pick state. When isSingleGame is true it also wipes identities
        /// and rotation: the rotation is undone before meSeat is cleared because it needs the old
        /// seat. Otherwise only each player's board data is replaced and names stay.
        /// </summary>
        private void ResetData(bool isSingleGame)
        {
            this.turnSeat = -1;
            this.timeCount = 0;
            this.HighlightTurnSeat();
            this.nextStartSeat = -1;
            this.roundNum = 1;
            if (isSingleGame)
            {
                this.state = GameState.Idle;
                this.brakesData = null;
                this.ResetSelfSeat(meSeat);
                this.meSeat = -1;
                this.me = null;
                this.meControl = null;
            }
            foreach (GameObject player in players)
            {
                PlayerControl theControl = player.GetComponent<PlayerControl>();
                if (isSingleGame)
                {
                    theControl.playerBean = new PlayerBean();
                } else
                {
                    theControl.playerBean.playerData = new PlayerDataBean();
                }

                // Destroys the tile objects a player was holding mid-action before the action bean
                // is reset, so they do not survive the reset.
                foreach (GameObject item in theControl.actionBean.dishBrakes)
                {
                    Destroy(item);
                }
                theControl.ResetActionBean();
            }
        }

        /// <summary>
        /// Empties the whole table view: it hides the panels, destroys floating score labels, UI
        /// icons, tiles in every dish slot, the centre pile and every home's pattern, wall and
        /// floor slots, and resets the score digits. Destroy takes effect at the end of the frame,
        /// so the childCount used by these loops does not shrink while they run.
        /// </summary>
        private void ResetScene()
        {
            this.panel_choose.SetActive(false);
            this.panel_gameOver.SetActive(false);
            this.view_showDish.SetActive(false);
            this.view_showBoard.SetActive(false);
            this.nextStartFlag.SetActive(false);
            for (int i = 0; i < layer_activeShow.childCount; i++)
            {
                Destroy(layer_activeShow.GetChild(i).gameObject);
            }
            ClearUIDish();
            ClearUIBoard();

            foreach(GameObject dish in this.dishs)
            {
                for (int i = 0; i < dish.transform.GetChild(0).childCount; i++)
                {
                    if(dish.transform.GetChild(0).GetChild(i).childCount>0)
                    {
                        Destroy(dish.transform.GetChild(0).GetChild(i).GetChild(0).gameObject);
                    }
                }
            }

            for (int i = 0; i < this.deskDish.transform.GetChild(0).GetChild(0).childCount; i++)
            {
                Destroy(this.deskDish.transform.GetChild(0).GetChild(0).GetChild(i).gameObject);
            }

            foreach (GameObject home in homes)
            {
                Transform waster1 = home.transform.GetChild(0);
                for (int i = 0; i < waster1.childCount; i++)
                {
                    if (waster1.GetChild(i).childCount > 0)
                    {
                        Destroy(waster1.GetChild(i).GetChild(0).gameObject);
                    }
                }

                Transform waster2 = home.transform.GetChild(1);
                for (int i = 0; i < waster2.childCount; i++)
                {
                    if (waster2.GetChild(i).childCount > 0)
                    {
                        Destroy(waster2.GetChild(i).GetChild(0).gameObject);
                    }
                }

                Transform waster3 = home.transform.GetChild(2);
                for (int i = 0; i < waster3.childCount; i++)
                {
                    if (waster3.GetChild(i).childCount > 0)
                    {
                        Destroy(waster3.GetChild(i).GetChild(0).gameObject);
                    }
                }
            }

            foreach(GameObject homeInfo in homeInfos)
            {
                InfoControl infoControl = homeInfo.GetComponent<InfoControl>();
                infoControl.score2.gameObject.SetActive(false);
                infoControl.score3.gameObject.SetActive(false);
                // Resets each panel to a single digit showing blackNums[0], with the second and
                // third digits hidden.
                infoControl.score1.GetComponent<Image>().sprite = this.blackNums[0];
            }
        }

        #region 瓷砖

        /// <summary>
        /// 更新堆盘的瓷砖分布
        /// </summary>
        private void RefreshShowUIDish()
        {
            //2. 更新UI布局
            for (int i = 0; i < view_showDish.transform.GetChild(0).childCount; i++)
            {
                // Removes the picker icons and then either closes the picker if the watched dish
                // has been emptied or redraws it from the dish's current tiles. It is called after
                // a pick animation whenever the local player had a dish open.
                Transform container = view_showDish.transform.GetChild(0).GetChild(i).GetChild(0);
                if (container.childCount > 0)
                {
                    Destroy(container.GetChild(0).gameObject);
                }
            }

            if (dishShowing.GetComponent<DishControl>().isEmpty)
            {
                this.dishShowing = null;
                this.panel_choose.SetActive(false);
                this.view_showDish.SetActive(false);
            }
            else
            {
                // ShowChooseDish also switches PlayerTurn to SelfChoosing and binds this dish as
                // the local player's choice. When this runs at the start of the local turn, a dish
                // left open becomes the chosen dish.
                this.ShowChooseDish(dishShowing);
            }
        }

        /// <summary>
        /// 玩家拿起瓷砖
        /// </summary>
        /// <param name="thePlayer"></param>
        /// <param name="actionBean"></param>
        /// <param name="finishCallBack"></param>
        private void PlayerChooseBrake(GameObject thePlayer, UserActionBean actionBean, Action finishCallBack)
        {
            //1.设置Ready状态
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            // With a null actionBean, the figure's own PlayerControl.actionBean is used, as in the
            // local submit path. Online and AI moves pass a bean of their own. The nested 0.5 s
            // steps make the whole pick take about 3 s before finishCallBack runs.
            if (actionBean == null)
            {
                actionBean = playerControl.actionBean;
            }
            playerControl.animator.SetInteger("PlayerState", 1);
            DOTween.Sequence().AppendInterval(0.5f).onComplete = () => {
                //2.搬运瓷砖至堆盘
                playerControl.animator.SetInteger("PlayerState", 2);
                thePlayer.transform.position = actionBean.dish.transform.position;
                thePlayer.transform.eulerAngles = new Vector3(0, 160, 0);
                DOTween.Sequence().AppendInterval(0.5f).onComplete = () => {
                    //3.对应堆盘的瓷砖转移至玩家，别的转移至工作堆盘
                    playerControl.animator.SetInteger("PlayerState", 0);
                    DOTween.Sequence().AppendInterval(0.5f).onComplete = () => {
                        audioPlayer.playSound(audioPlayer.sounds[4]);
                        // Centre dish: the first taker of the round gets the start marker, placed
                        // in that player's next free floor slot at index wasteBrakes.Count, and
                        // isJustGetNextStartFlag is set so CancelChoose can take it back.
                        if (actionBean.dish == deskDish)
                        {
                            if (this.nextStartSeat == -1)
                            {
                                this.nextStartSeat = playerControl.playerBean.seatnum;
                                playerControl.isNextStart = true;
                                playerControl.isJustGetNextStartFlag = true;
                                nextStartFlag.SetActive(true);
                                nextStartFlag.transform.position = homes[playerControl.playerBean.seatnum].transform.GetChild(2).GetChild(thePlayer.GetComponent<PlayerControl>().playerBean.playerData.wasteData.wasteBrakes.Count).position;
                                nextStartFlag.transform.localScale = new Vector3(0, 0, 0);
                                nextStartFlag.transform.DOScale(new Vector3(1, 1, 1), 0.5f);
                            } else
                            {
                                playerControl.isJustGetNextStartFlag = false;
                            }
                            // Only tiles of the chosen colour leave the centre pile. They are
                            // recorded in dishBrakeBeans and dishBrakes so CancelChoose can
                            // rebuild them, and bound to the figure in pick order.
                            for (int i = 0; i < actionBean.dish.transform.GetChild(0).GetChild(0).childCount; i++)
                            {
                                Transform child = actionBean.dish.transform.GetChild(0).GetChild(0).GetChild(i);
                                if (child.GetComponent<BrakeControl>().brakeBean.tiling == actionBean.brakeColor)
                                {
                                    actionBean.dishBrakeBeans.Add(child.GetComponent<BrakeControl>().brakeBean);
                                    actionBean.dishBrakes.Add(child.gameObject);
                                    child.GetComponent<BrakeControl>().BindToPlayer(thePlayer, actionBean.brakes_put.Count);
                                    actionBean.brakes_put.Add(child.gameObject);
                                }
                            }
                            // Parents are cleared only after the scan, so the child indexes walked
                            // above stay valid. After this the childCount check sees only the
                            // tiles that remain.
                            for (int i = 0; i < actionBean.brakes_put.Count; i++)
                            {
                                actionBean.brakes_put[i].transform.parent = null;
                            }
                            if (actionBean.dish.transform.GetChild(0).GetChild(0).childCount == 0)
                            {
                                actionBean.dish.GetComponent<DishControl>().isEmpty = true;
                            }
                        }
                        else
                        {
                            // Regular dish: every tile is recorded, not just the matching ones,
                            // because CancelChoose has to rebuild the whole dish. Matching tiles
                            // go to the figure and the rest move to the centre pile.
                            for (int i = 0; i < actionBean.dish.transform.GetChild(0).childCount; i++)
                            {
                                if(actionBean.dish.transform.GetChild(0).GetChild(i).childCount==0)
                                {
                                    continue;
                                }
                                Transform child = actionBean.dish.transform.GetChild(0).GetChild(i).GetChild(0);
                                actionBean.dishBrakeBeans.Add(child.GetComponent<BrakeControl>().brakeBean);
                                actionBean.dishBrakes.Add(child.gameObject);
                                if (child.GetComponent<BrakeControl>().brakeBean.tiling == actionBean.brakeColor)
                                {
                                    child.GetComponent<BrakeControl>().BindToPlayer(thePlayer, actionBean.brakes_put.Count);
                                    actionBean.brakes_put.Add(child.gameObject);
                                }
                                else
                                {
                                    child.GetComponent<BrakeControl>().dish = this.deskDish;
                                    deskDish.GetComponent<DishControl>().isEmpty = false;
                                    child.SetParent(this.deskDish.transform.GetChild(0).GetChild(0), true);
                                    // The slide into the centre pile is staggered by 0.05 s per
                                    // slot index; a tile from slot 3 starts after 0.15 s and lands
                                    // at a random offset within ±0.2.
                                    DOTween.Sequence().AppendInterval(i * 0.05f).Append(child.transform.DOLocalMove(new Vector3(0, UnityEngine.Random.Range(-0.2f, 0.2f), UnityEngine.Random.Range(-0.2f, 0.2f)), animationTIme_showBrake));
                                }
                            }
                            for (int i = 0; i < actionBean.brakes_put.Count; i++)
                            {
                                actionBean.brakes_put[i].transform.parent = null;
                            }
                            // A regular dish is always emptied by a pick, so it is marked empty
                            // without a check.
                            actionBean.dish.GetComponent<DishControl>().isEmpty = true;
                        }
                        //将瓷砖摆放到身前
                        playerControl.animator.SetInteger("PlayerState", 1);
                        DOTween.Sequence().AppendInterval(0.5f).onComplete = () => {
                            //2.搬运瓷砖至桌子
                            playerControl.animator.SetInteger("PlayerState", 2);
                            thePlayer.transform.position = playerControl.transform_Aim.position;
                            thePlayer.transform.eulerAngles = new Vector3(0, 300, 0);
                            DOTween.Sequence().AppendInterval(0.5f).onComplete = () => {
                                //3.设置等待状态
                                playerControl.animator.SetInteger("PlayerState", 0);
                                DOTween.Sequence().AppendInterval(0.5f).onComplete = () => {
                                    if (finishCallBack != null)
                                    {
                                        finishCallBack();
                                    }
                                };
                            };
                        };
                    };
                };
            };
        }

        private void PlayerPutBrake(GameObject thePlayer, UserActionBean actionBean, Action finishCallBack)
        {
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            if (actionBean == null)
            {
                actionBean = playerControl.actionBean;
            }
            //将棋子放至相应位置
            if (actionBean.putLine >= 0 && actionBean.putLine < 5)
            {
                for (int i = 0; i < actionBean.brakes_put.Count; i++)
                {
                    GameObject brake = actionBean.brakes_put[i];
                    BrakeControl theBrakeControl = brake.GetComponent<BrakeControl>();
                    theBrakeControl.RemoveBind();
                    BrakeBean theLine = playerControl.playerBean.playerData.roundData.linesNum[actionBean.putLine];
                    AlvaraAudioPlayer ap = brake.GetComponent<BrakeControl>().audioPlayer;
                    // Line k holds k + 1 tiles, so there is room while num is below putLine + 1.
                    // Extra tiles fall through to the floor branch.
                    if (theLine.num < actionBean.putLine + 1)
                    {
                        int lineBrakeOrder = 0;
                        switch (actionBean.putLine)
                        {
                            case 0:
                                break;
                            case 1:
                                lineBrakeOrder = 1;
                                break;
                            case 2:
                                lineBrakeOrder = 3;
                                break;
                            case 3:
                                lineBrakeOrder = 6;
                                break;
                            case 4:
                                lineBrakeOrder = 10;
                                break;
                        }
                        Transform parentBrake = homes[playerControl.playerBean.seatnum].transform.GetChild(0).GetChild(lineBrakeOrder + theLine.num);
                        brake.transform.rotation = new Quaternion();
                        brake.transform.localScale = Vector3.zero;
                        brake.transform.SetParent(parentBrake, false);
                        brake.transform.localPosition = Vector3.zero;
                        // Tile i appears after i × 0.2 s with its placement sound, so a batch
                        // appears one tile at a time.
                        DOTween.Sequence().AppendInterval(i * animationTIme_showBrake).AppendCallback(() => {
                            ap.playSound(ap.sounds[0]);
                        }).Append(brake.transform.DOScale(new Vector3(1, 1, 1), animationTIme_showBrake));

                        // The first tile on an empty line fixes the line's colour, which
                        // JudgePlayerPutLine then checks for later placements.
                        if (theLine.num == 0)
                        {
                            theLine.tiling = theBrakeControl.brakeBean.tiling;
                        }
                        playerControl.playerBean.playerData.roundData.lineBrakes[lineBrakeOrder + theLine.num] = brake;
                        theLine.num++;
                    }
                    else
                    {
                        // The floor holds 7 slots, and the start marker occupies one of them when
                        // held. Once full, a tile is destroyed; in single mode its bean goes back
                        // to the bag in brakesData.
                        if (playerControl.playerBean.playerData.wasteData.wasteBrakes.Count + (playerControl.isNextStart ? 1 : 0) >= 7)
                        {
                            if (GameSettingControl.Instance().mode == GameMode.Single)
                            {
                                brakesData.Add(theBrakeControl.brakeBean);
                            }
                            Destroy(brake);
                        } else
                        {
                            // The next floor slot is the number of floor tiles plus 1 if the start
                            // marker is here; with the marker and two tiles, the slot is 3.
                            Transform parentBrake = homes[playerControl.playerBean.seatnum].transform.GetChild(2).GetChild(playerControl.playerBean.playerData.wasteData.wasteBrakes.Count + (playerControl.isNextStart ? 1 : 0));
                            brake.transform.rotation = new Quaternion();
                            brake.transform.localScale = Vector3.zero;
                            brake.transform.SetParent(parentBrake, false);
                            brake.transform.localPosition = Vector3.zero;
                            DOTween.Sequence().AppendInterval(i * animationTIme_showBrake).AppendCallback(() => {
                                ap.playSound(ap.sounds[1]);
                            }).Append(brake.transform.DOScale(new Vector3(1, 1, 1), animationTIme_showBrake));
                            playerControl.playerBean.playerData.wasteData.wasteBrakes.Add(brake);
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < actionBean.brakes_put.Count; i++)
                {
                    GameObject brake = actionBean.brakes_put[i];
                    BrakeControl theBrakeControl = brake.GetComponent<BrakeControl>();
                    theBrakeControl.RemoveBind();
                    if (playerControl.playerBean.playerData.wasteData.wasteBrakes.Count + (playerControl.isNextStart ? 1 : 0) >= 7)
                    {
                        if (GameSettingControl.Instance().mode == GameMode.Single)
                        {
                            brakesData.Add(theBrakeControl.brakeBean);
                        }
                        Destroy(brake);
                    } else
                    {
                        AlvaraAudioPlayer ap = brake.GetComponent<BrakeControl>().audioPlayer;
                        Transform parentBrake = homes[playerControl.playerBean.seatnum].transform.GetChild(2).GetChild(playerControl.playerBean.playerData.wasteData.wasteBrakes.Count + (playerControl.isNextStart ? 1 : 0));
                        brake.transform.rotation = new Quaternion();
                        brake.transform.localScale = Vector3.zero;
                        brake.transform.SetParent(parentBrake, false);
                        brake.transform.localPosition = Vector3.zero;
                        DOTween.Sequence().AppendInterval(i * animationTIme_showBrake).AppendCallback(() => {
                            ap.playSound(ap.sounds[1]);
                        }).Append(brake.transform.DOScale(new Vector3(1, 1, 1), animationTIme_showBrake));
                        playerControl.playerBean.playerData.wasteData.wasteBrakes.Add(brake);
                    }
                }
            }
            //转身回桌子前
            Vector3 controlPoint = (thePlayer.transform.position + playerControl.position_Idle) / 2;
            controlPoint.x = controlPoint.x - 0.5f;
            controlPoint.z = controlPoint.z + 0.5f;
            Vector3[] path = new Vector3[] { thePlayer.transform.position, controlPoint, playerControl.position_Idle };
            playerControl.animator.SetInteger("PlayerState", 3);
            thePlayer.transform.eulerAngles = new Vector3(0, 340, 0);
            DOTween.Sequence().AppendInterval(animationTIme_showBrake * actionBean.brakes_put.Count).Append(thePlayer.transform.DOPath(path, 1, PathType.CatmullRom, PathMode.Full3D)).onComplete = () => {
                playerControl.animator.SetInteger("PlayerState", 0);
                DOTween.Sequence().Append(thePlayer.transform.DOMove(playerControl.position_Idle, 0.5f)).Join(thePlayer.transform.DORotate(playerControl.rotate_Idle.eulerAngles, 0.5f)).onComplete = () => {
                    if (finishCallBack != null)
                    {
                        finishCallBack();
                    }
                };
            };
        }
        #endregion
        
        #region 结果
        /// <summary>
        /// Round scoring starts at list index 0, and each player's chain starts the next one, so
        /// the order is the order of the players list.
        /// </summary>
        private void StartCountTurnScore()
        {
            this.CountPlayerRoundScore(players[0]);
        }

        /// <summary>
        /// Final scoring starts at list index 0 and chains to the next player in the same way as
        /// round scoring.
        /// </summary>
        private void StartCountScore()
        {
            this.CountGameScore(players[0]);
        }
        #endregion

        public void Btn_SurrenderGame()
        {
            view_SureSurrender.SetActive(true);
        }

        public void Btn_CancelSurrender_Click()
        {
            view_SureSurrender.SetActive(false);
        }

        /// <summary>
        /// Sends message code 215 to the room with the local user id as playerId. The outcome
        /// arrives later as 204 or 208 and is handled in ReceiveAMessage.
        /// </summary>
        public void Btn_SureSurrender_Click()
        {
            view_SureSurrender.SetActive(false);

            Dictionary<string, object> sendCustomMessageMap = new Dictionary<string, object>();
            sendCustomMessageMap.Add("code", 215);
            Dictionary<string, object> sendCustomBodyMap = new Dictionary<string, object>();
            sendCustomBodyMap.Add("playerId", NetManager.Instance().userData.userid);
            sendCustomMessageMap.Add("body", JsonMapper.ToJson(sendCustomBodyMap));
            NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(sendCustomMessageMap));
        }

        #region 遵循网络协议
        /// <summary>
        /// Finds the local user's seat in the room list and rotates the lists so that seat is drawn
        /// in front. A spectator matches nothing and keeps the original order.
        /// </summary>
        private void StartOnlineGame()
        {
            foreach(RoomMemberData data in NetManager.Instance().userData.roomMemberDataList)
            {
                if(data.userid == NetManager.Instance().userData.userid)
                {
                    this.MoveSelfSeat(data.seatNum);
                    break;
                }
            }
            this.RefreshOnlineGamePlayers();
        }

        /// <summary>
        /// 刷新玩家
        /// </summary>
        public void RefreshOnlineGamePlayers()
        {
            // Rebuilds each seat's identity from the room member list. The exit button is shown
            // only to spectators, and surrender only to a seated player in a two-player online
            // game.
            foreach (RoomMemberData roomMember in NetManager.Instance().userData.roomMemberDataList)
            {
                PlayerBean playerBean = new PlayerBean();
                playerBean.userid = roomMember.userid;
                playerBean.nickname = roomMember.nickName;
                playerBean.iconurl = roomMember.iconUrl;
                playerBean.seatnum = roomMember.seatNum;
                playerBean.isonline = !roomMember.offLine;
                playerBean.isvip = roomMember.isvip;
                this.RefreshplayerState(playerBean);
            }

            this.btn_exit.SetActive(GameSettingControl.Instance().mode == GameMode.Online && this.me == null);
            this.btn_surrender.SetActive(GameSettingControl.Instance().mode == GameMode.Online &&GameSettingControl.Instance().playerNum == 2 && this.me != null);
        }

        /// <summary>
        /// 刷新玩家
        /// </summary>
        /// <param name="playerBean"></param>
        private void RefreshplayerState(PlayerBean playerBean)
        {

            // Keeps the seat's current board data while replacing its identity, so an identity
            // refresh in the middle of a game does not clear the board.
            GameObject player = players[playerBean.seatnum];
            PlayerControl theControl = player.GetComponent<PlayerControl>();
            
            playerBean.playerData = theControl.playerBean.playerData;
            theControl.playerBean = playerBean;
            this.homeInfos[playerBean.seatnum].GetComponent<InfoControl>().num.sprite = this.blackNums[playerBean.seatnum + 1];
            theControl.nickName.transform.GetChild(1).GetComponent<Text>().text = playerBean.nickname;
            theControl.nickName.transform.GetChild(2).gameObject.SetActive(playerBean.isvip);
            CircleImage icon = this.homeInfos[playerBean.seatnum].GetComponent<InfoControl>().headIcon;
            icon.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(playerBean.iconurl, icon);
            theControl.nickName.transform.GetChild(0).GetChild(0).gameObject.SetActive(!playerBean.isonline);

            // The seat whose userid matches the logged-in user becomes me, which is how online
            // mode tells a seated player from a spectator.
            if (theControl.playerBean.userid == NetManager.Instance().userData.userid)
            {
                this.meSeat = playerBean.seatnum;
                this.me = player;
                this.meControl = player.GetComponent<PlayerControl>();
            }
        }

        /// <summary>
        /// 收到服务器消息
        /// </summary>
        /// <param name="message"></param>
        public void ReceiveMessage(string message)
        {
            // A cheap brace check skips text that is clearly not a JSON object before it is
            // parsed.
            if (!message.StartsWith("{") || !message.EndsWith("}"))
            {
                return;
            }
            ReceiveMessageBean theReceiveMessageBean = JsonUtility.FromJson<ReceiveMessageBean>(message);
            if (theReceiveMessageBean == null)
            {
                return;
            }
            if (!theReceiveMessageBean.fromserver)
            {
                return;
            }
            // Until a round start (201), game end (208) or full resync has arrived, everything
            // else is dropped, because the table has no state to apply it to.
            if(this.isReady == false 
                && theReceiveMessageBean.code != 201
                && theReceiveMessageBean.code != 208
                && theReceiveMessageBean.code != (int)MessageCode.DataSync)
            {
                return;
            }

            // A resync addressed to another player is ignored, since each client gets its own.
            if(theReceiveMessageBean.code == (int)MessageCode.DataSync)
            {
                SynDataBean theSynDataBean = JsonMapper.ToObject<SynDataBean>(theReceiveMessageBean.body);
                if(theSynDataBean.playerId != NetManager.Instance().userData.userid)
                {
                    return;
                }
            }
            // A resync or game end clears the queued messages first, so stale moves are not
            // replayed on top of the new state.
            if (theReceiveMessageBean.code == (int)MessageCode.DataSync
                || theReceiveMessageBean.code == 208)
            {
                this.ResetMessagesHolder ();
            }
            this.HoldAMessage(message);
        }

        /// <summary>
        /// 开始处理一条消息
        /// </summary>
        /// <param name="message"></param>
        public override void ReceiveAMessage(string message)
        {
            // Handles one queued message. A message older than the newest timestamp already
            // handled is completed at once without effect. Branches that animate release the queue
            // only when their animation chain finishes.
            base.ReceiveAMessage(message);
            ReceiveMessageBean theReceiveMessageBean = JsonUtility.FromJson<ReceiveMessageBean>(message);
            if(theReceiveMessageBean.timestamp < timeStamp)
            {
                this.InvokeCompleteMessage(0f);
                return;
            } else
            {
                this.timeStamp = theReceiveMessageBean.timestamp;
            }

            switch (theReceiveMessageBean.code)
            {
                // roundNum is shown before it is increased: the first 201 sets isReady and shows
                // the start toast, the second shows round 2 and leaves roundNum at 3.
                case 201://开始一轮游戏
                    if (roundNum == 1)
                    {
                        isReady = true;
                        this.ShowToast("游戏开始");
                    } else
                    {
                        this.ShowToast("第 " + roundNum + " 轮");
                    }
                    NewRoundBean theNewRound = JsonMapper.ToObject<NewRoundBean>(theReceiveMessageBean.body);
                    this.PrepareNewRound(theNewRound);
                    roundNum = roundNum + 1;
                    InvokeCompleteMessage(1f);
                    break;
                // Starts the named player's turn: it resets the timer to the configured timeout,
                // points the countdown at that seat's frame and sets state by whether the player
                // is local. The message completes at once.
                case 213://轮流执行
                    GameResultPlayerBean informTurnChooseData = JsonMapper.ToObject<GameResultPlayerBean>(theReceiveMessageBean.body);
                    foreach (GameObject player in players)
                    {
                        PlayerBean theBean = player.GetComponent<PlayerControl>().playerBean;
                        if (theBean.userid == informTurnChooseData.playerId)
                        {
                            this.timeCount = GameSettingControl.Instance().timeout;
                            this.turnSeat = theBean.seatnum;
                            GameObject info = homeInfos[turnSeat];
                            this.img_turn = info.transform.GetChild(3).GetChild(0).GetComponent<Image>();
                            this.text_turn = info.transform.GetChild(3).GetChild(1).GetComponent<Text>();
                            this.HighlightTurnSeat();
                            PlayerControl theControl = player.GetComponent<PlayerControl>();
                            theControl.ResetActionBean();
                            if (theBean.userid == NetManager.Instance().userData.userid)
                            {
                                this.audioPlayer.playSound(this.audioPlayer.sounds[1]);
                                state = GameState.PlayerTurn;
                                this.ShowToast("该你执行了");
                                if (dishShowing != null)
                                {
                                    this.RefreshShowUIDish();
                                }
                            } else
                            {
                                state = GameState.Wait;
                                this.ShowToast("等待" + (turnSeat + 1) + "号玩家执行");
                            }
                            InvokeCompleteMessage(0f);
                            break;
                        }
                    }
                    break;
                // For the local player's own manual choice the animation already ran in
                // Btn_click_sure, so the echo is only completed. When the server reports the move
                // as made by the robot, any local partial pick is undone and the server's move is
                // animated instead.
                case 203://玩家选择
                    ChooseResultBean theData = JsonMapper.ToObject<ChooseResultBean>(theReceiveMessageBean.body);
                    foreach (GameObject player in players)
                    {
                        PlayerControl theControl = player.GetComponent<PlayerControl>();
                        if (theControl.playerBean.userid == theData.playerId)
                        {
                            if (GameSettingControl.Instance().mode == GameMode.Online)
                            {
                                if (player == this.me)
                                {
                                    if (theData.isRobort)
                                    {
                                        CancelChoose();
                                    } else
                                    {
                                        InvokeCompleteMessage(0f);
                                        return;
                                    }
                                }
                            }
                            // PlayerMakeChoice completes the message one second after the put
                            // animation ends.
                            PlayerMakeChoice(player, theData);
                            break;
                        }
                    }
                    break;
                // Round end: the timer and highlight are cleared, and round scoring starts after
                // 1.5 s. The scoring chain completes the message after the last player, 2 s after
                // its last refresh.
                case 214://计算轮次得分
                    timeCount = 0;
                    turnSeat = -1;
                    this.HighlightTurnSeat();
                    this.ShowToast("本轮结束，开始计算得分");
                    Invoke("StartCountTurnScore", 1.5f);
                    break;
                case 204:
                    gameResoultBean = JsonMapper.ToObject<GameResoultBean>(theReceiveMessageBean.body);
                    // A nonzero surrenderPlayerId picks the toast: a spectator sees the
                    // surrendering player's seat number, the surrendering player sees their own
                    // surrender, and the other player sees that the opponent surrendered.
                    if (gameResoultBean.surrenderPlayerId != 0)
                    {
                        if(this.meSeat == -1)
                        {
                            int seat = 0;
                            for(int i=0;i<players.Count;i++)
                            {
                                GameObject player = players[i];
                                PlayerControl playerControl = player.GetComponent<PlayerControl>();
                                if(playerControl.playerBean.userid == gameResoultBean.surrenderPlayerId)
                                {
                                    seat = i;
                                    break;
                                }
                            }
                            ShowToast((seat+1) + "号玩家认输了");
                        } else if (gameResoultBean.surrenderPlayerId == NetManager.Instance().userData.userid)
                        {
                            this.ShowToast("你认输了");
                        } else
                        {
                            this.ShowToast("对方认输了");
                        }
                    }
                    timeCount = 0;
                    turnSeat = -1;
                    this.HighlightTurnSeat();
                    this.ShowToast("本轮结束，开始计算得分");
                    Invoke("StartCountTurnScore", 1.5f);
                    break;
                case 208://游戏结束
                    gameResoultBean = JsonMapper.ToObject<GameResoultBean>(theReceiveMessageBean.body);
                    timeCount = 0;
                    turnSeat = -1;
                    this.HighlightTurnSeat();
                    this.ShowGameOver();
                    break;
                // Full resync: if a game is already in progress, tweens are killed, any open
                // message box is removed, figures snap to their idle pose and board and scene are
                // cleared before redrawing from the server data.
                case (int)MessageCode.DataSync://推送场景数据，开始绘制场景
                    SynDataBean updateDataBean = JsonMapper.ToObject<SynDataBean>(theReceiveMessageBean.body);
                    if (state != GameState.Idle)
                    {
                        //1.清理搬运中的玩家，搬运过程中的堆盘
                        GameObject messageBox = GameObject.Find("messageBox");
                        if(messageBox!=null)
                        {
                            Destroy(messageBox);
                        }
                        DOTween.KillAll();
                        foreach (GameObject player in players)
                        {
                            PlayerControl playerControl = player.GetComponent<PlayerControl>();
                            player.transform.position = playerControl.position_Idle;
                            player.transform.rotation = playerControl.rotate_Idle;
                            playerControl.animator.SetInteger("PlayerState", 0);
                        }

                        this.ResetData(false);
                        this.ResetScene();
                    }
                    //2.绘制场景
                    roundNum = updateDataBean.round + 1;
                    timeCount = updateDataBean.timeLeft;
                    SynOnlineDishs(updateDataBean.trays);
                    SynOnlineDeskDish(updateDataBean.table);
                    SynOnlinePlayer(updateDataBean.playerDatas);
                    isReady = true;
                    //更新
                    bool isFind = false;
                    // Restores whose turn it is. The message is completed here only when it is
                    // someone else's turn, or, below, when no current player matches.
                    foreach (GameObject player in players)
                    {
                        PlayerControl playerControl = player.GetComponent<PlayerControl>();
                        if (playerControl.playerBean.userid == updateDataBean.currentPlayerId)
                        {
                            turnSeat = playerControl.playerBean.seatnum;
                            GameObject info = homeInfos[turnSeat];
                            img_turn = info.transform.GetChild(3).GetChild(0).GetComponent<Image>();
                            text_turn = info.transform.GetChild(3).GetChild(1).GetComponent<Text>();
                            HighlightTurnSeat();
                            if (updateDataBean.currentPlayerId == NetManager.Instance().userData.userid)
                            {
                                state = GameState.PlayerTurn;
                                this.ShowToast("该你执行了");
                            }
                            else
                            {
                                state = GameState.Wait;
                                this.ShowToast("等待" + (turnSeat + 1) + "号玩家执行");
                                InvokeCompleteMessage(0f);
                            }
                            isFind = true;
                            break;
                        }
                    }
                    if(!isFind)
                    {
                        roundNum--;
                        InvokeCompleteMessage(0f);
                    }
                    break;
                // Formats the remaining wait before surrender is allowed, using only the units
                // that are nonzero: 3725 s gives 1 hour, 2 minutes, 5 seconds, and 60 s gives just
                // 1 minute.
                case 400://允许认输时间
                    SurrenderBean theSurrenderBean = JsonMapper.ToObject<SurrenderBean>(theReceiveMessageBean.body);
                    if(theSurrenderBean.playerId == NetManager.Instance().userData.userid)
                    {
                        string showText = null;
                        int leftTime = theSurrenderBean.leftTime;
                        int hours = leftTime / 3600;
                        if (hours > 0)
                        {
                            showText = showText + hours + "小时";
                            leftTime = leftTime % 3600;
                        }
                        int minutes = leftTime / 60;
                        if(minutes>0)
                        {
                            showText = showText + minutes + "分";
                            leftTime = leftTime % 60;
                        }
                        int seconds = leftTime;
                        if(seconds>0)
                        {
                            showText = showText + seconds + "秒";
                        }
                        this.ShowToast(showText + "后才允许认输");
                    }
                    InvokeCompleteMessage(0f);
                    break;
                // In online mode a message naming the local user triggers NetManager.RecoverGame.
                // Every mode completes it at once.
                case 500:
                    if (GameSettingControl.Instance().mode == GameMode.Online)
                    {
                        Dictionary<string, int> theMap = JsonMapper.ToObject<Dictionary<string, int>>(theReceiveMessageBean.body);
                        if (theMap["playerId"] == NetManager.Instance().userData.userid)
                        {
                            NetManager.Instance().RecoverGame();
                        }
                    }
                    this.InvokeCompleteMessage(0f);
                    break;
                default:
                    InvokeCompleteMessage(0f);
                    break;
            }
        }

        /// <summary>
        /// 取消执行
        /// </summary>
        private void CancelChoose()
        {
            // Undoes the local player's partial turn. It kills all tweens, snaps the figure home,
            // closes the picker and, if tiles were already taken, destroys the moved objects and
            // rebuilds the source dish from the recorded beans.
            PlayerControl meControl = me.GetComponent<PlayerControl>();
            GameObject messageBox = GameObject.Find("messageBox");
            if(messageBox != null)
            {
                Destroy(messageBox);
            }
            DOTween.KillAll();
            me.transform.position = meControl.position_Idle;
            me.GetComponent<PlayerControl>().animator.SetInteger("PlayerState", 0);
            this.state = GameState.Wait;
            this.panel_choose.SetActive(false);

            this.view_showDish.SetActive(false);
            this.ClearUIDish();
            this.view_showBoard.SetActive(false);
            this.ClearUIBoard();

            UserActionBean theUserActionBean = meControl.actionBean;
            // dishBrakes for a regular dish also holds the tiles moved to the centre pile, so
            // destroying them removes those too and the rebuild puts every tile back in the dish.
            if(theUserActionBean.dish!=null && theUserActionBean.dishBrakeBeans.Count>0)
            {
                theUserActionBean.dish.GetComponent<DishControl>().isEmpty = false;
                foreach (GameObject item in theUserActionBean.dishBrakes)
                {
                    Destroy(item);
                }
                // Rebuilt regular-dish tiles take slots 0, 1, 2… in recorded order, so tiles that
                // were in slots 0 and 2 come back in slots 0 and 1.
                for (int i = 0; i < theUserActionBean.dishBrakeBeans.Count; i++)
                {
                    BrakeBean theBean = theUserActionBean.dishBrakeBeans[i];
                    GameObject aBrake = GameObject.Instantiate(Prefab_Brakes[theBean.tiling]);
                    GameObject parent = theUserActionBean.dish;
                    if (theUserActionBean.dish == deskDish)
                    {
                        aBrake.transform.SetParent(deskDish.transform.GetChild(0).GetChild(0), false);
                        aBrake.transform.DOLocalMove(new Vector3(0, UnityEngine.Random.Range(-0.2f, 0.2f), UnityEngine.Random.Range(-0.2f, 0.2f)), animationTIme_showBrake);
                    }
                    else
                    {
                        Transform parentTran = parent.transform.GetChild(0).GetChild(i);
                        aBrake.transform.position = Vector3.zero;
                        aBrake.transform.SetParent(parentTran, false);
                    }
                    BrakeControl theBrakeControl = aBrake.GetComponent<BrakeControl>();
                    theBrakeControl.dish = parent;
                    theBrakeControl.brakeBean = theBean;
                }
                // A marker gained by this cancelled pick is handed back, so the next taker from
                // the centre can claim it.
                if (theUserActionBean.dish == deskDish && meControl.isJustGetNextStartFlag)
                {
                    meControl.isJustGetNextStartFlag = false;
                    this.nextStartFlag.SetActive(false);
                    meControl.isNextStart = false;
                    this.nextStartSeat = -1;
                }
                meControl.ResetActionBean();
            }
        }

        /// <summary>
        /// 准备新一轮
        /// </summary>
        /// <param name="newRoundBean"></param>
        private void PrepareNewRound(NewRoundBean newRoundBean)
        {
            // Redraws each tray from a round start. A tray whose entries are all -1 is marked
            // empty and skipped; otherwise each non-negative entry becomes a tile in slot i and -1
            // leaves slot i empty.
            foreach (DishBean tray in newRoundBean.trays)
            {
                //1.依据瓷砖重绘堆盘
                bool isEmpty = true;
                foreach(int tiling in tray.tilings)
                {
                    if(tiling != -1)
                    {
                        isEmpty = false;
                    }
                }
                GameObject dish = dishs[tray.index - 1];
                dish.GetComponent<DishControl>().isEmpty = isEmpty;
                if (isEmpty)
                {
                    continue;
                } else
                {
                    dish.GetComponent<DishControl>().isEmpty = false;
                }
                for (int i = 0; i < tray.tilingsNum; i++)
                {
                    if(tray.tilings[i] == -1)
                    {
                        continue;
                    }
                    BrakeBean theBrakeBean = new BrakeBean();
                    theBrakeBean.tiling = tray.tilings[i];
                    Transform parent = dish.transform.GetChild(0).GetChild(i);
                    GameObject aBrake = GameObject.Instantiate(Prefab_Brakes[theBrakeBean.tiling]);
                    aBrake.transform.position = Vector3.zero;
                    aBrake.transform.SetParent(parent, false);
                    BrakeControl theBrakeControl = aBrake.GetComponent<BrakeControl>();
                    theBrakeControl.dish = dish;
                    theBrakeControl.brakeBean = theBrakeBean;
                }
                dish.GetComponent<DishControl>().dishBean = new DishBean
                {
                    index = tray.index,
                    tilingsNum = tray.tilingsNum,
                    tilings = tray.tilings
                };
            }
            // Clears the start-marker seat so the first taker from the centre this round gets it.
            this.nextStartSeat = -1;
        }

        /// <summary>
        /// 玩家进行抉择
        /// </summary>
        /// <param name="thePlayer"></param>
        /// <param name="chooseResultBean"></param>
        private void PlayerMakeChoice(GameObject thePlayer, ChooseResultBean chooseResultBean)
        {
            state = GameState.Wait;
            UserActionBean theUserActionBean = new UserActionBean();
            theUserActionBean.dish = chooseResultBean.choiceFrom == 0 ? deskDish : dishs[chooseResultBean.choiceFrom - 1];
            theUserActionBean.brakeColor = chooseResultBean.choiceTiling;
            theUserActionBean.putLine = chooseResultBean.choiceLine - 1;
            // Refreshes an open picker between the pick and the put, so a spectator watching that
            // dish sees it change.
            this.PlayerChooseBrake(thePlayer, theUserActionBean, ()=> {
                if (dishShowing != null)
                {
                    this.RefreshShowUIDish();
                }
                this.PlayerPutBrake(thePlayer, theUserActionBean, ()=> {
                    InvokeCompleteMessage(1f);
                });
            }); 
        }

        /// <summary>
        /// 推送场景中堆盘信息
        /// </summary>
        /// <param name="trays"></param>
        private void SynOnlineDishs(List<DishBean> trays)
        {
            // Draws server trays like PrepareNewRound but keeps the received DishBean itself on
            // the dish. Entries of -1 leave their slot empty.
            foreach (DishBean tray in trays)
            {
                //1.依据瓷砖重绘堆盘
                GameObject dish = dishs[tray.index - 1];
                bool isEmpty = true;
                foreach (int tiling in tray.tilings)
                {
                    if (tiling != -1)
                    {
                        isEmpty = false;
                    }
                }
                dish.GetComponent<DishControl>().isEmpty = isEmpty;
                dish.GetComponent<DishControl>().dishBean = tray;
                if (isEmpty)
                {
                    continue;
                }
                for (int i = 0; i < tray.tilingsNum; i++)
                {
                    if (tray.tilings[i] == -1)
                    {
                        continue;
                    }
                    BrakeBean theBrakeBean = new BrakeBean();
                    theBrakeBean.tiling = tray.tilings[i];
                    Transform parent = dish.transform.GetChild(0).GetChild(i);
                    GameObject aBrake = GameObject.Instantiate(Prefab_Brakes[theBrakeBean.tiling]);
                    aBrake.transform.position = Vector3.zero;
                    aBrake.transform.SetParent(parent, false);
                    BrakeControl theBrakeControl = aBrake.GetComponent<BrakeControl>();
                    theBrakeControl.dish = dish;
                    theBrakeControl.brakeBean = theBrakeBean;
                }
            }
        }

        /// <summary>
        /// 推送场景中转盘信息
        /// </summary>
        /// <param name="tray"></param>
        private void SynOnlineDeskDish(DishBean tray)
        {
            //1.依据瓷砖重绘堆盘
            GameObject dish = deskDish;
            // The centre dish counts as empty only when tilingsNum is 0. In that case tilings may
            // be null, because the loop never reads it.
            dish.GetComponent<DishControl>().isEmpty = tray.tilingsNum == 0;
            dish.GetComponent<DishControl>().dishBean = tray;
            
            for (int i = 0; i < tray.tilingsNum; i++)
            {
                BrakeBean theBrakeBean = new BrakeBean();
                theBrakeBean.tiling = tray.tilings[i];
                Transform parent = dish.transform.GetChild(0).GetChild(0);
                GameObject aBrake = GameObject.Instantiate(Prefab_Brakes[theBrakeBean.tiling]);
                aBrake.transform.SetParent(parent, false);
                aBrake.transform.DOLocalMove(new Vector3(0, UnityEngine.Random.Range(-0.2f, 0.2f), UnityEngine.Random.Range(-0.2f, 0.2f)), animationTIme_showBrake);
                BrakeControl theBrakeControl = aBrake.GetComponent<BrakeControl>();
                theBrakeControl.dish = dish;
                theBrakeControl.brakeBean = theBrakeBean;
            }
        }

        /// <summary>
        /// 推送玩家信息
        /// </summary>
        /// <param name="playerDatas"></param>
        private void SynOnlinePlayer(List<SynPlayerDataBean> playerDatas)
        {
            // Rebuilds each matched player's pattern lines, wall, floor and score from a resync,
            // matching on playerId against the seat's userid.
            foreach (SynPlayerDataBean playerData in playerDatas)
            {
                foreach (GameObject player in players)
                {
                    PlayerBean playerBean = player.GetComponent<PlayerControl>().playerBean;
                    if (playerData.playerId == playerBean.userid)
                    {
                        foreach (SynPlayerRoundData lineNum in playerData.designLines)
                        {
                            if (lineNum.nowNum == 0)
                            {
                                continue;
                            }
                            for (int i = 0; i < lineNum.nowNum; i++)
                            {
                                GameObject aBreak = GameObject.Instantiate(Prefab_Brakes[lineNum.tiling]);
                                BrakeBean brekBean = new BrakeBean() { tiling = lineNum.tiling };
                                aBreak.GetComponent<BrakeControl>().brakeBean = brekBean;
                                int lineBrakeOrder = 0;
                                // Server lines are keyed by capacity (tilingLimit 1 to 5), giving
                                // the same triangular offsets as in PlayerPutBrake; capacity 4
                                // starts at slot 6.
                                switch (lineNum.tilingLimit)
                                {
                                    case 1:
                                        break;
                                    case 2:
                                        lineBrakeOrder = 1;
                                        break;
                                    case 3:
                                        lineBrakeOrder = 3;
                                        break;
                                    case 4:
                                        lineBrakeOrder = 6;
                                        break;
                                    case 5:
                                        lineBrakeOrder = 10;
                                        break;
                                }
                                Transform parentBrake = homes[playerBean.seatnum].transform.GetChild(0).GetChild(lineBrakeOrder + i);
                                aBreak.transform.rotation = new Quaternion();
                                aBreak.transform.localScale = new Vector3(1, 1, 1);
                                aBreak.transform.SetParent(parentBrake, false);
                                aBreak.transform.localPosition = Vector3.zero;
                                playerBean.playerData.roundData.lineBrakes[lineBrakeOrder + i] = aBreak;
                            }
                            // Line index is capacity minus 1, so a line with tilingLimit 3 and
                            // nowNum 2 sets linesNum[2] to two tiles of that colour.
                            playerBean.playerData.roundData.linesNum[lineNum.tilingLimit - 1].tiling = lineNum.tiling;
                            playerBean.playerData.roundData.linesNum[lineNum.tilingLimit - 1].num = lineNum.nowNum;
                        }
                        // The server's x is the wall row and y the column: the object is stored at
                        // [x, y] and in slot y + x × 5. The bean gets them swapped so bean.x is
                        // the column and bean.y the row, the same convention
                        // CountPlayerRoundLineScore writes and CountColorScore reads.
                        foreach (SynPlayerCollectionData brake in playerData.wall)
                        {
                            GameObject aBreak = GameObject.Instantiate(Prefab_Brakes[brake.tiling]);
                            BrakeBean brekBean = new BrakeBean() { tiling = brake.tiling };
                            aBreak.GetComponent<BrakeControl>().brakeBean = brekBean;
                            playerBean.playerData.collectData.brakeObjects[brake.x, brake.y] = aBreak;
                            brekBean.x = brake.y;
                            brekBean.y = brake.x;
                            playerBean.playerData.collectData.breakBeans.Add(brekBean);
                            Transform parentBrake = homes[playerBean.seatnum].transform.GetChild(1).GetChild(brake.y + brake.x * 5);
                            aBreak.transform.rotation = new Quaternion();
                            aBreak.transform.localScale = new Vector3(1, 1, 1);
                            aBreak.transform.SetParent(parentBrake, false);
                            aBreak.transform.localPosition = Vector3.zero;
                        }
                        for (int i = 0; i < playerData.floorLine.Count; i++)
                        {
                            int breakTilling = playerData.floorLine[i];
                            // -99 marks the start marker's floor slot rather than a tile colour,
                            // so the marker is placed in slot i and the player is flagged as next
                            // starter.
                            if (breakTilling == -99)
                            {
                                this.nextStartSeat = playerBean.seatnum;
                                player.GetComponent<PlayerControl>().isNextStart = true;
                                this.nextStartFlag.SetActive(true);
                                nextStartFlag.transform.position = homes[playerBean.seatnum].transform.GetChild(2).GetChild(i).position;
                            } else
                            {
                                GameObject aBreak = GameObject.Instantiate(Prefab_Brakes[breakTilling]);
                                BrakeBean brekBean = new BrakeBean() { tiling = breakTilling };
                                aBreak.GetComponent<BrakeControl>().brakeBean = brekBean;
                                Transform parentBrake = homes[playerBean.seatnum].transform.GetChild(2).GetChild(i);
                                aBreak.transform.rotation = new Quaternion();
                                aBreak.transform.SetParent(parentBrake, false);
                                aBreak.transform.localPosition = Vector3.zero;
                                playerBean.playerData.wasteData.wasteBrakes.Add(aBreak);
                            }
                        }
                        playerBean.playerData.score = playerData.score;
                        InfoControl info = homeInfos[playerBean.seatnum].GetComponent<InfoControl>();
                        // Splits the score into red digit sprites: 123 shows 1, 2, 3 and 47 shows
                        // 4, 7 with the third digit hidden.
                        if(playerBean.playerData.score>99)
                        {
                            info.score2.gameObject.SetActive(true);
                            info.score3.gameObject.SetActive(true);
                            int hundrons = playerBean.playerData.score / 100;
                            int dozens = (playerBean.playerData.score % 100) / 10;
                            int units = playerBean.playerData.score % 10;
                            info.score1.GetComponent<Image>().sprite = this.redNums[hundrons];
                            info.score2.GetComponent<Image>().sprite = this.redNums[dozens];
                            info.score3.GetComponent<Image>().sprite = this.redNums[units];
                        } else if(playerBean.playerData.score > 9)
                        {
                            info.score2.gameObject.SetActive(true);
                            info.score3.gameObject.SetActive(false);
                            int dozens = playerBean.playerData.score / 10;
                            int units = playerBean.playerData.score % 10;
                            info.score1.GetComponent<Image>().sprite = this.redNums[dozens];
                            info.score2.GetComponent<Image>().sprite = this.redNums[units];
                        } else
                        {
                            info.score2.gameObject.SetActive(false);
                            info.score3.gameObject.SetActive(false);
                            info.score1.GetComponent<Image>().sprite = this.redNums[playerBean.playerData.score];
                        }
                        break;
                    }
                }
            }
        }
        #endregion

        #region 单机游戏流程
        /// <summary>
        /// 开始游戏
        /// </summary>
        private void StartSingleGame()
        {
            // Builds and shuffles the bag, fills the dishes and hands the first turn to seat 0
            // after one second.
            this.InitSingleGameBrakeData();
            this.InitSingleNewRoundDishs();
            this.turnSeat = 0;
            Invoke("StartPlayerTurn",1f);
        }

        /// <summary>
        /// 初始化玩家
        /// </summary>
        private void InitSingleGamePlayers()
        {
            // Integer Random.Range picks a seat from 0 to playerNum - 1, which is then rotated to
            // the front. Robots get userid 10000 + seat and a numbered name.
            this.meSeat = UnityEngine.Random.Range(0, GameSettingControl.Instance().playerNum);
            this.MoveSelfSeat(meSeat);
            for (int i = 0; i < players.Count; i++)
            {
                this.homeInfos[i].GetComponent<InfoControl>().num.sprite = this.blackNums[i + 1];
                GameObject player = players[i];
                PlayerControl theControl = player.GetComponent<PlayerControl>();
                theControl.playerBean.seatnum = i;
                if (theControl.playerBean.seatnum == meSeat)
                {
                    theControl.playerBean.userid = NetManager.Instance().userData.userid;
                    theControl.playerBean.nickname = NetManager.Instance().userData.nickname;
                    theControl.playerBean.iconurl = NetManager.Instance().userData.iconurl;
                    theControl.playerBean.isvip = NetManager.Instance().userData.isvip;
                    me = player;
                    this.meControl = player.GetComponent<PlayerControl>();
                    theControl.nickName.transform.GetChild(1).GetComponent<Text>().text = theControl.playerBean.nickname;
                    theControl.nickName.transform.GetChild(2).gameObject.SetActive(theControl.playerBean.isvip);
                    CircleImage icon = this.homeInfos[meSeat].GetComponent<InfoControl>().headIcon;
                    icon.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(theControl.playerBean.iconurl, icon);
                } else
                {
                    theControl.playerBean.userid = 10000 + i;
                    theControl.playerBean.nickname = "机器人" + (i + 1) + "号";
                    theControl.nickName.transform.GetChild(1).GetComponent<Text>().text = theControl.playerBean.nickname;
                }
            }
        }

        /// <summary>
        /// 创建单机游戏瓷砖牌堆
        /// </summary>
        private void InitSingleGameBrakeData()
        {
            // Builds a bag of 100 tiles, 20 of each of the five colours, mixes it with 100 random
            // pair swaps, and wraps each value in a BrakeBean.
            List<int> tempBrakeList = new List<int>();
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 20; j++)
                {
                    tempBrakeList.Add(i);
                }
            }
            for (int i = 0; i < 100; i++)
            {
                int index1 = UnityEngine.Random.Range(0, 100);
                int index2 = UnityEngine.Random.Range(0, 100);
                int temp = tempBrakeList[index1];
                tempBrakeList[index1] = tempBrakeList[index2];
                tempBrakeList[index2] = temp;
            }
            brakesData = new List<BrakeBean>();
            for (int i = 0; i < tempBrakeList.Count; i++)
            {
                brakesData.Add(new BrakeBean { tiling = tempBrakeList[i] });
            }
        }

        /// <summary>
        /// 准备新一轮堆盘
        /// </summary>
        void InitSingleNewRoundDishs()
        {
            // Fills dishes in list order from the bag and stops once the bag runs out, leaving
            // later dishes untouched.
            foreach (GameObject dish in dishs)
            {
                if (brakesData.Count == 0)
                {
                    break;
                }
                AddBrakeForDish(dish);
            }
        }

        /// <summary>
        /// 为堆盘添加瓷砖
        /// </summary>
        /// <param name="theDish"></param>
        void AddBrakeForDish(GameObject theDish)
        {
            // The dish is flagged non-empty before filling. InitSingleNewRoundDishs only calls
            // this while the bag holds a tile, so at least one is placed. Tiles are drawn from the
            // front of brakesData, one per slot.
            theDish.GetComponent<DishControl>().isEmpty = false;
            for (int i = 0; i < theDish.transform.GetChild(0).transform.childCount; i++)
            {
                if (brakesData.Count == 0)
                {
                    break;
                }
                BrakeBean theBrakeBean = brakesData[0];
                brakesData.Remove(theBrakeBean);
                Transform parent = theDish.transform.GetChild(0).GetChild(i);
                GameObject aBrake = GameObject.Instantiate(Prefab_Brakes[theBrakeBean.tiling]);
                aBrake.transform.position = Vector3.zero;
                aBrake.transform.SetParent(parent, false);
                BrakeControl theBrakeControl = aBrake.GetComponent<BrakeControl>();
                theBrakeControl.dish = theDish;
                theBrakeControl.brakeBean = theBrakeBean;
            }
        }

        /// <summary>
        /// 玩家开始执行操作
        /// </summary>
        private void StartPlayerTurn()
        {
            // Starts the turn for turnSeat. timeCount is not set on this path, so Update shows no
            // countdown in single mode.
            this.HighlightTurnSeat();
            GameObject player = players[turnSeat];
            PlayerControl theControl = player.GetComponent<PlayerControl>();
            UserActionBean theUserActionBean = theControl.actionBean;
            theControl.ResetActionBean();
            if (theControl != null)
            {
                // The local player just waits in PlayerTurn; an open picker is redrawn, which also
                // binds that dish as the choice.
                if (me == player)
                {
                    this.audioPlayer.playSound(this.audioPlayer.sounds[1]);
                    this.ShowToast("轮你了");
                    this.state = GameState.PlayerTurn;
                    if (this.dishShowing != null)
                    {
                        this.RefreshShowUIDish();
                    }
                }
                else
                {
                    this.state = GameState.Wait;
                    // A robot picks a dish and colour from AIControl, then after the pick
                    // animation picks a line using the number of tiles it actually took.
                    ChooseResultBean theChooseResult = AIControl.Instance().ComputDishToChoose(player, dishs, deskDish);
                    theUserActionBean.dish = theChooseResult.dish;
                    theUserActionBean.brakeColor = theChooseResult.choiceTiling;
                    this.PlayerChooseBrake(players[turnSeat], theUserActionBean, ()=> {
                        theUserActionBean.putLine = AIControl.Instance().ComputLineToPut(player, theUserActionBean.brakeColor, theUserActionBean.brakes_put.Count);
                        if (this.dishShowing != null)
                        {
                            this.RefreshShowUIDish();
                        }
                        // Passing null makes PlayerPutBrake read the robot's own actionBean, the
                        // same object filled in above.
                        this.PlayerPutBrake(player, null, () => {
                            //判断是否一轮结束
                            if (this.JudgeTurnEnd())
                            {
                                this.turnSeat = -1;
                                this.HighlightTurnSeat();
                                this.ShowToast("本轮结束，开始计算得分");
                                this.Invoke("StartCountTurnScore", 1.5f);
                            }
                            else
                            {
                                this.NextPlayerChoose();
                            }
                        });
                    });
                }
            }
        }

        /// <summary>
        /// 下一个玩家选择瓷砖
        /// </summary>
        void NextPlayerChoose()
        {
            // Advances clockwise and wraps; with three players, seat 2 is followed by seat 0.
            this.turnSeat++;
            if (turnSeat == GameSettingControl.Instance().playerNum)
            {
                this.turnSeat = 0;
            }
            this.StartPlayerTurn();
        }


        /// <summary>
        /// 开始新一轮游戏
        /// </summary>
        private void StartNewRound()
        {
            // Refills dishes from the bag and starts the round with the player who took the start
            // marker, after one second.
            this.InitSingleNewRoundDishs();
            this.turnSeat = this.nextStartSeat;
            this.firstSeat = this.nextStartSeat;
            this.nextStartSeat = -1;
            this.Invoke("StartPlayerTurn", 1f);
        }
        #endregion

        #region 场景元素事件监听
        /// <summary>
        /// 点击座位响应
        /// </summary>
        /// <param name="theHome"></param>
        private void ClickHomeCallBack(HomeControl theHome)
        {
            // Ignored in guide mode. Otherwise the camera moves to the home's watch point over 0.3
            // s, and the touch overlay is enabled so drags orbit the home and a tap returns the
            // camera.
            if(GameSettingControl.Instance().mode == GameMode.Guide)
            {
                return;
            }
            this.layer_touch.SetActive(true);
            MainCamera.transform.DOMove(theHome.watchPoint.transform.position, 0.3f);
            MainCamera.transform.DORotate(theHome.watchPoint.transform.rotation.eulerAngles, 0.3f);
            this.touchHome = theHome.gameObject;
        }
        /// <summary>
        /// 点击堆盘响应
        /// </summary>
        /// <param name="theDish"></param>
        private void ClickDishCallback(DishControl theDish)
        {
            // In guide mode only a tap on dishs[3] during the first tutorial's step 1 passes
            // through, after advancing the guide.
            if (GameSettingControl.Instance().mode == GameMode.Guide)
            {
                if(guideIndex == 0 && guideStep == 1 && theDish.gameObject == dishs[3])
                {
                    ShowNextGuide();
                }
                else
                {
                    return;
                }
            }

            this.ShowChooseDish(theDish.gameObject);
        }
        /// <summary>
        /// 点击颜色块响应
        /// </summary>
        /// <param name="theColor"></param>
        private void ClickUIBrakeCallback(int theColor)
        {
            // A colour can only be chosen while a dish is open on the local turn (SelfChoosing),
            // and never in history mode. Guide mode accepts colour 2 only.
            if(GameSettingControl.Instance().mode == GameMode.History)
            {
                return;
            }
            if (state != GameState.SelfChoosing)
            {
                return;
            }
            if (GameSettingControl.Instance().mode == GameMode.Guide)
            {
                if(theColor == 2)
                {
                    ShowNextGuide();
                } else
                {
                    return;
                }
            }
            this.meControl.actionBean.brakeColor = theColor;
            this.view_showDish.SetActive(false);
            // Crosses out with whiteX every line where this colour may not go, according to
            // JudgePlayerPutLine.
            for (int i = 0; i < 5; i++)
            {
                if (!this.JudgePlayerPutLine(this.players[this.meSeat], theColor, i))
                {
                    for (int k = 0; k < view_showBoard_Lines[i].transform.childCount; k++)
                    {
                        view_showBoard_Lines[i].transform.GetChild(k).GetComponent<Image>().sprite = whiteX;
                    }
                }
            }
            // Counts tiles of the chosen colour in the chosen dish: centre tiles sit under one
            // container, and regular dish tiles sit one per slot with empty slots skipped.
            int num = 0;
            if (deskDish == meControl.actionBean.dish)
            {
                for (int i = 0; i < meControl.actionBean.dish.transform.GetChild(0).GetChild(0).childCount; i++)
                {
                    Transform aBrake = meControl.actionBean.dish.transform.GetChild(0).GetChild(0).GetChild(i);
                    if (aBrake.GetComponent<BrakeControl>().brakeBean.tiling == theColor)
                    {
                        num++;
                    }
                }
            }
            else
            {
                for (int i = 0; i < meControl.actionBean.dish.transform.GetChild(0).childCount; i++)
                {
                    if (meControl.actionBean.dish.transform.GetChild(0).GetChild(i).childCount == 0)
                    {
                        continue;
                    }
                    Transform aBrake = meControl.actionBean.dish.transform.GetChild(0).GetChild(i).GetChild(0);
                    if (aBrake.GetComponent<BrakeControl>().brakeBean.tiling == theColor)
                    {
                        num++;
                    }
                }
            }
            // More than five tiles show one icon plus a number, since the picked area has fewer
            // slots: 12 shows digits 1 and 2, and 7 shows a single 7 in the first digit image.
            if (num > 5)
            {
                GameObject target = GameObject.Instantiate(Prefab_UIBrakes[theColor]);
                Transform container = view_showBoard_Choosed.transform.GetChild(0);
                target.transform.SetParent(container, false);
                this.choosedNum.SetActive(true);
                GameObject dozens = choosedNum.transform.GetChild(0).gameObject;
                GameObject units = choosedNum.transform.GetChild(1).gameObject;
                int theDozens = num / 10;
                int theUnits = num % 10;
                if (theDozens > 0)
                {
                    dozens.GetComponent<Image>().sprite = blackNums[theDozens];
                    units.SetActive(true);
                    units.GetComponent<Image>().sprite = blackNums[theUnits];
                }
                else
                {
                    dozens.GetComponent<Image>().sprite = blackNums[theUnits];
                    units.SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < num; i++)
                {
                    GameObject target = GameObject.Instantiate(Prefab_UIBrakes[theColor]);
                    Transform container = view_showBoard_Choosed.transform.GetChild(i);
                    target.transform.SetParent(container, false);
                }
            }

            // Fills each board row with icons for the tiles already on that pattern line; child 0
            // of each icon is turned on to mark them as existing.
            for(int i=0;i<5;i++)
            {
                BrakeBean theLine = me.GetComponent<PlayerControl>().playerBean.playerData.roundData.linesNum[i];
                GameObject uiLine = view_showBoard_Lines[i];
                for(int j=0;j<theLine.num;j++)
                {
                    GameObject ui = GameObject.Instantiate(Prefab_UIBrakes[theLine.tiling]);
                    ui.transform.GetChild(0).gameObject.SetActive(true);//屏蔽墙体中的瓷砖
                    Transform container = uiLine.transform.GetChild(j);
                    ui.transform.SetParent(container, false);
                }
            }

            this.view_showBoard.SetActive(true);
            // ClearUIDish also clears dishShowing, so a pick made after this does not redraw the
            // dish picker.
            this.ClearUIDish();
        }

        /// <summary>
        /// 点击颜色放置响应
        /// </summary>
        /// <param name="theLiine"></param>
        private void ClickUIPlaceCallback(int theLiine)
        {
            if (GameSettingControl.Instance().mode == GameMode.Guide)
            {
                if (theLiine == 1 && guideStep == 3)
                {
                    ShowNextGuide();
                }
                else
                {
                    return;
                }
            }

            if (this.JudgePlayerPutLine(this.players[this.meSeat], meControl.actionBean.brakeColor, theLiine))
            {
                this.meControl.actionBean.putLine = theLiine;
                for (int i = 0; i < 5; i++)
                {
                    for (int k = 0; k < view_showBoard_Lines[i].transform.childCount; k++)
                    {
                        view_showBoard_Lines[i].transform.GetChild(k).GetComponent<Image>().color = (theLiine == i ? Color.yellow : Color.white);
                    }
                }
                btn_submit.GetComponent<Button>().interactable = true;
            }
        }

        /// <summary>
        /// 点击玩家
        /// </summary>
        /// <param name="playerScript"></param>
        private void ClickPlayer(PlayerControl playerScript)
        {
            // Opens the gift dialog for the tapped player, only in online mode.
            if(GameSettingControl.Instance().mode != GameMode.Online)
            {
                return;
            }
            CommonFunc.ShowGiftDlg("Root/UILayer/Canvas", playerScript.playerBean.userid);
        }
        #endregion

        #region 操作响应
        /// <summary>
        /// 选择某个堆盘
        /// </summary>
        /// <param name="theDish"></param>
        private void ShowChooseDish(GameObject theDish)
        {
            // Opens the picker for a non-empty dish. It only binds the dish and enters
            // SelfChoosing when the local player is in PlayerTurn, so at other times it is
            // browsing only.
            if(theDish.GetComponent<DishControl>().isEmpty)
            {
                return;
            }
            this.dishShowing = theDish;
            this.panel_choose.SetActive(true);

            //2.1颜色块转移
            for (int i = 0; i < 5; i++)
            {
                view_showDish.transform.GetChild(0).GetChild(i).GetChild(1).gameObject.SetActive(false);
            }
            // The centre dish shows one icon per colour in that colour's fixed slot, plus a count
            // badge when more than one is present; three tiles of colour 2 give an icon in slot 2
            // with badge 3.
            if(theDish == deskDish)
            {
                int[] nums = new int[5];
                for (int i = 0; i < theDish.transform.GetChild(0).GetChild(0).childCount; i++)
                {
                    Transform child = theDish.transform.GetChild(0).GetChild(0).GetChild(i);
                    BrakeControl theBrake = child.GetComponent<BrakeControl>();
                    if (nums[theBrake.brakeBean.tiling] == 0)
                    {
                        GameObject target = GameObject.Instantiate(Prefab_UIBrakes[child.GetComponent<BrakeControl>().brakeBean.tiling]);
                        UIBrakeControl theUIBrakeControl = target.GetComponent<UIBrakeControl>();
                        theUIBrakeControl.clickCallBack = this.ClickUIBrakeCallback;
                        theUIBrakeControl.color = theBrake.brakeBean.tiling;
                        target.transform.SetParent(view_showDish.transform.GetChild(0).GetChild(theBrake.brakeBean.tiling).GetChild(0), false);
                        target.transform.localPosition = Vector3.zero;
                    }
                    nums[theBrake.brakeBean.tiling]++;
                }
                for (int i = 0; i < nums.Length; i++)
                {
                    if(nums[i]>1)
                    {
                        view_showDish.transform.GetChild(0).GetChild(i).GetChild(1).gameObject.SetActive(true);
                        GameObject dozens = view_showDish.transform.GetChild(0).GetChild(i).GetChild(1).GetChild(0).gameObject;
                        GameObject units = view_showDish.transform.GetChild(0).GetChild(i).GetChild(1).GetChild(1).gameObject;
                        int theDozens = nums[i] / 10;
                        int theUnits = nums[i] % 10;
                        if(theDozens >0)
                        {
                            dozens.GetComponent<Image>().sprite = blackNums[theDozens];
                            units.SetActive(true);
                            units.GetComponent<Image>().sprite = blackNums[theUnits];
                        } else
                        {
                            dozens.GetComponent<Image>().sprite = blackNums[theUnits];
                            units.SetActive(false);
                        }
                    }
                }
            } else
            {
                // A regular dish shows one icon per occupied slot, in the same slot index as on
                // the dish.
                for (int i = 0; i < theDish.transform.GetChild(0).childCount; i++)
                {
                    if (theDish.transform.GetChild(0).GetChild(i).childCount > 0)
                    {
                        Transform child = theDish.transform.GetChild(0).GetChild(i).GetChild(0);
                        BrakeControl theBrake = child.GetComponent<BrakeControl>();

                        GameObject target = GameObject.Instantiate(Prefab_UIBrakes[child.GetComponent<BrakeControl>().brakeBean.tiling]);
                        UIBrakeControl theUIBrakeControl = target.GetComponent<UIBrakeControl>();
                        theUIBrakeControl.clickCallBack = this.ClickUIBrakeCallback;
                        theUIBrakeControl.color = theBrake.brakeBean.tiling;
                        Transform container = view_showDish.transform.GetChild(0).GetChild(i).GetChild(0);
                        target.transform.SetParent(container, false);
                    }
                }
            }
            
            view_showDish.SetActive(true);
            if (state == GameState.PlayerTurn)
            {
                this.meControl.actionBean.dish = theDish;
                state = GameState.SelfChoosing;
            }
        }

        /// <summary>
        /// 透明触发框拖动响应
        /// </summary>
        /// <param name="eventData"></param>
        public override void Touch_Drag(BaseEventData eventData)
        {
            // Orbits the camera around the tapped home about the world up axis, one degree per
            // pixel of horizontal drag.
            base.Touch_Drag(eventData);
            MainCamera.transform.RotateAround(touchHome.transform.position, new Vector3(0f, 1f, 0f), ((PointerEventData)eventData).delta.x);
        }

        /// <summary>
        /// 透明触发框单击响应
        /// </summary>
        /// <param name="eventData"></param>
        public override void Touch_Click(BaseEventData eventData)
        {
            // Hides the overlay and returns the camera to the default view: instantly after a
            // drag, or with a 0.3 s tween after a plain tap.
            base.Touch_Click(eventData);
            this.layer_touch.SetActive(false);
            if(this.hasDrag)
            {
                MainCamera.transform.position = defaultWatchPoint.transform.position;
                MainCamera.transform.rotation = defaultWatchPoint.transform.rotation;
            } else
            {
                MainCamera.transform.DOMove(defaultWatchPoint.transform.position, 0.3f);
                MainCamera.transform.DORotate(defaultWatchPoint.transform.rotation.eulerAngles, 0.3f);
            }
        }

        /// <summary>
        /// 弃掉瓷砖
        /// </summary>
        public void Btn_waste_click()
        {
            if(GameSettingControl.Instance().mode == GameMode.Guide)
            {
                return;
            }
            this.meControl.actionBean.putLine = -1;
            this.Btn_click_sure();
        }

        /// <summary>
        /// 确认瓷砖摆放
        /// </summary>
        public void Btn_click_sure()
        {
            // Commits the local pick. In online mode message 202 is sent first and the move is
            // animated locally without waiting for the server; the server's 203 echo for this
            // choice is then only completed.
            this.audioPlayer.playSound(this.audioPlayer.sounds[3]);
            state = GameState.Wait;
            panel_choose.SetActive(false);
            this.view_showBoard.SetActive(false);
            this.ClearUIBoard();
            if(GameSettingControl.Instance().mode == GameMode.Online)
            {
                Dictionary<string, object> sendCustomMessageMap = new Dictionary<string, object>();
                sendCustomMessageMap.Add("code", 202);
                ChooseResultBean theChooseResultBean = new ChooseResultBean
                {
                    choiceFrom = dishs.IndexOf(this.meControl.actionBean.dish) + 1,
                    choiceTiling = this.meControl.actionBean.brakeColor,
                    choiceLine = (this.meControl.actionBean.putLine + 1 == 0 ? 6 : this.meControl.actionBean.putLine + 1),
                    playerId = NetManager.Instance().userData.userid
                };
                sendCustomMessageMap.Add("body", JsonMapper.ToJson(theChooseResultBean));
                NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(sendCustomMessageMap));
            }
            else if(GameSettingControl.Instance().mode == GameMode.Guide)
            {
                ShowNextGuide();
            }
            // Both animations use the local figure's own action bean by passing null. How the turn
            // continues afterwards depends on the mode.
            this.PlayerChooseBrake(this.players[this.meSeat], null, ()=> {
                if (dishShowing != null)
                {
                    this.RefreshShowUIDish();
                }
                this.PlayerPutBrake(this.players[this.meSeat], null, ()=> {
                    if(GameSettingControl.Instance().mode == GameMode.Single)
                    {
                        //判断是否一轮结束
                        if (this.JudgeTurnEnd())
                        {
                            this.turnSeat = -1;
                            this.HighlightTurnSeat();
                            this.ShowToast("本轮结束，开始计算得分");
                            this.Invoke("StartCountTurnScore", 1.5f);
                        }
                        else
                        {
                            this.NextPlayerChoose();
                        }
                    } else if (GameSettingControl.Instance().mode == GameMode.Online || GameSettingControl.Instance().mode == GameMode.History)
                    {
                        InvokeCompleteMessage(0f);
                    } else if (GameSettingControl.Instance().mode == GameMode.Guide)
                    {
                        ShowNextGuide();
                    }
                });
            });
        }
        
        /// <summary>
        /// 退出选取界面
        /// </summary>
        public void Btn_click_cancel()
        {
            // Closes the picker without a move and is blocked in guide mode. From SelfChoosing it
            // returns to PlayerTurn and clears the chosen colour and line, so another dish can be
            // opened.
            if(GameSettingControl.Instance().mode == GameMode.Guide)
            {
                return;
            }
            this.audioPlayer.playSound(this.audioPlayer.sounds[0]);
            this.panel_choose.SetActive(false);

            this.view_showDish.SetActive(false);
            this.ClearUIDish();
            this.view_showBoard.SetActive(false);
            this.ClearUIBoard();
            if (this.state == GameState.SelfChoosing)
            {
                this.state = GameState.PlayerTurn;
                this.meControl.actionBean.brakeColor = -1;
                this.meControl.actionBean.putLine = -1;
            }
        }

        /// <summary>
        /// 清理UI堆盘
        /// </summary>
        private void ClearUIDish()
        {
            // Clearing dishShowing stops RefreshShowUIDish from redrawing a closed picker after
            // later picks.
            this.dishShowing = null;
            for (int i = 0; i < view_showDish.transform.GetChild(0).childCount; i++)
            {
                Transform container = view_showDish.transform.GetChild(0).GetChild(i).GetChild(0);
                if(container.childCount>0)
                {
                    Destroy(container.GetChild(0).gameObject);
                }
            }
        }

        /// <summary>
        /// 清理UI木板
        /// </summary>
        private void ClearUIBoard()
        {
            // Removes picked and line icons, restores each board slot to the plain box sprite in
            // white, and finally leaves the submit button disabled until a legal line is chosen.
            this.choosedNum.SetActive(false);
            for (int i = 0; i < this.view_showBoard_Choosed.transform.childCount; i++)
            {
                if (view_showBoard_Choosed.transform.GetChild(i).childCount > 0)
                {
                    Destroy(view_showBoard_Choosed.transform.GetChild(i).GetChild(0).gameObject);
                }
            }
            foreach (GameObject line in view_showBoard_Lines)
            {
                for (int i = 0; i < line.transform.childCount; i++)
                {
                    if (line.transform.GetChild(i).childCount > 0)
                    {
                        Destroy(line.transform.GetChild(i).GetChild(0).gameObject);
                    }
                }
            }
            foreach(GameObject line in view_showBoard_Lines)
            {
                for(int i=0;i<line.transform.childCount;i++)
                {
                    line.transform.GetChild(i).GetComponent<Image>().color = Color.white;
                    line.transform.GetChild(i).GetComponent<Image>().sprite = this.sprite_bg_box;
                }
            }
            btn_submit.GetComponent<Button>().interactable = true;
            btn_submit.GetComponent<Button>().interactable = false;
        }
        #endregion

        #region 操作按钮响应
        /// <summary>
        /// 统计完成，显示结果
        /// </summary>
        private void ShowGameOver()
        {
            // Fills the results panel. Single and guide modes rank locally from board data and use
            // elapsed wall time; online and history modes use the server's result, winners and
            // rewards.
            this.panel_gameOver.SetActive(true);
            
            string theTimeContent = null;
            if (GameSettingControl.Instance().mode == GameMode.Single || GameSettingControl.Instance().mode == GameMode.Guide)
            {
                // Only nonzero units are shown: 1 minute 5 seconds shows as minutes and seconds
                // without hours.
                TimeSpan ts = DateTime.Now - dateStart;
                if (ts.Hours > 0)
                {
                    theTimeContent = theTimeContent + ts.Hours + "小时";
                }
                if (ts.Minutes > 0)
                {
                    theTimeContent = theTimeContent + ts.Minutes + "分";
                }
                if (ts.Seconds > 0)
                {
                    theTimeContent = theTimeContent + ts.Seconds + "秒";
                }
                this.text_useRound.text = roundNum + "轮";
                this.text_useTime.text = theTimeContent;

                List<PlayerBean> playerBeans = new List<PlayerBean>();
                foreach (GameObject player in players)
                {
                    playerBeans.Add(player.GetComponent<PlayerControl>().playerBean);
                }
                // Bubble-sorts by descending score. On equal scores it goes on to compare empty
                // wall cells, then collected-tile counts, then seats relative to firstSeat,
                // swapping neighbours when the listed condition holds.
                for (int i = 0; i < playerBeans.Count; i++)
                {
                    for (int j = 0; j < playerBeans.Count - 1 - i; j++)
                    {
                        if (playerBeans[j].playerData.score < playerBeans[j + 1].playerData.score)
                        {
                            PlayerBean temp = playerBeans[j];
                            playerBeans[j] = playerBeans[j + 1];
                            playerBeans[j + 1] = temp;
                            continue;
                        }
                        if (playerBeans[j].playerData.score == playerBeans[j + 1].playerData.score)
                        {
                            int unfillDrawNum1 = 0;
                            for (int k = 0; k < playerBeans[j].playerData.roundData.linesNum.Length; k++)
                            {
                                for (int l = 0; l < playerBeans[j].playerData.roundData.linesNum.Length; l++)
                                {
                                    if (playerBeans[j].playerData.collectData.brakeObjects[k, l] == null)
                                    {
                                        unfillDrawNum1++;
                                    }
                                }
                            }
                            int unfillDrawNum2 = 0;
                            for (int k = 0; k < playerBeans[j].playerData.roundData.linesNum.Length; k++)
                            {
                                for (int l = 0; l < playerBeans[j].playerData.roundData.linesNum.Length; l++)
                                {
                                    if (playerBeans[j].playerData.collectData.brakeObjects[k, l] == null)
                                    {
                                        unfillDrawNum2++;
                                    }
                                }
                            }
                            if (unfillDrawNum1 < unfillDrawNum2)
                            {
                                PlayerBean temp = playerBeans[j];
                                playerBeans[j] = playerBeans[j + 1];
                                playerBeans[j + 1] = temp;
                                continue;
                            }
                            if (unfillDrawNum1 == unfillDrawNum2)
                            {
                                if (playerBeans[j].playerData.collectData.breakBeans.Count > playerBeans[j + 1].playerData.collectData.breakBeans.Count)
                                {
                                    PlayerBean temp = playerBeans[j];
                                    playerBeans[j] = playerBeans[j + 1];
                                    playerBeans[j + 1] = temp;
                                    continue;
                                }
                                if (playerBeans[j].playerData.collectData.breakBeans.Count == playerBeans[j + 1].playerData.collectData.breakBeans.Count)
                                {
                                    bool isTurn = false;
                                    if (playerBeans[j].seatnum > firstSeat && playerBeans[j + 1].seatnum > firstSeat)
                                    {
                                        if (playerBeans[j].seatnum < playerBeans[j + 1].seatnum)
                                        {
                                            isTurn = true;
                                        }
                                    } else if (playerBeans[j].seatnum < firstSeat && playerBeans[j + 1].seatnum < firstSeat)
                                    {
                                        if (playerBeans[j].seatnum < playerBeans[j + 1].seatnum)
                                        {
                                            isTurn = true;
                                        }
                                    }
                                    else if (playerBeans[j].seatnum > firstSeat && playerBeans[j + 1].seatnum < firstSeat)
                                    {
                                        isTurn = true;
                                    } else if(playerBeans[j].seatnum == firstSeat)
                                    {
                                        isTurn = true;
                                    }
                                    if (isTurn)
                                    {
                                        PlayerBean temp = playerBeans[j];
                                        playerBeans[j] = playerBeans[j + 1];
                                        playerBeans[j + 1] = temp;
                                    }
                                    continue;
                                }
                            }
                        }
                    }
                }
                text_winner.text = playerBeans[0].nickname + " 获胜";
                // Up to four result rows are shown and the rest are hidden. In single mode only
                // the local player's icon is downloaded, since robots have no icon address.
                for (int i = 0; i < 4; i++)
                {
                    GameObject item = playerInfos[i];
                    if (i < playerBeans.Count)
                    {
                        item.SetActive(true);
                        PlayerBean playerBean = playerBeans[i];
                        GameObject icon = item.transform.GetChild(1).gameObject;
                        GameObject userName = item.transform.GetChild(2).gameObject;
                        GameObject score = item.transform.GetChild(3).gameObject;
                        if (playerBean.seatnum == meSeat)
                        {
                            icon.GetComponent<AsyncImageDownload>().SetAsyncImage(playerBean.iconurl, icon.GetComponent<Image>());
                        }
                        userName.GetComponent<Text>().text = playerBean.nickname;
                        score.GetComponent<Text>().text = "得分:" + playerBean.playerData.score;
                    }
                    else
                    {
                        item.SetActive(false);
                    }
                }
                if (playerBeans[0].seatnum == meSeat)
                {
                    this.audioPlayer.playSound(this.audioPlayer.sounds[7]);
                }
                else
                {
                    this.audioPlayer.playSound(this.audioPlayer.sounds[8]);
                }
            }
            else if(GameSettingControl.Instance().mode == GameMode.Online || GameSettingControl.Instance().mode == GameMode.History)
            {
                // Repeats the surrender toast logic from message 204, in case the game ended
                // through 208.
                if(gameResoultBean.surrenderPlayerId != 0)
                {
                    if (this.meSeat == -1)
                    {
                        int seat = 0;
                        for (int i = 0; i < players.Count; i++)
                        {
                            GameObject player = players[i];
                            PlayerControl playerControl = player.GetComponent<PlayerControl>();
                            if (playerControl.playerBean.userid == gameResoultBean.surrenderPlayerId)
                            {
                                seat = i;
                                break;
                            }
                        }
                        ShowToast((seat + 1) + "号玩家认输了");
                    }
                    else if (gameResoultBean.surrenderPlayerId == NetManager.Instance().userData.userid)
                    {
                        this.ShowToast("你认输了");
                    }
                    else
                    {
                        this.ShowToast("对方认输了");
                    }
                }
                
                // Formats the server's duration in seconds; 3725 gives 1 hour, 2 minutes, 5
                // seconds.
                int costtime = gameResoultBean.gamecosttime;
                int hour = costtime / 3600;
                if(hour>0)
                {
                    theTimeContent = theTimeContent + hour + "小时";
                    costtime %= 3600;
                }
                int min = costtime / 60;
                if (min > 0)
                {
                    theTimeContent = theTimeContent + min + "分";
                    costtime %= 60;
                }
                int sec = costtime;
                if (sec > 0)
                {
                    theTimeContent = theTimeContent + sec + "秒";
                }
                this.text_useRound.text = gameResoultBean.countor + "轮";
                this.text_useTime.text = theTimeContent;
                this.text_winner.text = "";
                bool iswin = false;
                // Builds the winner text from every listed winner id that matches a seat, and
                // marks a win if the local user is among them.
                foreach (int playerId in gameResoultBean.winner)
                {
                    if (playerId == NetManager.Instance().userData.userid)
                    {
                        iswin = true;
                    }
                    foreach (GameObject player in players)
                    {
                        PlayerBean playerBean = player.GetComponent<PlayerControl>().playerBean;
                        if (playerBean.userid == playerId)
                        {
                            this.text_winner.text += playerBean.nickname + " ";
                        }
                    }
                }
                this.text_winner.text += "获胜";
                for (int i = 0; i < 4; i++)
                {
                    GameObject item = playerInfos[i];
                    if (i < gameResoultBean.playerlist.Count)
                    {
                        item.SetActive(true);
                        GameResultPlayerBean itemBean = gameResoultBean.playerlist[i];
                        PlayerBean playerBean = null;
                        foreach (GameObject player in players)
                        {
                            playerBean = player.GetComponent<PlayerControl>().playerBean;
                            if (playerBean.userid == itemBean.playerId)
                            {
                                break;
                            }
                        }
                        GameObject icon = item.transform.GetChild(1).gameObject;
                        GameObject userName = item.transform.GetChild(2).gameObject;
                        GameObject score = item.transform.GetChild(3).gameObject;
                        
                        icon.GetComponent<AsyncImageDownload>().SetAsyncImage(playerBean.iconurl, icon.GetComponent<Image>());
                        userName.GetComponent<Text>().text = playerBean.nickname;
                        score.GetComponent<Text>().text = "得分:" + playerBean.playerData.score;
                    }
                    else
                    {
                        item.SetActive(false);
                    }
                }
                // Shows the local user's experience, gold and standing changes. Online, a negative
                // standing change offers one ad button and any other value offers the other, each
                // only when CouldPlayAdInGame allows it.
                foreach (GameResultPlayerBean item in gameResoultBean.playerlist)
                {
                    if(item.playerId == NetManager.Instance().userData.userid)
                    {
                        if (GameSettingControl.Instance().mode == GameMode.Online)
                        {
                            if (item.addStanding < 0)
                            {
                                if (CommonFunc.CouldPlayAdInGame(false))
                                {
                                    this.btn_zlbh.SetActive(true);
                                }
                            } else
                            {
                                if (CommonFunc.CouldPlayAdInGame(true))
                                {
                                    this.btn_zsjl.SetActive(true);
                                }
                            }
                        }
                        this.text_exp.text = "" + item.addExp;
                        this.text_gold.text = "" + item.addGold;
                        this.text_forth.text = "" + item.addStanding;
                        break;
                    }
                }

                // Spectators always hear the win sound.
                if(this.me == null || iswin)
                {
                    this.audioPlayer.playSound(this.audioPlayer.sounds[7]);
                } else
                {
                    this.audioPlayer.playSound(this.audioPlayer.sounds[8]);
                }
            }
        }

        /// <summary>
        /// 再来一局
        /// </summary>
        public void Btn_click_Restart()
        {
            // Single mode restarts in place: identities and seat rotation are wiped, a new random
            // seat is picked and the game starts again after two seconds. Other modes leave the
            // table.
            if (GameSettingControl.Instance().mode == GameMode.Single)
            {
                this.ResetData(true);
                this.ResetScene();
                dateStart = DateTime.Now;
                this.InitSingleGamePlayers();
                this.ShowToast("游戏开始");
                this.Invoke("StartSingleGame", 2f);
            }
            else 
            {
                Btn_SureExit_Click();
            }
        }

        /// <summary>
        /// 退出
        /// </summary>
        public void Btn_exit()
        {
            this.view_SureExit.SetActive(true);
        }

        /// <summary>
        /// 退出游戏
        /// </summary>
        public void Btn_CancelExit_Click()
        {
            this.view_SureExit.SetActive(false);
        }

        /// <summary>
        /// 退出游戏
        /// </summary>
        public void Btn_SureExit_Click()
        {
            // Kills tweens and restores the system sleep setting. An online spectator asks to
            // leave the room before FinishGame, history returns to the replay source, and other
            // modes load the Hall scene.
            this.view_SureExit.SetActive(false);
            DOTween.KillAll();
            this.audioPlayer.playSound(this.audioPlayer.sounds[0]);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            if (GameSettingControl.Instance().mode == GameMode.Online)
            {
                if(me == null)
                {
                    NetManager.Instance().RequestLeaveRoom();
                }
                CommonFunc.FinishGame();
            }
            else if (GameSettingControl.Instance().mode == GameMode.History)
            {
                CommonFunc.ReturnSceneFromReplay();
            } else
            {
                SceneManager.LoadScene("Hall");
            }
        }

        /// <summary>
        /// 分享战绩
        /// </summary>
        public void Btn_share_click()
        {
            this.audioPlayer.playSound(this.audioPlayer.sounds[0]);
            // Looks up the GlobalListener object by name to trigger the score share.
            GlobalListener theListener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
            theListener.ShareSDK_ShareScore();
        }

        public void Btn_ZSJL_Click()
        {
            CommonFunc.PlayAdsInGame(true, btn_zsjl);
        }

        public void Btn_ZLBH_Click()
        {
            CommonFunc.PlayAdsInGame(false, btn_zlbh);
        }
        #endregion

        #region 判定
        /// <summary>
        /// 判定是否可以放置
        /// </summary>
        /// <param name="thePlayer"></param>
        /// <param name="theBrakeColor"></param>
        /// <param name="theLine"></param>
        /// <returns></returns>
        private bool JudgePlayerPutLine(GameObject thePlayer, int theBrakeColor, int theLine)
        {
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            if (playerControl != null)
            {
                PlayerBean playerBean = playerControl.playerBean;
                if (playerBean != null)
                {
                    int x = theBrakeColor + theLine;
                    if (x >= 5)
                    {
                        x -= 5;
                    }
                    int y = theLine;
                    if (playerBean.playerData.collectData.brakeObjects[y, x] != null
                        || (playerBean.playerData.roundData.linesNum[theLine].num > 0
                        && (playerBean.playerData.roundData.linesNum[theLine].num == theLine + 1
                        || playerBean.playerData.roundData.linesNum[theLine].tiling != theBrakeColor)))

                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判定玩家是否有地方摆放该瓷砖
        /// </summary>
        /// <param name="thePlayer"></param>
        /// <param name="theBrakeColor"></param>
        /// <returns></returns>
        private bool JudgePlayerHasPutLine(GameObject thePlayer, int theBrakeColor)
        {

            // True as soon as any of the five lines accepts the colour.
            for (int j = 0; j < 5; j++)
            {
                if (JudgePlayerPutLine(thePlayer, theBrakeColor, j))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 判定回合是否结束（堆盘是否空）
        /// </summary>
        /// <returns></returns>
        bool JudgeTurnEnd()
        {
            // The round is over only when every dish and the centre dish are flagged empty.
            // PlayerChooseBrake, AddBrakeForDish and the resync methods keep these flags current.
            foreach (GameObject dish in dishs)
            {
                if (!dish.GetComponent<DishControl>().isEmpty)
                {
                    return false;
                }
            }
            if (!deskDish.GetComponent<DishControl>().isEmpty)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判定游戏是否结束(至少一名玩家一行完成)
        /// </summary>
        /// <returns></returns>
        bool JudgeGameOver()
        {
            // The game is over once any player has a wall row with all five cells filled. The
            // inner loop breaks at the first gap, so j reaches 4 only on a complete row.
            foreach (GameObject player in players)
            {
                for (int i = 0; i < 5; i++)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        if (player.GetComponent<PlayerControl>().playerBean.playerData.collectData.brakeObjects[i, j] == null)
                        {
                            break;
                        }
                        if (j == 4)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        #endregion

        #region 计算
        /// <summary>
        /// 显示增减分动画
        /// </summary>
        /// <param name="thePlayer"></param>
        /// <param name="theScore"></param>
        private void ShowScoreCount(GameObject thePlayer, int theScore)
        {
            // Adds to addScore, which RefreshPlayerScore later shows as one total. A floating
            // label rises 40 pixels over one second while the name frame tints red for a gain and
            // green otherwise, then both are reset.
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            playerControl.addScore += theScore;
            this.audioPlayer.playSound(this.audioPlayer.sounds[5]);
            GameObject theLabel = GameObject.Instantiate(Prefab_Score);
            theLabel.transform.SetParent(layer_activeShow, false);
            theLabel.transform.position = MainCamera.WorldToScreenPoint(thePlayer.transform.position);
            theLabel.GetComponent<Text>().text = (theScore >= 0 ? "+" : "") + theScore;
            Vector3 thePosition = theLabel.transform.position;
            thePosition.y += 40;
            DOTween.Sequence()
                .Append(theLabel.transform.DOScale(1f, 1f))
                .Join(theLabel.transform.DOMove(thePosition, 1f))
                .Join(theLabel.GetComponent<Text>().DOFade(0.7f, 1f))
                .Join(thePlayer.GetComponent<PlayerControl>().nickName.transform.GetChild(0).GetComponent<Image>().DOColor(theScore > 0 ? Color.red : Color.green, 1f)).onComplete = ()=> { 
                thePlayer.GetComponent<PlayerControl>().nickName.transform.GetChild(0).GetComponent<Image>().color = Color.white;
                Destroy(theLabel);
            };
        }

        /// <summary>
        /// 计算玩家轮次得分
        /// </summary>
        /// <param name="thePlayer"></param>
        private void CountPlayerRoundScore(GameObject thePlayer)
        {
            // Scores the first full pattern line, where line i is full when it holds i + 1 tiles;
            // CountPlayerRoundLineScore continues with later full lines itself. With no full line,
            // the loop reaches the last index and runs the floor penalty and score refresh
            // instead.
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            if (playerControl != null)
            {
                PlayerBean playerBean = playerControl.playerBean;
                if (playerBean != null)
                {
                    for (int i = 0; i < playerBean.playerData.roundData.linesNum.Length; i++)
                    {
                        if (i + 1 == playerBean.playerData.roundData.linesNum[i].num)
                        {
                            this.CountPlayerRoundLineScore(thePlayer, i);
                            break;
                        } else if(i == playerBean.playerData.roundData.linesNum.Length - 1 )
                        {
                            this.CountMinusScore(thePlayer, () => {
                                //更新得分
                                this.RefreshPlayerScore(thePlayer).onComplete = () => { 
                                    //判定游戏结束
                                    if (thePlayer == players[players.Count - 1])
                                    {
                                        if (this.JudgeGameOver())
                                        {
                                            this.ShowToast("游戏结束，开始计算最后得分");
                                            Invoke("StartCountScore", 2f);
                                        }
                                        else
                                        {
                                            if(GameSettingControl.Instance().mode == GameMode.Single)
                                            {
                                                roundNum = roundNum + 1;
                                                this.ShowToast("第 " + roundNum + " 轮");
                                                this.Invoke("StartNewRound", 2f);
                                            } else
                                            {
                                                this.InvokeCompleteMessage(2f);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //开始下一个计算
                                        CountPlayerRoundScore(players[players.IndexOf(thePlayer) + 1]);
                                    }
                                };
                            });
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 计算玩家单行得分
        /// </summary>
        /// <param name="thePlayer"></param>
        /// <param name="theLine"></param>
        private void CountPlayerRoundLineScore(GameObject thePlayer, int theLine)
        {
            // Moves the last tile of a full line onto the wall and destroys the others; in single
            // mode their beans return to the bag. It resets the line and scores the new wall tile
            // by adjacency.
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            if (playerControl != null)
            {
                PlayerBean playerBean = playerControl.playerBean;
                if (playerBean != null)
                {
                    int lineBrakeOrder = 0;
                    switch (theLine)
                    {
                        case 0:
                            break;
                        case 1:
                            lineBrakeOrder = 1;
                            break;
                        case 2:
                            lineBrakeOrder = 3;
                            break;
                        case 3:
                            lineBrakeOrder = 6;
                            break;
                        case 4:
                            lineBrakeOrder = 10;
                            break;
                    }
                    GameObject temp = null;
                    BrakeBean theBreakBean = null;
                    for (int i = 0; i < theLine + 1; i++)
                    {
                        temp = playerBean.playerData.roundData.lineBrakes[lineBrakeOrder + i];
                        playerBean.playerData.roundData.lineBrakes[lineBrakeOrder + i] = null;
                        theBreakBean = temp.GetComponent<BrakeControl>().brakeBean;
                        if (i != theLine)
                        {
                            if (GameSettingControl.Instance().mode == GameMode.Single)
                            {
                                brakesData.Add(theBreakBean);
                            }
                            Destroy(temp);
                        }
                    }
                    playerBean.playerData.roundData.linesNum[theLine].num = 0;
                    playerBean.playerData.roundData.linesNum[theLine].tiling = -1;

                    // Wall column is (colour + line) mod 5, the same rule JudgePlayerPutLine
                    // checks, so the target cell is free whenever the line was filled legally.
                    int x = theBreakBean.tiling + theLine;
                    if (x >= 5)
                    {
                        x -= 5;
                    }
                    int y = theLine;
                    playerBean.playerData.collectData.brakeObjects[y, x] = temp;
                    // The bean stores x as the column and y as the row. CountColorScore reads
                    // brakeObjects[bean.y, bean.x] with this convention.
                    theBreakBean.x = x;
                    theBreakBean.y = y;
                    playerBean.playerData.collectData.breakBeans.Add(theBreakBean);
                    Transform parentBrake = homes[playerBean.seatnum].transform.GetChild(1).GetChild(x + y * 5);
                    temp.transform.rotation = new Quaternion();
                    temp.transform.localScale = Vector3.zero;
                    temp.transform.SetParent(parentBrake, false);
                    temp.transform.localPosition = Vector3.zero;

                    //计算得分
                    int score = 0;
                    bool isFind = false;
                    int findX = x;
                    int findY = y;
                    List<GameObject> toLights = new List<GameObject>();
                    toLights.Add(temp);
                    int horLen = 0;
                    int verLen = 0;
                    // Walks up, left, down and right from the new cell, stopping at the first gap
                    // or edge, and collects the connected tiles for the highlight.
                    while (!isFind)
                    {
                        if (findY != 0)
                        {
                            findY--;
                            if (playerBean.playerData.collectData.brakeObjects[findY, findX] != null)
                            {
                                toLights.Add(playerBean.playerData.collectData.brakeObjects[findY, findX]);
                                verLen++;
                            }
                            else
                            {
                                isFind = true;
                            }
                        }
                        else
                        {
                            isFind = true;
                        }
                    }
                    isFind = false;
                    findX = x;
                    findY = y;
                    while (!isFind)
                    {
                        if (findX != 0)
                        {
                            findX--;
                            if (playerBean.playerData.collectData.brakeObjects[findY, findX] != null)
                            {
                                toLights.Add(playerBean.playerData.collectData.brakeObjects[findY, findX]);
                                horLen++;
                            }
                            else
                            {
                                isFind = true;
                            }
                        }
                        else
                        {
                            isFind = true;
                        }
                    }
                    isFind = false;
                    findX = x;
                    findY = y;
                    while (!isFind)
                    {
                        if (findY != 4)
                        {
                            findY++;
                            if (playerBean.playerData.collectData.brakeObjects[findY, findX] != null)
                            {
                                toLights.Add(playerBean.playerData.collectData.brakeObjects[findY, findX]);
                                verLen++;
                            }
                            else
                            {
                                isFind = true;
                            }
                        }
                        else
                        {
                            isFind = true;
                        }
                    }
                    isFind = false;
                    findX = x;
                    findY = y;
                    while (!isFind)
                    {
                        if (findX != 4)
                        {
                            findX++;
                            if (playerBean.playerData.collectData.brakeObjects[findY, findX] != null)
                            {
                                toLights.Add(playerBean.playerData.collectData.brakeObjects[findY, findX]);
                                horLen++;
                            }
                            else
                            {
                                isFind = true;
                            }
                        }
                        else
                        {
                            isFind = true;
                        }
                    }
                    // A line of contiguous tiles scores its full length, including the new tile,
                    // and only counts if it has a neighbour. With two tiles to the left and one
                    // below, the score is 3 + 2 = 5; an isolated tile scores 1.
                    if (horLen > 0)
                    {
                        score += (horLen + 1);
                    }
                    if (verLen > 0)
                    {
                        score = score + (verLen + 1);
                    }
                    if (score == 0)
                    {
                        score++;
                    }
                    playerBean.playerData.score += score;
                    //处理动画
                    DOTween.Sequence()
                        .Append(temp.transform.DOScale(new Vector3(1, 1, 1), animationTIme_showBrake))
                        .AppendInterval(animationTIme_showBrake)
                        .onComplete = () =>
                    {
                        // Every highlighted tile slides to x = -0.2, the gain label appears, and
                        // the tiles slide back. The return targets are read while the sequence is
                        // built, before the first tween moves anything, so they are the resting
                        // positions.
                        Sequence theSequence = DOTween.Sequence();
                        foreach (GameObject item in toLights)
                        {
                            Vector3 finalPosition = item.transform.localPosition;
                            finalPosition.x = -0.2f;
                            theSequence.Join(item.transform.DOLocalMove(finalPosition, animationTIme_brake));
                        }
                        theSequence.AppendCallback(() =>
                        {
                            this.ShowScoreCount(thePlayer, score);
                        });
                        for (int i = 0; i < toLights.Count; i++)
                        {
                            GameObject target = toLights[i];
                            Vector3 finalPosition = target.transform.localPosition;
                            if (i == 0)
                            {
                                theSequence.Append(target.transform.DOLocalMove(finalPosition, animationTIme_brake));
                            }
                            else
                            {
                                theSequence.Join(target.transform.DOLocalMove(finalPosition, animationTIme_brake));
                            }
                        }
                        theSequence.onComplete = () =>
                        {
                            // Continues with the next full line further down. The final return
                            // keeps the penalty step from running more than once per player.
                            for (int i = theLine + 1; i < playerBean.playerData.roundData.linesNum.Length; i++)
                            {
                                if (i + 1 == playerBean.playerData.roundData.linesNum[i].num)
                                {
                                    this.CountPlayerRoundLineScore(thePlayer, i);
                                    return;
                                }
                            }
                            //处理负分
                            this.CountMinusScore(thePlayer, () => {
                                //实时显示玩家得分
                                this.RefreshPlayerScore(thePlayer).onComplete = () => {
                                    //判定游戏结束
                                    if (thePlayer == players[players.Count - 1])
                                    {
                                        if (this.JudgeGameOver())
                                        {
                                            // In guide mode a finished wall advances the tutorial
                                            // instead of starting final scoring.
                                            if (GameSettingControl.Instance().mode == GameMode.Guide)
                                            {
                                                this.ShowNextGuide();
                                            } else
                                            {
                                                this.ShowToast("游戏结束，开始计算最后得分");
                                                Invoke("StartCountScore", 2f);
                                            }
                                        }
                                        else
                                        {
                                            if (GameSettingControl.Instance().mode == GameMode.Single)
                                            {
                                                roundNum = roundNum + 1;
                                                this.ShowToast("第 " + roundNum + " 轮");
                                                this.Invoke("StartNewRound", 2f);
                                            } else
                                            {
                                                this.InvokeCompleteMessage(2f);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //开始下一个计算
                                        CountPlayerRoundScore(players[players.IndexOf(thePlayer) + 1]);
                                    }
                                };
                                
                            });
                        };
                    };

                }
            }
        }

        /// <summary>
        /// 计算负分
        /// </summary>
        /// <param name="thePlayer"></param>
        private void CountMinusScore(GameObject thePlayer, Action finishCallBack)
        {
            // Applies floor penalties by slot: 1, 1, 2, 2, 2, 3, 3, with the start marker taking
            // slot 0. The marker plus three tiles costs 1 + 1 + 2 + 2 = 6; three tiles alone cost
            // 1 + 1 + 2 = 4. With an empty floor and no marker the callback runs at once.
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            PlayerBean playerBean = thePlayer.GetComponent<PlayerControl>().playerBean;
            if(playerBean.playerData.wasteData.wasteBrakes.Count==0 && !playerControl.isNextStart)
            {
                if(finishCallBack != null)
                {
                    finishCallBack();
                }
                return;
            }
            int minusScore = 0;//未显示动画的扣分总数
            Sequence theSequence = DOTween.Sequence();
            theSequence.AppendInterval(0.5f);
            int jump = 0;
            // Holding the marker shifts floor tiles one slot along the penalty scale, which is why
            // the loop starts at jump.
            if(playerControl.isNextStart)
            {
                jump = 1;
                minusScore++;
                playerBean.playerData.score--;
            }
            int num = playerBean.playerData.wasteData.wasteBrakes.Count;
            for(int i = jump;i< num+jump;i++)
            {
                switch(i)
                {
                    case 0:
                        playerBean.playerData.score = playerBean.playerData.score - 1;
                        minusScore = minusScore + 1;
                        break;
                    case 1:
                        playerBean.playerData.score = playerBean.playerData.score - 1;
                        minusScore = minusScore + 1;
                        break;
                    case 2:
                        playerBean.playerData.score = playerBean.playerData.score - 2;
                        minusScore = minusScore + 2;
                        break;
                    case 3:
                        playerBean.playerData.score = playerBean.playerData.score - 2;
                        minusScore = minusScore + 2;
                        break;
                    case 4:
                        playerBean.playerData.score = playerBean.playerData.score - 2;
                        minusScore = minusScore + 2;
                        break;
                    case 5:
                        playerBean.playerData.score = playerBean.playerData.score - 3;
                        minusScore = minusScore + 3;
                        break;
                    case 6:
                        playerBean.playerData.score = playerBean.playerData.score - 3;
                        minusScore = minusScore + 3;
                        break;
                }
            }

            // Floor tiles and the marker slide out, the penalty label shows, then they slide back
            // to positions captured while the sequence is built.
            for (int i = 0; i < playerBean.playerData.wasteData.wasteBrakes.Count; i++)
            {
                GameObject brake = playerBean.playerData.wasteData.wasteBrakes[i];
                Vector3 theEndPosition = brake.transform.localPosition;
                theEndPosition.x = -0.2f;
                if (i == 0)
                {
                    theSequence.Append(brake.transform.DOLocalMove(theEndPosition, animationTIme_brake));
                }
                else
                {
                    theSequence.Join(brake.transform.DOLocalMove(theEndPosition, animationTIme_brake));
                }
            }
            if(playerControl.isNextStart)
            {
                Vector3 theEndPosition = nextStartFlag.transform.localPosition;
                // Moves the marker up 0.2 local units as its part of the highlight.
                theEndPosition.y = theEndPosition.y + animationTIme_showBrake;
                if (playerBean.playerData.wasteData.wasteBrakes.Count == 0)
                {
                    theSequence.Append(nextStartFlag.transform.DOLocalMove(theEndPosition, animationTIme_brake));
                }
                else
                {
                    theSequence.Join(nextStartFlag.transform.DOLocalMove(theEndPosition, animationTIme_brake));
                }
            }
            theSequence.AppendCallback(() => {
                this.ShowScoreCount(thePlayer, -minusScore);
            });
            for (int i = 0; i < playerBean.playerData.wasteData.wasteBrakes.Count; i++)
            {
                GameObject brake = playerBean.playerData.wasteData.wasteBrakes[i];
                Vector3 theEndPosition = brake.transform.localPosition;
                if (i == 0)
                {
                    theSequence.Append(brake.transform.DOLocalMove(theEndPosition, animationTIme_brake));
                }
                else
                {
                    theSequence.Join(brake.transform.DOLocalMove(theEndPosition, animationTIme_brake));
                }
            }
            if (playerControl.isNextStart)
            {
                Vector3 theEndPosition = nextStartFlag.transform.localPosition;
                theSequence.Join(nextStartFlag.transform.DOLocalMove(theEndPosition, animationTIme_brake));
            }
            // Clears the marker, empties the floor (single mode returns beans to the bag) and
            // clamps the score at zero. The label has already shown the full penalty, so the
            // displayed total can exceed the points actually lost.
            theSequence.onComplete = () => {
                if (playerControl.isNextStart)
                {
                    playerControl.isNextStart = false;
                    this.nextStartFlag.SetActive(false);
                }
                int num1 = playerBean.playerData.wasteData.wasteBrakes.Count;
                for (int i = 0; i < num1; i++)
                {
                    // Always removes element 0, so after num1 passes the list is empty.
                    GameObject brakeObject = playerBean.playerData.wasteData.wasteBrakes[0];
                    if (GameSettingControl.Instance().mode == GameMode.Single)
                    {
                        brakesData.Add(brakeObject.GetComponent<BrakeControl>().brakeBean);
                    }
                    playerBean.playerData.wasteData.wasteBrakes.Remove(brakeObject);
                    Destroy(brakeObject);
                }
                if (playerBean.playerData.score < 0)
                {
                    playerBean.playerData.score = 0;
                }
                if(finishCallBack != null)
                {
                    finishCallBack();
                }
            };
        }

        /// <summary>
        /// 计算玩家游戏得分
        /// </summary>
        /// <param name="thePlayer"></param>
        private void CountGameScore(GameObject thePlayer)
        {
            // Final bonuses are applied in order: colours with all five on the wall first (+10
            // each), then full rows (+2), then full columns (+7). Each bonus method chains to the
            // next applicable one, so a player with one complete colour, two rows and a column
            // gains 10 + 2 + 2 + 7 = 21.
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            if (playerControl != null)
            {
                PlayerBean playerBean = playerControl.playerBean;
                if (playerBean != null)
                {
                    // linesNum has five entries, so this array gets one counter per colour.
                    int[] toFillNum = new int[playerBean.playerData.roundData.linesNum.Length];
                    foreach (BrakeBean brakeBean in playerBean.playerData.collectData.breakBeans)
                    {
                        toFillNum[brakeBean.tiling]++;
                    }
                    for (int i = 0; i < toFillNum.Length; i++)
                    {
                        if (toFillNum[i] == playerBean.playerData.roundData.linesNum.Length)
                        {
                            this.CountColorScore(thePlayer, i);
                            break;
                        } else if(i == toFillNum.Length - 1)
                        {
                            for (int j = 0; j < playerBean.playerData.roundData.linesNum.Length; j++)
                            {
                                bool isLineFound = true;
                                for (int k = 0; k < playerBean.playerData.roundData.linesNum.Length; k++)
                                {
                                    if (playerBean.playerData.collectData.brakeObjects[j, k] == null)
                                    {
                                        isLineFound = false;
                                        break;
                                    }
                                }
                                if (isLineFound)
                                {
                                    this.CountHorizentalScore(thePlayer, j);
                                    break;
                                } else if(j == playerBean.playerData.roundData.linesNum.Length - 1)
                                {
                                    for (int k = 0; k < playerBean.playerData.roundData.linesNum.Length; k++)
                                    {
                                        bool isColumnFund = true;
                                        for (int l = 0; l < playerBean.playerData.roundData.linesNum.Length; l++)
                                        {
                                            if (playerBean.playerData.collectData.brakeObjects[l, k] == null)
                                            {
                                                isColumnFund = false;
                                                break;
                                            }
                                        }
                                        if (isColumnFund)
                                        {
                                            this.CountColumnScore(thePlayer, k);
                                            break;
                                        } else if(k == playerBean.playerData.roundData.linesNum.Length - 1)
                                        {
                                            //实时显示玩家得分
                                            this.RefreshPlayerScore(thePlayer).onComplete = () => {
                                                //当前玩家是最后一个玩家，统计完成,否则开始下一个计算
                                                if (thePlayer == players[players.Count - 1])
                                                {
                                                    this.Invoke("ShowGameOver", 1f);
                                                }
                                                else
                                                {
                                                    CountGameScore(players[players.IndexOf(thePlayer) + 1]);
                                                }
                                            };
                                        }
                                    }
                                }
                            }
                        }

                    }
                    
                }
            }
        }

        /// <summary>
        /// 计算颜色统计得分
        /// </summary>
        /// <param name="thePlayer"></param>
        /// <param name="theColor"></param>
        private void CountColorScore(GameObject thePlayer, int theColor)
        {
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            if (playerControl != null)
            {
                PlayerBean playerBean = playerControl.playerBean;
                if (playerBean != null)
                {
                    // The 10 points are added before the highlight; the tiles of this colour are
                    // found through the wall beans.
                    playerBean.playerData.score = playerBean.playerData.score + 10;
                    List<GameObject> toLight = new List<GameObject>();
                    foreach (BrakeBean brakeBean in playerBean.playerData.collectData.breakBeans)
                    {
                        if (brakeBean.tiling == theColor)
                        {
                            toLight.Add(playerBean.playerData.collectData.brakeObjects[brakeBean.y, brakeBean.x]);
                        }
                    }
                    Sequence aSequence = DOTween.Sequence();
                    foreach(GameObject item in toLight)
                    {
                        Vector3 finalPosition = item.transform.localPosition;
                        finalPosition.x = -0.2f;
                        aSequence.Join(item.transform.DOLocalMove(finalPosition, animationTIme_brake));
                    }
                    aSequence.AppendCallback(() => {
                        this.ShowScoreCount(thePlayer, 10);
                    });
                    for (int i = 0; i < toLight.Count; i++)
                    {
                        GameObject target = toLight[i];
                        Vector3 finalPosition = target.transform.localPosition;
                        if (i == 0)
                        {
                            aSequence.Append(target.transform.DOLocalMove(finalPosition, animationTIme_brake));
                        }
                        else
                        {
                            aSequence.Join(target.transform.DOLocalMove(finalPosition, animationTIme_brake));
                        }
                    }
                    // After this colour, later colours are checked first, then rows and columns
                    // from index 0, so no bonus type is skipped and none is counted twice.
                    aSequence.onComplete = () => {
                        int[] toFillNum1 = new int[playerBean.playerData.roundData.linesNum.Length];
                        foreach (BrakeBean brakeBean in playerBean.playerData.collectData.breakBeans)
                        {
                            toFillNum1[brakeBean.tiling]++;
                        }
                        for (int i = theColor + 1; i < toFillNum1.Length; i++)
                        {
                            if (toFillNum1[i] == playerBean.playerData.roundData.linesNum.Length)
                            {
                                this.CountColorScore(thePlayer, i);
                                return;
                            }
                        }
                        for (int j = 0; j < playerBean.playerData.roundData.linesNum.Length; j++)
                        {
                            bool isLineFound = true;
                            for (int k = 0; k < playerBean.playerData.roundData.linesNum.Length; k++)
                            {
                                if (playerBean.playerData.collectData.brakeObjects[j, k] == null)
                                {
                                    isLineFound = false;
                                    break;
                                }
                            }
                            if (isLineFound)
                            {
                                this.CountHorizentalScore(thePlayer, j);
                                return;
                            }
                        }
                        for (int k = 0; k < playerBean.playerData.roundData.linesNum.Length; k++)
                        {
                            bool isColumnFund = true;
                            for (int l = 0; l < playerBean.playerData.roundData.linesNum.Length; l++)
                            {
                                if (playerBean.playerData.collectData.brakeObjects[l, k] == null)
                                {
                                    isColumnFund = false;
                                    break;
                                }
                            }
                            if (isColumnFund)
                            {
                                this.CountColumnScore(thePlayer, k);
                                return;
                            }
                        }
                        //实时显示玩家得分
                        this.RefreshPlayerScore(thePlayer).onComplete = () => {
                            //当前玩家是最后一个玩家，统计完成,否则开始下一个计算
                            if (thePlayer == players[players.Count - 1])
                            {
                                this.Invoke("ShowGameOver", 1f);
                            }
                            else
                            {
                                CountGameScore(players[players.IndexOf(thePlayer) + 1]);
                            }
                        };
                    };
                }
            }
        }

        /// <summary>
        /// 计算横向统计得分
        /// </summary>
        /// <param name="thePlayer"></param>
        /// <param name="theLine"></param>
        private void CountHorizentalScore(GameObject thePlayer, int theLine)
        {
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            if (playerControl != null)
            {
                PlayerBean playerBean = playerControl.playerBean;
                if (playerBean != null)
                {
                    // Adds 2 for the full row and highlights its five wall tiles; the chain then
                    // checks later rows and then every column.
                    playerBean.playerData.score = playerBean.playerData.score + 2;
                    List<GameObject> toLight = new List<GameObject>();
                    for (int i = 0; i < 5; i++)
                    {
                        toLight.Add(playerBean.playerData.collectData.brakeObjects[theLine, i]);
                    }
                    Sequence aSequence = DOTween.Sequence();
                    foreach (GameObject item in toLight)
                    {
                        Vector3 finalPosition = item.transform.localPosition;
                        finalPosition.x = -0.2f;
                        aSequence.Join(item.transform.DOLocalMove(finalPosition, animationTIme_brake));
                    }
                    aSequence.AppendCallback(() => {
                        this.ShowScoreCount(thePlayer, 2);
                    });
                    for (int i = 0; i < toLight.Count; i++)
                    {
                        GameObject target = toLight[i];
                        Vector3 finalPosition = target.transform.localPosition;
                        if (i == 0)
                        {
                            aSequence.Append(target.transform.DOLocalMove(finalPosition, animationTIme_brake));
                        }
                        else
                        {
                            aSequence.Join(target.transform.DOLocalMove(finalPosition, animationTIme_brake));
                        }
                    }
                    aSequence.onComplete = () => {
                        for (int i = theLine + 1; i < playerBean.playerData.roundData.linesNum.Length; i++)
                        {
                            bool isLineFound = true;
                            for (int k = 0; k < playerBean.playerData.roundData.linesNum.Length; k++)
                            {
                                if (playerBean.playerData.collectData.brakeObjects[i, k] == null)
                                {
                                    isLineFound = false;
                                    break;
                                }
                            }
                            if (isLineFound)
                            {
                                this.CountHorizentalScore(thePlayer, i);
                                return;
                            }
                        }
                        for (int j = 0; j < playerBean.playerData.roundData.linesNum.Length; j++)
                        {
                            bool isColumnFund = true;
                            for (int k = 0; k < playerBean.playerData.roundData.linesNum.Length; k++)
                            {
                                if (playerBean.playerData.collectData.brakeObjects[k, j] == null)
                                {
                                    isColumnFund = false;
                                    break;
                                }
                            }
                            if (isColumnFund)
                            {
                                this.CountColumnScore(thePlayer, j);
                                return;
                            }
                        }
                        //实时显示玩家得分
                        this.RefreshPlayerScore(thePlayer).onComplete = () => {
                            //当前玩家是最后一个玩家，统计完成,否则开始下一个计算
                            if (thePlayer == players[players.Count - 1])
                            {
                                this.Invoke("ShowGameOver", 1f);
                            }
                            else
                            {
                                CountGameScore(players[players.IndexOf(thePlayer) + 1]);
                            }
                        };
                    };
                }
            }
        }

        /// <summary>
        /// 计算竖向统计得分
        /// </summary>
        /// <param name="thePlayer"></param>
        /// <param name="theColumn"></param>
        private void CountColumnScore(GameObject thePlayer, int theColumn)
        {
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            if (playerControl != null)
            {
                PlayerBean playerBean = playerControl.playerBean;
                if (playerBean != null)
                {
                    // Adds 7 for the full column and highlights its five tiles; the chain then
                    // only checks later columns before refreshing.
                    playerBean.playerData.score = playerBean.playerData.score + 7;
                    List<GameObject> toLight = new List<GameObject>();
                    for (int i = 0; i < 5; i++)
                    {
                        toLight.Add(playerBean.playerData.collectData.brakeObjects[i, theColumn]);
                    }
                    Sequence aSequence = DOTween.Sequence();
                    foreach (GameObject item in toLight)
                    {
                        Vector3 finalPosition = item.transform.localPosition;
                        finalPosition.x = -0.2f;
                        aSequence.Join(item.transform.DOLocalMove(finalPosition, animationTIme_brake));
                    }
                    aSequence.AppendCallback(() => {
                        this.ShowScoreCount(thePlayer, 7);
                    });
                    for (int i = 0; i < toLight.Count; i++)
                    {
                        GameObject target = toLight[i];
                        Vector3 finalPosition = target.transform.localPosition;
                        if (i == 0)
                        {
                            aSequence.Append(target.transform.DOLocalMove(finalPosition, animationTIme_brake));
                        }
                        else
                        {
                            aSequence.Join(target.transform.DOLocalMove(finalPosition, animationTIme_brake));
                        }
                    }
                    aSequence.onComplete = () => {
                        for (int i = theColumn + 1; i < playerBean.playerData.roundData.linesNum.Length; i++)
                        {
                            bool isLineFound = true;
                            for (int k = 0; k < playerBean.playerData.roundData.linesNum.Length; k++)
                            {
                                if (playerBean.playerData.collectData.brakeObjects[k, i] == null)
                                {
                                    isLineFound = false;
                                    break;
                                }
                            }
                            if (isLineFound)
                            {
                                this.CountColumnScore(thePlayer, i);
                                return;
                            }
                        }
                        //实时显示玩家得分
                        this.RefreshPlayerScore(thePlayer).onComplete = () => {
                            //当前玩家是最后一个玩家，统计完成,否则开始下一个计算
                            if (thePlayer == players[players.Count - 1])
                            {
                                this.Invoke("ShowGameOver", 1f);
                            }
                            else
                            {
                                CountGameScore(players[players.IndexOf(thePlayer) + 1]);
                            }
                        };
                    };
                }
            }
        }

        /// <summary>
        /// 实时显示玩家得分
        /// </summary>
        /// <param name="thePlayer"></param>
        /// <returns></returns>
        private Sequence RefreshPlayerScore(GameObject thePlayer)
        {
            // Returns the sequence so callers can attach onComplete right away, before its
            // one-second wait ends. Midway it shows the accumulated addScore as a label 30 up and
            // 80 right of the panel, resets addScore and redraws the digits.
            PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
            PlayerBean bean = playerControl.playerBean;
            InfoControl theControl = homeInfos[bean.seatnum].GetComponent<InfoControl>();
            return DOTween.Sequence()
                .AppendInterval(1f)
                .Append(theControl.transform.GetChild(2).DOScale(1.5f, 0.5f))
                .Join(theControl.transform.GetChild(0).GetComponent<Image>().DOColor(Color.red, 0.5f))
                .AppendCallback(() => {
                    int totalAddScore = playerControl.addScore;
                    this.audioPlayer.playSound(this.audioPlayer.sounds[6]);
                    GameObject theLabel = GameObject.Instantiate(Prefab_Score);
                    theLabel.transform.SetParent(layer_activeShow, false);
                    Vector2 thePosition = theControl.transform.position;
                    thePosition.y += 30;
                    thePosition.x += 80;
                    theLabel.transform.position = thePosition;
                    theLabel.GetComponent<Text>().text = (totalAddScore >= 0 ? "+" : "") + totalAddScore;
                    playerControl.addScore = 0;
                    Vector2 end = thePosition;
                    end.y += 20;
                    DOTween.Sequence()
                    .Append(theLabel.transform.DOScale(1f, 1f))
                    .Join(theLabel.transform.DOMove(end, 1f))
                    .Join(theLabel.GetComponent<Text>().DOFade(0.7f, 1f)).onComplete = () => {
                        Destroy(theLabel);
                    };

                    if (bean.playerData.score > 99)
                    {
                        theControl.score2.gameObject.SetActive(true);
                        theControl.score3.gameObject.SetActive(true);
                        int hundrons = bean.playerData.score / 100;
                        int dozens = (bean.playerData.score % 100) / 10;
                        int units = bean.playerData.score % 10;
                        theControl.score1.GetComponent<Image>().sprite = this.redNums[hundrons];
                        theControl.score2.GetComponent<Image>().sprite = this.redNums[dozens];
                        theControl.score3.GetComponent<Image>().sprite = this.redNums[units];
                    }
                    else if (bean.playerData.score > 9)
                    {
                        theControl.score2.gameObject.SetActive(true);
                        theControl.score3.gameObject.SetActive(false);
                        int dozens = bean.playerData.score / 10;
                        int units = bean.playerData.score % 10;
                        theControl.score1.GetComponent<Image>().sprite = this.redNums[dozens];
                        theControl.score2.GetComponent<Image>().sprite = this.redNums[units];
                    }
                    else
                    {
                        theControl.score2.gameObject.SetActive(false);
                        theControl.score3.gameObject.SetActive(false);
                        theControl.score1.GetComponent<Image>().sprite = this.redNums[bean.playerData.score];
                    }
                })
                .Append(theControl.transform.GetChild(2).DOScale(1f, 0.5f))
                .Join(theControl.transform.GetChild(0).GetComponent<Image>().DOColor(Color.white, 0.5f));
        }
        #endregion

        #region 语音交流
        /// <summary>
        /// 刷新通话者状态
        /// </summary>
        private void RefreshSpeakerStatus()
        {
            // Callback from the voice controller. For each seat whose userid appears in the room
            // list, it shows the speaking indicator according to speakStatus.
            if(this.players == null)
            {
                return;
            }
            List<RoomMemberData> theData = NetManager.Instance().userData.roomMemberDataList;
            foreach (GameObject player in players)
            {
                foreach (RoomMemberData item in theData)
                {
                    PlayerControl theControl = player.GetComponent<PlayerControl>();
                    if (item.userid == theControl.playerBean.userid)
                    {
                        theControl.nickName.transform.GetChild(0).GetChild(1).gameObject.SetActive(item.speakStatus);
                    }
                }
            }
        }
        
        /// <summary>
        /// 点击语音通话
        /// </summary>
        public void Btn_begSpeak_click()
        {
            // Only seated online players can toggle the microphone; the icon follows the new state
            // returned by SwitchMic.
            if (GameSettingControl.Instance().mode != GameMode.Online)
            {
                return;
            }
            if (this.me == null)
            {
                this.ShowToast("你在旁观，不能发言");
                return;
            }
            if (GVoiceController.Instance().SwitchMic())
            {
                btn_speak.GetComponent<Image>().sprite = sprite_micOn;
            } else
            {
                btn_speak.GetComponent<Image>().sprite = sprite_micOff;
            }
        }

        /// <summary>
        /// 点击语音收听
        /// </summary>
        public void Btn_Listen_Click()
        {
            // Toggles the speaker and shows the state returned by SwitchSpeaker.
            if(GVoiceController.Instance().SwitchSpeaker())
            {
                btn_listen.GetComponent<Image>().sprite = sprite_voiceOn;
            } else
            {
                btn_listen.GetComponent<Image>().sprite = sprite_voiceOff;
            }
        }
        #endregion

        #region 音画
        /// <summary>
        /// 获取玩家的位置
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        private Vector3 GetAimPisitionFromUserId(int userId)
        {
            // Returns the figure's screen position, or Vector3.zero when no seat has that userid;
            // the gift methods treat zero as not found.
            if(this.players!=null)
            {
                foreach (GameObject target in players)
                {
                    if(target.GetComponent<PlayerControl>().playerBean.userid == userId)
                    {
                        return MainCamera.WorldToScreenPoint(target.transform.position);
                    }
                }
            }
            return Vector3.zero;
        }
        /// <summary>
        /// 播放送礼
        /// </summary>
        public void PlaySendGift(ReceiveGiftData receiveGiftData)
        {
            // Plays the gift effect on the target's screen position, only when the gift dialog
            // exists and the target is seated.
            GameObject imageGift = GameObject.Find("Root/UILayer/Canvas/ImageGift");
            if(imageGift != null)
            {
                GiftDlg giftDlg = imageGift.GetComponent<GiftDlg>();
                Vector3 targetPisition = this.GetAimPisitionFromUserId(receiveGiftData.targetuserid);
                if (targetPisition != Vector3.zero)
                {
                    giftDlg.StartCatanSendGiftAnim(targetPisition, receiveGiftData.giftid);
                }
            }
        }

        /// <summary>
        /// 送礼
        /// </summary>
        /// <param name="receiveGiftData"></param>
        public void PlayBricksGiftAnim(ReceiveGiftData receiveGiftData)
        {
            // A seated sender's gift flies from sender to target. If only the target is seated, it
            // flies from watchPosition instead.
            Vector3 formPosition = this.GetAimPisitionFromUserId(receiveGiftData.userid);
            Vector3 toPosition = this.GetAimPisitionFromUserId(receiveGiftData.targetuserid);
            if (formPosition != Vector3.zero && toPosition != Vector3.zero)
            {
                GiftAnimUtil.Instance().PlayReceiveGiftAnim(formPosition, toPosition, receiveGiftData.giftid);
            }
            if(formPosition == Vector3.zero && toPosition != Vector3.zero)
            {
                GiftAnimUtil.Instance().PlayReceiveGiftAnim(watchPosition.transform.position, toPosition, receiveGiftData.giftid);
            }
        }
        #endregion

        #region 聊天
        public void OnClick_Chat()
        {
            // Opens the chat dialog under the parent path returned for this scene.
            string chatPath = CommonFunc.GetChatParentPathInScene();
            CommonFunc.ShowChatDlg(chatPath);
        }
        #endregion
    }
}
