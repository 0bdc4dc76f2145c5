/*
 * Drives a scripted tutorial round against two bot seats, feeding the main game the kind of events
 * it would get from the server but with fixed data. GoToStep fires the event for the current
 * step_num, then shows only the child object whose index equals that step. OnStepFinish hides that
 * child and runs AnimStart, which waits a step-specific time, applies any scripted state change,
 * advances step_num and calls GoToStep again. Steps 7, 8 and 10 call OnStepFinish themselves; the
 * others wait for something outside this class to call it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Manila;
using static Manila.GameInfo;

/// <summary>
/// 新手指导
/// </summary>
public class MNL_GameGuide : MonoBehaviour {

    /// <summary>
    /// GoToStep does nothing once step_num passes this value, so STEP_11 is the last step that
    /// fires an event.
    /// </summary>
    private const int STEP_MAX = 11;
    /// <summary>
    /// Seat 0 is the local player and seats 1 and 2 are bots, here and in SendGameOverData.
    /// </summary>
    private const int PLAYER_NUM = 3;

    /// <summary>
    /// Filled by Instance on the first call; later calls return it without searching the scene.
    /// </summary>
    private static MNL_GameGuide instance = null;

    /// <summary>
    /// Starts at STEP_0, the enum default, and only AnimStart advances it, by one per finished
    /// step.
    /// </summary>
    private GuideStep step_num;


    //初始化用的游戏数据
    private InitGameData initGameData = new InitGameData();


    
    /// <summary>
    /// 新手指导单例
    /// </summary>
    /// <returns></returns>
    public static MNL_GameGuide Instance() {
        if (instance == null) {
            // If no object named "GameGuide" exists, Find returns null and the GetComponent call
            // throws.
            instance = GameObject.Find("GameGuide").GetComponent<MNL_GameGuide>();
        }
        return instance;
    }


    /// <summary>
    /// 开始指导
    /// </summary>
    public void StartGuide() {
        // The returned reference is discarded; the call only fills the static cache, while the
        // steps below use this component's own step_num.
        Instance();
        GoToStep();
    }

    /// <summary>
    /// 初始化玩家信息面板
    /// </summary>
    private void InitPanelPlayerInfo() {

        initGameData.playerlist = new List<PlayerInfoData>();

        for (int i = 0; i < PLAYER_NUM; i++) {

            PlayerInfoData player = new PlayerInfoData();

            if (i == 0) {
                // Seat 0 copies the logged-in user's profile from NetManager, so the tutorial
                // shows the real player.
                player.userid = NetManager.Instance().userData.userid;
                player.nickname = NetManager.Instance().userData.nickname;
                player.iconurl = NetManager.Instance().userData.iconurl;
                player.isvip = NetManager.Instance().userData.isvip;
            } else {
                // Bots get negative ids: seat 1 is -101 and seat 2 is -102.
                player.userid = -100-i;
                player.nickname = string.Format("机器人{0}号", i);
                player.iconurl = "http://cdn.example/icon/base.png";
                player.isvip = false;
            }

            player.seatnum = i;
            // Every seat starts equal: 40 coins, 3 partners and 4 stocks, one share of each of the
            // four flags built below.
            player.money = 40;
            player.partnernum = 3;
            player.stocknum = 4;
            player.loannum = 0;

            for (int j = 0; j < 4; j++) {
                StockData s = new StockData();
                s.num = 1;
                s.flag = j;
                s.loannum = 0;
                s.price = 0;
                player.stocks.Add(s);
                player.initstocks.Add(j);
            }

            initGameData.playerlist.Add(player);
        }

        // The market holds three shares of each of the four flags, all priced 0 until
        // RestPlayerData sets prices.
        initGameData.stocks = new List<StockData>();
        for (int i = 0; i < 4; i++) {
            StockData s = new StockData();
            s.num = 3;
            s.flag = i;
            s.loannum = 0;
            s.price = 0;
            initGameData.stocks.Add(s);
        }

        // Hands the built data to the main game as if it had come from the server.
        MNL_MainGame.Instance().OnRecvInitPlayerInfoData(initGameData);
    }

	/// <summary>
	/// 进入指导步骤
	/// </summary>
	public void GoToStep() {

        // Outside tutorial mode neither the dispatch nor the view refresh happens.
        if (MNL_MainGame.mode != RunMode.Tutorial) return;
        if ((int)step_num > STEP_MAX) return;

        switch (step_num) {
            case GuideStep.STEP_0:
                MNL_PanelGameGuideNotice.Instance().Show();
                break;
            case GuideStep.STEP_1:
                MNL_MainGame.Instance().OnRecvBidDirectorPlayerStart(0, 10, 0);
                break;
            case GuideStep.STEP_2:
                // Passes the market list built by InitPanelPlayerInfo, so step 0 must have
                // finished first.
                MNL_MainGame.Instance().OnRecvBuyStockStart(0, initGameData.stocks, 0);
                break;
            case GuideStep.STEP_3:
                MNL_MainGame.Instance().OnRecvSelectStockStart(0, 0);
                break;
            case GuideStep.STEP_4:
                MNL_MainGame.Instance().OnRecvSetShipPointStart(0, 0);
                break;
            case GuideStep.STEP_5:

                MNL_MainGame.Instance().OnRecvPutPartnerStart(0, 0);

                break;
            case GuideStep.STEP_6:

                MNL_MainGame.Instance().panelPayCoinHint.Show(2, "5金币");

                break;
            case GuideStep.STEP_7:

                //将骰子掷出点数申明为数组
                int[] diceNum = new int[] { 4, 2, 5 };
                // The dice values are fixed so the tutorial's rolls come out the same on every
                // run.
                MNL_MainGame.Instance().OnRecvRockDiceStart(diceNum);

                // Finishes the step at once; AnimStart then waits ten seconds. Because
                // RefreshViewByStep runs after this call, the step's child object is shown during
                // that wait.
                OnStepFinish();

                break;
            case GuideStep.STEP_8:

                diceNum = new int[] { 4, 3, 2 };

                MNL_MainGame.Instance().OnRecvRockDiceStart(diceNum);

                OnStepFinish();

                break;
            case GuideStep.STEP_9:

                MNL_MainGame.Instance().OnRecvPirateStartRobbery(0, 2, 0);
                break;
            case GuideStep.STEP_10:

                // The round-over event carries no data; OnStepFinish then leads, after twenty
                // seconds, to SendGameOverData and on to STEP_11.
                MNL_MainGame.Instance().OnRecvGameRoundOver(null);
                OnStepFinish();
                break;
            case GuideStep.STEP_11:
                // Here step_num stays at 11 unless OnStepFinish is called again, which moves it to
                // 12, where GoToStep returns early.
                MNL_MainGame.Instance().OnRecvGameOver(null);
                break;
            default:
                break;
        }
        // Runs after every dispatched step, including those that already called OnStepFinish
        // above.
        RefreshViewByStep();
    }

    /// <summary>
    /// 根据当前步骤改变界面
    /// </summary>
    private void RefreshViewByStep() {
        // Children must be ordered by step: child i is shown only when step_num equals i, so at
        // STEP_3 only the fourth child is active.
        for (int i = 0; i < base.transform.childCount; i++) {
            if (step_num == (GuideStep)i) {
                base.transform.GetChild(i).gameObject.SetActive(true);
            } else {
                base.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 当前指导步骤完成
    /// </summary>
    public void OnStepFinish() {

        if (MNL_MainGame.mode != RunMode.Tutorial) return;

        // GetChild throws if there is no child at the current step's index.
        base.transform.GetChild((int)step_num).gameObject.SetActive(false);

        // The next step begins only when the coroutine ends, so the waits below set the pacing
        // between steps.
        StartCoroutine(AnimStart());
    }
        

    /// <summary>
    /// 每步指导里需要动画的，在动画结束回调里调用
    /// 无参：动画结束直接进行下一步
    /// 有参：动画结束后，弹出确定按钮由玩家确定进行下一步
    /// </summary>
    private IEnumerator AnimStart() {

        //根据各部指导需求增加
        switch (step_num) {

            case GuideStep.STEP_0:
                // The player and stock data are built only when the opening notice step finishes.
                InitPanelPlayerInfo();
                yield return new WaitForSeconds(0.5f);
                break;
            case GuideStep.STEP_1:                
                yield return new WaitForSeconds(1.5f);
                break;
            case GuideStep.STEP_2:
                yield return new WaitForSeconds(1.5f);
                break;
            // Steps 3 and 5 advance with no wait.
            case GuideStep.STEP_3:
                break;
            case GuideStep.STEP_4:
                yield return new WaitForSeconds(3.0f);
                break;
            case GuideStep.STEP_5:
                break;
            case GuideStep.STEP_6:
                yield return new WaitForSeconds(0.5f);
                break;
            case GuideStep.STEP_7:
                yield return new WaitForSeconds(10.0f);
                // After ten seconds of dice animation, the board is reset to the scripted position
                // that the later steps assume.
                RestPlayerData();
                break;
            case GuideStep.STEP_8:
                yield return new WaitForSeconds(10.0f);
                break;
            case GuideStep.STEP_9:
                yield return new WaitForSeconds(3f);
                break;
            case GuideStep.STEP_10:
                yield return new WaitForSeconds(20.0f);
                // Sent only after twenty seconds on the round-over view.
                SendGameOverData();
                break;
        }


        // Steps with no case above, such as STEP_11, still advance.
        step_num++;
        GoToStep();
    }


    /// <summary>
    /// 重设保证游戏可向下进行的进度数值
    /// </summary>
    private void RestPlayerData() {


        // Each entry places one partner: flag is an index into redCostButtons and seatnum is the
        // owning seat.
        List<GameInfo_Position> ps = new List<GameInfo_Position>();
        for (int i = 0; i < 8; i++) {
            GameInfo_Position p = new GameInfo_Position();

            switch (i) {
                // Seat 0 gets buttons 20 and 14, seat 1 gets 21, 15 and 4, and seat 2 gets 7, 11
                // and 22.
                case 0:
                    p.flag = 20;
                    p.seatnum = 0;
                    break;
                case 1:
                    p.flag = 14;
                    p.seatnum = 0;
                    break;

                case 2:
                    p.flag = 21;
                    p.seatnum = 1;
                    break;
                case 3:
                    p.flag = 15;
                    p.seatnum = 1;
                    break;
                case 4:
                    p.flag = 4;
                    p.seatnum = 1;
                    break;


                case 5:
                    p.flag = 7;
                    p.seatnum = 2;
                    break;
                case 6:
                    p.flag = 11;
                    p.seatnum = 2;
                    break;
                case 7:
                    p.flag = 22;
                    p.seatnum = 2;
                    break;
            }

            ps.Add(p);
        }


        //放置船员
        for (int i = 0; i < ps.Count; i++) {

            int seatnum = ps[i].seatnum;

            // Every entry built above has a seat from 0 to 2, so all eight pass this check.
            if (seatnum > -1) {
                int flag = ps[i].flag;
                RedCostButton red = MNL_MainGame.Instance().redCostButtons[flag];

                // Takes a free partner of that seat for this button index and puts it on the
                // button.
                MNL_MainGame.players[seatnum].GetFreePartner(flag).stayOnRedCostButton(red, true, false);
            }
        }



        //构建航线行驶情况并还原屏幕界面
        for (int i = 0; i < MNL_MainGame.Instance().ships.Length; i++) {

            GameInfo_Ship s = new GameInfo_Ship();
            // Ship i is placed at step 11 - i: ship 0 at 11, ship 1 at 10, ship 2 at 9.
            s.step = 11 - i;
            s.isarrive = false;


            // The bound is inclusive, so a ship at step 11 has twelve channels, 0 to 11, updated
            // before the scene is restored.
            for (int k = 0; k <= s.step; k++) {
                MNL_MainGame.Instance().ships[i].SetChannelLight(k, false);
            }
            MNL_MainGame.Instance().ships[i].RestoreScence(s);
        }



        //剔除商店里的现金流
        initGameData.stocks[0].price = 20;
        initGameData.stocks[1].price = 20;
        initGameData.stocks[2].price = 10;
        initGameData.stocks[3].price = 5;
        // Pushes prices of 20, 20, 10 and 5 for flags 0 to 3 to the market panel.
        MNL_MainGame.Instance().panelMarketStockPrice.InitStockPrice(initGameData.stocks);


        //根据7步指导制作，还原robot合作伙伴数据
        initGameData.playerlist[0].partnernum = 0;
        // These totals, 52, 65 and 36, are what SendGameOverData later reports as each seat's
        // final money.
        initGameData.playerlist[0].money = 52;
        initGameData.playerlist[1].partnernum = 0;
        initGameData.playerlist[1].money = 65;
        initGameData.playerlist[2].partnernum = 0;
        initGameData.playerlist[2].money = 36;


        //还原剩余金币面板数据
        for (int i = 0; i < PLAYER_NUM; i++) {
            // Each seat panel is indexed by seat and shows the reset coins and partner count.
            MNL_MainGame.Instance().panelPlayers[i].SetPlayerCoinNum(initGameData.playerlist[i].money);
            MNL_MainGame.Instance().panelPlayers[i].SetPlayerPartnerNum(initGameData.playerlist[i].partnernum);
        }

        MNL_MainGame.Instance().panelPlayerSelf.SetPlayerCoinNum(initGameData.playerlist[0].money);
        MNL_MainGame.Instance().panelPlayerSelf.SetPlayerPartnerNum(0);
    }


    /// <summary>
    /// 10步指导，发送自定义GameOver数据，展示排名结算界面
    /// </summary>
    private void SendGameOverData() {
        
        List<MNL_GameOverData> ogd = new List<MNL_GameOverData>();

        for (int i=0; i<PLAYER_NUM; i++) {

            MNL_GameOverData g = new MNL_GameOverData();                                          

            // Seat identities repeat those from InitPanelPlayerInfo, so the results match the
            // board.
            if (i == 0) {
                g.userid = NetManager.Instance().userData.userid;
                g.nickname = NetManager.Instance().userData.nickname;
                g.iconurl = NetManager.Instance().userData.iconurl;
            } else {
                g.userid = -100 - i;
                g.nickname = string.Format("机器人{0}号", i);
                g.iconurl = "http://cdn.example/icon/base.png";
            }

            // Reads the money RestPlayerData set at step 7, so this relies on that step having
            // run.
            g.money = initGameData.playerlist[i].money;
            // Standings, gold and experience are all zero; only money tells the seats apart.
            g.standings = 0;                    
            g.gold = 0;                         
            g.exp = 0;
            g.seatnum = i;

            ogd.Add(g);
        }

        // Unlike the later STEP_11 call, this one carries result data.
        MNL_MainGame.Instance().OnRecvGameOver(ogd);
    }



    /// <summary>
    /// RefreshViewByStep matches members to child indices by ordinal; GoToStep fires nothing for
    /// members beyond STEP_11.
    /// </summary>
    public enum GuideStep {

        STEP_0,
        STEP_1,
        STEP_2,
        STEP_3,
        STEP_4,
        STEP_5,
        STEP_6,
        STEP_7,
        STEP_8,
        STEP_9,
        STEP_10,
        STEP_11,
        STEP_12,
        STEP_13,
        STEP_14,
        STEP_15,
        STEP_16,
        STEP_17,
        STEP_18,
        STEP_19,
        STEP_20,
        None
    }


}
