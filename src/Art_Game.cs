/*
 * Runs the table scene of a turn-based card auction game. Server events arrive through the OnRecv*
 * callbacks and move the scene through its phases: dealing, choosing cards to put up, bidding, the
 * hammer fall with its money transfers, and the season-end scoring. A seat-sorted players array is
 * kept beside panelPlayers so that index i of one always matches index i of the other. Shared
 * fields carry state between the phases: the current auctioneers, the highest public bid, the
 * first-bid flag and the static run mode. OnRecvGameDataSyn rebuilds the whole view from a
 * recovery snapshot, and the button handlers send the local choices to NetManager.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Art_Game : MonoBehaviour, INetRecvMsgArtCallback
{
    [SerializeField]
    Art_PanelBidLandDialog panelBidLandDialog;

    [SerializeField]
    Art_PanelFixedBidDialog panelFixedBidDialog;

    [SerializeField]
    public Art_PanelLandProgress panelLandProgress;

    [SerializeField]    
    Art_PanelVoice panelVoice;

    [SerializeField]
    Art_PanelTable panelTable;

    [SerializeField]
    PanelCalculateGoldHint panelCalculateGoldHint = null;

    [SerializeField]
    UnityEngine.UI.Button btnHitCard = null;

    [SerializeField]
    UnityEngine.UI.Button btnUnionSkip = null;

    [SerializeField]
    Image imageGameSeason = null;

    /// <summary>
    /// Seat panels in screen order. InitPanelPlayerInfo trims this list to the player count, and
    /// from then on panelPlayers[i] shows players[i].
    /// </summary>
    [SerializeField]
    public List<Art_PanelPlayerInfo> panelPlayers;

    [SerializeField]
    public Art_SlideView slideView;

    [SerializeField]
    Transform watchPosition = null;

    /// <summary>
    /// Seat-ordered copy of the player list, built by SortPlayersBySelfSeatnum. When the local user
    /// is seated they sit at index 0. When they are not found among the room members, each player
    /// sits at the index equal to their seat number.
    /// </summary>
    public Art_PlayerInfo[] players = null;
    /// <summary>
    /// Signature of the callback that OnRecvConfirmBidPriceByPublic calls with the new price when a
    /// player other than the local user bids publicly.
    /// </summary>
    public delegate void EventUpdatePriceByPublicBid(int price);

    /// <summary>
    /// Slot 0 is written by UpdateAuctorFlag_Master and slot 1 by UpdateAuctorFlag_Assist.
    /// AnimPlayCardFinish reads slot 0 so that the earlier master can be demoted to assist.
    /// </summary>
    private int[] currentAuctors = new int[2] { -1, -1 };  //当前第一出卡人，第二出卡人，若为-1则不是第一出卡人或第二出卡人   
    /// <summary>
    /// Written by ShowPanelBidPricesByBidingMap and ShowPanelBidPrice. It is reset to 0 two seconds
    /// after a hammer fall and at season end. OnRecvConfirmBidPriceByPublic compares the local
    /// user's own bids against it.
    /// </summary>
    private int currentHighestPrice = 0;   //记录当前by_public类型最高价
    
    /// <summary>
    /// Cached component for Instance(). OnDestroy clears it so a reloaded scene looks the object up
    /// again.
    /// </summary>
    private static Art_Game instance = null;
    /// <summary>
    /// Countdown in seconds that GetCountDownTime and RecoverStartCountDownTime use for offline
    /// members in place of the room timeout.
    /// </summary>
    public static int ACTION_TIMEOUT_OFFLINE = 10;
    public EventUpdatePriceByPublicBid eventUpdatePriceByPublicBid = null;
    /// <summary>
    /// Static, so it outlives scene loads. SetRunMode changes it and IsRunMode tests it.
    /// </summary>
    private static RunMode runMode = RunMode.Online;
    /// <summary>
    /// Set true once OnRecvGameDataSyn has rebuilt the scene. OnApplicationPause sets it false on
    /// pause, and also on resume after the game is over.
    /// </summary>
    public static bool gameScenceFine = false;
    public Art_ResourceRoot resourceRoot;
    /// <summary>
    /// Once true, resuming the app no longer triggers a recovery request.
    /// </summary>
    private bool isGameOver = false;
    /// <summary>
    /// Suppresses the bid sound for the first price event of each auction. OnRecvBidLandComplete
    /// sets it true again.
    /// </summary>
    private bool isBidFirst = true;

    /// <summary>
    /// Lazily finds the GameObject named "Game" and caches its component. It returns null while no
    /// such object exists.
    /// </summary>
    public static Art_Game Instance()
    {
        if (instance == null)
            if (GameObject.Find("Game") != null)
                instance = GameObject.Find("Game").GetComponent<Art_Game>();
        return instance;
    }

    void Awake()
    {
        // Keeps the Unity player running while the window is unfocused, so network events are
        // still processed.
        Application.runInBackground = true;
        isGameOver = false;
        // Caches this component as the singleton before the init calls below reach other code that
        // may ask for Instance().
        Instance();
        InitGamePanel();
        InitVoiceModule();

        // The tutorial guide stays visible only in Tutorial mode.
        if (runMode != RunMode.Tutorial)
        {
            Art_GameGuide.Instance().Dismiss();
        }
    }

    void PlayGameBgMusic()
    {
        Art_AudioManager.Instance.PlayBackGroundSound();
    }

    void Start()
    {
        // Starts the background music one second after Start through Unity's string-based Invoke.
        Invoke("PlayGameBgMusic", 1);
    }

    /// <summary>
    /// On resume (isPause false) of a running game, the current state is requested again from the
    /// server. A pause, or a resume after game over, only clears gameScenceFine.
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        if (!isPause && !isGameOver)
        {
            NetManager.Instance().RecoverGame();
        }
        else
            gameScenceFine = false;
    }

    void OnDestroy()
    {
        instance = null;

        // Tears down the animation manager along with the scene.
        Art_AnimManager.Instance.Destroy();
    }

    #region game init
    public void InitVoiceModule()
    {        
        panelVoice.UpdateVoiceStates();
    }

    /// <summary>
    /// Resets every panel to its empty state. Awake calls it, and OnRecvGameDataSyn calls it first
    /// so the recovered data can be applied to a clean view.
    /// </summary>
    public void InitGamePanel()
    {
        Art_CardHelper.Instance().Init();

        foreach (Art_PanelPlayerInfo panelPlayerInfo in panelPlayers)
        {
            panelPlayerInfo.Dismiss();
        }

        panelBidLandDialog.IintPanelBidDialog();
        panelFixedBidDialog.Dismiss();
        panelLandProgress.InitPanelProgress();
        Art_PanelEmoji.Instance().Dismiss();
        InitRoomTitle();
        DismissButton();     
        // The season icon starts at season 1. Later season events and recovery replace it.
        imageGameSeason.sprite = Art_SpriteManager.Instance().GetGameSeasonIcom(1); 
    }

    /// <summary>
    /// Writes the room id into the title text under Canvas. It does nothing when roomid is 0 or
    /// negative.
    /// </summary>
    private void InitRoomTitle()
    {
        RoomData roomData = NetManager.Instance().userData.curRoomData;
        if (roomData.roomid > 0)
        {
            Transform canvasTransform = GameObject.Find("Canvas").transform;
            Text textTitle = canvasTransform.Find("RoomTitile/TitleID/TextID").GetComponent<Text>();
            textTitle.text = roomData.roomid.ToString();
        }
    }

    /// <summary>
    /// 以自己的座位为起点排序玩家
    /// </summary>
    /// <param name="players">玩家数据</param>
    Art_PlayerInfo[] SortPlayersBySelfSeatnum(List<Art_PlayerInfo> players)
    {
        // Stays 0 when the local user is not in the room member list, so seat numbers are used
        // unshifted as indices.
        int selfSeatnum = 0;
        Art_PlayerInfo[] sortPlayerInfo = new Art_PlayerInfo[players.Count];
        if (players == null || players.Count <= 0)
            return sortPlayerInfo;

        foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            if (NetManager.Instance().userData.userid == roomMemberData.userid)
            {
                selfSeatnum = roomMemberData.seatNum;
                break;
            }
        }

        // Rotates seats so the local seat lands at index 0. Example with 4 players and self at
        // seat 2: seat 0 gives 4+0-2=2, seat 1 gives 3, seat 2 gives 0, and seat 3 gives 1.
        for (int i = 0; i < players.Count; i++)
        {
            int index = 0;
            if (players[i].seatnum < selfSeatnum)
                index = players.Count + players[i].seatnum - selfSeatnum;
            else if (players[i].seatnum > selfSeatnum)
                index = players[i].seatnum - selfSeatnum;
            else if (players[i].seatnum == selfSeatnum)
                index = 0;
            // Seat numbers are expected to be 0..Count-1 and unique. Two players with the same
            // seat write the same slot, which leaves another slot null.
            sortPlayerInfo[index] = players[i];
        }
        return sortPlayerInfo;
    }

    /// <summary>
    /// Returns the index in players of any player id, or -1 when players is empty or the id is
    /// not seated.
    /// </summary>
    int GetIndexByPlayerId(int playerId)
    {
        int Index = -1;
        if (players != null && players.Length > 0)
        {
            // Linear scan that stops at the first matching id.
            for (int i = 0; i < players.Length; i++)
            {
                if (playerId == players[i].playerId)
                {
                    Index = i;
                    break;
                }
            }
        }
        return Index;
    }

    /// <summary>
    /// Returns the local user's entry, or null when the user is only watching.
    /// </summary>
    public Art_PlayerInfo GetPlayerSelfInfo()
    {
        int index = GetIndexByPlayerId(NetManager.Instance().userData.userid);
        if (index < 0 || index >= players.Length)
            return null;
        return players[index];     
    }

    /// <summary>
    /// Handles the initial deal. It clears buttons, table and progress, rebuilds the seat panels,
    /// plays the deal animation and sets the season icon. An empty or null list changes nothing.
    /// </summary>
    public void OnRecvInitPlayerInfo(int nextPlayerId, List<Art_PlayerInfo> list, int season)
    {
        if (list == null || list.Count <= 0)
            return;      

        DismissButton();
        panelTable.DismissContent();
        panelLandProgress.InitPanelProgress();
        InitPanelPlayerInfo(list);

        // A non-seated user gets the deal animation with no hand cards. A seated user is at
        // players[0] after sorting, so that entry's hand is dealt.
        if (GetIndexByPlayerId(NetManager.Instance().userData.userid) == -1)
        {
            PlayHandoutCardAnim(season, nextPlayerId, null);
        }
        else
        {
            PlayHandoutCardAnim(season, nextPlayerId, players[0].handCard);
        }
        imageGameSeason.sprite = Art_SpriteManager.Instance().GetGameSeasonIcom(season);
    }

    public void InitPanelPlayerInfo(List<Art_PlayerInfo> list)
    {
        if (list == null || list.Count <= 0)
            return;

        // The panel list is only trimmed for 3 or 4 players and is left as it is for other counts.
        // Index 4 is removed before index 1 so that index 4 still refers to the original fifth
        // panel. Once trimmed, the counts match and later calls skip this.
        if (panelPlayers.Count != list.Count)
        {
            switch (list.Count)
            {
                case 3:
                    panelPlayers[1].Dismiss();
                    panelPlayers[4].Dismiss();
                    panelPlayers.RemoveAt(4);
                    panelPlayers.RemoveAt(1);
                    break;
                case 4:
                    panelPlayers[4].Dismiss();
                    panelPlayers.RemoveAt(4);
                    break;
                default:
                    break;
            }
        }

        // Copies profile data from the room member list into each matching player and resets their
        // bought-card counts and give-up flag. Players with no matching member keep their existing
        // fields.
        foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            foreach (Art_PlayerInfo playerInfo in list)
            {
                if (playerInfo.playerId == roomMemberData.userid)
                {
                    // Only the first skin URL is used, and only when the list has at least one
                    // entry.
                    if (roomMemberData.skinUrlList.Count > 0)
                        playerInfo.skinUrl = roomMemberData.skinUrlList[0];
                    playerInfo.nickname = roomMemberData.nickName;
                    playerInfo.seatnum = roomMemberData.seatNum;
                    playerInfo.avatarUrl = roomMemberData.iconUrl;
                    playerInfo.InitBuyCardNumData();
                    playerInfo.isGiveUp = false;
                    playerInfo.isVip = roomMemberData.isvip;
                    break;
                }
            }
        }

        // Binds each panel to its seat-sorted player. The loop runs over panelPlayers.Count, so
        // players needs at least that many entries.
        players = SortPlayersBySelfSeatnum(list);
        for (int i = 0; i < panelPlayers.Count; i++)
        {
            // In Watch mode the money of the viewed seat (index 0) is zeroed before the panel
            // shows it.
            if (i == 0 && IsRunMode(RunMode.Watch))
            {
                players[i].money = 0;
            }
            panelPlayers[i].InitPanelInfo(players[i]);
            panelPlayers[i].UpdateSpeakStatus(false);
        }

        // Applies offline markers now that the indices exist.
        OnRecvFlushRoomPlayers();
    }

    // 新拍卖季开始
    public void OnRecvSeasonAddPlayerHandCard(int nextPlayerId, int season, List<SeasonAddHandCard> list)
    {
        // The progress panel and the settlement hint are reset before the empty-list check, so an
        // empty season still clears them.
        panelLandProgress.SeasonEndResetProgress();
        panelCalculateGoldHint.Dismiss();

        if (list == null || list.Count <= 0)
            return;
        
        Art_AudioManager.Instance.PlayGameSound("Sound_NewSeason_Start"); 
        imageGameSeason.sprite = Art_SpriteManager.Instance().GetGameSeasonIcom(season);
        panelTable.DismissContent();
        DismissButton();
        // From season 4 onward no cards are dealt. The turn goes straight to the next hit-card
        // action and the animation manager is told the step is done.
        if (season >= 4)
        {           
            Art_AnimManager.Instance.NextActionHitCard(nextPlayerId);
            Art_AnimManager.Instance.PlayAnimFinished();
            return;
        }

        foreach (SeasonAddHandCard seasonAddHandCard in list)
        {
            // Only the entry for the local user, or for the viewed seat in Watch mode, is used.
            // Its cards are added to the stored hand and dealt with the animation. The loop stops
            // after the first match.
            if (seasonAddHandCard.playerId == NetManager.Instance().userData.userid || (IsRunMode(RunMode.Watch) && seasonAddHandCard.playerId == players[0].playerId))
            {                
                if (GetIndexByPlayerId(seasonAddHandCard.playerId) >= 0 && GetIndexByPlayerId(seasonAddHandCard.playerId) < players.Length)
                {                 
                    players[GetIndexByPlayerId(seasonAddHandCard.playerId)].handCard.AddRange(seasonAddHandCard.handCard);                    
                    PlayHandoutCardAnim(season, nextPlayerId, seasonAddHandCard.handCard);
                    break;
                }
            }
        }
    }
#endregion

    #region 发牌
    /// <summary>
    /// 播放发牌动画
    /// </summary>
    /// <param name="season">拍卖季</param>
    /// <param name="nextPlayerId">下一个拍卖玩家</param>
    /// <param name="handCards">发到自己手中的牌</param>
    void PlayHandoutCardAnim(int season, int nextPlayerId, List<int> handCards)
    {
        // Avatar positions in panel order, which is also the players order, are the targets for
        // the deal animation.
        Vector3[] avatarPositions = new Vector3[panelPlayers.Count];
        for (int i = 0; i < panelPlayers.Count; i++)
        {
            avatarPositions[i] = panelPlayers[i].imageAvatar.transform.position;
        }
        Art_AnimHandOutCard.GetInstance().PlayHandOutCardAnim(season, nextPlayerId, avatarPositions, this, handCards);
        // Each card the animation delivers comes back through PlayAnimFinished with its card
        // number.
        Art_AnimHandOutCard.GetInstance().animFinished = PlayAnimFinished;
    }

    void PlayAnimFinished(int cardNo)
    {
        // Adds the delivered card to the on-screen hand.
        slideView.AddOneHandCard(cardNo);
    }
    #endregion

    #region 竞拍
    /// <summary>
    /// 竞拍开始
    /// </summary>
    /// <param name="nextPlayerId">下一个拍卖玩家</param>
    /// <param name="playerId">拍卖玩家</param>
    /// <param name="bidType">竞拍类型</param>
    /// <param name="price">当前出价</param>
    /// <param name="auctionCard">拍卖地产编号</param>
    public void OnRecvBidStart(int nextPlayerId, int playerId, int bidType, int price, int[] auctionCard)
    {
        DismissButton();
        Art_AudioManager.Instance.PlayGameSound("Sound_StartBidding");
        // The bidding music depends on the type of the first auctioned card and on bidType.
        Art_AudioManager.Instance.PlayMusicBidType(Art_CardHelper.Instance().GetCardDataByID(auctionCard[0]).type, bidType);

        //固定价竞拍时直接显示出价
        if (bidType == 4)
        {
            int index = GetIndexByPlayerId(playerId);
            if (index >= 0 && index < panelPlayers.Count)
            {
                panelPlayers[index].ShowFixedPrice(price);
            }
        }
        // Non-watchers see the union emoji when two cards are up and either card has bidType 5.
        if (!IsRunMode(RunMode.Watch))
        {
            if (auctionCard.Length == 2)
            {
                if (Art_CardHelper.Instance().GetCardDataByID(auctionCard[0]).bidType == 5 || Art_CardHelper.Instance().GetCardDataByID(auctionCard[1]).bidType == 5)
                {
                    Art_PanelEmoji.Instance().ShowEmoji(Art_EmojiType.CARD_UNION);
                }
            }
        }
        ShowPanelBidPriceDialog(nextPlayerId, bidType, price);
        // The hand is locked while bidding runs.
        slideView.SetEnablePlayCard(false);
    }

    /// <summary>
    /// 轮到玩家出价
    /// </summary>
    /// <param name="nextPlayerId">下一个出价玩家</param>
    /// <param name="isGiveUp">该用户是否放弃</param>
    /// <param name="lastPrice">最高出价</param>
    /// <param name="bidingMap">当前竞拍详情</param>
    /// <param name="bidType">竞拍类型</param>
    public void OnRecvTurnPlayerBidPriceStart(int nextPlayerId, bool isGiveUp,  int lastPrice, Dictionary<string, int> bidingMap, int bidType)
    {
       // A give-up plays the give-up sound. Any other price plays the bid sound, except on the
       // first event of the auction, which only clears isBidFirst.
       if (isGiveUp)
        {
            Art_AudioManager.Instance.PlayMusicGiveUp();
        }
        else {
            if (!isBidFirst)
            {
                Art_AudioManager.Instance.PlayMusicBidPrice();
            }
            else
            {
                isBidFirst = false;
            }
        }
        // Passing -1 lets the highest bidder be computed from the map.
        ShowPanelBidPricesByBidingMap(-1, bidingMap);
        // A nextPlayerId of -1 or below opens no dialog and starts no timer.
        if (nextPlayerId > -1)
        {
            ShowPanelBidPriceDialog(nextPlayerId, bidType, lastPrice);
        }
    }

    /// <summary>
    /// 互邀开始
    /// </summary>
    /// <param name="playerId">发送邀约的玩家</param>
    /// <param name="cardNo">发送邀约的地产卡</param>
    public void OnRecvUnionSelectedAuctionCardStart(int playerId, int cardNo)
    {
        // Starts only this player's timer and shows the same union-selection UI that recovery
        // uses.
        StartCountDownTimeByPlayerId(playerId);
        SelectedAuctionCardStart(playerId, cardNo);
    }

    /// <summary>
    /// 互邀开始
    /// </summary>
    /// <param name="playerId">玩家Id</param>
    /// <param name="cardNo">地产卡</param>
    void SelectedAuctionCardStart(int playerId, int cardNo)
    {
        // The local player gets the hit and skip buttons, a playable hand, the union drag setup on
        // the table and the dimmed background. Every other player's turn disables all of these.
        if (playerId == NetManager.Instance().userData.userid)
        {
            Art_AudioManager.Instance.PlayGameSound("Sound_ActionHint_Self");
            btnHitCard.gameObject.SetActive(true);
            btnUnionSkip.gameObject.SetActive(true);
            slideView.SetEnablePlayCard(true);            
            panelTable.SetAakForUnionCardsDraggedEnable();
            Art_GameAlphaBg.Instance().SetActive(true);
        }
        else
        {
            DismissButton();
            slideView.SetEnablePlayCard(false);            
            panelTable.SetCardsDraggedEnable(false);
            Art_GameAlphaBg.Instance().SetActive(false);
        }      
    }

    /// <summary>
    /// 竞拍完成
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="auctionPlayerId"></param>
    /// <param name="price"></param>
    /// <param name="auctionCard"></param>
    public void OnRecvBidLandComplete(int playerId, int auctionPlayerId, int unionPlayerId, int price, int[] auctionCard, Dictionary<string, int> bidingMap, int nextPlayerId)
    {
        DismissButton();
        StopAllCountDownTime();
        panelBidLandDialog.Dismiss();
        panelFixedBidDialog.Dismiss();
        panelTable.DismissTitleAndBorder();
        isBidFirst = true;

        foreach (Art_PlayerInfo player in players)
        {
            player.isGiveUp = false;
        }

        Art_AnimManager.Instance.NextActionHitCard(nextPlayerId);
        // The buyer's panel is looked up by id, so the buyer has to be seated.
        Art_AnimHammerHit.Instance().Play(panelTable, panelPlayers[GetIndexByPlayerId(playerId)], AnimHammerHitFinish,
            playerId, auctionPlayerId, unionPlayerId, price, auctionCard, GetEmojiType(playerId, auctionPlayerId, unionPlayerId));

        Art_Card_Data cardData = Art_CardHelper.Instance().GetCardDataByID(auctionCard[0]);
        // A single card with bidType 5 ends here, without the price display and without the
        // two-second hint reset.
        if (auctionCard.Length == 1 && cardData.bidType == 5)
        {
            return;
        }
        // Passing the buyer id highlights the buyer's price instead of the highest value in the
        // map.
        ShowPanelBidPricesByBidingMap(playerId, bidingMap);
        //延迟两秒后执行显示操作
        StartCoroutine(ClosedBidPriceHint());
    }

    /// <summary>
    /// Runs when the hammer animation ends. It adds the auctioned cards to the buyer's count under
    /// the first card's type, takes the price from the buyer and pays it out. Example, price 7 with
    /// a separate union partner and a third-party buyer: buyer -7, auctioneer +4, union partner +3.
    /// </summary>
    void AnimHammerHitFinish(int playerId, int auctionPlayerId, int unionPlayerId, int price, int[] auctionCard)
    {
        Art_PanelEmoji.Instance().Dismiss();
        int index = GetIndexByPlayerId(playerId);
        if (index < 0 || index >= players.Length)
        {
            Debug.Log("拍买人不存在！！！");
            return;
        }
        // Every money flight starts at the buyer's money anchor.
        Vector3 startpos = panelPlayers[index].transform.Find("FixedPosition/AnimMoney").transform.position;
        Art_Card_Data cardData = Art_CardHelper.Instance().GetCardDataByID(auctionCard[0]);
        // Both cards of a two-card lot count under the type of the first card.
        if (players[index].buyCardNum.ContainsKey(cardData.type))
        {
            players[index].buyCardNum[cardData.type] += auctionCard.Length;
        }
        else
        {
            players[index].buyCardNum.Add(cardData.type, auctionCard.Length);
        }
        panelPlayers[index].UpdateBuyedCardNum(cardData.type, players[index].buyCardNum[cardData.type]);

        BidCompleteUpdateGold(startpos, playerId, -price);
        // Splitting needs a positive union id that differs from the auctioneer. Otherwise the
        // auctioneer gets the full price unless they bought their own lot.
        if (unionPlayerId > 0 && unionPlayerId != auctionPlayerId)
        {
            if (playerId != auctionPlayerId && playerId != unionPlayerId)
            {
                // The odd coin goes to the auctioneer: 7 splits into 4 and 3, and 8 into 4 and 4.
                BidCompleteUpdateGold(startpos, auctionPlayerId, price % 2 == 0 ? price / 2 : price / 2 + 1);
                BidCompleteUpdateGold(startpos, unionPlayerId, price / 2);
            }
            else if (playerId == auctionPlayerId && playerId != unionPlayerId)
            {
                BidCompleteUpdateGold(startpos, unionPlayerId, price / 2);
            }
            else if (playerId != auctionPlayerId && playerId == unionPlayerId)
            {
                BidCompleteUpdateGold(startpos, auctionPlayerId, price % 2 == 0 ? price / 2 : price / 2 + 1);
            }
        }
        else
        {
            if (playerId != auctionPlayerId)
            {
                BidCompleteUpdateGold(startpos, auctionPlayerId, price);
            }
        }
    }

    /// <summary>
    /// Two seconds after a hammer fall, hides every bid hint and resets the highest price for the
    /// next auction.
    /// </summary>
    IEnumerator ClosedBidPriceHint()
    {
        yield return new WaitForSeconds(2.0f);
        for (int i = 0; i < panelPlayers.Count; i++)
        {
            panelPlayers[i].ClosedBidPriceHint();
        }
        ResetHighestPrice();
    }

    //更新玩家金币
    void BidCompleteUpdateGold(Vector3 startPosition, int playerId, int goldNum)
    {
        int index = GetIndexByPlayerId(playerId);
        if (index < 0 || index >= players.Length)
            return;
        Vector3 endPosition = panelPlayers[index].transform.Find("FixedPosition/AnimMoney").transform.position;

        Art_AnimMoneyFly animMoneyFly = new Art_AnimMoneyFly();
        animMoneyFly.PlayMoneyAnimStart(startPosition, endPosition, goldNum, this);

        players[index].money += goldNum;

        // In Watch mode the money changes but the panel is not redrawn here.
        if (!IsRunMode(RunMode.Watch))
        {
            panelPlayers[index].InitPanelInfo(players[index]);
        }
    }
    #endregion

    /// <summary>
    /// 隐藏拍卖按钮
    /// </summary>
    public void DismissButton()
    {
        btnUnionSkip.gameObject.SetActive(false);
        btnHitCard.gameObject.SetActive(false);
    }


    #region 开始出牌
    /// <summary>
    /// 请玩家出牌（打卡）
    /// </summary>
    /// <param name="playerId"></param>
    public void ActionHitCard(int playerId)
    {
        StartCountDownTimeByPlayerId(playerId);
        HitCardStart(playerId);
    }

    void HitCardStart(int playerId)
    {
        // Clears both auctioneer marks and marks the acting player as master.
        ResetAuctorsFlag();
        UpdateAuctorFlag_Master(playerId);
        panelTable.InitCardNoData();
        btnUnionSkip.gameObject.SetActive(false);
        // On the local player's turn the hit button, hand, table selection, dragging and dimmed
        // background are enabled, and all of them are disabled for other players' turns.
        if (playerId == NetManager.Instance().userData.userid)
        {
            Art_AudioManager.Instance.PlayGameSound("Sound_ActionHint_Self");
            CommonFunc.ShowMessage("请您选择要拍卖的地产！");
            btnHitCard.gameObject.SetActive(true);
            slideView.SetEnablePlayCard(true);
            panelTable.SetStartSelectCardsVisible(true);
            panelTable.SetCardsDraggedEnable(true);
            Art_GameAlphaBg.Instance().SetActive(true);
        }
        else
        {
            btnHitCard.gameObject.SetActive(false);
            slideView.SetEnablePlayCard(false);
            panelTable.SetStartSelectCardsVisible(false);
            panelTable.SetCardsDraggedEnable(false);
            Art_GameAlphaBg.Instance().SetActive(false);
        }      
    }
    #endregion

    #region 竞拍界面
    /// <summary>
    /// 出价界面
    /// </summary>
    /// <param name="nextPlayerId">下个出价玩家</param>
    /// <param name="bidType">竞拍类型</param>
    /// <param name="price">最高价格</param>
    public void ShowPanelBidPriceDialog(int nextPlayerId, int bidType, int price)
    {
        if (bidType == 1 || bidType == 3)
        {
            StartAllCountDownTime();
            if(IsRunMode(RunMode.Replay,RunMode.Tutorial))
            {
                return;
            }

            if (GetIndexByPlayerId(NetManager.Instance().userData.userid) > -1)
            {
                panelBidLandDialog.Show(bidType, price);
            }
            else
            {
                panelBidLandDialog.Dismiss();
            }
        }
        else
        {
            StartCountDownTimeByPlayerId(nextPlayerId);
            if (IsRunMode(RunMode.Replay, RunMode.Tutorial))
            {
                return;
            }
            if (nextPlayerId == NetManager.Instance().userData.userid)
            {
                if (bidType == 4)
                    panelFixedBidDialog.Show(price);
                else
                    panelBidLandDialog.Show(bidType, price);
            }
            else
            {
                panelFixedBidDialog.Dismiss();
                panelBidLandDialog.Dismiss();
            }
        }
    }

    /// <summary>
    /// 出价和放弃
    /// </summary>
    /// <param name="playerId">出价玩家</param>
    /// <param name="price">价格</param>
    /// <param name="isGiveUp">是否放弃</param>
    public void OnRecvConfirmBidPriceByPublic(int playerId, int price, bool isGiveUp)
    {
        int index = GetIndexByPlayerId(playerId);
        if (index <= -1 || index > players.Length)
        {
            return;
        }

        // A give-up marks the player, shows the empty price, stops their timer and skips
        // everything below.
        if (isGiveUp)
        {
            Art_AudioManager.Instance.PlayMusicGiveUp();
            players[index].isGiveUp = true;
            panelPlayers[index].ShowBidPrice(-1, false);
            panelPlayers[index].StopCountDown();
            return;
        }

        //如果是自己的报价且价格不高于当前最高价，则直接返回
        if (playerId == NetManager.Instance().userData.userid && price <= currentHighestPrice)
        {
            return;
        }
        // Each accepted bid restarts every player's timer.
        StartAllCountDownTime();

        if (!isBidFirst)
        {
            Art_AudioManager.Instance.PlayMusicBidPrice();
        }
        else
        {
            isBidFirst = false;
        }

        // Replay and Tutorial update only the bidder's panel.
        if (IsRunMode(RunMode.Replay,RunMode.Tutorial))
        {
            ShowPanelBidPrice(panelPlayers[index], price);
            panelPlayers[index].StopCountDown();
            return;
        }

        // Each seat takes at most one branch. Given-up seats are cleared. When someone else bid,
        // the local user's seat fires the price event. The bidder's seat shows the price and stops
        // its timer.
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].isGiveUp)
            {
                panelPlayers[i].ShowBidPrice(-1, false);
                panelPlayers[i].StopCountDown();
            }
            else if(!isGiveUp && playerId != NetManager.Instance().userData.userid && NetManager.Instance().userData.userid == players[i].playerId)
            {
                eventUpdatePriceByPublicBid(price);
            }
            else if (playerId == players[i].playerId) 
            {
                ShowPanelBidPrice(panelPlayers[i], price);
                panelPlayers[i].StopCountDown();
            }
        }
    }
    #endregion

    #region 拍卖季结束
    /// <summary>
    /// Clears the board and auction state, then starts the land price animation. When that
    /// animation ends, PlayProgressAnimFinished runs the gold settlement.
    /// </summary>
    public void OnRecvSeasonEnd(int season, int[] artRank, Dictionary<string, int> playerInfo, Dictionary<string, int> artRankInfo)
    {
        DismissButton();
        panelTable.DismissContent();
        StopAllCountDownTime();
        ResetAuctorsFlag();
        ResetHighestPrice();

        Art_AnimManager.Instance.SetPlayStatus(true);
        // The callback is set before the update starts so the finish event is not missed.
        panelLandProgress.eventUpdateProgressFinish = PlayProgressAnimFinished;
        panelLandProgress.UpdateLandPrice(artRank, playerInfo, artRankInfo);
    }

    void PlayProgressAnimFinished(Dictionary<string, int> playerInfo, Dictionary<string, int> artRankInfo, int[] artRank)
    {
        StartCoroutine(CalculatePlayerGold(playerInfo, artRankInfo, artRank));
    }

    /// <summary>
    /// Settles players one after another. Player i starts after waiting player i-1's animation
    /// time, and after the last player there is one more wait before the manager is told the step
    /// is done. Example: if player 0 bought two card types, player 1 starts 3.0 seconds later.
    /// </summary>
    IEnumerator CalculatePlayerGold(Dictionary<string, int> playerInfo, Dictionary<string, int> artRankInfo, int[] artRank)
    {
        Art_AnimManager.Instance.SetPlayStatus(true);

        for (int i = 0; i < players.Length; i++)
        {
            if (i != 0)
            {
                yield return new WaitForSeconds(GetPlayerCalculateGoldTime(players[i - 1].playerId));
            }
            panelPlayers[i].CalculatePlayerGold(players[i], artRankInfo, artRank);
        }
        yield return new WaitForSeconds(GetPlayerCalculateGoldTime(players[players.Length - 1].playerId));

        Art_AnimManager.Instance.PlayAnimFinished();

        // Counts are reset only after all waits, because GetPlayerCalculateGoldTime reads them
        // while timing the waits.
        if (players != null && players.Length > 0)
        {
            for (int i = 0; i < players.Length; i++)
                players[i].InitBuyCardNumData();
        }
    }

    /// <summary>
    /// Allows 1.5 seconds for each card type with a positive count, and 0.3 seconds when there is
    /// none. Two types give 3.0 and none gives 0.3.
    /// </summary>
    float GetPlayerCalculateGoldTime(int playerId)
    {
        float animTime = 0.0f;
        if (players != null && players.Length > 0)
        {
            foreach (Art_PlayerInfo player in players)
            {
                if (playerId == player.playerId)
                {
                    foreach (int cardType in player.buyCardNum.Keys)
                    {
                        if (player.buyCardNum[cardType] > 0)
                        {
                            animTime = animTime + 1.5f;
                        }
                    }
                }
            }
        }
        return animTime < 0.001f ? 0.3f : animTime;
    }

    /// <summary>
    /// Total settlement time over all players. Counts of 2, 0 and 1 types give 3.0+0.3+1.5=4.8
    /// seconds.
    /// </summary>
    public float SeasonEndGetAnimTime()
    {
        float animTime = 0.0f;
        if (players != null && players.Length > 0)
        {
            for (int i = 0; i < players.Length; i++)
            {
                animTime = animTime + GetPlayerCalculateGoldTime(players[i].playerId);
            }
        }
        return animTime;
    }
    #endregion

    /// <summary>
    /// Only an error about the local user triggers a recovery request.
    /// </summary>
    public void OnRecvError(int playerId)
    {
        if (playerId == NetManager.Instance().userData.userid)
        {
            NetManager.Instance().netSendMsg.art.Send_RequestRecover();
        }
    }

    /// <summary>
    /// 打出卡牌（拍卖）
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="cardNos"></param>
    public void OnRecvConfirmBidCard(int playerId, int[] cardNos)
    {
        Art_AnimManager.Instance.ResetAnimData();
        panelCalculateGoldHint.Dismiss();
        if (cardNos != null && cardNos.Length > 0)
        {
            panelTable.SetCardsDraggedEnable(false);
            if (playerId != NetManager.Instance().userData.userid || IsRunMode(RunMode.Watch))
            {
                // The playing player's panel is looked up by id, so that player has to be seated.
                Art_AnimPlayCard animPlayCard = new Art_AnimPlayCard(this, cardNos, panelTable, panelPlayers[GetIndexByPlayerId(playerId)], AnimPlayCardFinish);
                animPlayCard.Play();
            }
            else
            {
                AnimPlayCardFinish(playerId, cardNos);
            }
        }
    }

    /// <summary>
    /// Finishes a played card. It plays the sounds, removes the cards from the hand when they are
    /// the local user's (or any in Watch mode), sets the auctioneer marks, shows the cards on the
    /// table and advances the land progress for the first card's type by the number of cards.
    /// </summary>
    void AnimPlayCardFinish(int playerId, int[] cardNos)
    {
        if (cardNos == null || cardNos.Length <= 0 || playerId < 0)
            return;

        Art_Card_Data cardData = Art_CardHelper.Instance().GetCardDataByID(cardNos[0]);

        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_HitCard");
        // A single card with bidType 5 also plays its type music here.
        if (cardNos.Length == 1 && cardData.bidType == 5)
        {
            Art_AudioManager.Instance.PlayMusicBidType(cardData.type, cardData.bidType);
        }

        if (playerId == NetManager.Instance().userData.userid || IsRunMode(RunMode.Watch))
        {
            if (GetIndexByPlayerId(playerId) <= -1 || GetIndexByPlayerId(playerId) >= players.Length)
                return;
            foreach (int cardNo in cardNos)
            {
                players[GetIndexByPlayerId(playerId)].handCard.Remove(cardNo);
            }
            slideView.RemoveHandCards(cardNos);
            slideView.SetEnablePlayCard(false);
            panelTable.SetCardsDraggedEnable(false);
        }

        // Outside a union request the table selection is reset. During one, the current player
        // becomes master and the earlier master becomes assist.
        if (!panelTable.isAskForUnion)
        {
            panelTable.InitCardNoData();
        }
        else
        {
            // Read before ResetAuctorsFlag sets both slots to -1.
            int firstAuctorId = currentAuctors[0];  //获取第一个拍卖者Id
            ResetAuctorsFlag();
            UpdateAuctorFlag_Master(playerId);
            UpdateAuctorFlag_Assist(firstAuctorId);
        }

        panelTable.ShowContentCards(cardNos);
        panelLandProgress.UpdateProgeress(cardData.type, cardNos.Length);
    }

    /// <summary>
    /// 游戏结束
    /// </summary>
    /// <param name="playerList"></param>
    public void OnRecvGameOver(List<GameOverPlayerInfo> playerList)
    {
        isGameOver = true;
        panelCalculateGoldHint.Dismiss();
        StopAllCountDownTime();
        DismissButton();
        panelTable.DismissContent();
        Art_AudioManager.Instance.StopAllSound();
        // With three or fewer entries only the first counts as a win for the local user. With more
        // entries the first two do.
        if (playerList.Count <= 3)
        {
            if (playerList[0].playerId == NetManager.Instance().userData.userid)
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_GameOver_Win");
            }
            else
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_GameOver_Defeat");
            }
        }
        else
        {
            if (playerList[0].playerId == NetManager.Instance().userData.userid || playerList[1].playerId == NetManager.Instance().userData.userid)
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_GameOver_Win");
            }
            else
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_GameOver_Defeat");
            }
        }
        List<PlayerGameResult> gameResults = new List<PlayerGameResult>();
        if (players != null)
        {
            foreach (Art_PlayerInfo player in players)
            {
                foreach (GameOverPlayerInfo gameOverPlayerInfo in playerList)
                {
                    if (gameOverPlayerInfo.playerId == player.playerId)
                    {
                        gameOverPlayerInfo.nickname = player.nickname;
                        // The result picture comes from the player's skinUrl.
                        gameOverPlayerInfo.avatarUrl = player.skinUrl;
                        break;
                    }
                }
            }
        }

        foreach (GameOverPlayerInfo item in playerList)
        {
            PlayerGameResult playerGameResult = new PlayerGameResult();
            playerGameResult.userid = item.playerId;
            playerGameResult.addGold = item.addGold;
            playerGameResult.addStanding = item.addStanding;
            playerGameResult.addExp = item.addExp;
            playerGameResult.avatarUrl = item.avatarUrl;
            playerGameResult.nickname = item.nickname;
            playerGameResult.score = item.score;
            gameResults.Add(playerGameResult);
        }
        // Online mode is passed to the dialog as a flag.
        bool isOnLine = IsRunMode(RunMode.Online);
        CommonFunc.ShowGameOverDlg("/Canvas", isOnLine, 4, gameResults);
    }
    #region 断线重连
    /// <summary>
    /// Rebuilds the scene from a recovery snapshot when it is addressed to the local user. The
    /// order is: clear the panels, land prices, players, hand, bought counts, auctioneer marks,
    /// give-up flags, prices, table cards, and finally the phase-specific UI. Timers are restored
    /// afterwards even when the snapshot is for someone else.
    /// </summary>
    public void OnRecvGameDataSyn(GameRecoverData gameData)
    {
        if (gameData == null)
            return;
        if (gameData.playerId == NetManager.Instance().userData.userid)
        {
            Art_AnimManager.Instance.SetPlayStatus(false);
            InitGamePanel();//界面初始化，再初始化界面数据           
            OnRecvFlushRoomPlayers();
            imageGameSeason.sprite = Art_SpriteManager.Instance().GetGameSeasonIcom(gameData.currentAuctionSeason);

            //同步土地信息
            if (gameData.artRanking != null)
            {               
                foreach (TableCardInfo tableCardInfo in gameData.artRanking)
                {
                    // Restores each land's ranking, price history and the number of its cards
                    // currently shown.
                    panelLandProgress.RecoverLandPrice(tableCardInfo.ranking, tableCardInfo.historyPrice, tableCardInfo.currentArts.Count);
                }
            }

            //同步玩家信息           
            if (gameData.players != null && gameData.players.Count > 0)
            {
                InitPanelPlayerInfo(gameData.players);
            }

            //显示自己的手牌
            int myindex = GetIndexByPlayerId(gameData.playerId);
            // A seated user sees their own hand and a watcher sees the hand of seat 0.
            if (myindex >= 0 && myindex < players.Length)
            {
                slideView.UpdateHandCard(players[myindex].handCard);
            }
            else if (IsRunMode(RunMode.Watch))
            {
                slideView.UpdateHandCard(players[0].handCard);
            }

            //设置玩家头像信息
            for (int i = 0; i < players.Length; i++)
            {
                players[i].InitBuyCardNumData();
                if (players[i].tableCard != null && players[i].tableCard.Count > 0)
                {
                    //刷新玩家购买卡牌数量
                    foreach (int cardNo in players[i].tableCard)
                    {
                        Art_Card_Data cardData = Art_CardHelper.Instance().GetCardDataByID(cardNo);
                        if (players[i].buyCardNum.ContainsKey(cardData.type))
                        {
                            players[i].buyCardNum[cardData.type] += 1;
                        }
                        else
                        {
                            players[i].buyCardNum.Add(cardData.type, 1);
                        }
                    }
                }
                //刷新购买的卡牌信息
                foreach (int type in players[i].buyCardNum.Keys)
                {
                    panelPlayers[i].UpdateBuyedCardNum(type, players[i].buyCardNum[type]);
                }
            }

            //给拍卖者加标志
            ResetAuctorsFlag();
            if (gameData.currentCardNo != null && gameData.currentCardNo.Length >= 0)
            {
                // With both initiators set, the auction initiator becomes master and the union
                // initiator assist. With only one set, that one is master.
                if (gameData.unionInitiator > -1 && gameData.auctionInitiator > -1)
                {
                    UpdateAuctorFlag_Master(gameData.auctionInitiator);
                    UpdateAuctorFlag_Assist(gameData.unionInitiator);
                }
                else if (gameData.unionInitiator > -1 && gameData.auctionInitiator <= -1)
                {
                    UpdateAuctorFlag_Master(gameData.unionInitiator);
                }
                else if (gameData.unionInitiator <= -1 && gameData.auctionInitiator > -1)
                {
                    UpdateAuctorFlag_Master(gameData.auctionInitiator);
                }
            }
            else
            {
                UpdateAuctorFlag_Master(gameData.currentPlayerId);
            }

            //显示竞拍的最高价格
            foreach (string playerId in gameData.biddingMap.Keys)
            {
                if (GetIndexByPlayerId(int.Parse(playerId)) > -1)
                {
                    if (gameData.biddingMap[playerId] <= -1)
                        players[GetIndexByPlayerId(int.Parse(playerId))].isGiveUp = gameData.biddingMap[playerId] <= -1 ? true : false;
                }
            }
            // Auction way 3 shows no prices. Way 4 shows the fixed price on the auction
            // initiator's panel.
            if (gameData.currentAuctionWay != 3)
            {
                ShowPanelBidPricesByBidingMap(-1, gameData.biddingMap);
            }
            if (gameData.currentAuctionWay == 4)
            {
                ShowPanelFixedPrice(gameData.auctionInitiator, gameData.currentPrice);
            }
            gameScenceFine = true;

            //显示桌面的牌
            panelTable.DismissContent();
            if (gameData.currentCardNo != null && gameData.currentCardNo.Length > 0)
            {
                panelTable.ShowContentCards(gameData.currentCardNo);
            }

            // Snapshots taken during an animation show a hint. With no current player and no time
            // left, settlement is in progress. With a current player, the hit-card action is
            // replayed after 7 seconds. Otherwise the live phase is rebuilt.
            if (gameData.isMovie && gameData.currentPlayerId <= -1 && gameData.timeLeft <= 0)
            {
                panelCalculateGoldHint.Show("拍卖季结束，正在结算中......");
            }
            else if (gameData.isMovie && gameData.currentPlayerId > -1)
            {
                panelCalculateGoldHint.Show("游戏数据同步中......");
                Art_AnimManager.Instance.ResetAnimData();
                StartCoroutine(RecoverHitCardAction(gameData.currentPlayerId));
            }
            else
            {
                panelCalculateGoldHint.Dismiss();
                //刷新拍卖界面
                if (gameData.currentCardNo == null || gameData.currentCardNo.Length <= 0)
                {
                    HitCardStart(gameData.currentPlayerId);
                }
                else if (gameData.currentCardNo != null && gameData.currentCardNo.Length == 1 && gameData.isUnion)
                {
                    SelectedAuctionCardStart(gameData.currentPlayerId, gameData.currentCardNo[0]);
                }
                else
                {
                    RecoverShowBidDialog(gameData.currentPlayerId, gameData.currentAuctionWay, gameData.timeLeft, gameData.currentPrice, gameData.biddingMap);
                }
            }
        }
        RecoverPlayersCountDownTime(gameData);
    }

    /// <summary>
    /// Queues the hit-card action, waits 7 seconds, then marks the animation done and hides the
    /// sync hint.
    /// </summary>
    public IEnumerator RecoverHitCardAction(int playerId)
    {
        Art_AnimManager.Instance.NextActionHitCard(playerId);        
        yield return new WaitForSeconds(7);
        Art_AnimManager.Instance.PlayAnimFinished();
        panelCalculateGoldHint.Dismiss();
    }


    /// <summary>
    /// 断线重连恢复竞拍界面
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="currentAuctionWay"></param>
    /// <param name="timeLeft"></param>
    /// <param name="currentPrice"></param>
    void RecoverShowBidDialog(int playerId, int currentAuctionWay, int timeLeft, int currentPrice, Dictionary<string, int> biddingMap)
    {
        int index = GetIndexByPlayerId(NetManager.Instance().userData.userid);
        if (index <= -1)
            return;
        if (currentAuctionWay == 4 && playerId == NetManager.Instance().userData.userid)
        {
            panelFixedBidDialog.Show(currentPrice);
        }
        else if (currentAuctionWay == 1 && !players[index].isGiveUp)
        {
            if (biddingMap.ContainsKey(NetManager.Instance().userData.userid.ToString()))
            {
                if (currentPrice == 0 || currentPrice > biddingMap[NetManager.Instance().userData.userid.ToString()])
                {
                    panelBidLandDialog.Show(currentAuctionWay, currentPrice);
                }
                else
                {
                    panelBidLandDialog.Dismiss();
                }
            }
        }
        else if (currentAuctionWay == 3 && !players[index].isGiveUp)
        {
            if (biddingMap.ContainsKey(NetManager.Instance().userData.userid.ToString()) && biddingMap[NetManager.Instance().userData.userid.ToString()] <= 0)
            {
                panelBidLandDialog.Show(currentAuctionWay, 0);
            }
            else
            {
                panelBidLandDialog.Dismiss();
            }
        }
        else if (playerId == NetManager.Instance().userData.userid)
        {
            panelBidLandDialog.Show(currentAuctionWay, currentPrice);
        }
        else if (currentAuctionWay == 3)
        {
            panelBidLandDialog.Dismiss();
        }
    }

    /// <summary>
    /// 断线重连恢复计时器
    /// </summary>
    /// <param name="gameData"></param>
    public void RecoverPlayersCountDownTime(GameRecoverData gameData)
    {
        if (panelPlayers == null || panelPlayers.Count <= 0)
            return;
        if (gameData.isMovie)
            return;
        if (gameData.timeLeft > 0)
        {
            switch (gameData.currentAuctionWay)
            {
                case 1:
                    foreach (string playerId in gameData.biddingMap.Keys)
                    {
                        int index = GetIndexByPlayerId(int.Parse(playerId));
                        if (!players[index].isGiveUp)
                        {                            
                            // currentHighestPrice was set earlier in the sync by
                            // ShowPanelBidPricesByBidingMap, so here it marks the leading bid.
                            if (currentHighestPrice != gameData.biddingMap[playerId] || gameData.biddingMap[playerId] == 0)
                            {
                                    RecoverStartCountDownTime(panelPlayers[index], gameData);
                            }
                            else
                            {
                                panelPlayers[index].StopCountDown();
                            }
                        }
                        else
                        {
                            panelPlayers[index].StopCountDown();
                        }
                    }
                    break;
                case 3:
                    foreach (string playerId in gameData.biddingMap.Keys)
                    {
                        int index = GetIndexByPlayerId(int.Parse(playerId));
                        RecoverStartCountDownTime(panelPlayers[index], gameData);
                    }
                    break;
                case 4:
                default:
                    foreach (string playerId in gameData.biddingMap.Keys)
                    {
                        int index = GetIndexByPlayerId(int.Parse(playerId));
                        if (gameData.currentPlayerId == int.Parse(playerId))
                        {
                            RecoverStartCountDownTime(panelPlayers[index], gameData);
                        }
                        else
                        {
                            panelPlayers[index].StopCountDown();
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// When the snapshot's player is seated, Online and Watch modes start the countdown, using the
    /// offline timeout for offline players and the snapshot's remaining time for the others. When
    /// that player is not seated, only Watch mode starts one.
    /// </summary>
    public void RecoverStartCountDownTime(Art_PanelPlayerInfo panelPlayerInfo, GameRecoverData gameData)
    {
        int index = GetIndexByPlayerId(gameData.playerId);
        if (index != -1)
        {
            if (IsRunMode(RunMode.Online, RunMode.Watch))
            {
               if(panelPlayerInfo.IsPlayerOffline())
                    panelPlayerInfo.StartCountDown(ACTION_TIMEOUT_OFFLINE);
                else
                    panelPlayerInfo.StartCountDown(gameData.timeLeft);
            }
        }
        else
        {
            if (IsRunMode(RunMode.Watch))
                panelPlayerInfo.StartCountDown(gameData.timeLeft);
        }
    }
    #endregion

    /// <summary>
    /// 开启计时器
    /// </summary>
    /// <param name="playerId"></param>
    void StartCountDownTimeByPlayerId(int playerId)
    {
        StopAllCountDownTime();
        int index = GetIndexByPlayerId(playerId);
        if (index > -1 && index < panelPlayers.Count)
        {
            panelPlayers[index].StartCountDown(GetCountDownTime(playerId));
        }
    }

    /// <summary>
    /// 开启玩家的计时器
    /// </summary>
    void StartAllCountDownTime()
    {
        StopAllCountDownTime();
        if (players != null && players.Length > 0)
        {
            for (int i = 0; i < panelPlayers.Count; i++)
                panelPlayers[i].StartCountDown(GetCountDownTime(players[i].playerId));
        }
    }

    /// <summary>
    /// 以指定时间重新开启所有玩家的计时器
    /// </summary>
    /// <param name="time"></param>
    void RecoverStartAllCountDownTime(int time)
    {
        StopAllCountDownTime();
        if (players != null && players.Length > 0 && time > 0)
        {
            for (int i = 0; i < panelPlayers.Count; i++)
                panelPlayers[i].StartCountDown(time);
        }
    }

    void StopAllCountDownTime()
    {
        if (panelPlayers != null && panelPlayers.Count > 0)
        {
            for (int i = 0; i < panelPlayers.Count; i++)
                panelPlayers[i].StopCountDown();
        }
    }

    /// <summary>
    /// 获取定时器定时时间
    /// </summary>
    /// <param name="playerId"></param>
    /// <returns></returns>
    int GetCountDownTime(int playerId)
    {
        int actionTimeout = 0;
        foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            if (playerId == roomMemberData.userid)
            {
                if (roomMemberData.offLine)
                    actionTimeout = ACTION_TIMEOUT_OFFLINE;
                else
                    actionTimeout = NetManager.Instance().userData.curRoomData.timeOut;
                break;
            }
        }
        return actionTimeout;
    }

    /// <summary>
    /// Copies each room member's offline flag onto their seat panel.
    /// </summary>
    public void OnRecvFlushRoomPlayers()
    {
        foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            int index = GetIndexByPlayerId(roomMemberData.userid);
            if (index < 0 || index >= panelPlayers.Count)
            {
                return;
            }
            if (panelPlayers == null || panelPlayers.Count <= 0)
                return;
            panelPlayers[index].UpdatePlayerOfflineStatus(roomMemberData.offLine);
        }
    }

    #region Button Event
    /// <summary>
    /// 返回房间按钮
    /// </summary>
    public void Btn_BackRoom()
    {
        if(IsRunMode(RunMode.Replay,RunMode.Tutorial))
            return;

        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");
        if (players != null && players.Length > 0)
        {
            if (GetIndexByPlayerId(NetManager.Instance().userData.userid) <= -1)
            {
                Art_AudioManager.Instance.StopAllSound();
                NetManager.Instance().RequestLeaveRoom();
                SceneManager.LoadScene("Hall");
            }
            else
            {
                CommonFunc.ShowMessage("您正在游戏中，不能提前退出！");
            }
        }
    }

    /// <summary>
    /// 开始拍卖
    /// </summary>
    public void Btn_HitCard()
    {
        if (IsRunMode(RunMode.Replay,RunMode.Tutorial))
            return;

        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");

        //是否互邀
        int unionCard = panelTable.GetUnionCardNo();
        if (unionCard > -1)
        {
            Send_UnionSelectedAuctionCard(unionCard);
            DismissButton();
            return;
        }

        //获取拍卖卡的数据
        int[] bidCardNos = panelTable.GetBidCardNos();
        // bidCardNos[0] is the first selected card and bidCardNos[1] the second, or -1 when none
        // is selected.
        if (bidCardNos[0] <= -1)
        {
            CommonFunc.ShowMessage("请选择要拍卖的地产！");
            return;
        }

        //检查地产卡是否符合规则，即是否大于5张
        Art_Card_Data cardData = Art_CardHelper.Instance().GetCardDataByID(bidCardNos[0]);
        if (panelLandProgress.artRankData.ContainsKey(cardData.type))
        {
            // Cards already on the progress panel plus the ones being played may not exceed 5.
            // Example: 3 shown plus 2 played is 5 and allowed, while 4 plus 2 is 6 and rejected.
            int num = bidCardNos[1] == -1 ? 1 : 2;
            num += panelLandProgress.artRankData[cardData.type].num;
            if (num > 5)
            {
                CommonFunc.ShowMessage("您最多打出一张这种类型卡牌！");
                return;
            }
            // A total of exactly 5 is sent directly even for a fixed-price type, so no price
            // dialog opens.
            if (num < 5 && panelTable.isBidTypeFixed())
            {
                panelBidLandDialog.SetFixedPrice(bidCardNos);
            }
            else
            {
                Send_SelectedCardInfo(bidCardNos);
            }
        }
        else
        {
            if (panelTable.isBidTypeFixed())
            {
                panelBidLandDialog.SetFixedPrice(bidCardNos);
            }
            else
            {
                Send_SelectedCardInfo(bidCardNos);
            }
        }
        DismissButton();
    }

    /// <summary>
    /// 跳过地产卡
    /// </summary>
    public void Btn_SkipHitCard()
    {
        if (IsRunMode(RunMode.Replay,RunMode.Tutorial))
            return;

        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");
        NetManager.Instance().netSendMsg.art.Send_UnionSelectedAutionCardComplete(-1, 0, true);
        panelTable.ClearCurSecondCardData();
        panelTable.ShowContentCards(new int[] { panelTable.GetCurCardData().ID });
    }

    /// <summary>
    /// 确定第二张牌
    /// </summary>
    /// <param name="unionCardNo"></param>
    void Send_UnionSelectedAuctionCard(int unionCardNo)
    {
        if (unionCardNo > -1)
        {
            //检查地产卡是否符合规则，即是否大于5张
            Art_Card_Data cardData = Art_CardHelper.Instance().GetCardDataByID(unionCardNo);
            if (panelLandProgress.artRankData.ContainsKey(cardData.type))
            {
                if (panelLandProgress.artRankData[cardData.type].num + 1 >= 5)
                {
                    NetManager.Instance().netSendMsg.art.Send_UnionSelectedAutionCardComplete(unionCardNo, 0, false);
                    return;
                }
                if (panelTable.isBidTypeFixed())
                {
                    // The fixed-price dialog gets -1 in slot 0 because only the union card is
                    // being priced.
                    panelBidLandDialog.SetFixedPrice(new int[2] { -1, unionCardNo });
                }
                else
                {
                    NetManager.Instance().netSendMsg.art.Send_UnionSelectedAutionCardComplete(unionCardNo, 0, false);
                }
            }
            else
            {
                NetManager.Instance().netSendMsg.art.Send_UnionSelectedAutionCardComplete(unionCardNo, 0, false);
            }
        }
    }

    /// <summary>
    /// Sends the selection only for a two-slot array with at least one card. A single card goes in
    /// the first argument, or in the third when its bidType is 5. With two cards, the second card
    /// goes first and the first card third.
    /// </summary>
    void Send_SelectedCardInfo(int[] cardNos)
    {
        if (cardNos.Length != 2)
            return;
        if (cardNos[0] <= -1 && cardNos[1] <= -1)
            return;
        if (cardNos[1] <= -1)
        {
            if (Art_CardHelper.Instance().GetCardDataByID(cardNos[0]).bidType == 5)
                NetManager.Instance().netSendMsg.art.Send_SelectedAutionCardComplete(-1, 0, cardNos[0]);
            else
                NetManager.Instance().netSendMsg.art.Send_SelectedAutionCardComplete(cardNos[0], 0, -1);
        }
        else
        {
            NetManager.Instance().netSendMsg.art.Send_SelectedAutionCardComplete(cardNos[1], 0, cardNos[0]);
        }
    }
    #endregion

    /// <summary>
    /// 播放某人收礼物动画
    /// </summary>        
    public void PlayReceiveGiftAnim(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null || GetIndexByPlayerId(receiveGiftData.targetuserid) == -1)
            return;
        Transform sendGiftAvatar = null;
        if (GetIndexByPlayerId(receiveGiftData.userid) == -1)
        {
            sendGiftAvatar = watchPosition;
        }
        else
        {
            sendGiftAvatar = panelPlayers[GetIndexByPlayerId(receiveGiftData.userid)].imageAvatar.transform;
        }
        Transform receiveGiftAvatar = panelPlayers[GetIndexByPlayerId(receiveGiftData.targetuserid)].imageAvatar.transform;
        if (sendGiftAvatar != null && receiveGiftAvatar != null)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(sendGiftAvatar.position, receiveGiftAvatar.position, receiveGiftData.giftid);
        }
    }

    /// <summary>
    /// 播放发送礼物动画
    /// </summary>    
    public void PlaySendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null || GetIndexByPlayerId(receiveGiftData.targetuserid) == -1)
            return;
        GameObject giftSendGameObject = GameObject.Find("Canvas/ImageGift");
        if (giftSendGameObject != null)
        {
            GiftDlg giftDlg = giftSendGameObject.GetComponent<GiftDlg>();
            if (giftDlg != null)
            {
                giftDlg.StartArtSendGiftAnim(panelPlayers[GetIndexByPlayerId(receiveGiftData.targetuserid)].imageAvatar.transform, receiveGiftData.giftid);
            }
        }
    }

    /// <summary>
    /// 刷新出价玩家
    /// </summary>
    #region

    /// <summary>
    /// 拍卖Flag重置
    /// </summary>
    public void ResetAuctorsFlag()
    {
        currentAuctors[0] = -1;
        currentAuctors[1] = -1;
        if (panelPlayers != null)
            foreach (Art_PanelPlayerInfo item in panelPlayers)
            {
                item.DismissFlagAuctor();
            }
    }

    /// <summary>
    /// 更新拍卖玩家标志
    /// </summary>
    /// <param name="playerID">拍卖玩家ID</param>
    public void UpdateAuctorFlag_Master(int playerID)
    {
        currentAuctors[0] = playerID;
        if (GetIndexByPlayerId(playerID) > -1)
            panelPlayers[GetIndexByPlayerId(playerID)].ShowFlagAuctor(1);
    }

    /// <summary>
    /// 更新附属拍卖玩家标志
    /// </summary>
    /// <param name="playerID"></param>
    public void UpdateAuctorFlag_Assist(int playerID)
    {
        currentAuctors[1] = playerID;
        if (GetIndexByPlayerId(playerID) > -1)
            panelPlayers[GetIndexByPlayerId(playerID)].ShowFlagAuctor(2);
    }
    #endregion

    void ResetHighestPrice()
    {
        currentHighestPrice = 0;
    }

    /// <summary>
    /// Returns the seated player with the largest bid, or 0 when no seated player is in the map.
    /// Example: {"11":30,"12":50} gives 12. Equal bids keep the one enumerated first.
    /// </summary>
    int GetHighestPricePlayerIDByBidingMap(Dictionary<string,int> bidingMap)
    {
        int playerId = 0;
        int hightPrice = -1;
        foreach (string id in bidingMap.Keys)
        {
            int Index = GetIndexByPlayerId(int.Parse(id));
            if (Index >= 0 && Index < players.Length)
            {
                if (playerId == 0 || bidingMap[id] > hightPrice)
                {
                    playerId = int.Parse(id);
                    hightPrice = bidingMap[id];
                }
            }
        }
        return playerId;
    }

    /// <summary>
    /// 显示竞拍时最高价
    /// </summary>
    void ShowPanelBidPricesByBidingMap(int buyerPlayerID, Dictionary<string, int> bidingMap)
    {
        int hightPricePlayerId = buyerPlayerID;
        if (hightPricePlayerId == -1)
            hightPricePlayerId = GetHighestPricePlayerIDByBidingMap(bidingMap);
        foreach (string id in bidingMap.Keys)
        {
            int Index = GetIndexByPlayerId(int.Parse(id));
            if (Index >= 0 && Index < players.Length)
            {
                if (int.Parse(id) == hightPricePlayerId)
                {
                    panelPlayers[Index].ShowBidPrice(bidingMap[id], true);
                    currentHighestPrice = bidingMap[id];
                }
                else
                {
                    panelPlayers[Index].ShowBidPrice(bidingMap[id], false);
                }
            }
        }
    }

    void ShowPanelFixedPrice(int playerID, int price)
    {
        int index = GetIndexByPlayerId(playerID);
        if (index >= 0 && index < panelPlayers.Count)
        {
            panelPlayers[index].ShowFixedPrice(price);
        }
    }

    /// <summary>
    /// Clears the highlight on every panel, then highlights this price only if it beats the stored
    /// highest. Example: with 50 stored, 60 is highlighted and stored, while 50 is shown plain.
    /// </summary>
    void ShowPanelBidPrice(Art_PanelPlayerInfo panelPlayer, int price)
    {
        foreach (Art_PanelPlayerInfo panel in panelPlayers)
        {
            panel.UpdateBidPriceColor(false);
        }

        if (price > currentHighestPrice)
        {
            currentHighestPrice = price;
            panelPlayer.ShowBidPrice(price, true);
        }
        else
        {
            panelPlayer.ShowBidPrice(price, false);
        }
    }

    public Art_SlideView GetSlideView()
    {
        return slideView;
    }

    public Art_PanelTable GetPanelTable()
    {
        return panelTable;
    }

    public void OnClick_Chat()
    {
        string path = CommonFunc.GetChatParentPathInScene();
        CommonFunc.ShowChatDlg(path);
    }

    /// <summary>
    /// True when the current mode equals any argument. With no arguments it returns false.
    /// </summary>
    public bool IsRunMode(params RunMode[] modes)
    {
        foreach (var item in modes)
        {
            if (runMode == item)
                return true;
        }
        return false;
    }

    /// <summary>
    /// 设置运行模式
    /// </summary>
    /// <param name="mode"></param>
    public static void SetRunMode(RunMode mode)
    {
        runMode = mode;
    }

    /// <summary>
    /// Chooses the local user's emoji after a hammer fall. The buyer gets BUY_SUCCESS, the
    /// auctioneer or union partner SELL_SUCCESS, and everyone else BUY_FAIL. A user who both bought
    /// and sold gets BUY_SUCCESS.
    /// </summary>
    Art_EmojiType GetEmojiType(int playerId, int auctionPlayerId, int unionPlayerId)
    {
        Art_EmojiType emojiType = Art_EmojiType.BUY_FAIL;
        int userid = NetManager.Instance().userData.userid;
        if (userid == playerId)
            emojiType = Art_EmojiType.BUY_SUCCESS;
        else if (userid == auctionPlayerId || userid == unionPlayerId)
            emojiType = Art_EmojiType.SELL_SUCCESS;
        else
            emojiType = Art_EmojiType.BUY_FAIL;
        return emojiType;
    }
}
