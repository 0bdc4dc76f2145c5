/*
 * Runs one board-game table in a Unity scene: it holds the scene references and sprites, starts a
 * match by game mode, counts down each turn, steps through a scripted tutorial, and takes in
 * server messages. Start sets up the voice and button state for the mode and then calls
 * DelayStart, which calls initGame and branches: single play starts at once, online and replay
 * rebuild the seats from the room member list, and the guide schedules its setup. Update counts
 * down timeNow every frame while a turn image is set, and moves a PlayerTurn to Wait when time
 * runs out. ReceiveMessage filters incoming text and passes what survives to HoldAMessage,
 * resetting the held messages first when a sync addressed to this user arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using LitJson;

namespace Stones
{
    //宝石的游戏玩法逻辑，核心
    public partial class StonesGame : AlvaraGameControl
    {
        private const float AnimationTime_Init = 0.03f;
        /// <summary>
        /// Besides tween timing, this is the Invoke delay DelayStart uses before the tutorial table
        /// is built, so that setup runs 0.2 seconds later.
        /// </summary>
        private const float AnimationTime = 0.2f;
        private const float AnimationTime_openChooseBox = 0.1f;
        public GameObject btn_surrender;
        public GameObject btn_exit;
        public GameObject btn_skipGuid;
        public GameObject btn_speak;
        public GameObject btn_listen;
        [SerializeField]
        GameObject btn_Chat;

        public AlvaraAudioPlayer audioPlayer;

        public GameObject cardGroup; // 卡片组
        public GameObject showCardsLayer; // 公示卡片层
        public GameObject stonesLayer; // 玩家筹码拥有数层
        public GameObject playersLayer; // 玩家头像层
        public GameObject btn_submit; // 出牌或回合结束按钮

        public GameObject stoneBox_white; // 玩家拥有白宝石数

        public GameObject stoneBox_blue; // 玩家拥有蓝宝石数

        public GameObject stoneBox_green; // 玩家拥有绿宝石数

        public GameObject stoneBox_red; // 玩家拥有红宝石数

        public GameObject stoneBox_brown; // 玩家拥有棕宝石数

        public GameObject stoneBox_gold; // 玩家拥有金宝石数

        public GameObject view_gameOver; // 游戏结束弹框

        public GameObject label_stonesNum;

        public GameObject view_chooseNoble; // 选择贵族弹框

        public GameObject view_SureExit; // 是否跳出游戏弹框

        public GameObject view_SureSurrender; // 是否认输弹框

        public GameObject btn_again;// 再来一局

        public GameObject btn_shareRecord;// 分享回放按钮

        public GameObject view_sendGift; // 赠送礼物弹框

        public GameObject watchPosition; //每个座位的序号

        public GameObject gameObject_whiteNum;
        public GameObject gameObject_blueNum;
        public GameObject gameObject_greenNum;
        public GameObject gameObject_redNum;
        public GameObject gameObject_brownNum;
        public GameObject gameObject_goldNum;

        public GameObject btn_zlbh;
        public GameObject btn_zsjl;

        public GameObject Prefab_card; // 卡片
        public GameObject Prefab_cards; // 卡片组
        public GameObject Prefab_stone; // 宝石
        public GameObject Prefab_noble; // 贵族

        public Sprite sprite_micOn;
        public Sprite sprite_micOff;
        public Sprite sprite_voiceOn;
        public Sprite sprite_voiceOff;
        public Sprite bg_blue1;
        public Sprite bg_blue2;
        public Sprite bg_blue3;
        public Sprite bg_blueCardNum;
        public Sprite bg_blueStoneNum;
        public Sprite bg_brown1;
        public Sprite bg_brown2;
        public Sprite bg_brown3;
        public Sprite bg_brownCardNum;
        public Sprite bg_brownStoneNum;
        public Sprite bg_cards1;
        public Sprite bg_cards2;
        public Sprite bg_cards3;
        public Sprite bg_enableCard;
        public Sprite bg_enableCard2;
        public Sprite bg_green1;
        public Sprite bg_green2;
        public Sprite bg_green3;
        public Sprite bg_greenCardNum;
        public Sprite bg_greenStoneNum;
        public Sprite bg_noble1;
        public Sprite bg_noble2;
        public Sprite bg_noble3;
        public Sprite bg_noble4;
        public Sprite bg_noble5;
        public Sprite bg_noble6;
        public Sprite bg_noble7;
        public Sprite bg_noble8;
        public Sprite bg_noble9;
        public Sprite bg_noble10;
        public Sprite bg_red1;
        public Sprite bg_red2;
        public Sprite bg_red3;
        public Sprite bg_redCardNum;
        public Sprite bg_redStoneNum;
        public Sprite bg_white1;
        public Sprite bg_white2;
        public Sprite bg_white3;
        public Sprite bg_whiteCardNum;
        public Sprite bg_whiteStoneNum;
        public Sprite bg_yellowStoneNum;
        public Sprite blueStone;
        public Sprite brownStone;
        public Sprite cards1;
        public Sprite cards2;
        public Sprite cards3;
        public Sprite greenStone;
        public Sprite icon_card1;
        public Sprite icon_card2;
        public Sprite icon_card3;
        public Sprite num1_stone;
        public Sprite num2_stone;
        public Sprite num3_stone;
        public Sprite num4_stone;
        public Sprite num5_stone;
        public Sprite num6_stone;
        public Sprite num7_stone;
        public Sprite ownSeat1;
        public Sprite ownSeat2;
        public Sprite ownSeat3;
        public Sprite ownSeat4;
        public Sprite redStone;
        public Sprite robort;
        public Sprite seat1;
        public Sprite seat2;
        public Sprite seat3;
        public Sprite seat4;
        public Sprite whiteStone;
        public Sprite yellowStone;
        public Sprite bg_anyCardNum;
        public Sprite bg_anyColor1;
        public Sprite bg_anyColor2;
        public Sprite bg_blueEast2;
        public Sprite bg_brownEast2;
        public Sprite bg_goldCard;
        public Sprite bg_greenEast2;
        public Sprite bg_playerSkill1;
        public Sprite bg_playerSkill2;
        public Sprite bg_playerSkill3;
        public Sprite bg_playerSkill4;
        public Sprite bg_playerSkill5;
        public Sprite bg_redEast2;
        public Sprite bg_skill1;
        public Sprite bg_skill2;
        public Sprite bg_skill3;
        public Sprite bg_skill4;
        public Sprite bg_skill5;
        public Sprite bg_whiteEast2;
        public Sprite eastCards1;
        public Sprite eastCards2;
        public Sprite eastCards3;
        public Sprite fort_blue;
        public Sprite fort_green;
        public Sprite fort_red;
        public Sprite fort_yellow;
        public GameObject Prefab_city;
        public GameObject Prefab_skillcard;

        private List<CardBean> cardBeans3 = null; // 三级卡片组
        private List<CardBean> cardBeans2 = null; // 二级卡片组
        private List<CardBean> cardBeans1 = null; // 一级卡片组
        private StonesBean stoneBeans = null; // 宝石组
        private List<NobleCardBean> nobleBeans = null; // 贵族牌组

        /// <summary>
        /// PrepareGuideScence sets this to false before it calls the init methods, so the tutorial
        /// table is built with animation off.
        /// </summary>
        private bool animated = false; // 是否播放动画

        private List<CityCardBean> cityBeans; // 东方塔城池组
        private List<SkillCardBean> skillBeans;// 东方塔人物技能牌组

        /// <summary>
        /// Filled from the firstseat field of synced data, as PrepareGuideScence does from the
        /// tutorial JSON.
        /// </summary>
        private int firstSeat = -1; // 记录本局执行动作的第一个人所在的座位号

        /// <summary>
        /// Update only moves PlayerTurn to Wait, on timeout. The tutorial sets PlayerTurn whenever
        /// a page opens, so the table takes clicks again.
        /// </summary>
        private GameState state;

        /// <summary>
        /// Indexed by seat number, as in players[data.seatnum] in PrepareGuideScence. Update treats
        /// null as "no table yet" and stops the clock.
        /// </summary>
        private GameObject[] players; //玩家数组
        /// <summary>
        /// Stays null for a spectator in online play. DelayStart uses that to show the exit button,
        /// hide surrender and show the mic as off.
        /// </summary>
        private GameObject me;
        private List<GameObject> level3Cards;
        private List<GameObject> level2Cards;
        private List<GameObject> level1Cards;
        private List<GameObject> whiteStones;
        private List<GameObject> blueStones;
        private List<GameObject> greenStones;
        private List<GameObject> redStones;
        private List<GameObject> brownStones;
        private List<GameObject> goldStones;

        private int meSeat; // meSeat为自己的座位号
        private GameObject[] showCards;
        private GameObject[] showNobles;
        private GameObject[] showCitys;
        private GameObject[] showSkills;

        private List<GameObject> nobles_choose; // 在回合中点选的贵族牌

        private List<int> unableCardIndex = new List<int>(); //东方塔置入新卡失败的位置集

        private List<GameObject> citys_choose; // 在回合中点选的城池牌
        private long timeStamp;
        private bool forbidClick;
        private bool oneReach;

        private int newCardIndex = -1; //记录在回合中新翻开卡牌的位置

        private int stepCount;

        private int canClickCardLevel = -1; //东方塔玩家发动技能牌的效果，2021.1.13在本回合本卡生效，允许玩家把该等级的所有卡牌都点成可点击状态

        private DateTime dateStart; // 游戏开始时间

        int index_turn;

        /// <summary>
        /// Counts down in seconds in Update. Once it reaches 0 the countdown stops until it is set
        /// above 0 again.
        /// </summary>
        private float timeNow = 0f; // 玩家当前回合已用时间
        /// <summary>
        /// Full allowance for the turn, used only as the divisor for the timer fill. Example:
        /// timeAll 30 and timeNow 12 give a fill of 0.4.
        /// </summary>
        private float timeAll = 0f; // 玩家当前回合的可用时间

        #region 新手引导控制

        public GameObject GuideView;
        public GameObject GuideView_downArrow;
        /// <summary>
        /// Index of the child under GuideView that is showing. StartNextGuidePage hides it, adds
        /// one and shows the next child.
        /// </summary>
        private int guidePageIndex;
        /// <summary>
        /// Counts clicks within the current tutorial page. It resets to 0 on each new page and goes
        /// up before the step switch runs, so the first click on a page is step 1.
        /// </summary>
        private int guidePageStep;

        #endregion

        /// <summary>
        /// The countdown in Update only runs while this is set. Its fillAmount shows the share of
        /// the turn time that is left.
        /// </summary>
        Image img_turn;

        #region 东方塔时街区蛋糕时用到的变量

        public GameObject view_chooseFortress; // 东方塔选择城池弹框

        #endregion

        bool isMove;
        bool isAwardRound = false; // 当前回合是否是奖励轮

        int rejectStoneIndex;

        #region 东方塔语音控制按钮
        public GameObject BackArrowLayer;
        #endregion

        public GameObject Panel_checkSkillCardIntro; // 查看人物技能说明框

        public GameObject cardGroup_east; // 卡片组
        private List<CardBean> cardBeans3_east = null; // 东方塔三级卡片组
        private List<CardBean> cardBeans2_east = null; // 东方塔二级卡片组
        private List<CardBean> cardBeans1_east = null; // 东方塔一级卡片组
        private List<GameObject> level3Cards_east; // 东方塔三级卡片组
        private List<GameObject> level2Cards_east; // 东方塔二级卡片组
        private List<GameObject> level1Cards_east; // 东方塔一级卡片组
        bool needShowEastCard = false;

        #region 街区蛋糕时用到的变量

        public GameObject view_choosePasteCard; // 粘贴卡片确认框

        #endregion

        #region 东方塔用到的变量

        public GameObject stoneBox_whiteEast; // 玩家拥有白宝石数

        public GameObject stoneBox_blueEast; // 玩家拥有蓝宝石数

        public GameObject stoneBox_greenEast; // 玩家拥有绿宝石数

        public GameObject stoneBox_redEast; // 玩家拥有红宝石数

        public GameObject stoneBox_brownEast; // 玩家拥有棕宝石数

        public GameObject stoneBox_goldEast; // 玩家拥有金宝石数

        public GameObject EastBackArrowLayer;

        #endregion

        #region 新牌三国用到的变量

        bool isOrderNoble = false; // 是否为按顺序拿取贵族

        #endregion

        #region 街区蛋糕总动员用到的变量

        bool isFreePickCard = false; // 是否是自由选择卡片

        public GameObject view_checkOrderNoble; // 查看顺序贵族
        private List<GameObject> cards_order = new List<GameObject>();// 街区蛋糕总动员用于保存前端生成的卡牌

        private List<GameObject> myOrderNoble = new List<GameObject>(); // 本人拥有的顺序贵族

        #endregion

        /// <summary>
        /// Runs the turn clock each frame: a one-time warning, the decrement, the timeout, then the
        /// fill update.
        /// </summary>
        void Update()
        {
            if (timeNow > 0) // 只在动态时间大于0时操作
            {
                // With no seats built, the timer is zeroed so later frames skip all of this work
                // until a turn sets it again.
                if (players == null) // 防止空指针异常
                {
                    timeNow = 0;
                    return;
                }
                if (img_turn != null)
                {
                    // Fires only on the frame the clock crosses 5 seconds. Example: timeNow 5.01
                    // and deltaTime 0.02 give 5.01 > 5 and 4.99 <= 5, so the toast and sound play
                    // once. The next frame starts at 4.99 and fails the first test.
                    if (timeNow > 5 && timeNow - Time.deltaTime <= 5)
                    {
                        ShowToast("只剩5秒执行时间了!");
                        audioPlayer.playSound(audioPlayer.sounds[2]);
                    }
                    timeNow -= Time.deltaTime;

                    // Clamped so the fill below is never negative and the outer timeNow > 0 guard
                    // stops the countdown from now on.
                    if (timeNow <= 0)
                    {
                        timeNow = 0;
                        // Only an active turn is dropped to Wait and its selection cancelled. Any
                        // other state is left alone when time runs out.
                        if (state == GameState.PlayerTurn) // 超时后，自动进入Wait状态等待服务端发起下一轮回合
                        {
                            state = GameState.Wait;
                            CancelChoose();
                        }
                    }

                    // The fill is set every frame after the decrement, including the final frame,
                    // where it becomes 0.
                    img_turn.fillAmount = timeNow / timeAll;

                }
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            // The speaker refresh callback is registered before any mode branch, so it is in place
            // in every mode.
            GVoiceController.Instance().InitCallback(new GVoiceController.RefreshSpeakerCallback(RefreshSpeakerStatus));

            // The mode is stored on the field so later code reads it directly. The branches below
            // still ask GameRuleSetting each time.
            mode = GameRuleSetting.instance().mode; // 设置游戏模式
            if (GameRuleSetting.instance().mode == GameMode.Single)
            {
                // Solo play keeps the exit button and hides both voice buttons.
                btn_exit.SetActive(true);
                btn_speak.SetActive(false);
                btn_listen.SetActive(false);
            }
            else if (GameRuleSetting.instance().mode == GameMode.Online)
            {
                // 未读取大厅中语音按钮状态时，此处设置前端状态
                if (GVoiceController.Instance().GetMicStatus())
                {
                    // In online play the mic and speaker sprites copy the voice controller's
                    // current state, rather than a state saved in the lobby.
                    btn_speak.GetComponent<Image>().sprite = sprite_micOn;
                }
                else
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
            }
            else if (GameRuleSetting.instance().mode == GameMode.History)
            {
                // A replay hides exit, voice and chat, so the viewer has no way to act on the room
                // from here.
                btn_exit.SetActive(false);
                btn_speak.SetActive(false);
                btn_listen.SetActive(false);
                btn_Chat.SetActive(false);
            }

            else if (GameRuleSetting.instance().mode == GameMode.Guide)
            {
                // The tutorial shows the skip button and only the standard card group. The east
                // card group is hidden, so the guide always plays on the standard layout.
                btn_skipGuid.SetActive(true);
                btn_speak.SetActive(false);
                btn_listen.SetActive(false);
                btn_Chat.SetActive(false);
                cardGroup.SetActive(true);
                cardGroup_east.SetActive(false);
            }

            // Called straight away, in the same frame, once the mode-specific buttons are set.
            DelayStart();
        }

        void DelayStart()
        {
            // The layout is adjusted for the device before initGame builds anything under this
            // transform.
            FitSpecialPhonesOfTransform(transform);
            initGame(); // 初始化

            // Each mode starts in its own way: single starts a local game, online and history seat
            // the room members, and guide waits briefly and then loads a scripted table.
            switch (GameRuleSetting.instance().mode)
            {
                case GameMode.Single:
                    StartSingleGame();
                    break;
                case GameMode.Online:
                    // Every room member is turned into a PlayerBean and passed to
                    // RefreshplayerState. The checks on me below run only after all members are
                    // done.
                    foreach (RoomMemberData data in NetManager.Instance().userData.roomMemberDataList) // 刷新玩家
                    {
                        PlayerBean playerBean = new PlayerBean
                        {
                            userid = data.userid,
                            nickname = data.nickName,
                            iconurl = data.iconUrl,
                            seatnum = data.seatNum,
                            isonline = !data.offLine,
                            isready = data.readyStatus,
                        };
                        RefreshplayerState(playerBean);
                    }

                    // Exit is offered only to spectators (me is null). Surrender is offered only
                    // in two-player rooms where this user holds a seat.
                    btn_exit.SetActive(GameRuleSetting.instance().mode == GameMode.Online && me == null); // 观战时没有自己可选退出按钮
                    btn_surrender.SetActive(GameRuleSetting.instance().mode == GameMode.Online && GameRuleSetting.instance().room.maxnum == 2 && me != null); // 两人游戏且自己为玩家时显示认输按钮

                    if (me == null) // 观战人员显示麦克风关闭
                    {
                        btn_speak.GetComponent<Image>().sprite = sprite_micOff;
                    }
                    break;
                // Replays seat members the same way as online play but leave out isvip and do not
                // touch the buttons here, since Start already hid them.
                case GameMode.History:
                    foreach (RoomMemberData data in NetManager.Instance().userData.roomMemberDataList) // 刷新玩家
                    {
                        PlayerBean playerBean = new PlayerBean
                        {
                            userid = data.userid,
                            nickname = data.nickName,
                            iconurl = data.iconUrl,
                            seatnum = data.seatNum,
                            isonline = !data.offLine,
                            isready = data.readyStatus,
                        };
                        RefreshplayerState(playerBean);
                    }
                    break;
                case GameMode.Guide:
                    // Invoke finds the method by its string name, so renaming DelayStartGuide
                    // breaks the tutorial start without any compile error.
                    Invoke("DelayStartGuide", AnimationTime);
                    break;
            }
        }

        /// <summary>
        /// Replays report a fixed value of 2 here, whatever game is being shown.
        /// </summary>
        public override float GetHistoryDuration()
        {
            return 2f;
        }

        // 新手引导开局设置
        void DelayStartGuide()
        {
            // Loads tutorial scene 0 and then shows the child at guidePageIndex, which is still 0
            // at this point, as the first guide panel.
            PrepareGuideScence(0);
            btn_speak.SetActive(false);
            GuideView.SetActive(true);
            btn_Chat.SetActive(false);
            GuideView.transform.GetChild(guidePageIndex).gameObject.SetActive(true);
            // PlayerTurn lets the tutorial table take clicks from the start.
            state = GameState.PlayerTurn;
        }

        void PrepareGuideScence(int guidePage)
        {
            // The table is reset first, so loading the second tutorial scene halfway through the
            // guide replaces the first one rather than adding to it.
            ResetGame();

            // The local user is always put in seat 0 and a fixed robot in seat 1, so the tutorial
            // JSON must use seat numbers 0 and 1 to match players.
            PlayerBean me = new PlayerBean
            {
                userid = NetManager.Instance().userData.userid,
                nickname = NetManager.Instance().userData.nickname,
                isonline = true,
                isready = true,
                iconurl = NetManager.Instance().userData.iconurl,
                seatnum = 0
            };
            RefreshplayerState(me);

            PlayerBean robot = new PlayerBean
            {
                userid = 10001,
                nickname = "机器人1号",
                isonline = true,
                isready = true,
                iconurl = string.Empty,
                seatnum = 1
            };
            RefreshplayerState(robot);

            // guidePage picks the scripted state from guideStrings, 0 for the first part and 1 for
            // the later part. LitJson maps it to the same SynData shape a server sync uses.
            SynData obj = JsonMapper.ToObject<SynData>(DataResources.instance().guideStrings[guidePage]);
            firstSeat = obj.firstseat;

            foreach (PlayerData data in obj.players)
            {
                GameObject player = players[data.seatnum];
                // Only the player whose userid equals obj.player.userid is highlighted as the one
                // taking the turn. Every player then gets their data synced.
                if (data.userid == obj.player.userid)
                {
                    HighlightTurePlayer(player);
                }
                SynPlayerData(player, data);
            }

            // The three card tiers, the bank chips, copied into a fresh StonesBean, and the nobles
            // are copied from the script before the init calls below read them.
            cardBeans3 = obj.game.cardList.levelThree;
            cardBeans2 = obj.game.cardList.levelTwo;
            cardBeans1 = obj.game.cardList.levelOne;
            stoneBeans = new StonesBean
            {
                white = obj.game.chips.white,
                blue = obj.game.chips.blue,
                green = obj.game.chips.green,
                red = obj.game.chips.red,
                brown = obj.game.chips.brown,
                gold = obj.game.chips.gold
            };
            nobleBeans = obj.game.nobleList;

            animated = false;
            // Stone cards, stones and nobles are built before the face-up cards are synced. The
            // six bank counts and the self counts are drawn last.
            initStoneCards();
            initStones();
            initShowNobles();
            SynShowCards(obj.game.frontCard);
            showStonesNum((int)Colours.White);
            showStonesNum((int)Colours.Blue);
            showStonesNum((int)Colours.Green);
            showStonesNum((int)Colours.Red);
            showStonesNum((int)Colours.Brown);
            showStonesNum((int)Colours.Gold);
            ShowSelfStonesNum(false);
        }

        /// <summary>
        /// Button handler: every tutorial click goes through StartNextGuideStep.
        /// </summary>
        public void Btn_click_guide()
        {
            StartNextGuideStep();
        }

        void StartNextGuidePage()
        {
            // The current page is hidden before the index moves, so only one page panel is shown
            // at a time.
            GuideView.transform.GetChild(guidePageIndex).gameObject.SetActive(false);
            guidePageIndex += 1;
            guidePageStep = 0;

            // 新一页是新手引导第二局，需要重置一遍战局
            if (guidePageIndex == 3)
            {
                PrepareGuideScence(1);
            }

            GuideView.transform.GetChild(guidePageIndex).gameObject.SetActive(true);
            // Each new page sets PlayerTurn again and refreshes the card highlights, so the board
            // takes clicks for the new page.
            state = GameState.PlayerTurn;
            HandleCardHighlight(true);
        }

        /// <summary>
        /// Moves the tutorial on by one click. The highlights are refreshed and the step counter
        /// goes up before the page's switch picks which panel children to hide or show.
        /// </summary>
        void StartNextGuideStep()
        {
            HandleCardHighlight(true);
            guidePageStep += 1;
            Transform child = GuideView.transform.GetChild(guidePageIndex);

            switch (guidePageIndex)
            {
                // Page 0 has no steps: any click moves on to page 1.
                case 0: //  第一局
                    StartNextGuidePage();
                    break;
                case 1:
                    switch (guidePageStep)
                    {
                        case 0:
                            break;
                        case 1:
                            child.GetChild(1).gameObject.SetActive(false);
                            child.GetChild(2).gameObject.SetActive(true);
                            break;
                        case 2:
                            child.GetChild(2).gameObject.SetActive(false);
                            child.GetChild(3).gameObject.SetActive(true);
                            break;
                        // Example: the third click on page 1 makes the step 3. Children 0 and 3
                        // are hidden, child 4 is shown, and the down arrow appears to point at the
                        // board.
                        case 3:
                            child.GetChild(0).gameObject.SetActive(false);
                            child.GetChild(3).gameObject.SetActive(false);
                            child.GetChild(4).gameObject.SetActive(true);
                            GuideView_downArrow.SetActive(true);
                            break;
                        case 4:
                            child.GetChild(4).gameObject.SetActive(false);
                            GuideView_downArrow.SetActive(false);
                            child.GetChild(5).gameObject.SetActive(true);
                            break;
                        // Step 5 ends pages 1 and 2 by moving to the next page. On page 3 it hides
                        // the whole GuideView instead. Clicks after that match no case and change
                        // nothing.
                        case 5:
                            StartNextGuidePage();
                            break;
                    }
                    break;
                case 2: //  第二局
                    switch (guidePageStep)
                    {
                        case 0:
                            break;
                        case 1:
                            child.GetChild(0).gameObject.SetActive(false);
                            child.GetChild(1).gameObject.SetActive(true);
                            // Child 5 and the down arrow are shown and hidden together on page 2
                            // (steps 1 to 4), pointing at the board while a hint is up.
                            child.GetChild(5).gameObject.SetActive(true);
                            GuideView_downArrow.SetActive(true);
                            break;
                        case 2:
                            child.GetChild(5).gameObject.SetActive(false);
                            child.GetChild(1).gameObject.SetActive(false);
                            GuideView_downArrow.SetActive(false);
                            child.GetChild(2).gameObject.SetActive(true);
                            break;
                        case 3:
                            child.GetChild(2).gameObject.SetActive(false);
                            child.GetChild(3).gameObject.SetActive(true);
                            child.GetChild(5).gameObject.SetActive(true);
                            GuideView_downArrow.SetActive(true);
                            break;
                        case 4:
                            child.GetChild(3).gameObject.SetActive(false);
                            child.GetChild(5).gameObject.SetActive(false);
                            GuideView_downArrow.SetActive(false);
                            child.GetChild(4).gameObject.SetActive(true);
                            break;
                        case 5:
                            StartNextGuidePage();
                            break;
                    }
                    break;
                case 3: // 第三局
                    switch (guidePageStep)
                    {
                        case 0:
                            break;
                        case 1:
                            child.GetChild(0).gameObject.SetActive(false);
                            GuideView_downArrow.SetActive(true);
                            break;
                        case 2:
                            GuideView_downArrow.SetActive(false);
                            child.GetChild(1).gameObject.SetActive(true);
                            break;
                        case 3:
                            child.GetChild(1).gameObject.SetActive(false);
                            child.GetChild(2).gameObject.SetActive(true);
                            child.GetChild(3).gameObject.SetActive(true);
                            break;
                        case 4:
                            child.GetChild(3).gameObject.SetActive(false);
                            child.GetChild(2).gameObject.SetActive(false);
                            GuideView_downArrow.SetActive(true);
                            break;
                        case 5:
                            GuideView.SetActive(false);
                            break;
                    }
                    break;
            }
        }

        // 认输
        public void Btn_SurrenderGame()
        {
            // Surrender first opens a confirmation view. Nothing is sent until
            // Btn_SureSurrender_Click runs.
            view_SureSurrender.SetActive(true);
        }

        // 点击“取消”
        public void Btn_CancelSurrender_Click()
        {
            view_SureSurrender.SetActive(false);
        }

        // 点击“认输”
        public void Btn_SureSurrender_Click()
        {
            // The dialog is closed before the send. The message is a JSON object with code 13 and,
            // as body, the surrendering user's id as a string, sent on the room channel.
            view_SureSurrender.SetActive(false);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("code", 13);
            dict.Add("body", NetManager.Instance().userData.userid.ToString()); // body为认输玩家的userid
            NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(dict));
        }

        /// <summary>
        /// Rebuilds every seat from the room member list in the same way as DelayStart, but also
        /// copies the VIP flag into each PlayerBean.
        /// </summary>
        public void RefreshOnlineGamePlayers()
        {
            foreach (RoomMemberData data in NetManager.Instance().userData.roomMemberDataList) // 刷新玩家
            {
                PlayerBean playerBean = new PlayerBean
                {
                    userid = data.userid,
                    nickname = data.nickName,
                    iconurl = data.iconUrl,
                    seatnum = data.seatNum,
                    isonline = !data.offLine,
                    isready = data.readyStatus,
                    isvip = data.isvip,
                };
                RefreshplayerState(playerBean);
            }
        }

        // 处理服务端消息
        public void ReceiveMessage(string message)
        {
            // A cheap check that rejects anything not wrapped in braces before parsing. An empty
            // string, a JSON array or plain text returns here.
            if (!message.StartsWith("{") || !message.EndsWith("}"))
            {
                return;
            }
            // The envelope is read with Unity's JsonUtility. Only the body of a sync message is
            // parsed again, with LitJson, below.
            ReceiveMessageBean mObject = JsonUtility.FromJson<ReceiveMessageBean>(message);
            if (mObject == null)
            {
                return;
            }

            // Messages not marked as coming from the server are dropped, so only server traffic
            // reaches the held messages.
            if (!mObject.fromserver)
            {
                return;
            }
            ReceiveMessageType messageType = mObject.code;

            if (messageType == ReceiveMessageType.MessageType_DATASYN) // 同步数据
            {
                // A sync addressed to another user is dropped completely. One for this user resets
                // the held messages first, so the full snapshot replaces anything queued before
                // it.
                SynData obj = JsonMapper.ToObject<SynData>(mObject.body);
                if (obj.userid != NetManager.Instance().userData.userid)
                {
                    return;
                }
                ResetMessagesHolder();
            }
            // Every message that passes the filters is held here, including the sync that just
            // caused the reset.
            HoldAMessage(message);
        }
    }
}
