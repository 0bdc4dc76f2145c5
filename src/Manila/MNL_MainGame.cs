using static Manila.GameInfo;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Manila
{
    /// <summary>
    /// 游戏状态
    /// </summary>
    public class MNL_MainGame : MonoBehaviour, NetRecvMsgManilaCallback
    {
        /// <summary>
        /// Seconds an online player gets per action; it is static and mutable, and InitGamePanel
        /// overwrites it with the room's timeOut whenever the room id is positive, so the value
        /// carries over between games in the same process.
        /// </summary>
        public static int ACTION_TIMEOUT = 20;
        /// <summary>
        /// Seconds returned by GetPlayerActionTimeout for a seat whose room member is marked
        /// offline.
        /// </summary>
        public static int ACTION_TIMEOUT_OFFLINE = 10;
        /// <summary>
        /// Static run mode read throughout: Tutorial suppresses some messages and always starts
        /// scoring, Watch keeps the local user from claiming a seat, and Btn_BackGame refuses to
        /// leave in Tutorial or Online.
        /// </summary>
        public static RunMode mode = RunMode.Online;

        private static MNL_MainGame instance = null;

        /// <summary>
        /// Static hook raised by OnRecvLoanComplete only when the loan result belongs to the local
        /// player; it receives temp_loan_type as its argument.
        /// </summary>
        public static EventStockLoanComplete eventStockLoanComplete;
        public delegate void EventStockLoanComplete(int type);

        public PanelBidDirector panelBidDirector;
        public PanelBuyStock panelBuyStock;
        public PanelSelectStock panelSelectStock;
        public PanelShipSetPoint panelShipSetPoint;
        public PanelMortgageHintMessage panelMortgageHintMessage;
        public PanelGameActionHint panelGameActionHint;
        public PanelGameOver panelGameOver;
        public PanelNavigatorMoveShip panelNavigatorMoveShip;
        public PanelMortgageStock panelMortgageStock;
        public PanelPirateBoardAction panelPirateBoardAction;
        public PanelPirateRobberyAction panelPirateRobberyAction;
        public PanelPutPartnerToShip panelPutPartnerToship;
        public PanelMarketStockPrice panelMarketStockPrice;
        public DicesRock dicesRock;

        public PanelPlayer[] panelPlayers;
        public PanelUserInfo panelPlayerSelf;
        public PanelSkipPutPartner panelSkipPutPartner;
        public PanelUnableActionHintMessage panelUnableActionHintMessage;
        public PanelPayCoinHint panelPayCoinHint;
        public PanelGoods panelGoods;
        public PanelSpeaker panelSpeaker;
        public Text textRoomName;
        public Text textRoomID;
        public Pirates pirates;
        public Ship[] ships;
        public Goods[] goods;
        public Port[] ports;
        public RedCostButton[] redCostButtons;
        /// <summary>
        /// Seat-indexed player objects shared statically, so GetPlayers and GetPlayer can reach
        /// them without an instance; the array is replaced on every InitPlayerInfoData call.
        /// </summary>
        public static MNL_Player[] players;
        /// <summary>
        /// False while the app is paused and set true at the end of GameRestore; while false,
        /// StartShipMove skips moves and OnShipArrivedPort skips price rises.
        /// </summary>
        public static bool gameScenceFine = false;
        /// <summary>
        /// True only while the round-end scoring runs; the OnCalculate callbacks and every stage of
        /// PartnerScoreAnimPlay check it, and ResetNewGameRound clears it so pending score
        /// animations stop changing coins.
        /// </summary>
        public static bool isGameCalculating = false;
        /// <summary>
        /// Seat of the local player, or -1 for a spectator, in Watch mode, or before player data
        /// arrives; handlers compare the acting seat against it to choose between the input panel
        /// and a hint.
        /// </summary>
        private static int userself_seatnum = -1;

        public MNL_ResourceRoot resourceRoot;
        /// <summary>
        /// Static value handed to eventStockLoanComplete subscribers when the local player's loan
        /// completes; this class only reads it.
        /// </summary>
        public static int temp_loan_type = 0;

        /// <summary>
        /// Seat and price of the highest bid seen so far in the director auction, shown to
        /// non-acting players; ResetNewGameRound zeroes both and GameRestore reloads them for
        /// actions 8 to 10.
        /// </summary>
        int bidDirector_seatnum;
        int bidDirector_price;

        /// <summary>
        /// Final results kept from OnRecvGameOver so ShowGameOverResult can display them later,
        /// after the stock animation finishes.
        /// </summary>
        List<MNL_GameOverData> gameOverResult;

        /// <summary>
        /// Seat whose action is currently running, or -1 between actions; OnRecvFlushRoomPlayers
        /// uses it to refresh the countdown length of a player who reconnects mid-action.
        /// </summary>
        private int current_seatnum = -1;
        /// <summary>
        /// Reused list of candidate ships for the pirate board and robbery panels; it is cleared
        /// before each fill.
        /// </summary>
        private List<Ship> boardlist = new List<Ship>();

        /// <summary>
        /// Lazily finds the component on the scene object named "Game" and caches it; returns null
        /// when that object is absent, and OnDestroy clears the cache so a reloaded scene is found
        /// again.
        /// </summary>
        public static MNL_MainGame Instance()
        {
            if (instance == null && GameObject.Find("Game")!=null)
            {
                instance = GameObject.Find("Game").GetComponent<MNL_MainGame>();
            }
            return instance;
        }

        // Use this for initialization
        void Start()
        {
            // Delays music start and speaker panel setup by one second through Invoke, which looks
            // up the method by its string name, so renaming music breaks this call without a
            // compile error.
            Invoke("music", 1f);
        }

        /// <summary>
        /// Starts the background track and gives the speaker panel the seat panels it works with.
        /// </summary>
        void music()
        {
            AudioManager_Manila.Instance.PlayBackgroundMusic();

            panelSpeaker.Init(panelPlayers);
        }

        /// <summary>
        /// Caches the singleton first so the Instance() call that supplies the start sound, and any
        /// later lookups, resolve to this component.
        /// </summary>
        void Awake()
        {
            Instance();

            Application.targetFrameRate = 60;    // 提高帧率到60Hz
            Application.runInBackground = true;  // 设置游戏在后台继续运行

            // Plays the game-start clip from the resource root; this needs resourceRoot assigned
            // in the scene before Awake runs.
            AudioManager_Manila.Instance.PlayExfSound(Instance().resourceRoot.clip_Game_Start);

            // Local widgets are wired before voice status is mirrored; InitLocalData also reads
            // room and member data, so userData must already be filled in.
            InitLocalData();
            InitVoiceModule();
        }

        void OnDestroy()
        {
            instance = null;
        }

        /// <summary>
        /// On resume, asks the server to recover the game; the matching snapshot goes through
        /// OnRecvDataSyn and GameRestore, which sets gameScenceFine back to true. On pause,
        /// clearing gameScenceFine stops ship moves and price rises from being applied while the
        /// scene may be stale.
        /// </summary>
        void OnApplicationPause(bool isPause)
        {
            if(!isPause)
            {
                NetSendMsgManila netSendMsg = new NetSendMsgManila();
                netSendMsg.Send_RequestRecover();
            }
            else
            {
                gameScenceFine = false; 
            }
        }
        
        void OnApplicationFocus(bool isFocus)
        {
        }

        /// <summary>
        /// Copies the current microphone and speaker on/off state onto the speaker panel icons;
        /// nothing changes when no user data is present.
        /// </summary>
        public void InitVoiceModule()
        {
            UserData userData = NetManager.Instance().userData;
            if (userData != null)
            {
                if (GVoiceController.Instance().GetMicStatus())
                {
                    panelSpeaker.SetMicImageOn(true);
                }
                else
                {
                    panelSpeaker.SetMicImageOn(false);
                }
                if (GVoiceController.Instance().GetSpeakerStatus())
                {
                    panelSpeaker.SetSpeakerImageOn(true);
                }
                else
                {
                    panelSpeaker.SetSpeakerImageOn(false);
                }
            }
        }
        
        /// <summary>
        /// Subscribes to the put-partner success event before the other setup steps so clicks made
        /// after this point reach the red-cost button callback.
        /// </summary>
        void InitLocalData()
        {
            panelPutPartnerToship.eventPutPartnerSuccess += PutPartnerSuccess;

            InitGamePanel();
            InitShip();
            InitDicesRock();
            InitRedCostButtons();
            InitPirates();
        }

        /// <summary>
        /// Hides all seat panels and then shows only seats listed as room members, each with avatar
        /// and offline icon. A positive room id also sets the room labels and ACTION_TIMEOUT. The
        /// back button is hidden when the local user is one of the room members and shown
        /// otherwise, so only a non-member such as a spectator sees it; the self panel stays hidden
        /// until InitPlayerInfoData finds the local seat.
        /// </summary>
        void InitGamePanel()
        {
            for (int i = 0; i < panelPlayers.Length; i++)
            {
                panelPlayers[i].gameObject.SetActive(false);
            }

            RoomData roomData = NetManager.Instance().userData.curRoomData;
            if (roomData.roomid > 0)
            {
                textRoomName.text = roomData.title;
                textRoomID.text = string.Format("房号:{0}", roomData.roomid);
                ACTION_TIMEOUT = roomData.timeOut;
            }
            foreach (RoomMemberData member in NetManager.Instance().userData.roomMemberDataList)
            {
                panelPlayers[member.seatNum].gameObject.SetActive(true);
                panelPlayers[member.seatNum].SetPlayerAvatar(member.iconUrl);
                panelPlayers[member.seatNum].transform.Find("IconOffline").gameObject.SetActive(member.offLine);
            }
            
            Button button_RoomBack = GameObject.Find("Canvas/RoomTop/Content/BtnGameBack").GetComponent<Button>();
            UserData userData = NetManager.Instance().userData;
            if (userData != null && button_RoomBack != null)
            {
                if (userData.GetIndexOfRoomMemberDataByUserID(userData.userid) >= 0)
                {
                    button_RoomBack.gameObject.SetActive(false);
                }
                else
                {
                    button_RoomBack.gameObject.SetActive(true);
                }
            }
            panelPlayerSelf.gameObject.SetActive(false);
        }

        /// <summary>
        /// Forwards the panel's success flag to the clicked button's own callback; a null button is
        /// ignored.
        /// </summary>
        void PutPartnerSuccess(RedCostButton redCostButton, bool flag)
        {
            if (redCostButton != null)
            {
                redCostButton.Callback(flag);
            }
        }

        void InitMarketStockData(List<StockData> stockDataList)
        {
            panelMarketStockPrice.InitStockPrice(stockDataList);
        }

        // 初始化3艘船
        void InitShip()
        {
            // Each ship reports arrival at a port or a wreck back here and gets the put-partner
            // panel it opens when clicked.
            for (int i = 0; i < ships.Length; i++)
            {
                ships[i].onArrivedPortEvent += OnShipArrivedPort;
                ships[i].onArrivedWreckEvent += OnShipArrivedWreck;
                ships[i].Init(panelPutPartnerToship);
            }
        }

        void InitDicesRock()
        {
            // The dice animation's result event drives ship movement through OnDicesRockResult.
            dicesRock.onDicesRockResultEvent += OnDicesRockResult;
        }

        void InitRedCostButtons()
        {
            // Buttons start with laying partners disabled; OnRecvPutPartnerStart turns it on for
            // the local player's turn.
            for (int i = 0; i < redCostButtons.Length; i++)
            {
                redCostButtons[i].Init(panelPayCoinHint, panelMortgageHintMessage, panelUnableActionHintMessage);
                redCostButtons[i].SetLayPartnerEnable(false);
            }
        }

        void InitPirates()
        {
            if (pirates != null)
            {
                pirates.Init(panelPayCoinHint);
            }
        }

        /**************************************************  命令响应实现  ************************************************************/

        // 初始化玩家信息
        void InitPlayerInfoData(List<PlayerInfoData> list)
        {
            // Rebuilds players from the server list, which is indexed by seat number rather than
            // by list position, so a list of size n assumes seats 0 to n-1. Only seats 0 to 4 are
            // bound to a scene object named player plus the seat number; nickname, VIP flag and
            // avatar are first copied in from the matching room member.
            if (list != null && list.Count > 0)
            {
                // Reset before the scan so a client that is not in the list, or is watching, stays
                // at -1.
                userself_seatnum = -1;  // 重置玩家位置
                players = new MNL_Player[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    if(list[i].seatnum >=0 && list[i].seatnum<5)
                    {
                        // 获取昵称和头像等信息
                        foreach (RoomMemberData member in NetManager.Instance().userData.roomMemberDataList)
                        {
                            if (list[i].seatnum == member.seatNum)
                            {
                                list[i].nickname = member.nickName;
                                list[i].isvip = member.isvip;
                                list[i].iconurl = member.iconUrl;
                                break;
                            }
                        }

                        players[list[i].seatnum] = GameObject.Find("/Game/Players/player" + list[i].seatnum).GetComponent<MNL_Player>();
                        players[list[i].seatnum].SavePlayerInfo(list[i]);
                        players[list[i].seatnum].InitPlayerInfo(list[i].userid, list[i].seatnum, list[i].nickname, redCostButtons, ships, pirates);
                        panelPlayers[list[i].seatnum].Init(list[i]);
                        panelPlayers[list[i].seatnum].SetPlayerAvatar(list[i].iconurl);

                    }
                    // The local seat is the entry whose userid matches the logged-in user, except
                    // in Watch mode, where the self panel stays hidden and the seat stays -1.
                    if (list[i] != null && NetManager.Instance().userData.userid == list[i].userid
                        && mode!= RunMode.Watch)
                    {
                        panelPlayerSelf.gameObject.SetActive(true);
                        panelPlayerSelf.Init(list[i]);
                        panelPlayerSelf.UpdateUserStockNumIcon(list[i].stocks);
                        panelPlayerSelf.SetPlayerAvatar(NetManager.Instance().userData.iconurl);
                        userself_seatnum = list[i].seatnum;
                    }
                }
            }
        }

        /// <summary>
        /// Leaves the room and loads the Hall scene only for modes other than Tutorial and Online;
        /// in those two modes the call does nothing.
        /// </summary>
        public void Btn_BackGame()
        {
            if (mode== RunMode.Tutorial || mode== RunMode.Online)
            {
                return;
            }

            AudioManager_Manila.Instance.StopBackgroundMusic();
            // 退出房间
            NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
        }

        // 开局----1 初始化玩家信息
        public void OnRecvInitPlayerInfoData(InitGameData initGameData)
        {
            // Starts a new game: clears the acting seat, resets ships, buttons, ports and
            // countdowns, then rebuilds players and the market prices from the server data.
            current_seatnum = -1;  // 重置操作玩家id
            ResetNewGameRound();  // 重置OC变量
            InitPlayerInfoData(initGameData.playerlist);
            InitMarketStockData(initGameData.stocks);

            panelGameActionHint.Dismiss();
        }

        // 开局----2 选庄玩家开始
        // @seatnum 玩家位置
        // @price 当前船长开出的最大价格
        // @timeout 超时时间
        public void OnRecvBidDirectorPlayerStart(int seatnum, int price, int timeout)
        {
            // Opens the bid panel for the local bidder, with a negative current price shown as 0;
            // everyone else sees the current highest bidder and price, taken from
            // bidDirector_seatnum and bidDirector_price, together with the name of the player now
            // bidding.
            current_seatnum = seatnum;  // 设置操作玩家Seatnum

            if (seatnum >= players.Length || seatnum<0)
            {
                return;
            }

            if (userself_seatnum == seatnum)
            {
                if (price < 0)
                {
                    price = 0;
                }
                panelBidDirector.Show(price, timeout);
                AudioManager_Manila.Instance.PlayExfSound(Instance().resourceRoot.clip_Start_For_You);
            }
            else
            {
                panelGameActionHint.ShowBidDirector(players[bidDirector_seatnum].nickname,bidDirector_price, players[seatnum].nickname, timeout);
                panelBidDirector.Dismiss();
            }
            PanelPlayerStartCountDown(seatnum, timeout);
        }

        // 开局----3 选庄玩家出价
        // @seatnum 玩家位置
        // @price 最新喊价
        public void OnRecvBidDirectorPlayerFinish(int seatnum, int price)
        {
            // Keeps the highest bid only when it is strictly greater, so ties leave the earlier
            // bidder: bids of 5 from seat 1 and then 5 from seat 2 keep seat 1.
            current_seatnum = -1;  // 设置操作玩家id

            if (seatnum >= players.Length || seatnum < 0)
            {
                return;
            }

            if (price > bidDirector_price)
            {
                bidDirector_price = price;
                bidDirector_seatnum = seatnum;
            }

            if (userself_seatnum == seatnum)
            {
                panelBidDirector.Dismiss();
            }
            else
            {
                panelGameActionHint.Dismiss();
            }
            panelPlayers[seatnum].StopCountDown();
        }

        // 开局----4 选庄完成
        // @seatnum 玩家位置
        // @coinnum 玩家最终出价金额
        public void OnRecvBidDirectorComplete(int seatnum, int coinnum)
        {
            // Applies the winning bid to the winner's coins, shows the director icon on the seat
            // panel and, for the local player, on the self panel, then plays the amount as a
            // negative score; a negative amount or an out-of-range seat is ignored.
            current_seatnum = -1;  // 设置操作玩家id

            if (coinnum < 0 || seatnum >= players.Length || seatnum < 0)
            {
                return;
            }

            players[seatnum].UpdatePlayerCoin(coinnum);
            panelPlayers[seatnum].SetPlayerCoinNum(players[seatnum].GetPlayerInfo().money);
            panelPlayers[seatnum].ShowDirectorIcon(true);

            if (userself_seatnum == seatnum)
            {
                panelPlayerSelf.SetPlayerCoinNum(players[seatnum].GetPlayerInfo().money);
                panelPlayerSelf.ShowDirectorIcon(true);
            }

            PanelPlayerScoreAnimPlay(seatnum, -coinnum);

            AudioManager_Manila.Instance.PlayExfSound(Instance().resourceRoot.clip_Win_Director);
        }

        /// <summary>
        /// Plays the floating score text over a seat panel; negative amounts are passed through as
        /// they are.
        /// </summary>
        public void PanelPlayerScoreAnimPlay(int seatnum, int coinnum)
        {
            Anim_PanelPlayerScore animPanelPlayerScore = new Anim_PanelPlayerScore(this, panelPlayers[seatnum], coinnum);
            animPanelPlayerScore.Play();
        }

        // 开局----5 选货玩家开始
        // @seatnum 玩家位置
        public void OnRecvBuyStockStart(int seatnum, List<StockData> list, int timeout)
        {
            // Opens the stock purchase panel with the offered stocks for the local buyer and shows
            // a hint to everyone else.
            current_seatnum = seatnum;  // 设置操作玩家Seatnum

            if (seatnum >= players.Length || seatnum < 0)
            {
                return;
            }

            if (userself_seatnum == seatnum)
            {
                panelBuyStock.Show(list, timeout);
            }
            else
            {
                panelGameActionHint.ShowAction(players[seatnum].nickname, "正在购买股票", timeout);
                panelBuyStock.Dismiss();
            }
            PanelPlayerStartCountDown(seatnum, timeout);
        }

        // 开局----6 选货玩家结束
        // @seatnum 玩家位置
            public void OnRecvBuyStockComplete(int seatnum, int stockflag, bool isskip)
            {
                // Records the chosen stock on the player, then charges for it unless the action
                // was skipped. The loop only matches when stockflag is a valid index into the
                // market prices, so an out-of-range flag adds the stock but charges nothing.
                current_seatnum = -1;  // 设置操作玩家Seatnum

                if (seatnum >= players.Length || seatnum < 0)
                {
                    return;
                }
                players[seatnum].UpdateStockInfo(stockflag);

                if (userself_seatnum == seatnum)
                {
                    panelBuyStock.Dismiss();
                }
                else
                {
                    panelGameActionHint.Dismiss();
                }

                if (!isskip) 
                {
                    int[] panelStockPrice = panelMarketStockPrice.GetStockPrice();
                    if (panelStockPrice != null)
                    {
                        for (int i = 0; i < panelStockPrice.Length; i++)
                        {
                            if(stockflag == i)
                            {
                                int stock_price = 0;
                                // The charge is the market price with a floor of 5: a price of 3
                                // charges 5, and a price of 10 charges 10.
                                if (panelStockPrice[stockflag] <= 5)
                                {
                                    stock_price = 5;
                                }
                                else
                                {
                                    stock_price = panelStockPrice[stockflag];
                                }
                                players[seatnum].UpdatePlayerCoin(stock_price);
                                panelPlayers[seatnum].SetPlayerCoinNum(players[seatnum].GetPlayerInfo().money);
                                panelPlayers[seatnum].UpdateStockNumIcon(players[seatnum].GetPlayerInfo().stocks);

                                if (userself_seatnum == seatnum)
                                {
                                    panelPlayerSelf.SetPlayerCoinNum(players[seatnum].GetPlayerInfo().money);
                                    panelPlayerSelf.UpdateUserStockNumIcon(players[seatnum].GetPlayerInfo().stocks);
                                }

                                PanelPlayerScoreAnimPlay(seatnum, -stock_price);

                                AudioManager_Manila.Instance.PlayExfSound(Instance().resourceRoot.clip_Get_Stock);
                            }
                        }
                    }
                }
                panelPlayers[seatnum].StopCountDown();
            }

        // 开局----7 挑货玩家开始
        // @seatnum 玩家位置
        public void OnRecvSelectStockStart(int seatnum, int timeout)
        {
            // Opens the goods selection panel for the local player and shows a hint to everyone
            // else.
            current_seatnum = seatnum;  // 设置操作玩家Seatnum

            if (seatnum >= players.Length || seatnum < 0)
            {
                return;
            }

            if (userself_seatnum == seatnum)
            {
                panelSelectStock.Show(timeout);
            }
            else
            {
                panelGameActionHint.ShowAction(players[seatnum].nickname, "正在挑选货物上船", timeout);
                panelSelectStock.Dismiss();
            }
            PanelPlayerStartCountDown(seatnum, timeout);
        }

        // 开局----8 挑货玩家结束
        // @seatnum 玩家位置
        public void OnRecvSelectStockComplete(int seatnum, int[] goodids)
        {
            // Loads the chosen goods onto the ships before closing the panels, so every client
            // sees the cargo whether or not it made the choice.
            current_seatnum = -1;  // 设置操作玩家Seatnum

            if (seatnum >= players.Length || seatnum < 0)
            {
                return;
            }

            StartShipsCarryGoods(goodids); 

            if (userself_seatnum == seatnum)
            {
                panelSelectStock.Dismiss();
            }
            else
            {
                panelGameActionHint.Dismiss();
            }
            panelPlayers[seatnum].StopCountDown();
        }

        /**
         * 3艘船货物上船动画
         * @goodids 货物ID数组
         */
        void StartShipsCarryGoods(int[] goodIds)
        {
            // Needs at least three ids; id i indexes the goods array and goes to ship i, so
            // goodIds must hold one valid goods index per ship.
            if (goodIds == null || goodIds.Length < 3)
            {
                return;
            }

            for (int i = 0; i < ships.Length; i++)
            {
                ships[i].CarryGoods(goods[goodIds[i]]);
            }
        }

        // 开局----9 设置起始位置玩家开始
        // @seatnum 玩家位置
        public void OnRecvSetShipPointStart(int seatnum, int timeout)
        {
            // Opens the start-position panel with the ships for the local player and shows a hint
            // to everyone else.
            current_seatnum = seatnum;  // 设置操作玩家seatnum

            if (seatnum >= players.Length || seatnum<0)
            {
                return;
            }

            if (userself_seatnum == seatnum)
            {
                panelShipSetPoint.Show(ships, timeout);
            }
            else
            {
                panelGameActionHint.ShowAction(players[seatnum].nickname, "正在设置船只起始位置", timeout);
                panelShipSetPoint.Dismiss();
            }
            PanelPlayerStartCountDown(seatnum, timeout);
        }

        // 开局----10 设置起始位置玩家动作结束
        // @seatnum 玩家位置
        // @steps 前进步数数组
        public void OnRecvSetShipPointComplete(int seatnum, int[] steps)
        {
            // Unlike the other complete handlers, this one has no seat range check, so seatnum
            // must be a valid panel index.
            current_seatnum = -1;  // 重置操作玩家id

            if (userself_seatnum == seatnum)
            {
                panelShipSetPoint.Dismiss();
            }
            else
            {
                panelGameActionHint.Dismiss();
            }
            SetShipStartPoint(steps);
            panelPlayers[seatnum].StopCountDown();
        }

        /**
         * 设置船的开始位置
         * @point 设置船的开始位置数组
         */
        void SetShipStartPoint(int[] point)
        {
            // Advances ship i by point[i] steps, skipping ships already at a port; point must have
            // an entry for each ship.
            if (point == null || point.Length <= 0)
            {
                return;
            }

            for (int i = 0; i < ships.Length; i++)
            {
                if (!ships[i].isShipArrivedPort())
                {
                    ships[i].nextMove(point[i]);
                }
            }

        }

        // 正式比赛中：选择是否放置伙伴----开始
        // @seatnum 玩家位置
        public void OnRecvPutPartnerStart(int seatnum, int timeout)
        {
            // On the local player's turn this enables partner placement and the skip panel, with a
            // text prompt outside Tutorial; for other turns it disables placement if a local
            // player exists and shows a hint.
            current_seatnum = seatnum;  // 设置操作玩家Seatnum

            if (seatnum >= players.Length || seatnum < 0)
            {
                return;
            }

            if (userself_seatnum == seatnum)
            {
                if (mode!= RunMode.Tutorial)
                {
                    CommonFunc.ShowMessage("请放置仆从", 0, null);
                }
                panelSkipPutPartner.Show(timeout);
                GetPlayer().EnableLayPartner(true);
                AudioManager_Manila.Instance.PlayExfSound(Instance().resourceRoot.clip_Start_For_You);
            }
            else
            {
                panelGameActionHint.ShowAction(players[seatnum].nickname, "正在放置仆从", timeout);
                if (GetPlayer() != null)
                {
                    GetPlayer().EnableLayPartner(false);
                }
                panelSkipPutPartner.Dismiss();
            }
            PanelPlayerStartCountDown(seatnum, timeout);
        }

        // 正式比赛中：选择是否放置伙伴----结束
        // @seatnum 玩家位置
        // @isskip 是否为跳过广播
        // @positionflag 放置仆从的红币按钮的flag值
        // @coinnum 获取的金币数量
        public void OnRecvPutPartnerComplete(int seatnum, bool isskip, int positionflag, int coinnum)
        {
            // Places the chosen partner on the red-cost button at positionflag unless the action
            // was skipped, then adds one to the player's placed-partner count on both panels.
            // Negative position or coin values end the handler early, leaving the countdown
            // running.
            current_seatnum = -1;  // 设置操作玩家Seatnum

            if (seatnum >= players.Length || seatnum < 0 || positionflag<0 || coinnum<0)
            {
                return;
            }

            if (userself_seatnum == seatnum)
            {
                GetPlayer().EnableLayPartner(false);
                panelSkipPutPartner.Dismiss();
            }
            else
            {
                panelGameActionHint.Dismiss();
            }

            if (!isskip)
            {
                
                RedCostButton targetRedCostButton = null;
                Partner newPartner = null;
                if (players[seatnum] != null)
                {
                    // Takes one of the player's unused partners for this button position.
                    newPartner = players[seatnum].GetFreePartner(positionflag);
                }

                if(redCostButtons[positionflag] != null)
                {
                    targetRedCostButton = redCostButtons[positionflag];
                }

                if (newPartner != null && targetRedCostButton != null)
                {
                    targetRedCostButton.SetPartnerStayOn(newPartner, true);

                    // Position 10 plays the coin-gain animation with a fixed 10 coins instead of
                    // the payment animation, and the partner is seated straight away because that
                    // path has no finish callback to seat it.
                    if (positionflag == 10)
                    {
                        Anim_PartnerScore animPartnerScore = new Anim_PartnerScore(this, panelPlayers[seatnum], targetRedCostButton.transform, Math.Abs(10));
                        animPartnerScore.eventPartnerScoreAnimFinish = OnPartnerScoreAnimFinish;
                        animPartnerScore.eventPartnerOneScoreAnimFinish = OnPartnerOneScoreAnimFinish;
                        animPartnerScore.Play();

                        newPartner.stayOnRedCostButton(targetRedCostButton,true,true);
                    }
                    else {
                        PutPartnerAnimPlay(seatnum, targetRedCostButton, newPartner, coinnum);
                    }

                    players[seatnum].UpdatePlayerPartnerNum(1);
                    panelPlayers[seatnum].SetPlayerPartnerNum(players[seatnum].GetPlayerInfo().partnernum);

                    if (seatnum == userself_seatnum)
                    {
                        panelPlayerSelf.SetPlayerPartnerNum(players[seatnum].GetPlayerInfo().partnernum);
                    }
                }
            }
            panelPlayers[seatnum].StopCountDown();
        }

        // 放置仆从动画
        // @targetRedCostButton 目标红币按钮
        // @partner 放置的仆从
        public void PutPartnerAnimPlay(int seatnum, RedCostButton targetRedCostButton, Partner partner, int coinnum)
        {
            // Plays the partner-flying and coin-paying animation together with a negative floating
            // score; coins are deducted one fly at a time through OnOneCoinFlyAnimStart, and
            // OnPutPartnerAnimFinish seats the partner when the flight ends.
            Anim_PutPartner animPutPartner = new Anim_PutPartner(this, panelPlayers[seatnum], targetRedCostButton.transform, partner.gameObject, coinnum);
            animPutPartner.eventPutPartnerAnimFinish = OnPutPartnerAnimFinish;
            animPutPartner.eventOneCoinFlyAnimStart = OnOneCoinFlyAnimStart;
            animPutPartner.Play();


            Anim_PanelPlayerScore animPlayerScore = new Anim_PanelPlayerScore(this, panelPlayers[seatnum], -coinnum);
            animPlayerScore.Play();
        }

        /**
         * 飞金币飞入银行动画开始时的响应事件
         * @panelPlayer 玩家头像面板
         * @score 单个金币数量
         */
        public void OnOneCoinFlyAnimStart(PanelPlayer panelPlayer, int score)
        {
            // Applies one flying coin's amount to the owner of the given panel and refreshes the
            // seat panel, and the self panel for the local player; the seat comes from the panel's
            // player data.
            int playerSeatnum = panelPlayer.GetPlayerInfoData().seatnum;
            players[playerSeatnum].UpdatePlayerCoinNew(score);
            panelPlayers[playerSeatnum].SetPlayerCoinNum(players[playerSeatnum].GetPlayerInfo().money);

            if (userself_seatnum == playerSeatnum)
            {
                panelPlayerSelf.SetPlayerCoinNum(players[playerSeatnum].GetPlayerInfo().money);
            }

        }

        /**
         * 游戏结算时飞金币飞入银行动画开始时的响应事件
         * @panelPlayer 玩家头像面板
         * @score 单个金币数量
         */
        public void OnCalculateOneCoinFlyAnimStart(PanelPlayer panelPlayer, int score)
        {
            // Scoring variant of the coin callback: once isGameCalculating is cleared, late
            // callbacks from a cancelled scoring run no longer change money.
            if (!isGameCalculating)
            {
                return;
            }
            OnOneCoinFlyAnimStart(panelPlayer, score);
        }

        /**
         * 放置仆从动画结束时的响应事件
         * @partner 放置的仆从
         * @redCostButton 运输船上的红币按钮
         */
        public void OnPutPartnerAnimFinish(Partner partner, RedCostButton redCostButton)
        {
            // Seats the partner on its target button once the flight ends.
            if (partner != null && redCostButton != null)
            {
                partner.stayOnRedCostButton(redCostButton, true, true);
            }
        }

        // 正式比赛中：恶劣天气----开始
        // @diceNums 骰子数组
        public void OnRecvRockDiceStart(int[] nums)
        {
            // Closes the navigator panel and any hint, then plays the dice; the ships move only
            // when the dice animation reports back.
            current_seatnum = -1;  // 设置操作玩家Seatnum

            StartDicesRock(nums);
            panelNavigatorMoveShip.Dismiss();
            panelGameActionHint.Dismiss();
        }

        /**
         * 开始海里骰子动画
         * @diceNums 骰子点数数组
         */
        public void StartDicesRock(int[] dicenums)
        {
            // Passes the goods id on each ship together with the dice values; null or empty dice
            // arrays play nothing.
            if (dicenums == null || dicenums.Length <= 0)
            {
                return;
            }

            dicesRock.showDicesRock(GetSelectGoodsIDs(), dicenums);
        }

        /**
         * 骰子动画结束响应函数
         * @nums 骰子点数数组
         */
        void OnDicesRockResult(int[] nums)
        {
            // Runs the move as a coroutine so it starts from the dice callback without blocking
            // it.
            StartCoroutine(StartShipMove(nums));
        }

        /// <summary>
        /// Moves each ship not yet at a port by the value at its own index, and only while
        /// gameScenceFine is true; diceNums needs an entry for every ship. All moves are issued
        /// before the single yield.
        /// </summary>
        IEnumerator StartShipMove(int[] diceNums)
        {
            if (diceNums != null && diceNums.Length > 0)
            {
                for (int i = 0; i < ships.Length; i++)
                {
                    if (!ships[i].isShipArrivedPort() && gameScenceFine)
                    {
                        ships[i].nextMove(diceNums[i]);
                    }
                }
            }
            yield return null;
        }

        // 领航员动作----开始
        public void OnNavigatorMoveShipStart(int seatnum, int positionflag, int timeout)
        {
            // For the local navigator, collects each ship's current channel and opens the move
            // panel with a step allowance: position flag 0 gives 1 and any other flag gives 2.
            current_seatnum = seatnum;  // 设置操作玩家Seatnum

            if (seatnum >= players.Length || seatnum < 0 || positionflag<0)
            {
                return;
            }

            if (userself_seatnum == seatnum)
            {
                int[] shipCurrentChannel = new int[ships.Length];
                int per = 1;
                for (int i = 0; i < ships.Length; i++)
                {
                    shipCurrentChannel[i] = ships[i].GetCurrentChannel();
                }
                if (positionflag == 0)
                {
                    per = 1;
                }
                else
                {
                    per = 2;
                }
                panelNavigatorMoveShip.Show(ships, shipCurrentChannel, per, timeout);
            }
            else
            {
                panelGameActionHint.ShowAction(players[seatnum].nickname, "正在执行领航员动作", timeout);
                panelNavigatorMoveShip.Dismiss();
            }
            PanelPlayerStartCountDown(seatnum, timeout);
        }

        // 领航员动作-----结束
        // @seatnum 玩家位置
        // @steps 行动数组
        public void OnNavigatorMoveShipComplete(int seatnum, int[] steps)
        {
            // Reuses the dice movement coroutine, so the navigator's steps are also skipped for
            // ships already at port or while gameScenceFine is false.
            current_seatnum = -1;  // 设置操作玩家 seatnum

            if (seatnum >= players.Length || seatnum<0)
            {
                return;
            }

            if (userself_seatnum == seatnum)
            {
                panelNavigatorMoveShip.Dismiss();
            }
            else
            {
                panelGameActionHint.Dismiss();
            }
            // 船正常行走
            StartCoroutine(StartShipMove(steps));
            panelPlayers[seatnum].StopCountDown();
        }


        /**************************************************  动作实现  ************************************************************/

        // 重置OC变量
        void ResetNewGameRound()
        {
            // Clears round state shared with other handlers: scoring stops, the bid record is
            // zeroed, and ships, players, buttons, ports and countdowns are reset. Ships are reset
            // only when there are exactly three, and players holds the array left from the
            // previous InitPlayerInfoData call, which is empty on the first run.
            isGameCalculating = false;
            bidDirector_seatnum = 0;
            bidDirector_price = 0;
            if (ships != null && ships.Length == 3)
            {
                for (int i = 0; i < ships.Length; i++)
                {
                    ships[i].ResetShip();
                }
            }
            if (players != null && players.Length > 0)
            {
                for (int i = 0; i < players.Length; i++)
                {
                    players[i].ResetPlayer();
                }
            }
            if (redCostButtons != null && redCostButtons.Length > 0)
            {
                for (int i = 0; i < redCostButtons.Length; i++)
                {
                    redCostButtons[i].ResetRedCostButton();
                }
            }
            if (ports != null && ports.Length > 0)
            {
                for (int i = 0; i < ports.Length; i++)
                {
                    ports[i].Init();
                }
            }
            if (panelPlayers != null && panelPlayers.Length > 0)
            {
                for (int i = 0; i < panelPlayers.Length; i++)
                {
                    panelPlayers[i].StopCountDown();
                }
            }
            panelGameActionHint.Dismiss();

            panelSkipPutPartner.Dismiss();

            // Stops any dice animation still playing so its result event does not move ships after
            // the reset.
            dicesRock.ForceStopDicesRock();
        }

        // 货船到达其中一个港口
        void OnShipArrivedPort(Ship ship)
        {
            // Raises the market price of the arriving ship's goods, except while gameScenceFine is
            // false; GameRestore instead replays rises from step values it reads itself.
            if (!gameScenceFine)
            {
                return;
            }
            // 市场中对应的货物价格上涨
            panelMarketStockPrice.StockPriceRise(ship.GetGoods().id);
        }

        // 货船到达沉船
        void OnShipArrivedWreck(Ship ship)
        {
        }
             
        /**
         * 海盗动作-----上船----开始
         * @seatnum 玩家位置
         * @position 放置仆从红币按钮位置
         */
        public void OnRecvPirateStartBoard(int seatnum, int position, int timeout)
        {
            // For the local pirate, the candidates are ships at channel 13 with room for partners.
            // With no candidate, a message shows and PirateUnableBoard answers the server by
            // itself after two seconds; otherwise the board panel opens. Others see a hint.
            current_seatnum = seatnum;  // 设置操作玩家Seatnum

            if (seatnum >= players.Length || seatnum<0)
            {
                return;
            }

            if (userself_seatnum == seatnum)
            {
                boardlist.Clear();
                foreach (Ship ship in ships)
                {
                    if (ship.GetCurrentChannel() == 13 && !ship.isPartnersFull())
                    {
                        boardlist.Add(ship);
                    }
                }
               if(boardlist==null || boardlist.Count<=0)
                {
                    CommonFunc.ShowMessage("船只已满。", 0, null);
                    StartCoroutine(PirateUnableBoard(position));
                }
                else
                {
                    panelPirateBoardAction.Show(position, boardlist,timeout);
                }
            }
            else
            {
                panelGameActionHint.ShowAction(players[seatnum].nickname, "正在执行海盗动作", timeout);
                panelPirateBoardAction.Dismiss();
            }
            PanelPlayerStartCountDown(seatnum, timeout);
        }

        /// <summary>
        /// Sends a board-complete reply with target -1 and no boarding after a two-second delay, so
        /// the message stays visible before the turn ends.
        /// </summary>
        IEnumerator PirateUnableBoard(int position)
        {
            yield return new WaitForSeconds(2f);
            NetManager.Instance().netSendMsg.manila.Send_PirateBoardComplete(position, -1,false);
        }

        /**
        * 海盗动作-----上船-----结束
        * @seatnum 玩家位置
        * @position 放置仆从红币按钮位置
        * @toposition 目标放置的红币按钮位置
        * @isboarding 是否能上船
        */
        public void OnRecvPirateBoardComplete(int seatnum, int position, int toposition, bool isboarding)
        {
            // Disables ship clicks for the local pirate. When boarding, the partner on the button
            // at position is assigned to the button at toposition and then animated across. When
            // not boarding and position is 3, a partner left on the second pirate button moves to
            // the first pirate button if that one is empty.
            current_seatnum = -1;  // 设置操作玩家Seatnum

            if (seatnum >= players.Length || seatnum<0)
            {
                return;
            }

            if (userself_seatnum == seatnum)
            {
                panelPirateBoardAction.Dismiss();
                for (int i = 0; i < ships.Length;i++)
                {
                    ships[i].SetStayOnShipEnable(false);
                }
            }
            else
            {
                panelGameActionHint.Dismiss();
            }

            if (isboarding)
            {
                
                RedCostButton targetPirateRedCostButton = null;
                RedCostButton targetShipRedCostButton = null;
                Partner targetPartner = null;

                if (redCostButtons[position] != null)
                {
                    targetPirateRedCostButton = redCostButtons[position];
                    targetPartner = targetPirateRedCostButton.GetPartner();
                }
                if (redCostButtons[toposition] != null)
                {
                    targetShipRedCostButton = redCostButtons[toposition];
                }
                targetShipRedCostButton.SetPartnerStayOn(targetPartner, true);
                PirateBoardAnimPlay(targetPartner, targetShipRedCostButton);
                AudioManager_Manila.Instance.PlayExfSound(Instance().resourceRoot.clip_Pirate_Board_Ship);
            }else if(position == 3)
            {
                Partner targetPartner = pirates.redCostButton_Pirate2.GetPartner();
                if (pirates.redCostButton_Pirate1.HasPartnerStayOn() == false &&
                    pirates.redCostButton_Pirate2.HasPartnerStayOn() && targetPartner != null)
                {
                    targetPartner.stayOnRedCostButton(pirates.redCostButton_Pirate2, false, false);
                    targetPartner.stayOnRedCostButton(pirates.redCostButton_Pirate1, true, false);
                }
            }
            panelPlayers[seatnum].StopCountDown();
        }

        /// <summary>
        /// The animation's finish callback moves the partner's attachment from the source button to
        /// the target button.
        /// </summary>
        public void PirateBoardAnimPlay(Partner partner, RedCostButton toRedCostButton)
        {
            Anim_PirateBoard animPirateBoard = new Anim_PirateBoard(partner, toRedCostButton);
            animPirateBoard.eventPirateBoardAnimFinish = OnPirateBoardAnimFinish;
            animPirateBoard.Play();
        }

        /// <summary>
        /// 海盗船上船动画结束响应函数
        /// </summary>
        public void OnPirateBoardAnimFinish(Partner partner, RedCostButton fromRedCostButton, RedCostButton toRedCostButton)
        {
            // Detaches from the source button before attaching to the target, so the partner is
            // never listed on both.
            if(partner!= null && fromRedCostButton != null && toRedCostButton != null)
            {
                partner.stayOnRedCostButton(fromRedCostButton, false, false);
                partner.stayOnRedCostButton(toRedCostButton, true,false);
            }
        }

        /**
        * 海盗动作-----打劫-----开始
        * @seatnum 玩家位置
        * @position 放置仆从红币按钮位置
        */
        public void OnRecvPirateStartRobbery(int seatnum, int position, int timeout)
        {
            // For the local pirate, every ship at channel 13 becomes a robbery target in the
            // robbery panel; others see a hint. The robbery sound plays on every client.
            current_seatnum = seatnum;  // 设置操作玩家Seatnum

            if (seatnum >= players.Length || seatnum < 0)
            {
                return;
            }

            if (userself_seatnum != seatnum)
            {
                panelGameActionHint.ShowAction(players[seatnum].nickname, "正在执行海盗动作", timeout);
                panelPirateRobberyAction.Dismiss();
            }
            else
            {
                boardlist.Clear();
                foreach (Ship ship in ships)
                {
                    if (ship.GetCurrentChannel() == 13)
                    {
                        boardlist.Add(ship);
                    }
                }
               if(boardlist!=null || boardlist.Count > 0)
                {
                    panelPirateRobberyAction.Show(boardlist, timeout);
                }
            }
            PanelPlayerStartCountDown(seatnum, timeout);
            AudioManager_Manila.Instance.PlayExfSound(Instance().resourceRoot.clip_Pirate_Rob_Ship);
        }

        /**
        * 海盗动作-----打劫-----结束
        * @seatnum 玩家位置
        * @dictionary 打劫船的结果，value是true或者false
        */
        public void OnRecvPirateRobberyComplete(int seatnum, Dictionary<string,bool> dictionary)
        {
            // Each dictionary key is a ship index written as text: true sends that ship to port,
            // false to the wreck. For example, key "1" with false calls ships[1].moveToWreck.
            // Every listed ship then refuses further partner placement and is marked as robbed,
            // which PartnerScoreAnimPlay checks later.
            current_seatnum = -1;  // 设置操作玩家Seatnum

            if (seatnum >= players.Length || seatnum<0 || dictionary==null)
            {
                return;
            }

            // 需要移动到港口，返回value为true，否则为false
            foreach (string key in dictionary.Keys)
            {
                if (dictionary[key])
                {
                    ships[int.Parse(key)].moveToPort();
                }else
                {
                    ships[int.Parse(key)].moveToWreck();
                }
                ships[int.Parse(key)].SetStayOnShipEnable(false);
                ships[int.Parse(key)].SetShipPirateRobbery(true);
            }
            
            if (userself_seatnum != seatnum)
            {
                panelGameActionHint.Dismiss();
            }
            else
            {
                panelPirateRobberyAction.Dismiss();
            }
            panelPlayers[seatnum].StopCountDown();
        }

        /**
        * 一轮游戏结束
        * @list 结算数据
        */
        public void OnRecvGameRoundOver(List<PlayerScore> list)
        {
            // Drives each ship not yet at a port to its end: channel 13 goes to port and any other
            // channel goes to the wreck. Scoring waits 3 seconds if any ship moved, so the moves
            // can play first, and 0 otherwise.
            current_seatnum = -1;  // 设置操作玩家Seatnum

            // 本航段货船走到行程终点
            float animationTimeout = 0;
            if (ships != null)
            {
              for (int i = 0; i < ships.Length; i++)
                {
                    if (!ships[i].isShipArrivedPort())
                    {
                        if (ships[i].GetCurrentChannel() == 13)
                        {
                            ships[i].moveToPort();
                        }
                        else
                        {
                            ships[i].moveToWreck();
                        }
                        animationTimeout = 3.0f;
                    }
                }
            }
            // Tutorial starts scoring even with a null list; other modes start scoring only with a
            // list and otherwise just show the waiting hint.
            if (mode == RunMode.Tutorial)
            {
                StartCoroutine(CalculatePlayerScore(list, animationTimeout));
            } else {
                if (list != null)
                {
                    StartCoroutine(CalculatePlayerScore(list, animationTimeout));
                }
                else
                {
                    panelGameActionHint.Show(string.Format("游戏正在结算，请稍侯...", userself_seatnum), ACTION_TIMEOUT);
                }
            }
        }

        // 计算玩家得分
        public IEnumerator CalculatePlayerScore(List<PlayerScore> list, float animationTimeout)
        {
            // The flag is set before the wait so the score callbacks accept coins as soon as
            // animations begin; the partner animations run as a separate coroutine, so the hint
            // shows right after they start.
            isGameCalculating = true;
            yield return new WaitForSeconds(animationTimeout);

            // 伙伴目标动画
            StartCoroutine(PartnerScoreAnimPlay(list));

            panelGameActionHint.Show(string.Format("游戏正在结算，请稍侯...", userself_seatnum), ACTION_TIMEOUT);
        }

        // 播放伙伴得分动画
        public IEnumerator PartnerScoreAnimPlay(List<PlayerScore> list)
        {
            // Plays scoring in stages, checking isGameCalculating before each payout so a reset
            // ends the run. First stage: for each robbed ship, the goods' coins are split by
            // integer division among partners on buttons 2 and 3, the same buttons for every
            // robbed ship. For example, 25 coins and 2 partners give 12 each, and the remainder is
            // dropped.
            foreach(Ship ship in ships)
            {
                if (ship.isShipPirateRobbery())
                {
                    int totalCoinnum = ship.GetGoods().GetCoinnum();

                    List<Partner> partnerList = new List<Partner>();
                    for (int i = 2; i <= 3; i++)
                    {
                        RedCostButton redCostButton = redCostButtons[i];
                        if (redCostButton.GetPartner() != null)
                        {
                            partnerList.Add(redCostButton.GetPartner());
                        }
                    }
                    // 红币按钮上没有粘贴伙伴，继续循环下一个按钮
                    if (partnerList.Count == 0)
                    {
                        continue;
                    }
                    int partnerWinCoinnum = totalCoinnum / partnerList.Count;
                    foreach (Partner partner in partnerList)
                    {
                        if (!isGameCalculating)
                        {
                            yield break;
                        }
                        ScoreAnimPlay(partner.playerSeatnum, partner.GetRedCostButton(), partnerWinCoinnum);
                    }
                    yield return new WaitForSeconds(2f);
                }
            }

            // Second stage: for ports 0 to 2, an unrobbed arrived ship's goods coins are split
            // evenly among the partners on that goods' buttons, with 0.2 seconds between payouts
            // and 2 seconds between ports.
            for (int i = 4; i <= 6; i++)
            {
                Port port = ports[i-4];
                if (port == null || !port.isShipArrived())
                {
                    continue;
                }

                Ship ship = port.GetArrivedShip();
                if (ship.isShipPirateRobbery())
                {
                    continue;
                }
                Goods goods = ship.GetGoods();
                int totalCoinnum = goods.GetCoinnum();
                RedCostButton[] redCostButtons = goods.GetRedCostButtons();
                List<Partner> partnerList = new List<Partner>();
                foreach (RedCostButton redCostButton in redCostButtons)
                {
                    if (redCostButton.HasPartnerStayOn())
                    {
                        partnerList.Add(redCostButton.GetPartner());
                    }
                }
                // 红币按钮上没有粘贴伙伴，继续循环下一个按钮
                if (partnerList.Count == 0)
                {
                    continue;
                }
                int partnerWinCoinnum = totalCoinnum / partnerList.Count;
                foreach (Partner partner in partnerList)
                {
                    if (!isGameCalculating)
                    {
                        yield break;
                    }
                    ScoreAnimPlay(partner.playerSeatnum, partner.GetRedCostButton(), partnerWinCoinnum);
                    yield return new WaitForSeconds(0.2f);
                }
                yield return new WaitForSeconds(2f);
            }

            // Third stage: buttons 4 to 9 pay their own coin value to a seated partner when the
            // port at index i-4 has a ship, so ports must have at least six entries.
            for (int i = 4; i <= 9; i++)
            {
                RedCostButton redCostButton = redCostButtons[i];
                if (redCostButton.HasPartnerStayOn() && ports[i-4].isShipArrived())
                {
                    int seatnum = redCostButton.GetPartner().playerSeatnum;
                    int partnerWinCoinnum = redCostButton.GetCoinnum();
                    if (!isGameCalculating)
                    {
                        yield break;
                    }
                    ScoreAnimPlay(seatnum, redCostButton, partnerWinCoinnum);
                    yield return new WaitForSeconds(2f);
                }
            }

            // Fourth stage: the partner on redButtonInsurance pays the total of buttons 7 to 9
            // whose ports 3 to 5 have arrivals; button values of 6 and 10 at two arrived ports
            // give -16, which ScoreAnimPlay plays as a payment.
            RedCostButton redButtonInsurance = redCostButtons[10];
            if (redButtonInsurance != null && redButtonInsurance.HasPartnerStayOn())
            {
                int totalCoinnum = 0;
                int seatnum = redButtonInsurance.GetPartner().playerSeatnum;

                for (int i = 7; i <= 9; i++)
                {
                    if (ports[i-4].isShipArrived())
                    {
                        RedCostButton redCostButton = redCostButtons[i];
                        totalCoinnum += redCostButton.GetCoinnum();
                    }
                }
                if (!isGameCalculating)
                {
                    yield break;
                }
                ScoreAnimPlay(seatnum, redButtonInsurance, -totalCoinnum);
                yield return new WaitForSeconds(2f);
            }

            // 判断某公司是否为30，如果是，运行公司结算动画
            int[] stockPrices = panelMarketStockPrice.GetStockPrice();
            // Last stage: the first stock at price 30 or more plays the stock settlement
            // animation, waits 10 seconds and shows the stored game-over result; a second stock at
            // 30 or more does not run it again.
            foreach (int price in stockPrices)
            {
                if (price >= 30)
                {
                    if (!isGameCalculating)
                    {
                        yield break;
                    }
                    new Anim_StockCalculate(this).PlayStockAnim();
                    yield return new WaitForSeconds(10f);
                    // 运行完成后显示游戏结束对话框
                    ShowGameOverResult();
                    break;
                }
            }
        }

        /// <summary>
        /// 得分动画
        /// </summary>
        /// <param name="seatnum">玩家位置</param>
        /// <param name="targetRedCostButton">红币按钮</param>
        /// <param name="coinnum">金币数量</param>
        public void ScoreAnimPlay(int seatnum, RedCostButton targetRedCostButton, int coinnum)
        {
            // The sign selects the animation: zero or more plays coins flying to the player as a
            // gain, and a negative amount plays coins flying from the player together with a
            // negative floating score. Both use the scoring callbacks, which stop applying coins
            // once isGameCalculating is false.
            if (coinnum >= 0)
            {
                //获得金币
                Anim_PartnerScore animPartnerScore = new Anim_PartnerScore(this, panelPlayers[seatnum], targetRedCostButton.transform, Math.Abs(coinnum));
                animPartnerScore.eventPartnerScoreAnimFinish = OnCalculatePartnerScoreAnimFinish;
                animPartnerScore.eventPartnerOneScoreAnimFinish = OnCalculatePartnerOneScoreAnimFinish;
                animPartnerScore.Play();
            }
            else
            {
                //消耗金币
                Anim_PutPartner animPutPartner = new Anim_PutPartner(this, panelPlayers[seatnum], targetRedCostButton.transform, null, Math.Abs(coinnum));
                animPutPartner.eventOneCoinFlyAnimStart = OnCalculateOneCoinFlyAnimStart;
                animPutPartner.Play();

                Anim_PanelPlayerScore animPlayerScore = new Anim_PanelPlayerScore(this, panelPlayers[seatnum], coinnum);
                animPlayerScore.Play();
            }
        }

        /// <summary>
        /// 飞金币飞入银行动画开始时的响应事件
        /// </summary>
        public void OnPartnerOneScoreAnimFinish(PanelPlayer panelPlayer, int score)
        {
            // Adds one coin's score to the panel's player and refreshes the coin counts; the seat
            // is read from the panel's player data.
            int seatnum = panelPlayer.GetPlayerInfoData().seatnum;
            players[seatnum].UpdatePlayerCoinNew(score);
            panelPlayers[seatnum].SetPlayerCoinNum(players[seatnum].GetPlayerInfo().money);
            if (seatnum == userself_seatnum)
            {
                panelPlayerSelf.SetPlayerCoinNum(players[seatnum].GetPlayerInfo().money);
            }
        }

        /// <summary>
        /// Scoring variant that ignores the call once isGameCalculating is cleared.
        /// </summary>
        public void OnCalculatePartnerOneScoreAnimFinish(PanelPlayer panelPlayer, int score)
        {
            if (!isGameCalculating)
            {
                return;
            }
            OnPartnerOneScoreAnimFinish(panelPlayer, score);
        }

        // 飞金币浮动字飞入银行动画结束时的响应事件
        public void OnPartnerScoreAnimFinish(PanelPlayer panelPlayer, int score)
        {
            // Shows the total gained as floating text once all coins have landed.
            Anim_PanelPlayerScore animPlayerScore = new Anim_PanelPlayerScore(this, panelPlayer, score);
            animPlayerScore.Play();
        }

        /// <summary>
        /// Scoring variant of the finish callback, gated on isGameCalculating like the per-coin
        /// callback.
        /// </summary>
        public void OnCalculatePartnerScoreAnimFinish(PanelPlayer panelPlayer, int score)
        {
            if (!isGameCalculating)
            {
                return;
            }
            OnPartnerScoreAnimFinish(panelPlayer, score);
        }

        // 游戏结束，收到结束信息
        public void OnRecvGameOver(List<MNL_GameOverData> list)
        {
            // Keeps the results and shows them straight away only when the first entry is not
            // marked complete; otherwise the display waits for the stock stage of
            // PartnerScoreAnimPlay to call ShowGameOverResult.
            current_seatnum = -1; // 重置操作玩家seatnum

            gameOverResult = list;
            if (list != null && list.Count > 0 && gameOverResult[0] != null && !gameOverResult[0].iscomplete)
            {
                ShowGameOverResult();
            }
        }

        /// <summary>
        /// Shows the stored results when there are any; with none and no local seat, it shows a
        /// game-over message and tries to leave, which Btn_BackGame allows only outside Tutorial
        /// and Online. The self panel reset, hint dismissal and music stop run in every case.
        /// </summary>
        public void ShowGameOverResult()
        {
            if (gameOverResult != null && gameOverResult.Count > 0)
            {
                panelGameOver.Show(gameOverResult);
            }else if (userself_seatnum < 0)
            {
                CommonFunc.ShowMessage("游戏结束！", 0, null);
                Btn_BackGame();
            }
            panelPlayerSelf.ResetPanel();
            panelGameActionHint.Dismiss();
            AudioManager_Manila.Instance.StopBackgroundMusic();
        }

        /// <summary>
        /// Copies each stock's loan count from the server data onto the matching owned stock by
        /// flag, and sets the player's total loan count to the running sum of the matched values.
        /// Money is overwritten with the server's absolute value instead of adding a change. For
        /// example, matched loans of 1 and 2 give a total of 3.
        /// </summary>
        public void OnRecvLoanComplete(PlayerInfoData infodata)
        {
            current_seatnum = -1; // 设置操作玩家ID

            if (infodata == null)
            {
                return;
            }
            int number = 0;
            foreach (StockData ownStock in players[infodata.seatnum].GetPlayerInfo().stocks)
            {
                foreach (StockData newStock in infodata.stocks)
                {
                    if (ownStock.flag == newStock.flag)
                    {
                        ownStock.loannum = newStock.loannum;
                        number += newStock.loannum;
                        players[infodata.seatnum].GetPlayerInfo().loannum = number;
                    }
                }
            }

            players[infodata.seatnum].GetPlayerInfo().money = infodata.money;
            panelPlayers[infodata.seatnum].SetPlayerCoinNum(infodata.money);
            panelPlayers[infodata.seatnum].UpdateStockNumIcon(players[infodata.seatnum].GetPlayerInfo().stocks);
            // Only the local player's loan fires eventStockLoanComplete and refreshes the self
            // panel; other seats update just their seat panel.
            if (infodata.seatnum == userself_seatnum)
            {
                if(eventStockLoanComplete != null)
                {
                    eventStockLoanComplete(temp_loan_type);
                }
                panelPlayerSelf.SetPlayerCoinNum(infodata.money);
                panelPlayerSelf.UpdateUserStockNumIcon(players[infodata.seatnum].GetPlayerInfo().stocks);
            }
        }


        /**************************************************  功能函数  ************************************************************/

        /// <summary>
        /// 获取玩家列表信息
        /// </summary>
        public static MNL_Player[] GetPlayers()
        {
            // Returns the shared static array, which may be null before the first player data
            // arrives.
            return players;
        }

        /// <summary>
        /// 获取玩家自己的信息
        /// </summary>
        public static MNL_Player GetPlayer()
        {
            // Returns null when players is missing or the local seat is -1 or out of range, which
            // is the case for spectators, so callers must check before use.
            if (players != null && userself_seatnum < players.Length && userself_seatnum>=0)
            {
                return players[userself_seatnum];
            }
            return null;
        }

        /// <summary>
        /// 获取玩家位置号
        /// </summary>
        public static int GetUserselfSeatnum()
        {
            return userself_seatnum;
        }

        /**
         * 获取3艘船上选择的货物ID
         */
        int[] GetSelectGoodsIDs()
        {
            // Builds one goods id per ship, with 0 for an empty ship; it returns null only when
            // there are no ships.
            if (ships != null && ships.Length > 0)
            {
                int[] ids = new int[ships.Length];
                for (int i = 0; i < ships.Length; i++)
                {
                    if (ships[i].GetGoods() != null)
                    {
                        ids[i] = ships[i].GetGoods().id;
                    }
                    else
                    {
                        ids[i] = 0;
                    }
                }
                return ids;
            }
            return null;
        }


        /// <summary>
        /// Applies a snapshot only when its userid is the logged-in user's.
        /// </summary>
        public void OnRecvDataSyn(GameAllData data)
        {
            if (data!=null && data.userid == NetManager.Instance().userData.userid)
            {
                StartCoroutine(GameRestore(data));
            }
        }

        /// <summary>
        /// Stops all running coroutines, including scoring and pending pirate replies, then resets
        /// and rebuilds players and prices before the board is laid out again from the snapshot.
        /// </summary>
        public IEnumerator GameRestore(GameAllData data)
        {
            if (data!=null)
            {
                StopAllCoroutines();

                ResetNewGameRound();
                InitPlayerInfoData(data.playerlist);
                InitMarketStockData(data.gameinfo.stocks);

                // 恢复船位置的时候同步绘制价格曲线
                if (data.action < 28)
                {
                    // Before action 28, every ship past step 13 replays a price rise for its
                    // goods, because the live arrival events that normally raise prices are not
                    // fired during restore.
                    for (int i = 0; i < ships.Length; i++)
                    {
                        if (data.gameinfo.ships != null &&
                            data.gameinfo.ships.Count > 0 &&
                            i < data.gameinfo.ships.Count &&
                            data.gameinfo.ships[i] != null)
                        {
                            int step = data.gameinfo.ships[i].step;
                            if (step > 13)
                            {
                                panelMarketStockPrice.StockPriceRise(data.gameinfo.ships[i].goods.flag);
                            }
                        }
                    }
                }

                // 恢复货物
                for (int i = 0; i < ships.Length; i++)
                {
                    if (data.gameinfo.ships != null &&
                        data.gameinfo.ships.Count > 0 &&
                        i < data.gameinfo.ships.Count &&
                        data.gameinfo.ships[i] != null)
                    {
                        GameInfo_Goods gameInfogoods = data.gameinfo.ships[i].goods;
                        if (gameInfogoods != null)
                        {
                            ships[i].CarryGoods(goods[gameInfogoods.flag]);
                        }
                    }
                }

                // 恢复红币按钮
                for (int i = 0; i < data.gameinfo.positions.Count; i++)
                {
                    int seatnum = data.gameinfo.positions[i].seatnum;
                    if (seatnum > -1)
                    {
                        int flag = data.gameinfo.positions[i].flag;
                        RedCostButton redCostBt_Cur = redCostButtons[flag];
                        players[seatnum].GetFreePartner(flag).stayOnRedCostButton(redCostBt_Cur, true, false);
                    }
                }

                // 恢复船的位置
                for (int i = 0; i < ships.Length; i++)
                {
                    if (data.gameinfo.ships != null &&
                        data.gameinfo.ships.Count > 0 &&
                        i < data.gameinfo.ships.Count &&
                        data.gameinfo.ships[i] != null &&
                        ships[i] != null)
                    {
                        ships[i].RestoreScence(data.gameinfo.ships[i]);
                    }
                }
                // Builds the message body for the current action; it starts with the acting seat
                // and a timeout of 0 when the snapshot has a negative timeout.
                JsonData bodyData = new JsonData();
                if (data.player != null) {
                    bodyData["seatnum"] = data.player.seatnum;
                }
                if (data.timeout >= 0) {
                    bodyData["timeout"] = data.timeout;
                } else {
                    bodyData["timeout"] = 0;
                }

                switch (data.action)
                {
                    /**
                     * 开局----1 初始化玩家信息
                     */
                    case 7:
                        {
                            // Action 7 replaces the whole body with serialized game start data, so
                            // seat and timeout are dropped for that case.
                            bodyData = JsonMapper.ToObject(JsonMapper.ToJson(new InitGameData() { playerlist = data.playerlist, stocks = data.gameinfo.stocks }));
                            break;
                        }
                    /**
                     * 开局----2 选庄玩家开始
                     * @price 当前船长开出的最大价格
                     */
                    case 8:
                    case 9:
                    case 10:
                        {
                            // Actions 8 to 10 restore the bid record first, so hints name the
                            // highest bidder, and also pass the current price.
                            if (data.gameinfo.harborMaster != null)
                            {
                                bidDirector_seatnum = data.gameinfo.harborMaster.seatnum;
                                bidDirector_price = data.gameinfo.harborMaster.price;
                                bodyData["price"] = data.gameinfo.harborMaster.price;
                            }
                            break;
                        }
                    /**
                     * 开局----5 选货玩家开始
                     */
                    case 11:
                        {
                            if (data.gameinfo.stocks != null)
                            {
                                // Action 11 adds the offered stocks, converted to JSON through a
                                // serialize-and-parse round trip.
                                bodyData["stocks"] = JsonMapper.ToObject(JsonMapper.ToJson(
                                    data.gameinfo.stocks));
                            }
                        }
                        break;
                    /**
                     * 需要放置仆从红币按钮位置的动作
                     * @position 放置仆从红币按钮位置
                     */
                    case 22:
                    case 24:
                    case 26:
                        {
                            // Actions 22, 24 and 26 add the button position of the acting pirate.
                            bodyData["position"] =data.position;
                            break;
                        }
                    /**
                     * 一轮游戏结束
                     */
                    case 28:
                        {
                            // Action 28 sends an empty body.
                            bodyData = new JsonData();
                            break;
                        }
                }
                // After action 10 the director is known, so the director icon is shown again; this
                // reads harborMaster without a null check.
                if (data.action > 10)
                {
                    panelPlayers[data.gameinfo.harborMaster.seatnum].ShowDirectorIcon(true);
                    if (userself_seatnum == data.gameinfo.harborMaster.seatnum)
                    {
                        panelPlayerSelf.ShowDirectorIcon(true);
                    }
                }

                // 状态恢复完毕
                gameScenceFine = true;

                // Replays the current action by feeding a synthetic message with the action code
                // and built body to the live Manila receiver, so the usual start handler reopens
                // the panels; nothing is replayed when the receiver is of another type.
                MessageBaseBean baseBean = new MessageBaseBean();
                baseBean.code = data.action;
                baseBean.body = JsonMapper.ToJson(bodyData);

                // 更新动作状态
                NetRecvMsgManila recvGameMsg = null;
                if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgManila)
                {
                    recvGameMsg = (NetRecvMsgManila)NetManager.Instance().netRecvMsg.gameRecvMsg;
                }
                if (recvGameMsg != null)
                {
                    recvGameMsg.RecvMessageInGame(string.Empty, baseBean);
                }
            }
            yield return null;
        }

        /// <summary>
        /// Plays the click sound and opens the gift dialog for the user seated at index, then asks
        /// the web service for the gift list; index must be a filled seat in players.
        /// </summary>
        public void Click_Avatar(int index)
        {
            AudioManager_Manila.Instance.PlayExfSound(Instance().resourceRoot.clip_Btn_Click);
            CommonFunc.ShowGiftDlg("/Canvas", players[index].GetPlayerInfo().userid);
            WebSendMessage.Instance().SendGetGiftListService();
        }

        /// <summary>
        /// Finds the sender and receiver seat panels under Canvas/PlayerInfo by user id. A sender
        /// with no seat starts from the WatchPosition object, and the animation plays only when
        /// both ends are found.
        /// </summary>
        public void PlayManilaGiftAnim(ReceiveGiftData receiveGiftData)
        {
            Transform sendTransform = null;
            Transform receiveTransform = null;

            Transform PlayerInfoTransform = GameObject.Find("Canvas/PlayerInfo").transform;
            if(PlayerInfoTransform!=null)
            {
                for (int i = 0; i < PlayerInfoTransform.childCount; i++)
                {
                    Transform playertransform = PlayerInfoTransform.GetChild(i);
                    PanelPlayer panelPlayer = playertransform.GetComponent<PanelPlayer>();
                    if (panelPlayer.GetPlayerInfoData() != null )
                    {
                        if(panelPlayer.GetPlayerInfoData().userid ==receiveGiftData.userid)
                        {
                            sendTransform = playertransform;
                        }
                        if (panelPlayer.GetPlayerInfoData().userid == receiveGiftData.targetuserid)
                        {
                            receiveTransform = playertransform;
                        }
                    }
                }
            }

            if(sendTransform==null)
            {
                // 观战位置
                sendTransform = GameObject.Find("Canvas/WatchPosition").transform;
            }

            if (sendTransform!=null && receiveTransform!=null)
            {
                GiftAnimUtil.Instance().PlayReceiveGiftAnim(sendTransform.position, receiveTransform.position, receiveGiftData.giftid);
            }

        }

        /// <summary>
        /// Refreshes offline icons for every room member; when the acting seat's player is back
        /// online, its countdown length is reset to the online timeout through
        /// GetPlayerActionTimeout.
        /// </summary>
        public void OnRecvFlushRoomPlayers()
        {
            foreach (RoomMemberData member in NetManager.Instance().userData.roomMemberDataList)
            {
                panelPlayers[member.seatNum].transform.Find("IconOffline").gameObject.SetActive(member.offLine);
                if (member.seatNum == current_seatnum && !member.offLine)
                {
                    panelPlayers[member.seatNum].actionTotalTime = GetPlayerActionTimeout(member.seatNum);
                }
            }
        }

        /// <summary>
        /// 根据玩家位置，查询出玩家超时时间
        /// </summary>
        /// <param name="seatnum"></param>
        /// <returns></returns>
        public static int GetPlayerActionTimeout(int seatnum)
        {
            // Returns ACTION_TIMEOUT_OFFLINE for an offline member at the seat and ACTION_TIMEOUT
            // for an online one or an unknown seat.
            foreach (RoomMemberData member in NetManager.Instance().userData.roomMemberDataList)
            {
                if (seatnum == member.seatNum)
                {
                    if (member.offLine)
                    {
                        return ACTION_TIMEOUT_OFFLINE;
                    }
                    else
                    {
                        return ACTION_TIMEOUT;
                    }
                }
            }
            return ACTION_TIMEOUT;
        }

        /// <summary>
        /// 玩家头像倒计时
        /// </summary>
        /// <param name="seatnum">动作玩家的位置</param>
        /// <param name="timeout">超时时间</param>
        public void PanelPlayerStartCountDown(int seatnum, int timeout)
        {
            // Starts the countdown only on the panel whose player seat matches and stops it on
            // every other panel with player data, so at most one seat counts down; panels without
            // player data are left alone.
            foreach (PanelPlayer panelPlayer in panelPlayers)
            {
                if (panelPlayer != null && panelPlayer.GetPlayerInfoData() != null)
                {
                    if (panelPlayer.GetPlayerInfoData().seatnum == seatnum)
                    {
                        panelPlayer.StartCountDown(timeout);
                    }
                    else
                    {
                        panelPlayer.StopCountDown();
                    }
                }
            }
        }

    }
}
