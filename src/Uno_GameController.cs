/*
 * Runs a Uno table screen: it builds the seats from local or room data, deals and animates cards
 * with DOTween, and walks through turns and card effects. In Single and Tutorial modes the class
 * moves curPlayerIndex itself through GoNextPlayerTurn and starts AI turns. In Online, Watch and
 * Replay modes the Server* methods receive each result and only animate it, after refilling
 * gameData's card list with the IDs the server sent. Each effect (draw two, reverse, skip, colour
 * choice, king challenge) is chained through coroutines and tween callbacks, so it finishes before
 * the next turn is tagged. Shared state is the static instance and runMode, plus the current
 * colour, direction and reveal card.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

//游戏状态机
public class Uno_GameController : MonoBehaviour
{
    /// <summary>
    /// Static, so it keeps its value across scene loads; OnClick_Quit sets it back to Online before
    /// leaving.
    /// </summary>
    public static RunMode runMode = RunMode.Online;//运行模式，引导，单机，联机，回放
    /// <summary>
    /// Holds the colour that must be matched next, 0 to 3. It is set from the first reveal, from
    /// every coloured cast and from every colour choice, and GetDoubtResult reads it.
    /// </summary>
    [HideInInspector]
    public int onlyColor = -1; //-1:未定， 0,1,2,3:指定颜色
    /// <summary>
    /// Turn step added to curPlayerIndex in GetNextPlayerIndex. MakeDirectReverse flips it between
    /// 1 and -1, and ServerSyncData restores it from the server.
    /// </summary>
    private int onlyDirection = 1; //1或-1
    [SerializeField]
    private Transform playerRoot;//玩家节点集合
    [SerializeField]
    private Transform available;//可用的牌数
    [SerializeField]
    private Transform cardFlyRoot;

    //手牌相关
    [SerializeField]
    public Image imgRevealCard;   //被打出的手牌UI
    [SerializeField]
    public Image imgCardEffect;    //手牌触发特效
    [SerializeField]
    private Image imgCastCard;    // 甩出手牌
    [SerializeField]
    private Transform cardsBtmRoot;    //底部的牌
    [SerializeField]
    private GameObject goWatch; //观战文本

    [SerializeField]
    private Image imgColorFly;    //选色飞牌
    [SerializeField]
    private Transform otherTipRoot;    //其他人tip界面
    [SerializeField]
    private Image imgTipDoubtMark;    //质疑tip
    [SerializeField]
    private Transform colorTip;    // 选色tip

    [SerializeField]
    private Uno_Tutorial tutorial;

    //底部按钮
    [SerializeField]
    private Button btnChat;
    [SerializeField]
    private Button btnUno;
    [SerializeField]
    private Button btnDraw;
    [SerializeField]
    private Button btnJump;
    [SerializeField]
    private Button btnQuit;
    [SerializeField]
    private Image imgDirTop;
    [SerializeField]
    private Image imgDirBtm;

    //弹窗
    [SerializeField]
    private Transform chooseColor;
    [SerializeField]
    private Transform gameEnd;
    [SerializeField]
    private Transform choosePlayerNum;
    [SerializeField]
    private Uno_DoubtDlg doubtDlg;

    [SerializeField]
    private Uno_AudioManager audioManager;
    [SerializeField]
    private GameObject prefab_cardBack;
    [SerializeField]
    private GameObject prefab_cardBtm;

    //麦克风
    [SerializeField]
    private Image imgSpeaker;
    [SerializeField]
    private Image imgMic;
    [SerializeField]
    private Sprite sprMicOff;
    [SerializeField]
    private Sprite sprMicOn;
    [SerializeField]
    private Sprite sprSpeakerOff;
    [SerializeField]
    private Sprite sprSpeakerOn;
    [SerializeField]
    private Sprite[] sprSeatNum; //7个数字
    [SerializeField]
    private Sprite[] sprSeatBorder;    //4个底框
    [SerializeField]
    private Sprite[] sprColorDir;

    [SerializeField]
    private Sprite[] sprBlue;
    [SerializeField]
    private Sprite[] sprGreen;
    [SerializeField]
    private Sprite[] sprRed;
    [SerializeField]
    private Sprite[] sprYellow;
    [SerializeField]
    private Sprite sprGeneral;   //通用卡牌
    [SerializeField]
    private Sprite sprKing;   //彩king卡
    [SerializeField]
    private Sprite[] sprGeneralColor;
    [SerializeField]
    private Sprite[] sprKingColor;  
    [SerializeField]
    private Sprite[] sprEffect;

    [SerializeField]
    private Sprite[] sprTip;
    [SerializeField]
    private Sprite[] sprColor;
    

    /// <summary>
    /// Card source for every draw in this class. In networked modes its list is cleared and
    /// refilled from server IDs before draws are animated.
    /// </summary>
    public Uno_Data gameData;
    /// <summary>
    /// Set by the first Awake that finds it empty and cleared in OnDestroy. Other scripts reach the
    /// controller through Instance().
    /// </summary>
    private static Uno_GameController instance;

    //游戏数据相关
    private int curPlayerIndex = 0;    //出牌的索引值，从0开始
    /// <summary>
    /// Index into playerList of the seat drawn at the bottom. In Single mode it is 0, in Online
    /// mode it is the user's room index, and in Watch mode it is a random seat.
    /// </summary>
    private int localPlayerIndex = 0;  //本地玩家的索引值
    /// <summary>
    /// Counted only in ServerChooseWhoCurGo and restored by ServerSyncData. ServerGameEnd passes it
    /// to the game-over dialog.
    /// </summary>
    private int roundCount = 0; //游戏轮数

    /// <summary>
    /// Turn time in seconds passed to each player's countdown. StartGame and ServerSyncData replace
    /// the default with the room's timeOut in every mode except Single.
    /// </summary>
    private float fCountdownTime = 20f;    // 倒计时总时间
    /// <summary>
    /// Cards dealt to each player at the start. FillCardsBtm also uses it to centre the opening
    /// hand, and StartTutorial lowers it to 3.
    /// </summary>
    public int dealCardCount = 7; //发牌数量
    /// <summary>
    /// The card ID last cast or revealed. DecideWhoFirstGo uses it to pick the first player.
    /// </summary>
    [HideInInspector]
    public int curRevealCardID = 0; //当前甩出的牌

    /// <summary>
    /// Bottom-row card just drawn by the local player. While it is set, IsDrawCard allows only that
    /// card to be cast; TagWho2Go clears it at each new turn.
    /// </summary>
    private Transform transDrawCard; // 抽打本轮的牌

    //协同程序参数
    private WaitForSeconds waitDot2Second;
    /// <summary>
    /// WaitForSeconds objects are built once in Init and reused by every coroutine, so no new one
    /// is made per yield.
    /// </summary>
    private WaitForSeconds waitDot5Second ;
    private WaitForSeconds wait1Second;

    /// <summary>
    /// Looping tip tweens started by AnimTip. StopAnimTip kills them, since SetLoops(-1) never ends
    /// on its own.
    /// </summary>
    private List<Tweener> seqLoopTipList;
    /// <summary>
    /// Starting local positions of the colorTip children, read once in InitOtherColorTipPos.
    /// AnimTip rotates each child along them.
    /// </summary>
    private List<Vector3> otherColorTipPathList;


    /// <summary>
    /// 动态生成的发牌对象
    /// </summary>
    private List<Uno_CardDeal> cardDealList = null;
    // 玩家列表
    private List<Uno_Player> playerList = null;

    //服务器阻塞界面
    private Uno_CardInHand localAnimCardWaitForServer;

    //底部卡牌表现层
    private Uno_CardsBtmController cardsBtmController;
    /// <summary>
    /// Fetched in Init from the chooseColor transform. It also carries the message box that
    /// ShowMessage writes to.
    /// </summary>
    private Uno_ChooseColorDlg chooseColorDlg;


    /// <summary>
    /// Returns the live list, not a copy, so callers see the seat reorder made by
    /// ServerSyncPlayerList.
    /// </summary>
    public List<Uno_Player> GetPlayerList() 
    {
        return playerList;
    }

    public Transform GetPlayerRoot() {
        return playerRoot;
    }

    public bool IsLocalPlayer(int playerIndex)
    {
        return playerIndex == localPlayerIndex;
    }

    /// <summary>
    /// Stores the hand card the local player dragged out while the cast waits for the server.
    /// ServerCastCard takes it and clears it.
    /// </summary>
    public void SetLocalAnimCard(Uno_CardInHand card) {
        localAnimCardWaitForServer = card;
    }
    public bool IsLocalAnimCardNull()
    {
        return localAnimCardWaitForServer == null;
    }

    /// <summary>
    /// Returns null before the first Awake and after OnDestroy.
    /// </summary>
    public static Uno_GameController Instance()
    {
        return instance;
    }

    private void OnDestroy()
    {
        // Clears the static even if this object was not the one stored, so a second controller's
        // destruction also leaves Instance() null.
        instance = null;
    }
    private void Awake()
    {
        // The UI is laid out for landscape, so orientation is fixed before any layout runs.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        if (null == instance)
        {
            instance = this;
        }
        // Action buttons, voice icons and the challenge dialog start hidden; TagWho2Go and
        // ResetBtnsVisible show them per turn and per mode.
        btnDraw.gameObject.SetActive(false);
        btnJump.gameObject.SetActive(false);
        btnUno.gameObject.SetActive(false);
        imgMic.gameObject.SetActive(false);
        imgSpeaker.gameObject.SetActive(false);
        doubtDlg.gameObject.SetActive(false);
        // The player-count picker is shown only in Single mode, where the user chooses the table
        // size.
        choosePlayerNum.gameObject.SetActive(runMode == RunMode.Single);
        // Init must come first because it creates playerList, the card pool and the tip lists that
        // later calls use.
        Init();
        ResetPlayersInOnlineMode();
        ShowTutorialDlg();
    }

    //初始化相关资源, 启动一局游戏前的准备
    private void Init() 
    {
        // A fresh Uno_Data on each load; Single mode fills it in StartGame through GenerateCards.
        gameData = new Uno_Data();
        playerList = new List<Uno_Player>();
        cardDealList = new List<Uno_CardDeal>();

        waitDot2Second = new WaitForSeconds(0.2f);
        waitDot5Second = new WaitForSeconds(0.5f);
        wait1Second = new WaitForSeconds(1);
        cardsBtmController = cardsBtmRoot.GetComponent<Uno_CardsBtmController>();
        chooseColorDlg = chooseColor.GetComponent<Uno_ChooseColorDlg>();

        ResetBtnsVisible();
        InitOtherColorTipPos();

        // Registers RefreshSpeakerStatus as the voice callback, so the seat speaker icons update
        // when room voice status changes.
        GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
    }

    //端游微端对应功能的显示
    private void ResetBtnsVisible()
    {
        // The microphone is shown only to an online player; watchers get the speaker and chat but
        // not the mic; the quit button is hidden in Online, Replay and Tutorial.
        imgMic.gameObject.SetActive(runMode == RunMode.Online);
        imgSpeaker.gameObject.SetActive(runMode == RunMode.Online || runMode == RunMode.Watch);
        btnChat.gameObject.SetActive(runMode == RunMode.Online || runMode == RunMode.Watch);
        btnQuit.gameObject.SetActive(runMode != RunMode.Online && runMode != RunMode.Replay && runMode != RunMode.Tutorial);
        goWatch.SetActive(runMode == RunMode.Watch);
    }

    //联网中依据人数增加界面人数
    private void ResetPlayersInOnlineMode()
    {
        // Only when a room is joined (roomid other than -1) is the seat count set from the room's
        // maxNum, before any game data arrives.
        if (runMode == RunMode.Online || runMode == RunMode.Watch)
        {
            if (NetManager.Instance().userData.curRoomData.roomid != -1)
            {
                int maxmember = NetManager.Instance().userData.curRoomData.maxNum;
                choosePlayerNum.GetComponent<Uno_ChoosePlayerNumDlg>().SetPlayersVisible(maxmember);
            }
        }
    }

    //启动游戏
    public void StartGame()
    {
        // Only Single mode builds a local deck. Other modes take their cards from the server and
        // only copy the room's time limit here.
        if (runMode == RunMode.Single)
        {
            gameData.GenerateCards();
        } else
        {
            fCountdownTime = (float)NetManager.Instance().userData.curRoomData.timeOut;
        }
        // Seats must exist before GameLoop deals, because the deal loops over playerList.
        GenerateAllPlayer();
        StartCoroutine(GameLoop());
    }

    //游戏主流程
    private IEnumerator GameLoop()
    {
        // Dealing must finish before the first card is revealed, so both steps are awaited in
        // order.
        yield return StartCoroutine(AnimDraw7Cards(dealCardCount));
        yield return StartCoroutine(AnimRevealFirstCard());
    }
    
    //发牌动画
    private IEnumerator AnimDraw7Cards(int drawCount, bool bRoundStart=true)
    {
        // Deals round-robin, one card per player per pass, 0.2 s apart. For 4 players and 7 cards
        // that is 28 draws, about 5.6 s.
        for (int i = 0; i < drawCount; ++i)
        {
            for (int j = 0; j < playerList.Count; ++j)
            {
                audioManager.PlaySound(Uno_AudioManager.ClipType.eFirstDraw);
                int cardID = gameData.DrawOneCard();
                AnimDrawOneCard(playerList[j].transform, cardID, bRoundStart);
                yield return waitDot2Second;
            }
        }

        // After the last card has had time to land, the local bottom row is laid out from its
        // child count.
        yield return waitDot2Second;
        cardsBtmController.ArrangeBtmCard(cardsBtmRoot.childCount);

        yield return waitDot2Second;

        // The pooled fly-card objects are destroyed, not kept, so the next AnimDrawOneCard call
        // starts a new pool.
        for (int n = 0; n < cardDealList.Count; n++)
        {
            Destroy(cardDealList[n].gameObj);
        }
        cardDealList.Clear();
    }

    //单张发牌动画，从根节点飞向指定的节点
    public void AnimDrawOneCard(Transform transDest, int cardID, bool bRoundStart = false)
    {
        // The ID joins the player's list at once, so its count is the new card's 1-based position
        // in the hand, e.g. the third card gives nCurCount 3.
        Uno_Player player = transDest.GetComponent<Uno_Player>();
        player.cardIDList.Add(cardID);
        // Scales the timing so a full deal lasts about the same for any table size. With 4 players
        // coe is 0.75, so the move takes 0.225 s and the shrink 0.15 s.
        float coe = 3f / playerList.Count;
        
        Uno_CardDeal cardDeal = GetUnusedCardDeal();
        cardDeal.nCurCount = player.cardIDList.Count;
        cardDeal.gameObj.transform.SetParent(cardFlyRoot, false);
        cardDeal.gameObj.transform.position = cardFlyRoot.position;
        // Last sibling draws the flying card above the other flying cards.
        cardDeal.gameObj.transform.SetAsLastSibling();

        Sequence seqDAni = DOTween.Sequence();
        seqDAni.Append(cardDeal.gameObj.transform.DOMove(transDest.position, 0.3f*coe));
        seqDAni.Append(cardDeal.gameObj.transform.DOScale(Vector3.zero, 0.2f * coe));
        //发牌动画播放完毕后刷新数据
        seqDAni.InsertCallback(0.4f * coe, () => {
            Transform transLocalPlayer = playerList[localPlayerIndex].transform;
            if (transLocalPlayer != null && transLocalPlayer == transDest) {
                FillCardsBtm(transDest, cardID, cardDeal.nCurCount, bRoundStart);
            }
        });
        // After the sequence the deal object is released back to the pool and the seat's card
        // count text is refreshed.
        seqDAni.AppendCallback(() => {
            cardDeal.bUsed = false;
            RefreshPlayerCardCount(transDest);
        });
    }

    /// <summary>
    /// 选色飞牌动画
    /// </summary>
    private void AnimChooseColorFly(Uno_Data.CardType cardType, int color)
    {
        // Shows the chosen colour's token flying from its button on the colour dialog to the
        // reveal card. The reveal sprite changes only when the token lands.
        imgColorFly.gameObject.SetActive(true);
        imgColorFly.sprite = sprColor[color];
        // Starts at child 2 + color of the dialog, so colours 0 to 3 start from children 2 to 5.
        imgColorFly.transform.position = chooseColorDlg.transform.GetChild(2 + color).position;
        imgColorFly.transform.localScale = Vector3.one;

        Vector3[] paths = new Vector3[4];
        paths[0] = imgColorFly.transform.position;
        paths[3] = imgRevealCard.transform.position;
        // Two control points sit off the midpoint, one up-left and one up-right, so the
        // Catmull-Rom path arcs instead of going straight.
        paths[1] = (paths[0] + paths[3]) * 0.5f + new Vector3(-150, 150, 0);
        paths[2] = (paths[0] + paths[3]) * 0.5f + new Vector3(120, 120, 0);
        Sequence anim = DOTween.Sequence();
        // Pops to 3× scale in 0.1 s, then shrinks to 0.5× while moving along the 0.3 s path.
        anim.Append(imgColorFly.transform.DOScale(Vector3.one * 3f, 0.1f));
        anim.Append(imgColorFly.transform.DOPath(paths, 0.3f, PathType.CatmullRom, PathMode.Full3D, 10));
        anim.Join(imgColorFly.transform.DOScale(Vector3.one * 0.5f, 0.3f));

        anim.AppendCallback(() => {
            audioManager.PlaySound(Uno_AudioManager.ClipType.eRevealCard);
            RefreshRevealCardColor(cardType, color);
            imgColorFly.gameObject.SetActive(false);
        });
    }   

    //判断是否有空闲的发牌对象，有就返回，没有就生成
    private Uno_CardDeal GetUnusedCardDeal()
    {
        // Reuses the first idle pooled object, resetting the scale the last flight shrank to zero.
        // It creates and adds a new one only when all are busy.
        for(int i = 0; i < cardDealList.Count; ++i)
        {
            if (!cardDealList[i].bUsed)
            {
                cardDealList[i].gameObj.transform.localScale = Vector3.one;
                cardDealList[i].bUsed = true;
                cardDealList[i].gameObj.SetActive(true);
                return cardDealList[i];
            }
        }
        Uno_CardDeal cardNow = new Uno_CardDeal();
        cardNow.bUsed = true;
        cardNow.gameObj = Instantiate(prefab_cardBack);
        cardDealList.Add(cardNow);
		return cardNow;
    }

    //刷新玩家剩余手牌的数量
    private void RefreshPlayerCardCount(Transform transDest) 
    {
        Uno_Player player = transDest.GetComponent<Uno_Player>();
        player.RefreshCardCount();
    }

    //在底牌中插入牌
    private void FillCardsBtm(Transform transDest, int cardID, int cardCount, bool bRoundStart = false)
    {
        // At the round start the position comes from a fixed 80-unit spacing centred on
        // dealCardCount. With 7 cards, card 1 lands at (1−1−3)×80 = −240 and card 7 at +240.
        float lastPosX = 0;
        if (bRoundStart)
        {
            lastPosX = ((float)cardCount - 1f - 0.5f * (float)(dealCardCount - 1)) * 80;
        }
        else
        {
            // Mid-game the bottom-row controller lays out the hand for the new count and gives the
            // last slot's x.
            cardsBtmController.ArrangeBtmCard(cardCount);
            lastPosX = cardsBtmController.GetLastCardPosX(cardCount);
        }

        // cardCount is 1-based, so the card for hand position n reuses child n−1 or is newly
        // created.
        GameObject cardNow = GenerateOneBtmCard(cardCount);
        
        Uno_CardInHand cardInHand = cardNow.GetComponent<Uno_CardInHand>();
        cardInHand.Init(cardID, GetSpriteByCardID(cardID));
        // Stores the resting x so later moves of the card (ChangePos, ResetPos) go back to this
        // slot.
        cardInHand.SetOriginPos(new Vector3(lastPosX, 0, 0));
        Sequence seq = DOTween.Sequence();
        //卡牌飞行动画
        seq.Append(cardNow.transform.DOLocalMoveX(lastPosX, 0.15f));
    }

    //生成一张底部手牌
    private GameObject GenerateOneBtmCard(int cardCount)
    {
        // Creates a new bottom card only when the hand is longer than the existing children.
        // Otherwise it reuses child cardCount−1, resetting its position to the prefab's and
        // showing it again.
        GameObject cardNow = null;
        if (cardCount > cardsBtmRoot.childCount) {
            cardNow = Instantiate(prefab_cardBtm);
            cardNow.transform.SetParent(cardsBtmRoot, false);
            cardNow.transform.SetAsLastSibling();
        }
        else
        {
            cardNow = cardsBtmRoot.GetChild(cardCount - 1).gameObject;
            cardNow.transform.localPosition = prefab_cardBtm.transform.localPosition;
            cardNow.SetActive(true);
        }
        return cardNow;
    }
    
    /// <summary>
    /// Slides every bottom card except the last child 100 units left over 0.3 s.
    /// </summary>
    private void MoveCardsBtmToLeft()
    {
        for (int i = 0; i < cardsBtmRoot.childCount -1; ++i)
        {
            Transform transCard = cardsBtmRoot.GetChild(i);
            transCard.DOLocalMoveX(transCard.localPosition.x - 100, 0.3f);
        }
    }

    //生成第一张翻开的牌
    private IEnumerator AnimRevealFirstCard()
    {
        // A card back flies to the reveal spot. Only when it lands are the first card and starting
        // colour decided.
        GameObject cardFly = Instantiate(prefab_cardBack);
        Sequence seq = DOTween.Sequence();
        seq.Append(cardFly.transform.DOMove(imgRevealCard.transform.position, 0.2f));
        seq.AppendInterval(0.1f);
        seq.AppendCallback(() =>
        {
            Destroy(cardFly);

            // The first reveal is chosen by gameData from the player count.
            curRevealCardID = gameData.GetFirstRevealCardID(playerList.Count);
            imgRevealCard.sprite = GetSpriteByCardID(curRevealCardID);
            int color = Uno_Data.GetCardColor(curRevealCardID);
            // A wild first card has no colour of its own, so a random colour 0 to 3 is picked. Its
            // arrow colour comes from a card ID built as colour × 13, e.g. 2 gives 26.
            if (color == (int)Uno_Data.CardType.eGeneral || color == (int)Uno_Data.CardType.eKing)
            {
                onlyColor = Random.Range(0, 4);//目前选色每人 生成完成面板时做为初始值
                RefreshDirectColor(onlyColor * 13);
            }
            else
            {
                onlyColor = color;
                RefreshDirectColor(curRevealCardID);
            }

            RefreshDirect();

            // Single mode lets the reveal pick the first player. Tutorial starts from −1 so that
            // GoNextPlayerTurn lands on seat 0, then shows the first guide step. Networked modes
            // wait for ServerChooseWhoCurGo.
            if (runMode == RunMode.Single)
            {
                DecideWhoFirstGo();//由此牌的点数决定先手
            }
            else if (runMode == RunMode.Tutorial)
            {
                curPlayerIndex = -1;
                GoNextPlayerTurn();
                tutorial.EnterGuide();
            }
        });
        yield return null;
    }

    /// <summary>
    /// Coloured cards index their colour's 13-sprite array by cardID % 13, so card 15 uses index 2.
    /// General and king cards each have one sprite.
    /// </summary>
    private Sprite GetSpriteByCardID(int cardID)
    {
        Uno_Data.CardType cardType = (Uno_Data.CardType)Uno_Data.GetCardColor(cardID);
        int nCardValue = cardID % 13;
        // An out-of-range value is logged and returns null; cardID % 13 can be negative only for a
        // negative ID.
        if (cardType < Uno_Data.CardType.eGeneral && (nCardValue < 0 || nCardValue >= 13))
        {
            Debug.LogErrorFormat("{0}", cardID);
            return null;
        }
        switch (cardType)
        {
            case Uno_Data.CardType.eBlue:
                return sprBlue[nCardValue];
            case Uno_Data.CardType.eGreen:
                return sprGreen[nCardValue];
            case Uno_Data.CardType.eRed:
                return sprRed[nCardValue];
            case Uno_Data.CardType.eYellow:
                return sprYellow[nCardValue];
            case Uno_Data.CardType.eGeneral:
            case Uno_Data.CardType.eKing:
                return cardType == Uno_Data.CardType.eGeneral ? sprGeneral : sprKing;
        }
        return null;
    }

    /// <summary>
    /// 其他玩家甩牌表现
    /// </summary>
    /// <param name="index"></param>
    /// <param name="cardID"></param>
    private void AnimOtherPlayerCastCard(int index, int cardID)
    {
        // Flies the cast card from the seat to the reveal spot. The reveal sprite changes and the
        // card's effect runs only on arrival.
        imgCastCard.gameObject.SetActive(true);
        imgCastCard.sprite = GetSpriteByCardID(cardID);
        imgCastCard.transform.position = playerList[index].transform.position;
        //dotween 动画  飞牌动画
        Sequence anim = DOTween.Sequence();
        anim.Append(imgCastCard.transform.DOMove(imgRevealCard.transform.position, 0.2f));
        anim.AppendCallback(()=> {
            imgCastCard.gameObject.SetActive(false);
            imgRevealCard.sprite = imgCastCard.sprite;
            RunCardFunc(cardID, index);
        });     
    }


    /// <summary>
    /// 本地玩家甩牌表现
    /// </summary>
    /// <param name="transCard"></param>
    /// <param name="castCardID"></param>
    private void AnimLocalPlayerCastCard(Transform transCard, int castCardID)
    {
        transCard.SetAsLastSibling();
        transCard.gameObject.SetActive(false);
        imgCastCard.gameObject.SetActive(true);
        imgCastCard.sprite = GetSpriteByCardID(castCardID);
        imgCastCard.transform.position = transCard.position;
        //dotween 动画  飞牌动画
        Sequence anim = DOTween.Sequence();
        anim.Append(imgCastCard.transform.DOMove(imgRevealCard.transform.position, 0.3f));
        anim.AppendCallback(() => {
            imgCastCard.gameObject.SetActive(false);
            imgRevealCard.sprite = imgCastCard.sprite;
            // The hand closes up around the gap before the card's effect runs, so the effect sees
            // the new layout.
            AnimArrangeBtmCard();
            RunCardFunc(castCardID, localPlayerIndex);
        });
    }

    //产生所有的玩家，断线重连相关的玩家数据
    private void GenerateAllPlayer()
    {
        // Tutorial is handled by neither branch and keeps the seats from its own setup.
        if (runMode == RunMode.Single)
        {
            GenSinglePlayerList();

        }
        else if (runMode == RunMode.Online || runMode == RunMode.Watch || runMode == RunMode.Replay)
        {
            ServerSyncPlayerList();
        }
    }

    //单机版获取参赛者的数据
    public void GenSinglePlayerList()
    {
        // Single mode numbers the active seats in order and gives each the seat-number and border
        // sprites of its count. Index 0 is always the local player.
        localPlayerIndex = 0;
        playerList.Clear();
        int count = 0;
        for (int i = 0; i < playerRoot.childCount; i++)
        {
            Transform transPlayer = playerRoot.GetChild(i);
            if (transPlayer.gameObject.activeSelf)
            {
                Uno_Player player = transPlayer.GetComponent<Uno_Player>();
                player.RefreshDataInSingleMode(i + 1, sprSeatNum[count], sprSeatBorder[count]);
                playerList.Add(player);
                ++count;
            }
        }

        // A logged-in user (userid above −1) sees their own name, avatar and first worn item on
        // seat 0 even offline.
        if (NetManager.Instance().userData.userid > -1)
        {//如果是单机模式-，但是已经登录成功，也显示自己用户的数据
            string urlWear = string.Empty;
            if (NetManager.Instance().userData.wearedUrlList.Count > 0)
            {
                urlWear = NetManager.Instance().userData.wearedUrlList[0];
            }

            playerList[0].RefreshNameAndAvatar(NetManager.Instance().userData.nickname, NetManager.Instance().userData.iconurl, urlWear);
        }
    }

    //联网版获取房间参赛者的数据
    private void ServerSyncPlayerList()
    {
        // Rotates the room members so the local user sits at the bottom seat, and keeps playerList
        // in room-member order.
        playerList.Clear();

        List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
        // The number of visible seats is set from the member count before the active seats are
        // collected.
        choosePlayerNum.GetComponent<Uno_ChoosePlayerNumDlg>().SetPlayersVisible(roomMemberDataList.Count);

        //算出玩家数量
        List<Transform> playerTransList = new List<Transform>();
        for (int i = 0; i < playerRoot.childCount; i++)
        {
            Transform transPlayer = playerRoot.GetChild(i);
            if (transPlayer.gameObject.activeSelf)
            {
                playerTransList.Add(transPlayer);
            }
        }

        //确定本地玩家在此时的座位号
        int localID = NetManager.Instance().userData.userid;
        if (runMode == RunMode.Online)
        {
            localPlayerIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(localID);
        }
        else if (runMode == RunMode.Watch)
        {
            // A watcher has no seat of their own, so the bottom view is centred on a random
            // member.
            localPlayerIndex = Random.Range(0, playerTransList.Count);
        }else if (runMode == RunMode.Replay)
        {
            localPlayerIndex = 0;
        }


        //刷新整体列表
        for (int i = 0; i < playerTransList.Count; i++)
        {
            //确定玩家数据在此时的座位号
            int roomDataIndex = (localPlayerIndex + i) % roomMemberDataList.Count;
            RoomMemberData roomMemberData = roomMemberDataList[roomDataIndex];

            //刷新显示
            Transform transPlayer = playerTransList[i];
            Uno_Player player = transPlayer.GetComponent<Uno_Player>();
            player.RefreshData(roomMemberData, sprSeatNum[roomDataIndex], sprSeatBorder[roomDataIndex]);

            //从地主开始，一直添加
            int list2Index = (i + roomMemberDataList.Count - localPlayerIndex)% roomMemberDataList.Count;
            playerList.Add(playerTransList[list2Index].GetComponent<Uno_Player>());
        }

        // A local index outside the member range is only logged; the loop above still ran with it.
        if (localPlayerIndex < 0 || localPlayerIndex >= roomMemberDataList.Count) {
            Debug.LogWarningFormat("GenerateAllPlayer : {0}", localPlayerIndex);
        }
    } 

    //以此牌的大小来确定谁先
    private void DecideWhoFirstGo()
    {
        // Starts from one before the target because GoNextPlayerTurn steps forward first. Reveal
        // 17 with 4 players gives 1 − 1 = 0, then moves to seat 1.
        curPlayerIndex = (curRevealCardID % playerList.Count) - 1;
        GoNextPlayerTurn();
    }

    //决定谁下一个出牌
    private void TagWho2Go(int nIndex)
    {
        // Marks one seat as active and restarts its countdown. It clears the tips and any
        // drawn-card restriction, and shows the draw button only when the turn is local.
        for (int i = 0; i < playerList.Count; ++i)
        {
            playerList[i].RefreshTurn((i == nIndex), fCountdownTime);
        }
        StopAnimTip();
        transDrawCard = null;
        btnDraw.gameObject.SetActive(nIndex == localPlayerIndex);
        btnJump.gameObject.SetActive(false);
        if (nIndex == localPlayerIndex)
        {
            audioManager.PlaySound(Uno_AudioManager.ClipType.eYourTurn);
            TagBtmCards();
        }
        // Offers UNO only when the local player holds 2 cards and can play one, since playing it
        // leaves a single card.
        if (nIndex == localPlayerIndex
            && playerList[nIndex].cardIDList.Count == 2
            && playerList[nIndex].CouldCastAnyCard()) //玩家仅剩2张牌
        {
            btnUno.gameObject.SetActive(true);
            btnUno.interactable = true;
        }
        else {
            btnUno.gameObject.SetActive(false);
        }
    }

    //轮到谁来质疑
    private void TagWho2Doubt(int nIndex)
    {
        // Like TagWho2Go, but for a challenge decision: it gives the doubter the countdown and
        // hides all action buttons.
        for (int i = 0; i < playerList.Count; ++i)
        {
            playerList[i].RefreshTurn((i == nIndex), fCountdownTime);
        }
        StopAnimTip();
        HideActBtns();

        if (nIndex == localPlayerIndex) { 
            audioManager.PlaySound(Uno_AudioManager.ClipType.eYourTurn);
        }
    }

    //给本轮的牌着色
    private void TagBtmCards()
    {
        // Raises every bottom card that gameData says can be played on the current reveal; the
        // others stay in place.
        for (int i = 0; i < cardsBtmRoot.childCount; ++i)
        {
            Uno_CardInHand cardNow = cardsBtmRoot.GetChild(i).GetComponent<Uno_CardInHand>();
            if (gameData.CouldCastCard(cardNow.GetCardID()))
            {
                cardNow.ChangePos(true);
            }
        }
    }
    
    //隐藏玩家出牌后的操作按钮
    public void HideActBtns()
    {
        btnDraw.gameObject.SetActive(false);
        btnJump.gameObject.SetActive(false);
        btnUno.gameObject.SetActive(false);
    }


    //轮到其他玩家出牌 AI 逻辑
    private IEnumerator GoOtherPlayerTurn()
    {
        // Only local modes run AI turns. It waits 1 s, adds 0.7 s if the AI calls UNO, and then
        // leaves the move to the player's AI_HandleTurn.
        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            yield return wait1Second;
            if (AI_ActUno(curPlayerIndex)) {
                yield return waitDot5Second;
                yield return waitDot2Second;
            }

            playerList[curPlayerIndex].AI_HandleTurn();
        }
    }

    public bool AI_ActUno(int playerIndex)
    {
        // An AI calls UNO when it holds 2 cards and can play one. The local player never calls
        // through this path.
        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            if (playerList[playerIndex].cardIDList.Count == 2
                && playerIndex != localPlayerIndex
                && playerList[playerIndex].CouldCastAnyCard())
            {
                playerList[playerIndex].bUno = true;
                AnimUnoEffect(playerIndex);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 其他玩家出牌  单机版调用 联网版服务器控制
    /// </summary>
    public void CastFromOtherPlayer(int userid, int castCardID)
    {
        // Looks up the seat by userid. An unknown userid matches no seat, so nothing plays.
        for (int j = 0; j < playerList.Count; ++j)
        {
            if (userid == playerList[j].userid)
            {
                audioManager.PlaySound(Uno_AudioManager.ClipType.eCast);
                // The reveal ID and the hand change before the animation, so the card's effect
                // reads the new state when it lands.
                curRevealCardID = castCardID;
                playerList[j].RemoveCardID(castCardID);
                playerList[j].RefreshCardCount();
                AnimOtherPlayerCastCard(j, castCardID);
                break;
            }
        }
    }

    /// <summary>
    /// 本地玩家出牌  单机版调用 联网版服务器控制
    /// </summary>
    /// <param name="transCard"></param>
    public void CastFromLocalPlayer(Transform transCard, int castCardID)
    {
        // Same bookkeeping as CastFromOtherPlayer, but the seat is always localPlayerIndex and the
        // source is the dragged bottom card.
        audioManager.PlaySound(Uno_AudioManager.ClipType.eCast);
        curRevealCardID = castCardID;
        playerList[localPlayerIndex].RemoveCardID(castCardID);
        playerList[localPlayerIndex].RefreshCardCount();
        AnimLocalPlayerCastCard(transCard, curRevealCardID);
    }

    /// <summary>
    /// 请求用户抽牌  单机版调用 联网版服务器控制
    /// </summary>
    public void RequestDrawCard(int userid)
    {
        // Starts the draw for the seat matching userid. Unlike ServerDrawCard it does not check
        // for the local user.
        for (int i = 0; i < playerList.Count; ++i)
        {
            if (userid == playerList[i].userid)
            {
                StartCoroutine(ActOtherPlayerDrawCard(playerList[i].transform, userid));
                break;
            }
        }
    }

    /// <summary>
    /// 其他玩家抽牌  单机版AI 
    /// </summary>
    private IEnumerator ActOtherPlayerDrawCard(Transform trans, int userid)
    {
        // Draws one card and waits 1 s. In local modes the AI then plays the drawn card if it can
        // play anything, calling UNO first when allowed; otherwise the turn passes.
        audioManager.PlaySound(Uno_AudioManager.ClipType.eDraw);
        int cardID = gameData.DrawOneCard();
        AnimDrawOneCard(trans, cardID);
        yield return wait1Second;
        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            Uno_Player player = trans.GetComponent<Uno_Player>();
            if (player.CouldCastAnyCard()) {
                if (AI_ActUno(GetPlayerIndexByUserID(userid))) {
                    yield return waitDot5Second;
                    yield return waitDot2Second;
                }
                CastFromOtherPlayer(userid, cardID);
            }
            else {
                GoNextPlayerTurn();
            }
        }
    }

    private void MovePlayerIndexToNext() {
        // Steps curPlayerIndex by onlyDirection with wrap-around.
        curPlayerIndex = GetNextPlayerIndex();
    }

    private int GetNextPlayerIndex() {
        // Adding the count keeps the sum non-negative before the modulo. With 4 players, index 0
        // and direction −1 give (0 − 1 + 4) % 4 = 3.
        return (curPlayerIndex + onlyDirection + playerList.Count) % playerList.Count;
    } 

    // 到下家的操作
    public void GoNextPlayerTurn()
    {
        // In networked modes the server names the next player through ServerChooseWhoCurGo, so
        // this returns at once.
        if (runMode != RunMode.Single && runMode != RunMode.Tutorial)
        {
            return;
        }

        MovePlayerIndexToNext();
        TagWho2Go(curPlayerIndex);
        // The new current player's UNO flag is reset, so an earlier call does not carry over into
        // this turn.
        playerList[curPlayerIndex].bUno = false;

        if (!IsLocalPlayerTurn())
        {
            StartCoroutine(GoOtherPlayerTurn());
        } else if(runMode == RunMode.Tutorial && tutorial.GetStep() != -1)
        {
            if (tutorial.GetStep() >= 6)
            {
                tutorial.EnterGuide();
            }
            else
            {
                StartCoroutine(DrawTutorial());
            }
        }
    }

    public void RefreshRevealCardColor(Uno_Data.CardType cardType, int color)
    {
        // Only wild cards change sprite by colour; for any other card type the reveal image stays
        // as it is.
        Sprite[] sprList = null;
        switch (cardType)
        {
            case Uno_Data.CardType.eGeneral:
                sprList = sprGeneralColor;
                break;
            case Uno_Data.CardType.eKing:
                sprList = sprKingColor;
                break;
        }
        if (sprList != null)
        {
            imgRevealCard.sprite = sprList[color];
        }
    }

    /// <summary>
    /// Colours the direction arrows from the card's colour. Wild types fall to the default and get
    /// colour index 0.
    /// </summary>
    public void RefreshDirectColor(int cardID)
    {
        Uno_Data.CardType cardType = (Uno_Data.CardType)Uno_Data.GetCardColor(cardID);
        int color = 0;
        switch (cardType)
        {
            case Uno_Data.CardType.eBlue:
                color = 0;
                break;
            case Uno_Data.CardType.eGreen:
                color = 1;
                break;
            case Uno_Data.CardType.eRed:
                color = 2;
                break;
            case Uno_Data.CardType.eYellow:
                color = 3;
                break;
            default:
                break;
        }
        imgDirTop.sprite = sprColorDir[color];
        imgDirBtm.sprite = sprColorDir[color];
    }

    public void RefreshDirect()
    {
        // Direction 1 shows the top arrow as is and the bottom arrow flipped on both axes; −1
        // mirrors both and turns them ±90°.
        if (onlyDirection == 1)
        {
            imgDirTop.transform.localScale = Vector3.one;
            imgDirTop.transform.localRotation = Quaternion.Euler(0, 0, 0);

            imgDirBtm.transform.localScale = new Vector3(-1, -1, 1);
            imgDirBtm.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            imgDirTop.transform.localScale = new Vector3(-1, 1, 1);
            imgDirTop.transform.localRotation = Quaternion.Euler(0, 0, -90);

            imgDirBtm.transform.localScale = new Vector3(-1, 1, 1);
            imgDirBtm.transform.localRotation = Quaternion.Euler(0, 0, 90);
        }
    }


    public void RefreshRemainCardCount(int count)
    {
        // Online always shows the full stack. Other counts are clamped to 0 to 10: 14 shows 10 and
        // −3 shows none. This assumes available has at least ten children.
        if (runMode == RunMode.Online)
        {
            count = 10;
        }
        count = Mathf.Min(count, 10);
        count = Mathf.Max(count, 0);
        for (int i = 0; i < 10; ++i)
        {
            available.GetChild(i).gameObject.SetActive((i < count));
        }
    }

    public bool IsLocalPlayerTurn()
    {
        return localPlayerIndex == curPlayerIndex;
    }

    //单机版中 :当出牌出玩了以后 , 从12个废牌里面合成进去 打乱手牌相关的数据
    public void ShuffleCardsRemain()
    {
        // Hands the reshuffle to gameData.
        gameData.ShuffleCards();
    }

     /// <summary>
    /// 牌特效表现
    /// </summary>
    /// <param name="effect"></param>
    /// <param name="playerIndex">参照位置</param>
    /// <returns></returns>
    private IEnumerator AnimCardEffect(Uno_Data.CardEffect effect,int playerIndex)
    {
        // Places the effect image at the player's seat, grows it to full size, punches it, then
        // hides it after 0.15 s.
        imgCardEffect.sprite = sprEffect[(int)effect];
        imgCardEffect.gameObject.SetActive(true);
        imgCardEffect.transform.localScale = Vector3.one*0.5f;
        imgCardEffect.transform.position = playerList[playerIndex].transform.position;
        Sequence seq = DOTween.Sequence();
        seq.Append(imgCardEffect.transform.DOScale(Vector3.one,0.2f));
        seq.Append(imgCardEffect.transform.DOPunchScale(Vector3.one,0.4f,10,1));
        seq.AppendInterval(0.15f);
        seq.AppendCallback(()=>{
            imgCardEffect.gameObject.SetActive(false);
        });

        // UNO and no-UNO effects return at once; the others hold the caller for 1 s so the draw or
        // skip that follows starts after the effect is seen.
        if (effect != Uno_Data.CardEffect.eUno && effect != Uno_Data.CardEffect.eNoUno)
        {
            yield return wait1Second;
        }
    }

    public void AnimUnoEffect(int playerIndex)
    {
        audioManager.PlaySound(Uno_AudioManager.ClipType.eUno);
        StartCoroutine(AnimCardEffect(Uno_Data.CardEffect.eUno, playerIndex));
    }


    public void AnimNoUnoEffect(int playerIndex)
    {
        audioManager.PlaySound(Uno_AudioManager.ClipType.eNoUno);
        StartCoroutine(AnimCardEffect(Uno_Data.CardEffect.eNoUno, playerIndex));
    }

    //---------------------------教学引导逻辑-----------------------------
    //显示tutoria引导界面
    private void ShowTutorialDlg()
    {
        // The guide panel is opened and reset only in Tutorial mode, from Awake.
        if(runMode == RunMode.Tutorial)
        {
            tutorial.gameObject.SetActive(true);
            tutorial.ResetDlg();
        }
    }

    //触发教学假的发牌动画
    public void StartTutorial()
    {
        // The tutorial deals 3 cards each instead of 7 and skips StartGame, so seats, deck and
        // time limit come from the tutorial setup.
        dealCardCount = 3;
        StartCoroutine(GameLoop());
    }

    public void EndGuideTurn() {
        tutorial.EndGuide();
    }

    /// <summary>
    /// Deals one card to each player without round-start centring, then marks playable cards before
    /// the next guide step, so the arrows point at the right cards.
    /// </summary>
    private IEnumerator DrawTutorial()
    {
        HideActBtns();
        yield return StartCoroutine(AnimDraw7Cards(1, false));
        TagBtmCards();
        tutorial.EnterGuide();
    }

    /// <summary>
    /// Showing the button before reading its position lets the guide arrow point at a visible
    /// button.
    /// </summary>
    public Vector3 GetBtnDrawPos() {
        btnDraw.gameObject.SetActive(true);
        return btnDraw.transform.position;
    }
    /// <summary>
    /// Swaps the draw button for the UNO button so the guide can point at UNO alone.
    /// </summary>
    public Vector3 GetBtnUnoPos()
    {
        btnDraw.gameObject.SetActive(false);
        btnUno.gameObject.SetActive(true);
        return btnUno.transform.position;
    }

    //在uno教学过程中的特殊处理，点了UNO的话这个玩家应当接下3次指令 不点播放动画的话接下来还是玩的操作
    //true表示正常切换下家
    public bool CheckTutorialUnoStep()
    {
        // At tutorial step 8 the turn moves on only after UNO was pressed, which leaves the button
        // non-interactable. Every other case returns true.
        if (runMode == RunMode.Tutorial && tutorial.GetStep() == 8)
        {
            return (!btnUno.IsInteractable());
        }
        return true;
    }

    //保留牌动画
    private void AnimArrangeBtmCard()
    {
        // Lays out the bottom row for the hand size held in the player's card list.
        int handCount = playerList[localPlayerIndex].cardIDList.Count;
        cardsBtmRoot.GetComponent<Uno_CardsBtmController>().ArrangeBtmCard(handCount);
    }

    public int GetLocalPlayerUserID()
    {
        return playerList[localPlayerIndex].userid;
    }

    //摸牌按钮
    public void OnClick_Draw()
    {
        // Watchers and replays cannot act. Locally the draw is made here; online the request goes
        // to the server, which answers through ServerDrawCard.
        if (runMode == RunMode.Watch || runMode == RunMode.Replay) {
            return;
        }
        if (runMode == RunMode.Tutorial)
        {
            tutorial.HideArrow();
        }
        btnDraw.gameObject.SetActive(false);
        if(runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            StartCoroutine(ActLocalPlayerDrawCard());
        }
        else if(runMode == RunMode.Online)
        {
            NetManager.Instance().netSendMsg.uno.Send_ReqDraw();
        }
    }

    /// <summary>
    /// After the draw animation and 0.7 s, a playable card is raised for casting. Otherwise the
    /// turn passes locally, or a pass (−1) is sent online.
    /// </summary>
    private IEnumerator ActLocalPlayerDrawCard()
    {
        audioManager.PlaySound(Uno_AudioManager.ClipType.eDraw);
        int cardID = gameData.DrawOneCard();
        Transform trans = playerList[localPlayerIndex].transform;
        AnimDrawOneCard(trans, cardID, false);
        yield return waitDot5Second;
        yield return waitDot2Second;
        if (gameData.CouldCastCard(cardID))
        {
            int handCount = playerList[localPlayerIndex].cardIDList.Count;
            // The drawn card is the newest in the hand, so it is the child at index handCount − 1
            // of the bottom row.
            Transform tranCard = cardsBtmRoot.GetChild(handCount - 1);

            AfterDrawCard(tranCard);
        }
        else
        {
            if (runMode == RunMode.Single || runMode == RunMode.Tutorial) {
                GoNextPlayerTurn();
            }
            else if (runMode == RunMode.Online) {
                NetManager.Instance().netSendMsg.uno.Send_ReqCast(-1);
            }
        }
    }

    public void AfterDrawCard(Transform tranCard)
    {
        // Lowers all hand cards and raises only the drawn one. Through transDrawCard this limits
        // the cast to that card.
        for (int i = 0; i < cardsBtmRoot.childCount; ++i)
        {
            cardsBtmRoot.GetChild(i).GetComponent<Uno_CardInHand>().ResetPos();
        }
        tranCard.GetComponent<Uno_CardInHand>().ChangePos(true);
        transDrawCard = tranCard;
        btnDraw.gameObject.SetActive(false);
        // After the draw the hand holds 2 or more cards; with exactly 2 the player may call UNO
        // before casting.
        if (playerList[localPlayerIndex].cardIDList.Count == 2)
        {
            btnUno.gameObject.SetActive(true);
            btnUno.interactable = true;
        }
        // The jump button lets the player keep the drawn card and pass instead of casting it.
        btnJump.gameObject.SetActive(true);
    }

    public void OnClick_JumpAfterDraw()
    {
        if (runMode == RunMode.Watch || runMode == RunMode.Replay) {
            return;
        }

        // The tutorial does not allow passing; it shows a hint and leaves the drawn card raised.
        if (runMode == RunMode.Tutorial)
        {
            ShowMessage("请打出黄色卡牌1");
            return;
        }
        // Lowers the drawn card and lifts the cast restriction, then passes the turn locally or
        // sends a pass (−1).
        transDrawCard.GetComponent<Uno_CardInHand>().ChangePos(false);
        transDrawCard = null;
        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            GoNextPlayerTurn();
        }
        else
        {
            NetManager.Instance().netSendMsg.uno.Send_ReqCast(-1);
        }
    }

    private void RunCardFunc(int cardID, int playerIndex)
    {
        // An empty hand ends the game, so no effect runs after the winning card.
        if (CheckGameOver(playerIndex))
            return;

        int color = Uno_Data.GetCardColor(cardID);
        // Coloured cards set the colour to match and branch on value: 10 draws two and skips, 11
        // reverses, 12 skips, and any other value just moves on.
        if (color < (int)Uno_Data.CardType.eGeneral)
        {
            onlyColor = color;
            switch (cardID % 13) {
                case 10:
                    StartCoroutine(Draw2CardsAndSkip(cardID, playerIndex));
                    break;
                case 11:
                    StartCoroutine(MakeDirectReverse(cardID, playerIndex));
                    break;
                case 12:
                    StartCoroutine(MakeNextPlayerSkip(cardID, playerIndex));
                    break;
                default:
                    StartCoroutine(GoColorRound(cardID, playerIndex));
                    break;
            }
        }
        else if (color == (int)Uno_Data.CardType.eGeneral)
        {
            audioManager.PlaySound(Uno_AudioManager.ClipType.eGeneral);
            // A general card goes straight to colour choice; 52 is passed as its card ID.
            ShowChooseColorDlg(playerIndex, 52);
        }
        else if (color == (int)Uno_Data.CardType.eKing)
        {//如果是出的王牌
            audioManager.PlaySound(Uno_AudioManager.ClipType.eKing);
            // Locally the king starts the challenge flow run here; online only the dialog or tip
            // is shown and the server sends the result.
            if (runMode == RunMode.Single || runMode == RunMode.Tutorial)//单机版
            {
                StartCoroutine(RunKingProcedure(playerIndex));
            }
            else//联机版
            {
                ShowDoubtDlg(playerIndex);
            }
        }
    }

    private void ShowDoubtDlg(int castPlayerIndex)
    {
        // The challenge always falls to the next player in the current direction. Their countdown
        // starts and the caster's is cleared.
        int nDoubtPlayerIndex = GetNextPlayerIndex();
        playerList[nDoubtPlayerIndex].SetCountdown(fCountdownTime);
        playerList[castPlayerIndex].ResetCountdown();
        if (nDoubtPlayerIndex == localPlayerIndex) {
            doubtDlg.ShowDlg(localPlayerIndex, castPlayerIndex, onlyColor);
        }
        else {
            AnimTip(nDoubtPlayerIndex, false);
        }
    }

    /// <summary>
    /// Recolours the arrows and applies any no-UNO penalty before passing the turn in local modes.
    /// </summary>
    private IEnumerator GoColorRound(int cardID, int playerIndex)
    {
        RefreshDirectColor(cardID);
        yield return StartCoroutine(CheckNoClickUno(playerIndex));
        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            GoNextPlayerTurn();
        }
    }

    public IEnumerator CheckNoClickUno(int playerIndex)
    {
        // A player left with one card who did not call UNO is shown the no-UNO effect and draws
        // two as penalty.
        if (playerList[playerIndex].cardIDList.Count == 1 && playerList[playerIndex].bUno == false)
        {
            AnimNoUnoEffect(playerIndex);
            yield return waitDot5Second;
            yield return StartCoroutine(Draw2CardsForNoClickUno(playerIndex));
        }
    }

    /// <summary>
    /// The next player in turn order draws two. Locally the index moves onto them first, so
    /// GoNextPlayerTurn passes over them.
    /// </summary>
    private IEnumerator Draw2CardsAndSkip(int cardID, int playerIndex)
    {
        audioManager.PlaySound(Uno_AudioManager.ClipType.eDraw2);
        RefreshDirectColor(cardID);
        int nNextPlayerIndex = GetNextPlayerIndex();
        yield return StartCoroutine(AnimCardEffect(Uno_Data.CardEffect.eDraw2, nNextPlayerIndex));
        yield return StartCoroutine(MakePlayerDrawCards(2, nNextPlayerIndex));
        // The caster's missed-UNO check comes after the victim's draw, so both penalties can
        // happen on one cast.
        yield return StartCoroutine(CheckNoClickUno(playerIndex));
        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            MovePlayerIndexToNext();
            GoNextPlayerTurn();
        }
    }

    private IEnumerator Draw2CardsForNoClickUno(int nPlayerIndex)
    {
        yield return StartCoroutine(MakePlayerDrawCards(2, nPlayerIndex));
    }

    //单机版用
    private IEnumerator RunKingProcedure(int playerIndex)
    {
        // Local challenge flow for a king. A local doubter gets the dialog and answers through
        // DoubtProcedure. An AI doubter waits 1 s and challenges with a 2-in-10 chance, which the
        // tutorial sets to never.
        int nextPlayerIndex = GetNextPlayerIndex();
        TagWho2Doubt(nextPlayerIndex);
        ShowDoubtDlg(playerIndex);
        if (nextPlayerIndex == localPlayerIndex)
        {
            yield return null;
        } else
        {
            yield return wait1Second;
            StopAnimTip();
            bool bDoubt = Random.Range(0, 10) < 2;
            if (runMode == RunMode.Tutorial)
            {
                bDoubt = false;
            }
            int result = GetDoubtResult(bDoubt, playerIndex);
            yield return StartCoroutine(DoubtFunc(result, nextPlayerIndex, playerIndex));
            yield return wait1Second;
        }
    }

    //获取质疑的结果， 参数是 用户选择， 和此次质疑来自于谁
    private int GetDoubtResult(bool bDoubt, int playerIndex)
    {
        // Result codes: 0 means no challenge, 1 a successful challenge because the caster held a
        // card of the current colour, and 2 a failed challenge.
        bool bExist = playerList[playerIndex].ExistSameColorCard(onlyColor);
        if (bDoubt)
        {
            if (bExist)
            {
                return 1;
            }
            return 2;
        }
        return 0;
    }

    //接收并解析本地玩家发出的质疑逻辑相关的信息
    public void DoubtProcedure(bool bDoubt, int nextPlayerIndex, int castPlayerIndex)
    {
        // Locally the result is worked out here from the caster's hand; online only the choice is
        // sent and ServerDoubt brings the result.
        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            int result = GetDoubtResult(bDoubt, castPlayerIndex);
            StartCoroutine(DoubtFunc(result, nextPlayerIndex, castPlayerIndex));
        }
        else
        {
            NetManager.Instance().netSendMsg.uno.Send_ReqDoubt(bDoubt);
        }
    }

    //联机版：接收并解析服务器发来的质疑逻辑相关的信息
    private IEnumerator DoubtFunc(int result, int nextPlayerIndex, int castPlayerIndex)
    {
        // Shows the result text, then applies it. For 0 the doubter draws 4, for 2 the doubter
        // draws 6, and in both the caster chooses a colour; for 1 the caster draws 4 and keeps the
        // current colour.
        string strMsg = string.Empty;
        string strCastName = playerList[castPlayerIndex].GetPlayerName();
        string strDoubtName = playerList[nextPlayerIndex].GetPlayerName();
        switch (result) {
            case 0:
                strMsg = string.Format("不质疑\n抽牌4张", Uno_Data.GetColorString(onlyColor), strCastName, strDoubtName);
                break;
            case 1:
                strMsg = string.Format("质疑成功\n对方罚抽牌4张", Uno_Data.GetColorString(onlyColor), strCastName, strDoubtName);
                break;
            case 2:
                strMsg = string.Format("质疑失败\n罚抽牌6张", Uno_Data.GetColorString(onlyColor), strCastName, strDoubtName);
                break;
        }
        ShowMessage(strMsg);
        playerList[nextPlayerIndex].ResetCountdown();

        // Locally, cases 0 and 2 move the index onto the doubter before the colour choice, so the
        // GoNextPlayerTurn after it skips them. With 4 players, caster 0 and doubter 1, play goes
        // to 2.
        switch (result)
        {
            case 0:
                {
                    yield return StartCoroutine(AnimCardEffect(Uno_Data.CardEffect.eDraw4, nextPlayerIndex));
                    yield return StartCoroutine(MakePlayerDrawCards(4, nextPlayerIndex));
                    if (castPlayerIndex == localPlayerIndex)
                    {
                        yield return waitDot5Second;
                    }
                    TagWho2Go(castPlayerIndex);
                    ShowChooseColorDlg(castPlayerIndex, 53);
                    if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
                    {
                        MovePlayerIndexToNext();
                    }
                    break;
                }
            case 1:
                {
                    yield return StartCoroutine(AnimCardEffect(Uno_Data.CardEffect.eDraw4, castPlayerIndex));
                    yield return StartCoroutine(MakePlayerDrawCards(4, castPlayerIndex));
                    if (castPlayerIndex == localPlayerIndex)
                    {
                        yield return waitDot5Second;
                    }
                    // A successful challenge keeps onlyColor, repaints the king in it, and passes
                    // the turn from the caster to the doubter without a colour choice.
                    RefreshRevealCardColor(Uno_Data.CardType.eKing, onlyColor);//刷新牌色
                    StartCoroutine(GoNextAfterChooseColor(castPlayerIndex));
                    break;
                }
            case 2:
                {
                    yield return StartCoroutine(AnimCardEffect(Uno_Data.CardEffect.eDraw6, nextPlayerIndex));
                    yield return StartCoroutine(MakePlayerDrawCards(6, nextPlayerIndex));
                    if (castPlayerIndex == localPlayerIndex)
                    {
                        yield return waitDot5Second;
                    }
                    TagWho2Go(castPlayerIndex);
                    ShowChooseColorDlg(castPlayerIndex, 53);
                    if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
                    {
                        MovePlayerIndexToNext();
                    }
                    break;
                }
        }
    }

    public void ShowChooseColorDlg(int index, int cardID)
    {
        // Starts the chooser's countdown. Locally it records the player and card type and lets the
        // AI or the local user choose. Online only the local chooser sees the dialog; other seats
        // get the tip.
        HideActBtns();
        playerList[index].SetCountdown(fCountdownTime);

        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            chooseColorDlg.playerIndex = index;
            chooseColorDlg.cardType = (Uno_Data.CardType)Uno_Data.GetCardColor(cardID);
            if (index != localPlayerIndex)
            {
                StartCoroutine(AI_ChooseColor(index));
            }
            else
            {
                chooseColor.gameObject.SetActive(true);
            }
        }
        else
        {
            if (index == localPlayerIndex)
            {
                chooseColorDlg.cardID = cardID;
                chooseColor.gameObject.SetActive(true);
            }
            else
            {
                AnimTip(index, true);
            }
        }
    }

    /// <summary>
    /// Shows the choosing tip, waits 1 s, then picks a random colour 0 to 3 through the dialog's
    /// own click handler, so it follows the same path as a user choice.
    /// </summary>
    private IEnumerator AI_ChooseColor(int index)
    {
        AnimTip(index, true);
        yield return wait1Second;
        chooseColorDlg.OnClick_Choose(Random.Range(0, 4));
    }

    public void PlaySoundClickChooseColor()
    {
        audioManager.PlaySound(Uno_AudioManager.ClipType.eChooseColor);
    }

    public void PlayerSoundClickDoubt(bool bDoubt)
    {
        if (bDoubt)
        {
            audioManager.PlaySound(Uno_AudioManager.ClipType.eChanllenge);
        }
        else
        {
            audioManager.PlaySound(Uno_AudioManager.ClipType.eNoChanllenge);
        }
    }

    public void PlaySoundCountdown(bool bTen)
    {
        if (bTen)
        {
            audioManager.PlaySound(Uno_AudioManager.ClipType.eCountdown10);
        }
        else
        {
            audioManager.PlaySound(Uno_AudioManager.ClipType.eCountdown5);
        }
    }

    //dlg选色结束后的回调
    public void AfterChooseColor(int playerIndex, Uno_Data.CardType cardType, int color)
    {
        // The local chooser sees the colour token fly, which recolours the reveal when it lands;
        // for others it is recoloured at once. The turn follows either way.
        if (playerIndex == localPlayerIndex)
        {
            AnimChooseColorFly(cardType, color);
        } else
        {
            RefreshRevealCardColor(cardType, color);
        }
        StartCoroutine(GoNextAfterChooseColor(playerIndex));
    }

    /// <summary>
    /// Waits 0.5 s, applies any missed-UNO penalty to the chooser, then passes the turn in local
    /// modes.
    /// </summary>
    private IEnumerator GoNextAfterChooseColor(int playerIndex)
    {
        yield return waitDot5Second;
        yield return StartCoroutine(CheckNoClickUno(playerIndex));
        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            GoNextPlayerTurn();
        }
    }

    /// <summary>
    /// Draws nCount cards one by one, 0.2 s apart, through the same fly animation as dealing.
    /// </summary>
    public IEnumerator MakePlayerDrawCards(int nCount, int playerIndex)
    {
        for (int i = 0; i < nCount; ++i)
        {
            audioManager.PlaySound(Uno_AudioManager.ClipType.eDraw);
            int cardID = gameData.DrawOneCard();
            AnimDrawOneCard(playerList[playerIndex].transform, cardID);
            yield return waitDot2Second;
        }
    }

    /// <summary>
    /// Flips onlyDirection before redrawing the arrows and passing, so the next player is found in
    /// the new direction.
    /// </summary>
    private IEnumerator MakeDirectReverse(int cardID, int playerIndex)
    {
        audioManager.PlaySound(Uno_AudioManager.ClipType.eReverse);
        RefreshDirectColor(cardID);
        onlyDirection *= -1;
        RefreshDirect();
        yield return StartCoroutine(CheckNoClickUno(playerIndex));
        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            GoNextPlayerTurn();
        }
    }

    /// <summary>
    /// The skipped player gets the effect mark. Locally the index is set to them so
    /// GoNextPlayerTurn moves past them.
    /// </summary>
    private IEnumerator MakeNextPlayerSkip(int cardID, int playerIndex)
    {
        audioManager.PlaySound(Uno_AudioManager.ClipType.eSkip);
        RefreshDirectColor(cardID);
        int drawPlayerIndex = GetNextPlayerIndex();
        yield return StartCoroutine(AnimCardEffect(Uno_Data.CardEffect.eSkip,drawPlayerIndex));
        yield return StartCoroutine(CheckNoClickUno(playerIndex));
        if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            curPlayerIndex = drawPlayerIndex;
            GoNextPlayerTurn();
        }
    }

    /// <summary>
    /// Messages go through the colour dialog's message box, even when the dialog itself is hidden.
    /// </summary>
    public void ShowMessage(string str) {
        chooseColorDlg.ShowMessage(str);
    }

    /// <summary>
    /// A player with no cards has won. Local modes show the end dialog with a win or lose sound;
    /// networked modes return true and wait for ServerGameEnd.
    /// </summary>
    private bool CheckGameOver(int playerIndex)
    {
        if (playerList[playerIndex].cardIDList.Count == 0)
        {
            if (runMode == RunMode.Single || runMode == RunMode.Tutorial)
            {
                Uno_GameEndDlg dlg = gameEnd.GetComponent<Uno_GameEndDlg>();
                gameEnd.gameObject.SetActive(true);
                if (playerIndex == localPlayerIndex)
                {
                    dlg.Refresh("恭喜你获得了胜利！"); //暂时单机时的情形
                    audioManager.PlaySound(Uno_AudioManager.ClipType.eWin);
                }
                else
                {
                    string strName = playerList[playerIndex].GetPlayerName();
                    dlg.Refresh(string.Format("{0}获得了胜利", strName));
                    audioManager.PlaySound(Uno_AudioManager.ClipType.eLose);
                }

                // The tutorial has no replay: the again button is hidden and the return button is
                // centred.
                if (runMode == RunMode.Tutorial)
                {
                    gameEnd.Find("ButtonAgain").gameObject.SetActive(false);
                    Transform transBtnReturn = gameEnd.Find("ButtonReturn");
                    transBtnReturn.localPosition = new Vector3(0, transBtnReturn.localPosition.y, 0);
                }
                return true;
            } else
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Disables the button at once so a second press does nothing. Locally the flag is set here;
    /// online the server confirms through ServerClickUno.
    /// </summary>
    public void OnClick_Uno()
    {
        if (runMode == RunMode.Watch || runMode == RunMode.Replay) {
            return;
        }
        if (runMode == RunMode.Tutorial)
        {
            tutorial.HideArrow();
        }

        btnUno.interactable = false;
        if(runMode == RunMode.Single || runMode == RunMode.Tutorial)
        {
            playerList[localPlayerIndex].bUno = true;
            AnimUnoEffect(localPlayerIndex);
        } else
        {
            NetManager.Instance().netSendMsg.uno.Send_ReqUno();
        }
    }

    //退出游戏
    public void OnClick_Quit()
    {
        // A watcher leaves the room before the scene changes; the static mode goes back to Online
        // for the hall.
        if (runMode == RunMode.Watch)
        {
            NetManager.Instance().RequestLeaveRoom();
        }
        runMode = RunMode.Online;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Hall");
    }
    
    private void InitOtherColorTipPos()
    {
        // The tip tween list is created here, before any AnimTip or StopAnimTip call can use it.
        seqLoopTipList = new List<Tweener>();
        otherColorTipPathList = new List<Vector3>();
        for (int i = 0; i < colorTip.childCount; ++i)
        {
            otherColorTipPathList.Add(colorTip.GetChild(i).localPosition);
        }
    }

    /// <summary>
    /// Shows the other player's tip at their seat. The choosing tip cycles the colour tokens around
    /// a ring; the challenge tip pulses a question mark from 0.25× to full size.
    /// </summary>
    private void AnimTip(int playerIndex, bool bChooseColor = true)
    {
        // Any earlier looping tip is killed first so tweens do not pile up on the same objects.
        StopAnimTip();
        Transform trans = playerList[playerIndex].transform;
        otherTipRoot.gameObject.SetActive(true);
        colorTip.gameObject.SetActive(bChooseColor);
        imgTipDoubtMark.gameObject.SetActive(!bChooseColor);
        if (bChooseColor)
        {
            playerList[playerIndex].RefreshTip(sprTip[(int)Uno_TipType.eCardChange]);
            colorTip.position = trans.position;
            List<Vector3> paths = new List<Vector3>();
            for (int i = 0; i < colorTip.childCount; ++i)
            {
                paths.Clear();
                for (int j = 0; j < otherColorTipPathList.Count; ++j)
                {
                    // Child i follows the stored positions starting one ahead of its own. With 4
                    // children, child 0 goes 1, 2, 3, 0, so every token moves one place round the
                    // ring in turn.
                    paths.Add(otherColorTipPathList[(i + j + 1) % otherColorTipPathList.Count]);
                }
                colorTip.GetChild(i).localPosition = otherColorTipPathList[i];
                Tweener anim = colorTip.GetChild(i).DOLocalPath(paths.ToArray(), 2f, PathType.Linear, PathMode.Full3D, 10)
                    .SetLoops(-1);
                seqLoopTipList.Add(anim);
            }
        } else
        {
            playerList[playerIndex].RefreshTip(sprTip[(int)Uno_TipType.eQuestion]);
            imgTipDoubtMark.transform.position = trans.position;
            imgTipDoubtMark.transform.localScale = Vector3.one * 0.25f;
            Tweener anim = imgTipDoubtMark.transform.DOScale(Vector3.one * 1f, 0.6f)
                .SetLoops(-1);
            seqLoopTipList.Add(anim);
        }
    }

    /// <summary>
    /// Hides the tip root and every seat's tip, and kills all looping tweens before emptying the
    /// list.
    /// </summary>
    private void StopAnimTip()
    {
        otherTipRoot.gameObject.SetActive(false);
        for (int i = 0; i < playerList.Count; ++i)
        {
            playerList[i].HideTip();
        }
        for (int i = 0; i < seqLoopTipList.Count; ++i)
        {
            seqLoopTipList[i].Kill();
        }
        seqLoopTipList.Clear();
    }

    /// <summary>
    /// With no drawn card pending, any card may be cast; after a draw, only the drawn card may.
    /// </summary>
    public bool IsDrawCard(Transform transCard)
    {
        if (transDrawCard == null)
        {
            return true;
        }
        return transCard == transDrawCard;
    }
    public void OnClick_Mic()
    {
        // The icon follows the on or off state returned by the toggle.
        if (GVoiceController.Instance().SwitchMic())
        {
            imgMic.sprite = sprMicOn;
        }
        else
        {
            imgMic.sprite = sprMicOff;
        }
    }

    public void OnClick_Speaker()
    {
        if (GVoiceController.Instance().SwitchSpeaker())
        {
            imgSpeaker.sprite = sprSpeakerOn;
        }
        else
        {
            imgSpeaker.sprite = sprSpeakerOff;
        }
    }

    public void OnClick_Chat()
    {
        string sceneParentName = CommonFunc.GetChatParentPathInScene();
        CommonFunc.ShowChatDlg(sceneParentName);
    }

    //卡牌滑动时检测如果划出手牌在最末尾处才会有效
    public Vector3 GetBtmCardPos(int index) {
        // Returns Vector3.zero for an index outside the bottom row.
        if (index < 0 || index >= cardsBtmRoot.childCount)
        {
            return Vector3.zero;
        }
        return cardsBtmRoot.GetChild(index).position;
    }

    private void RefreshSpeakerStatus()
    {
        // Pairs playerList[i] with room member i; this holds because ServerSyncPlayerList keeps
        // playerList in room order.
        List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;

        for(int i = 0; i < playerList.Count; ++i)
        {
            if(i < roomMemberDataList.Count)
                playerList[i].RefreshSpeakerStatus(roomMemberDataList[i].speakStatus);
        }
    }

    public void ServerChooseWhoCurGo(int userid)
    {
        // Each Server* handler returns early while playerList is still empty, so server messages
        // before seating are dropped.
        if (playerList.Count == 0) {
            return;
        }
        // If no seat matches userid, curPlayerIndex keeps its old value.
        for (int i = 0; i < playerList.Count; ++i)
        {
            if (playerList[i].userid == userid)
            {
                curPlayerIndex = i;
                break;
            }
        }
        roundCount++;
        // The UNO flag must be reset before TagWho2Go, whose own checks follow.
        playerList[curPlayerIndex].bUno = false;//此处需提前 
        TagWho2Go(curPlayerIndex);
    }

    /// <summary>
    /// A cast of −1 (a pass) is ignored. Otherwise gameData's card list is replaced with the
    /// server's IDs before the cast animation and any draws it triggers.
    /// </summary>
    public void ServerCastCard(int userid, int cardID, List<int> drawCardIDList)
    {
        if (cardID == -1 || playerList.Count == 0)
        {
            return;
        }
        gameData.ClearCardIDList();
        for (int i = 0; i < drawCardIDList.Count; i++)
        {
            gameData.PushOneCardFromServer(drawCardIDList[i]);
        }

        // For the local player the card waiting on the server is used. Without one, the bottom row
        // is searched for a card with the cast ID.
        if(userid == playerList[localPlayerIndex].userid) {
            Uno_CardInHand card = localAnimCardWaitForServer;
            localAnimCardWaitForServer = null;
            if (card == null) {
                cardsBtmController.ArrangeBtmCard(playerList[localPlayerIndex].cardIDList.Count);
                for (int i = 0; i < cardsBtmRoot.childCount; ++i) {
                    card = cardsBtmRoot.GetChild(i).GetComponent<Uno_CardInHand>();
                    if (cardID == card.GetCardID())
                    {
                        break;
                    }
                }
            }
            // The search leaves the last child in card when nothing matches, so the ID is checked
            // again before casting.
            if (card == null || card.GetCardID() != cardID) {
                Debug.LogWarningFormat("ServerCastCard : local {0}", cardID);
                return;
            }
            CastFromLocalPlayer(card.transform, cardID);
        }
        else {
            CastFromOtherPlayer(userid, cardID);
        }
    }
    /// <summary>
    /// Loads the single server-chosen card into gameData, then plays the local or remote draw flow
    /// for it.
    /// </summary>
    public void ServerDrawCard(int userid, int cardID)
    {
        if (playerList.Count == 0) {
            return;
        }
        gameData.ClearCardIDList();
        gameData.PushOneCardFromServer(cardID);

        if (userid == playerList[localPlayerIndex].userid) {
            StartCoroutine(ActLocalPlayerDrawCard());
        }
        else {
            RequestDrawCard(userid);
        }
    }

    public void ServerChooseColor(int userid, int color, int cardID)
    {
        if (playerList.Count == 0) {
            return;
        }
        // Colours outside 0 to 3 are logged and dropped.
        if (color < 0 || color > 3)
        {
            Debug.LogWarningFormat("ServerChooseColor : userid {0}, color {1}", userid, color);
            return;
        }
        StopAnimTip();

        chooseColor.gameObject.SetActive(false);

        int index = GetPlayerIndexByUserID(userid);
        string strMsg = chooseColorDlg.GetChooseMsg(index, color);
        ShowMessage(strMsg);

        onlyColor = color;
        // The arrows are recoloured from a card ID built as color × 13, as in AnimRevealFirstCard.
        RefreshDirectColor(color * 13);
        Uno_Data.CardType cardType = (Uno_Data.CardType)Uno_Data.GetCardColor(cardID);
        AfterChooseColor(index, cardType, color);
    }

    /// <summary>
    /// Returns the seat index for a userid, or −1 when no seat matches.
    /// </summary>
    private int GetPlayerIndexByUserID(int userid)
    {
        for (int i = 0; i < playerList.Count; ++i)
        {
            if (playerList[i].userid == userid)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Closes the challenge dialog and loads the penalty draws before running the same DoubtFunc as
    /// local play. Unknown users are logged and the rest is skipped.
    /// </summary>
    public void ServerDoubt(int result, int doubtUserid, int castUserid, List<int> drawCardIDList)
    {
        if (playerList.Count == 0) {
            return;
        }
        doubtDlg.gameObject.SetActive(false);

        gameData.ClearCardIDList();
        for (int i = 0; i < drawCardIDList.Count; i++)
        {
            gameData.PushOneCardFromServer(drawCardIDList[i]);
        }


        StopAnimTip();
        int castIndex = GetPlayerIndexByUserID(castUserid);
        int doubtIndex = GetPlayerIndexByUserID(doubtUserid);
        if (castIndex == -1 || doubtIndex == -1)
        {
            Debug.LogWarningFormat("ServerDoubt, userid not exist: {0}, {1}", doubtUserid, castUserid);
            return;
        }
        StartCoroutine(DoubtFunc(result, doubtIndex, castIndex));
    }

    /// <summary>
    /// Sets the UNO flag and plays the effect on the first seat matching userid.
    /// </summary>
    public void ServerClickUno(int userid)
    {
        if (playerList.Count == 0) {
            return;
        }
        for (int i = 0; i < playerList.Count; ++i)
        {
            if (playerList[i].userid == userid)
            {
                playerList[i].bUno = true;
                AnimUnoEffect(i);
                break;
            }
        }
    }

    /// <summary>
    /// A userid of −1 or an unknown seat returns early. Otherwise the penalty card IDs are added to
    /// gameData without clearing it first.
    /// </summary>
    public void ServerUnoDrawCards(int userid, List<int> drawCardIDList)
    {
        if (playerList.Count == 0) {
            return;
        }
        if (userid == -1)
        {
            return;
        }
        int castIndex = GetPlayerIndexByUserID(userid);
        if (castIndex == -1)
        {
            Debug.LogWarningFormat("ServerPunishNoUno, userid not exist: {0}", userid);
            return;
        }

        for (int i = 0; i < drawCardIDList.Count; i++)
        {
            gameData.PushOneCardFromServer(drawCardIDList[i]);
        }
    }

    /// <summary>
    /// Stops the music; the first result entry decides the sound, a win if it is the local user.
    /// Then the shared game-over dialog opens with the round count.
    /// </summary>
    public void ServerGameEnd(List<PlayerGameResult> list)
    {
        if (playerList.Count == 0) {
            return;
        }

        audioManager.StopBackgroundMusic();
        if (list.Count > 0)
        {
            if (list[0].userid == NetManager.Instance().userData.userid) {
                audioManager.PlaySound(Uno_AudioManager.ClipType.eWin);
            }
            else {
                audioManager.PlaySound(Uno_AudioManager.ClipType.eLose);
            }
        }
        CommonFunc.ShowGameOverDlg("/Canvas", (runMode == RunMode.Online), roundCount, list);
    }

    /// <summary>
    /// Rebuilds a running game after a reconnect. Seats must be synced first so the current user
    /// can be found, then the hands, reveal card, arrows and any open choice or challenge are
    /// restored.
    /// </summary>
    public void ServerSyncData(NetRecvMsgUno.Uno_GameRecoverData recover)
    {
        ResetBtnsVisible();
        ServerSyncPlayerList();

        fCountdownTime = (float)NetManager.Instance().userData.curRoomData.timeOut;
        
        roundCount = recover.roundNum;
        curRevealCardID = recover.revealCardID;
        onlyColor = recover.color;
        onlyDirection = recover.direct;
        curPlayerIndex = GetPlayerIndexByUserID(recover.curUserID);

        playerList[curPlayerIndex].bUno = recover.bUno;//切换回来Uno标记丢失

        for (int i = 0; i < recover.playerDataList.Count; i++)
        {
            NetRecvMsgUno.Uno_NetDrawCards draw = recover.playerDataList[i];
            for (int j = 0; j < playerList.Count; j++)
            {
                if (draw.userid == playerList[j].userid)
                {
                    // Each hand is replaced, not merged, so cards from before the reconnect are
                    // not counted twice.
                    playerList[j].cardIDList.Clear();
                    for (int k = 0; k < draw.cardList.Count; k++)
                    {
                        playerList[j].cardIDList.Add(draw.cardList[k]);
                    }
                    break;
                }
            }
        }
        imgRevealCard.sprite = GetSpriteByCardID(recover.revealCardID);

        //底部手牌
        List<int> handCardIDList = playerList[localPlayerIndex].cardIDList;
        // Bottom cards are rebuilt by 1-based position, reusing existing children where present,
        // then laid out in one pass.
        for (int i = 0; i < handCardIDList.Count; ++i)
        {
            GameObject cardNow = GenerateOneBtmCard(i + 1);
            
            Uno_CardInHand cardInHand = cardNow.GetComponent<Uno_CardInHand>();
            cardInHand.Init(handCardIDList[i], GetSpriteByCardID(handCardIDList[i]));
        }
        cardsBtmController.ArrangeBtmCard(handCardIDList.Count);
        TagWho2Go(curPlayerIndex);
        // The countdown resumes from the server's time left, not the full limit that TagWho2Go
        // just set.
        playerList[curPlayerIndex].SetCountdown(recover.timeLeft);

        RefreshDirect();
        RefreshDirectColor(recover.revealCardID);
        RefreshRevealCardColor((Uno_Data.CardType)Uno_Data.GetCardColor(recover.revealCardID), recover.color);

        //恢复特殊阶段界面效果
        NetRecvMsgUno.Uno_Status status = (NetRecvMsgUno.Uno_Status)recover.curMsgCode;
        switch (status)
        {
            // A pending colour choice reopens for a general card (52); for a king (53) the
            // challenge stage reopens instead.
            case NetRecvMsgUno.Uno_Status.UNOSTATUS_ARRANGE_COLOR: {
                    if (recover.revealCardID == 52)
                    {
                        ShowChooseColorDlg(curPlayerIndex, recover.revealCardID);
                    }
                    else if (recover.revealCardID == 53)
                    {
                        ShowDoubtDlg(curPlayerIndex);
                    }
                    break;
                }
            // A king that timed out in the colour stage goes back to the colour choice.
            case NetRecvMsgUno.Uno_Status.UNOSTATUS_COLOR_CAST_TIMEOUT:
                {
                    if (recover.revealCardID == 53)
                    {
                        ShowChooseColorDlg(curPlayerIndex, recover.revealCardID);
                    }
                    break;
                }
            // A draw that timed out restores the drawn card as the only castable card, taking it
            // as the last card in the hand.
            case NetRecvMsgUno.Uno_Status.UNOSTATUS_DRAW_TIMEOUT: {
                    int handCount = playerList[localPlayerIndex].cardIDList.Count;
                    Transform tranCard = cardsBtmRoot.GetChild(handCount - 1);
                    AfterDrawCard(tranCard);
                    break;
                }
            default:
                break;
        }
    }


    /// <summary>
    /// Falls back to (Screen.width, Screen.height, 0) when no seat has the userid.
    /// </summary>
    private Vector3 GetPlayerPosByUserID(int userid) {
        for (int i = 0; i < playerList.Count; ++i)
        {
            if (playerList[i].userid == userid) {
                return playerList[i].transform.position;
            }
        }
        return new Vector3(Screen.width, Screen.height, 0);
    }

    /// <summary>
    /// Both ends of the gift flight come from seat positions by userid.
    /// </summary>
    public void PlayGiftAnim(ReceiveGiftData receiveGiftData) {
        Vector3 targetPos = GetPlayerPosByUserID(receiveGiftData.targetuserid);
        Vector3 sendPos = GetPlayerPosByUserID(receiveGiftData.userid);
        GiftAnimUtil.Instance().PlayReceiveGiftAnim(sendPos, targetPos, receiveGiftData.giftid);
    }

    public void StartSendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        // Without the sibling gift panel no send animation plays.
        Transform imgGift = transform.parent.Find("ImageGift");
        if(imgGift == null)
        {
            return;
        }

        Vector3 targetPos = GetPlayerPosByUserID(receiveGiftData.targetuserid);
        GiftDlg giftDlg = imgGift.GetComponent<GiftDlg>();
        // The button path is built from the clicked index: index 3 gives
        // BoomGiftInfo/ImageGiftInfos/Gift3/Button3.
        string strTemp = string.Format("BoomGiftInfo/ImageGiftInfos/Gift{0}/Button{0}", giftDlg.btn_click_index);

        Transform transGiftIcon = imgGift.transform.Find(strTemp).transform;
        GiftAnimUtil.Instance().PlaySendGiftAnim(transGiftIcon.position, targetPos, receiveGiftData.giftid);
    }

    /// <summary>
    /// Matches every room member to seats by userid and updates each matching seat's offline mark.
    /// </summary>
    public void RefreshAllMembersOffLine()
    {
        RoomMemberData roomMemberData = null;
        List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
        for (int i = 0; i < roomMemberDataList.Count; ++i)
        {
            roomMemberData = roomMemberDataList[i];
            for(int j = 0; j < playerList.Count; ++j)
            {
                if(playerList[j].userid == roomMemberData.userid)
                {
                    playerList[j].RefreshOffline(roomMemberData.offLine);
                }
            }
        }
    }

}
