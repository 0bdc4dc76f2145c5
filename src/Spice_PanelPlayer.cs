/*
 * Drives one player's panel in the Spice Road game. Before the game, InitPreforeGame shows a room
 * member's name, VIP badge and skin. Once game data arrives, Init stores the Spice_PlayerData, and
 * UpdatePlayerInfo redraws name, spices, hand, last played card, score and finished marker from
 * it. Every call chooses between two child-path layouts through IsMaster, which compares the
 * stored player's id with Spice_Game's master id. Turn changes arrive as start and complete pairs
 * that toggle the action flag, an InvokeRepeating countdown and hand clickability. At game end,
 * the AnimAddScoreFromSpiceStart coroutine flies non-yellow spices to the score and raises
 * playerData.score.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 玩家信息面板. The local player's panel lays its parts out under Content/Left, Content/Center
/// and Content/Right (spices in Content/Right/SpiceHeap, hand in Content/Center/Cards); the other
/// players' panels keep spices in Content/Center/SpiceHeap and hands in Content/Cards.
/// </summary>
public class Spice_PanelPlayer : MonoBehaviour
{
    public Image imageSkin;

    [SerializeField]
    private Text textPlayerName;
    [SerializeField]
    private Text textScoreNum;
    [SerializeField]
    private Text textScoreCardNum;
    [SerializeField]
    private Text textHandCardNum;
    [SerializeField]
    private Text textCountDown;
    [SerializeField]
    private GameObject bgActionFlag;
    [SerializeField]
    private GameObject objectFinished;
    [SerializeField]
    private GameObject offLine;
    [SerializeField]
    private GameObject objectVip;
    [SerializeField]
    private Image imageSpeakStatus;

    /// <summary>
    /// Null until Init. Every update method returns early while it is null, so before Init only
    /// InitPreforeGame draws anything.
    /// </summary>
    private Spice_PlayerData playerData = null;
    /// <summary>
    /// Holds one entry per card in playerData.traderCards order, and is rebuilt wholesale by
    /// UpdateHandTraderCards.
    /// </summary>
    private List<Spice_HandTraderCard> handTraderCardList = new List<Spice_HandTraderCard>();
    /// <summary>
    /// Seconds still to show; UpdateCountDown lowers it each second and stops once it drops below
    /// 0.
    /// </summary>
    private int countDownTime = 0;

    public Spice_PlayerData GetPlayerData()
    {
        return playerData;
    }

    private bool IsMaster()
    {
        // Returns false while playerData is null, so a panel not yet given data takes the
        // non-master child paths.
        return playerData != null && playerData.userid == Spice_Game.Instance().GetMasterUserid();
    }

    /// <summary>
    /// 游戏开始前显示房间中的自己
    /// </summary>
    public void InitPreforeGame(RoomMemberData roomMemberData)
    {
        if (roomMemberData == null)
        {
            return;
        }
        textPlayerName.text = roomMemberData.nickName;
        objectVip.SetActive(roomMemberData.isvip);
        // Only the first skin URL is used, and an empty or null list keeps the current sprite. The
        // AsyncImageDownload component must be on this same object.
        if (roomMemberData.skinUrlList != null && roomMemberData.skinUrlList.Count > 0)
        {
            this.GetComponent<AsyncImageDownload>().SetAsyncImage(roomMemberData.skinUrlList[0], imageSkin);
        }
        Show();
    }

    /// <summary>
    /// 初始化数据.
    /// </summary>
    public void Init(Spice_PlayerData playerData)
    {
        this.playerData = playerData;
        // Cancels any countdown left from earlier data and clears the action flag, so no panel
        // appears active until UpdatePanelToStartAction says so.
        StopCountDown();
        if (bgActionFlag != null)
        {
            bgActionFlag.SetActive(false);
        }
        // playerData must not be null: UpdatePlayerInfo would return quietly, but the skin check
        // below reads playerData.skinUrlList directly.
        UpdatePlayerInfo();
        if (playerData.skinUrlList != null && playerData.skinUrlList.Count > 0)
        {
            this.GetComponent<AsyncImageDownload>().SetAsyncImage(playerData.skinUrlList[0], imageSkin);
        }
        objectVip.SetActive(playerData.isvip);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 刷新数据.
    /// </summary>
    public void UpdatePlayerInfo()
    {
        if (playerData == null)
        {
            return;
        }
        textPlayerName.text = playerData.nickName;
        UpdateSpices(true);
        UpdateHandTraderCards();
        UpdateUsedTraderCards();
        UpdateScoreInfo();
        UpdateFinishedState();
    }

    private Transform GetSpiceHeap()
    {
        // The path is looked up on every call, so a change in the master id moves later updates to
        // the other layout.
        return IsMaster() ? transform.Find("Content/Right/SpiceHeap") : transform.Find("Content/Center/SpiceHeap");
    }

    /// <summary>
    /// 刷新香料：heap place i shows the i-th spice in yellow, red, green, brown order. With isShow
    /// false the places keep their spice but are not drawn, while animation tokens stand over them.
    /// </summary>
    public void UpdateSpices(bool isShow = true)
    {
        Transform spiceHeap = GetSpiceHeap();
        if (playerData == null || spiceHeap == null)
        {
            return;
        }
        bool isMaster = IsMaster();
        // Place i shows a spice only while i is below totalNum. For example, 2 yellow and 1 red
        // give totalNum 3, so places 0 to 2 show and the rest hide. Spices beyond the heap's child
        // count are never drawn.
        int totalNum = playerData.spiceGroup.GetTotalNum();
        for (int i = 0; i < spiceHeap.childCount; i++)
        {
            Transform place = spiceHeap.GetChild(i);
            if (i < totalNum)
            {
                Image image = place.GetComponent<Image>();
                image.sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isMaster, playerData.spiceGroup.GetSpiceTypeByIndex(i));
                // Only the Image is switched off, not the object, so a place hidden with isShow
                // false keeps its position for an animation to use.
                image.enabled = isShow;
                place.gameObject.SetActive(true);
            }
            else
            {
                place.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 重建手牌. Each card sits in its own place object, which animations use as the card's spot.
    /// </summary>
    public void UpdateHandTraderCards()
    {
        if (playerData == null)
        {
            return;
        }
        if (textHandCardNum != null)
        {
            textHandCardNum.text = Convert.ToString(playerData.traderCards.Count);
        }

        // If the layout has no card container, the count text is still updated but no cards are
        // built.
        Transform cardsTrans = IsMaster() ? transform.Find("Content/Center/Cards") : transform.Find("Content/Cards");
        if (cardsTrans == null)
        {
            return;
        }
        // Old places are hidden at once and destroyed at the end of the frame.
        for (int i = 0; i < cardsTrans.childCount; i++)
        {
            // Destroy takes effect only at the end of the frame, so each old place is deactivated
            // first to stop it showing or taking part in layout this frame. For the same reason
            // childCount does not shrink during this loop.
            cardsTrans.GetChild(i).gameObject.SetActive(false);
            Destroy(cardsTrans.GetChild(i).gameObject);
        }
        handTraderCardList.Clear();

        // A root object named Canvas must exist. Its scale is multiplied into each new place's
        // scale, so with a prefab scale of 1 and a canvas scale of 0.5 the place gets 0.5.
        Transform cvs = GameObject.Find("Canvas").transform;
        foreach (int cardid in playerData.traderCards)
        {
            GameObject objectPos = Instantiate(Spice_PrefabsManager.Instance().handCardPos);
            // SetParent keeps the world transform by default, so Unity adjusts the local scale
            // here before the next line multiplies it.
            objectPos.transform.SetParent(cardsTrans);
            objectPos.transform.localScale = Vector3.Scale(objectPos.transform.localScale, cvs.localScale);

            GameObject objectCard = Instantiate(Spice_PrefabsManager.Instance().handTraderCard);
            objectCard.transform.SetParent(objectPos.transform);
            objectCard.transform.localPosition = Vector3.zero;
            objectCard.transform.localScale = Vector3.one;

            Spice_HandTraderCard handTraderCard = objectCard.GetComponent<Spice_HandTraderCard>();
            handTraderCard.Init(cardid);
            // A card starts clickable only when this panel's player is Spice_Game's current actor.
            handTraderCard.UpdateState(Spice_Game.Instance().GetCurrentUserid() == playerData.userid);
            handTraderCardList.Add(handTraderCard);
        }
    }

    public List<Spice_HandTraderCard> GetHandTraderCardList()
    {
        return handTraderCardList;
    }

    /// <summary>
    /// Linear search that returns the first hand card with this ID, or null if none is in the hand.
    /// </summary>
    public Spice_HandTraderCard GetHandTraderCard(int cardid)
    {
        foreach (Spice_HandTraderCard handTraderCard in handTraderCardList)
        {
            if (handTraderCard.GetCardData().ID == cardid)
            {
                return handTraderCard;
            }
        }
        return null;
    }

    /// <summary>
    /// 手牌能否点击，只在自己的回合
    /// </summary>
    public void UpdateHandTraderCardState(bool enable)
    {
        foreach (Spice_HandTraderCard handTraderCard in handTraderCardList)
        {
            handTraderCard.UpdateState(enable);
        }
    }

    /// <summary>
    /// 打出的交易卡：the heap shows the last card played, and only while there is one.
    /// </summary>
    public void UpdateUsedTraderCards()
    {
        if (playerData == null)
        {
            return;
        }
        Transform usedCardHeap = IsMaster() ? transform.Find("Content/Right/UsedCardHeap") : transform.Find("Content/Center/UsedCardHeap");
        if (usedCardHeap == null)
        {
            return;
        }
        // Shows only the last card played, so usedTraderCards [5, 12] displays card 12; with an
        // empty list the whole heap is hidden.
        bool hasUsed = playerData.usedTraderCards.Count > 0;
        usedCardHeap.gameObject.SetActive(hasUsed);
        Transform usedTraderCard = usedCardHeap.Find("UsedTraderCard");
        if (hasUsed && usedTraderCard != null)
        {
            usedTraderCard.GetComponent<Spice_PlayerTraderCard>().Init(playerData.usedTraderCards[playerData.usedTraderCards.Count - 1]);
        }
    }

    public void UpdateScoreNum()
    {
        if (playerData != null)
        {
            textScoreNum.text = Convert.ToString(playerData.score);
        }
    }

    public void UpdateScoreInfo()
    {
        if (playerData == null)
        {
            return;
        }
        UpdateScoreNum();
        if (textScoreCardNum != null)
        {
            textScoreCardNum.text = Convert.ToString(playerData.scoreCards.Count);
        }
    }

    /// <summary>
    /// 已集齐得分卡：6 with two or three players, otherwise 5.
    /// </summary>
    public void UpdateFinishedState()
    {
        if (playerData == null || objectFinished == null)
        {
            return;
        }
        // With no player list the count is 0 and the limit falls back to 5. For example, 4 players
        // give 5, and the marker shows once scoreCards.Count reaches 5.
        int playerNum = Spice_Game.Instance().GetPlayerDataList() != null ? Spice_Game.Instance().GetPlayerDataList().Count : 0;
        int scoreCardNum = (playerNum == 2 || playerNum == 3) ? 6 : 5;
        objectFinished.SetActive(playerData.scoreCards.Count >= scoreCardNum);
    }

    /// <summary>
    /// 某玩家开始行动：the acting player's panel shows its flag and countdown.
    /// </summary>
    public void UpdatePanelToStartAction(int userid, int timeout)
    {
        // Every panel receives this call for each turn. Panels whose player is not acting clear
        // their flag and countdown, and their hand is enabled only when the panel is acting and
        // IsMaster is true.
        bool isSelf = playerData != null && playerData.userid == userid;
        if (bgActionFlag != null)
        {
            bgActionFlag.SetActive(isSelf);
        }
        if (isSelf)
        {
            StartCountDown(timeout);
        }
        else
        {
            StopCountDown();
        }
        UpdateHandTraderCardState(isSelf && IsMaster());
    }

    public void UpdatePanelToCompleteAction(int userid)
    {
        // Completion for another user is ignored, so an acting player's flag and countdown on
        // their own panel are not touched.
        if (playerData == null || playerData.userid != userid)
        {
            return;
        }
        if (bgActionFlag != null)
        {
            bgActionFlag.SetActive(false);
        }
        StopCountDown();
        UpdateHandTraderCardState(false);
    }

    /// <summary>
    /// 某玩家开始退还香料
    /// </summary>
    public void UpdatePanelToStartSendbackSpice(int userid, int timeout)
    {
        bool isSelf = playerData != null && playerData.userid == userid;
        if (bgActionFlag != null)
        {
            bgActionFlag.SetActive(isSelf);
        }
        if (isSelf)
        {
            StartCountDown(timeout);
        }
        else
        {
            StopCountDown();
        }
        // The hand stays disabled during the return of spices, even for the acting player.
        UpdateHandTraderCardState(false);
    }

    public void UpdatePanelToCompleteSendbackSpice(int userid)
    {
        if (playerData == null || playerData.userid != userid)
        {
            return;
        }
        if (bgActionFlag != null)
        {
            bgActionFlag.SetActive(false);
        }
        // Unlike UpdatePanelToCompleteAction, this leaves hand clickability as it is.
        StopCountDown();
    }

    private void StartCountDown(int time)
    {
        // Stopping first keeps a second start from stacking two repeating invokes. A time of 0 or
        // less leaves the countdown blank.
        StopCountDown();
        if (time <= 0)
        {
            return;
        }
        countDownTime = time;
        // The method is found by its name string, so renaming UpdateCountDown breaks the countdown
        // without a compile error. The first tick runs at once, then one runs each second.
        InvokeRepeating("UpdateCountDown", 0f, 1f);
    }

    public void StopCountDown()
    {
        CancelInvoke("UpdateCountDown");
        countDownTime = 0;
        if (textCountDown != null)
        {
            textCountDown.text = string.Empty;
        }
    }

    private void UpdateCountDown()
    {
        // Trace with a timeout of 3: the ticks show 3, 2, 1 and 0 at seconds 0 to 3; at second 4
        // the value is -1, so the countdown stops and the text clears.
        if (countDownTime < 0)
        {
            StopCountDown();
            return;
        }
        if (textCountDown != null)
        {
            textCountDown.text = countDownTime.ToString();
        }
        countDownTime--;
    }

    /// <summary>
    /// 游戏结束：every spice but yellow is worth 1 point. Each one flies from the heap to the score,
    /// which goes up as it lands.
    /// </summary>
    public IEnumerator AnimAddScoreFromSpiceStart()
    {
        if (playerData == null)
        {
            yield break;
        }
        Transform spiceHeap = GetSpiceHeap();
        // The score target differs by layout: Content/Left/Right/ScoreSet for the master panel and
        // Content/Right/ScoreSet otherwise.
        Transform transEnd = IsMaster() ? transform.Find("Content/Left/Right/ScoreSet") : transform.Find("Content/Right/ScoreSet");
        // Spices are laid out yellow first, so yellow fills places 0 to yellowNum-1 and the loop
        // starts after them. For example, 2 yellow out of 5 moves places 2, 3 and 4 and adds 3
        // points.
        int yellowNum = playerData.spiceGroup.yellow_num;
        int totalNum = playerData.spiceGroup.GetTotalNum();
        for (int i = yellowNum; i < totalNum; i++)
        {
            // If the heap or target is missing, or the index is past the heap's children, the
            // point is still added, but with no animation and no wait.
            if (spiceHeap != null && transEnd != null && i < spiceHeap.childCount)
            {
                Transform place = spiceHeap.GetChild(i);
                // The place itself is tweened in world space over 0.3 seconds. The wait matches
                // that length, so the place is hidden only after it arrives.
                place.DOMove(transEnd.position, 0.3f);
                yield return new WaitForSeconds(0.3f);
                place.gameObject.SetActive(false);
            }
            // The score is raised on playerData itself, so the added points stay in the data after
            // the animation.
            playerData.score++;
            UpdateScoreNum();
        }
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// 更新说话状态
    /// </summary>
    public void UpdateSpeakStatus(bool status)
    {
        if (imageSpeakStatus != null)
        {
            imageSpeakStatus.gameObject.SetActive(status);
        }
    }

    public bool IsSpeaking()
    {
        // Reports whether the speaking indicator is itself active, and false when there is no
        // indicator.
        return imageSpeakStatus != null ? imageSpeakStatus.gameObject.activeSelf : false;
    }

    /// 更新用户是否离线
    public void UpdatePlayerOfflineStatus(bool isOffline)
    {
        offLine.SetActive(isOffline);
    }
}
