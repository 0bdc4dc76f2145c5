/*
 * Sets up and runs the table UI for a Dominion card game scene from data already held in the
 * Dominion_Data and NetManager singletons. Awake fits the canvas and, when supply data and a
 * Dominion receive handler are present, runs Recv_InitGameData once to pick the run mode (AI,
 * replay, networked player or spectator) and to set the voice, give-up, return and chat buttons.
 * It then builds the supply piles and either restores a reconnecting player's hand at once or
 * shows the deck, clears it and deals the opening hand through a coroutine. Dealing ends in
 * StartTurn, which picks the turn buttons. OnDestroy resets the receive handler and the shared
 * data and sets the run mode back to Net.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System;
using System.Linq;
using System.Collections;

/// <summary>
/// Depends on a CanvasScaler and a Dominion_Animation on the same object and on named children such
/// as UIRoot, the card roots and the PlayerShowRoot seats; Transform.Find returns null for a
/// missing path, so a renamed child makes the following calls throw.
/// </summary>
public class Dominion_GameProcedure : MonoBehaviour {

    /// <summary>
    /// Mic button images, swapped to match the mic state whenever it is read or toggled.
    /// </summary>
    [SerializeField]
    Sprite sprSpeakOff;
    [SerializeField]
    Sprite sprSpeakOn;
    /// <summary>
    /// Speaker button images, swapped the same way for the speaker state.
    /// </summary>
    [SerializeField]
    Sprite sprLouderOff;
    [SerializeField]
    Sprite sprLouderOn;

    /// <summary>
    /// Seat badge for the viewed player; every other seat gets sprSeatNumImgOther in
    /// RefreshMembers.
    /// </summary>
    public Sprite sprSeatNumImgMe;
    public Sprite sprSeatNumImgOther;

    /// <summary>
    /// Dialog prefab handed to Dominion_ConfirmController by both the give-up and the return
    /// handlers.
    /// </summary>
    [SerializeField]
    GameObject panelConfirmPrefab;

    /// <summary>
    /// Shown in AI mode and in networked rooms of at most two members, hidden otherwise.
    /// </summary>
    [SerializeField]
    GameObject giveUpBtn;
    /// <summary>
    /// Shown only in spectator mode.
    /// </summary>
    [SerializeField]
    GameObject returnBtn;

    [Space]
    public GameObject[]     cardPrefabs;
    [Space]
    public Sprite[]         NumberSprites;

    /// <summary>
    /// Set at the start of Recv_InitGameData so the table is built at most once per component
    /// instance.
    /// </summary>
    bool isInit = false;

    /// <summary>
    /// FitScreen runs before StartGame so the scaler is set before any card or seat is laid out.
    /// </summary>
    void Awake()
    {
        FitScreen();

        StartGame();

        Dominion_AudioManager.Instance().PlayGameStartMusic();
    }

    /// <summary>
    /// 适配屏幕，18:9及以上的屏幕按高度适配
    /// </summary>
    void FitScreen()
    {
        // A 2160x1080 screen gives 2.0 and switches to height matching; 1920x1080 gives about 1.78
        // and keeps the scaler's value from the scene.
        if (Screen.width * 1.0f / Screen.height >= 1.8f)//18:9
        {
            this.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
        }
    }

    /// <summary>
    /// Public entry that only forwards to InitUI.
    /// </summary>
    public void StartGame()
    {
        InitUI();
    }

    /// <summary>
    /// Hands RefreshSpeakerStatus to the voice controller so seat speaking icons can be refreshed
    /// from there.
    /// </summary>
    private void Start()
    {
        GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
    }

    public void InitUI()
    {
        // The replay flag is captured here because Recv_InitGameData sets the run mode again and
        // may overwrite it.
        bool isPlayVideo = false;
        if (Dominion_Data.runMode == Dominion_RunMode.PlayVideo)
        {
            isPlayVideo = true;
        }

        if (!isInit)
        {
            // An empty action supply list means game data has not arrived yet, and then this call
            // builds nothing.
            if (Dominion_Data.Instance().actioncards.Count > 0)
            {
                // Only runs when the current game handler is a NetRecvMsgDominion; its
                // MessageEndCallback becomes the callback run after the opening hand is dealt.
                NetRecvMsgDominion netRecvMsgDominion = null; if ((NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgDominion)) netRecvMsgDominion = ((NetRecvMsgDominion)NetManager.Instance().netRecvMsg.gameRecvMsg); if (((netRecvMsgDominion != null)))
                {
                    Recv_InitGameData(netRecvMsgDominion.MessageEndCallback, Dominion_Data.Instance().isRecoverGame, isPlayVideo);
                }
            }
        }
    }

    /// <summary>
    /// 初始化游戏数据 收到消息才能开始游戏
    /// </summary>
    /// <param name="initDataCallback">回调</param>
    /// <param name="isRecoverGame">是否是断线重连，默认为否</param>
    public void Recv_InitGameData(System.Action initDataCallback = null, bool isRecoverGame = false, bool isPlayVideo = false)
    {
        // A repeated call returns here, leaving the table already built.
        if (isInit == true)
            return;

        isInit = true;
        Transform UIRootTrans = transform.Find("UIRoot");
        Transform speakButton = UIRootTrans.Find("ButtonSpeak");
        Transform louderButton = UIRootTrans.Find("ButtonLouder");

        // Button images are first matched to the current mic and speaker state; the mode checks
        // below may change them again.
        if (GVoiceController.Instance())
        {
            if (GVoiceController.Instance().GetMicStatus())
            {
                speakButton.GetComponent<Image>().sprite = sprSpeakOn;
            }
            else
            {
                speakButton.GetComponent<Image>().sprite = sprSpeakOff;
            }


            if (GVoiceController.Instance().GetSpeakerStatus())
            {
                louderButton.GetComponent<Image>().sprite = sprLouderOn;
            }
            else
            {
                louderButton.GetComponent<Image>().sprite = sprLouderOff;
            }
        }
        
        // A player record with userid 0 marks a match against the robot, the same id InitAIGameUI
        // reads for seat 1. Voice is turned off and its buttons hidden because AI matches allow no
        // speaking.
        if (Dominion_Data.Instance().GetPlayerDataWithUserid(0) != null)
        {
            Dominion_Data.runMode = Dominion_RunMode.AI;
            giveUpBtn.SetActive(true);
            returnBtn.SetActive(false);

            if (GVoiceController.Instance().GetMicStatus())
            {
                GVoiceController.Instance().SwitchMic();
                speakButton.GetComponent<Image>().sprite = sprSpeakOff;
            }
            if (GVoiceController.Instance().GetSpeakerStatus())
            {
                GVoiceController.Instance().SwitchSpeaker();
                louderButton.GetComponent<Image>().sprite = sprLouderOff;
            }

            speakButton.gameObject.SetActive(false);
            louderButton.gameObject.SetActive(false);

        }
        // This check comes after the AI check, so a replay that also has a userid 0 record still
        // ends in PlayVideo mode.
        if (isPlayVideo)
        {
            Dominion_Data.runMode = Dominion_RunMode.PlayVideo;
            giveUpBtn.SetActive(false);
            returnBtn.SetActive(false);

            // The replay follows the local user when they took part, and otherwise the first room
            // member; GetPlayerIndex returns -1 for a user who is not a player.
            int nIndex = Dominion_Data.GetPlayerIndex(NetManager.Instance().userData.userid);
            RoomMemberData roomData;
            if ( nIndex!= -1)
            {
                roomData = NetManager.Instance().userData.roomMemberDataList[nIndex];
            }
            else
            {
                roomData = NetManager.Instance().userData.roomMemberDataList[0];
            }

            Dominion_Data.Instance().watchUserid = roomData.userid;

            speakButton.gameObject.SetActive(false);
            louderButton.gameObject.SetActive(false);

        }
        else
        {
            // A room member who is not in an AI match becomes a networked player; anyone else
            // outside AI becomes a spectator. In AI mode neither branch runs, so the AI settings
            // above stay.
            RoomMemberData roomData = NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid);
            if (roomData != null && Dominion_Data.runMode != Dominion_RunMode.AI)
            {
                Dominion_Data.runMode = Dominion_RunMode.Net;
                returnBtn.SetActive(false);
                // With 2 members give-up is offered; with 3 or 4 it is hidden.
                if (NetManager.Instance().userData.roomMemberDataList.Count <= 2)
                {
                    giveUpBtn.SetActive(true);
                }
                else
                {
                    giveUpBtn.SetActive(false);
                }

                speakButton.gameObject.SetActive(true);
                louderButton.gameObject.SetActive(true);
            }
            else if (Dominion_Data.runMode != Dominion_RunMode.AI)
            {
                Dominion_Data.runMode = Dominion_RunMode.Watch;

                // Spectators start by following the first room member, stored as both the current
                // and the next watched user.
                RoomMemberData nextRoomData = NetManager.Instance().userData.roomMemberDataList[0];
                Dominion_Data.Instance().watchUserid = nextRoomData.userid;
                Dominion_Data.Instance().nextwatchUserid = nextRoomData.userid;

                giveUpBtn.SetActive(false);
                returnBtn.SetActive(true);

                // The mic is forced off but the voice buttons stay visible; OnClick_Mic refuses to
                // turn it back on in this mode.
                if (GVoiceController.Instance().GetMicStatus())
                {
                    GVoiceController.Instance().SwitchMic();
                }
                speakButton.GetComponent<Image>().sprite = sprSpeakOff;
                speakButton.gameObject.SetActive(true);
                louderButton.gameObject.SetActive(true);

            }
        }
        
        Transform infoRoot = UIRootTrans.Find("Infos");
        infoRoot.gameObject.SetActive(true);

        Transform chatTrans = UIRootTrans.Find("ButtonChat");
        // Chat is shown in every mode except replay.
        chatTrans.gameObject.SetActive(Dominion_Data.runMode == Dominion_RunMode.Net || Dominion_Data.runMode == Dominion_RunMode.Watch || Dominion_Data.runMode == Dominion_RunMode.AI);

        // Each supply row is built from a code list and a count list that are read by the same
        // index.
        CreateCard(Dominion_Data.Instance().actioncards, Dominion_Data.Instance().actioncardsnum, "PurchaseCardRoot", WarCardPosition.Purchase, true);
        CreateCard(Dominion_Data.Instance().goldcards, Dominion_Data.Instance().goldcardsnum, "CashCardRoot", WarCardPosition.Cash, true);
        CreateCard(Dominion_Data.Instance().pointcards, Dominion_Data.Instance().pointcardsnum, "ScoreCardRoot", WarCardPosition.Score, true);
        // Reconnect path: the offline markers are refreshed, the viewed player's current hand is
        // dealt and the turn starts at once. Only the fresh-start path passes initDataCallback on.
        if (isRecoverGame)
        {
            Dominion_Data.Instance().isRecoverGame = false;
            RefreshAllMembersOffLine();

            // In spectator and replay modes the watched user's cards are shown instead of the
            // local user's. The same choice is repeated in ClearHandCard, FirstDealCards,
            // DealCards and RefreshMembers.
            int nUserid = NetManager.Instance().userData.userid;
            if (Dominion_Data.runMode == Dominion_RunMode.Watch || Dominion_Data.runMode == Dominion_RunMode.PlayVideo)
            {
                nUserid = Dominion_Data.Instance().watchUserid;
            }

            Transform tranReadyRoot = this.GetComponent<Dominion_Animation>().transReadyRoot;
            tranReadyRoot.GetComponent<Dominion_ReadyController>().ChangeReadyCardRoot(nUserid);
            CreatePlayerCard(Dominion_Data.Instance().GetPlayerDataWithUserid(nUserid).handCardList, "HandCardRoot", WarCardPosition.Hand, true);
            StartTurn();
        }
        else
        {
            // Fresh start: the acting player's whole deck is laid out at once without animation,
            // and the coroutine clears it and deals the real hand afterwards.
            CreatePlayerCard(Dominion_Data.Instance().NowActionPlayerData.allCardList, "HandCardRoot", WarCardPosition.Hand, false);
            StartCoroutine(ClearHandCard(initDataCallback));
        }       
        // Runs in both paths right after card creation. On a fresh start this happens before the
        // coroutine's two-second wait is over.
        RefreshMembers();
        Dominion_Animation animation = transform.GetComponent<Dominion_Animation>();
        animation.InitQueueList();
    }

    /// <summary>
    /// Leaves the laid-out deck on screen for two seconds, then has the animation clear it toward
    /// the Ready position with FirstDealCards as its completion step.
    /// </summary>
    IEnumerator ClearHandCard(System.Action callBack)
    {
        yield return new WaitForSeconds(2.0f);
        //让手牌消失
        this.GetComponent<Dominion_Animation>().ClearHandCard(() => FirstDealCards(callBack), true, WarCardPosition.Ready);

        // BeforeChangeReadyCard is called once the ClearHandCard call returns and does not wait
        // for the completion callback.
        int nUserid = NetManager.Instance().userData.userid;
        if (Dominion_Data.runMode == Dominion_RunMode.Watch || Dominion_Data.runMode == Dominion_RunMode.PlayVideo)
        {
            nUserid = Dominion_Data.Instance().watchUserid;
        }
        Transform tranReadyRoot = this.GetComponent<Dominion_Animation>().transReadyRoot;
        tranReadyRoot.GetComponent<Dominion_ReadyController>().BeforeChangeReadyCard(nUserid);
    }

    /// <summary>
    /// Switches the ready area to the viewed user and deals their hand with the draw animation.
    /// When dealing finishes, the caller's callback runs first and then StartTurn.
    /// </summary>
    void FirstDealCards(System.Action callback)
    {
        int nUserid = NetManager.Instance().userData.userid;
        if (Dominion_Data.runMode == Dominion_RunMode.Watch || Dominion_Data.runMode == Dominion_RunMode.PlayVideo)
        {
            nUserid = Dominion_Data.Instance().watchUserid;
        }

        Transform tranReadyRoot = this.GetComponent<Dominion_Animation>().transReadyRoot;
        tranReadyRoot.GetComponent<Dominion_ReadyController>().ChangeReadyCardRoot(nUserid);
        CreatePlayerCard(Dominion_Data.Instance().GetPlayerDataWithUserid(nUserid).handCardList, "HandCardRoot", WarCardPosition.Hand, true, () =>
        {
            if (callback != null)
            {
                callback();
            }
            StartTurn();
        }
        );

    }

    /// <summary>
    /// Deals the viewed player's current hand the same way as the opening deal but does not start a
    /// turn. It does nothing when that player has no record.
    /// </summary>
    public void DealCards(System.Action dealCardsCallback = null)
    {
        int nUserid = NetManager.Instance().userData.userid;
        if (Dominion_Data.runMode == Dominion_RunMode.Watch || Dominion_Data.runMode == Dominion_RunMode.PlayVideo)
        {
            nUserid = Dominion_Data.Instance().watchUserid;
        }

        Transform tranReadyRoot = this.GetComponent<Dominion_Animation>().transReadyRoot;
        tranReadyRoot.GetComponent<Dominion_ReadyController>().ChangeReadyCardRoot(nUserid);
        PlayerData playerData = Dominion_Data.Instance().GetPlayerDataWithUserid(nUserid);
        if (playerData != null)
        {
            CreatePlayerCard(playerData.handCardList, "HandCardRoot", WarCardPosition.Hand, true, dealCardsCallback);
        }
    }

    /// <summary>
    /// Marks the acting player in the UI and, when input is open, sets the hand to the play state
    /// and picks the turn buttons from the hand's content.
    /// </summary>
    void StartTurn()
    {
        Dominion_Animation animation = transform.GetComponent<Dominion_Animation>();

        Dominion_UIRootController uiRootCtrl = animation.transUIRoot.GetComponent<Dominion_UIRootController>();
        uiRootCtrl.ChangeTurn(Dominion_Data.Instance().NowActionUserid);

        if (Dominion_Data.Instance().isOpenInteraction)
        {
            Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.StartTurn);
            CommonFunc.ShowMessage("该你执行动作了", 1.0f);
            animation.handCtrl.HandCardStatus = HandCardStatus.DaPai;

            //检测玩家手牌中是否有动作牌和钱币牌
            bool bActionCard = Dominion_Data.Instance().CheckPlayerHasActionCard(Dominion_Data.Instance().NowActionUserid);
            bool bGoldCard = Dominion_Data.Instance().CheckPlayerHasGoldCard(Dominion_Data.Instance().NowActionUserid);
            // A hand with no action card goes straight to refreshing the buyable cards.
            if (bActionCard == false)
            {
                animation.RefreshBuyCard();
            }

            // Button choice, traced: with an action card and actionNum 2, only end-action is
            // shown. With an action card, actionNum 0 and a coin card, auto-play-coins and end-buy
            // are shown. With neither actions left nor coins, only end-buy is shown.
            if (bActionCard == true)
            {
                if (Dominion_Data.Instance().actionNum > 0)
                {
                    Buttons[] btns = new Buttons[] {
                        Buttons.JieShuXingDong};
                    uiRootCtrl.ChangeButtons(btns);
                }
                else if (bGoldCard == true)
                {
                    Buttons[] btns = new Buttons[] {
                    Buttons.ZiDongDaChuQianBi,
                    Buttons.JieShuGouMai
                };
                    uiRootCtrl.ChangeButtons(btns);
                }
                else
                {
                    Buttons[] btns = new Buttons[] { Buttons.JieShuGouMai };
                    uiRootCtrl.ChangeButtons(btns);
                }
            }
            else
            {
                // Without action cards, auto-play-coins is offered only while purchases remain, so
                // a hand of coins with buyNum 0 shows just end-buy.
                if (bGoldCard == true && Dominion_Data.Instance().buyNum > 0)   //购买数量大于0的时候才显示购买钱币指引
                {
                    Buttons[] btns = new Buttons[] {
                    Buttons.ZiDongDaChuQianBi,
                    Buttons.JieShuGouMai
                };
                    uiRootCtrl.ChangeButtons(btns);
                }
                else
                {
                    Buttons[] btns = new Buttons[] { Buttons.JieShuGouMai };
                    uiRootCtrl.ChangeButtons(btns);
                }
            }
        }
        else
        {
            // Outside an open turn the hand is set to the out-of-turn state and no buttons are
            // changed.
            animation.handCtrl.HandCardStatus = HandCardStatus.OutTurn;
        }
    }

    /// <summary>
    /// Linear scan where the first exact name match wins; it returns null when no prefab matches,
    /// and the Instantiate calls below then throw.
    /// </summary>
    public GameObject GetCardPrefab(string cardName)
    {
        foreach (GameObject obj in cardPrefabs)
        {
            if (obj.name == cardName)
            {
                return obj;
            }
        }
        return null;
    }

    /// <summary>
    /// Builds one supply pile object per code, with its count taken from cardNumArray at the same
    /// index; a count list shorter than the code list throws when it runs out.
    /// </summary>
    public void CreateCard(List<int> cardCodeArray, List<int> cardNumArray, string rootName, WarCardPosition position, bool bAnswerInput=false)
    {
        for (int i = 0; i < cardCodeArray.Count; i++)
        {
            int cardCode = cardCodeArray[i];
            string cardName = Dominion_Func.GetCardEnName(cardCode);

            GameObject newCard = GameObject.Instantiate(GetCardPrefab(cardName));
            //为了解决重名，按照代码的英文命名
            newCard.name = cardName;
            // Supply cards are shown face up using the card's small image.
            newCard.transform.Find("back").gameObject.SetActive(false);
            Dominion_Card cardCtrl = newCard.GetComponentInChildren<Dominion_Card>();
            Image img = cardCtrl.transform.Find("CardImage").GetComponent<Image>();
            img.sprite = cardCtrl.smallSprite;

            // worldPositionStays false keeps the prefab's local layout under the pile root.
            newCard.transform.SetParent(transform.Find(rootName), false);
            newCard.GetComponentInChildren<Dominion_Card>().warPosition = position;
            newCard.GetComponentInChildren<Dominion_Card>().CardNum = cardNumArray[i];
            newCard.GetComponentInChildren<Dominion_Card>().bAnswerInput = bAnswerInput;
        }
    }

    /// <summary>
    /// With fold true the animation draws the cards for NowActionUserid and calls the callback when
    /// it finishes, and rootName is not used. With fold false the cards are placed at once and the
    /// callback runs before this method returns.
    /// </summary>
    public void CreatePlayerCard(List<int> cardCodeArray, string rootName, WarCardPosition position, bool fold = true, System.Action creatPlayerCardCallback = null, bool bAnswerInput = false)
    {
        Transform root = transform.Find(rootName);

        if (fold == true)
        {
            GetComponent<Dominion_Animation>().ChouPai(cardCodeArray, creatPlayerCardCallback, null, Dominion_Data.Instance().NowActionUserid);
        }
        else
        {
            Dominion_HandCardController handCardCtrl = GetComponentInChildren<Dominion_HandCardController>();
            // Slots are computed for this many cards and also stored on the hand controller, so
            // laying out the shown-card area replaces the stored hand slots too.
            List<Vector3> vListPos = handCardCtrl.Positions = handCardCtrl.getPosition(cardCodeArray.Count);
            for (int i = 0; i < cardCodeArray.Count; i++)
            {
                int cardCode = cardCodeArray[i];
                string cardName = Dominion_Func.GetCardEnName(cardCode);

                GameObject newCard = GameObject.Instantiate(GetCardPrefab(cardName));
                //为了解决重名，按照代码的英文命名
                newCard.name = cardName;

                newCard.transform.SetParent(root, false);
                // Each card laid out here is a single card, unlike a supply pile, which carries a
                // count.
                newCard.GetComponentInChildren<Dominion_Card>().CardNum = 1;
                newCard.GetComponentInChildren<Dominion_Card>().warPosition = position;
                newCard.GetComponentInChildren<Dominion_Card>().bAnswerInput = bAnswerInput;

                Transform tran = newCard.GetComponentInChildren<Dominion_Card>().transform;
                // The last two children of the card object are hidden, so every card prefab needs
                // at least two children there.
                int nImageType = tran.childCount;
                tran.GetChild(nImageType - 1).gameObject.SetActive(false);
                tran.GetChild(nImageType - 2).gameObject.SetActive(false);

                RectTransform rt = newCard.GetComponent<RectTransform>();
                // Every card is forced to the hand cell size whatever size its prefab has.
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Dominion_HandCardController.CELL_SIZE.x);
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Dominion_HandCardController.CELL_SIZE.y);
                // The slot values are applied as world positions.
                rt.SetPositionAndRotation(vListPos[i], Quaternion.identity);
            }
            if (creatPlayerCardCallback != null)
            {
                creatPlayerCardCallback();
            }
        }
    }

    /// <summary>
    /// 用于断线重连后添加公开手牌区域的牌
    /// </summary>
    public void RecoverCreateShownRootCard()
    {
        // Reconnect helper: an empty shown list returns at once; otherwise the acting player's
        // shown cards are placed without animation.
        if (Dominion_Data.Instance().NowActionPlayerData.shownCardList.Count == 0)
        {
            return;
        }

        CreatePlayerCard(Dominion_Data.Instance().NowActionPlayerData.shownCardList, "ShownCardRoot", WarCardPosition.Shown, false);
    }

    /// <summary>
    /// Same setup as an unanimated hand card but with no size, position or input flag set; the
    /// caller places and uses the returned object.
    /// </summary>
    public GameObject CreateSingleCard(int cardCode, string rootName, WarCardPosition position)
    {
        Transform root = transform.Find(rootName);
        string cardName = Dominion_Func.GetCardEnName(cardCode);

        GameObject newCard = GameObject.Instantiate(GetCardPrefab(cardName));
        //为了解决重名，按照代码的英文命名
        newCard.name = cardName;

        newCard.transform.SetParent(root, false);
        newCard.GetComponentInChildren<Dominion_Card>().CardNum = 1;
        newCard.GetComponentInChildren<Dominion_Card>().warPosition = position;


        Transform tran = newCard.GetComponentInChildren<Dominion_Card>().transform;
        int nImageType = tran.childCount;
        tran.GetChild(nImageType - 1).gameObject.SetActive(false);
        tran.GetChild(nImageType - 2).gameObject.SetActive(false);

        return newCard;
    }

    // 新手引导数据,用于前面新手引导不需要发请求， 那么设置一下模拟数据
    private void InitDataForGuide()
    {
        // Fills the supply with 10 action piles of 10, 3 coin piles and 4 point piles. It also
        // makes one player with a 5-card hand and a 10-card deck, with two room members and the
        // first of them acting.
        int[] actioncards = new int[10]
        {
        101,102,103,104,105,106,107,108,109,110
        };
        Dominion_Data.Instance().actioncards = new List<int>(actioncards);

        int[] actioncardsnum = new int[10]
        {
        10,10,10,10,10,10,10,10,10,10
        };
        Dominion_Data.Instance().actioncardsnum = new List<int>(actioncardsnum);

        int[] goldcards = new int[3]
        {
        129,128,127
        };
        Dominion_Data.Instance().goldcards = new List<int>(goldcards);

        int[] goldcardsnum = new int[3]
        {
        30,40,46
        };
        Dominion_Data.Instance().goldcardsnum = new List<int>(goldcardsnum);

        int[] pointcards = new int[4]
        {
        132,131,130,133
        };
        Dominion_Data.Instance().pointcards = new List<int>(pointcards);

        int[] pointcardsnum = new int[4]
        {
        8,8,8,10
        };
        Dominion_Data.Instance().pointcardsnum = new List<int>(pointcardsnum);

        PlayerData playerData = new PlayerData();
        int[] myhandcardlist = new int[5]
        {
        127,127,127,130,130
        };

        playerData.handCardList = new List<int>(myhandcardlist);

        // The player and room member lists are appended to rather than replaced, so a second call
        // adds more entries.
        Dominion_Data.Instance().allPlayerData.Add(playerData);
        // The chained assignment gives the local user and the new player record the same id.
        NetManager.Instance().userData.userid = playerData.userid = -100000;
        RoomMemberData roomData = new RoomMemberData();
        roomData.userid = NetManager.Instance().userData.userid;
        RoomMemberData roomData1 = new RoomMemberData();
        roomData1.userid = -200000;

        NetManager.Instance().userData.roomMemberDataList.Add(roomData);
        NetManager.Instance().userData.roomMemberDataList.Add(roomData1);
        Dominion_Data.Instance().NowActionUserid = -100000;

        int[] mycards = new int[10]
        {
        127,130,130,130,130,127,127,130,130,130
        };
        Dominion_Data.Instance().NowActionPlayerData.allCardList = new List<int>(mycards);
    }

    //把测试数据放到这里
    private void InitDataForTest()
    {
        // Same shape as the guide data but with other pile sizes and a 62-card hand made of the
        // same 31 codes twice, so a large hand is laid out.
        int[] actioncards = new int[10]
        {
        101,102,103,104,105,106,107,108,109,110
        };
        Dominion_Data.Instance().actioncards = new List<int>(actioncards);

        int[] actioncardsnum = new int[10]
        {
        10,10,10,10,10,10,10,10,10,10
        };
        Dominion_Data.Instance().actioncardsnum = new List<int>(actioncardsnum);

        int[] goldcards = new int[3]
        {
        129,128,127
        };
        Dominion_Data.Instance().goldcards = new List<int>(goldcards);

        int[] goldcardsnum = new int[3]
        {
        15,16,17
        };
        Dominion_Data.Instance().goldcardsnum = new List<int>(goldcardsnum);

        int[] pointcards = new int[4]
        {
        132,131,130,133
        };
        Dominion_Data.Instance().pointcards = new List<int>(pointcards);

        int[] pointcardsnum = new int[4]
        {
        11,12,13,14
        };
        Dominion_Data.Instance().pointcardsnum = new List<int>(pointcardsnum);

        PlayerData playerData = new PlayerData();
        int[] myhandcardlist = new int[62]
        {
            101,102,103,104,104,105,105,106,106,107,107,108,108,109,109,110,111,112,113,114,115,116,117,118,119,120,121,122,123,124,125,
            101,102,103,104,104,105,105,106,106,107,107,108,108,109,109,110,111,112,113,114,115,116,117,118,119,120,121,122,123,124,125
        };
        playerData.handCardList = new List<int>(myhandcardlist);

        Dominion_Data.Instance().allPlayerData.Add(playerData);
        NetManager.Instance().userData.userid = playerData.userid = -100000;
        RoomMemberData roomData = new RoomMemberData();
        roomData.userid = NetManager.Instance().userData.userid;
        RoomMemberData roomData1 = new RoomMemberData();
        roomData1.userid = -200000;

        NetManager.Instance().userData.roomMemberDataList.Add(roomData);
        NetManager.Instance().userData.roomMemberDataList.Add(roomData1);
        Dominion_Data.Instance().NowActionUserid = -100000;

        int[] mycards = new int[10]
        {
        127,130,130,130,130,127,127,130,130,130
        };
        Dominion_Data.Instance().NowActionPlayerData.allCardList = new List<int>(mycards);
    }

    /// <summary>
    /// Seat i shows room member i: each seat is switched on and given its badge, name, VIP mark,
    /// score, opponent card backs, discard pile and avatar. Seats past the member count are then
    /// hidden, and the robot seat is filled in AI mode.
    /// </summary>
    void RefreshMembers()
    {
        List<RoomMemberData> roomDataList = NetManager.Instance().userData.roomMemberDataList;

        RoomMemberData roomData = null;
        for (int i = 0; i < roomDataList.Count; i++)
        {
            Transform player = transform.Find(string.Format("UIRoot/Players/ImagePlayer{0}", i));
            player.gameObject.SetActive(true);
            Transform nickName = transform.Find(string.Format("UIRoot/Players/TextPlayer{0}", i));
            nickName.gameObject.SetActive(true);
            Transform avatar = transform.Find(string.Format("UIRoot/Players/Avatar{0}", i));
            avatar.gameObject.SetActive(true);


            Transform playerShow = transform.Find(string.Format("PlayerShowRoot/ImagePlayer{0}", i));
            playerShow.gameObject.SetActive(true);

            roomData = roomDataList[i];


            int userid = NetManager.Instance().userData.userid;
            if (Dominion_Data.runMode == Dominion_RunMode.Watch || Dominion_Data.runMode == Dominion_RunMode.PlayVideo)
            {
                userid = Dominion_Data.Instance().watchUserid;
            }

            // Only the seat of the viewed user (local or watched) gets the "me" badge.
            Image imgSeatNum = player.Find("ImageNum").GetComponent<Image>();
            if (roomData.userid == userid)
            {
                imgSeatNum.sprite = sprSeatNumImgMe;
            }
            else
            {
                imgSeatNum.sprite = sprSeatNumImgOther;
            }

            Text t = nickName.Find("NickRoot/TextName").GetComponent<Text>();
            t.text = roomData.nickName;

            GameObject vipImage = nickName.Find("NickRoot/Image").gameObject;
            vipImage.SetActive(roomData.isvip);
            
            PlayerData playerData = Dominion_Data.Instance().GetPlayerDataWithUserid(roomData.userid);
            // The score line is written only when the member has a player record.
            if (playerData != null)
            {
                t = nickName.Find("TextScore").GetComponent<Text>();
                t.text = string.Format("得分: {0}", playerData.pointNum);
            }

            Dominion_Animation animation = transform.GetComponent<Dominion_Animation>();
            animation.InstantiatePlayerCard(roomData.userid, playerData.handCardList.Count);
            animation.ChangeAbandonCardWithUserid(roomData.userid);

            if (avatar.gameObject.activeSelf)
            {
                CircleImage circleImage = avatar.GetComponent<CircleImage>();
                AsyncImageDownload asyncImage = transform.Find("UIRoot/Players").GetComponent<AsyncImageDownload>();
                asyncImage.SetAsyncCircleImage(roomData.iconUrl, circleImage);
            }
        }

        RoomData curRoomData = NetManager.Instance().userData.curRoomData;
        // A room id of 0 or less returns here, before unused seats are hidden and before the AI
        // seat is set up.
        if (curRoomData.roomid <= 0)
            return;

        // With 2 members seats 2 and 3 are hidden; in AI mode seat 1 is skipped because the robot
        // takes it.
        for (int i = roomDataList.Count; i < 4; i++)
        {
            if (Dominion_Data.runMode == Dominion_RunMode.AI && i == 1)
            {
                continue;
            }
            Transform player = transform.Find(string.Format("UIRoot/Players/ImagePlayer{0}", i));
            player.gameObject.SetActive(false);
            Transform nickName = transform.Find(string.Format("UIRoot/Players/TextPlayer{0}", i));
            nickName.gameObject.SetActive(false);
            Transform avatar = transform.Find(string.Format("UIRoot/Players/Avatar{0}", i));
            avatar.gameObject.SetActive(false);


            Transform playerShow = transform.Find(string.Format("PlayerShowRoot/ImagePlayer{0}", i));
            playerShow.gameObject.SetActive(false);
        }
        if (Dominion_Data.runMode == Dominion_RunMode.AI)
        {
            InitAIGameUI();
        }
    }


    /// <summary>
    /// Fills seat 1 for the robot from the userid 0 player record, with a fixed name and a fixed
    /// avatar image, and builds its card backs and discard pile like any other seat.
    /// </summary>
    void InitAIGameUI()
    {
        Transform player = transform.Find(string.Format("UIRoot/Players/ImagePlayer{0}", 1));
        player.gameObject.SetActive(true);
        Transform nickName = transform.Find(string.Format("UIRoot/Players/TextPlayer{0}", 1));
        nickName.gameObject.SetActive(true);
        Transform avatar = transform.Find(string.Format("UIRoot/Players/Avatar{0}", 1));
        avatar.gameObject.SetActive(true);


        Transform playerShow = transform.Find(string.Format("PlayerShowRoot/ImagePlayer{0}", 1));
        playerShow.gameObject.SetActive(true);

        
        Text t;
        t = nickName.Find("NickRoot/TextName").GetComponent<Text>();
        t.text = "机器人";


        int userid = 0;
        PlayerData playerData = Dominion_Data.Instance().GetPlayerDataWithUserid(userid);
        if (playerData != null)
        {
            t = nickName.Find("TextScore").GetComponent<Text>();
            t.text = string.Format("得分: {0}", playerData.pointNum);
        }

        CircleImage circleImage = avatar.GetComponent<CircleImage>();
        AsyncImageDownload asyncImage = transform.Find("UIRoot/Players").GetComponent<AsyncImageDownload>();
        string url = "http://game-assets.example/icon/base.png";
        asyncImage.SetAsyncCircleImage(url, circleImage);

        Dominion_Animation animation = transform.GetComponent<Dominion_Animation>();
        animation.InstantiatePlayerCard(userid, playerData.handCardList.Count);
        animation.ChangeAbandonCardWithUserid(userid);
    }

    /// <summary>
    /// Switches on seat i for member i but finds the offline marker through the member's looked-up
    /// index. An index outside 0 to 4 ends the loop, so later members are not updated.
    /// </summary>
    public void RefreshAllMembersOffLine()
    {
        List<RoomMemberData> roomDataList = NetManager.Instance().userData.roomMemberDataList;
        RoomMemberData roomData = null;
        
        for (int i = 0; i < roomDataList.Count; i++)
        {
            roomData = roomDataList[i];

            int nIndex = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(roomData.userid);
            if (nIndex < 0 || nIndex > 4)
            {
                break;
            }

            Transform player = transform.Find(string.Format("UIRoot/Players/ImagePlayer{0}", i));
            player.gameObject.SetActive(true);
            Transform offLine = transform.Find(string.Format("UIRoot/Players/ImagePlayer{0}/OffLine", nIndex));
            offLine.gameObject.SetActive(roomData.offLine);
        }

        // The robot seat is always shown online.
        if (Dominion_Data.runMode == Dominion_RunMode.AI)
        {
            Transform player = transform.Find(string.Format("UIRoot/Players/ImagePlayer{0}", 1));
            player.gameObject.SetActive(true);
            Transform offLine = transform.Find(string.Format("UIRoot/Players/ImagePlayer{0}/OffLine", 1));
            offLine.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// For seats 0 to 3 the speaking icon is set to the member's speakStatus, and only when it
    /// differs; seats with no member are left unchanged.
    /// </summary>
    public void RefreshSpeakerStatus()
    {
        List<RoomMemberData> roomDataList = NetManager.Instance().userData.roomMemberDataList;
        Transform playersRoot = transform.Find("UIRoot/Players");

        Transform parent = null;
        Transform louder = null;
        for (int i = 0; i < 4; i++)
        {
            parent = playersRoot.Find(string.Format("ImagePlayer{0}", i));
            louder = parent.Find("ImageLouder");

            if (i < roomDataList.Count)
            {
                if (roomDataList[i].speakStatus != louder.gameObject.activeSelf)
                {
                    louder.gameObject.SetActive(roomDataList[i].speakStatus);
                }
            }
        }
    }

    /// <summary>
    /// After confirmation, a user who is a player sends a give-up request, and anyone else is sent
    /// straight back to the hall.
    /// </summary>
    public void GiveUp()
    {
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        Dominion_ConfirmController.CreateWithContentAndAction(ConfirmType.Giveup, panelConfirmPrefab, delegate
        {
            int index = Dominion_Data.GetPlayerIndex(NetManager.Instance().userData.userid);
            if (index != -1)
            {
                NetManager.Instance().netSendMsg.dominion.Send_Giveup();
            }
            else
            {
                // Data and run mode are reset before leaving the room so the next table starts
                // from Net mode with empty data.
                Dominion_Data.Instance().ResetData();
                Dominion_Data.runMode = Dominion_RunMode.Net;
                NetManager.Instance().RequestLeaveRoom();
                SceneManager.LoadScene("Hall");
            }
        });
    }

    /// <summary>
    /// Spectator exit: after confirmation it resets the data, leaves the room and loads the hall
    /// scene.
    /// </summary>
    public void ReturnBtnClick()
    {
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        Dominion_ConfirmController.CreateWithContentAndAction(ConfirmType.Return, panelConfirmPrefab, delegate
        {
            Dominion_Data.Instance().ResetData();
            Dominion_Data.runMode = Dominion_RunMode.Net;
            NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
        });
    }

    /// <summary>
    /// Speaking is refused in spectator, replay and AI modes. Otherwise the value returned by
    /// SwitchMic is taken as the new mic state for the icon.
    /// </summary>
    public void OnClick_Mic()
    {
        if (Dominion_Data.runMode == Dominion_RunMode.Watch)
        {
            CommonFunc.ShowMessage("旁观玩家不能发言");
            return;
        }
        if (Dominion_Data.runMode == Dominion_RunMode.PlayVideo)
        {
            CommonFunc.ShowMessage("播放战报不能发言");
            return;
        }
        if (Dominion_Data.runMode == Dominion_RunMode.AI)
        {
            CommonFunc.ShowMessage("人机对战不能发言");
            return;
        }
        Transform speakTrans = transform.Find("UIRoot/ButtonSpeak");

        if (speakTrans == null)
        {
            return;
        }

        if (GVoiceController.Instance().SwitchMic())
        {
            speakTrans.GetComponent<Image>().sprite = sprSpeakOn;
        }
        else
        {
            speakTrans.GetComponent<Image>().sprite = sprSpeakOff;
        }
    }

    /// <summary>
    /// Has no mode check, so spectators can also toggle the speaker; the value returned by
    /// SwitchSpeaker sets the icon.
    /// </summary>
    public void OnClick_Louder()
    {
        Transform louderTrans = transform.Find("UIRoot/ButtonLouder");
        if (louderTrans == null)
        {
            return;
        }

        if (GVoiceController.Instance().SwitchSpeaker())
        {
            louderTrans.GetComponent<Image>().sprite = sprLouderOn;
        }
        else
        {
            louderTrans.GetComponent<Image>().sprite = sprLouderOff;
        }
    }
    

    /// <summary>
    /// Clears the receive handler and the shared game data and sets the mode back to Net, so a
    /// later table does not start with this game's state.
    /// </summary>
    private void OnDestroy()
    {
        NetRecvMsgDominion netRecvMsgDominion = null; if ((NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgDominion)) netRecvMsgDominion = ((NetRecvMsgDominion)NetManager.Instance().netRecvMsg.gameRecvMsg); if (((netRecvMsgDominion != null)))
        {
            netRecvMsgDominion.Reset();
        }

        Dominion_Data.Instance().ResetData();
        Dominion_Data.runMode = Dominion_RunMode.Net;
    }
}
